/*
 * Event data for AfterServiceOrgChanged hooks: the org-change document as a DynamicObject and the
 * bill's BusinessInfo, both fixed at construction, plus a writable Cancel flag.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.Core.Base.Organization.PlugIn.Args
{
    /// <summary>
    /// 变更后参数
    /// </summary>
    public class AfterServiceOrgChangedArgs : EventArgs
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="dataEntity">变更单据dynamicObject</param>
        public AfterServiceOrgChangedArgs(DynamicObject dataEntity, BusinessInfo billBusinessInfo)
        {
            this.OrgChangeDataEntity = dataEntity;
            this.BillBusinessInfo = billBusinessInfo;
        }

        /// <summary>
        /// 当前改变的单据
        /// </summary>
        public DynamicObject OrgChangeDataEntity
        {
            get;
            private set;
        }
        /// <summary>
        /// 变更单据业务信息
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
            // Starts false. ChangeOrgServicePlugInProxy gives one instance to every plug-in in
            // turn and never reads the flag, so the value left after the last plug-in is what the
            // code that raised the event sees.
            get;
            set;
        }
    }
}
