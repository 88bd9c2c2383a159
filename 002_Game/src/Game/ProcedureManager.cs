/*
 * Runs a state machine of named procedures, driven by the framework's update and quit events. Init
 * subscribes to those events and registers each procedure. The one flagged as init becomes current
 * and is entered at once. ChangeProcedure only records the target and, when a level is given,
 * starts loading it. The switch happens on a later update, once loading ends: OnLeave on the old
 * procedure, then OnEnter on the new one.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Game
{
    public class ProcedureManager : IManager
    {
        private ProcedureBase _currentProcedure;
        private string _nextProcedure;
        private Dictionary<string, ProcedureBase> _procedures = new Dictionary<string, ProcedureBase>();

        public ProcedureManager()
        {
            Debug.Log("ProcedureManager ctor");
        }

        public void Init()
        {
            Debug.developerConsoleVisible = true;
            Game.framework.onUpdate += onUpdate;
            Game.framework.onQuit += onQuit;

            RegisterProcedure(new ProcedureInit());
            RegisterProcedure(new ProcedureLogin());
            RegisterProcedure(new ProcedureBattle());
            RegisterProcedure(new ProcedureMain());
            RegisterProcedure(new ProcedureShow());
            RegisterProcedure(new ProcedureHome());
            RegisterProcedure(new FlashRedirectProcedure());
            // Only the first procedure registered with init set becomes current, so this entry is
            // that one.
            if (_currentProcedure != null)
            {
                _currentProcedure.OnEnter();
            }
            else
            {
                Debug.LogError("init procedure not setup");
            }
        }

        /// <summary>
        /// A null level switches without a scene load. Calling again before the switch runs
        /// overwrites the pending name.
        /// </summary>
        internal void ChangeProcedure(string name, string level)
        {
            if (level != null)
            {
                if (Game.guide != null)
                {
                    Game.guide.OnPreChangeScene();
                }
                Game.resource.LoadLevel(level);
            }
            _nextProcedure = name;
        }

        public string CurrentProcedure
        {
            get
            { 
                return _currentProcedure != null ? _currentProcedure.name : null;
            }
        }

        public bool ChangingProcedure
        {
            get
            {
                return _nextProcedure != null;
            }
        }

        void onUpdate()
        {
            if (_nextProcedure != null)
            {
                // Waits across frames while a level loads, keeping the pending name.
                if (Application.isLoadingLevel)
                {
                    return;
                }

                Game.ShowWaiting(false);

                ProcedureBase next;
                _procedures.TryGetValue(_nextProcedure, out next);
                // An unknown name logs an error and leaves the current procedure in place. The
                // request is still cleared below, so it is dropped.
                if (next == null)
                {
                    Debug.LogError("目标流程 " + _nextProcedure + " 不存在");
                }
                else
                {
                    _currentProcedure.OnLeave();

                    _currentProcedure = next;
                    _currentProcedure.OnEnter();
                }
                _nextProcedure = null;
                // Returns so that a newly entered procedure gets its first OnUpdate on the next
                // frame.
                return;
            }

            _currentProcedure.OnUpdate();
        }

        void onQuit()
        {
            if (_currentProcedure != null)
            {
                _currentProcedure.OnLeave();
            }
        }

        void RegisterProcedure(ProcedureBase procedure)
        {
            if (procedure == null)
            {
                Debug.LogError("注册流程遇到无效参数");
                return;
            }

            string name = procedure.name;
            bool init = procedure.init;

            // Duplicate names are rejected before adding, so the first registration wins.
            if (_procedures.ContainsKey(name))
            {
                Debug.LogError("流程 " + name + " 已经存在");
                return;
            }

            _procedures.Add(name, procedure);
            Debug.Log("注册流程 " + name + " 为" + (init ? "初始化" : "一般") + "流程");

            // A second init procedure is still registered under its name. It just does not replace
            // the current one.
            if (init)
            {
                if (_currentProcedure != null)
                {
                    Debug.LogError("初始化流程已经设置为 " + _currentProcedure.name + ", 不能设置 " + name + "为初始化流程");
                    return;
                }

                _currentProcedure = procedure;
            }
        }
    }
}
