/*
 * Event data for BeforeServiceOrgChanged hooks, with the same shape as the after-change args: the
 * org-change DynamicObject and the bill BusinessInfo, fixed at construction, plus a Cancel flag
 * that plug-ins may set.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.Core.Base.Organization.PlugIn.Args
{
    /// <summary>
    /// 变更前参数
    /// </summary>
    public class BeforeServiceOrgChangedArgs : EventArgs
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="dataEntity">变更单据dynamicObject</param>
        public BeforeServiceOrgChangedArgs(DynamicObject dataEntity, BusinessInfo billBusinessInfo)
        {
            this.OrgChangeDataEntity = dataEntity;
            this.BillBusinessInfo = billBusinessInfo;
        }

        /// <summary>
        /// 单据dynamicObject
        /// </summary>
        public DynamicObject OrgChangeDataEntity
        {
            get;
            private set;
        }
        /// <summary>
        /// 单据信息
        /// </summary>
        public BusinessInfo BillBusinessInfo
        {
            get;
            private set;
        }
        /// <summary>
        /// 取消保存操作
        /// </summary>
        public bool Cancel
        {
            // Defaults to false. Every plug-in sees the same instance, so one plug-in setting it
            // true does not stop the proxy from calling the rest, and a later plug-in can set it
            // back to false.
            get;
            set;
        }
    }
}
