/*
 * Builds a report of completed-production stock-in quantities on top of the shared HS-related
 * report base, adding source bill, production unit, product type and supplier columns. The
 * framework first calls ConvertCustomFilterToCondition, which stores the chosen production types
 * and the raw filter string in fields. GetTransWhereSql and TransferDataToRptTable read those
 * fields later, so that call order is required. During transfer, each temp-table row gets a
 * production unit and a converted quantity through a scratch table. After that, the optional
 * filter wraps the temp table as a subquery before the base copies the rows into the report table.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using SummaryField = Kingdee.BOS.Core.Report.SummaryField;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.CB.App.Core;
using IxbeNo.FIN.CB.Common.BusinessEntity;
using IxbeNo.FIN.CB.Common.Core;
using IxbeNo.FIN.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;

namespace IxbeNo.FIN.CB.App.Report
{
	[Description("完工入库数量查询报表实现")]
	public class CompletionQtyRpt : AbstractHSRelatedRpt
	{
		/// <summary>
		/// Production-type constants picked in the MULBILLTYPE filter. They are rebuilt on every
		/// filter conversion and become an IN list in GetTransWhereSql.
		/// </summary>
		protected List<string> billType = new List<string>();

		protected List<FilterRow> FilterRows = new List<FilterRow>();

		/// <summary>
		/// Raw filter expression from the filter form. When it is not blank, TransferDataToRptTable
		/// uses it as the WHERE body of a subquery over the temp table.
		/// </summary>
		protected string FilterString = string.Empty;

		public CompletionQtyRpt()
		{
			// Tells the base class which HS-related report it is serving.
			base.HSRelatedRptEnum = HSRelatedRpt.CompletionQtyRpt;
		}

		protected override void InitCBParams()
		{
			base.InitCBParams();
			// Only quantities are shown, so no currency columns are needed, but the period is
			// needed.
			HaveCurrency = false;
			HavePeriod = true;
		}

		/// <summary>
		/// Defines the grid columns in display order. Only the date column and the two quantity
		/// columns are given a storage type, and each of those three also passes true.
		/// </summary>
		public override ReportHeader GetReportHeaders(IRptParams filter)
		{
			ReportHeader reportHeader = new ReportHeader();
			reportHeader.AddChild("FBILLNOKEY", new LocaleValue(ResManager.LoadKDString("来源单据编号", "003215000024458", SubSystemType.FIN, new object[0]), LCID));
			reportHeader.AddChild("FBILLDATEFIELD", new LocaleValue(ResManager.LoadKDString("业务日期", "003215000009055", SubSystemType.FIN, new object[0]), LCID), SqlStorageType.SqlDatetime, true);
			reportHeader.AddChild("FMATERIALFIELD_FNUMBER", new LocaleValue(ResManager.LoadKDString("产品编码", "003215000008944", SubSystemType.FIN, new object[0]), LCID));
			reportHeader.AddChild("FMATERIALFIELD_FNAME", new LocaleValue(ResManager.LoadKDString("产品名称", "003215000008947", SubSystemType.FIN, new object[0]), LCID));
			reportHeader.AddChild("FCOSTCENTERNUMBER", new LocaleValue(ResManager.LoadKDString("成本中心编码", "003215000008926", SubSystemType.FIN, new object[0]), LCID));
			reportHeader.AddChild("FCOSTCENTERNAME", new LocaleValue(ResManager.LoadKDString("成本中心名称", "003215000008929", SubSystemType.FIN, new object[0]), LCID));
			reportHeader.AddChild("FBASICUNITFIELD_FNAME", new LocaleValue(ResManager.LoadKDString("基本单位", "003215000009073", SubSystemType.FIN, new object[0]), LCID));
			reportHeader.AddChild("FQTYFIELD", new LocaleValue(ResManager.LoadKDString("基本单位数量", "003215000023183", SubSystemType.FIN, new object[0])), SqlStorageType.SqlDecimal, true);
			reportHeader.AddChild("FPRODUCEUNIT", new LocaleValue(ResManager.LoadKDString("生产单位", "003215000023184", SubSystemType.FIN, new object[0])));
			reportHeader.AddChild("FPRODUCEUNITQTY", new LocaleValue(ResManager.LoadKDString("生产单位数量", "003215000023185", SubSystemType.FIN, new object[0])), SqlStorageType.SqlDecimal, true);
			reportHeader.AddChild("FBATCHFIELD_FNAME", new LocaleValue(ResManager.LoadKDString("批号", "003215000009061", SubSystemType.FIN, new object[0]), LCID));
			reportHeader.AddChild("FMTONO", new LocaleValue(ResManager.LoadKDString("计划跟踪号", "003215000010899", SubSystemType.FIN, new object[0]), LCID));
			reportHeader.AddChild("FAIDPROPERTYFIELD_FNAME", new LocaleValue(ResManager.LoadKDString("辅助属性", "003215000008992", SubSystemType.FIN, new object[0]), LCID));
			reportHeader.AddChild("FSTOCKSTATUSFIELD_FNAME", new LocaleValue(ResManager.LoadKDString("库存状态", "003215000009064", SubSystemType.FIN, new object[0]), LCID));
			reportHeader.AddChild("FSTOCKFIELD_FNAME", new LocaleValue(ResManager.LoadKDString("仓库", "003215000009067", SubSystemType.FIN, new object[0]), LCID));
			reportHeader.AddChild("FSTOCKLOCFIELD_FNAME", new LocaleValue(ResManager.LoadKDString("仓位", "003215000009070", SubSystemType.FIN, new object[0]), LCID));
			reportHeader.AddChild("FCARGOOWNERID_FNAME", new LocaleValue(ResManager.LoadKDString("货主", "003215000009043", SubSystemType.FIN, new object[0]), LCID));
			reportHeader.AddChild("FBILLTYPEID_FNAME", new LocaleValue(ResManager.LoadKDString("来源单据类型", "003215000024459", SubSystemType.FIN, new object[0]), LCID));
			reportHeader.AddChild("FBILLSEQKEY", new LocaleValue(ResManager.LoadKDString("来源单据行号", "003215000024460", SubSystemType.FIN, new object[0]), LCID));
			reportHeader.AddChild("FPRODUCTIONTYPE", new LocaleValue(ResManager.LoadKDString("生产类型", "003215000008935", SubSystemType.FIN, new object[0]), LCID));
			reportHeader.AddChild("FORDERNUMBER", new LocaleValue(ResManager.LoadKDString("工单编号", "003215000008938", SubSystemType.FIN, new object[0]), LCID));
			reportHeader.AddChild("FORDERNUMBERSEQ", new LocaleValue(ResManager.LoadKDString("工单行号", "003215000008941", SubSystemType.FIN, new object[0]), LCID));
			reportHeader.AddChild("FSPECIFICATION", new LocaleValue(ResManager.LoadKDString("规格型号", "003215000008950", SubSystemType.FIN, new object[0]), LCID));
			reportHeader.AddChild("FPRODUCTTYPE", new LocaleValue(ResManager.LoadKDString("产品类型", "003215000008986", SubSystemType.FIN, new object[0]), LCID));
			reportHeader.AddChild("FBOMNUMBERFIELD_FNUMBER", new LocaleValue(ResManager.LoadKDString("BOM版本", "003215000010497", SubSystemType.FIN, new object[0]), LCID));
			reportHeader.AddChild("FSUPPLIERFIELD_FNUMBER", new LocaleValue(ResManager.LoadKDString("供应商编码", "003215000023924", SubSystemType.FIN, new object[0]), LCID));
			reportHeader.AddChild("FSUPPLIERFIELD_FNAME", new LocaleValue(ResManager.LoadKDString("供应商名称", "003215000023925", SubSystemType.FIN, new object[0]), LCID));
			// Called here so the precision mapping is set every time headers are requested.
			GenerateDecimalControlField();
			return reportHeader;
		}

		/// <summary>
		/// Both quantity columns take their display precision from the same FQTYDIGITS column, so
		/// base-unit and production-unit quantities show the same number of decimals.
		/// </summary>
		public override void GenerateDecimalControlField()
		{
			List<DecimalControlField> list = new List<DecimalControlField>();
			list.Add(new DecimalControlField
			{
				ByDecimalControlFieldName = "FQTYFIELD", 
				DecimalControlFieldName = "FQTYDIGITS"
			});
			list.Add(new DecimalControlField
			{
				ByDecimalControlFieldName = "FPRODUCEUNITQTY", 
				DecimalControlFieldName = "FQTYDIGITS"
			});
			base.ReportProperty.DecimalControlFieldList = list;
		}

		/// <summary>
		/// Adds columns this report needs beyond the base field set. Each entry carries the
		/// column's SQL definition fragment, which is used when the table is created.
		/// </summary>
		public override Dictionary<string, KeyAlaises> GetDataFieldByCfg()
		{
			Dictionary<string, KeyAlaises> dictionary = base.GetDataFieldByCfg();
			KeyAlaises keyAlaises = new KeyAlaises();
			keyAlaises.Add(new KeyAlais("FBILLSEQKEY", "FBILLSEQKEY", string.Format(" {0} int not null default 0", "FBILLSEQKEY")));
			dictionary.AddWithoutExists("FBILLSEQKEY", keyAlaises);
			keyAlaises = new KeyAlaises();
			keyAlaises.Add(new KeyAlais("FBillDateField", "FBillDateField", string.Format(" {0} datetime null", "FBillDateField")));
			dictionary.AddWithoutExists("FBillDateField", keyAlaises);
			keyAlaises = new KeyAlaises();
			keyAlaises.Add(new KeyAlais("FMTONO", "FMTONO", string.Format(" {0} nvarchar(255) null", "FMTONO")));
			dictionary.AddWithoutExists("FMTONO", keyAlaises);
			keyAlaises = new KeyAlaises();
			keyAlaises.Add(new KeyAlais("FProduceUnit", "FProduceUnit", string.Format(" {0} nvarchar(255) null", "FProduceUnit")));
			dictionary.AddWithoutExists("FProduceUnit", keyAlaises);
			keyAlaises = new KeyAlaises();
			// decimal(28,10) keeps up to ten decimals of the converted quantity; display precision
			// is applied separately.
			keyAlaises.Add(new KeyAlais("FProduceUnitQty", "FProduceUnitQty", string.Format(" {0} decimal(28,10) null", "FProduceUnitQty")));
			dictionary.AddWithoutExists("FProduceUnitQty", keyAlaises);
			return dictionary;
		}

		public override Dictionary<string, string> CreateSpecialFields()
		{
			Dictionary<string, string> dictionary = base.CreateSpecialFields();
			// Rows that no product-type update touches still read as the main-product constant.
			// The trailing comma belongs to the DDL fragment. Dictionary.Add throws if the base
			// already defines FPRODUCTTYPE.
			dictionary.Add("FPRODUCTTYPE", string.Format(" FPRODUCTTYPE nvarchar(255) not null default N'{0}',", CBInternationalConst.MainProduct));
			return dictionary;
		}

		public override void TransferDataToRptTable(string strTempTable, string tableName, Dictionary<string, KeyAlaises> dataFields)
		{
			// Conversion runs on the whole temp table before filtering, so the filter subquery
			// already sees the FPRODUCEUNIT and FPRODUCEUNITQTY values.
			UpdateProductUnitAndUnitQty(strTempTable);
			if (!string.IsNullOrWhiteSpace(FilterString))
			{
				// From here on, strTempTable holds parenthesised subquery text instead of a table
				// name, and the base receives that text as its source.
				strTempTable = BuildConditionTabFilter(strTempTable);
			}
			base.TransferDataToRptTable(strTempTable, tableName, dataFields);
		}

		/// <summary>
		/// Adds this report's update statements after the base ones. Source bill info for stock-in
		/// and MRB, product type (generic, then PRD_RetStock and PRD_INSTOCK) and supplier info are
		/// filled in that order.
		/// </summary>
		public override List<string> GetUpdateTempTableInfos(string strTempTable)
		{
			List<string> updateTempTableInfos = base.GetUpdateTempTableInfos(strTempTable);
			updateTempTableInfos.AddRange(UpdateSrcBillInfoForInstock(strTempTable));
			updateTempTableInfos.AddRange(UpdateSrcBillInfoForMRB(strTempTable));
			updateTempTableInfos.AddRange(UpdateProductType(strTempTable));
			updateTempTableInfos.AddRange(UpdatePrdProductType(strTempTable, "PRD_RetStock"));
			updateTempTableInfos.AddRange(UpdatePrdProductType(strTempTable, "PRD_INSTOCK"));
			updateTempTableInfos.AddRange(UpdateSupplierInfo(strTempTable));
			return updateTempTableInfos;
		}

		public override string GetTransWhereSql()
		{
			string transWhereSqlForStockIn = GetTransWhereSqlForStockIn();
			if (this.billType != null && this.billType.Count > 0)
			{
				// Example: billType {A, B} gives " AND tmp.FPRODUCTIONTYPE IN (N'A',N'B')",
				// because the join separator supplies the inner quotes. An empty list adds no
				// clause, so every production type passes.
				transWhereSqlForStockIn = transWhereSqlForStockIn + string.Format(" AND tmp.FPRODUCTIONTYPE IN (N'{0}')", string.Join("',N'", this.billType));
			}
			return transWhereSqlForStockIn;
		}

		public override List<SummaryField> GetSummaryColumnInfo(IRptParams filter)
		{
			// Both quantity columns are summed in subtotal and total rows.
			return new List<SummaryField>
			{
				new SummaryField("FQTYFIELD", BOSEnums.Enu_SummaryType.SUM),
				new SummaryField("FPRODUCEUNITQTY", BOSEnums.Enu_SummaryType.SUM)
			};
		}

		public override void ConvertCustomFilterToCondition(IRptParams filter, AbstractFilterCondition condition)
		{
			base.ConvertCustomFilterToCondition(filter, condition);
			DynamicObject customFilter = filter.FilterParameter.CustomFilter;
			// State is reset on each call so a previous query's selection does not carry over into
			// this one.
			this.billType = new List<string>();
			string value = customFilter.GetValue<string>("MULBILLTYPE");
			FilterRows = new List<FilterRow>();
			FilterString = string.Empty;
			// MULBILLTYPE holds comma-separated codes. For example, "PO,REM" yields Producted_Comm
			// then Producted_Rem. Codes other than PO, OUTSRC, SPO and REM are ignored.
			List<string> array = value.Split(',').ToList();
			foreach (string text in array)
			{
				if (!(text == "PO"))
				{
					if (!(text == "OUTSRC"))
					{
						if (!(text == "SPO"))
						{
							if (text == "REM")
							{
								this.billType.Add(CBInternationalConst.Producted_Rem);
							}
						}
						else
						{
							this.billType.Add(CBInternationalConst.Producted_Sim);
						}
					}
					else
					{
						this.billType.Add(CBInternationalConst.Producted_WW);
					}
				}
				else
				{
					this.billType.Add(CBInternationalConst.Producted_Comm);
				}
			}
			FilterRows = filter.FilterParameter.FilterRows;
			FilterString = filter.FilterParameter.FilterString;
		}

		private void UpdateProductUnitAndUnitQty(string strTempTable)
		{
			// Scratch table for the unit conversion; it is deleted at the end of this method.
			string text = AppServiceContext.DBService.CreateTemporaryTableName(base.Context);
			List<string> list = new List<string>();
			StringBuilder stringBuilder = new StringBuilder();
			// Copies one row per temp row whose material has a production record and production
			// unit. The inner joins drop other rows, so those rows never receive FPRODUCEUNIT
			// values. ROW_NUMBER gives each copied row a unique key for the conversion routine.
			stringBuilder.AppendFormat(" SELECT tmp.FBillFromId,tmp.FEntryIdKey,tmp.FBILLNOKEY,unitlprd.FNAME AS FPRODUCEUNIT,", new object[0]);
			stringBuilder.AppendFormat(" ROW_NUMBER() OVER(ORDER BY tmp.FBillFromId,tmp.FEntryIdKey) AS FPRIMARYKEY,mat.FMaterialId,unitprd.FUNITID AS FSrcUnitFieldName,tmp.FBASICUNITFIELD AS FDstUntiFieldName,", new object[0]);
			stringBuilder.AppendFormat(" tmp.FQTYFIELD,unitprd.FPRECISION ", new object[0]);
			stringBuilder.AppendFormat(" INTO {0}", text);
			stringBuilder.AppendFormat(" FROM {0} tmp", strTempTable);
			stringBuilder.AppendFormat(" INNER JOIN T_BD_MATERIAL mat ON mat.FMATERIALID=tmp.FMATERIALFIELD", new object[0]);
			stringBuilder.AppendFormat(" INNER JOIN T_BD_MATERIALPRODUCE matprd ON tmp.FMATERIALFIELD = matprd.FMATERIALID", new object[0]);
			stringBuilder.AppendFormat(" INNER JOIN T_BD_UNIT unitprd ON matprd.FPRODUCEUNITID = unitprd.FUNITID", new object[0]);
			// The left join keeps a row even when the production unit has no name in the current
			// locale; FPRODUCEUNIT is then null.
			stringBuilder.AppendFormat(" LEFT JOIN T_BD_UNIT_L unitlprd ON unitprd.FUNITID = unitlprd.FUNITID AND unitlprd.FLOCALEID = {0}", LCID);
			DBUtils.Execute(base.Context, stringBuilder.ToString());
			// Refreshes table statistics after the bulk insert, before the conversion update scans
			// the table.
			CommonFunction.GetAnalyzeTableStat(base.Context, text);
			// Rewrites FQTYFIELD in the scratch table only, using the material, the two unit
			// columns and the unit precision. The main table's FQTYFIELD keeps its original value.
			new CBCommonService().UpdateQtyByUnit(base.Context, text, "FPRIMARYKEY", "FMaterialId", "FSrcUnitFieldName", "FDstUntiFieldName", "FQTYFIELD", "FPRECISION", false);
			stringBuilder.Clear();
			// Copies the converted quantity back as FPRODUCEUNITQTY. Rows match on FBillFromId,
			// FEntryIdKey and FBILLNOKEY together; unmatched rows are left as they were.
			stringBuilder.AppendFormat(" merge into {0} T0 using(", strTempTable);
			stringBuilder.AppendFormat(" SELECT tmp.FBillFromId,tmp.FEntryIdKey,tmp.FBILLNOKEY,tmp.FPRODUCEUNIT,", new object[0]);
			stringBuilder.AppendFormat(" tmp.FQTYFIELD AS FPRODUCEUNITQTY", new object[0]);
			stringBuilder.AppendFormat(" FROM {0} tmp", text);
			stringBuilder.AppendFormat(" ) T on ( T0.FEntryIdKey = T.FEntryIdKey AND T0.FBILLNOKEY=T.FBILLNOKEY AND T0.FBillFromId=T.FBillFromId)", new object[0]);
			stringBuilder.AppendFormat(" when matched then update set T0.FPRODUCEUNIT = T.FPRODUCEUNIT,T0.FPRODUCEUNITQTY=T.FPRODUCEUNITQTY", new object[0]);
			DBUtils.Execute(base.Context, stringBuilder.ToString());
			list.Add(text);
			// Releases the scratch table name collected in list.
			AppServiceContext.DBService.DeleteTemporaryTableName(base.Context, list.ToArray());
		}

		public string BuildConditionTabFilter(string strTempTable)
		{
			// Example: table T1 and filter "FQTYFIELD > 0" give " ( select * from T1 tabfilter
			// where FQTYFIELD > 0 ) ". Column names in the filter must refer to columns of the
			// temp table.
			return string.Format(" ( select * from {0} tabfilter where {1} ) ", strTempTable, this.FilterString);
		}
	}
}
