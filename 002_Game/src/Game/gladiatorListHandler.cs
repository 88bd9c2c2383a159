/*
 * Panel around the gladiator list that keeps the current selection and acts on it: changing role,
 * renaming and viewing. gladiatorFixedList passes row clicks to OnGladiatorItemClicked, which
 * flips the row and keeps _selected_data in step; OnSelectionChanged then enables buttons by how
 * many are selected. ChangeRole runs a chain of checks, each showing a message box and returning,
 * and only when all pass asks for confirmation before sending JobRequest. The star tooltip opened
 * by ShowStarNotice is hidden in Update once the pointer leaves its collider. Init must receive
 * the owning gladiatorsHandler before role changes or views are sent.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace Game
{
    public class gladiatorListHandler: MonoBehaviour
    {
        /// <summary>
        /// Added in local space after the tooltip is placed at the star panel's world position: 100
        /// units left and 50 up.
        /// </summary>
        private static Vector3 starNoticeOffset = new Vector3(-100.0f, 50.0f, 0.0f);
        public UILabel textWorkerNumber;
        public UIButtonTex btnChangeName;
        public UIButtonTex btnChangeRole;
        public UIButtonTex btnView;
        public UILabel starNotice;

        public UIInput inputName;
        public UIButton btnChangeNameOk;
        public UIButton btnChangeNameCancel;
        public UIPanel panelChangeName;

        public gladiatorFixedList list;

        /// <summary>
        /// Collider under the pointer when the tooltip opened; any other hit hides it in Update.
        /// </summary>
        private Collider starNoticeObject;

        private gladiatorsHandler _root = null;

        /// <summary>
        /// Selected gladiators in click order; cleared by SetGroup so it matches the list's cleared
        /// selection map.
        /// </summary>
        List<GladiatorData> _selected_data = new List<GladiatorData>();

        /// <summary>
        /// Handlers are assigned with = on each enable, so enabling again replaces them instead of
        /// adding more.
        /// </summary>
        void OnEnable()
        {
            UIEventListener.Get(btnChangeName.gameObject).onClick = this.OnChangeNameClicked;
            UIEventListener.Get(btnChangeRole.gameObject).onClick = this.OnChangeRoleClicked;
            UIEventListener.Get(btnView.gameObject).onClick = this.OnViewClicked;

            UIEventListener.Get(btnChangeNameOk.gameObject).onClick = this.OnChangeNameOk;
            UIEventListener.Get(btnChangeNameCancel.gameObject).onClick = this.OnChangeNameCancel;

            this.inputName.onValidate = this.OnNameValidate;

            if (Game.guide != null)
            {
                Game.guide.RegisterNoticeObject(GuideObjectIndex.GOI_HOME_GLADIATOR_JOB_CHANGE, this.btnChangeRole.transform);
            }
        }

        void OnDisable()
        {
            if (Game.guide != null)
            {
                Game.guide.UnRegisterNoticeObject(GuideObjectIndex.GOI_HOME_GLADIATOR_JOB_CHANGE);
            }
        }

        void Update()
        {
            if (starNoticeObject != null)
            {
                if (UICamera.lastHit.collider != starNoticeObject)
                {
                    starNoticeObject = null;
                    starNotice.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// A null gladiator just hides the tooltip; otherwise its text reports the gladiator's
        /// arena win count.
        /// </summary>
        public void ShowStarNotice(GladiatorData gd, Vector3 pos)
        {
            if (gd == null)
            {
                starNotice.gameObject.SetActive(false);
            }
            else
            {
                starNoticeObject = UICamera.lastHit.collider;
                starNotice.gameObject.SetActive(true);
                starNotice.transform.position = pos;
                pos = starNotice.transform.localPosition + starNoticeOffset;
                starNotice.transform.localPosition = pos;
                starNotice.text = "在荣耀角斗场中胜利场次" + gd.battleWinCount + "，胜利100场才可以转职为训练师。";
            }
        }

        public void Init(gladiatorsHandler root)
        {
            this._root = root;
            list.Init(this);
        }

        public void SetGroup(int group)
        {
            list.SetGroup(group);
            textWorkerNumber.text = "现有矿工 " + Game.player.slave_count;
            // These enables are overwritten straight away by OnSelectionChanged, which disables
            // all three for an empty selection.
            btnChangeRole.isEnabled = true;
            btnChangeName.isEnabled = true;
            btnView.isEnabled = true;
            _selected_data.Clear();
            this.OnSelectionChanged();
        }

        public void OnGladiatorItemClicked(gladiatorListItem item)
        {
            // Flips the row first, then adds or removes its gladiator so _selected_data follows
            // what the row shows.
            item.selected = !item.selected;
            if (item.selected)
                AddSelected(item.data);
            else
                RemoveSelected(item.data);
        }

        void AddSelected(GladiatorData gd)
        {
            // Appends only when the guid comparer's BinarySearch returns a negative index.
            var idx = _selected_data.BinarySearch(gd, new GladiatorDataCompare());
            if (idx < 0)
                _selected_data.Add(gd);

            OnSelectionChanged();
        }

        void RemoveSelected(GladiatorData gd)
        {
            _selected_data.Remove(gd);
            OnSelectionChanged();
        }

        /// <summary>
        /// No selection disables every button. Two or more enable only role change. Exactly one
        /// enables all three, but view needs the making icon to be opened.
        /// </summary>
        void OnSelectionChanged()
        {
            if (this._selected_data.Count != 1)
            {
                btnChangeRole.isEnabled = !(this._selected_data.Count == 0);
                btnChangeName.isEnabled = false;
                btnView.isEnabled = false;
            }
            else
            {
                btnChangeRole.isEnabled = true;
                btnChangeName.isEnabled = true;
                btnView.isEnabled = true;
                if (!Game.player.IsIconOpened(PlayerManager.IconId.II_MAKING))
                {
                    btnView.isEnabled = false;
                }
            }
        }

        void OnChangeRoleClicked(GameObject btn)
        {
            _root.ChangeRole(_selected_data);
        }

        void OnViewClicked(GameObject btn)
        {
            // Only reachable with view enabled, which needs exactly one selection, so index 0
            // exists.
            _root.ViewGladiator(_selected_data[0]);
        }

        /// <summary>
        /// Checks in order: miner unlock, friend (artifact) gladiators, trainer stars, miner
        /// equipment, all resting, one warrior kept below level 7, something to change, then the
        /// type limit. The first failure shows a message and stops.
        /// </summary>
        public void ChangeRole(Beltefen.Gladiatus.Type toType)
        {
            if (toType == Beltefen.Gladiatus.Type.SLAVE && !Game.player.IsIconOpened(PlayerManager.IconId.II_MAKING))
            {
                Game.MsgBox("转职失败", "角斗士暂不能转职为矿工，请继续升级以开放该功能。", Game.MessageType.INFO, null, "确定");
                return;
            }

            // Shared by the friend check and the busy check; the friend check returns when it
            // finds any, so the busy check starts from an empty message and 0.
            String artifact_message = string.Empty;
            uint artifact_count = 0;

            for (int i = 0; i < this._selected_data.Count; ++i)
            {
                var gd = this._selected_data[i];
                if (gd.quality == Beltefen.Quality.QUALITY_ARTIFACT)
                {
                    artifact_message += "\n" + Game.creative.GetQualityColor(gd.quality) +
                        gladiatorShowPanel.GetTypeName(gd.type) + " " +
                        gd.name+"[-]";
                    ++artifact_count;
                }
            }

            if (artifact_count != 0)
            {
                artifact_message = "以下角斗士                [-]" + artifact_message;
                artifact_message += "\n" + MessageBox.DefaultColor;

                if (artifact_count >= 5)
                    artifact_message += "等" + artifact_count + "名奴隶";

                artifact_message += "是好友角斗士，无法转职！";


                Game.MsgBox("职业转职", artifact_message, Game.MessageType.INFO, null, "确定");
                return;
            }
            if (toType == Beltefen.Gladiatus.Type.TRAINER)
            {
                for (int i = 0; i < this._selected_data.Count; ++i)
                {
                    var gd = this._selected_data[i];
                    // The message asks for 100 arena wins, but the test is star below 10.
                    if (gd.star < 10)
                    {
                        Game.MsgBox("职业转职", gladiatorShowPanel.GetTypeName(gd.type) + gd.name + "需要在荣耀角斗场胜利100场才可以转职训练师", Game.MessageType.INFO, null, "确定");
                        Game.ShowNotice("不满足转职条件", Color.yellow);
                        return;
                    }
                }
            }
            else if (toType == Beltefen.Gladiatus.Type.SLAVE)
            {
                for (int i = 0; i < this._selected_data.Count; ++i)
                {
                    var gd = this._selected_data[i];
                    // Any filled slot among the first five equipment entries blocks becoming a
                    // miner.
                    for (int ii = 0; ii < 5; ++ii)
                    {
                        if (gd.equipmentItem[ii] != 0)
                        {
                            Game.MsgBox("职业转职", "穿着装备时不能转职为矿工", Game.MessageType.INFO, null, "确定");
                            Game.ShowNotice("不满足转职条件", Color.yellow);
                            return;
                        }
                    }
                }
            }

            // Collects at most five non-resting gladiators, so with seven busy the message names
            // five and its count reads 5.
            for (int i = 0; i < this._selected_data.Count && artifact_count < 5; ++i)
            {
                var gd = this._selected_data[i];
                if (gd.state != Beltefen.Gladiatus.State.REST)
                {
                    artifact_message += "\n" + Game.creative.GetQualityColor(gd.quality) +
                        gladiatorShowPanel.GetTypeName(gd.type) + " " +
                        gd.name + "[-]";
                    ++artifact_count;
                }
            }
            if (artifact_count != 0)
            {
                artifact_message = "以下角斗士                [-]" + artifact_message;
                artifact_message += "\n" + MessageBox.DefaultColor;

                if (artifact_count >= 5)
                    artifact_message += "等" + artifact_count + "名奴隶";

                artifact_message += "正在工作中，无法转职！";


                Game.MsgBox("职业转职", artifact_message, Game.MessageType.INFO, null, "确定");
                return;
            }
            // c1 counts selected gladiators whose type differs from toType; c2 counts those among
            // them that are warriors.
            int c1 = 0, c2 = 0;
            for (int i = 0; i < this._selected_data.Count; ++i)
            {
                if (this._selected_data[i].type != toType)
                    ++c1;

                if (this._selected_data[i].type != toType && this._selected_data[i].type == Beltefen.Gladiatus.Type.WARRIOR)
                    ++c2;
            }

            // Below level 7, a change to any non-warrior type must leave a warrior who isn't in
            // treatment. Example: 2 warriors, 1 in treatment, converting 1 gives 2-1-1 = 0, so it
            // is refused.
            if ((Game.player.level < 7 && toType != Beltefen.Gladiatus.Type.WARRIOR) 
                && ((int)Game.player.GetGladiatorTypeCount(Beltefen.Gladiatus.Type.WARRIOR) - c2 - Game.player.treat_gladiator) < 1)
            {
                Game.MsgBox("职业转职", "您目前需要保留至少一名角斗士为您而战。", Game.MessageType.INFO, null, "确定");
                return;
            }

            if (c1 == 0)
            {
                Game.MsgBox("职业转职", "没有需要转职的奴隶。", Game.MessageType.INFO, null, "确定");
                return;
            }

            // Example: a limit of 5 trainers with 4 owned and 3 changing gives 7 > 5, so c is 2
            // over the limit.
            if(c1 + Game.player.GetGladiatorTypeCount(toType) > Game.player.GetMaxGladiator(toType))
            {
                int c = (int)(c1 + Game.player.GetGladiatorTypeCount(toType) - Game.player.GetMaxGladiator(toType));
                String txt = gladiatorShowPanel.GetTypeName(toType) + "当前等级只能拥有" + Game.player.GetMaxGladiator(toType) + "名，本次转换多出" + c + "名，请重新挑选要转职的奴隶。";
                Game.MsgBox("职业转职", txt, Game.MessageType.INFO, null, "确定");
                return;
            }
            
            String message = "您确认要把                [-]";

            // Names at most five gladiators; for five or more the total count is added after them.
            for (int i = 0; i < this._selected_data.Count && i < 5; ++i)
            {
                var gd = this._selected_data[i];
                message += "\n" + Game.creative.GetQualityColor(gd.quality) +
                    gladiatorShowPanel.GetTypeName(gd.type) + " " +
                    gd.name + "[-]";
            }
            message += "\n" + MessageBox.DefaultColor;
            
            if (this._selected_data.Count >= 5)
                message += "等" + this._selected_data.Count + "名奴隶";

            message += "转职为 [00ff00]" + gladiatorShowPanel.GetTypeName(toType) + "[-]" + MessageBox.DefaultColor + " 么？";

            Game.MsgBox("职业转职", message, Game.MessageType.ASK, (MessageBox.ButtonType type) =>
            {
                if (type == MessageBox.ButtonType.NO)
                    return;
                this.OnJobChangeConfirmed(toType);
            }, "确定");
        }

        /// <summary>
        /// Miner conversion gets a second confirmation, since its dialog warns that the change
        /// can't be reversed. _selected_data is read when the dialog is answered, not when
        /// ChangeRole ran.
        /// </summary>
        void OnJobChangeConfirmed(Beltefen.Gladiatus.Type toType)
        {
            if (toType != Beltefen.Gladiatus.Type.SLAVE)
            {
                Game.player.JobRequest(this._selected_data, toType);
            }
            else
            {
                Game.MsgBox("职业转职", "转职为矿工后将不能再次转为其他职业，是否确认转职？", Game.MessageType.ASK, (MessageBox.ButtonType type) =>
                {
                    if (type != MessageBox.ButtonType.NO)
                        Game.player.JobRequest(this._selected_data, toType);
                }, "确定");
            }
        }

        void OnChangeNameOk(GameObject btn)
        {
            // Rejects names with a space, backslash, quotes, period, comma, semicolon, colon or
            // question mark; the rename always targets the first selected gladiator.
            char[] illegal_chars = new char[] { ' ', '\\', '\'', '"', '.', ',', ';', ':', '?' };
            if (this.inputName.value.IndexOfAny(illegal_chars) >= 0)
            {
                Game.MsgBox("角色改名", "名称中禁止出现空格及以下字符\n \\ \' \" . , ; : ?", Game.MessageType.INFO, null, "确定");
                return;
            }
            Game.player.ChangeGladiatorName(this._selected_data[0].guid, inputName.value);
            this.OnChangeNameClose();
        }

        void OnChangeNameCancel(GameObject btn)
        {
            this.OnChangeNameClose();
        }

        /// <summary>
        /// Pops the escape handler pushed in OnChangeNameClicked, so OK, cancel and escape all
        /// close the panel the same way.
        /// </summary>
        void OnChangeNameClose()
        {
            this.panelChangeName.gameObject.SetActive(false);
            Game.PopEscapeClicked(this.OnChangeNameClose);
        }

        /// <summary>
        /// Allows every character while typing; illegal characters are only checked on OK.
        /// </summary>
        char OnNameValidate(string text, int charIndex, char addedChar)
        {
            return addedChar;
        }

        void OnChangeNameClicked(GameObject btn)
        {
            // Renaming only opens with exactly one selection. The input is cleared and the current
            // name is shown as placeholder text.
            if (this._selected_data.Count == 1)
            {
                if (_selected_data[0].quality == Beltefen.Quality.QUALITY_ARTIFACT)
                {
                    Game.MsgBox("角斗士改名", "好友角斗士无法修改名称", Game.MessageType.INFO, null, "确定");
                    return;
                }
                this.inputName.value = string.Empty;
                this.inputName.defaultText = _selected_data[0].name;
                this.panelChangeName.gameObject.SetActive(true);
                Game.PushEscapeClicked(this.OnChangeNameClose);
            }
        }

        class GladiatorDataCompare : IComparer<GladiatorData>
        {
            public int Compare(GladiatorData x, GladiatorData y)
            {
                // Orders by guid difference cast to int; used only by the BinarySearch in
                // AddSelected.
                return (int)(x.guid - y.guid);
            }
        }
    }
}
