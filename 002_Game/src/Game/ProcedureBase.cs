/*
 * Base for named game procedures: subclasses override OnEnter, OnLeave and OnUpdate, and the base
 * enter and leave hooks tell the guide (when one exists) and open and close an analytics page
 * under the procedure's name.
 */
using UnityEngine;

namespace Game
{
    /// <summary>
    /// 流程状态基类
    /// </summary>
    public abstract class ProcedureBase
    {
        private string _name;
        private bool _init;

        public ProcedureBase(string n, bool i = false)
        {
            _name = n;
            _init = i;
        }

        public string name
        {
            get
            {
                return _name;
            }
        }

        public bool init
        {
            get
            {
                return _init;
            }
        }

        internal void ChangeProcedure(string name, string level = null)
        {
            Game.procedure.ChangeProcedure(name, level);
        }

        /// <summary>
        /// The null check lets a procedure be entered while Game.guide is unset; the PageBegin here
        /// pairs with the PageEnd in OnLeave under the same name.
        /// </summary>
        internal virtual void OnEnter()
        {
            if (Game.guide != null)
            {
                Game.guide.OnEnterProcedure(_name);
            }
            Umeng.Analytics.PageBegin(_name);
        }

        internal virtual void OnLeave()
        {
            Umeng.Analytics.PageEnd(_name);
        }

        internal virtual void OnUpdate()
        {

        }
    }
}
