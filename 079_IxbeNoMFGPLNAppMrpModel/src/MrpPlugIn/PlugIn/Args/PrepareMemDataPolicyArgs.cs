/*
 * Holds the inputs for preparing in-memory data for one policy: the policy key, the target form
 * metadata, an optional filter string and the source field keys to read. Name and metadata are
 * fixed at construction, while the field key list can be edited.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata;

namespace IxbeNo.MFG.PLN.App.MrpModel.MrpPlugIn.PlugIn.Args
{
    /// <summary>
    /// 制造用规则关键参数
    /// </summary>
    public class PrepareMemDataPolicyArgs : EventArgs
    {
        /// <param name="policyKey">规则内名字</param>
        /// <param name="targetFormMetadata">目标表单元数据</param>
        public PrepareMemDataPolicyArgs(String policyKey, FormMetadata targetFormMetadata)
        {
            // The key is stored as given, so it may be null or empty, and the constructor applies
            // no default.
            this.Name = policyKey;
            this.TargetFormMetadata = targetFormMetadata;
            // The field key list starts empty rather than null, so handlers can add keys straight
            // away.
            this.QueryFieldKeys = new List<String>();
        }

        /// <summary>
        /// 规则内名字,非必填,若为空默认取配置项中的名称(作为数据集合中标识规则的字段)
        /// </summary>
        public String Name { get; private set; }

        /// <summary>
        /// 已读取元数据信息
        /// </summary>
        public FormMetadata TargetFormMetadata { get; private set; }

        /// <summary>
        /// 过滤串,高级过滤器数据源需要设置这个属性
        /// </summary>
        public string FilterString { get; set; }

        /// <summary>
        /// 基础资料取数据时,从源单哪些字段取
        /// </summary>
        public IList<string> QueryFieldKeys { get; private set; }
    }
}
