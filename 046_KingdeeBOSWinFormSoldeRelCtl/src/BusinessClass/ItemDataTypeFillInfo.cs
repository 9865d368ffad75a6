/*
 * Plain option holders for filling item data types. ItemDataTypeFillInfo carries on/off choices
 * plus two parameter lists. Each list entry gives a data type's id, number, name, year, period,
 * date, auto-fetch switch and reference formula. No logic runs here: callers read and set the
 * properties directly.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.WinForm.SoldeRelCtl.BusinessClass
{
    public class ItemDataTypeFillInfo
    {
        //是否同时填报行次
        public Boolean IsFillRptItem { get; set; }
        //是否同时填报类型
        public Boolean IsFillItemDataType { get; set; }
        //是否同时填报公式
        public Boolean IsFillItemFormula { get; set; }
        //是否同时填报单元格公式
        public Boolean IsFillCellFormula { get; set; }
        //是否同时填报自定义显示格式
        public Boolean IsFillCustomFormula { get; set; }
        //是否1行1组
        public Boolean IsFillSingle { get; set; }
        //是否汇总
        public Boolean IsFillSummary { get; set; }
        //是否调整
        public Boolean IsFillAdjust { get; set; }
        //是否抵消
        public Boolean IsFillElimination { get; set; }
        //是否合并
        public Boolean IsFillConsolidate { get; set; }

        public string FillGroupBy { get; set; }
        //是否第1列
        public Boolean IsFirstColumn { get; set; }

        /// <summary>
        /// Both lists stay null until a caller assigns them, because nothing here creates them.
        /// </summary>
        public List<ItemDataTypeParams> ListItemDataTypeParams { get; set; }

        public List<AddItemDataTypeParams> ListAddItemDataTypeParams { get; set; }

    }

    public class ItemDataTypeParams
    {
        public long ItemDataTypeID { get;  set; }

        public string ItemDataTypeNumber { get; set; }

        public string ItemDataTypeName { get; set; }

        public Int32 ItemYear { get; set; }

        public Int32 ItemPeriod { get; set; }

        public Int32 ItemDate { get; set; }
        //审核后自动取数
        public Boolean AutoGetData { get; set; }

        public string RefFormula { get; set; }
    }

    /// <summary>
    /// Declares no members of its own, so it carries the same fields as ItemDataTypeParams. The
    /// separate type keeps these entries in their own typed list on ItemDataTypeFillInfo.
    /// </summary>
    public class AddItemDataTypeParams : ItemDataTypeParams
    {

    }
}
