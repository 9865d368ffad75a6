using System;
using System.Collections.Generic;

namespace Kingdee.BOS.SyveDor.BusinessClass
{
    /// <summary>
    /// 底稿模板的数据模型信息
    /// </summary>
    [Serializable]
    public class WokingPaperSampleFillInfo
    {
        /// <summary>
        /// 填充数据的区域开始行
        /// </summary>
        public int StartRow { get; set; }

        /// <summary>
        /// 填充数据的区域开始列
        /// </summary>
        public int StartColumn { get; set; }

        /// <summary>
        /// 填充数据的区域取数底线行
        /// </summary>
        public int EndRow { get; set; }

        /// <summary>
        /// 是否已经填充了直录数
        /// </summary>
        public bool HasFillSingle {get;set;}



        /// <summary>
        /// 是否已经填充了审定数
        /// </summary>
        public bool HasFillAdjust {get;set;}


        /// <summary>
        /// 是否按公司排序
        /// </summary>
        public bool IsOrderByCompany {get;set;}

        /// <summary>
        /// Per-cell data types for the fill area; each entry pairs a Row and Column with a data
        /// type code and display name.
        /// </summary>
        public List<WorkingPaperSingleDataType> WorkingPaperSingleDataTypes { get; set; }

    }
    /// <summary>
    /// 单元格对应的数据类型（一屏一公司或多公司模板使用）
    /// </summary>
    [Serializable]
    public class WorkingPaperSingleDataType
    {
        /// <summary>
        /// 数据类型编码
        /// </summary>
        public string ItemDataTypeNumber {get;set;}
        /// <summary>
        /// 数据类型显示
        /// </summary>
        public string ItemDataTypeName {get;set;}

        /// <summary>
        /// Row and Column locate the cell that this data type applies to.
        /// </summary>
        public int Row {get;set;}
        public int Column {get;set;}

    }
}
