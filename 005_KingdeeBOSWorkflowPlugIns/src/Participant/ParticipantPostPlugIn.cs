/*
 * Shows a picker of HR posts limited to the post ids the caller passes, and hands the chosen post
 * id back to the calling window. OnInitialize reads the "PostList" custom parameter as JSON
 * key/value pairs and keeps them in _posts. OnLoad then queries the post form for those keys and
 * rebuilds the FUserPosts entry from the result. Either the confirm toolbar button or a
 * double-click on a row returns the FPostId of the current row and closes the view.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Workflow.PlugIns.Participant
{
    public class ParticipantPostPlugIn : Kingdee.BOS.Core.DynamicForm.PlugIn.AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Post id/name pairs from the caller; only the keys are read here, to filter the post
        /// query.
        /// </summary>
        List<KeyValuePair<int, string>> _posts;

        /// <summary>
        /// 在界面初始化时，应该做些什么
        /// </summary>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            object outParameter = e.Paramter.GetCustomParameter("PostList");
            // A missing parameter stops the form during initialization, so _posts is set before
            // OnLoad calls SetPostList.
            if (outParameter == null)
            {
                throw new NullReferenceException(ResManager.LoadKDString("未找到对应的职位列表", "002406030017476", SubSystemType.WF));
            }
            string json = outParameter.ToString();
            _posts = KDObjectConverter.DeserializeObject<List<KeyValuePair<int, string>>>(json);
        }

        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            SetPostList();
        }

        #region 菜单事件
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);

            // The key is upper-cased before matching, so a key such as "tbBtnSure" still hits the
            // first case.
            switch (e.BarItemKey.ToUpper())
            {
                case "TBBTNSURE":
                    SetReturnData();
                    break;
                case "TBBTNCANCEL":
                    View.Close();
                    break;
            }
        }

        public override void EntityRowDoubleClick(EntityRowClickEventArgs e)
        {
            SetReturnData();
        }
        #endregion 菜单事件

        #region 方法
        private void SetReturnData()
        {
            // Reads FPostId from the entry's current row and converts it to int before returning
            // it to the parent.
            int row = View.Model.GetEntryCurrentRowIndex("FUserPosts");
            int postId = Convert.ToInt32(View.Model.GetValue("FPostId", row));
            View.ReturnToParentWindow(postId);
            View.Close();
        }

        private void SetPostList()
        {
            QueryBuilderParemeter parameter = new QueryBuilderParemeter();
            parameter.FormId = "HR_ORG_HRPOST";
            parameter.SelectItems = SelectorItemInfo.CreateItems("FPostId,FName,FUseOrgId.FName,FDept.FName");
            // Keys 3 and 7, for example, give the filter " FPostId in (3,7)".
            parameter.FilterClauseWihtKey = string.Format(" FPostId in ({0})", string.Join(",", _posts.Select(p => p.Key)));
            DynamicObjectCollection dyColl = Kingdee.BOS.ServiceHelper.QueryServiceHelper.GetDynamicObjectCollection(this.Context, parameter);

            View.Model.ClearNoDataRow();
            int rowCount = View.Model.GetEntryRowCount("FUserPosts");
            // Rows are deleted from last to first so the remaining indexes stay valid while
            // deleting.
            for (int i = rowCount - 1; i >= 0; i--)
            {
                View.Model.DeleteEntryRow("FUserPosts", i);
            }


            // Query row i fills entry row i; this relies on the entry having been emptied above,
            // so each new row lands at index i.
            for (int i = 0; i < dyColl.Count; i++)
            {
                DynamicObject dy = dyColl[i];
                View.Model.CreateNewEntryRow("FUserPosts");
                View.Model.SetItemValueByID("FUseOrg", dy["FUseOrgId_FName"], i);
                View.Model.SetItemValueByID("FDept", dy["FDept_FName"], i);
                View.Model.SetItemValueByID("FPostName", dy["FName"], i);
                View.Model.SetItemValueByID("FPostId", dy["FPostId"], i);
            }
            View.UpdateView("FUserPosts");
        }
        #endregion 方法
    }
}
