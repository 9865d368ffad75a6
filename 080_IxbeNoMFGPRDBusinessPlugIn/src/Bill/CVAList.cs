/*
 * Handles clicks on button cells in the list. FMOBILLNOM and FMOBILLNO each open PRD_MO bills
 * through MFGBillUtil.ShowBillListByNumber. They pass the clicked row, the FMOEntity or FEntity
 * entry-id column, and the matching order-id field.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.Utils;
namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    [Description("生产倒冲差异分摊单列表插件")]
    public class CVAList : BaseControlList
    {
        /// <summary>
        /// 点击按钮
        /// </summary>
        /// <param name="e"></param>
        public override void EntryButtonCellClick(EntryButtonCellClickEventArgs e)
        {
            base.EntryButtonCellClick(e);
            // Upper-casing the key makes the match case-insensitive; any other field does nothing.
            switch (e.FieldKey.ToUpper())
            {
                case "FMOBILLNOM":
                    MFGBillUtil.ShowBillListByNumber(this.ListView, e.Row, "FMOEntity_FENTRYID", "FMoIdM", "PRD_MO", new Tuple<string, string>("PRD_CVA", "FMOEntity"));
                    break;
                case "FMOBILLNO":
                    MFGBillUtil.ShowBillListByNumber(this.ListView, e.Row, "FEntity_FENTRYID", "FMoId", "PRD_MO", new Tuple<string, string>("PRD_CVA", ""));
                    break;
                default: break;
            }
        }
    }
}
