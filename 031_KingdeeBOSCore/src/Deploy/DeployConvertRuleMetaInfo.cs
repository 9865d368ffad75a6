using System;
using System.Runtime.Serialization;

namespace Kingdee.BOS.Core.Deploy
{
    /// <summary>
    /// Defines a serializable metadata object containing information about an business object.
    /// </summary>
    [Serializable]
    public class DeployConvertRuleMetaInfo : AbstractDeployMetaInfo
    {
        #region Constructors
        /// <summary>
        /// Default constructor
        /// </summary>
        public DeployConvertRuleMetaInfo()
        { }

        /// <summary>
        /// Deserialization constructor
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected DeployConvertRuleMetaInfo(SerializationInfo info, StreamingContext context)
            : base(info, context) { }
        #endregion

        /// <summary>
        /// 来源单据
        /// </summary>
        public string SourceFormId { get; set; }

        /// <summary>
        /// 目标单据
        /// </summary>
        public string TargetFormId { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public string Status { get; set; }

        /// <summary>
        /// 默认
        /// </summary>
        public bool IsDefault { get; set; }

        /// <summary>
        /// 隐藏
        /// </summary>
        public bool Invisible { get; set; }

    }
}
