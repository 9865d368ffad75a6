/*
 * Lets a user pick one of their HR posts on mobile. The caller must pass a "PostList" parameter: a
 * JSON list of id/name pairs, of which only the ids are used. After binding, those ids are queried
 * against HR_ORG_HRPOST, and each post found becomes a row in the FUserPosts entry, with an
 * "org-dept-post" label and a hidden post id. Double-clicking a row returns that post id to the
 * parent window and closes the page. A page-scoped style sets a minimum height on the label cells.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Mobile.PlugIn;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Workflow.PlugIns.Mobile
{
    public class ParticipantPostEdit : AbstractMobilePlugin
    {
        private const string CST_CssStyleKey = "workflow-ParticipantPostEdit";
        private List<KeyValuePair<int, string>> _posts;

        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            var postListCustom = e.Paramter.GetCustomParameter("PostList");
            if (postListCustom == null)
            {
                // Without a post list the page cannot work, so opening it fails at once with a
                // localized message.
                throw new NullReferenceException(ResManager.LoadKDString("未找到对应的职位列表", "002406030017476", SubSystemType.MOBILE));
            }
            var postListJsonStr = postListCustom.ToString();
            _posts = KDObjectConverter.DeserializeObject<List<KeyValuePair<int, string>>>(postListJsonStr);
        }

        public override void AfterCreateNewData(EventArgs e)
        {
            base.AfterCreateNewData(e);
            LoadHtmlTemplate();
        }

        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            if (StringUtils.EqualsIgnoreCase(e.Key, "FClose"))
            {
                ((IDynamicFormView)View).Close();
            }
        }

        public override void EntityRowDoubleClick(EntityRowClickEventArgs e)
        {
            base.EntityRowDoubleClick(e);
            // The index from GetEntryCurrentRowIndex has one subtracted before FPostId is read; a
            // reported 3 reads row 2.
            int currentRow = View.Model.GetEntryCurrentRowIndex("FUserPosts") - 1;
            var postId = Convert.ToInt32(View.Model.GetValue("FPostId", currentRow));
            View.ReturnToParentWindow(postId);
            View.Close();
        }

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // Ids 101 and 102 give the filter " FPostId in (101,102)". Referenced fields come back
            // with dots replaced by underscores, so FUseOrgId.FName is read as FUseOrgId_FName.
            var qh = new QueryBuilderParemeter
            {
                FormId = "HR_ORG_HRPOST",
                SelectItems = SelectorItemInfo.CreateItems("FPostId,FName,FUseOrgId.FName,FDept.FName"),
                FilterClauseWihtKey = string.Format(
                    " FPostId in ({0})", string.Join(",", this._posts.Select(p => p.Key)))
            };
            var posts = QueryServiceHelper.GetDynamicObjectCollection(this.Context, qh);

            // Each new entry row is written at index i, which assumes the entry starts empty so
            // that row i is the row just created. Rows follow the order the query returns.
            for (int i = 0; i < posts.Count; i++)
            {
                var post = posts[i];
                View.Model.CreateNewEntryRow("FUserPosts");
                var org = Convert.ToString(post["FUseOrgId_FName"]);
                var dept = Convert.ToString(post["FDept_FName"]);
                var postName = Convert.ToString(post["FName"]);
                // For example, org "HQ", dept "Sales" and post "Manager" give the label
                // "HQ-Sales-Manager".
                var strValue = string.Format("{0}-{1}-{2}", org, dept, postName);
                View.Model.SetValue("FPostText", strValue, i);
                View.Model.SetValue("FPostId", post["FPostId"], i);
            }
            // The entry is redrawn once after all rows are filled, not after each row.
            View.UpdateView("FUserPosts");
        }

        public void LoadHtmlTemplate()
        {
            // The page is tagged with this class so that the style below applies only to this
            // page.
            this.View.SetActivePageClassName(CST_CssStyleKey);
            // Doubled braces are literal braces in string.Format; only {0} is replaced by the
            // class name.
            this.View.AddHtmlFragmentText(string.Format("<style type=\"text/css\">.{0} div[data-kdid=FPOSTTEXT]{{min-height:30px;}}  .{0} div[data-kdid=FPOSTTEXT_ITEM]{{min-height:30px;}}</style>", CST_CssStyleKey), "");
        }
    }
}
