/*
 * Event data for setting up BOM expansion data policies: link data objects and field-mapping
 * handler lists for source-to-result and result-to-result copying, plus a flag recording whether
 * the mappers have been set up.
 */
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;
using IxbeNo.Core.MFG.Common;

namespace IxbeNo.Core.MFG.ENG.BomExpand.PlugIn.Args
{
    public class InitializeDataPolicyEventArgs : EventArgs
    {
        public InitializeDataPolicyEventArgs()
        {
            // Only the flag is set here; both map handle lists and both link data objects stay
            // null until assigned.
            this.InitalFieldMapHandle = false;
        }

        /// <summary>
        /// 源BOM->结果表内存
        /// </summary>
        public DynamicObject SourceToResultLinkData { get; set; }

        /// <summary>
        /// 结果表内存->结果表内存
        /// </summary>
        public DynamicObject ResultToResultLinkData { get; set; }

        /// <summary>
        /// 默认源BOM->结果表内存映射
        /// </summary>
        public List<FieldMapHandle> SourceToResultMapHandle { get; set; }

        /// <summary>
        /// 默认结果表内存->结果表内存映射
        /// </summary>
        public List<FieldMapHandle> ResultToResultMapHandle { get; set; }

        /// <summary>
        /// 是否已经初始化映射器
        /// </summary>
        public bool InitalFieldMapHandle { get; set; }
    }
}
