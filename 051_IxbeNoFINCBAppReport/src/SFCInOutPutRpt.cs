/*
 * Builds a workshop input/output report for one accounting system, accounting organization,
 * accounting policy, year and period, using the stored input/output document and its entries.
 * BuilderReportSqlAndTempTable drives the work in three steps. First it creates a session temp
 * table and fills it with one detail row per matching entry. Next it adds subtotal rows, one for
 * each detail row whose entry was picked as the representative of its production-order line and
 * cost center. Finally it copies everything, with localized labels and a sequence column, into the
 * report table the framework supplies. Grand totals add up only the subtotal rows, so quantities
 * repeated across operations are not summed together.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Parameters;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;

namespace IxbeNo.FIN.CB.App.Report
{
    /// <summary>
    /// 车间投入产出报表
    /// </summary>
    [Description("车间投入产出报表服务端插件")]
    public class SFCInOutPutRpt : AbstractCBReportService
    {
        public override void Initialize()
        {
            // The flag is set before base.Initialize runs, so the base initialization already sees
            // that the columns come from GetReportHeaders.
            this.ReportProperty.IsUIDesignerColumns = false;
            base.Initialize();
        }
        /// <summary>
        /// Each key added here must match a column name of the result table that BuildData creates.
        /// Text columns are labelled in the user's locale. Quantity columns are declared as decimal
        /// columns.
        /// </summary>
        public override ReportHeader GetReportHeaders(IRptParams filter)
        {
            ReportHeader header = new ReportHeader();
            header.AddChild("FMOBILLNO", new LocaleValue(ResManager.LoadKDString("生产订单", "003215000018414", SubSystemType.FIN, new object[0]), Context.UserLocale.LCID));
            header.AddChild("FSEQ", new LocaleValue(ResManager.LoadKDString("行号", "003215000018415", SubSystemType.FIN, new object[0]), Context.UserLocale.LCID));
            header.AddChild("FMATERIALNUMBER", new LocaleValue(ResManager.LoadKDString("产品编码", "003215000008944", SubSystemType.FIN, new object[0]), Context.UserLocale.LCID));
            header.AddChild("FMATERIALNAME", new LocaleValue(ResManager.LoadKDString("产品名称", "003215000008947", SubSystemType.FIN, new object[0]), Context.UserLocale.LCID));
            header.AddChild("FMATERIALSPECIAL", new LocaleValue(ResManager.LoadKDString("规格型号", "003215000008950", SubSystemType.FIN, new object[0]), Context.UserLocale.LCID));

            header.AddChild("FCOSTCENTERNUMBER", new LocaleValue(ResManager.LoadKDString("成本中心编码", "003215000008926", SubSystemType.FIN, new object[0]), Context.UserLocale.LCID));
            header.AddChild("FCOSTCENTERNAME", new LocaleValue(ResManager.LoadKDString("成本中心名称", "003215000008929", SubSystemType.FIN, new object[0]), Context.UserLocale.LCID));
            header.AddChild("FSEQNUMBER", new LocaleValue(ResManager.LoadKDString("工序序列", "003215000018418", SubSystemType.FIN, new object[0]), Context.UserLocale.LCID));
            header.AddChild("FSEQTYPE", new LocaleValue(ResManager.LoadKDString("序列类型", "003215000023926", SubSystemType.FIN, new object[0]), Context.UserLocale.LCID));
            header.AddChild("FPROCESSSEQ", new LocaleValue(ResManager.LoadKDString("工序", "003215000018419", SubSystemType.FIN, new object[0]), Context.UserLocale.LCID));
            header.AddChild("FWORKCENTERNUMBER", new LocaleValue(ResManager.LoadKDString("工作中心编码", "003215000018416", SubSystemType.FIN, new object[0]), Context.UserLocale.LCID));
            header.AddChild("FWORKCENTERNAME", new LocaleValue(ResManager.LoadKDString("工作中心名称", "003215000018417", SubSystemType.FIN, new object[0]), Context.UserLocale.LCID));
            header.AddChild("FPROCESSID", new LocaleValue(ResManager.LoadKDString("作业", "003215000018420", SubSystemType.FIN, new object[0]), Context.UserLocale.LCID));

            header.AddChild("FMTONO", new LocaleValue(ResManager.LoadKDString("计划跟踪号", "003203000001222", SubSystemType.FIN, new object[0]), Context.UserLocale.LCID));
            header.AddChild("FAUXPROPNAME", new LocaleValue(ResManager.LoadKDString("辅助属性", "003203000001228", SubSystemType.FIN, new object[0]), Context.UserLocale.LCID));
            header.AddChild("FBOMNUMBER", new LocaleValue(ResManager.LoadKDString("BOM版本", "003041000010496", SubSystemType.FIN, new object[0]), Context.UserLocale.LCID));
            header.AddChild("FLOTNUMBER", new LocaleValue(ResManager.LoadKDString("批号", "003203000001216", SubSystemType.FIN, new object[0]), Context.UserLocale.LCID));

            header.AddChild("FBEGINRPTTOSTKQTY", new LocaleValue(ResManager.LoadKDString("期初汇报未入库数量", "003215000021786", SubSystemType.FIN, new object[0])), SqlStorageType.Sqldeciaml, true);
            header.AddChild("FBEGINWIPQTY", new LocaleValue(ResManager.LoadKDString("期初在产", "003215000018422", SubSystemType.FIN, new object[0]), Context.UserLocale.LCID), SqlStorageType.Sqldeciaml, true);

            header.AddChild("FINPUTQTY", new LocaleValue(ResManager.LoadKDString("本期投入", "003215000009715", SubSystemType.FIN, new object[0]), Context.UserLocale.LCID), SqlStorageType.Sqldeciaml, true);
            header.AddChild("FRPTQTY", new LocaleValue(ResManager.LoadKDString("汇报数量", "003215000018423", SubSystemType.FIN, new object[0]), Context.UserLocale.LCID), SqlStorageType.Sqldeciaml, true);
            header.AddChild("FRETRPTQTY", new LocaleValue(ResManager.LoadKDString("返修汇报数量", "003215000024133", SubSystemType.FIN, new object[0]), Context.UserLocale.LCID), SqlStorageType.Sqldeciaml, true);
            header.AddChild("FINSTOCKQTY", new LocaleValue(ResManager.LoadKDString("入库数量", "003215000018424", SubSystemType.FIN, new object[0]), Context.UserLocale.LCID), SqlStorageType.Sqldeciaml, true);

            header.AddChild("FENDWIPQTY", new LocaleValue(ResManager.LoadKDString("期末在产", "003215000018425", SubSystemType.FIN, new object[0]), Context.UserLocale.LCID), SqlStorageType.Sqldeciaml, true);
            header.AddChild("FENDRPTTOSTKQTY", new LocaleValue(ResManager.LoadKDString("期末汇报未入库数量", "003215000018426", SubSystemType.FIN, new object[0]), Context.UserLocale.LCID), SqlStorageType.Sqldeciaml, true);
            header.AddChild("FWIPENDRPTQTY", new LocaleValue(ResManager.LoadKDString("期末汇报未入库盘点", "003215000039201", SubSystemType.FIN, new object[0]), Context.UserLocale.LCID), SqlStorageType.Sqldeciaml, true);
            header.AddChild("FWIPCHECKQTY", new LocaleValue(ResManager.LoadKDString("期末汇报未入库盘盈(亏)", "003215000039202", SubSystemType.FIN, new object[0]), Context.UserLocale.LCID), SqlStorageType.Sqldeciaml, true);

            header.AddChild("FTRANSINQTY", new LocaleValue(ResManager.LoadKDString("转入数量", "003215000023927", SubSystemType.FIN, new object[0]), Context.UserLocale.LCID), SqlStorageType.Sqldeciaml, true);
            header.AddChild("FQUALIFIEDQTY", new LocaleValue(ResManager.LoadKDString("合格数量", "003215000023928", SubSystemType.FIN, new object[0]), Context.UserLocale.LCID), SqlStorageType.Sqldeciaml, true);
            header.AddChild("FUNQUALIFIEDQTY", new LocaleValue(ResManager.LoadKDString("废品数量", "003215000023929", SubSystemType.FIN, new object[0]), Context.UserLocale.LCID), SqlStorageType.Sqldeciaml, true);
            header.AddChild("FRETRANSOUTQTY", new LocaleValue(ResManager.LoadKDString("返修转出数量", "003215000023930", SubSystemType.FIN, new object[0]), Context.UserLocale.LCID), SqlStorageType.Sqldeciaml, true);
            header.AddChild("FREALWIPQTY", new LocaleValue(ResManager.LoadKDString("实际在制数量", "003215000023931", SubSystemType.FIN, new object[0]), Context.UserLocale.LCID), SqlStorageType.Sqldeciaml, true);
            header.AddChild("FOPERCHECKDIFFQTY", new LocaleValue(ResManager.LoadKDString("工序盘点差异", "003215000023932", SubSystemType.FIN, new object[0]), Context.UserLocale.LCID), SqlStorageType.Sqldeciaml, true);
            // FPRDORGID holds the processing organization's localized name, not an id, because
            // BuildTempTable fills it from the organization name table.
            header.AddChild("FPRDORGID", new LocaleValue(ResManager.LoadKDString("加工组织", "003215000018427", SubSystemType.FIN, new object[0]), Context.UserLocale.LCID));
            // FBILLTYPENAME is filled only on detail rows. The subtotal insert does not list it,
            // so subtotal rows keep the blank default.
            header.AddChild("FBILLTYPENAME", new LocaleValue(ResManager.LoadKDString("单据类型", "003215000009046", SubSystemType.FIN, new object[0]), Context.UserLocale.LCID));
            // Called last so the quantity columns declared above are bound to the per-row
            // precision every time the headers are requested.
            GenerateDecimalControlField();
            return header;
        }
        public override List<SummaryField> GetSummaryColumnInfo(IRptParams filter)
        {
            // SumFilter limits grand-total sums to subtotal rows (FROWTYPE 2). Example: an order
            // line has backbone operations 10, 20 and 30, each with an input of 100. Its detail
            // rows show 300 in total, but its subtotal row carries the 100 of the chosen entry, so
            // the grand total adds 100, not 300.
            filter.SumFilter = "  FROWTYPE = 2 ";
            // Every column listed here must also be a decimal column of the result table and of
            // the temp table.
            return new List<SummaryField>() {
                new SummaryField("FBEGINRPTTOSTKQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                new SummaryField("FBEGINWIPQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                new SummaryField("FRPTQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                new SummaryField("FRETRPTQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                new SummaryField("FINPUTQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                new SummaryField("FINSTOCKQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                new SummaryField("FENDWIPQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                new SummaryField("FENDRPTTOSTKQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                new SummaryField("FWIPENDRPTQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                new SummaryField("FWIPCHECKQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                new SummaryField("FTRANSINQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                new SummaryField("FQUALIFIEDQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                new SummaryField("FUNQUALIFIEDQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                new SummaryField("FRETRANSOUTQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                new SummaryField("FREALWIPQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                new SummaryField("FOPERCHECKDIFFQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM)
             };
        }

        /// <summary>
        /// Every quantity column is bound to the row's own FPRECISION, which is the precision of
        /// the product's base unit read in BuildTempTable. Subtotal rows copy the precision of
        /// their detail row.
        /// </summary>
        public override void GenerateDecimalControlField()
        {
            base.GenerateDecimalControlField();
            List<DecimalControlField> decimalFields = new List<DecimalControlField>();
            decimalFields.Add(new DecimalControlField { ByDecimalControlFieldName = "FBEGINWIPQTY", DecimalControlFieldName = "FPRECISION" });
            decimalFields.Add(new DecimalControlField { ByDecimalControlFieldName = "FBEGINRPTTOSTKQTY", DecimalControlFieldName = "FPRECISION" });
            decimalFields.Add(new DecimalControlField { ByDecimalControlFieldName = "FINPUTQTY", DecimalControlFieldName = "FPRECISION" });
            decimalFields.Add(new DecimalControlField { ByDecimalControlFieldName = "FRPTQTY", DecimalControlFieldName = "FPRECISION" });
            decimalFields.Add(new DecimalControlField { ByDecimalControlFieldName = "FRETRPTQTY", DecimalControlFieldName = "FPRECISION" });
            decimalFields.Add(new DecimalControlField { ByDecimalControlFieldName = "FINSTOCKQTY", DecimalControlFieldName = "FPRECISION" });
            decimalFields.Add(new DecimalControlField { ByDecimalControlFieldName = "FENDRPTTOSTKQTY", DecimalControlFieldName = "FPRECISION" });
            decimalFields.Add(new DecimalControlField { ByDecimalControlFieldName = "FENDWIPQTY", DecimalControlFieldName = "FPRECISION" });
            decimalFields.Add(new DecimalControlField { ByDecimalControlFieldName = "FWIPENDRPTQTY", DecimalControlFieldName = "FPRECISION" });
            decimalFields.Add(new DecimalControlField { ByDecimalControlFieldName = "FWIPCHECKQTY", DecimalControlFieldName = "FPRECISION" });
            decimalFields.Add(new DecimalControlField { ByDecimalControlFieldName = "FTRANSINQTY", DecimalControlFieldName = "FPRECISION" });
            decimalFields.Add(new DecimalControlField { ByDecimalControlFieldName = "FQUALIFIEDQTY", DecimalControlFieldName = "FPRECISION" });
            decimalFields.Add(new DecimalControlField { ByDecimalControlFieldName = "FUNQUALIFIEDQTY", DecimalControlFieldName = "FPRECISION" });
            decimalFields.Add(new DecimalControlField { ByDecimalControlFieldName = "FRETRANSOUTQTY", DecimalControlFieldName = "FPRECISION" });
            decimalFields.Add(new DecimalControlField { ByDecimalControlFieldName = "FREALWIPQTY", DecimalControlFieldName = "FPRECISION" });
            decimalFields.Add(new DecimalControlField { ByDecimalControlFieldName = "FOPERCHECKDIFFQTY", DecimalControlFieldName = "FPRECISION" });
            // This assignment replaces whatever list the base call left in
            // ReportProperty.DecimalControlFieldList.
            base.ReportProperty.DecimalControlFieldList = decimalFields;

        }
        /// <summary>
        /// The order of steps matters. BuildSumRows reads the detail rows that BuildTempTable
        /// inserts, and BuildData reads both kinds of row into tableName, which the base call
        /// prepares.
        /// </summary>
        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            base.BuilderReportSqlAndTempTable(filter, tableName);
            // The session temp table is created and used inside this scope, so all three steps
            // must stay within it.
            using (var scope = new SessionScope())
            {
                // Passes the column list from CreateBillTempTable along with a name prefix. The
                // returned name is the actual table that the later steps write to and read from.
                string tempTable = DBUtils.CreateSessionTemplateTable(this.Context, "TM_CB_SFCINOUTPUTBILL", CreateBillTempTable());
                BuildTempTable(filter, tempTable);

                BuildSumRows(filter, tempTable);

                BuildData(tempTable, tableName);
            }
        }

        /// <summary>
        /// 设置表头过滤条件信息
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public override ReportTitles GetReportTitles(IRptParams filter)
        {
            ReportTitles reportTitles = new ReportTitles();
            // The custom filter holds the chosen base-data objects and the year and period.
            DynamicObject customFilter = filter.FilterParameter.CustomFilter;
            // Each title reads the Name of the chosen accounting system, organization and policy.
            // All three filter values must be set, because indexing a missing object throws.
            reportTitles.AddTitle("FACCTGSYSTEMNAME", customFilter.GetValue<DynamicObject>("ACCTGSYSTEMID")["Name"].ToString());
            reportTitles.AddTitle("FACCTGORGNAME", customFilter.GetValue<DynamicObject>("ACCTGORGID")["Name"].ToString());
            reportTitles.AddTitle("FACCTPOLICYNAME", customFilter.GetValue<DynamicObject>("ACCTPOLICYID")["Name"].ToString());
            // Year and period default to 0 when absent and are placed into the localized
            // year/period text as {0} and {1}.
            reportTitles.AddTitle("FPERIOD", string.Format(ResManager.LoadKDString("{0}年{1}期", "003215000008917", SubSystemType.FIN, new object[0]),
                customFilter.GetValue<long>("Year", 0), customFilter.GetValue<long>("Period", 0)));
            return reportTitles;
        }

        /// <summary>
        /// Returns the parenthesized column list passed to CreateSessionTemplateTable. Every column
        /// is NOT NULL with a default, which is why the fill queries wrap left-joined names in
        /// ISNULL: a missing name then becomes a blank instead of a NULL. Columns left out of an
        /// INSERT list take these defaults.
        /// </summary>
        private string CreateBillTempTable()
        {
            StringBuilder strMapSql = new StringBuilder();
            strMapSql.AppendLine("(");
            strMapSql.AppendLine("FMOBILLNO                nvarchar(160)        NOT NULL    DEFAULT ' ',");//生产订单
            strMapSql.AppendLine("FSEQ                     INT                  NOT NULL    DEFAULT 0,");//行号
            strMapSql.AppendLine("FMATERIALNUMBER          nvarchar(255)        NOT NULL    DEFAULT ' ',");//产品编码
            strMapSql.AppendLine("FMATERIALNAME            nvarchar(255)        NOT NULL    DEFAULT ' ',");//产品名称
            strMapSql.AppendLine("FMATERIALSPECIAL         nvarchar(510)        NOT NULL    DEFAULT ' ',");//规格型号
            strMapSql.AppendLine("FCOSTCENTERNUMBER        nvarchar(255)        NOT NULL    DEFAULT ' ',");//成本中心编码
            strMapSql.AppendLine("FCOSTCENTERNAME          nvarchar(255)        NOT NULL    DEFAULT ' ',");//成本中心名称
            strMapSql.AppendLine("FWORKCENTERNUMBER        nvarchar(255)        NOT NULL    DEFAULT ' ',");//工作中心编码
            strMapSql.AppendLine("FWORKCENTERNAME          nvarchar(255)        NOT NULL    DEFAULT ' ',");//工作中心名称
            strMapSql.AppendLine("FSEQTYPE                 nvarchar(50)         NOT NULL    DEFAULT ' ',");//序列类型
            strMapSql.AppendLine("FSEQNUMBER               nvarchar(255)        NOT NULL    DEFAULT ' ',");//工序序列
            strMapSql.AppendLine("FPRDORGID                nvarchar(255)        NOT NULL    DEFAULT ' ',");//加工组织
            strMapSql.AppendLine("FPROCESSSEQ              INT                  NOT NULL    DEFAULT 0,");//工序
            strMapSql.AppendLine("FPROCESSID               nvarchar(255)        NOT NULL    DEFAULT ' ',");//作业

            // The quantity columns use DECIMAL(28,10), and each must be listed in the same
            // position in both INSERT statements and their SELECT lists.
            strMapSql.AppendLine("FBEGINWIPQTY             DECIMAL(28,10)       NOT NULL    DEFAULT 0,");
            strMapSql.AppendLine("FBEGINRPTTOSTKQTY        DECIMAL(28,10)       NOT NULL    DEFAULT 0,");//期初汇报未入库
            strMapSql.AppendLine("FINPUTQTY                DECIMAL(28,10)       NOT NULL    DEFAULT 0,");//本期投入
            strMapSql.AppendLine("FRPTQTY                  DECIMAL(28,10)       NOT NULL    DEFAULT 0,");//报工数量
            strMapSql.AppendLine("FRETRPTQTY               DECIMAL(28,10)       NOT NULL    DEFAULT 0,");//返修数量
            strMapSql.AppendLine("FINSTOCKQTY              DECIMAL(28,10)       NOT NULL    DEFAULT 0,");//入库数量
            strMapSql.AppendLine("FENDRPTTOSTKQTY          DECIMAL(28,10)       NOT NULL    DEFAULT 0,");//期末汇报未入库
            strMapSql.AppendLine("FENDWIPQTY               DECIMAL(28,10)       NOT NULL    DEFAULT 0,");//期末在产
            strMapSql.AppendLine("FWIPENDRPTQTY            DECIMAL(28,10)       NOT NULL    DEFAULT 0,");
            strMapSql.AppendLine("FWIPCHECKQTY             DECIMAL(28,10)       NOT NULL    DEFAULT 0,");//期末汇报未入库盘盈(亏)
            // FPRECISION is copied from the base unit and drives the display rounding of every
            // quantity column on the row.
            strMapSql.AppendLine("FPRECISION               DECIMAL(28,10)       NOT NULL    DEFAULT 0,");//精度
            strMapSql.AppendLine("FROWTYPE                 INT                  NOT NULL    DEFAULT 0,");//行类型 1：明细行，2：小计
            strMapSql.AppendLine("FMTONO                   nvarchar(510)        NOT NULL    DEFAULT ' ',");//计划跟踪号
            // FAUXPROPID is kept only so FAUXPROPNAME can be filled after the insert. BuildData
            // does not output it.
            strMapSql.AppendLine("FAUXPROPID               int                  NOT NULL    DEFAULT 0,");//辅助属性
            strMapSql.AppendLine("FAUXPROPNAME             nvarchar(255)        NOT NULL    DEFAULT ' ',");//辅助属性名称
            strMapSql.AppendLine("FBOMNUMBER               nvarchar(510)        NOT NULL    DEFAULT ' ',");//BOM版本
            strMapSql.AppendLine("FLOTNUMBER               nvarchar(255)        NOT NULL    DEFAULT ' ',");//批号

            strMapSql.AppendLine("FTRANSINQTY              DECIMAL(28,10)       NOT NULL    DEFAULT 0,");//转入数量
            strMapSql.AppendLine("FQUALIFIEDQTY            DECIMAL(28,10)       NOT NULL    DEFAULT 0,");//合格数量
            strMapSql.AppendLine("FUNQUALIFIEDQTY          DECIMAL(28,10)       NOT NULL    DEFAULT 0,");//废品数量
            strMapSql.AppendLine("FRETRANSOUTQTY           DECIMAL(28,10)       NOT NULL    DEFAULT 0,");//返修转出数量
            strMapSql.AppendLine("FREALWIPQTY              DECIMAL(28,10)       NOT NULL    DEFAULT 0,");//实际在制数量
            strMapSql.AppendLine("FOPERCHECKDIFFQTY        DECIMAL(28,10)       NOT NULL    DEFAULT 0,");//工序盘点差异

            // FENTRYID links a detail row to its source entry and to T_CB_SFCINOUTPUTENTRY_SUB.
            // Subtotal rows leave it at 0 because their insert does not list it.
            strMapSql.AppendLine("FENTRYID                 INT                  NOT NULL    DEFAULT 0,");
            strMapSql.AppendLine("FBILLTYPENAME            nvarchar(255)        NOT NULL    DEFAULT ' '");//生产订单类型
            strMapSql.AppendLine(")");
            return strMapSql.ToString();
        }
        /// <summary>
        /// Inserts one detail row (FROWTYPE 1) for each entry of the period's input/output document
        /// that passes the filter. Inner joins to material, material base data, base unit,
        /// production order and order line drop any entry whose reference is missing. Cost center,
        /// work center, process, organization, BOM, lot and bill type are left joins and may be
        /// blank.
        /// </summary>
        private void BuildTempTable(IRptParams filter, string tempTable)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat("INSERT /*+append*/ INTO {0}", tempTable);
            strSql.AppendLine("(FMOBILLNO,FSEQ,FMATERIALNUMBER,FMATERIALNAME,FMATERIALSPECIAL,FCOSTCENTERNUMBER,FCOSTCENTERNAME,FWORKCENTERNUMBER,FWORKCENTERNAME,");
            strSql.AppendLine("FSEQTYPE,FSEQNUMBER,FPRDORGID,FPROCESSSEQ,FPROCESSID,FBEGINWIPQTY,FBEGINRPTTOSTKQTY,FINPUTQTY,FRPTQTY,FRETRPTQTY,FINSTOCKQTY,FENDRPTTOSTKQTY,");
            strSql.AppendLine("FENDWIPQTY,FWIPENDRPTQTY,FWIPCHECKQTY,FPRECISION,FROWTYPE,FMTONO,FAUXPROPID,FAUXPROPNAME,FBOMNUMBER,FLOTNUMBER");
            strSql.AppendLine(",FTRANSINQTY,FQUALIFIEDQTY,FUNQUALIFIEDQTY,FRETRANSOUTQTY,FREALWIPQTY,FOPERCHECKDIFFQTY,FENTRYID,FBILLTYPENAME)");

            strSql.AppendLine(" SELECT T4.FBILLNO AS FMOBILLNO,T5.FSEQ AS FSEQ,T2.FNUMBER AS FMATERIALNUMBER,isnull(T3.FNAME,' ') AS FMATERIALNAME,");
            strSql.AppendLine(" isnull(T3.FSPECIFICATION,' ') AS FMATERIALSPECIAL,ISNULL(T6.FNUMBER,' ') AS FCOSTCENTERNUMBER,ISNULL(T6L.FNAME,' ') AS FCOSTCENTERNAME, ");
            strSql.AppendLine(" ISNULL(T7.FNUMBER,' ') AS FWORKCENTERNUMBER,ISNULL(T7L.FNAME,' ') AS FWORKCENTERNAME,");
            // The entry's operation number goes into FPROCESSSEQ. Sequence type and sequence
            // number are copied as stored; BuildData localizes the type later.
            strSql.AppendLine(" T1.FSEQTYPE,T1.FSEQNUMBER,ISNULL(T9.FNAME,' ') AS FPRDORGID,T1.FOPERNUMBER AS FPROCESSSEQ,ISNULL(T8.FNUMBER,' ') AS FPROCESSID,");
            strSql.AppendLine(" T1.FBEGINWIPQTY,T1.FBEGINRPTTOSTKQTY,T1.FINPUTQTY,");
            // The constant 1 marks these rows as detail rows, which BuildSumRows relies on when it
            // picks rows to subtotal.
            strSql.AppendLine(" T1.FRPTQTY,T1.FRETRPTQTY,T1.FINSTOCKQTY,T1.FENDRPTTOSTKQTY,T1.FENDWIPQTY,T1.FWIPENDRPTQTY,T1.FWIPCHECKQTY,TU.FPRECISION,1 AS FROWTYPE,");

            // FAUXPROPNAME is inserted blank and filled after the insert from FAUXPROPID. Order
            // number, line, MTO number, BOM and lot come from the production order line.
            strSql.AppendLine(" T5.FMTONO,T5.FAUXPROPID,N' ' AS FAUXPROPNAME,ISNULL(T10.FNUMBER,N' ') AS FBOMNUMBER,ISNULL(T11.FNUMBER,N' ') AS FLOTNUMBER");

            strSql.AppendFormat(",T1.FTRANSINQTY,T1.FQUALIFIEDQTY,T1.FUNQUALIFIEDQTY,T1.FRETRANSOUTQTY,T1.FREALWIPQTY,T1.FOPERCHECKDIFFQTY,T1.FENTRYID,T13.FNAME AS FBILLTYPENAME");
            strSql.AppendLine(" FROM T_CB_SFCINOUTPUT T0 ");
            strSql.AppendLine(" INNER JOIN T_CB_SFCINOUTPUTENTRY T1 ON T0.FID = T1.FID ");//单据体
            strSql.AppendLine(" INNER JOIN T_BD_MATERIAL T2 ON T1.FMATERIALID = T2.FMATERIALID ");//物料
            strSql.AppendLine(" INNER JOIN T_BD_MATERIALBASE TB ON TB.FMATERIALID = T2.FMATERIALID ");//主计量
            strSql.AppendLine(" INNER JOIN T_BD_UNIT TU ON TB.FBASEUNITID = TU.FUNITID ");//计量单位
            strSql.AppendFormat(" LEFT JOIN T_BD_MATERIAL_L T3 ON T1.FMATERIALID = T3.FMATERIALID AND T3.FLOCALEID = {0} ", LCID);//物料名称
            strSql.AppendLine(" INNER JOIN T_PRD_MO T4 ON T1.FMOID = T4.FID ");//生产订单
            strSql.AppendLine(" INNER JOIN T_PRD_MOENTRY T5 ON T1.FMOENTRYID = T5.FENTRYID ");//生产订单产出物
            strSql.AppendLine(" LEFT JOIN T_CB_COSTCENTER T6 ON T1.FCOSTCENTERID = T6.FCOSTCENTERID ");//成本中心
            strSql.AppendFormat(" LEFT JOIN T_CB_COSTCENTER_L T6L ON T1.FCOSTCENTERID = T6L.FCOSTCENTERID AND T6L.FLOCALEID = {0}  ", Context.UserLocale.LCID);//成本中心
            strSql.AppendLine(" LEFT JOIN T_ENG_WORKCENTER T7 ON T1.FWORKCENTERID = T7.FID ");//工作中心
            strSql.AppendFormat(" LEFT JOIN T_ENG_WORKCENTER_L T7L ON T1.FWORKCENTERID = T7L.FID AND T7L.FLOCALEID = {0} ", Context.UserLocale.LCID);//工作中心
            strSql.AppendLine(" LEFT JOIN T_ENG_PROCESS T8 ON T1.FPROCESSID = T8.FID");//作业
            strSql.AppendFormat(" LEFT JOIN T_ORG_ORGANIZATIONS_L T9 ON T1.FPRDORGID = T9.FORGID AND T9.FLOCALEID = {0} ", Context.UserLocale.LCID);//加工组织
            strSql.AppendLine(" LEFT JOIN T_ENG_BOM T10 ON T5.FBOMID=T10.FID");//BOM
            strSql.AppendLine(" LEFT JOIN T_BD_LOTMASTER T11 ON T5.FLOT=T11.FLOTID");//批号
            // T12, the department related to the cost center, is joined only for the workshop test
            // in the WHERE clause.
            strSql.AppendLine(" LEFT JOIN T_BD_DEPARTMENT T12 ON T6.FRELATION=T12.FDEPTID");//成本中心对应部门
            // The bill type name is read through the production order's FBILLTYPE in the user's
            // locale.
            strSql.AppendFormat(" LEFT JOIN {0} T13 ON T13.FBILLTYPEID=T4.FBILLTYPE AND T13.FLOCALEID = {1}", "T_BAS_BILLTYPE_L", Context.UserLocale.LCID);
            List<SqlParam> paramList = new List<SqlParam>();
            // BuildFilterStr adds its bound parameters to paramList, which is executed with this
            // statement. The returned text refers to the aliases T0, T2, T4 and T6 of this query,
            // so renaming those aliases breaks the filter.
            string strFilter = BuildFilterStr(filter, paramList);
            // The department test passes rows whose cost center department has that fixed property
            // value. It also passes rows with no related department or no cost center, because
            // ISNULL turns the missing value into the same constant.
            strSql.AppendFormat(" WHERE {0} AND ISNULL(T12.FDEPTPROPERTY,'{1}')='{1}'", strFilter, "4866f13a3a3940b9b2fe47895a6e7cbe");//仅显示加工车间
            FINDBUtils.ExecuteWithTime(this.Context, strSql.ToString(), paramList);
            CommonFunction.GetAnalyzeTableStat(this.Context, tempTable);

            // update 辅助属性名称FAUXPROPNAME 优化大数据性能
            FlexParameters param = new FlexParameters("", 1);
            // Runs after the insert so that every detail row already carries the FAUXPROPID its
            // display name is derived from.
            CommonFunction.GetAuxPropShowValueUseCache(Context, param, tempTable, "FAUXPROPID", "FAUXPROPNAME");
        }

        /// <summary>
        /// Makes sure T_CB_SFCINOUTPUTENTRY_SUB holds one chosen entry per production-order line
        /// and cost center for the period's document. It then adds a subtotal row to the temp table
        /// for each detail row whose entry was chosen. Because SUB is a regular table, its rows
        /// remain after the report closes. Later runs for the same period find them and skip the
        /// rebuild.
        /// </summary>
        private void BuildSumRows(IRptParams filter, string tempTable)
        {
            long srcRptID = 0;
            DynamicObject customFilter = filter.FilterParameter.CustomFilter;
            long sysId = customFilter.GetValue<long>("ACCTGSYSTEMID_Id", 0);
            long orgId = customFilter.GetValue<long>("ACCTGORGID_Id", 0);
            long policyId = customFilter.GetValue<long>("ACCTPOLICYID_Id", 0);
            int year = customFilter.GetValue<int>("Year", 0);
            int period = customFilter.GetValue<int>("Period", 0);
            StringBuilder strSql = new StringBuilder();
            // Finds a document of the period that already has SUB rows. A positive id means they
            // were built before, and only the subtotal insert at the end runs.
            strSql.AppendFormat(" SELECT DISTINCT T0.FID FROM T_CB_SFCINOUTPUT T0");
            strSql.AppendFormat(" INNER JOIN {0} T1 ON T1.FID=T0.FID", "T_CB_SFCINOUTPUTENTRY_SUB");
            strSql.AppendFormat(" WHERE T0.FACCTGSYSTEMID = @FACCTGSYSTEMID AND T0.FACCTGORGID = @FACCTGORGID AND T0.FACCTPOLICYID = @FACCTPOLICYID");
            strSql.AppendFormat(" AND T0.FYEAR = @FYEAR AND T0.FPERIOD = @FPERIOD");
            List<SqlParam> paramList = new List<SqlParam>();
            paramList.Add(new SqlParam("@FACCTGSYSTEMID", DbType.Int64, sysId));
            // The organization parameter takes AcctgOrgId from the base report service, not the
            // filter's ACCTGORGID_Id value read above.
            paramList.Add(new SqlParam("@FACCTGORGID", DbType.Int64, this.AcctgOrgId));
            paramList.Add(new SqlParam("@FACCTPOLICYID", DbType.Int64, policyId));
            paramList.Add(new SqlParam("@FYEAR", DbType.Int64, year));
            paramList.Add(new SqlParam("@FPERIOD", DbType.Int64, period));

            // 0 is passed as the default result, so a period with no SUB rows gives 0 and enters
            // the build branch.
            srcRptID = DBUtils.ExecuteScalar<long>(this.Context, strSql.ToString(), 0, paramList.ToArray());
            if (srcRptID <= 0)
            {//取未结账之前的报表
                strSql.Clear();
                strSql.AppendFormat(" SELECT DISTINCT T0.FID FROM T_CB_SFCINOUTPUT T0");
                strSql.AppendFormat(" WHERE T0.FACCTGSYSTEMID = @FACCTGSYSTEMID AND T0.FACCTGORGID = @FACCTGORGID AND T0.FACCTPOLICYID = @FACCTPOLICYID");
                strSql.AppendFormat(" AND T0.FYEAR = @FYEAR AND T0.FPERIOD = @FPERIOD");
                // When the period has no document at all, srcRptID stays 0, and the statements
                // below select entries by FID 0.
                srcRptID = DBUtils.ExecuteScalar<long>(this.Context, strSql.ToString(), 0, paramList.ToArray());
                // strMeger holds the INSERT column list shared by both inserts below. Its column
                // order must match each SELECT list exactly.
                StringBuilder strMeger = new StringBuilder();
                strMeger.AppendFormat("INSERT /*+append*/ INTO {0}", "T_CB_SFCINOUTPUTENTRY_SUB");
                strMeger.AppendFormat(" (FENTRYID,FID,FMOBILLNO,FMOID,FMOENTRYID,FMOSEQ,FMATERIALID,FCOSTCENTERID");
                strMeger.AppendFormat(" ,FBEGINWIPQTY,FBEGINRPTTOSTKQTY,FINPUTQTY,FRPTQTY,FRETRPTQTY,FINSTOCKQTY,FENDRPTTOSTKQTY,FENDWIPQTY,FQUAQTY,FFAILQTY");//本期部分
                strMeger.AppendFormat(" ,FWIPENDRPTQTY,FWIPCHECKQTY");
                strMeger.AppendFormat(" ,FTRANSINQTY,FQUALIFIEDQTY,FUNQUALIFIEDQTY,FRETRANSOUTQTY,FREALWIPQTY,FOPERCHECKDIFFQTY)");

                strSql.Clear();
                strSql.AppendFormat(" SELECT FENTRYID,FID,FMOBILLNO,FMOID,FMOENTRYID,FMOSEQ,FMATERIALID,FCOSTCENTERID");
                // FRETRPTQTY is written as 0 here. The merge that follows supplies the repair
                // report quantity.
                strSql.AppendFormat(" ,FBEGINWIPQTY,FBEGINRPTTOSTKQTY,FINPUTQTY,FRPTQTY,0 as FRETRPTQTY,FINSTOCKQTY,FENDRPTTOSTKQTY,FENDWIPQTY,FQUAQTY,FFAILQTY");
                strSql.AppendFormat(" ,FWIPENDRPTQTY,FWIPCHECKQTY");
                strSql.AppendFormat(" ,FTRANSINQTY,FQUALIFIEDQTY,FUNQUALIFIEDQTY,FRETRANSOUTQTY,FREALWIPQTY,FOPERCHECKDIFFQTY");
                strSql.AppendFormat(" FROM (");
                strSql.AppendFormat(" SELECT t0.FENTRYID,t0.FID,t0.FMOBILLNO,t0.FMOID,t0.FMOENTRYID,t0.FMOSEQ,t0.FMATERIALID,t0.FCOSTCENTERID");
                strSql.AppendFormat(" ,t0.FBEGINWIPQTY,t0.FBEGINRPTTOSTKQTY,t0.FINPUTQTY,t0.FRPTQTY,t0.FINSTOCKQTY,t0.FENDRPTTOSTKQTY,t0.FENDWIPQTY,t0.FQUAQTY,t0.FFAILQTY");//本期部分
                strSql.AppendFormat(" ,t0.FWIPENDRPTQTY,t0.FWIPCHECKQTY");
                strSql.AppendFormat(" ,t0.FTRANSINQTY,t0.FQUALIFIEDQTY,t0.FUNQUALIFIEDQTY,t0.FRETRANSOUTQTY,t0.FREALWIPQTY,t0.FOPERCHECKDIFFQTY");
                // For each order number, order line, product and cost center, ROW_NUMBER with
                // FSEQNUMBER and FOPERNUMBER descending keeps only the entry with the highest
                // sequence number and, within it, the highest operation number. Example: entries
                // with operations 10, 20 and 30 in one sequence keep operation 30.
                strSql.AppendFormat(" ,ROW_NUMBER() OVER(PARTITION BY t0.FMOBILLNO,t0.FMOSEQ,t0.FMATERIALID,t0.FCOSTCENTERID");
                strSql.AppendFormat(" ORDER BY t0.FMOBILLNO,t0.FMOSEQ,t0.FMATERIALID,t0.FCOSTCENTERID,t0.FSEQNUMBER DESC,t0.FOPERNUMBER DESC) AS RN");
                strSql.AppendFormat(" FROM {0} t0", "T_CB_SFCINOUTPUTENTRY");
                // Return-sequence entries are left out, so the chosen entry comes from the other
                // sequence types. The enum member name is compared as text with FSEQTYPE.
                strSql.AppendFormat(" WHERE t0.FID = {0} AND t0.FSEQTYPE!='{1}'", srcRptID, SFCSeqType.Return.ToString());//不包含返修序列
                strSql.AppendFormat(" ) T WHERE T.RN=1");
                DBUtils.Execute(this.Context, strMeger.ToString() + strSql.ToString());

                strSql.Clear();
                // Picks the top return-sequence entry of each group in the same way and copies its
                // FRETRPTQTY onto the SUB row with matching order, line, product and cost center
                // keys. Groups with no return sequence keep 0.
                strSql.AppendFormat(" MERGE INTO {0} T0 USING (", "T_CB_SFCINOUTPUTENTRY_SUB");//返修汇报数量全部挪到主干序列，主干序列之外数量为0
                strSql.AppendFormat(" SELECT FMOBILLNO,FMOID,FMOENTRYID,FMOSEQ,FMATERIALID,FCOSTCENTERID,FRETRPTQTY");
                strSql.AppendFormat(" FROM (");
                strSql.AppendFormat(" SELECT t0.FMOBILLNO,t0.FMOID,t0.FMOENTRYID,t0.FMOSEQ,t0.FMATERIALID,t0.FCOSTCENTERID,t0.FRETRPTQTY");
                strSql.AppendFormat(" ,ROW_NUMBER() OVER(PARTITION BY t0.FMOBILLNO,t0.FMOSEQ,t0.FMATERIALID,t0.FCOSTCENTERID");
                strSql.AppendFormat(" ORDER BY t0.FMOBILLNO,t0.FMOSEQ,t0.FMATERIALID,t0.FCOSTCENTERID,t0.FSEQNUMBER DESC,t0.FOPERNUMBER DESC) AS RN");
                strSql.AppendFormat(" FROM {0} t0", "T_CB_SFCINOUTPUTENTRY");
                strSql.AppendFormat(" WHERE t0.FID = {0}  AND t0.FSEQTYPE='{1}'", srcRptID, SFCSeqType.Return.ToString());//返修序列
                strSql.AppendFormat(" ) T WHERE T.RN=1");
                strSql.AppendFormat(" ) T1 ON T1.FMOBILLNO=T0.FMOBILLNO AND T1.FMOSEQ=T0.FMOSEQ AND T1.FMOID=T0.FMOID AND T1.FMOENTRYID=T0.FMOENTRYID");
                strSql.AppendFormat(" AND T1.FMATERIALID=T0.FMATERIALID AND T1.FCOSTCENTERID=T0.FCOSTCENTERID");
                strSql.AppendFormat(" WHEN MATCHED THEN UPDATE SET T0.FRETRPTQTY=T1.FRETRPTQTY");
                DBUtils.Execute(this.Context, strSql.ToString());

                strSql.Clear();
                strSql.AppendFormat(" SELECT FENTRYID,FID,FMOBILLNO,FMOID,FMOENTRYID,FMOSEQ,FMATERIALID,FCOSTCENTERID");
                strSql.AppendFormat(" ,FBEGINWIPQTY,FBEGINRPTTOSTKQTY,FINPUTQTY,FRPTQTY,FRETRPTQTY,FINSTOCKQTY,FENDRPTTOSTKQTY,FENDWIPQTY,FQUAQTY,FFAILQTY");
                strSql.AppendFormat(" ,FWIPENDRPTQTY,FWIPCHECKQTY");
                strSql.AppendFormat(" ,FTRANSINQTY,FQUALIFIEDQTY,FUNQUALIFIEDQTY,FRETRANSOUTQTY,FREALWIPQTY,FOPERCHECKDIFFQTY");
                strSql.AppendFormat(" FROM (");
                strSql.AppendFormat(" SELECT t0.FENTRYID,t0.FID,t0.FMOBILLNO,t0.FMOID,t0.FMOENTRYID,t0.FMOSEQ,t0.FMATERIALID,t0.FCOSTCENTERID");
                strSql.AppendFormat(" ,t0.FBEGINWIPQTY,t0.FBEGINRPTTOSTKQTY,t0.FINPUTQTY,t0.FRPTQTY,0 as FRETRPTQTY,t0.FINSTOCKQTY,t0.FENDRPTTOSTKQTY,t0.FENDWIPQTY,t0.FQUAQTY,t0.FFAILQTY");
                strSql.AppendFormat(" ,t0.FWIPENDRPTQTY,t0.FWIPCHECKQTY");
                strSql.AppendFormat(" ,t0.FTRANSINQTY,t0.FQUALIFIEDQTY,t0.FUNQUALIFIEDQTY,t0.FRETRANSOUTQTY,t0.FREALWIPQTY,t0.FOPERCHECKDIFFQTY");
                strSql.AppendFormat(" ,ROW_NUMBER() OVER(PARTITION BY t0.FMOBILLNO,t0.FMOSEQ,t0.FMATERIALID,t0.FCOSTCENTERID");
                strSql.AppendFormat(" ORDER BY t0.FMOBILLNO,t0.FMOSEQ,t0.FMATERIALID,t0.FCOSTCENTERID,t0.FSEQNUMBER DESC,t0.FOPERNUMBER DESC) AS RN");
                strSql.AppendFormat(" FROM {0} t0", "T_CB_SFCINOUTPUTENTRY");
                // The left join with the null test adds return-sequence entries whose order line
                // and cost center have no SUB row yet in this document. This covers groups that
                // have only a return sequence.
                strSql.AppendFormat(" LEFT JOIN {0} t1 ON t1.FID=t0.FID AND t1.FMOENTRYID=t0.FMOENTRYID AND t1.FCOSTCENTERID=t0.FCOSTCENTERID ", "T_CB_SFCINOUTPUTENTRY_SUB");
                // These added rows take FRETRPTQTY from the inner select, which writes 0, so they
                // show no repair report quantity.
                strSql.AppendFormat(" WHERE t0.FID = {0}  AND t0.FSEQTYPE='{1}'", srcRptID, SFCSeqType.Return.ToString());//返修序列
                strSql.AppendFormat(" AND t1.FENTRYID is null");
                strSql.AppendFormat(" ) T WHERE T.RN=1");
                // The same column list from strMeger is reused, so both inserts fill SUB with
                // identical columns.
                DBUtils.Execute(this.Context, strMeger.ToString() + strSql.ToString());
            }
            strSql.Clear();
            // The localized subtotal label is written into FSEQNUMBER, which marks the row
            // visually and takes part in sorting.
            string sText = ResManager.LoadKDString("小计", "003215000009707", SubSystemType.FIN, new object[0]);
            strSql.AppendFormat("INSERT /*+append*/ INTO {0}", tempTable);
            strSql.AppendFormat(" (FMOBILLNO,FSEQ,FMATERIALNUMBER,FMATERIALNAME,FMATERIALSPECIAL,FCOSTCENTERNUMBER,FCOSTCENTERNAME,FWORKCENTERNUMBER,FWORKCENTERNAME,");
            strSql.AppendFormat(" FSEQTYPE,FSEQNUMBER,FPRDORGID,FPROCESSSEQ,FPROCESSID,FBEGINWIPQTY,FBEGINRPTTOSTKQTY,FINPUTQTY,FRPTQTY,FRETRPTQTY,FINSTOCKQTY,FENDRPTTOSTKQTY,");
            strSql.AppendFormat(" FENDWIPQTY,FWIPENDRPTQTY,FWIPCHECKQTY,FPRECISION,FROWTYPE,FMTONO,FAUXPROPID,FAUXPROPNAME,FBOMNUMBER,FLOTNUMBER");

            strSql.AppendFormat(",FTRANSINQTY,FQUALIFIEDQTY,FUNQUALIFIEDQTY,FRETRANSOUTQTY,FREALWIPQTY,FOPERCHECKDIFFQTY) ");
            // A subtotal row copies the order, line, product and cost center columns and the
            // precision from its detail row. It blanks the sequence, operation and tracking
            // columns, and takes every quantity from the SUB row.
            strSql.AppendFormat(" SELECT T0.FMOBILLNO,T0.FSEQ,T0.FMATERIALNUMBER,T0.FMATERIALNAME,T0.FMATERIALSPECIAL,T0.FCOSTCENTERNUMBER,T0.FCOSTCENTERNAME,");
            strSql.AppendFormat(" ' ' AS FWORKCENTERNUMBER,' ' AS FWORKCENTERNAME,' ' as FSEQTYPE,N'{0}' AS FSEQNUMBER,' ' AS FPRDORGID,0 AS FPROCESSSEQ,' ' AS FPROCESSID,", sText);
            strSql.AppendFormat(" T1.FBEGINWIPQTY,T1.FBEGINRPTTOSTKQTY,T1.FINPUTQTY,T1.FRPTQTY,T1.FRETRPTQTY,");
            strSql.AppendFormat(" T1.FINSTOCKQTY,T1.FENDRPTTOSTKQTY,T1.FENDWIPQTY,T1.FWIPENDRPTQTY,T1.FWIPCHECKQTY,T0.FPRECISION,");
            strSql.AppendFormat(" 2 AS FROWTYPE,N' ' AS FMTONO, 0 AS FAUXPROPID ,N' ' AS FAUXPROPNAME,N' ' AS FBOMNUMBER,N' ' AS FLOTNUMBER ");

            strSql.AppendFormat(",T1.FTRANSINQTY,T1.FQUALIFIEDQTY,T1.FUNQUALIFIEDQTY,T1.FRETRANSOUTQTY,T1.FREALWIPQTY,T1.FOPERCHECKDIFFQTY");
            strSql.AppendFormat(" FROM {0} T0", tempTable);
            // Joining on FENTRYID alone matches the SUB row built from that same entry, so only
            // the chosen entry's detail row yields a subtotal. A group whose chosen entry is not
            // among the detail rows gets no subtotal row.
            strSql.AppendFormat(" INNER JOIN {0} T1 ON T1.FENTRYID=T0.FENTRYID", "T_CB_SFCINOUTPUTENTRY_SUB");
            // Only detail rows are read. Subtotal rows have FENTRYID 0 and would not match SUB
            // anyway.
            strSql.AppendFormat(" WHERE T0.FROWTYPE = 1 ");

            DBUtils.Execute(this.Context, strSql.ToString());
        }

        /// <summary>
        /// Copies the temp table into tableName with SELECT INTO, so tableName is created here and
        /// must not exist yet. FAUXPROPID and FENTRYID are not carried over.
        /// </summary>
        private void BuildData(string tempTable, string tableName)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("  SELECT FMOBILLNO,FSEQ, FMATERIALNUMBER,FMATERIALNAME,FMATERIALSPECIAL,FCOSTCENTERNUMBER,FCOSTCENTERNAME,FWORKCENTERNUMBER,FWORKCENTERNAME,");
            //序列类型本地化
            strSql.AppendFormat(" case FSEQTYPE when '{0}' then '{1}'", SFCSeqType.Backbone.ToString(), ResManager.LoadKDString("主干序列", "003215000023933", SubSystemType.FIN, new object[0]));
            strSql.AppendFormat(" when '{0}' then '{1}' when '{2}' then '{3}'", SFCSeqType.Parallel.ToString(), ResManager.LoadKDString("并行序列", "003215000023934", SubSystemType.FIN, new object[0]),
                SFCSeqType.Alternative.ToString(), ResManager.LoadKDString("替代序列", "003215000023935", SubSystemType.FIN, new object[0]));
            strSql.AppendFormat(" when '{0}' then '{1}' end as FSEQTYPE,", SFCSeqType.Return.ToString(), ResManager.LoadKDString("返修序列", "003215000023936", SubSystemType.FIN, new object[0]));

            // Subtotal rows show an empty operation number instead of the 0 stored for them.
            strSql.AppendLine("  FSEQNUMBER,FPRDORGID, case FROWTYPE when 2 then null else FPROCESSSEQ end as FPROCESSSEQ,");
            strSql.AppendLine("  FPROCESSID, FMTONO,FAUXPROPNAME,FBOMNUMBER,FLOTNUMBER,  FBEGINWIPQTY,FBEGINRPTTOSTKQTY,FINPUTQTY,FRPTQTY,FRETRPTQTY,");
            strSql.AppendLine("  FINSTOCKQTY,FENDRPTTOSTKQTY,FENDWIPQTY,FPRECISION,FROWTYPE,FWIPCHECKQTY, FWIPENDRPTQTY,");
            strSql.AppendLine(" FTRANSINQTY,FQUALIFIEDQTY,FUNQUALIFIEDQTY,FRETRANSOUTQTY,FREALWIPQTY,FOPERCHECKDIFFQTY,");
            strSql.AppendLine(" FBILLTYPENAME,");
            // The KSQL_SEQ template from the base class is filled with the GetOrderBy column list,
            // so the row sequence follows that ordering.
            strSql.AppendFormat(" {0} ", string.Format(KSQL_SEQ, GetOrderBy()));
            strSql.AppendFormat(" INTO {0} FROM {1} ", tableName, tempTable);
            DBUtils.Execute(this.Context, strSql.ToString());
        }

        /// <summary>
        /// Builds the WHERE text for BuildTempTable and adds each value to sqlParams. All
        /// parameters share one list, so their names must stay unique. The five period keys are
        /// always applied and default to 0 when missing.
        /// </summary>
        private string BuildFilterStr(IRptParams filter, List<SqlParam> sqlParams)
        {
            StringBuilder strWhere = new StringBuilder();
            DynamicObject customFilter = filter.FilterParameter.CustomFilter;
            long sysId = customFilter.GetValue<long>("ACCTGSYSTEMID_Id", 0);
            long orgId = customFilter.GetValue<long>("ACCTGORGID_Id", 0);
            long policyId = customFilter.GetValue<long>("ACCTPOLICYID_Id", 0);
            long year = customFilter.GetValue<long>("Year", 0);
            long period = customFilter.GetValue<long>("Period", 0);
            // The organization here comes from the filter's ACCTGORGID_Id, unlike BuildSumRows,
            // which uses AcctgOrgId.
            strWhere.AppendFormat(" T0.FACCTGSYSTEMID = @FACCTGSYSTEMID AND T0.FACCTGORGID = @FACCTGORGID");
            strWhere.AppendFormat(" AND T0.FACCTPOLICYID = @FACCTPOLICYID AND T0.FYEAR = @FYEAR AND T0.FPERIOD = @FPERIOD");
            sqlParams.Add(new SqlParam("@FACCTGSYSTEMID", DbType.Int64, sysId));
            sqlParams.Add(new SqlParam("@FACCTGORGID", DbType.Int64, orgId));
            sqlParams.Add(new SqlParam("@FACCTPOLICYID", DbType.Int64, policyId));
            sqlParams.Add(new SqlParam("@FYEAR", DbType.Int64, year));
            sqlParams.Add(new SqlParam("@FPERIOD", DbType.Int64, period));
            // 成本中心
            CostCenterFilter(strWhere, filter, sqlParams);
            // 产品类型过滤
            ProductFilter(strWhere, filter, sqlParams);
            // 订单号过滤
            BillNoFilter(strWhere, filter, sqlParams);
            return strWhere.ToString();
        }
        /// <summary>
        /// Applies an inclusive range on the cost center number, and either bound may be omitted.
        /// Because T6 is left-joined, setting a bound drops entries that have no cost center, whose
        /// number is then NULL.
        /// </summary>
        private void CostCenterFilter(StringBuilder sb, IRptParams filter, List<SqlParam> paras)
        {
            DynamicObject objFrom = filter.FilterParameter.CustomFilter.GetValue<DynamicObject>("STARTCOSTCID", null);
            DynamicObject objTo = filter.FilterParameter.CustomFilter.GetValue<DynamicObject>("ENDCOSTCID", null);
            if (objFrom != null)
            {
                sb.AppendLine(" and T6.FNumber>=@FStartCostCenterNo ");
                // The bound is the Number property of the chosen cost center object, compared as
                // text.
                paras.Add(new SqlParam("@FStartCostCenterNo", DbType.String, objFrom["Number"].ToString()));
            }

            if (objTo != null)
            {
                sb.AppendLine(" and T6.FNumber<=@FEndCostCenterNo ");
                paras.Add(new SqlParam("@FEndCostCenterNo", DbType.String, objTo["Number"].ToString()));
            }
        }

        /// <summary>
        /// Applies an inclusive range on the product's material number. The comparison is on text
        /// in the database collation, so "P10" sorts before "P9".
        /// </summary>
        private void ProductFilter(StringBuilder sb, IRptParams filter, List<SqlParam> paras)
        {
            DynamicObject objFrom = filter.FilterParameter.CustomFilter.GetValue<DynamicObject>("STARTMATERIALID", null);
            DynamicObject objTo = filter.FilterParameter.CustomFilter.GetValue<DynamicObject>("ENDMATERIALID", null);
            if (objFrom != null)
            {
                sb.AppendLine(" and T2.FNumber>=@FStartProductNumber");
                paras.Add(new SqlParam("@FStartProductNumber", DbType.String, objFrom["Number"].ToString()));
            }

            if (objTo != null)
            {
                sb.AppendLine(" and T2.FNumber<=@FEndProductNumber ");
                paras.Add(new SqlParam("@FEndProductNumber", DbType.String, objTo["Number"].ToString()));
            }
        }

        /// <summary>
        /// Order number bounds arrive as plain strings, not base-data objects. A blank or
        /// whitespace-only value adds no condition.
        /// </summary>
        private void BillNoFilter(StringBuilder sb, IRptParams filter, List<SqlParam> paras)
        {
            string productFilterNumberFrom = filter.FilterParameter.CustomFilter.GetValue<string>("STARTPROORDERID", string.Empty);
            string productFilterNumberTo = filter.FilterParameter.CustomFilter.GetValue<string>("ENDPROORDERID", string.Empty);
            if (!string.IsNullOrWhiteSpace(productFilterNumberFrom))
            {
                // Compares the production order number (T4) as text, inclusive at both ends.
                sb.AppendLine(" and T4.FBILLNO>=@FStartBillNo ");
                paras.Add(new SqlParam("@FStartBillNo", DbType.String, productFilterNumberFrom));
            }
            if (!string.IsNullOrWhiteSpace(productFilterNumberTo))
            {
                sb.AppendLine(" and T4.FBILLNO<=@FEndBillNo ");
                paras.Add(new SqlParam("@FEndBillNo", DbType.String, productFilterNumberTo));
            }
        }
        /// <summary>
        /// Sort order for the row sequence: order number, line and cost center first, then sequence
        /// number, operation, work center and process, so the rows of one order line stay together.
        /// Every name here must be a column of the temp table.
        /// </summary>
        private string GetOrderBy()
        {
           string fOrderBy= " FMOBILLNO,FSEQ,FCOSTCENTERNUMBER,FSEQNUMBER,FPROCESSSEQ,FWORKCENTERNUMBER,FPROCESSID ";
           return fOrderBy;
        }
    }
}
