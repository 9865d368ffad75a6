using Kingdee.BOS;
using Kingdee.BOS.Core;
using System;
using System.Collections.Generic;

namespace IxbeNo.SCM.App.Core.ConvertBusinessService.LotPickArgs
{
    /// <summary>
    /// inventory arguments
    /// </summary>
    public class RegexSinglePickFilterStringArgs : EventArgs
    {
        /// <summary>
        /// 当前行捡货对应的达式实体行
        /// </summary>
        public ExtendedDataEntity Entity { get; set; }
        /// <summary>
        /// 当前捡货对应的物料信息
        /// </summary>
        public MaterialInfo MatInfo { get; set; }
        /// <summary>
        /// 根据其他单据行字段信息重组的捡货过滤串
        /// </summary>
        public string FilterString { get; set; }
        /// <summary>
        /// 传入，参数化查询参数
        /// </summary>
        public List<SqlParam> Paras { get; set; }
    }
}
