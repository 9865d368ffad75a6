/*
 * Multi-select dialog for workflow actions. During initialisation it reads field keys from its
 * open parameters and captures the matching entity rows from the parent view. After binding, it
 * copies five fields of each row into its FActionList grid. OK returns a list of (activity id,
 * action event id) pairs for the rows whose FSelect is checked and then closes. Cancel closes
 * without returning data.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Kingdee.BOS.Workflow.PlugIns.ProcDesign
{
    [Description("多选动作列表")]
    [HotUpdate]
    public class UseToSelectedActions : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Field keys supplied by the opener through custom parameters. Each stays an empty string
        /// until InitPageData reads it, and becomes null if that parameter is not a string.
        /// </summary>
        private string KEY_ActionList = string.Empty;
        private string KEY_Action = string.Empty;
        private string KEY_ActionType = string.Empty;
        private string KEY_Activity = string.Empty;
        private string KEY_ActionEventId = string.Empty;
        private string KEY_ActivityId = string.Empty;
        /// <summary>
        /// Rows of the parent's entity named by KEY_ActionList. This stays null when the parent
        /// model or the entity is missing.
        /// </summary>
        private DynamicObjectCollection _actionsInfo;

        #region 客户端事件
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // Parameters and parent rows must be captured here, before AfterBindData uses them to
            // fill the grid.
            InitPageData();
        }

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            LoadActionList();
        }

        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            switch (e.Key.ToUpperInvariant())
            {
                case "FBTNOK":
                    List<Tuple<string, string>> result = this.GetSelectActions();
                    View.ReturnToParentWindow(new Core.DynamicForm.FormResult((object)result));
                    View.Close();
                    break;
                case "FBTNCANCEL":
                    View.Close();
                    break;
            }
        }
        #endregion

        #region 私有方法
        /// <summary>
        /// 初始化界面数据
        /// </summary>
        private void InitPageData()
        {
            this.KEY_ActionList = View.OpenParameter.GetCustomParameter("ActionList") as string;
            this.KEY_Action = View.OpenParameter.GetCustomParameter("Action") as string;
            this.KEY_ActionType = View.OpenParameter.GetCustomParameter("ActionType") as string;
            this.KEY_Activity = View.OpenParameter.GetCustomParameter("Activity") as string;
            this.KEY_ActivityId = View.OpenParameter.GetCustomParameter("ActivityId") as string;
            this.KEY_ActionEventId = View.OpenParameter.GetCustomParameter("ActionEventId") as string;
            // The entity is resolved on the parent form's business info, so ActionList must name
            // an entity of the parent form.
            var entity = View.ParentFormView.BillBusinessInfo.GetEntity(KEY_ActionList);
            if (View.ParentFormView.Model != null && entity != null && View.ParentFormView.Model.GetEntityDataObject(entity) != null)
            {
                _actionsInfo = View.ParentFormView.Model.GetEntityDataObject(entity);
            }
        }

        private void LoadActionList()
        {
            // With no captured rows, the grid is left empty.
            if (_actionsInfo.IsEmpty())
            {
                return;
            }
            // Creates exactly one row per parent row, then fills them by index. For example, three
            // parent rows fill indexes 0 to 2.
            View.Model.BatchCreateNewEntryRow("FActionList", _actionsInfo.Count);
            var irow = 0;
            for (irow = 0; irow < _actionsInfo.Count; irow++)
            {
                this.View.Model.SetValue(KEY_Action, _actionsInfo[irow][KEY_Action], irow);
                this.View.Model.SetValue(KEY_ActionType, _actionsInfo[irow][KEY_ActionType], irow);
                this.View.Model.SetValue(KEY_Activity, _actionsInfo[irow][KEY_Activity], irow);
                this.View.Model.SetValue(KEY_ActivityId, _actionsInfo[irow][KEY_ActivityId], irow);
                this.View.Model.SetValue(KEY_ActionEventId, _actionsInfo[irow][KEY_ActionEventId], irow);
            }
            // Refreshes the grid so the values set above are shown.
            View.UpdateView("FActionList");
        }

        private List<Tuple<string, string>> GetSelectActions()
        {
            var lstSeleAction = new List<Tuple<string, string>>();
            DynamicObject currentData = this.View.Model.DataObject;
            string actionid = string.Empty;
            string actionventid = string.Empty;
            // Reads this form's rows under the key passed as ActionList, so that key must also
            // name this form's own entry. FSelect must hold a bool on every row, or the cast
            // throws.
            foreach (var row in currentData[KEY_ActionList] as DynamicObjectCollection)
            {
                if ((bool)row["FSelect"])
                {
                    // Item1 is the activity id and Item2 is the action event id. Null values
                    // become empty strings through Convert.ToString.
                    actionid = Convert.ToString(row[KEY_ActivityId]);
                    actionventid = Convert.ToString(row[KEY_ActionEventId]);
                    lstSeleAction.Add(new Tuple<string, string>(actionid, actionventid));
                }
            }

            return lstSeleAction;
        }
        #endregion
    }

}
