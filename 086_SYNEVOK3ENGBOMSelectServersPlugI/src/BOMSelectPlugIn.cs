/*
 * Blocks the operation when any selected row's material already has a BOM flagged by
 * F_SYNEVO_CHECKBOX1. Before the transaction starts, it queries T_ENG_BOM joined to T_BD_MATERIAL
 * once per selected row's material ID. If a query returns rows, the operation is cancelled with a
 * message built from the first matching BOM number.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Util;
using System;
using System.ComponentModel;
using System.Linq;

namespace SYNEVO.K3.ENG.BOMSelect.ServersPlugIn
{
    [Description("BOM维护"), HotUpdate]
    public class BOMSelectPlugIn : AbstractOperationServicePlugIn
    {


        public override void BeforeExecuteOperationTransaction(BeforeExecuteOperationTransaction e)
        {
            base.BeforeExecuteOperationTransaction(e);
            // Each selected row's material is checked, stopping at the first one that has a
            // BOM with the checkbox set.
            System.Data.DataTable tableBOM = new System.Data.DataTable();
            foreach (var row in e.SelectedRows)
            {
                // A null material value converts to 0, which is then queried like any other ID.
                long ID = Convert.ToInt64(row.DataEntity[@"MATERIALID_Id"]);
                // ID is a long, so only a number is formatted into the SQL text.
                string strSql = string.Format(@"select A.FMATERIALID,A.FNUMBER from T_ENG_BOM A LEFT JOIN T_BD_MATERIAL B on A.FMATERIALID=B.FMATERIALID WHERE F_SYNEVO_CHECKBOX1=1 AND A.FMATERIALID={0}", ID);

                // Each pass replaces tableBOM, so after the loop it holds rows only if the loop
                // broke on a match.
                tableBOM = DBUtils.ExecuteDataSet(this.Context, strSql).Tables[0];
                if (tableBOM.Rows.Count > 0)
                {
                    break;
                }
            }
            // With no selected rows, tableBOM is still the empty table created above, so nothing
            // is cancelled.
            if (tableBOM.Rows.Count > 0)
            {
                // Only the first row's number is reported, even when the material has several
                // flagged BOMs.
                string number = tableBOM.Rows[0]["FNUMBER"].ToString();
                e.CancelMessage = number + @"已勾选为成品统一计划单价";
                e.Cancel = true;
            }             
        }
    }
}
