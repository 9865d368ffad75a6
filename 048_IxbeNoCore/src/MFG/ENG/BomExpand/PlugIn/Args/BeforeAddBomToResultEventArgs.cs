/*
 * Event data raised before BOMs are inserted into the expansion result, carrying a dictionary
 * keyed by BomChildRowDim with lists of long IDs.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;

namespace IxbeNo.Core.MFG.ENG.BomExpand.PlugIn.Args
{
    /// <summary>
    /// 插入BOM到结果表之前事件参数
    /// </summary>
    public class BeforeAddBomToResultEventArgs : EventArgs
    {
        public BeforeAddBomToResultEventArgs()
        {
            // The dictionary starts empty so handlers can add entries directly.
            DicBoms = new Dictionary<BomChildRowDim, List<long>>();
        }

        /// <summary>
        /// 拆解的BOM信息字典key:替代组，value物料列表
        /// </summary>
        public Dictionary<BomChildRowDim, List<long>> DicBoms { get; set; }
    }
}
