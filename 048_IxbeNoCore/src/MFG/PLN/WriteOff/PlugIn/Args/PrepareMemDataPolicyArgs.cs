/*
 * Gives plug-ins a chance to shape the in-memory data query for one policy. Name and
 * DstFormMetadata are fixed at construction, FilterString is open for handlers to set and starts
 * null, and field keys are collected in one list.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata;

namespace IxbeNo.Core.MFG.PLN.WriteOff.PlugIn.Args
{
    /// <summary>
    /// 生成对账单数据事件参数
    /// </summary>
    public class PrepareMemDataPolicyArgs : EventArgs
    {
        public PrepareMemDataPolicyArgs(string policyKey, FormMetadata dstFormMetadata)
        {
            this.Name = policyKey;
            this.DstFormMetadata = dstFormMetadata;
            // The list is created empty here and its setter is private, so plug-ins append keys to
            // this one list rather than replace it.
            this.QueryFieldKeys = new List<string>();
        }

        /// <summary>
        /// 区分不同策略的插件的参数
        /// </summary>
        public string Name { get; private set; }
        /// <summary>
        /// 对应策略执行对象的动态对象
        /// </summary>
        public FormMetadata DstFormMetadata { get; private set; }

        /// <summary>
        /// 过滤条件
        /// </summary>
        public string FilterString { get; set; }

        public IList<string> QueryFieldKeys { get; private set; }


    }
}
