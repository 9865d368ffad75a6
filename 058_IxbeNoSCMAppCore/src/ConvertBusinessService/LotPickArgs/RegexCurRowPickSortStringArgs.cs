using Kingdee.BOS.Core;
using System;

namespace IxbeNo.SCM.App.Core.ConvertBusinessService.LotPickArgs
{
    /// <summary>
    /// inventory arguments
    /// </summary>
    public class RegexCurRowPickSortStringArgs : EventArgs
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
        /// 根据其他单据行字段信息重组的捡货排序串
        /// </summary>
        public string SortString { get; set; }

    }
}
