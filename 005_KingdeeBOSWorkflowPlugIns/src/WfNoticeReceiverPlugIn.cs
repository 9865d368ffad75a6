/*
 * Lets a user pick process receivers for feedback and returns the choice to the calling form.
 * OnLoad reads the process instance id and the prior selection from the open parameters.
 * AfterBindData fills FEntity with the receivers and pre-checks rows, and Return sends the checked
 * receivers back. Both the incoming and the outgoing selection use keys made of receiver id and
 * deal status joined by a comma, e.g. receiver 100 with status 1 gives "100,1".
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.ServiceHelper;

namespace Kingdee.BOS.Workflow.PlugIns
{
    [Description("反馈接收人插件"), HotUpdate]
    public class WfNoticeReceiverPlugIn : AbstractDynamicFormPlugIn
    {    
        private string _procInstId;

        private bool _selectAll;

        private List<string> _selectedUserIds;

        private Entity _entity;

        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            _procInstId = ObjectUtils.Object2String(View.OpenParameter.GetCustomParameter("ProcInstId"));
            _selectAll = ObjectUtils.Object2Bool(View.OpenParameter.GetCustomParameter("SelectAll"));
            // A missing selection, or one of another type, becomes an empty list, so nothing is
            // pre-checked unless SelectAll is set.
            _selectedUserIds = View.OpenParameter.GetCustomParameter("SelectedUserId") as List<string> ?? new List<string>();
            _entity = View.BusinessInfo.GetEntity("FEntity");
        }

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);

            DynamicObject[] receivers = BOSWorkflowServiceHelper.GetAllReceivers(Context, _procInstId);

            // With no receivers the method returns before clearing, so the grid keeps its bound
            // rows.
            if (ListUtils.IsEmpty(receivers))
            {
                return;
            }

            Model.DeleteEntryData("FEntity");

            var row = 0;
            foreach (var revDobj in receivers)
            {
                // Each row is created at an explicit index that matches the counter used by
                // SetValue.
                Model.CreateNewEntryRow(_entity, row);
                Model.SetValue("FUserId", revDobj["FRECEIVERID"], row);
                Model.SetValue("FDealStatus", revDobj["FDEALSTATUS"], row);
                if (_selectAll)
                {
                    Model.SetValue("FCheckBox", true, row);
                }
                else
                {
                    // This key has the same format as the one built on return, so a previous
                    // selection is restored.
                    var userId = ObjectUtils.Object2String(revDobj["FRECEIVERID"]) + "," + ObjectUtils.Object2String(revDobj["FDealStatus"]);
                    Model.SetValue("FCheckBox", _selectedUserIds.Contains(userId), row);
                }
                row++;
            }

            View.UpdateView("FEntity");
        }

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);

            if (StringUtils.EqualsIgnoreCase(e.BarItemKey, "tbReturn"))
            {
                var selected = new Dictionary<string, string>();
                DynamicObjectCollection entityList = Model.GetEntityDataObject(_entity);

                foreach (var row in entityList)
                {
                    var checkbox = ObjectUtils.Object2Bool(row["FCheckBox"]);
                    if (!checkbox)
                    {
                        continue;
                    }

                    var userIdObj = row["FUserId"] as DynamicObject;
                    if (userIdObj == null)
                    {
                        continue;
                    }

                    // userIdObj[0] is the first property of the referenced user object; when two
                    // rows share the same user and status, the later row overwrites the earlier
                    // name.
                    var userId = ObjectUtils.Object2String(userIdObj[0]) + "," + ObjectUtils.Object2String(row["FDealStatus"]);
                    selected[userId] = ObjectUtils.Object2String(userIdObj["Name"]);
                }

                Dictionary<string, object> returnData = new Dictionary<string, object>();
                returnData["SelectedUsers"] = selected;
                // The parent receives a key-to-name dictionary under "SelectedUsers", and the form
                // closes right after.
                View.ReturnToParentWindow(returnData);
                View.Close();
            }
        }
    }
}
