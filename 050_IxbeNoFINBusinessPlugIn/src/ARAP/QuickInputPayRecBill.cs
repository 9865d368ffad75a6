/*
 * Adapts the quick-entry screen to payment and receipt work: it loads form set 2 and defaults to
 * the payable or receivable node. For those two forms it turns the row filter into a temporary
 * table of matching FIDs, which the base list filter then reads through a subquery. The table's
 * name is kept so the table can be dropped when the screen closes.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.FIN.ServiceHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;

namespace IxbeNo.FIN.Business.PlugIn.ARAP
{
    /// <summary>
    /// 付款申请单、收款申请单快速入口
    /// </summary>
    [Description("付款单、收款单快速录入")]
    public class QuickInputPayRecBill : QuickInputAble
    {
        public string TableName { get; set; }

        /// <summary>
        /// Replaces the base initialization instead of calling it, so the bills come from
        /// GetSCMBills with 2 instead of 1.
        /// </summary>
        public override void OnInitialize(InitializeEventArgs e)
        {
            object parameter = this.View.OpenParameter.GetCustomParameter("SubSystem");
            if (parameter != null)
            {
                this.SubSystemNote = parameter.ToString();
            }
            this.SetDefultSelectFormID();

            // 已启用的单据
            allFormIDList = CommonServiceHelper.GetSCMBills(this.Context, SubSystemNote, 2);
            this.View.GetControl<Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel.TabControl>(FBillList).SetFireSelChanged(true);
        }

        /// <summary>
        /// 设置付款申请、收款申请召唤生成的目标单据的select节点
        /// </summary>
        protected override void SetDefultSelectFormID()
        {
            // "AP" in any case selects AP_Payable with ToFormType 2; anything else, null included,
            // selects AR_receivable with 4.
            this.DefultSelectFormID = Kingdee.BOS.Util.StringUtils.EqualsIgnoreCase(this.SubSystemNote, "AP") ? "AP_Payable" : "AR_receivable";
            this.ToFormType = Kingdee.BOS.Util.StringUtils.EqualsIgnoreCase(this.SubSystemNote, "AP") ? 2 : 4;
        }

        public override string GetTableNameByFilter(string formID, string strFilter)
        {
            string tableName = null;
            // Other forms return null, so the base appends their filter directly.
            if (Kingdee.BOS.Util.StringUtils.EqualsIgnoreCase(formID, "AR_receivable") || Kingdee.BOS.Util.StringUtils.EqualsIgnoreCase(formID, "AP_Payable"))
            {
                //使用临时表

                List<SelectorItemInfo> selectors = new List<SelectorItemInfo>();
                selectors.Add(new SelectorItemInfo("FID"));
                QueryBuilderParemeter queryParam = new QueryBuilderParemeter
                {
                    FormId = formID,
                    SelectItems = selectors,
                    FilterClauseWihtKey = strFilter,
                    IsDistincted = true,
                };

                DynamicObjectCollection dyCol = QueryServiceHelper.GetDynamicObjectCollection(this.Context, queryParam);
                // With no matching FID no table is made and null is returned, so the filter is
                // applied directly.
                if (dyCol != null && dyCol.Count > 0)
                {
                    //创建临时表
                    tableName = DBServiceHelper.CreateTemporaryTableName(this.Context);
                    TableName = tableName;
                    DataTable table = new DataTable(tableName.ToUpperInvariant());
                    table.Columns.Add(new DataColumn("FID", typeof(Int64)));
                    // Duplicate FIDs are removed first, so each bill gets one row.
                    List<Int64> values = dyCol.Select(p => Convert.ToInt64(p["FID"])).Distinct().ToList();
                    foreach (Int64 id in values)
                    {
                        DataRow tempRow = table.NewRow();
                        tempRow["FID"] = id;
                        table.Rows.Add(tempRow);
                    }

                    // Bulk-inserts the FID rows, passing the table's create statement alongside
                    // the insert.
                    DBServiceHelper.BulkInserts(this.Context, string.Format("Insert /*+append*/ into {0}(FID) values(@FID)", tableName), string.Format("create table {0}(FID int not null default 0)", tableName), table);

                    //建立临时表的主键 索引
                    string pkName = "I" + Guid.NewGuid().ToString("N").Substring(0, 29);
                    // The index name is "I" plus 29 hex digits of a new GUID, 30 characters in
                    // all, and the index is clustered on FID, the column the list filter's
                    // subquery reads.
                    DBServiceHelper.Execute(this.Context, string.Format("CREATE CLUSTERED INDEX {0} ON {1} (FID) ", pkName, tableName));
                }
            }
            return tableName;
        }

        public override void BeforeClosed(BeforeClosedEventArgs e)
        {
            base.BeforeClosed(e);
            // Drops the temporary table recorded by GetTableNameByFilter, if one was created.
            if (TableName != null && TableName.Length > 0)
            {
                DBServiceHelper.DeleteTemporaryTableName(this.Context, new string[] { TableName });
            }
        }
    }
}
