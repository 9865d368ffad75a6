/*
 * Builds a stock report of material inventory by stock organization, material, lot, stock,
 * location, status, owner and keeper, with quantities in stock, base and secondary units and, for
 * permitted users, reference prices and amounts. Initialize sets the report type and maps id
 * columns to the columns shown in their place, GetReportHeaders declares the columns, and
 * GetReportTitles fills the page titles either from the filter or from the cached row for the
 * current page. GetList stores the filter in fields through SetFilter and then runs the temp-table
 * steps in a fixed order before filling the page table. GetSumField turns the selected columns
 * into a comma-terminated column list and sets the auxiliary-property and stock-location flags as
 * it goes.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.SCM;
using IxbeNo.SCM.App.Core;
using IxbeNo.SCM.Contracts;
using IxbeNo.SCM.Core;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace IxbeNo.SCM.App.Stock.Report
{
    public partial class DullMaterialAnalysisRpt : SysReportBaseService
    {
        private const string metarialErpcls = "ac14913e-bd72-416d-a50b-2c7432bbff63";
        private DateTime startDate;
        private string owernTypeId;
        private string _tmpStockBillTb;
        private string _tmpConvertStockBillTb;
        private string _tmpQcpTable;
        private Dictionary<long, DateTime> StkCloseDate { get; set; }

        /// <summary>
        /// Each read rebuilds the dictionary from dctStockParam and replaces m_StkOrgStartDate.
        /// Each key goes through Convert.ToInt64, and each non-null value's text goes through
        /// DateTime.Parse. Entries with a null value are skipped. A non-numeric key or an
        /// unparseable date throws. Two keys that convert to the same number, such as "01" and "1",
        /// make Add throw. A null dctStockParam makes the foreach throw.
        /// </summary>
        private Dictionary<long, DateTime> StkOrgStartDate
        {
            get
            {
                m_StkOrgStartDate = new Dictionary<long, DateTime>();
                foreach (var pair in dctStockParam)
                {
                    if (pair.Value != null)
                    {
                        m_StkOrgStartDate.Add(Convert.ToInt64(pair.Key), DateTime.Parse(pair.Value.ToString()));
                    }
                }
                return m_StkOrgStartDate;
            }
        }

        /// <summary>
        /// Returns m_GetherTableName unchanged, with no lazy creation.
        /// </summary>
        private string GetherTableName
        {
            get
            {
                return m_GetherTableName;
            }
        }

        private int _priceSource;
        private bool _ioPriceForZero;
        private string _OwnerIdFrom;
        private string _OwnerIdTo;
        private string _preMaterialJoinSql;
        private string _preStockJoinSql;
        private string _preFilter;
        private string _DullRange;
        private string _dateFilter;
        private DateTime beginDate;
        private DateTime endDate;
        private int _localeID;
        private bool showForbidMaterial;
        private string _supperFilter;
        private DataTable pageDt;
        private string[] inventoryDimension;
        private List<string> _innerDirTransInoutBillTypes;
        private List<string> _innerTranOutBillTypes;
        private List<string> _innerTranInBillTypes;
        /// <summary>
        /// GetList sets this true on entry, and sets it false only on the branch where no stock
        /// organization ids were collected.
        /// </summary>
        private bool _isBusy;
        protected bool IsHsStockFields = false;
        /// <summary>
        /// Source of StkOrgStartDate: its keys must convert to long, and its non-null values must
        /// parse as dates.
        /// </summary>
        private Dictionary<string, object> dctStockParam;
        /// <summary>
        /// Overwritten on every read of StkOrgStartDate, so it holds only the result of the latest
        /// read.
        /// </summary>
        private Dictionary<long, DateTime> m_StkOrgStartDate;
        private string _sBaseDataIsolationSql;
        /// <summary>
        /// Runs before headers, titles or data are requested. It fixes the locale, the report type
        /// and the group-summary setting. It also reads the amount-view permission that
        /// GetReportHeaders later uses to decide on the price columns.
        /// </summary>
        public override void Initialize()
        {
            this._localeID = base.Context.UserLocale.LCID;
            base.ReportProperty.ReportType = ReportType.REPORTTYPE_MOVE;
            base.ReportProperty.IsGroupSummary = true;
            base.ReportProperty.SimpleAllCols = true;
            base.ReportProperty.ReportName = new LocaleValue(ResManager.LoadKDString("呆滞料分析", "004021030006262", SubSystemType.SCM));

            // The permission is checked against the report key "STK_DullMaterialAnalysisRpt". A
            // false result hides all four price and amount columns.
            _isViewAmout = RptHelper.CheckViewAmount(base.Context, "STK_DullMaterialAnalysisRpt");
            SetDecimalControlField();
            // Each entry names an id column and the display column shown in its place. For
            // example, FMATERIALID is shown through FMaterialNumber, and FSTOCKORGID through
            // FStockOrgNumber.
            base.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FSTOCKORGID", "FStockOrgNumber");
            base.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FKeeperTypeId", "FKEEPERTYPENAME");
            base.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FKEEPERID", "FKEEPERNUMBER");
            base.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FBOMID", "FBOMNumber");
            base.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FMATERIALID", "FMaterialNumber");
            base.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FOWNERTYPEID", "FOWNERTYPENAME");
            base.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FOWNERID", "FOwnerNumber");
            base.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FSTOCKSTATUSID", "FSTOCKSTATUSNumber");
            base.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FSTOCKID", "FStockNumber");
            base.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FUNITID", "FUnitName");
            base.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FSecUnitID", "FSecUnitName");
            base.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FStockLocId", "FSTOCKLOC");
            base.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FErpClsID", "FERPCLSNAME");
            base.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FBaseUnitID", "FBaseUnitName");
            base.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FMATERIALTYPEID", "FMaterialTypeName");
            base.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FAUXPROPID", "FAUXPROP");
        }

        /// <summary>
        /// The column order here is the order the report displays. The quantity columns are
        /// declared decimal and the two date columns smalldatetime. Every caption is loaded as a
        /// localized resource for the user's LCID.
        /// </summary>
        public override ReportHeader GetReportHeaders(IRptParams filter)
        {
            var header1 = new ReportHeader();
            // The organization code and name columns are added only when the context is not the
            // standard edition, so in that edition the report starts at the material code.
            if (!Context.IsStandardEdition())
            {
                header1.AddChild("FSTOCKORGID", new LocaleValue(ResManager.LoadKDString("库存组织编码", "004021030005999", SubSystemType.SCM), base.Context.UserLocale.LCID));
                header1.AddChild("FStockOrgName", new LocaleValue(ResManager.LoadKDString("库存组织名称", "004021030006000", SubSystemType.SCM), base.Context.UserLocale.LCID));
            }

            header1.AddChild("FMATERIALID", new LocaleValue(ResManager.LoadKDString("物料编码", "004021030000826", SubSystemType.SCM), base.Context.UserLocale.LCID));
            header1.AddChild("FMATERIALNAME", new LocaleValue(ResManager.LoadKDString("物料名称", "004021030000829", SubSystemType.SCM), base.Context.UserLocale.LCID));
            header1.AddChild("FMaterialModel", new LocaleValue(ResManager.LoadKDString("规格型号", "004021030000832", SubSystemType.SCM), base.Context.UserLocale.LCID));
            header1.AddChild("FErpClsID", new LocaleValue(ResManager.LoadKDString("物料属性", "004021030006001", SubSystemType.SCM), base.Context.UserLocale.LCID));
            header1.AddChild("FMaterialGroup_FNumber", new LocaleValue(ResManager.LoadKDString("物料分组编码", "004021000035996", SubSystemType.SCM), base.Context.UserLocale.LCID));
            header1.AddChild("FMaterialGroup", new LocaleValue(ResManager.LoadKDString("物料分组", "004021030006002", SubSystemType.SCM), base.Context.UserLocale.LCID));
            header1.AddChild("FMATERIALTYPEID", new LocaleValue(ResManager.LoadKDString("存货类别", "004021030006003", SubSystemType.SCM), base.Context.UserLocale.LCID));
            header1.AddChild("FAUXPROPID", new LocaleValue(ResManager.LoadKDString("辅助属性", "004021030000835", SubSystemType.SCM), base.Context.UserLocale.LCID));
            header1.AddChild("FLotNo", new LocaleValue(ResManager.LoadKDString("批号", "004021030000841", SubSystemType.SCM), base.Context.UserLocale.LCID));
            header1.AddChild("FBomId", new LocaleValue(ResManager.LoadKDString("BOM版本", "004021030006004", SubSystemType.SCM), base.Context.UserLocale.LCID));
            header1.AddChild("FMtoNo", new LocaleValue(ResManager.LoadKDString("计划跟踪号", "004021030006005", SubSystemType.SCM), base.Context.UserLocale.LCID));
            header1.AddChild("FProduceDate", new LocaleValue(ResManager.LoadKDString("生产日期", "004021030006006", SubSystemType.SCM), base.Context.UserLocale.LCID), SqlStorageType.SqlSmalldatetime, true);
            header1.AddChild("FExpiryDate", new LocaleValue(ResManager.LoadKDString("有效期至", "004021030006007", SubSystemType.SCM), base.Context.UserLocale.LCID), SqlStorageType.SqlSmalldatetime, true);
            header1.AddChild("FSTOCKID", new LocaleValue(ResManager.LoadKDString("仓库编码", "004021030006008", SubSystemType.SCM), base.Context.UserLocale.LCID));
            header1.AddChild("FSTOCKName", new LocaleValue(ResManager.LoadKDString("仓库", "004021030006009", SubSystemType.SCM), base.Context.UserLocale.LCID));
            header1.AddChild("FStockLocId", new LocaleValue(ResManager.LoadKDString("仓位", "004021030006010", SubSystemType.SCM), base.Context.UserLocale.LCID));
            header1.AddChild("FSTOCKSTATUSID", new LocaleValue(ResManager.LoadKDString("库存状态编码", "004021030006011", SubSystemType.SCM), base.Context.UserLocale.LCID));
            header1.AddChild("FSTOCKSTATUSName", new LocaleValue(ResManager.LoadKDString("库存状态", "004021030006012", SubSystemType.SCM), base.Context.UserLocale.LCID));
            header1.AddChild("FOWNERTYPEID", new LocaleValue(ResManager.LoadKDString("货主类型", "004021030004570", SubSystemType.SCM), base.Context.UserLocale.LCID));
            header1.AddChild("FOwnerID", new LocaleValue(ResManager.LoadKDString("货主编码", "004021030006013", SubSystemType.SCM), base.Context.UserLocale.LCID));
            header1.AddChild("FOwnerName", new LocaleValue(ResManager.LoadKDString("货主", "004021030004573", SubSystemType.SCM), base.Context.UserLocale.LCID));
            header1.AddChild("FKeeperTypeId", new LocaleValue(ResManager.LoadKDString("保管者类型", "004021030006014", SubSystemType.SCM), base.Context.UserLocale.LCID));
            header1.AddChild("FKeeperId", new LocaleValue(ResManager.LoadKDString("保管者编码", "004021030006015", SubSystemType.SCM), base.Context.UserLocale.LCID));
            header1.AddChild("FKeeperName", new LocaleValue(ResManager.LoadKDString("保管者", "004021030006016", SubSystemType.SCM), base.Context.UserLocale.LCID));
            header1.AddChild("FUNITID", new LocaleValue(ResManager.LoadKDString("单位", "004021030006017", SubSystemType.SCM), base.Context.UserLocale.LCID));
            header1.AddChild("FQTY", new LocaleValue(ResManager.LoadKDString("数量", "004021030006018", SubSystemType.SCM), base.Context.UserLocale.LCID), SqlStorageType.SqlDecimal, true);
            header1.AddChild("FBaseUnitID", new LocaleValue(ResManager.LoadKDString("单位（基本）", "004021030006019", SubSystemType.SCM), base.Context.UserLocale.LCID));
            header1.AddChild("FBaseQty", new LocaleValue(ResManager.LoadKDString("数量（基本）", "004021030000865", SubSystemType.SCM), base.Context.UserLocale.LCID), SqlStorageType.SqlDecimal, true);
            header1.AddChild("FSecUnitID", new LocaleValue(ResManager.LoadKDString("单位（辅助）", "004021030006020", SubSystemType.SCM), base.Context.UserLocale.LCID));
            header1.AddChild("FSecQty", new LocaleValue(ResManager.LoadKDString("数量（辅助）", "004021030000877", SubSystemType.SCM), base.Context.UserLocale.LCID), SqlStorageType.SqlDecimal, true);

            // The four reference price and amount columns exist only when the amount-view
            // permission checked in Initialize is granted.
            if (this._isViewAmout)
            {
                LocaleValue title8 = new LocaleValue(ResManager.LoadKDString("参考价", "004021030009046", SubSystemType.SCM));
                header1.AddChild("FPrice", title8, SqlStorageType.SqlDecimal, true);
                LocaleValue title9 = new LocaleValue(ResManager.LoadKDString("参考价（基本）", "004021030009042", SubSystemType.SCM));
                header1.AddChild("FBasePrice", title9, SqlStorageType.SqlDecimal, true);
                LocaleValue title10 = new LocaleValue(ResManager.LoadKDString("参考价（辅助）", "004021030009047", SubSystemType.SCM));
                header1.AddChild("FSecPrice", title10, SqlStorageType.SqlDecimal, true);
                LocaleValue title11 = new LocaleValue(ResManager.LoadKDString("参考金额", "004021030009048", SubSystemType.SCM));
                header1.AddChild("FAmount", title11, SqlStorageType.SqlDecimal, true);
            }
            return header1;
        }

        /// <summary>
        /// Two paths build the organization title. Before any data is cached it comes from the
        /// filter's StockOrgId. Once rows are cached it comes from the row at the current page
        /// position, which also supplies the owner titles when pages split by owner. The range and
        /// price-source titles come from the filter on both paths.
        /// </summary>
        public override ReportTitles GetReportTitles(IRptParams filter)
        {
            ReportTitles titles1 = new ReportTitles();
            DynamicObject customFilter = filter.FilterParameter.CustomFilter;
            if ((base.CacheDataList == null) || (base.CacheDataList.Count == 0))
            {
                // StockOrgId is read as text and may hold several comma-separated ids.
                string str = Convert.ToString(customFilter["StockOrgId"]);
                if (string.IsNullOrEmpty(str))
                {  
                    titles1.AddTitle("FStockOrg", "");
                }
                else
                {
                    List<SelectorItemInfo> orgSelectItems = new List<SelectorItemInfo>();
                    orgSelectItems.Add(new SelectorItemInfo("FORGID"));
                    orgSelectItems.Add(new SelectorItemInfo("FNUMBER"));
                    orgSelectItems.Add(new SelectorItemInfo("FNAME"));
                    // Only tokens that parse as long survive, trimmed and rejoined. For example, "
                    // 100, x ,200" becomes "100,200", so only numeric text reaches the IN clause.
                    string orgIds = string.Join(",", str.Split(',').Select(s => s.Trim()).Where(s => { long id; return long.TryParse(s, out id); }).ToArray());
                    if (string.IsNullOrEmpty(orgIds))
                    {
                        // With no numeric token left, such as input "abc", the clause becomes
                        // FORGID IN (0), which keeps the SQL syntactically valid.
                        orgIds = "0";
                    }
                    string sql = string.Format(" FORGID IN ({0}) ", orgIds);
                    QueryBuilderParemeter parameter = new QueryBuilderParemeter()
                    {
                        FormId = "ORG_Organizations",
                        SelectItems = orgSelectItems,
                        FilterClauseWihtKey = sql
                    };
                    DynamicObjectCollection collection = Kingdee.BOS.Contracts.ServiceFactory.GetService<IQueryService>(this.Context).GetDynamicObjectCollection(this.Context, parameter, null);
                    // The break keeps only the first organization returned, even when several ids
                    // were given. An empty result adds no FStockOrg title at all on this path.
                    foreach (DynamicObject orgRow in collection)
                    {
                        titles1.AddTitle("FStockOrg", string.Format("{0}({1})", orgRow["FNUMBER"].ToString(), Convert.ToString(orgRow["FNAME"])));
                        break;
                    }
                }
            }
            else
            {   
                // CurrentPosition indexes CacheDataList, so each page's titles follow the
                // organization of the row for that page.
                DataRow dr = (DataRow)base.CacheDataList[filter.CurrentPosition];
                titles1.AddTitle("FStockOrg", string.Format("{0}({1})", dr["FStockOrgNumber"].ToString(), dr["FStockOrgName"].ToString()));
                // When pages split by owner, the owner type is turned into text by
                // ReturnOwnerType, and the owner is shown as number(name).
                if (isSplitPageByOwner)
                {
                    titles1.AddTitle("FOwnerType", ReturnOwnerType(Convert.ToString(dr["FOWNERTYPEID"])));
                    titles1.AddTitle("FOwner", string.Format("{0}({1})", Convert.ToString(dr["FOwnerNumber"]), Convert.ToString(dr["FOwnerName"])));
                }
                titles1.AddTitle("FSTOCKORGID", dr["FSTOCKORGID"].ToString());
            }
            // The material and stock range titles come from the From/To base-data objects in the
            // custom filter. PriceSource must convert to an int.
            titles1.AddTitle("FMaterialRange", GetTitleScrope((DynamicObject)customFilter["MaterialFrom"], (DynamicObject)customFilter["MaterialTo"]));
            titles1.AddTitle("FStockRange", GetTitleScrope((DynamicObject)customFilter["StockFrom"], (DynamicObject)customFilter["StockTo"]));
            titles1.AddTitle("FPriceSource", GetPriceSource(Convert.ToInt32(customFilter["PriceSource"])));
            return titles1;
        }
        /// <summary>
        /// Returns null when SetFilter collects no stock organization ids. Otherwise it returns the
        /// page table that FillPageDt builds from the data prepared by the steps before it.
        /// </summary>
        public override DataTable GetList(IRptParams filter)
        {
            _isBusy = true;
            SetFilter(filter);
            if (!string.IsNullOrWhiteSpace(_stkOrgIdCollect))
            {
                // The preparation steps run in this fixed order, starting with the temp-table
                // creation, and all of them finish before any report data is filled.
                CreateTempTable();
                DullMaterailFilter();
                InitInventory();
                CreateStockBillData();
                CreateQcpTableData();
                // The formatted text is written back to KSQL_SEQ. From then on it holds
                // FMaterialNumber in place of a {0} placeholder for the rest of this instance's
                // life.
                KSQL_SEQ = string.Format(KSQL_SEQ, "FMaterialNumber");
                // The same join text is passed to both FillRptData and FillPageDt, so the report
                // data and the page table use one join.
                string joinSql = this.GetJoinFelxSql();
                FillRptData(filter, joinSql);
                return FillPageDt(joinSql);
            }
            _isBusy = false;
            return null;
        }

        /// <summary>
        /// Builds the column list for summing from lstColumnField, keeping its order. Each selected
        /// name found in the dictionary adds its mapped columns, each ending in a comma. For
        /// example, FLOTNO adds "FLotID,FLotNo,", so selecting FLOTNO and FMTONO gives
        /// "FLotID,FLotNo,FMTONO,". Names not in the dictionary add nothing. Matching is
        /// case-sensitive, and a name listed twice is appended twice.
        /// </summary>
        private string GetSumField()
        {
            StringBuilder sb = new StringBuilder();
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary.Add("FMATERIALNAME", "FMATERIALNAME,");
            dictionary.Add("FMATERIALMODEL", "FMATERIALMODEL,");
            dictionary.Add("FERPCLSID", "FERPCLSID,FERPCLSNAME,");
            dictionary.Add("FMATERIALGROUP", "FMaterialGroup,FMaterialGroupName,");
            dictionary.Add("FMATERIALGROUP_FNUMBER", "FMaterialGroup_FNumber,");
            dictionary.Add("FMATERIALTYPEID", "FMATERIALTYPEID,FMaterialTypeName,");
            dictionary.Add("FAUXPROPID", "FAuxPropId,FAUXPROP,");
            dictionary.Add("FAUXPROPIDR", "FAUXPROPIDR,");
            dictionary.Add("FLOTNO", "FLotID,FLotNo,");
            dictionary.Add("FBOMID", "FBOMID,FBOMNumber,");
            dictionary.Add("FPRODUCEDATE", "FPRODUCEDATE,");
            dictionary.Add("FEXPIRYDATE", "FEXPIRYDATE,");
            dictionary.Add("FMTONO", "FMTONO,");
            dictionary.Add("FSTOCKID", "FSTOCKID,FStockNumber,");
            dictionary.Add("FSTOCKNAME", "FStockName,");
            dictionary.Add("FSTOCKLOCID", "FStockLocId,FSTOCKLOC,");
            dictionary.Add("FSTOCKLOCIDR", "FSTOCKLOCIDR,");
            dictionary.Add("FSTOCKSTATUSID", "FSTOCKSTATUSID,FSTOCKSTATUSNUMBER,");
            dictionary.Add("FSTOCKSTATUSNAME", "FSTOCKSTATUSNAME,");
            dictionary.Add("FOWNERTYPEID", "FOwnerTypeId,FOWNERTYPENAME,");
            dictionary.Add("FOWNERID", "FOWNERID,FOwnerNumber,");
            dictionary.Add("FOWNERNAME", "FOwnerName,");
            dictionary.Add("FKEEPERTYPEID", "FKEEPERTYPEID,FKEEPERTYPENAME,");
            dictionary.Add("FKEEPERID", "FKEEPERID,FKeeperNumber,");
            dictionary.Add("FKEEPERNAME", "FKEEPERNAME,");

            string colName = string.Empty;
            // Both flags are reset on every call, so they describe only the columns selected this
            // time.
            isAuxPropId = false;
            isFlexStockLocId = false;
            for (int i = 0; i < lstColumnField.Count(); i++)
            {
                colName = lstColumnField[i];
                if (dictionary.Keys.Contains(colName))
                {
                    sb.Append(dictionary[colName]);
                    // Only FAUXPROPID sets isAuxPropId. Selecting FAUXPROPIDR alone adds its
                    // column but leaves the flag false.
                    if (colName.Equals("FAUXPROPID"))
                    {
                        isAuxPropId = true;
                    }
                }
                // isFlexStockLocId turns true only when FSTOCKLOCID is among the selected columns.
                // FSTOCKLOCIDR alone does not set it.
                if (dictionary.Keys.Contains(colName) && colName.Equals("FSTOCKLOCID"))
                {
                    isFlexStockLocId = true;
                }
            }

            return sb.ToString();
        }

    }
}
