/*
 * Counts the safety-stock warning rows for a warning scheme, returning -1 when the arguments are
 * missing or no usable organization is left. GetWarnDataCount stores the scheme arguments and gets
 * the permission service, then works out the organizations to check. It keeps only permitted
 * organizations whose inventory initialization has ended, narrowed to the user's selection unless
 * all organizations are requested. GetOrgAndExFilter turns that list into a SQL organization
 * condition and also stores the base-data isolation SQL in a field. GetSafeStockWarnData then
 * reads that field and the scheme arguments to build and run one COUNT query, so these steps must
 * run in this order. Instance fields carry state between the steps, and every call overwrites
 * them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.App;
using Kingdee.BOS.Core;
using Kingdee.BOS.Log;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.Permission.Objects;
using Kingdee.BOS.Core.Permission;
using IxbeNo.SCM.Core;
using IxbeNo.BD.Contracts;
using IxbeNo.SCM.Core.Business.Args;

namespace IxbeNo.SCM.App.Core.Warn
{
    /// <summary>
    /// Every GetWarnDataCount call overwrites the instance fields, so one instance only ever holds
    /// the state of its most recent call.
    /// </summary>
    public class SafeStockWarnDataService
    {
        private Context _ctx;
        /// <summary>
        /// Filled by GetOrgAndExFilter and spliced into the inner WHERE of the count query; left
        /// empty, it adds no condition.
        /// </summary>
        private string sBaseDataIsolationSql = "";

        /// <summary>
        /// 缩略报表表单ID
        /// </summary>
        private static readonly string PerFormID = "STK_WarnSafeStockRpt";

        /// <summary>
        /// 过滤控件表单ID
        /// </summary>
        private static readonly string filterFormID = "SCM_SafeStockWarnFilterObject";

        /// <summary>
        /// 预警数据参数
        /// </summary>
        private WarnSchemeArgs _warnArg;

        /// <summary>
        /// 权限服务
        /// </summary>
        private IPermissionService _permitService;

        /// <summary>
        /// 表单元数据
        /// </summary>
        private FormMetadata safeStockWarnRptMeta;

        /// <summary>
        /// 灵活域元数据
        /// </summary>
        private FormMetadata flexMetadata;

        /// <summary>
        /// 元数据服务
        /// </summary>
        private IMetaDataService metaService;

        /// <summary>
        /// 视图加载服务
        /// </summary>
        private IViewService iserver;

        /// <summary>
        /// DataService构造方法
        /// </summary>
        /// <param name="ctx"></param>
        public SafeStockWarnDataService(Context ctx)
        {
            _ctx = ctx;
        }

        /// <summary>
        /// 根据缩略报表快捷过滤条件获取预警数据
        /// </summary>
        /// <param name="warnArg">缩略报表快捷过滤条件</param>
        /// <returns></returns>
        public long GetWarnDataCount(WarnSchemeArgs warnArg)
        {
            _warnArg = warnArg;
            // -1 marks a count that was never run, which keeps it apart from a real count of zero.
            long iCount = -1;
            // 参数为空
            if (_warnArg == null || _warnArg.QFilterData == null)
            {
                Logger.Info("STK", ResManager.LoadKDString("库存工作台安全库存预警获取库存数据异常:参数快捷过滤对象为空", "004001000039065", SubSystemType.SCM, new object[0]));
                return iCount;
            }

            // GetAllowOrgIds and GetOrgAndExFilter both use this service, so it must be set before
            // either of them runs.
            _permitService = Kingdee.BOS.App.ServiceHelper.GetService<IPermissionService>();

            // 有权限组织
            List<long> allowOrgIds = GetAllowOrgIds();
            if (allowOrgIds == null || allowOrgIds.Count < 1)
            {
                Logger.Info("STK", ResManager.LoadKDString("库存工作台安全库存预警获取库存数据异常:没有选择有效的组织或所选组织都没有安全库存预警查看权", "004001000039066", SubSystemType.SCM, new object[0]));
                return iCount;
            }

            safeStockWarnRptMeta = Kingdee.BOS.App.ServiceHelper.GetService<IMetaDataService>().Load(_ctx, PerFormID, true) as FormMetadata;

            List<SqlParam> sqlParas;
            // 组织及通过加载插件过滤控件加载组织(可以不设组织)
            String orgFilterWithoutPermit = GetOrgAndExFilter(allowOrgIds, out sqlParas);
            iCount = GetSafeStockWarnData(orgFilterWithoutPermit, sqlParas);
            return iCount;
        }

        /// <summary>
        /// 获取有权限的组织过滤范围
        /// </summary>
        /// <returns>有权限的组织过滤范围</returns>
        private List<long> GetAllowOrgIds()
        {
            // 控件过滤的组织
            BusinessObject businessObject = new BusinessObject { Id = PerFormID, PermissionControl = 1, SubSystemId = "STK" };
            // Gets the organizations where the user holds the given permission item on the report
            // form; everything later only narrows this list.
            List<long> allowOrgIds = _permitService.GetPermissionOrg(_ctx, businessObject, "6e44119a58cb4a8e86f6c385e14a17ad");
            //过滤 库存初始化启用的组织
            allowOrgIds = GetBatchStockDateOrgIdlist(allowOrgIds);
            if (allowOrgIds.Count < 1)
            {
                return allowOrgIds;
            }
            // 判断是否已选组织
            string sSelOrgId = "";
            // FStockOrgId holds a comma-separated list of organization ids chosen in the quick
            // filter.
            if (_warnArg.QFilterData["FStockOrgId"] != null)
            {
                sSelOrgId = _warnArg.QFilterData["FStockOrgId"].ToString();
            }

            // 判断是否查看全部组织
            bool blIsAllOrg = Convert.ToBoolean(_warnArg.QFilterData["FIsAllOrg"]);

            // When FIsAllOrg is false, the result is the selected ids that are also permitted, in
            // permitted-list order. Example: selection "100001,100002" with permitted
            // [100001,100003] gives [100001]. An empty selection returns an empty list, which the
            // caller reports as -1.
            if (!blIsAllOrg)
            {
                List<long> selOrgIds = new List<long>();
                //如果快捷对象中取到了组织参数，那么取有权限的选择组织
                if (!string.IsNullOrWhiteSpace(sSelOrgId))
                {
                    string[] sOrgId = sSelOrgId.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    // Convert.ToInt64 throws on any entry that is not a whole number.
                    Int64[] selectOrgId = sOrgId.Select(p => Convert.ToInt64(p)).ToArray<Int64>();
                    foreach (var orgId in allowOrgIds)
                    {
                        if (selectOrgId.Any(p => p == orgId))
                        {
                            selOrgIds.Add(orgId);
                        }
                    }
                }
                return selOrgIds;
            }
            return allowOrgIds;
        }

        /// <summary>
        /// 获取启用期初的组织
        /// </summary>
        public List<long> GetBatchStockDateOrgIdlist(List<long> orgIdList)
        {
            // A null or empty input is returned unchanged, without a query.
            if (orgIdList == null || orgIdList.Count() < 1)
            {
                return orgIdList;
            }
            List<long> resultOrgIdLlist = new List<long>();
            // Reads system-profile rows in category STK with no account book whose key
            // IsInvEndInitial is '1'; the ids are joined straight into the IN list.
            var sqlStr = String.Format(
                "SELECT FORGID FROM {0} WHERE FCATEGORY='STK' AND FACCOUNTBOOKID = 0 AND FVALUE = '1' "
                + "AND  FORGID in ({1}) AND  FKEY='IsInvEndInitial'", "T_BAS_SYSTEMPROFILE",
                string.Join(",", orgIdList));
            using (IDataReader datareader = DBUtils.ExecuteReader(_ctx, sqlStr))
            {
                while (datareader.Read())
                {
                    long orgId = Convert.ToInt64(datareader["FORGID"]);
                    // The Contains checks keep only ids from the input and add each organization
                    // once, even when several profile rows match it.
                    if (orgIdList.Contains(orgId) && !resultOrgIdLlist.Contains(orgId))
                    {
                        resultOrgIdLlist.Add(orgId);
                    }
                }
            }
            return resultOrgIdLlist;
        }

        /// <summary>
        /// 获取组织过滤范围(快捷/加载插件组织)
        /// </summary>
        /// <returns>安全库存预警范围组织Sql</returns>
        private String GetOrgAndExFilter(List<long> orgIds, out List<SqlParam> sqlParas)
        {
            sqlParas = new List<SqlParam>();
            // 权限组织
            StringBuilder sbOrgFilter = new StringBuilder();
            // Under 50 organizations the ids go inline, e.g. [1,2,3] gives " t0.FSTOCKORGID IN
            // (1,2,3) ". For 50 or more, they are passed as the integer-table parameter
            // @FSelOrgID, split by fn_StrSplit, with the cardinality hint set to the list count.
            // The t0 alias is rewritten by GetSafeStockWarnData.
            if (orgIds.Count < 50)
            {
                sbOrgFilter.AppendFormat(" t0.FSTOCKORGID IN ({0}) ", string.Join(",", orgIds));
            }
            else
            {
                // 组装一批组织
                sbOrgFilter.AppendLine().AppendFormat(
                    " t0.FSTOCKORGID IN (SELECT /*+ cardinality(TOGS {0})*/ TOGS.FID FROM table(fn_StrSplit(@FSelOrgID, ',', 1)) TOGS ) ",
                    orgIds.Count);
                // The parameter array is de-duplicated, while the cardinality hint above uses the
                // count before de-duplication.
                sqlParas.Add(new SqlParam("@FSelOrgID", KDDbType.udt_inttable, orgIds.Distinct().ToArray()));
            }

            //控制行政组织权限
            List<BaseDataTempTable> tableList = new List<BaseDataTempTable>();
            // Temporary tables carrying the user's base-data permission scope for these
            // organizations, passed on to the isolation-SQL builder.
            tableList = _permitService.GetBaseDataTempTable(this._ctx, PerFormID, orgIds);

            // 绑定Rpt自界面过滤
            IBDCommonService commonSvc = IxbeNo.BD.Contracts.ServiceFactory.GetService<IBDCommonService>(_ctx);
            // The isolation SQL is written against alias T; the replacements below move material,
            // category and stock references onto the TM, TB and TV aliases used by the count
            // query.
            sBaseDataIsolationSql = commonSvc.GetBaseDataIsolationSql(_ctx, "T_BAS_RptDataRuleConfig", PerFormID, tableList);
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(sBaseDataIsolationSql))
            {
                // 替换转换为 TM 别名
                sBaseDataIsolationSql = sBaseDataIsolationSql.Replace("T.FMATERIALID", "TM.FMATERIALID");
                sBaseDataIsolationSql = sBaseDataIsolationSql.Replace("T.FCATEGORYID", "TB.FCATEGORYID");
                sBaseDataIsolationSql = sBaseDataIsolationSql.Replace("T.FStockId", "TV.FStockId");
            }

            // Only the organization condition is returned; the isolation SQL reaches the query
            // through the field.
            return sbOrgFilter.ToString();
        }

        /// <summary>
        /// 获取安全库存预警数据
        /// </summary>
        /// <param name="orgFilter">组织过滤</param>
        /// <returns>安全库存预警条数</returns>
        private long GetSafeStockWarnData(string orgFilter, List<SqlParam> sqlParas)
        {
            StringBuilder sql = new StringBuilder();
            // Kept in fields because GetBaseItemFilterSql uses both services, so that method needs
            // this one to have run first.
            metaService = Kingdee.BOS.Contracts.ServiceFactory.GetService<IMetaDataService>(_ctx);
            iserver = Kingdee.BOS.Contracts.ServiceFactory.GetService<IViewService>(_ctx);

            // " 1=1 " keeps the outermost WHERE ({9}) valid when the scheme has no filter string.
            String sFilter = " 1=1 ";
            if (!string.IsNullOrWhiteSpace(_warnArg.FilterString))
            {
                sFilter = _warnArg.FilterString;
                // The outer filter runs over the RPTDATA subquery, which exposes flat columns, so
                // dotted field references are rewritten to FStockNumber, FMaterialNumber and
                // FMaterialGroup_FNumber.
                sFilter = sFilter.Replace("FStockId.FNumber", "FStockNumber");
                sFilter = sFilter.Replace("FMaterialId.FNumber", "FMaterialNumber");
                sFilter = sFilter.Replace("FMaterialGroup_FNumber.FNumber", "FMaterialGroup_FNumber");
            }

            // Sets the columns counted as distinct. With WarnField "FMATERIAL", each
            // material–stock–organization combination counts once; otherwise each material counts
            // once, whatever its stocks.
            string sFiled = "";
            // 判断是否存在批号过滤
            if (_warnArg.WarnField.Equals("FMATERIAL"))
            {
                // 不存在批号过滤需要聚合批号字段
                sFiled = " FMATERIALID , FSTOCKID , FSTOCKORGID ";
            }
            else
            {
                // 存在批号过滤
                sFiled = " FMATERIALID ";
            }

            // Picks the decimal type name and the null function for the database: DECIMAL and
            // ISNULL on SQL Server, NUMBER and NVL otherwise.
            string sDecimal = _ctx.DatabaseType == DatabaseType.MS_SQL_Server ? "DECIMAL" : "NUMBER";
            string sISNULL = _ctx.DatabaseType == DatabaseType.MS_SQL_Server ? "ISNULL" : "NVL";

            // The " WHERE " start value is always replaced by one of the two branches below.
            string sQtyFilter = " WHERE ";
            // 判断按数量的还是按百分比的
            if (_warnArg.QFilterData.ContainsKey("FRadioGroup") && _warnArg.QFilterData["FRadioGroup"] != null
                && Convert.ToString(_warnArg.QFilterData["FRadioGroup"]).Equals("Qty"))
            {
                // 按数量
                sQtyFilter = string.Format(" ({0}(TV.FBASEQTY,0) - {0}(TV.FSAFESTOCK,0) < {1}) ", sISNULL, Convert.ToDecimal(_warnArg.QFilterData["FDiffereceQty"]));
            }
            else
            {
                // 按百分比
                sQtyFilter = string.Format(" (CASE WHEN {0}(TV.FSAFESTOCK,0) = 0 THEN 0 ELSE (CAST((({0}(TV.FBASEQTY,0) - {0}(TV.FSAFESTOCK,0))/{0}(TV.FSAFESTOCK,0)) AS {1}(23,10))*100) END < {2})", sISNULL, sDecimal, Convert.ToDecimal(_warnArg.QFilterData["FDiffereceRate"]));
            }

            // 过滤标识是否显示禁用物料
            if (_warnArg.QFilterData.ContainsKey("FShowForbidMaterial")
                && !Convert.ToBoolean(_warnArg.QFilterData["FShowForbidMaterial"]))
            {
                // Only when FShowForbidMaterial is present and false are materials limited to
                // forbid status 'A'; an absent key adds no forbid condition.
                sQtyFilter = "(" + sQtyFilter + ")  AND TM.FFORBIDSTATUS='A'  ";
            }
            // Every row must also belong to an audited material (status 'C') with safety stock
            // enabled.
            sQtyFilter = "(" + sQtyFilter + ")  AND TM.FDOCUMENTSTATUS = 'C' AND TS.FISENABLESAFESTOCK = '1'  ";
            // INNER keeps only materials with matching inventory. LEFT keeps materials with no
            // inventory row, whose FBASEQTY then becomes 0 through the null function.
            string dataIsolation = " INNER ";
            if (_warnArg.QFilterData.ContainsKey("FShowNobizMaterial") && Convert.ToBoolean(_warnArg.QFilterData["FShowNobizMaterial"]))

            {
                // 当显示非业务数据时使用LEFT JOIN
                dataIsolation = " LEFT ";
            }
            // Reuses the organization condition on the material's use organization: upper-casing
            // first makes the T0.FSTOCKORGID replacement match the t0 alias built earlier.
            String orgFilterTB = orgFilter.ToUpper().Replace("T0.FSTOCKORGID", "TB.FUSEORGID");
            // 最后一笔状态以及启用安全库存
            orgFilterTB += "  AND TB.FDOCUMENTSTATUS = 'C' AND TS.FISENABLESAFESTOCK = '1' ";
            // Language id used by every multilingual name join in the query.
            int localeId = _ctx.UserLocale.LCID;

            // When material data is not shared, the material's use organization must equal the
            // inventory organization; when it is shared, no condition is added.
            String sBaseIsolationAndOrgFilterSql = CommonService.IsBaseDataShare(_ctx,"BD_MATERIAL") ? "" : " AND (TMA.FUSEORGID = TI.FSTOCKORGID ) ";

            // The innermost TM holds permitted materials with their stock-level safety stock. A
            // stock-alert row's safety stock overrides it when above 0. TI sums inventory on
            // alert-enabled statuses and stocks: per stock for materials that have alert rows, or
            // as one stock-0 total per organization otherwise. TI joins on master id where the
            // alert stock is unset or matches. Names, groups, categories and units are joined,
            // rows are filtered by the threshold and isolation SQL, then by the scheme filter, and
            // the distinct {0} combinations are counted.
            String sSql = string.Format(@"/*dialect*/         
        SELECT COUNT(1) FROM ( 
        SELECT DISTINCT {0} FROM (
        SELECT FSTOCKORGID,      
			FSTOCKORGNUMBER,
			FSTOCKORGNAME,
            FStockID ,              
            FStockNumber  ,         
            FStockName , 
			FMATERIALID,        
			FMATERIALNUMBER,       
			FMATERIALNAME,          
            FFORBIDSTATUS,
			FMATERIALMODEL,
            FMaterialGroup_FNumber,
			FMaterialGroupName ,
            FMATERIALTYPEID,
			FMATERIALTYPENAME ,
			FErpClsID,				    
			FBASEQTY,              
			FSafeStock FROM (
        SELECT TM.FUSEORGID FSTOCKORGID,
        TORG.FNUMBER FSTOCKORGNUMBER,
        TORGL.FNAME FSTOCKORGNAME,
        TV.FStockID FSTOCKID,              
        ST.FNUMBER FSTOCKNUMBER ,          
        STL.FName  FSTOCKNAME, 
        TM.FMATERIALID FMATERIALID,
        TM.FNUMBER FMATERIALNUMBER,
        TML.FNAME FMATERIALNAME,                                                  
        TM.FFORBIDSTATUS FFORBIDSTATUS,
        TML.FSPECIFICATION FMATERIALMODEL,
        {1}(TMG.FNUMBER,' ')  FMaterialGroup_FNumber ,
        {1}(TMGL.FNAME,' ')  FMaterialGroupName ,
        TMTL.FCATEGORYID  FMATERIALTYPEID,
        {1}(TMTL.FNAME,' ')  FMATERIALTYPENAME ,
        TB.FErpClsID FErpClsID,
        {1}(TV.FBASEQTY,0) FBASEQTY,                  
        {1}(TV.FSAFESTOCK,0) FSAFESTOCK                                               
        FROM (SELECT TMA.*,TI.FBASEQTY, CASE WHEN TI.FSTOCKID > 0 THEN TI.FSTOCKID ELSE TMA.FALERTSTOCKID END FSTOCKID  FROM (
            SELECT TM.FMATERIALID,TM.FMASTERID,TM.FUSEORGID,TA.FSTOCKID FALERTSTOCKID,
            CASE WHEN TA.FSAFESTOCK > 0 THEN TA.FSAFESTOCK ELSE TM.FSAFESTOCK END FSAFESTOCK
            FROM (SELECT TB.FMATERIALID,TB.FMASTERID,TB.FUSEORGID,TS.FSAFESTOCK
                    FROM T_BD_MATERIAL TB INNER JOIN T_BD_MATERIALSTOCK TS ON TB.FMATERIALID = TS.FMATERIALID
                    WHERE {2}) TM
            LEFT JOIN T_BD_STOCKALERT TA ON TM.FMATERIALID = TA.FMATERIALID ) TMA
            {3} JOIN (SELECT T.FMATERIALID, T.FSTOCKORGID, T.FSTOCKID, SUM(T.FBASEQTY) FBASEQTY FROM T_STK_INVENTORY T 
                        INNER JOIN T_BD_STOCKSTATUS ss  on  T.FSTOCKSTATUSID=SS.FSTOCKSTATUSID
                        INNER JOIN T_BD_STOCK STO ON T.FSTOCKID=STO.FSTOCKID
                        WHERE {4} AND SS.FAVAILABLEALERT = '1'AND STO.FAVAILABLEALERT ='1' AND T.FISEFFECTIVED='1'
							AND EXISTS (SELECT 1 FROM T_BD_STOCKALERT TA INNER JOIN T_BD_MATERIAL TMA ON TA.FMATERIALID = TMA.FMATERIALID
										WHERE T.FSTOCKORGID = TA.FSTOCKORG AND T.FMATERIALID = TMA.FMASTERID )
                        GROUP BY T.FMATERIALID, T.FSTOCKORGID, T.FSTOCKID 
						UNION ALL SELECT T.FMATERIALID, T.FSTOCKORGID, 0 FSTOCKID, SUM(T.FBASEQTY) FBASEQTY FROM T_STK_INVENTORY T 
                        INNER JOIN T_BD_STOCKSTATUS ss  on  T.FSTOCKSTATUSID=SS.FSTOCKSTATUSID
                        INNER JOIN T_BD_STOCK STO ON T.FSTOCKID=STO.FSTOCKID
                        WHERE {4} AND SS.FAVAILABLEALERT ='1'AND STO.FAVAILABLEALERT ='1' AND T.FISEFFECTIVED='1'
							AND NOT EXISTS (SELECT 1 FROM T_BD_STOCKALERT TA INNER JOIN T_BD_MATERIAL TMA ON TA.FMATERIALID = TMA.FMATERIALID
											WHERE T.FSTOCKORGID = TA.FSTOCKORG AND T.FMATERIALID = TMA.FMASTERID)
						GROUP BY T.FMATERIALID, T.FSTOCKORGID  ) TI 
                ON (TMA.FMASTERID = TI.FMATERIALID {5} ) AND ({1}(TMA.FALERTSTOCKID,0) = 0 OR TMA.FALERTSTOCKID = TI.FSTOCKID)) TV
            INNER JOIN T_BD_MATERIAL TM ON TV.FMATERIALID = TM.FMATERIALID
            INNER JOIN T_BD_MATERIALBASE TB ON TB.FMATERIALID = TM.FMATERIALID
            INNER JOIN T_BD_MATERIALSTOCK TS ON TS.FMATERIALID = TM.FMATERIALID
            LEFT JOIN T_BD_STOCK  ST   ON  TV.FSTOCKID=ST.FSTOCKID 
            LEFT  JOIN T_BD_STOCK_L  STL ON  ST.FSTOCKID=STL.FSTOCKID  AND STL.FLOCALEID={6}
            INNER JOIN T_BD_MATERIALPLAN TPL ON TPL.FMATERIALID = TM.FMATERIALID
            LEFT JOIN T_BD_MATERIAL_L TML ON TM.FMATERIALID=TML.FMATERIALID  AND TML.FLOCALEID={6}
            INNER JOIN T_ORG_ORGANIZATIONS TORG ON TM.FUSEORGID=TORG.FORGID
            LEFT JOIN T_ORG_ORGANIZATIONS_L TORGL ON TORG.FORGID=TORGL.FORGID  AND TORGL.FLOCALEID={6}
            LEFT JOIN T_BD_MATERIALGROUP TMG ON TM.FMATERIALGROUP=TMG.FID
            LEFT JOIN T_BD_MATERIALGROUP_L TMGL ON TM.FMATERIALGROUP=TMGL.FID  AND TMGL.FLOCALEID= {6}
            LEFT JOIN T_BD_MATERIALCATEGORY_L TMTL ON TB.FCATEGORYID=TMTL.FCATEGORYID AND TMTL.FLOCALEID={6}
            INNER JOIN T_BD_UNIT TUB ON TB.FBASEUNITID=TUB.FUNITID 
            INNER JOIN T_BD_UNIT TUS ON TS.FSTOREUNITID=TUS.FUNITID
            LEFT JOIN T_BD_UNIT_L TULB ON TB.FBASEUNITID=TULB.FUNITID  AND TULB.FLOCALEID= {6}
            LEFT JOIN T_BD_UNIT_L TULS ON TS.FSTOREUNITID=TULS.FUNITID AND TULS.FLOCALEID= {6}
            WHERE {7}  {8} ) RPTDATA  WHERE ({9}))TD
        ) TF  ", sFiled, sISNULL, orgFilterTB, dataIsolation, orgFilter.ToUpper().Replace("T0.", "T."), sBaseIsolationAndOrgFilterSql, localeId, sQtyFilter, sBaseDataIsolationSql, sFilter);

            // Returns 0 when the scalar comes back empty; the list from GetOrgAndExFilter carries
            // @FSelOrgID only for 50 or more organizations.
            return DBUtils.ExecuteScalar<long>(_ctx, sSql, 0L, sqlParas.ToArray());
        }

        /// <summary>
        /// 获取基础资料及辅助属性过滤Sql
        /// </summary>
        /// <param name="sType">类型</param>
        /// <param name="sPkId">ID</param>
        /// <param name="sSymbol">符号</param>
        /// <returns>过滤Sql</returns>
        private string GetBaseItemFilterSql(string sType, long sPkId, string sSymbol)
        {
            // Builds " AND <field>.FNumber <symbol> '<number>' " for a material, stock or batch
            // id. Example: "BD_Stock", "=" and a stock numbered CK01 give " AND FStockId.FNumber =
            // 'CK01' ". It returns an empty string for any other type or when the object is not
            // found.
            DynamicObject sObj = null;
            string sFilter = "";

            switch (sType)
            {
                case "BD_Material":
                    // 物料
                    flexMetadata = (FormMetadata)metaService.Load(_ctx, sType, true);
                    if (flexMetadata != null)
                    {
                        sObj = iserver.LoadSingle(_ctx, sPkId, flexMetadata.BusinessInfo.GetDynamicObjectType());
                    }
                    if (sObj != null)
                    {
                        // 物料
                        sFilter = string.Format(" AND FMaterialId.FNumber {0} '{1}' ", sSymbol, Convert.ToString(sObj["Number"]));
                    }
                    break;
                case "BD_Stock":
                    flexMetadata = (FormMetadata)metaService.Load(_ctx, sType, true);
                    if (flexMetadata != null)
                    {
                        sObj = iserver.LoadSingle(_ctx, sPkId, flexMetadata.BusinessInfo.GetDynamicObjectType());
                    }
                    if (sObj != null)
                    {
                        // 仓库
                        sFilter = string.Format(" AND FStockId.FNumber {0} '{1}' ", sSymbol, Convert.ToString(sObj["Number"]));
                    }
                    break;
                case "BD_BatchMainFile":
                    flexMetadata = (FormMetadata)metaService.Load(_ctx, sType, true);
                    if (flexMetadata != null)
                    {
                        sObj = iserver.LoadSingle(_ctx, sPkId, flexMetadata.BusinessInfo.GetDynamicObjectType());
                    }
                    if (sObj != null)
                    {
                        // 批号
                        sFilter = string.Format(" AND FLot.FNumber {0} '{1}' ", sSymbol, Convert.ToString(sObj["Number"]));
                    }
                    break;
                // Unknown types leave sFilter empty, so callers can append the result without
                // checking.
                default:
                    break;
            }

            return sFilter;
        }
    }
}
