using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.CommonFilter;
using SummaryField = Kingdee.BOS.Core.Report.SummaryField;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.BD.Contracts;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.CB.App.Core;
using IxbeNo.FIN.CB.Common;
using IxbeNo.FIN.CB.Common.BusinessEntity;
using IxbeNo.FIN.CB.Common.BusinessEntity.FilterCondition;
using IxbeNo.FIN.CB.Common.Core;
using IxbeNo.FIN.Contracts;
using IxbeNo.FIN.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;


namespace IxbeNo.FIN.CB.App.Report
{
    /// <summary>
    /// 完工入库成本查询服务端类
    /// </summary>
    [Description("完工入库成本查询报表")]
    public class StockInCostDetailRpt : BillCalCostRptBase
    {

        #region 属性
        protected StockInCostDetailRptCondition _filterCondition { get; set; }

        protected List<FilterRow> FilterRows = new List<FilterRow>();

        protected string FilterString = string.Empty;

        protected List<ColumnField> ColumnInfos = new List<ColumnField>();

        protected List<string> billType = new List<string>();
        #endregion


        #region 变量定义
        private string assiPropSpliteTable = string.Empty;

        protected bool IsShowFBillType;
        #endregion

        #region 重写基类方法
        public StockInCostDetailRpt()
        {
            base.HSRelatedRptEnum = HSRelatedRpt.Both;
        }

        public override void Initialize()
        {
            base.Initialize();
            base.ReportProperty.IsGroupSummary = true;
            base.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FCOSTCENTERID", "FCOSTCENTERNUMBER");
            base.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FMATERIALFIELD", "FMATERIALFIELD_FNUMBER");
            base.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FMATERIALGROUP", "FMATERIALGROUPNAME");
            assiPropSpliteTable = string.Empty;

        }

        protected override void InitCBParams()
        {
            base.InitCBParams();
            base.ReportProperty.IsGroupSummary = true;
            base.ReportProperty.DetailReportId = "CB_CostCalBill";
            _filterCondition = new StockInCostDetailRptCondition();
        }
        public override List<SummaryField> GetSummaryColumnInfo(IRptParams filter)
        {
            if (base.ReportProperty.IsGroupSummary)
            {
                if (this.FilterCondition.IsShowDetailByExpense)
                {
                    filter.SumFilter = " FLINEDATATYPE = 1 ";
                }
                else
                {
                    filter.SumFilter = " FLINEDATATYPE = 0 ";
                }
            }

            // 重载GetSummaryColumsInfo函数，适应新增加的汇总字段和计算单价等的算法
            List<SummaryField> lstSummaryFields = new List<SummaryField>
            {
                new SummaryField("FQTYFIELD", BOSEnums.Enu_SummaryType.SUM),
                new SummaryField("FAMOUNTFIELD", BOSEnums.Enu_SummaryType.SUM),
                new SummaryField("FPRICE", BOSEnums.Enu_SummaryType.NONE),
                new SummaryField("FADJAFTERAMOUNT", BOSEnums.Enu_SummaryType.SUM),
                new SummaryField("FADJAMOUNT", BOSEnums.Enu_SummaryType.SUM),
                new SummaryField("FADJAFTERPRICE", BOSEnums.Enu_SummaryType.NONE),
                new SummaryField("FSTOREUNITNUM", BOSEnums.Enu_SummaryType.SUM),
                new SummaryField("FSTOREUNITPRICE", BOSEnums.Enu_SummaryType.NONE),
                new SummaryField("FPRODUCEUNITQTY", BOSEnums.Enu_SummaryType.SUM),
                new SummaryField("FPRODUCEUNITPRICE", BOSEnums.Enu_SummaryType.NONE)
            };

            return lstSummaryFields;
        }

        /// <summary>
        /// 需要特殊处理的汇总字段
        /// </summary>
        /// <returns>汇总SQL</returns>
        protected override string GetSummaryColumsSQL(List<SummaryField> summaryFields)
        {
            var sbSummarySQL = new StringBuilder();
            sbSummarySQL.AppendFormat(" ,case Sum(FQTYFIELD) when 0 then 0 else Round(to_decimal(Sum(FAMOUNTFIELD),28,10)/Sum(FQTYFIELD),{0}) end as FPRICE ", this.UserPriceDigit);
            sbSummarySQL.AppendFormat(" ,case Sum(FQTYFIELD) when 0 then 0 else Round(to_decimal(Sum(FADJAFTERAMOUNT),28,10)/Sum(FQTYFIELD),{0}) end as FADJAFTERPRICE ", this.UserPriceDigit);
            sbSummarySQL.AppendFormat(" ,case Sum(FSTOREUNITNUM) when 0 then 0 else Round(to_decimal(Sum(FAMOUNTFIELD),28,10)/Sum(FSTOREUNITNUM),{0}) end as FSTOREUNITPRICE ", this.UserPriceDigit);
            sbSummarySQL.AppendFormat(" ,case Sum(FPRODUCEUNITQTY) when 0 then 0 else Round(to_decimal(Sum(FAMOUNTFIELD),28,10)/Sum(FPRODUCEUNITQTY),{0}) end as FPRODUCEUNITPRICE ", this.UserPriceDigit);

            return base.GetSummaryColumsSQL(summaryFields) + sbSummarySQL.ToString();
        }

        public override ReportHeader GetReportHeaders(IRptParams filter)
        {
            ReportHeader header = new ReportHeader();
            header.AddChild("FBILLTYPEID_FNAME", new LocaleValue(ResManager.LoadKDString("来源单据类型", "003215000024459", Kingdee.BOS.Resource.SubSystemType.FI), base.LCID));
            header.AddChild("FBILLNOKEY", new LocaleValue(ResManager.LoadKDString("来源单据编号", "003215000024458", Kingdee.BOS.Resource.SubSystemType.FI), base.LCID));

            header.AddChild("FBILLSEQKEY", new LocaleValue(ResManager.LoadKDString("来源单据行号", "003215000024460", Kingdee.BOS.Resource.SubSystemType.FI), base.LCID));
            header.AddChild("FBILLDATEFIELD", new LocaleValue(ResManager.LoadKDString("业务日期", "003215000009055", Kingdee.BOS.Resource.SubSystemType.FI), base.LCID), SqlStorageType.SqlSmalldatetime, true);

            header.AddChild("FMATERIALFIELD", new LocaleValue(ResManager.LoadKDString("产品编码", "003215000008944", Kingdee.BOS.Resource.SubSystemType.FI), base.LCID));
            header.AddChild("FMATERIALFIELD_FNAME", new LocaleValue(ResManager.LoadKDString("产品名称", "003215000008947", Kingdee.BOS.Resource.SubSystemType.FI), base.LCID));
            header.AddChild("FSPECIFICATION", new LocaleValue(ResManager.LoadKDString("规格型号", "003215000008950", Kingdee.BOS.Resource.SubSystemType.FI), base.LCID));
            header.AddChild("FPRODUCTTYPE", new LocaleValue(ResManager.LoadKDString("产品类型", "003215000008986", Kingdee.BOS.Resource.SubSystemType.FI), base.LCID));
            header.AddChild("FMATERIALGROUP", new LocaleValue(ResManager.LoadKDString("物料分组", "003215000032992", Kingdee.BOS.Resource.SubSystemType.FI), base.LCID));
            header.AddChild("FCATEGORY", new LocaleValue(ResManager.LoadKDString("存货类别", "003215000032993", Kingdee.BOS.Resource.SubSystemType.FI), base.LCID));

            header.AddChild("FCOSTCENTERID", new LocaleValue(ResManager.LoadKDString("成本中心编码", "003215000008926", Kingdee.BOS.Resource.SubSystemType.FI), base.LCID));
            header.AddChild("FCOSTCENTERNAME", new LocaleValue(ResManager.LoadKDString("成本中心名称", "003215000008929", Kingdee.BOS.Resource.SubSystemType.FI), base.LCID));

            header.AddChild("FBOMNUMBERFIELD_FNUMBER", new LocaleValue(ResManager.LoadKDString("BOM版本", "003215000010497", Kingdee.BOS.Resource.SubSystemType.FI), base.LCID));
            header.AddChild("FBATCHFIELD_FNAME", new LocaleValue(ResManager.LoadKDString("批号", "003215000009061", Kingdee.BOS.Resource.SubSystemType.FI), base.LCID));
            header.AddChild("FMTONO", new LocaleValue(ResManager.LoadKDString("计划跟踪号", "003215000010899", Kingdee.BOS.Resource.SubSystemType.FI), base.LCID));

            header.AddChild("FAIDPROPERTYFIELD_FNAME", new LocaleValue(ResManager.LoadKDString("辅助属性", "003215000008992", Kingdee.BOS.Resource.SubSystemType.FI), base.LCID));
            header.AddChild("FSTOCKSTATUSFIELD_FNAME", new LocaleValue(ResManager.LoadKDString("库存状态", "003215000009064", Kingdee.BOS.Resource.SubSystemType.FI), base.LCID));

            header.AddChild("FBASICUNITFIELD_FNAME", new LocaleValue(ResManager.LoadKDString("基本单位", "003215000009073", Kingdee.BOS.Resource.SubSystemType.FI), base.LCID));
            header.AddChild("FQTYFIELD", new LocaleValue(ResManager.LoadKDString("数量", "003215000008956", Kingdee.BOS.Resource.SubSystemType.FI), base.LCID), SqlStorageType.Sqldecimal, true);

            ColumnField pcolumn = this.ColumnInfos.Where<ColumnField>(o => o.Key == "FEXPENSEITEMFIELD_FNUMBER").FirstOrDefault<ColumnField>();
            if (this.FilterCondition.IsShowDetailByExpense && !ObjectUtils.IsNullOrEmpty(pcolumn))
            {
                header.AddChild("FEXPENSEITEMFIELD_FNUMBER", new LocaleValue(ResManager.LoadKDString("费用项目编码", "003215000009082", Kingdee.BOS.Resource.SubSystemType.FI), base.LCID));
            }

            ColumnField cfiColumn = this.ColumnInfos.Where<ColumnField>(o => o.Key == "FEXPENSEITEMFIELD_FNAME").FirstOrDefault<ColumnField>();
            if (this.FilterCondition.IsShowDetailByExpense && !ObjectUtils.IsNullOrEmpty(cfiColumn))
            {
                header.AddChild("FEXPENSEITEMFIELD_FNAME", new LocaleValue(ResManager.LoadKDString("费用项目名称", "003215000009085", Kingdee.BOS.Resource.SubSystemType.FI), base.LCID));
            }

            header.AddChild("FPRICE", new LocaleValue(ResManager.LoadKDString("单价", "003215000009106", Kingdee.BOS.Resource.SubSystemType.FI), base.LCID), SqlStorageType.Sqldecimal, true);
            header.AddChild("FAMOUNTFIELD", new LocaleValue(ResManager.LoadKDString("金额", "003215000009088", Kingdee.BOS.Resource.SubSystemType.FI), base.LCID), SqlStorageType.Sqldecimal, true);

            header.AddChild("FSTOCKFIELD_FNAME", new LocaleValue(ResManager.LoadKDString("仓库", "003215000009067", Kingdee.BOS.Resource.SubSystemType.FI), base.LCID));
            header.AddChild("FSTOCKLOCFIELD_FNAME", new LocaleValue(ResManager.LoadKDString("仓位", "003215000009070", Kingdee.BOS.Resource.SubSystemType.FI), base.LCID));

            header.AddChild("FCARGOOWNERID_FNAME", new LocaleValue(ResManager.LoadKDString("货主", "003215000009043", Kingdee.BOS.Resource.SubSystemType.FI), base.LCID));

            header.AddChild("FPRODUCTIONTYPE", new LocaleValue(ResManager.LoadKDString("生产类型", "003215000008935", Kingdee.BOS.Resource.SubSystemType.FI), base.LCID));
            header.AddChild("FORDERNUMBER", new LocaleValue(ResManager.LoadKDString("工单编号", "003215000008938", Kingdee.BOS.Resource.SubSystemType.FI), base.LCID));
            header.AddChild("FORDERNUMBERSEQ", new LocaleValue(ResManager.LoadKDString("工单行号", "003215000008941", Kingdee.BOS.Resource.SubSystemType.FI), base.LCID));
            header.AddChild("FSTOREUNITNAME", new LocaleValue(ResManager.LoadKDString("库存单位", "003215000023187", Kingdee.BOS.Resource.SubSystemType.FI), base.LCID));
            header.AddChild("FSTOREUNITNUM", new LocaleValue(ResManager.LoadKDString("库存单位数量", "003215000023188", Kingdee.BOS.Resource.SubSystemType.FI), base.LCID), SqlStorageType.Sqldecimal, true);
            header.AddChild("FSTOREUNITPRICE", new LocaleValue(ResManager.LoadKDString("库存单位单价", "003215000023189", Kingdee.BOS.Resource.SubSystemType.FI), base.LCID), SqlStorageType.Sqldecimal, true);
            header.AddChild("FPRODUCEUNIT", new LocaleValue(ResManager.LoadKDString("生产单位", "003215000023184", Kingdee.BOS.Resource.SubSystemType.FI), base.LCID));
            header.AddChild("FPRODUCEUNITQTY", new LocaleValue(ResManager.LoadKDString("生产单位数量", "003215000023185", Kingdee.BOS.Resource.SubSystemType.FI), base.LCID), SqlStorageType.Sqldecimal, true);
            header.AddChild("FPRODUCEUNITPRICE", new LocaleValue(ResManager.LoadKDString("生产单位单价", "003215000023190", Kingdee.BOS.Resource.SubSystemType.FI), base.LCID), SqlStorageType.Sqldecimal, true);
            header.AddChild("FSUPPLIERFIELD_FNUMBER", new LocaleValue(ResManager.LoadKDString("供应商编码", "003215000023924", Kingdee.BOS.Resource.SubSystemType.FI)));
            header.AddChild("FSUPPLIERFIELD_FNAME", new LocaleValue(ResManager.LoadKDString("供应商名称", "003215000023925", Kingdee.BOS.Resource.SubSystemType.FI)));
            header.AddChild("FSourceBillTypeName", new LocaleValue(ResManager.LoadKDString("单据类型", "003215000009046", Kingdee.BOS.Resource.SubSystemType.FI), base.LCID));
            this.GenerateDecimalControlField();
            return header;
        }

        public override void GenerateDecimalControlField()
        {
            base.GenerateDecimalControlField();
            List<DecimalControlField> fieldList = base.ReportProperty.DecimalControlFieldList;
            base.ReportProperty.DecimalControlFieldList = fieldList;
        }

        public override ReportTitles GetReportTitles(IRptParams filter)
        {
            ReportTitles headerTitles = base.GetReportTitles(filter);
            if (!this.FilterCondition.IsValid())
            {
                return headerTitles;
            }
            headerTitles.AddTitle("FEndPeriod", string.Format(ResManager.LoadKDString("{0}年{1}期", "003215000008917", Kingdee.BOS.Resource.SubSystemType.FI),
                this._filterCondition.EndYear, this._filterCondition.EndPeriod));

            return headerTitles;
        }

        private void SetGroupByColumnVisiable(IRptParams filter, List<string> groupFieldList)
        {
            
            if (filter == null || filter.FilterParameter == null 
                || filter.FilterParameter.CustomFilter == null ||
                filter.FilterParameter.ColumnInfo == null ||
                filter.FilterParameter.ColumnInfo.Count == 0)
            {
                return;
            }
            List<ColumnField> lstColumnFields = filter.FilterParameter.ColumnInfo;
            ColumnField column = null;
            //插入分组列
            int colIndex = 0;
            //移除非分组列
            var columnLstsKey = lstColumnFields.Select(o => o.Key).ToList();
            foreach (string columnLstsKeyChild in columnLstsKey)
            {
                var selcol = lstColumnFields.Where(o => o.Key.Equals(columnLstsKeyChild)).FirstOrDefault();
                filter.FilterParameter.ColumnInfo.Remove(selcol);
            }
            foreach (string groupFieldItem in groupFieldList)
            {
                column = new ColumnField();
                column.Key = groupFieldItem;
                column.ColIndex = colIndex;
                filter.FilterParameter.ColumnInfo.Insert(colIndex, column);
                colIndex++;
            }

            //添加非分组列
            {
                lstColumnFields = filter.FilterParameter.ColumnInfo;
                foreach (string columnLstsKeyChild in columnLstsKey) 
                {
                    {
                        var selcol = lstColumnFields.Where(o => o.Key.Equals(columnLstsKeyChild, StringComparison.OrdinalIgnoreCase))
                                                    .FirstOrDefault();
                        if (selcol == null)
                        {
                            column = new ColumnField();
                            column.Key = columnLstsKeyChild;
                            column.ColIndex = colIndex;
                            filter.FilterParameter.ColumnInfo.Insert(colIndex, column); 
                            colIndex++;
                        }
                    }
                }
            }
        }

        public override void ConvertCustomFilterToCondition(IRptParams filter, AbstractFilterCondition condition)
        {
            if (filter == null || filter.FilterParameter == null 
                || filter.FilterParameter.CustomFilter == null)
            {
                return;
            }

            StockInCostDetailRptCondition inCondition = this._filterCondition;
            //先清空，避免子方法将前面的值覆盖
            this.FilterRows = new List<FilterRow>();
            this.FilterString = string.Empty;
            this.ColumnInfos = new List<ColumnField>();

            List<string> groupFieldList = filter.FilterParameter.GroupbyString.Split(',').ToList();
            if (groupFieldList.Count > 0 && groupFieldList[0] != "")
            {
                SetGroupByColumnVisiable(filter, groupFieldList);
            }
            
            base.ConvertCustomFilterToCondition(filter, inCondition);

            DynamicObject dy = filter.FilterParameter.CustomFilter;

            inCondition.EndYear = dy.GetValue<int>("FEndYear");
            inCondition.EndPeriod = dy.GetValue<int>("FEndPeriod");

            inCondition.StartBillNo = string.Empty;
            inCondition.EndBillNo = string.Empty;
            //生产工单
            inCondition.StartBillNo = dy.GetValue<string>("STARTPROORDERID");
            inCondition.EndBillNo = dy.GetValue<string>("ENDPROORDERID");

            var period = CommonFunction.GetPeriodDateNext(base.Context, inCondition.AcntPolicyId, inCondition.EndYear, inCondition.EndPeriod);

            if (period != null)
            {
                inCondition.EndDate = Convert.ToDateTime(period.Get("endDate"));
                FilterCondition.EndDate = inCondition.EndDate;
            }

            inCondition.StartBillNumber = dy.GetValue<string>("STARTBILLNO");
            inCondition.EndBillNumber = dy.GetValue<string>("ENDBILLNO");

            this.billType = new List<string>();
            //生产类型
            string billTypeStr = dy.GetValue<string>("PROORDERTYPE");
            foreach (var billFormId in billTypeStr.Split(',').ToList())
            {
                switch (billFormId)
                {
                    case "PO":
                        this.billType.Add(CBInternationalConst.Producted_Comm);
                        break;

                    case "OUTSRC":
                        this.billType.Add(CBInternationalConst.Producted_WW);
                        break;

                    case "SPO":
                        this.billType.Add(CBInternationalConst.Producted_Sim);
                        break;

                    case "REM":
                        this.billType.Add(CBInternationalConst.Producted_Rem);
                        break;
                }

            }
            inCondition.CongfigFilter = CBAppCommFunction.GetStockInConfigFilter(base.Context, string.Empty, false);
            this.FilterRows = filter.FilterParameter.FilterRows;
            this.FilterString = filter.FilterParameter.FilterString;
            this.ColumnInfos = filter.FilterParameter.ColumnInfo;
            IsShowFBillType = filter.FilterParameter.ColumnInfo.Where(it => it.Key == "FSourceBillTypeName").ToList().Count > 0;
            this.FilterCondition = inCondition;
        }

        public override Dictionary<string, string> CreateSpecialFields()
        {
            var specialFields = base.CreateSpecialFields();
            specialFields.Add("FPRODUCTTYPE", string.Format(" FPRODUCTTYPE nvarchar(80) null default N'{0}',", CBInternationalConst.MainProduct));

            return specialFields;
        }

        public override Dictionary<string, KeyAlaises> GetDataFieldByCfg()
        {
            var dataFields = base.GetDataFieldByCfg();
            //计划跟踪号
            string fbomid = "FMTONO";
            KeyAlaises alaises = new KeyAlaises();
            alaises = new KeyAlaises();
            alaises.Add(new KeyAlais(fbomid, fbomid, string.Format(" {0} {1}", fbomid, "nvarchar(255) null")));
            dataFields.AddWithoutExists(fbomid, alaises);

            //生产单位
            string fsrcid = "FProduceUnit";
            alaises = new KeyAlaises();
            alaises.Add(new KeyAlais(fsrcid, fsrcid, string.Format(" {0} {1}", fsrcid, "nvarchar(255) null")));
            dataFields.AddWithoutExists(fsrcid, alaises);

            //生产单位数量
            string fproducequnit = "FProduceUnitQty";
            alaises = new KeyAlaises();
            alaises.Add(new KeyAlais(fproducequnit, fproducequnit, string.Format(" {0} {1}", fproducequnit, "decimal(28,10) null")));
            dataFields.AddWithoutExists(fproducequnit, alaises);
            return dataFields;
        }

        public override void InsertTotalByExpenseItem(string strTempTable)
        {
            base.InsertTotalByExpenseItem(strTempTable);
        }


        /// <summary>
        /// 获取更新临时表语句:
        /// 因型态转换可能影响了单据体的字段值，需要根据转换前的源单，查找并更新相关的字段
        /// </summary>
        /// <param name="strTempTable"></param>
        /// <returns></returns>
        public override List<string> GetUpdateTempTableInfos(string strTempTable)
        {
            var lstSQL = new List<string>();
            lstSQL.AddRange(base.GetUpdateTempTableInfos(strTempTable));
            lstSQL.AddRange(this.UpdateSrcBillInfoForInstock(strTempTable));
            lstSQL.AddRange(this.UpdateSrcBillInfoForMRB(strTempTable));
            lstSQL.AddRange(this.UpdatePrdProductType(strTempTable, "PRD_RetStock"));
            lstSQL.AddRange(this.UpdatePrdProductType(strTempTable, "PRD_INSTOCK"));
            lstSQL.AddRange(this.UpdateProductType(strTempTable));
            lstSQL.AddRange(this.UpdateSupplierInfo(strTempTable));
            if (IsShowFBillType)
            {
                lstSQL.AddRange(this.UpdateFBillTypeName(strTempTable));
            }           
            return lstSQL;
        }
        public override void InsertSummationData(string tableName)
        {
        }
        #endregion

        #region 需要本地类实现的方法

        public override List<string> UpdateProductionTypeByFormId(string strTempTable)
        {
            string updatePrPstr = " update {0} set FPRODUCTIONTYPE = N'{1}' where FBillFromId='{2}'";
            string updatePrPFr = string.Format("{0} and fcostcenterid=0 ", updatePrPstr);

            List<string> updateList = new List<string>();
            //生产订单, 生产入库
            updateList.Add(string.Format(updatePrPstr, strTempTable, CBInternationalConst.Producted_Comm, "PRD_INSTOCK"));
            //生产订单, 生产退库
            updateList.Add(string.Format(updatePrPstr, strTempTable, CBInternationalConst.Producted_Comm, "PRD_RetStock"));
            //委外订单, 生产入库
            updateList.Add(string.Format(updatePrPFr, strTempTable, CBInternationalConst.Producted_WW, "PRD_INSTOCK"));
            //委外订单, 生产退库
            updateList.Add(string.Format(updatePrPFr, strTempTable, CBInternationalConst.Producted_WW, "PRD_RetStock"));
            //简单生产订单, 简单生产入库
            updateList.Add(string.Format(updatePrPstr, strTempTable, CBInternationalConst.Producted_Sim, "SP_InStock"));
            //简单生产订单, 简单生产出库
            updateList.Add(string.Format(updatePrPstr, strTempTable, CBInternationalConst.Producted_Sim, "SP_OUTSTOCK"));
            //委外订单, 直接入库
            updateList.Add(string.Format(updatePrPstr, strTempTable, CBInternationalConst.Producted_WW, "STK_InStock"));
            //委外订单, 直接退料
            updateList.Add(string.Format(updatePrPstr, strTempTable, CBInternationalConst.Producted_WW, "PUR_MRB"));
            //生产订单, 生产补料
            updateList.Add(string.Format(updatePrPstr, strTempTable, CBInternationalConst.Producted_Comm, "PRD_FeedMtrl"));
            //生产订单, 生产领料
            updateList.Add(string.Format(updatePrPstr, strTempTable, CBInternationalConst.Producted_Comm, "PRD_PickMtrl"));
            //生产订单, 生产退料
            updateList.Add(string.Format(updatePrPstr, strTempTable, CBInternationalConst.Producted_Comm, "PRD_ReturnMtrl"));
            //委外订单, 补料
            updateList.Add(string.Format(updatePrPFr, strTempTable, CBInternationalConst.Producted_WW, "PRD_FeedMtrl"));
            //委外订单, 领料
            updateList.Add(string.Format(updatePrPFr, strTempTable, CBInternationalConst.Producted_WW, "PRD_PickMtrl"));
            //委外订单, 退料
            updateList.Add(string.Format(updatePrPFr, strTempTable, CBInternationalConst.Producted_WW, "PRD_ReturnMtrl"));
            //简单生产订单, 简单生产领料
            updateList.Add(string.Format(updatePrPstr, strTempTable, CBInternationalConst.Producted_Sim, "SP_PickMtrl"));
            //简单生产订单, 简单生产退料
            updateList.Add(string.Format(updatePrPstr, strTempTable, CBInternationalConst.Producted_Sim, "SP_ReturnMtrl"));
            //委外订单, 委外补料
            updateList.Add(string.Format(updatePrPstr, strTempTable, CBInternationalConst.Producted_WW, "SUB_FEEDMTRL"));
            //委外订单, 委外领料
            updateList.Add(string.Format(updatePrPstr, strTempTable, CBInternationalConst.Producted_WW, "SUB_PickMtrl"));
            //委外订单, 委外退料
            updateList.Add(string.Format(updatePrPstr, strTempTable, CBInternationalConst.Producted_WW, "SUB_RETURNMTRL"));
            //返工订单, 返工入库
            updateList.Add(string.Format(updatePrPstr, strTempTable, CBInternationalConst.Producted_Rem, "REM_INSTOCK"));
            //返工订单, 返工出库
            updateList.Add(string.Format(updatePrPstr, strTempTable, CBInternationalConst.Producted_Rem, "REM_OUTSTOCK"));
            //返工订单, 返工领料
            updateList.Add(string.Format(updatePrPstr, strTempTable, CBInternationalConst.Producted_Rem, "REM_PickMtrl"));
            //返工订单, 返工退料
            updateList.Add(string.Format(updatePrPstr, strTempTable, CBInternationalConst.Producted_Rem, "REM_ReturnMtrl"));
            //返工订单, 返工调拨
            updateList.Add(string.Format(updatePrPstr, strTempTable, CBInternationalConst.Producted_Rem, "REM_TransferDirect"));
            return updateList;
        }

        public override string GetTransWhereSql()
        {
            string sqlWhere = GetTransWhereSqlForStockIn();
            if (this.billType != null && this.billType.Count > 0)
            {
                sqlWhere += string.Format(" AND tmp.FPRODUCTIONTYPE IN (N'{0}')", string.Join("',N'", this.billType));
            }
            return sqlWhere;
        }

        /// <summary>
        /// 将主临时表的数据转入最终报表临时表
        /// </summary>
        /// <param name="strTempTable"></param>
        /// <param name="tableName"></param>
        public override void TransferDataToRptTable(string strTempTable, string tableName, Dictionary<string, KeyAlaises> dataFields)
        {
            this.UpdateProductUnitAndUnitQty(strTempTable);
            var lstField = dataFields.Select(o => o.Value).ToList();
            List<string> dataFieldList = new List<string>();
            foreach (var item in lstField)
            {
                dataFieldList.AddRange(item.Select(o => string.Format("tmp.{0}", o.Alais)));
            }

            var specialFields = this.CreateSpecialFields();

            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendFormat("SELECT {0},", string.Join(",", dataFieldList));
            sbSql.AppendFormat(" {0},", string.Join(",", specialFields.Select(o => string.Format("tmp.{0}", o.Key))));
            sbSql.AppendLine(" cost.FNUMBER AS FCOSTCENTERNUMBER, cost_L.FNAME AS FCOSTCENTERNAME,");
            sbSql.AppendFormat(" curr.FAMOUNTDIGITS,{0}, unit.FPRECISION FQTYDIGITS,", PriceDigits > 0 ? string.Format(" {0} as FPRICEDIGITS", PriceDigits) : "curr.FPRICEDIGITS");
            sbSql.AppendFormat(" mat.FMaterialGroup as FMATERIALGROUP,matgroupl.FNAME as FMATERIALGROUPNAME, mcatl.FNAME as FCATEGORY, ");
            sbSql.AppendFormat(" unitl.FNAME as FSTOREUNITNAME,case matStock.FSTOREURNUM when 0 then 0 else convert(decimal(28,10),(tmp.FQTYFIELD*matStock.FSTOREURNOM)/matStock.FSTOREURNUM) end as FSTOREUNITNUM,");
            sbSql.AppendFormat(" case tmp.FQTYFIELD*matStock.FSTOREURNOM when 0 then 0 else Round(convert(decimal(28,10),(tmp.FAMOUNTFIELD*matStock.FSTOREURNUM))/convert(decimal(28,10),(tmp.FQTYFIELD*matStock.FSTOREURNOM)),{0}) end as FSTOREUNITPRICE,", this.UserPriceDigit);
            sbSql.AppendFormat(" {0},", string.Format(KSQL_SEQ, this.GetKSqlSeqOrderFields()));
            sbSql.AppendFormat(" case tmp.FPRODUCEUNITQTY when 0 then 0 else Round(CONVERT(DECIMAL(28, 10), FAMOUNTFIELD/tmp.FPRODUCEUNITQTY),{0}) end AS FPRODUCEUNITPRICE", this.UserPriceDigit);


            sbSql.AppendFormat(" INTO {0}", tableName);
            if (!FilterRows.IsEmpty())
            {
                sbSql.AppendFormat(" FROM ({0}) tmp", this.BuildConditionTabFilter(FilterRows, strTempTable, FilterString));
            }
            else
            {
                sbSql.AppendFormat(" FROM {0} tmp", strTempTable);
            }


            sbSql.AppendFormat(" LEFT JOIN {0} cost ON cost.FCOSTCENTERID=tmp.FCOSTCENTERID ", "T_CB_COSTCENTER");
            sbSql.AppendFormat(" LEFT JOIN {0} cost_L ON cost_L.FCOSTCENTERID=cost.FCOSTCENTERID ", "T_CB_COSTCENTER_L");
            sbSql.AppendFormat(" AND cost_L.FLOCALEID={0} ", LCID);
            sbSql.AppendFormat(" LEFT JOIN {0} curr ON curr.FCURRENCYID={1} ", "T_BD_CURRENCY", this.FilterCondition.CurrencyId);
            sbSql.AppendFormat(" LEFT JOIN {0} unit ON tmp.{1}=unit.FUNITID", "T_BD_UNIT", "FBASICUNITFIELD");
            sbSql.AppendFormat(" inner join {0} mat on tmp.FMATERIALFIELD=mat.FMATERIALID ", "t_bd_Material");
            sbSql.AppendFormat(" inner join T_BD_MaterialStock matStock on matStock.FMATERIALID=mat.FMATERIALID");
            sbSql.AppendFormat(" left join T_BD_UNIT_L unitl on unitl.FUNITID = matStock.fstoreunitid and unitl.FLOCALEID={0}", this.Context.UserLocale.LCID);
            sbSql.AppendFormat(" left join T_BD_MATERIALGROUP_L matgroupl on matgroupl.FID=mat.FMaterialGroup and matgroupl.FLOCALEID={0}", this.Context.UserLocale.LCID);
            sbSql.Append(CommonFunction.GetMatertypeSqlByAcctgOrgId(this.Context, FilterCondition.AcntOrgId, "mat", "matb", null));
            sbSql.AppendFormat(" left join T_BD_MATERIALCATEGORY_L mcatl on mcatl.FCATEGORYID = matb.FCATEGORYID and mcatl.FLOCALEID={0}", this.Context.UserLocale.LCID);
            sbSql.AppendFormat(" {0}", GetTransWhereSql());


            FINDBUtils.ExecuteWithTime(this.Context, sbSql.ToString());

            if (this.FilterCondition.IsShowDetailByExpense)
            {
                this.DeleteIfCheckExpense(tableName);
            }
        }
        #endregion

        #region 本地类方法

        /// <summary>
        /// 过滤条件处理
        /// </summary>
        /// <param name="filterRows">过滤列字段</param>
        /// <param name="strTempTable">临时表</param>
        /// <param name="filterString">过滤条件字符串</param>
        private string BuildConditionTabFilter(List<FilterRow> filterRows, string strTempTable, string filterString)
        {
            var columnLsts = filterRows.Select(i => i.FilterField.FieldName).Distinct()
                                        .ToDictionary(k => k, v => v);
            if(columnLsts == null || columnLsts.Count == 0)
            {
                return string.Empty;
            }
            var sbSubColumns = new StringBuilder();
            var sbSubTableJoin = new StringBuilder();

            sbSubColumns.AppendFormat(" select T0.* ");
            if (columnLsts.ContainsKey("FCOSTCENTERNUMBER"))
            {
                sbSubColumns.AppendFormat(" ,cc.FNUMBER as FCOSTCENTERNUMBER");
                sbSubTableJoin.AppendFormat(" left join {0} cc on cc.FCOSTCENTERID=T0.FCOSTCENTERID", "T_CB_COSTCENTER");
            }

            if (columnLsts.ContainsKey("FCOSTCENTERNAME"))
            {
                sbSubColumns.AppendFormat(" ,ccL.FNAME as FCOSTCENTERNAME");
                sbSubTableJoin.AppendFormat(" left join {0} ccL on ccL.FCOSTCENTERID=T0.FCOSTCENTERID and ccL.FLOCALEID={1}", "T_CB_COSTCENTER_L", this.Context.UserLocale.LCID);
            }

            //物料的物料分组
            if (columnLsts.ContainsKey("FMATERIALGROUP"))
            {
                sbSubColumns.AppendFormat(" ,matGL.FNAME as FMATERIALGROUP");
                sbSubTableJoin.AppendFormat(" left join {0} mat on mat.FMATERIALID=T0.FMATERIALFIELD", "t_bd_Material");
                sbSubTableJoin.AppendFormat(" left join {0} matGL on matGL.FID=mat.FMATERIALGROUP and matGL.FLOCALEID={1}", "T_BD_MATERIALGROUP_L", this.Context.UserLocale.LCID);
            }

            //物料的存货类型
            if (columnLsts.ContainsKey("FCATEGORY"))
            {
                sbSubColumns.AppendFormat(" ,matcateL.FNAME as FCATEGORY");
                sbSubTableJoin.AppendFormat(" left join {0} matbase on matbase.FMATERIALID=T0.FMATERIALFIELD", "T_BD_MATERIALBASE");
                sbSubTableJoin.AppendFormat(" left join {0} matcateL on matcateL.FCATEGORYID = matbase.FCATEGORYID and matcateL.FLOCALEID={1}",
                    "T_BD_MATERIALCATEGORY_L", this.Context.UserLocale.LCID);
            }

            if (columnLsts.Any(i => i.Key.StartsWith("$$FAIDPROPERTYFIELD")))
            {
                Tuple<bool, string> auxCacheTable = AppServiceContext.GetService<IAuxPropCacheService>().GetAuxPropCacheTable(this.Context);
                //临时拆分表不存在且不存在辅助属性缓存
                if (string.IsNullOrWhiteSpace(assiPropSpliteTable) && !auxCacheTable.Item1)
                {
                    string selectDistinctSql = string.Format("select distinct FAIDPROPERTYFIELD from {0}", strTempTable);
                    DynamicObjectCollection distinctObjs = DBUtils.ExecuteDynamicObject(this.Context, selectDistinctSql);
                    //辅助属性项ID集合
                    List<long> assitIds = new List<long>();
                    if (!distinctObjs.IsEmpty())
                    {
                        assitIds = distinctObjs.Select(i => Convert.ToInt64(i["FAIDPROPERTYFIELD"])).ToList();
                    }
                    //拆分辅助属性子表,并生成临时拆分表
                    Dictionary<long, DynamicObject> assitInfoList = new Dictionary<long, DynamicObject>();
                    IBDFlexService bdFlexService = IxbeNo.BD.Contracts.ServiceFactory.GetService<IBDFlexService>(Context);
                    assiPropSpliteTable = bdFlexService.CreateAuxPropData(Context, assitInfoList, assitIds, "FASSIPROPID", 1);
                }

                if (!string.IsNullOrWhiteSpace(assiPropSpliteTable) || auxCacheTable.Item1)
                {
                    //单据头
                    List<string> assitFeilds = columnLsts.Where(i => i.Key.StartsWith("$$FAIDPROPERTYFIELD"))
                                                        .Select(k => k.Key.Replace("$$FAIDPROPERTYFIELD", "FASSIPROPID"))
                                                        .Distinct().ToList();
                    StringBuilder sbAssitFeild = new StringBuilder();
                    foreach (string assit in assitFeilds)
                    {
                        sbAssitFeild.AppendFormat(",isnull(ASSITS.{0},N' ') {0} ", assit);
                    }

                    sbSubColumns.Append(sbAssitFeild.ToString());
                    sbSubTableJoin.AppendFormat("  LEFT JOIN {0} ASSITS ON ASSITS.FASSIPROPID = T0.FAIDPROPERTYFIELD ", auxCacheTable.Item1 ? auxCacheTable.Item2 : assiPropSpliteTable);
                    filterString = filterString.Replace("$$FAIDPROPERTYFIELD", "FASSIPROPID");
                }
            }

            //供应商编码
            if (columnLsts.ContainsKey("FSUPPLIERFIELD_FNUMBER"))
            {
                sbSubTableJoin.AppendFormat(" left join {0} sup on sup.FSUPPLIERID=T0.FSUPPLIERFIELD", "T_BD_SUPPLIER");
            }

            //供应商名称
            if (columnLsts.ContainsKey("FSUPPLIERFIELD_FNAME"))
            {
                sbSubTableJoin.AppendFormat(" left join {0} supl on supl.FSUPPLIERID=T0.FSUPPLIERFIELD and supl.FLOCALEID={1}", "T_BD_SUPPLIER_L", this.Context.UserLocale.LCID);
            }

            sbSubColumns.AppendFormat(" from {0} T0", strTempTable);

            string tabFilter = string.Format(" select * from ( {0} ) tabfilter where {1}", sbSubColumns.ToString() + sbSubTableJoin.ToString(), filterString);
            return tabFilter;
        }

        /// <summary>
        /// 如果勾选显示费用项目,将除了含有费用项目行数据的其他行的值清空
        /// </summary>
        /// <param name="tableName"></param>
        private void DeleteIfCheckExpense(string tableName)
        {
            string hjTitle = ResManager.LoadKDString("小计", "003215000009707", Kingdee.BOS.Resource.SubSystemType.FI);
            string updateSql = string.Format(" update {0} set FSTOREUNITPRICE=0,FSTOREUNITNAME=N' ' where FEXPENSEITEMFIELD_FNAME<>'{1}' ", tableName, hjTitle);
            DBUtils.Execute(this.Context, updateSql);
        }

        private void UpdateProductUnitAndUnitQty(string strTempTable)
        {
            string fProductUnitAndUnitQty = AppServiceContext.DBService.CreateTemporaryTableName(this.Context);
            var strSql = new StringBuilder();

            strSql.AppendFormat(" SELECT tmp.FBillFromId,tmp.FEntryIdKey,tmp.FBILLNOKEY,unitlprd.FNAME AS FPRODUCEUNIT,tmp.FBILLSEQKEY,", strTempTable);
            strSql.AppendFormat(" ROW_NUMBER() OVER(ORDER BY tmp.FBillFromId,tmp.FEntryIdKey,tmp.FBILLNOKEY,tmp.FBILLSEQKEY) AS FPRIMARYKEY,");
            strSql.AppendFormat(" mat.FMaterialId,unitprd.FUNITID AS FSrcUnitFieldName,tmp.FBASICUNITFIELD AS FDstUntiFieldName,tmp.FQTYFIELD,unitprd.FPRECISION ");
            strSql.AppendFormat(" INTO {0}", fProductUnitAndUnitQty);
            strSql.AppendFormat(" FROM {0} tmp", strTempTable);
            strSql.AppendFormat(" INNER JOIN T_BD_MATERIAL mat ON mat.FMATERIALID=tmp.FMATERIALFIELD");
            strSql.AppendFormat(" INNER JOIN T_BD_MATERIALPRODUCE matprd ON tmp.FMATERIALFIELD = matprd.FMATERIALID");
            strSql.AppendFormat(" INNER JOIN T_BD_UNIT unitprd ON matprd.FPRODUCEUNITID = unitprd.FUNITID");
            strSql.AppendFormat(" LEFT JOIN T_BD_UNIT_L unitlprd ON unitprd.FUNITID = unitlprd.FUNITID AND unitlprd.FLOCALEID = {0}", LCID);
            strSql.AppendFormat(" WHERE tmp.FQTYFIELD <> 0");
            DBUtils.Execute(this.Context, strSql.ToString());

            CBCommonService cbCommonService = new CBCommonService();
            cbCommonService.UpdateQtyByUnit(this.Context, fProductUnitAndUnitQty, "FPRIMARYKEY", "FMaterialId", "FSrcUnitFieldName", "FDstUntiFieldName", "FQTYFIELD", "FPRECISION", false);
            
            strSql.Clear();
            strSql.AppendFormat(" merge into {0} T0 using(", strTempTable);
            strSql.AppendFormat(" SELECT tmp.FBillFromId,tmp.FEntryIdKey,tmp.FBILLNOKEY,tmp.FPRODUCEUNIT,tmp.FBILLSEQKEY,");
            strSql.AppendFormat(" tmp.FQTYFIELD AS FPRODUCEUNITQTY");
            strSql.AppendFormat(" FROM {0} tmp", fProductUnitAndUnitQty);
            strSql.AppendFormat(" ) T on (T0.FENTRYIDKEY = T.FENTRYIDKEY AND T0.FBILLNOKEY=T.FBILLNOKEY AND T0.FBillFromId=T.FBillFromId AND T.FBILLSEQKEY=T0.FBILLSEQKEY)");
            strSql.AppendFormat(" when matched then update set T0.FPRODUCEUNIT = T.FPRODUCEUNIT,T0.FPRODUCEUNITQTY=T.FPRODUCEUNITQTY");
            strSql.AppendFormat(" WHERE T0.FQTYFIELD<>0");
            DBUtils.Execute(this.Context, strSql.ToString());

            AppServiceContext.DBService.DeleteTemporaryTableName(this.Context, new[] { fProductUnitAndUnitQty });
        }
        #endregion
    }
}
