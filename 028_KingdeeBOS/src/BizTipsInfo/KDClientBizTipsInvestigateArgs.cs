/*
 * Carries a user's feedback on a shown tip, serialized as a data contract and marked
 * [Serializable]. On the server, PutInvestigate reads BizTipsNumber, Message, InvestigateValue,
 * ExtendType, Remark and AsmVer from it. That method may also fill AsmVer on this object when the
 * client left it blank.
 */
using System;
using System.Runtime.Serialization;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.BizTipsInfo
{
    /// <summary>
    /// Only members marked [DataMember] take part in data-contract serialization; the constants
    /// below are not part of the payload.
    /// </summary>
    [DataContract]
    [Serializable]
    public class KDClientBizTipsInvestigateArgs
    {
        /// <summary>
        /// Same text as the field PutInvestigate reads from an InvestigateValue that starts with
        /// "{".
        /// </summary>
        public const string C_Helpful = "Helpful";
        public const string C_MasterId = "BizTipsMasterId";
        public const string C_BizTipsNumber = "BizTipsNumber";
        /// <summary>
        /// 社区解决方案代码
        /// </summary>
        public const string C_CommunitySolutionCode = "CommunitySolutionCode";

        public const string C_HasGuardCheckItem = "HasGuardCheckItem";

        public const string C_GuardCheckItems = "GuardCheckItems";

        [DataMember]
        public string PageId { get; set; }

        /// <summary>
        /// FormId is read by nothing in KDBizTipsManager, which takes form details from the Context
        /// instead.
        /// </summary>
        [DataMember]
        public string FormId { get; set; }

        /// <summary>
        /// 编码信息
        /// </summary>
        [DataMember]
        public string BizTipsMasterId { get; set; }
        /// <summary>
        /// Tips编码
        /// </summary>
        [DataMember]
        public string BizTipsNumber { get; set; }
        /// <summary>
        /// 业务实体主键内码
        /// </summary>
        [DataMember]
        public string MasterId { get; set; }

        /// <summary>
        /// 是否为主键编码
        /// </summary>
        [DataMember]
        public bool IsMasterIdNumber { get; set; }

        /// <summary>
        /// KDExtend Type
        /// </summary>
        [DataMember]
        public KDBizTipsExtendType ExtendType { get; set; }
        /// <summary>
        /// 值
        /// </summary>
        [DataMember]
        public string InvestigateValue { get; set; }

        /// <summary>
        /// 消息内容
        /// </summary>
        [DataMember]
        public string CurrentMesId { get; set; }

        /// <summary>
        /// 消息内容
        /// </summary>
        [DataMember]
        public string Message { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        [DataMember]
        public string Remark { get; set; }

        /// <summary>
        /// 模块版本
        /// </summary>
        [DataMember]
        public string AsmVer { get; set; }
    }
}
