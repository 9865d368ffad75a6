/*
 * Builds a bill-level cost report in a temp table: it declares extra columns (prices, amounts,
 * adjustment amounts, bill sequence, bill date, product and, optionally, expense item), then
 * supplies SQL that fills prices, deletes unwanted rows and adds subtotal rows. The filter flag
 * IsShowDetailByExpense ties several methods together. When set, it adds the expense-item columns
 * and deletes detail rows with no expense item. It also inserts one subtotal row (FLINEDATATYPE 1)
 * per grouped bill entry, blanks the unit and zeroes the quantity on detail rows (FLINEDATATYPE
 * 0), and switches the sort so each subtotal precedes its detail lines. The two SumAmountFields
 * strings must list matching columns in the same order.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.BD.Contracts;
using IxbeNo.FIN.CB.App.Core;
using IxbeNo.FIN.CB.Common.BusinessEntity;
using IxbeNo.FIN.CB.Common.Core;
using IxbeNo.FIN.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace IxbeNo.FIN.CB.App.Report
{
    /// <summary>
    /// 单据成本查询报表实现。材料耗用成本、入库成本明细表都继承此基类
    /// </summary>
    [Description("单据成本查询报表实现。材料耗用成本、入库成本明细表都继承此基类")]
    public class BillCalCostRptBase : AbstractHSRelatedRpt
    {
        protected string SumAmountFieldsForInsert { get; set; }

        protected string SumAmountFieldsForSelect { get; set; }

        public BillCalCostRptBase()
        {
            // The insert list and the select list are positional pairs: the first select
            // expression fills the first insert column, and so on. A subclass that changes one
            // string must change the other to match.
            HSRelatedRptEnum = HSRelatedRpt.NONE;

            SumAmountFieldsForInsert = "FAmountField,FAdjAmount,FAdjAfterAmount";
            SumAmountFieldsForSelect = "sum(FAmountField),sum(FAdjAmount),sum(FAdjAfterAmount)";
        }


        protected override void InitCBParams()
        {
            base.InitCBParams();

            // These flags are set after the base call, so they take effect whatever the base
            // initialisation set.
            this.HaveCurrency = true;
            this.HavePeriod = true;
        }

        public override void GenerateDecimalControlField()
        {   
            //根据特殊类型生成特殊字段，如数量、单价等
            List<DecimalControlField> dcfl = new List<DecimalControlField>();
            // Each entry pairs a value column with the column holding its digit count. All three
            // amount columns share FAMOUNTDIGITS, and both price columns share FPRICEDIGITS.
            dcfl.Add(new DecimalControlField { ByDecimalControlFieldName = "FQtyField", DecimalControlFieldName = "FQTYDIGITS" });
            dcfl.Add(new DecimalControlField { ByDecimalControlFieldName = "FAMOUNTFIELD", DecimalControlFieldName = "FAMOUNTDIGITS" });
            dcfl.Add(new DecimalControlField { ByDecimalControlFieldName = "FADJAFTERAMOUNT", DecimalControlFieldName = "FAMOUNTDIGITS" });
            dcfl.Add(new DecimalControlField { ByDecimalControlFieldName = "FAdjAmount", DecimalControlFieldName = "FAMOUNTDIGITS" });
            dcfl.Add(new DecimalControlField { ByDecimalControlFieldName = "FPRICE", DecimalControlFieldName = "FPRICEDIGITS" });
            dcfl.Add(new DecimalControlField { ByDecimalControlFieldName = "FADJAFTERPRICE", DecimalControlFieldName = "FPRICEDIGITS" });
            this.ReportProperty.DecimalControlFieldList = dcfl;
        }

        #region 生成临时表字段

        public override Dictionary<string, string> CreateSpecialFields()
        {
            Dictionary<string, string> specialTypeFields = base.CreateSpecialFields();
            // Each value is a column-definition fragment with a trailing comma. Prices default to
            // 0, so rows whose price is never computed show 0 rather than null.
            specialTypeFields.Add("FPRICE", string.Format(" FPRICE decimal(28,10) not null default 0 ,"));
            specialTypeFields.Add("FADJAFTERPRICE", string.Format(" FADJAFTERPRICE decimal(28,10) not null default 0 ,"));
            return specialTypeFields;
        }

        public override Dictionary<string, KeyAlaises> GetDataFieldByCfg()
        {
            var sqlFields = base.GetDataFieldByCfg();

            //费用项目
            string aliaseKey = string.Empty;
            string numAliaseKey = string.Empty;
            KeyAlaises fieldWithLang = null;
            // The expense-item columns (id, name alias, number alias) exist only when expense
            // detail is requested. The subtotal insert and the expense sort order refer to these
            // columns, so they too run only under that flag.
            if (this.FilterCondition.IsShowDetailByExpense)
            {
                fieldWithLang = new KeyAlaises();
                aliaseKey = GetAlias("FExpenseItemField", "FNAME");
                numAliaseKey = GetAlias("FExpenseItemField", "FNUMBER");
                // Each KeyAlais holds a key, the temp-table column name and that column's DDL. The
                // expense id defaults to 0, which RemoveNoNeededData treats as "no expense item".
                fieldWithLang.Add(new KeyAlais("FExpenseItemField", "FExpenseItemField", string.Format(" {0} int null default 0", "FExpenseItemField")));
                fieldWithLang.Add(new KeyAlais("FNAME", aliaseKey, string.Format(" {0} nvarchar(255) null default ''", aliaseKey)));
                fieldWithLang.Add(new KeyAlais("FNUMBER", numAliaseKey, string.Format(" {0} varchar(255) null ", numAliaseKey)));
                sqlFields.AddWithoutExists("FExpenseItemField", fieldWithLang);
            }


            // 业务单据内码
            fieldWithLang = new KeyAlaises();
            fieldWithLang.Add(new KeyAlais("FBILLSEQKEY", "FBILLSEQKEY", string.Format(" {0} int not null default 0", "FBILLSEQKEY")));
            sqlFields.AddWithoutExists("FBILLSEQKEY", fieldWithLang);

            //单据日期
            fieldWithLang = new KeyAlaises();
            fieldWithLang.Add(new KeyAlais("FBillDateField", "FBillDateField", string.Format(" {0} datetime null", "FBillDateField")));
            sqlFields.AddWithoutExists("FBillDateField", fieldWithLang);

             //产品编码
            fieldWithLang = new KeyAlaises();
            // The product gets only name and number alias columns, with no id column.
            aliaseKey = GetAlias("FPRODUCTID", "FNAME");
            numAliaseKey = GetAlias("FPRODUCTID", "FNUMBER");
            fieldWithLang.Add(new KeyAlais("FNAME", aliaseKey, string.Format(" {0} nvarchar(255) null ", aliaseKey)));
            fieldWithLang.Add(new KeyAlais("FNUMBER", numAliaseKey, string.Format(" {0} varchar(255) null ", numAliaseKey)));
            sqlFields.AddWithoutExists("FPRODUCTID", fieldWithLang);

            //金额
            fieldWithLang = new KeyAlaises();
            fieldWithLang.Add(new KeyAlais("FAmountField", "FAmountField", string.Format(" {0} decimal(28,10) not null default 0", "FAmountField")));
            sqlFields.AddWithoutExists("FAmountField", fieldWithLang);

            //调整金额
            fieldWithLang = new KeyAlaises();
            fieldWithLang.Add(new KeyAlais("FAdjAmount", "FAdjAmount", string.Format(" {0} decimal(28,10) not null default 0", "FAdjAmount")));
            sqlFields.AddWithoutExists("FAdjAmount", fieldWithLang);

            //调整后金额
            fieldWithLang = new KeyAlaises();
            fieldWithLang.Add(new KeyAlais("FAdjAfterAmount", "FAdjAfterAmount", string.Format(" {0} decimal(28,10) not null default 0", "FAdjAfterAmount")));
            sqlFields.AddWithoutExists("FAdjAfterAmount", fieldWithLang);
            return sqlFields;
        }

        #endregion


        #region 更新临时表物料

        /// <summary>
        /// 更新临时表
        /// </summary>
        /// <param name="strTempTable"></param>
        /// <returns></returns>
        public override List<string> GetUpdateTempTableInfos(string strTempTable)
        {
            List<string> lstSql = new List<string>();
            // The price statement is placed ahead of the statement that zeroes detail quantities.
            // Because it only updates rows where FQTYFIELD<>0, running it after that zeroing would
            // leave detail-row prices at 0.
            lstSql.Add(GetUpdatePriceSql(strTempTable));
            lstSql.AddRange(base.GetUpdateTempTableInfos(strTempTable));
            // This returns an empty string when expense detail is off, and an empty string is not
            // added to the list.
            string sqlUpdateQtyAndBasicUnit = UpdateQtyAndBasicUnit(strTempTable);
            if (!string.IsNullOrEmpty(sqlUpdateQtyAndBasicUnit))
            {
                lstSql.Add(sqlUpdateQtyAndBasicUnit);
            }

            return lstSql;
        }

        public override void InsertTotalByExpenseItem(string strTempTable)
        {
            // With no expense detail, or with no amount columns to sum, no subtotal rows are
            // written.
            if (!this.FilterCondition.IsShowDetailByExpense
                || string.IsNullOrWhiteSpace(SumAmountFieldsForInsert)
                || string.IsNullOrWhiteSpace(SumAmountFieldsForSelect))
            {   //不做费用项目过滤，不做小计 || 传入的拼接数字段为空（小计统计）
                return;
            }
            // The localized "subtotal" text is written into the expense name column of each
            // inserted row. Its expense id is 0, and it is told apart from detail rows by
            // FLINEDATATYPE = 1.
            string xj = ResManager.LoadKDString("小计", "003215000009707", SubSystemType.FIN);

            StringBuilder sbInsert = new StringBuilder();
            sbInsert.AppendFormat("INSERT /*+append*/ INTO {0} ", strTempTable);
            sbInsert.AppendFormat(" (");
            sbInsert.AppendFormat(" FPRODUCTIONTYPE,FCOSTCENTERID,FCargoOwnerId_FNAME,FBillFromId"); //来自哪个表
            sbInsert.AppendFormat(" ,FBILLTYPEID_FNAME,FBILLTYPEID,FBILLIDKEY,FBILLSEQKEY,FBILLDATEFIELD,FEntryIdKey,FBILLNOKEY,FOrderNumber");
            sbInsert.AppendFormat(" ,FOrderNumberSeq,FMaterialField,FMaterialField_FNAME");
            sbInsert.AppendFormat(" ,FMaterialField_FNUMBER,FSPECIFICATION,FStockField_FNAME,FStockLocField");
            sbInsert.AppendFormat(" ,FStockLocField_FNAME,FDEPTFIELD,FBOMNumberField_FNUMBER");
            sbInsert.AppendFormat(" ,FBatchField_FNAME,FMTONO,FSTOCKSTATUSFIELD_FNAME,FAidPropertyField");
            sbInsert.AppendFormat(" ,FAidPropertyField_FNAME,FBASICUNITFIELD,FBASICUNITFIELD_FNAME,FQtyField");
            sbInsert.AppendFormat(" ,FExpenseItemField,FExpenseItemField_FNAME,FPRODUCTID_FNAME");
            sbInsert.AppendFormat(" ,FPRODUCTID_FNUMBER,{0},FLINEDATATYPE,FSUPPLIERFIELD ", this.SumAmountFieldsForInsert);
            sbInsert.AppendFormat(" )");
            sbInsert.AppendFormat(" select");
            sbInsert.AppendFormat(" FPRODUCTIONTYPE,FCOSTCENTERID,FCargoOwnerId_FNAME,FBillFromId");
            sbInsert.AppendFormat(" ,FBILLTYPEID_FNAME,FBILLTYPEID,FBILLIDKEY,FBILLSEQKEY,FBILLDATEFIELD,FEntryIdKey,FBILLNOKEY,FOrderNumber");
            sbInsert.AppendFormat(" ,FOrderNumberSeq,FMaterialField,FMaterialField_FNAME");
            sbInsert.AppendFormat(" ,FMaterialField_FNUMBER,FSPECIFICATION,FStockField_FNAME");
            sbInsert.AppendFormat(" ,FStockLocField,FStockLocField_FNAME,FDEPTFIELD,FBOMNumberField_FNUMBER");
            sbInsert.AppendFormat(" ,FBatchField_FNAME,FMTONO,FSTOCKSTATUSFIELD_FNAME,FAidPropertyField");
            sbInsert.AppendFormat(" ,FAidPropertyField_FNAME,FBASICUNITFIELD,FBASICUNITFIELD_FNAME");
            // The quantity uses max rather than sum. Where the detail rows of one entry each
            // repeat the entry quantity, the subtotal keeps that single quantity; for example,
            // three rows of 5 give 5, not 15.
            sbInsert.AppendFormat(" ,{0} FQtyField,{1} FExpenseItemField,N'{2}' FExpenseItemField_FNAME", "max(FQtyField)", "0", xj);
            sbInsert.AppendFormat(" ,FPRODUCTID_FNAME,FPRODUCTID_FNUMBER");
            // Amounts are summed over the group. For example, expense rows of 10, 20 and 30 for
            // one entry give a subtotal of 60. The supplier is not a grouping column, so the
            // largest value in the group is taken.
            sbInsert.AppendFormat(" ,{0}, {1} FLINEDATATYPE,MAX(FSUPPLIERFIELD) as FSUPPLIERFIELD", this.SumAmountFieldsForSelect, 1);
            sbInsert.AppendFormat(" from {0}", strTempTable);
            sbInsert.AppendFormat(" group by ");
            sbInsert.AppendFormat(" FPRODUCTIONTYPE,FCOSTCENTERID,FCargoOwnerId_FNAME,FBillFromId");
            sbInsert.AppendFormat(" ,FBILLTYPEID_FNAME,FBILLTYPEID,FBILLIDKEY,FBILLSEQKEY,FBILLDATEFIELD,FEntryIdKey,FBILLNOKEY,FOrderNumber,FOrderNumberSeq");
            sbInsert.AppendFormat(" ,FMaterialField,FMaterialField_FNAME,FMaterialField_FNUMBER,FSPECIFICATION");
            sbInsert.AppendFormat(" ,FStockField_FNAME,FStockLocField,FStockLocField_FNAME,FDEPTFIELD,FBOMNumberField_FNUMBER");
            sbInsert.AppendFormat(" ,FBatchField_FNAME,FMTONO,FSTOCKSTATUSFIELD_FNAME,FAidPropertyField,FAidPropertyField_FNAME");
            sbInsert.AppendFormat(" ,FBASICUNITFIELD,FBASICUNITFIELD_FNAME,FPRODUCTID_FNAME,FPRODUCTID_FNUMBER");
            DBUtils.Execute(this.Context, sbInsert.ToString());
        }

        public override void RemoveNoNeededData(string strTempTable)
        {
            List<string> lstSql = new List<string>();
            StringBuilder strBuilder = new StringBuilder();
            // These are the other-outbound bill types that are kept; any other type from the
            // STK_MisDelivery source is removed.
            var lstStdOtherOutBillTypeIds = CBAppCommFunction.GetStdOtherOutStockBillTypes(this.Context);//领料单类型

            // 去除领料的单据
            strBuilder.AppendFormat(" DELETE FROM {0}", strTempTable);
            strBuilder.AppendFormat(" WHERE {0}='{1}'", "FBillFromId", "STK_MisDelivery");//领料单据来源存储在FBillFromId字段
            //领料单类型为空时，去掉所有数据 
            if (lstStdOtherOutBillTypeIds.Count > 0)
            {
                strBuilder.AppendFormat(" AND {0} NOT IN ", "FBillTypeId");
                strBuilder.AppendFormat(" ('{0}')", string.Join("','", lstStdOtherOutBillTypeIds));
            }
            lstSql.Add(strBuilder.ToString());

            if (this.FilterCondition.IsShowDetailByExpense)
            {
                //一行一个费用项目，去掉明细中费用项目为空的行
                strBuilder.Clear();
                strBuilder.AppendFormat(" DELETE FROM {0}", strTempTable);
                // Only detail rows (FLINEDATATYPE 0) with expense id 0 are removed, which leaves
                // one detail row per expense item.
                strBuilder.AppendFormat(" WHERE FLINEDATATYPE={0}", 0);
                strBuilder.AppendFormat(" AND {0}={1}", "FExpenseItemField", 0);
                lstSql.Add(strBuilder.ToString());
            }

            // Both deletes are sent as one batch of up to two statements. The second exists only
            // under expense detail.
            DBUtils.ExecuteBatch(this.Context, lstSql, lstSql.Count);
        }

        public override string GetKSqlSeqOrderFields()
        {
            if (!this.FilterCondition.IsShowDetailByExpense)
            {
                return base.GetKSqlSeqOrderFields();
            }
            // The sort runs by source, bill, entry, then FLINEDATATYPE descending, so the subtotal
            // row (1) comes before its detail rows (0), which are ordered by expense number.
            return string.Format("{0} ASC,{1} ASC,{2} ASC,{3} DESC,{4} ASC", "FBillFromId", "FBILLIDKEY", "FEntryIdKey", "FLINEDATATYPE", "FEXPENSEITEMFIELD_FNUMBER");
        }

        /// <summary>
        /// 在最基础SqlColumn 需要转null的基础上，增加特定列（特定需求（报表差异）需求）
        /// </summary>
        /// <param name="columnNames"></param>
        /// <param name="strQtyToVar">"nullif({0},{1})";</param>
        public override void GetSpecialColumnsForUpdateToNulls(List<string> columnNames, string strQtyToVar)
        {
            base.GetSpecialColumnsForUpdateToNulls(columnNames, strQtyToVar);
            columnNames = columnNames ?? new List<string>();

            // The bill sequence column is swapped for the formatted expression. With
            // "nullif({0},{1})" the entry becomes "nullif(tmp.FBILLSEQKEY,FBILLSEQKEY)".
            string lostKey = string.Format("tmp.{0}", "FBILLSEQKEY");
            if (columnNames.Contains(lostKey))
            {
                columnNames.Remove(lostKey);
                columnNames.Add(string.Format(strQtyToVar, lostKey, "FBILLSEQKEY"));
            }


        }
        /// <summary>
        /// 明细行的基本单位替换为空，数量置为0
        /// </summary>
        /// <param name="strTempTable"></param>
        /// <returns></returns>
        private string UpdateQtyAndBasicUnit(string strTempTable)
        {
            if (!this.FilterCondition.IsShowDetailByExpense)
            {   //不做费用项目过滤
                return string.Empty;
            }
            StringBuilder strBuilder = new StringBuilder();
            // Detail rows lose their unit and quantity, so quantity appears only on the subtotal
            // row of each entry.
            strBuilder.AppendFormat(" update {0} set FBASICUNITFIELD_FNAME='', FQTYFIELD=0", strTempTable);
            strBuilder.AppendFormat(" WHERE FLINEDATATYPE={0}", 0);//明细行
            return strBuilder.ToString();
        }
        private string GetUpdatePriceSql(string strTempTable)
        {
            StringBuilder strBuilder = new StringBuilder();
            // Price = amount / quantity. For example, 150 / 3 gives 50. Rows with quantity 0 are
            // skipped to avoid division by zero and keep their default price of 0.
            strBuilder.AppendFormat(" update {0} set FPrice = FAMOUNTFIELD/FQTYFIELD,FADJAFTERPRICE = FADJAFTERAMOUNT/FQTYFIELD  where FQTYFIELD<>0 ", strTempTable);
            return strBuilder.ToString();

        }
        #endregion
    }
}
