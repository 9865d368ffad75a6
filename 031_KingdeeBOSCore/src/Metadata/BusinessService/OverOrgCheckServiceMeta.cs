/*
 * Holds the configuration of a business service that compares two organisations. It names the form
 * fields for organisation 1 and organisation 2, plus the field that receives the check result. The
 * class does no comparing of its own, and the three keys stay null until assigned.
 */
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.Core.Metadata.BusinessService
{
    /// <summary>
    /// 业务服务：检查两个组织是否相同或相同体系
    /// </summary>
    [Serializable]
    public class OverOrgCheckServiceMeta : FormBusinessService
    {
        public OverOrgCheckServiceMeta() { }

        public OverOrgCheckServiceMeta(FormBusinessService baseService)
            : base(baseService)
        {
        }

        /// <summary>
        /// 组织1
        /// </summary>
        [SimpleProperty]
        public string Org1Field
        {
            get;
            set;
        }

        /// <summary>
        /// 组织2
        /// </summary>
        [SimpleProperty]
        public string Org2Field
        {
            get;
            set;
        }

        /// <summary>
        /// 检查结果
        /// </summary>
        [SimpleProperty]
        public string CheckResultField
        {
            get;
            set;
        }
    }
}
