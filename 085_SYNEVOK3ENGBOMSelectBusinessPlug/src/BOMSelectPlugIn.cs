/*
 * On a SYNEVO_BOM click, queries the materials whose BOM rows have F_SYNEVO_CHECKBOX at 0, shows
 * their names in one warning, and closes the list once the warning is dismissed.
 */
using System.ComponentModel;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.SqlBuilder;
using System.Data;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;

namespace SYNEVO.K3.ENG.BOMSelect.BusinessPlugIn
{
    /// <summary>
    /// List plug-in for the bill-of-materials list; it reacts only to the SYNEVO_BOM toolbar
    /// button and leaves every other button to the base handling.
    /// </summary>
    [HotUpdate]
    [Description("BOM")]
    public class BOMSelectPlugIn : AbstractListPlugIn
    {
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            // 获取单击的标识
             if (e.BarItemKey == "SYNEVO_BOM")
             {
                 // Grouping by material id and name lists each material once, however many BOM
                 // rows it has.
                 string sql= "SELECT B.FNAME FROM T_ENG_BOM A LEFT JOIN T_BD_MATERIAL_L B ON A.FMATERIALID=B.FMATERIALID WHERE  F_SYNEVO_CHECKBOX=0 GROUP BY A.FMATERIALID,B.FNAME";
                 DataTable dtDataSet = DBUtils.ExecuteDataSet(this.Context, sql).Tables[0];
                 string strBOM = "";
                 foreach (DataRow row in dtDataSet.Rows)
                 {
                     // Each name gets a trailing full-width comma, so names A and B give "A，B，".
                     strBOM += row["FNAME"].ToString()+"，";
                 }
                 // With no rows the warning still appears, showing only the prefix.
                 this.View.ShowWarnningMessage("暂未维护："+ strBOM, "", MessageBoxOptions.OK, result  =>
                 {
                     this.View.Close();
                 });
             }

        }
    }
}
