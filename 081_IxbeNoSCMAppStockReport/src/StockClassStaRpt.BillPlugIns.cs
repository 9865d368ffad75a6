/*
 * Builds the stock report's setup data and picks one data-fetching plug-in per bill form.
 * SetClassBillData fills classBillDatas with suffixed keys that each map to a form id and a flag.
 * RegisterRptBill fills rptBills by form id: InitDefaultPlugIn first builds the built-in type
 * table, then GetReportPlugInSets reads registration rows, and GetBillPlugIn turns each row into
 * the built-in plug-in, an externally named class, or nothing. Other helpers set quantity
 * precision columns, display-substitute columns, clear the interval lists and read the filter
 * parameters into fields the rest of the class uses.
 */
namespace IxbeNo.SCM.App.Stock.Report
{
    using Kingdee.BOS;
    using Kingdee.BOS.App.Data;
    using Kingdee.BOS.Contracts.Report;
    using Kingdee.BOS.Core.Report;
    using Kingdee.BOS.Orm.DataEntity;
    using Kingdee.BOS.Util;
    using IxbeNo.SCM.App.Stock.Report.ClassStockDetail;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Text;

    public partial class StockClassStaRpt : SysReportBaseService
    {
        /// <summary>
        /// 选择出入库单据类型（此处主要是需要过滤选择完之后单据类型的再次过滤）
        /// </summary>
        private void SetClassBillData()
        {
            // The map is cleared first, so a repeated call starts empty instead of adding the same
            // keys on top of earlier ones.
            this.classBillDatas.Clear();
            // Each key is the form id plus a suffix, and each value pairs the form id with a flag.
            // The suffix keeps keys unique where one form id is listed twice, such as
            // STK_TransferDirect under _dbrk with true and under _dbck with false. Entries before
            // SAL_OUTSTOCK carry true and the rest carry false.
            this.classBillDatas.Add("STK_InvBal", new KeyValuePair<string, bool>("STK_InvBal", true));
            this.classBillDatas.Add("STK_INSTOCK_cgrk", new KeyValuePair<string, bool>("STK_INSTOCK", true));
            this.classBillDatas.Add("PUR_MRB_cgrk", new KeyValuePair<string, bool>("PUR_MRB", true));
            this.classBillDatas.Add("PRD_INSTOCK_scrk", new KeyValuePair<string, bool>("PRD_INSTOCK", true));
            this.classBillDatas.Add("PRD_RETSTOCK_scrk", new KeyValuePair<string, bool>("PRD_RETSTOCK", true));
            this.classBillDatas.Add("REM_INSTOCK_scrk", new KeyValuePair<string, bool>("REM_INSTOCK", true));
            this.classBillDatas.Add("REM_OUTSTOCK_scrk", new KeyValuePair<string, bool>("REM_OUTSTOCK", true));
            this.classBillDatas.Add("SP_InStock_scrk", new KeyValuePair<string, bool>("SP_InStock", true));
            this.classBillDatas.Add("SP_OutStock_scrk", new KeyValuePair<string, bool>("SP_OutStock", true));
            this.classBillDatas.Add("SUB_INStock_wwrk", new KeyValuePair<string, bool>("SUB_INStock", true));
            this.classBillDatas.Add("SUB_MRB_wwrk", new KeyValuePair<string, bool>("SUB_MRB", true));
            this.classBillDatas.Add("STK_TransferDirect_dbrk", new KeyValuePair<string, bool>("STK_TransferDirect", true));
            this.classBillDatas.Add("STK_TRANSFEROUT_dbrk", new KeyValuePair<string, bool>("STK_TRANSFEROUT", true));
            this.classBillDatas.Add("STK_TRANSFERIN_dbrk", new KeyValuePair<string, bool>("STK_TRANSFERIN", true));
            this.classBillDatas.Add("REM_TransferDirect_dbrk", new KeyValuePair<string, bool>("REM_TransferDirect", true));
            this.classBillDatas.Add("STK_StockCountGain_pyrk", new KeyValuePair<string, bool>("STK_StockCountGain", true));
            this.classBillDatas.Add("STK_MISCELLANEOUS_qtrk", new KeyValuePair<string, bool>("STK_MISCELLANEOUS", true));
            // Here the form id in the value (STK_TRANSFEROUTWAY) differs from the key's prefix, as
            // it does for STK_TRANSFERIN_ztck, so code needing the form id must read the pair's
            // Key rather than strip the suffix.
            this.classBillDatas.Add("STK_TRANSFEROUT_ztrk", new KeyValuePair<string, bool>("STK_TRANSFEROUTWAY", true));
            this.classBillDatas.Add("STK_OEMInStock_qyrk", new KeyValuePair<string, bool>("STK_OEMInStock", true));
            this.classBillDatas.Add("STK_OEMInStockRETURN_qyrk", new KeyValuePair<string, bool>("STK_OEMInStockRETURN", true));
            this.classBillDatas.Add("STK_AssembledApp_qyrk", new KeyValuePair<string, bool>("STK_AssembledApp", true));
            this.classBillDatas.Add("STK_StockConvert_qyrk", new KeyValuePair<string, bool>("STK_StockConvert", true));
            this.classBillDatas.Add("STK_StatusConvert_qyrk", new KeyValuePair<string, bool>("STK_StatusConvert", true));
            this.classBillDatas.Add("STK_LOTADJUST_qyrk", new KeyValuePair<string, bool>("STK_LOTADJUST", true));
            this.classBillDatas.Add("SAL_OUTSTOCK_xsck", new KeyValuePair<string, bool>("SAL_OUTSTOCK", false));
            this.classBillDatas.Add("SAL_RETURNSTOCK_xsck", new KeyValuePair<string, bool>("SAL_RETURNSTOCK", false));
            this.classBillDatas.Add("PRD_PickMtrl_lnck", new KeyValuePair<string, bool>("PRD_PickMtrl", false));
            this.classBillDatas.Add("PRD_ReturnMtrl_lnck", new KeyValuePair<string, bool>("PRD_ReturnMtrl", false));
            this.classBillDatas.Add("PRD_FeedMtrl_lnck", new KeyValuePair<string, bool>("PRD_FeedMtrl", false));
            this.classBillDatas.Add("REM_PickMtrl_lnck", new KeyValuePair<string, bool>("REM_PickMtrl", false));
            this.classBillDatas.Add("REM_ReturnMtrl_lnck", new KeyValuePair<string, bool>("REM_ReturnMtrl", false));
            this.classBillDatas.Add("SP_ReturnMtrl_lnck", new KeyValuePair<string, bool>("SP_ReturnMtrl", false));
            this.classBillDatas.Add("SP_PickMtrl_lnck", new KeyValuePair<string, bool>("SP_PickMtrl", false));
            this.classBillDatas.Add("SUB_PickMtrl_wwck", new KeyValuePair<string, bool>("SUB_PickMtrl", false));
            this.classBillDatas.Add("SUB_RETURNMTRL_wwck", new KeyValuePair<string, bool>("SUB_RETURNMTRL", false));
            this.classBillDatas.Add("SUB_FEEDMTRL_wwck", new KeyValuePair<string, bool>("SUB_FEEDMTRL", false));
            this.classBillDatas.Add("SUB_EXCONSUME_wwck", new KeyValuePair<string, bool>("SUB_EXCONSUME", false));
            this.classBillDatas.Add("STK_TransferDirect_dbck", new KeyValuePair<string, bool>("STK_TransferDirect", false));
            this.classBillDatas.Add("STK_TRANSFEROUT_dbck", new KeyValuePair<string, bool>("STK_TRANSFEROUT", false));
            this.classBillDatas.Add("STK_TRANSFERIN_dbck", new KeyValuePair<string, bool>("STK_TRANSFERIN", false));
            this.classBillDatas.Add("REM_TransferDirect_dbck", new KeyValuePair<string, bool>("REM_TransferDirect", false));
            this.classBillDatas.Add("STK_StockCountLoss_pkck", new KeyValuePair<string, bool>("STK_StockCountLoss", false));
            this.classBillDatas.Add("STK_MisDelivery_qtck", new KeyValuePair<string, bool>("STK_MisDelivery", false));
            this.classBillDatas.Add("STK_TRANSFERIN_ztck", new KeyValuePair<string, bool>("STK_TRANSFERINWAY", false));
            this.classBillDatas.Add("STK_AssembledApp_qyck", new KeyValuePair<string, bool>("STK_AssembledApp", false));
            this.classBillDatas.Add("STK_StockConvert_qyck", new KeyValuePair<string, bool>("STK_StockConvert", false));
            this.classBillDatas.Add("STK_StatusConvert_qyck", new KeyValuePair<string, bool>("STK_StatusConvert", false));
            this.classBillDatas.Add("STK_LOTADJUST_qyck", new KeyValuePair<string, bool>("STK_LOTADJUST", false));
        }
        /// <summary>
        /// 设置数量字段的精度控制字段
        /// </summary>
        private void SetDecimalControlField()
        {
            // A new list replaces any earlier one. In each entry the quantity column named in
            // ByDecimalControlFieldName is shown with the precision found in the other column, so
            // FBaseQty follows FBASEUNITPRE and FQTY follows FSTOCKUNITPRE.
            this.ReportProperty.DecimalControlFieldList = new List<DecimalControlField>();
            this.ReportProperty.DecimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FBaseQty", DecimalControlFieldName = "FBASEUNITPRE" });
            this.ReportProperty.DecimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FQTY", DecimalControlFieldName = "FSTOCKUNITPRE" });
            this.ReportProperty.DecimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FSecQty", DecimalControlFieldName = "FSECUNITPRE" });
        }
        /// <summary>
        /// 缺省展现列替换
        /// </summary>
        private void SetDspInsteadColumns()
        {
            // Each pair maps a column id to the column shown in its place, so FMATERIALID is
            // displayed through FMaterialNumber and FSTOCKID through FStockNumber.
            base.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FMATERIALID", "FMaterialNumber");
            base.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FSTOCKID", "FStockNumber");
            base.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FSTOCKSTATUSID", "FSTOCKSTATUSNAME");
            base.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FCATEGORYID", "FMaterialTypeName");
            base.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FAUXPROPID", "FAUXPROP");
            base.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FSTOCKLOCID", "FSTOCKLOC");
            base.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FBOMID", "FBOMNumber");
            base.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FOWNERTYPEID", "FOWNERTYPENAME");
            base.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FOWNERID", "FOWNERNAME");
            base.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FKEEPERID", "FKEEPERNAME");
            base.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FKeeperTypeId", "FKeeperTypeName");
            base.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FSTOCKORGID", "FSTOCKORGName");
            base.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FUnitID", "FUnitName");
            base.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FBASEUNITID", "FBaseUnitName");
            base.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FSECUNITID", "FSecUnitName");
            base.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FMATERIALGROUP", "FMATERIALGROUPName");
        }
        /// <summary>
        /// 注册报表插件类
        /// </summary>
        /// <param name="rptType">报表类型</param>
        protected void RegisterRptBill(string rptType)
        {
            // 注册 方法
            this.rptBills.Clear();
            //默认插件
            this.InitDefaultPlugIn();
            // 动态属性注册对象类
            DynamicObjectCollection plugInSet = this.GetReportPlugInSets(rptType);
            //根据动态属性注册对象池
            foreach (DynamicObject plugIn in plugInSet)
            {
                //获取插件类
                AbstractClassStockDetailGetData bill = this.GetBillPlugIn(plugIn);
                //如果不存在则不需要注册
                if (bill == null) continue;
                // The key is upper-cased, so later lookups in rptBills must use the upper-case
                // form id. If two rows carry the same form id, the later row's plug-in replaces
                // the earlier one.
                this.rptBills[plugIn["FBILLFORMID"].ToString().ToUpper()] = bill;
            }
        }
        /// <summary>
        /// 获取报表插件集合
        /// </summary>
        /// <param name="rptType">报表类型</param>
        /// <returns>插件集合</returns>
        private DynamicObjectCollection GetReportPlugInSets(string rptType)
        {
            //报表类型为空或者空格的设置也一并取出
            StringBuilder builder = new StringBuilder();
            // Rows whose FRPTTYPE is blank or a single space apply to every report type, so they
            // are returned alongside the rows for the requested type.
            builder.Append("SELECT FBILLFORMID,FCLASSNAME FROM T_BAS_UPDATESTOCKRPTSET WHERE FRPTTYPE = @RptType OR FRPTTYPE = '' OR FRPTTYPE = ' '");
            //默认追加的单据
            builder.Append("UNION  SELECT 'SUB_INStock',''");
            builder.Append("UNION  SELECT 'SUB_MRB',''");
            builder.Append("UNION  SELECT 'STK_TRANSFEROUTWAY',''");
            builder.Append("UNION  SELECT 'STK_TRANSFERINWAY',''");
            // rptType is passed as a parameter rather than written into the SQL text.
            SqlParam rptSetParam = new SqlParam("@RptType", KDDbType.AnsiString, rptType);
            // Each returned row has FBILLFORMID and FCLASSNAME, the two fields that GetBillPlugIn
            // reads.
            return DBUtils.ExecuteDynamicObject(base.Context, builder.ToString(), null, null, CommandType.Text, new SqlParam[] { rptSetParam });
        }
        /// <summary>
        /// 存在默认的插件对象 需要初始化加载
        /// </summary>
        private void InitDefaultPlugIn()
        {
            // The table is rebuilt on every RegisterRptBill call. It maps form ids to concrete
            // types and creates no objects; GetBillPlugIn later creates them with Activator, so
            // each type needs a public parameterless constructor.
            _defaultPlugIns = new Dictionary<string, Type>();
            //现存量
            _defaultPlugIns["STK_InvBal"] = typeof(StkInvGetData);
            //采购入库单
            _defaultPlugIns["STK_InStock"] = typeof(StkInStockGetData);
            //采购退料单
            _defaultPlugIns["PUR_MRB"] = typeof(PurMrbGetData);
            //生产入库单
            _defaultPlugIns["PRD_INSTOCK"] = typeof(PrdInStockGetData);
            //生产退库单
            _defaultPlugIns["PRD_RETSTOCK"] = typeof(PrdRetStockGetData);
            //简单生产入库单
            _defaultPlugIns["REM_INSTOCK"] = typeof(RemInstockGetData);
            //简单生产退库单
            _defaultPlugIns["REM_OUTSTOCK"] = typeof(RemOutStockGetData);
            //特殊入库单
            _defaultPlugIns["SP_InStock"] = typeof(SpInStockGetData);
            //委外入库单
            _defaultPlugIns["SUB_INStock"] = typeof(SubInStockGetData);
            //委外退料单
            _defaultPlugIns["SUB_MRB"] = typeof(SubMrbGetData);
            //直接调拨单
            _defaultPlugIns["STK_TransferDirect"] = typeof(StkTransferDirectGetData);
            //调拨出库单
            _defaultPlugIns["STK_TRANSFEROUT"] = typeof(StkTransferOutGetData);
            //调拨入库单
            _defaultPlugIns["STK_TRANSFERIN"] = typeof(StkTransferInGetData);
            // REM_TransferDirect sits with the other transfer forms; both of its classBillDatas
            // keys use this one plug-in type.
            _defaultPlugIns["REM_TransferDirect"] = typeof(RemTransferDirectGetData);
            //盘盈单
            _defaultPlugIns["STK_StockCountGain"] = typeof(StkStockCountGainGetData);
            //其他入库单
            _defaultPlugIns["STK_MISCELLANEOUS"] = typeof(StkMisCellAneousGetData);
            // The two OEM form ids each get their own plug-in type, matching their separate
            // classBillDatas keys.
            _defaultPlugIns["STK_OEMInStock"] = typeof(StkOemInStockGetData);
            _defaultPlugIns["STK_OEMInStockRETURN"] = typeof(StkOemInStockReturnGetData);
            //组装拆卸单
            _defaultPlugIns["STK_AssembledApp"] = typeof(StkAssembledAppGetData);
            //形态转换单
            _defaultPlugIns["STK_StockConvert"] = typeof(StkStockConvertGetData);
            //状态转换单
            _defaultPlugIns["STK_StatusConvert"] = typeof(StkStatusConvertGetData);
            //批号调整单
            _defaultPlugIns["STK_LOTADJUST"] = typeof(StkLotAdjustGetData);
            //销售出库单
            _defaultPlugIns["SAL_OUTSTOCK"] = typeof(SalOutStockGetData);
            //销售退货单
            _defaultPlugIns["SAL_RETURNSTOCK"] = typeof(SalReturnStockGetData);
            //生产领料单
            //生产退料单
            _defaultPlugIns["PRD_PickMtrl"] = typeof(PrdPickMtrlGetData);
            // PRD_ReturnMtrl and PRD_FeedMtrl come under the comment above together with
            // PRD_PickMtrl, each with its own type.
            _defaultPlugIns["PRD_ReturnMtrl"] = typeof(PrdReturnMtrlGetData);
            _defaultPlugIns["PRD_FeedMtrl"] = typeof(PrdFeedMtrlGetData);
            //简单生产领料退料
            _defaultPlugIns["REM_PickMtrl"] = typeof(RemPickMtrlGetData);
            // REM_ReturnMtrl is the return counterpart of the REM_PickMtrl entry above.
            _defaultPlugIns["REM_ReturnMtrl"] = typeof(RemReturnMtrlGetData);
            //特殊领料退料单
            _defaultPlugIns["SP_PickMtrl"] = typeof(SpPickMtrlGetData);
            // SP_ReturnMtrl pairs with SP_PickMtrl under the comment above.
            _defaultPlugIns["SP_ReturnMtrl"] = typeof(SpReturnMtrlGetData);
            //特殊出库单
            _defaultPlugIns["SP_OutStock"] = typeof(SpOutStockGetData);
            //委外领料退料
            _defaultPlugIns["SUB_PickMtrl"] = typeof(SubPickMtrlGetData);
            // The SUB return, feed and EXCONSUME forms each get a separate type, like SUB_PickMtrl
            // above.
            _defaultPlugIns["SUB_RETURNMTRL"] = typeof(SubReturnMtrlGetData);
            _defaultPlugIns["SUB_FEEDMTRL"] = typeof(SubFeedMtrlGetData);
            _defaultPlugIns["SUB_EXCONSUME"] = typeof(SubExconSumeGetData);
            //盘亏单
            _defaultPlugIns["STK_StockCountLoss"] = typeof(StkStockCountLossGetData);
            //其他出库单
            _defaultPlugIns["STK_MisDelivery"] = typeof(StkMisDeliveryGetData);
            //在途调出单
            _defaultPlugIns["STK_TRANSFEROUTWAY"] = typeof(StkTransferOutWayGetData);
            //在途调入
            _defaultPlugIns["STK_TRANSFERINWAY"] = typeof(StkTransferInWayGetData);
        }
        /// <summary>
        /// 获取实际使用的插件类
        /// </summary>
        /// <param name="dyPlugIn">注册插件数据</param>
        /// <returns>获取得到的插件类</returns>
        private AbstractClassStockDetailGetData GetBillPlugIn(DynamicObject dyPlugIn)
        {
            //获取单据标识
            string fbillFormId = dyPlugIn["FBILLFORMID"].ToString();
            //如果不存在重新注册的单据那么直接调用这插件
            Type plugInType = null;
            // The dictionary uses the default comparer, so the form id must match a key's exact
            // case. If no key matches, plugInType stays null and only a class name in the row can
            // still supply a plug-in.
            _defaultPlugIns.TryGetValue(fbillFormId, out plugInType);
            //如果外面注册对象不为空的话 那么直接使用外部的
            if (dyPlugIn["FCLASSNAME"] != null && !string.IsNullOrWhiteSpace(dyPlugIn["FCLASSNAME"].ToString()))
            {
                // A non-blank class name takes precedence over the built-in type for this form id.
                string fClassName = dyPlugIn["FCLASSNAME"].ToString();
                //判断本选项
                if (StringUtils.EqualsIgnoreCase(fClassName, "SETNULL"))
                {
                    // The class name SETNULL, in any letter case, turns the form off even when a
                    // built-in plug-in exists, because RegisterRptBill skips null results. For
                    // example, a row ('PUR_MRB', 'setnull') returns null here.
                    return null;
                }
                // The configured name is resolved to a type through TypesContainer, and that type
                // replaces the built-in one.
                plugInType = TypesContainer.GetOrRegister(dyPlugIn["FCLASSNAME"].ToString());
            }
            // With no built-in type and no class name, such as a blank-class row for an unknown
            // form id, nothing is registered.
            if (plugInType == null) return null;
            // The 'as' cast yields null when the created object does not derive from
            // AbstractClassStockDetailGetData, so such a type is skipped like a missing one. For
            // example, ('SUB_MRB', '') produces a SubMrbGetData instance.
            return Activator.CreateInstance(plugInType) as AbstractClassStockDetailGetData;
        }
        #region Others

        /// <summary>
        /// Empties the three interval lists so that values from an earlier run do not carry into
        /// the next fill.
        /// </summary>
        private void TruncateParams()
        {
            // 清空区间值集合
            this._intervalInfoList.Clear();
            #region 新加变量
            // The extra lists added to the class are cleared together with _intervalInfoList, so
            // all three start each run empty.
            this._intervalInfoListCK.Clear();
            this._intervalInfoListRK.Clear();
            #endregion

        }
        /// <summary>
        /// 设置过滤界面
        /// </summary>
        /// <param name="filter"></param>
        private void SetFilter(IRptParams filter)
        {
            // CustomFilter holds the quick-filter fields that SetQuickFilter reads into the
            // report's state.
            DynamicObject filterParam = filter.FilterParameter.CustomFilter;
            //设置快速过滤信息
            this.SetQuickFilter(filterParam);
            // The string is trimmed, then every "$$" is removed. For example, " $$FQty > 0$$ "
            // trims to "$$FQty > 0$$" and becomes "FQty > 0".
            this._supperFilter = filter.FilterParameter.FilterString.Trim().Replace("$$", "");

            // Any summary row in the filter sets the property to false, so it is true only when no
            // summary rows are chosen.
            if (filter.FilterParameter.SummaryRows.Count > 0)
            {
                this.ReportProperty.IsDefaultOnlyDspSumAndDetailData = false;
            }
            else
            {
                this.ReportProperty.IsDefaultOnlyDspSumAndDetailData = true;
            }

            // The displayed columns are set last, after the quick filter and the filter string
            // have been read.
            this.SetShowColField(filter);

        }


        #endregion
    }
}
