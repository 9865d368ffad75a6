using System;
using System.Runtime.Serialization;

namespace Kingdee.BOS.Core.Deploy
{
    /// <summary>
    /// Defines a serializable metadata object containing information about an business object.
    /// </summary>
    [Serializable]
    public class DeployWriteBackRuleMetaInfo : AbstractDeployMetaInfo
    {
        #region Constructors
        /// <summary>
        /// Default constructor
        /// </summary>
        public DeployWriteBackRuleMetaInfo()
        { }

        /// <summary>
        /// Deserialization constructor
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected DeployWriteBackRuleMetaInfo(SerializationInfo info, StreamingContext context)
            : base(info, context) { }
        #endregion

        /// <summary>
        /// 来源
        /// </summary>
        public string SourceFormId { get; set; }
        /// <summary>
        /// 目标
        /// </summary>
        public string TargetFormId { get; set; }

        /// <summary>
        /// 反写单据自动出现在下游单据自由流程中
        /// </summary>
        public bool AutoFitFreeFlow { get; set; }

        /// <summary>
        /// 反写单据自动出现在下游单据流程中
        /// </summary>
        public bool AutoFitAllFlows { get; set; }

        /// <summary>
        /// 禁用反写的单据状态
        /// </summary>
        public string ForbidStatus { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public LocaleValue Description { get; set; }

    }
}
