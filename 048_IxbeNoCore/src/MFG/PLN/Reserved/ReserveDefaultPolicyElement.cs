/*
 * Default reserve policy element: it names the policy class to load and gives the form id used for
 * reserve-link bills.
 */
namespace IxbeNo.Core.MFG.PLN.Reserved
{
    using System;
    using Kingdee.BOS;
    using Kingdee.BOS.Orm.DataEntity;
    using Kingdee.BOS.Core.BusinessPolicyModel;
    using Kingdee.BOS.Core.Metadata;
    using Kingdee.BOS.Core.Metadata.FormElement;
    
    /// <summary>
    /// 预留的策略信息
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class ReserveDefaultPolicyElement : AbstractReservePolicyElement
    {
        public override string ReservePolicyTypeName
        {
            get
            {
                // A fixed string naming the policy type and then its assembly, separated by a
                // comma. ReservePlugInPolicyElement names a different type from the same assembly.
                return "IxbeNo.MFG.PLN.App.Core.Reserve.ReserveDefaultPolicy,IxbeNo.MFG.PLN.App.Core";
            }
        }

        #region 构造函数
        public ReserveDefaultPolicyElement()
        {
        }

        public ReserveDefaultPolicyElement(string key)
            : base(key)
        {
        }

        #endregion 构造函数

        /// <summary>
        /// 预留关系单据的FormId(类型MDF)
        /// </summary>
        [SimpleProperty]
        public string ReserveLinkFormId { get { return "PLN_RESERVELINK"; } }
    }
}
