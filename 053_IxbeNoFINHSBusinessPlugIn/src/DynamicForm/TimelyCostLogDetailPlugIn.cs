/*
 * Shows the exception details of one immediate-cost check in a read-only window. OnLoad reads four
 * ids from the open parameters: accounting system, accounting organization, accounting policy and
 * check item. AfterBindData uses these ids to fill the header with the three names in the user's
 * locale. It then loads the matching check detail rows from TimelyAccountingServiceHelper, numbers
 * them and puts them in the entry. The tbExists toolbar button closes the window.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.FIN.HS.ServiceHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace IxbeNo.FIN.HS.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// @description:即时成本异常明细信息动态窗体插件
    /// </summary>
    [Description("即时成本异常明细信息")]
    public class TimelyCostLogDetailPlugIn : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// The four ids hold 0 until OnLoad sets them, because Convert.ToInt64 of a null parameter
        /// also gives 0.
        /// </summary>
        public Int64 AcctgSystemId { get; set; }
        public Int64 AcctgOrgId { get; set; }
        public Int64 AcctgPolicyId { get; set; }
        public Int64 CheckItemId { get; set; }

        #region 重载基础方法
        /// <summary>
        /// 加载界面时
        /// </summary>
        /// <param name="e"></param>
        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // These must be set here, before AfterBindData, because BindHead and
            // BindCheckDetailEntry read them and take no arguments.
            AcctgSystemId = Convert.ToInt64(View.OpenParameter.GetCustomParameter("AcctgSystemId", true));
            AcctgOrgId = Convert.ToInt64(View.OpenParameter.GetCustomParameter("AcctgOrgId", true));
            AcctgPolicyId = Convert.ToInt64(View.OpenParameter.GetCustomParameter("AcctgPolicyId", true));
            CheckItemId = Convert.ToInt64(View.OpenParameter.GetCustomParameter("CheckItemId", true));

        }


        /// <summary>
        /// 数据绑定完成
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // The header is filled first so that the FBillHead refresh at the end of
            // BindCheckDetailEntry shows the names already set.
            this.BindHead();
            this.BindCheckDetailEntry();
        }

        /// <summary>
        /// 按键单击
        /// </summary>
        /// <param name="e"></param>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);

            //角落关闭事件
            if (e.BarItemKey.Equals("tbExists", StringComparison.InvariantCultureIgnoreCase))
            {
                View.Close();
            }

            
        }
        #endregion

        #region 表单加载
        /// <summary>
        /// 绑定头数据
        /// </summary>
        private void BindHead()
        {
            // The form metadata is loaded only to get each form's dynamic object type, which
            // LoadFromCache needs to build records by id.
            var AccoutSystemForm = (FormMetadata)MetaDataServiceHelper.Load(this.Context, "Org_AccountSystem", true);
            var AcctgOrgForm = (FormMetadata)MetaDataServiceHelper.Load(this.Context, "ORG_Organizations", true);
            var AcctgPolicyForm = (FormMetadata)MetaDataServiceHelper.Load(this.Context, "BD_ACCTPOLICY", true);

            // Each lookup passes a single id, so FirstOrDefault gives that record or null when
            // none is found.
            var acctgSystemInfo = BusinessDataServiceHelper.LoadFromCache(this.Context, new object[] { AcctgSystemId }, AccoutSystemForm.BusinessInfo.GetDynamicObjectType()).FirstOrDefault();
            var acctgOrgInfo = BusinessDataServiceHelper.LoadFromCache(this.Context, new object[] { AcctgOrgId }, AcctgOrgForm.BusinessInfo.GetDynamicObjectType()).FirstOrDefault();
            var acctgPolicyInfo = BusinessDataServiceHelper.LoadFromCache(this.Context, new object[] { AcctgPolicyId }, AcctgPolicyForm.BusinessInfo.GetDynamicObjectType()).FirstOrDefault();

            // Each name is set on its own, so a missing record leaves only its own header field
            // unchanged. The Name LocaleValue is rendered in the user's locale.
            if (acctgSystemInfo != null)
            {
                View.Model.SetValue("FAcctgSystem", (acctgSystemInfo["Name"] as LocaleValue).ToString(this.Context.UserLocale));
            }
            if (acctgOrgInfo != null)
            {
                View.Model.SetValue("FAcctgOrg", (acctgOrgInfo["Name"] as LocaleValue).ToString(this.Context.UserLocale));
            }
            if (acctgPolicyInfo != null)
            {
                View.Model.SetValue("FAcctgPolicy", (acctgPolicyInfo["Name"] as LocaleValue).ToString(this.Context.UserLocale));
            }
        }

        private void BindCheckDetailEntry()
        {
            // The FEntity type is passed to the service so the rows it returns can be added to
            // this entry directly.
            Entity entity = this.View.BusinessInfo.GetEntity("FEntity");

            IEnumerable<DynamicObject> rows = TimelyAccountingServiceHelper.GetCheckDetailRows(this.Context,entity.DynamicObjectType, AcctgSystemId, AcctgOrgId, AcctgPolicyId, CheckItemId);

            // Clearing the entry before adding means a rebind replaces the earlier rows instead of
            // appending to them.
            View.Model.BeginIniti();
            DynamicObjectCollection entryRows = View.Model.GetEntityDataObject(entity);
            entryRows.Clear();
            //序号
            int  i = 1;
            foreach (DynamicObject row in rows)
            {
                // Seq follows the order the service returns the rows, so three rows get 1, 2 and
                // 3.
                row["Seq"] = i;
                entryRows.Add(row);
                i++;
            }
                
            View.Model.EndIniti();
            //刷新
            View.UpdateView("FBillHead");
            View.UpdateView("FEntity");

        }
        #endregion



    }

}
