/*
 * Loads the report's base stock rows into the temporary table `_tmpInvTable` with one INSERT ...
 * SELECT. For a historical query, `InitInventory` first records each stock organization's latest
 * close date before `queryDate`. It then has `BuildStockInvChangedDetail` collect stock documents
 * from each organization's begin date into a table named by `m_GetherTableName`. The big SELECT
 * reads from that table, or from T_STK_INVENTORY for a current query. `GetStockBillFilter` turns
 * the report's organization, material and warehouse ranges into conditions for that collection.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.SCM;
using IxbeNo.Core.SCM.STK;
using IxbeNo.SCM.App.Core;
using IxbeNo.SCM.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IxbeNo.SCM.App.Stock.Report
{
    public partial class InvAgeAnalyze : SysReportBaseService
    {
        #region 变量及流程处理

        /// <summary>
        /// 将即时库存数据写入临时表 
        /// </summary>
        private void InitInventory()
        {
            // `sql` is reused: first for the close-date lookup, then for the final INSERT
            // statement.
            string sql = string.Empty;
            // The session scope only wraps the historical collection step; the INSERT below runs
            // after the scope has been disposed.
            using (new SessionScope())
            {
                try
                {
                    // When the query is not historical, nothing runs in this block except the
                    // `finally`.
                    if (historyStockQuery)
                    {
                        #region 处理历史库存
                        // Rebuilt on every call, so close dates from an earlier run do not carry
                        // over into `BuildStockInvChangedDetail`, which reads this dictionary.
                        StkCloseDate = new Dictionary<long, DateTime>();
                        //获取的是系统实时的库存停用状态，而不是具体每一个物料收集到的查询日期的停用状态，以此控制是否执行物料级的状态获取
                        sql = string.Format(@" SELECT FORGID,MAX(FCLOSEDATE) AS FCLOSEDATE 
                         FROM T_STK_CLOSEPROFILE 
                         WHERE FORGID IN ({0}) AND FCATEGORY = 'STK' AND FCLOSEDATE<{1} 
                         GROUP BY FORGID ", _stkOrgIdCollect, queryDate.ToKSQlFormat());
                        // Returns one row per organization that has a stock close strictly before
                        // `queryDate`, carrying the latest such date; organizations never closed
                        // before that date have no row.
                        DynamicObjectCollection stkCloseOrgs = DBUtils.ExecuteDynamicObject(base.Context, sql);
                        if (stkCloseOrgs != null && stkCloseOrgs.Count() > 0)
                        {
                            foreach (var rows in stkCloseOrgs)
                            {
                                var orgId = Convert.ToInt64(rows["FORGID"]);
                                // GROUP BY FORGID already gives one row per organization; the
                                // check still keeps `Add` from throwing if a duplicate id ever
                                // appears.
                                if (!StkCloseDate.ContainsKey(orgId))
                                {
                                    StkCloseDate.Add(orgId, Convert.ToDateTime(rows["FCLOSEDATE"]));
                                }
                            }
                        }
                        #endregion 处理历史库存

                        // 取得全部库存组织启用日期
                        StartStockService startStockService = new StartStockService();
                        // Must run before `BuildStockInvChangedDetail`, together with the close
                        // dates above, so the collection knows where each organization starts.
                        this.dctStockParam = startStockService.GetBatchStockDate(this._ctx, this._stockOrgIds);
                        // Sets `m_GetherTableName` only when at least one requested organization
                        // has a close or start date; otherwise the field keeps its earlier value.
                        BuildStockInvChangedDetail(_ctx, this._stockOrgIds);
                    }

                }
                finally
                {
                    // Runs even if the historical collection throws, so `GetherTableName` is
                    // always registered in `tbNameList`.
                    this.tbNameList.Add(GetherTableName);
                }
            }

            #region 创建 收集临时表、即时库存临时表 及记录字段params初始化

            //收集表 临时表名已经创建完成，不需要再创建

            //即时库存临时表==》最原始收集的库存基础数据
            Dictionary<string, string> flexValues = GetFlexValues(base.Context, 0);
            // Collects one LEFT JOIN per flexible location field; each join is aliased V plus the
            // field key and matched against the FVD detail row.
            StringBuilder strbuilderJoin = new StringBuilder();
            // Holds one text fragment per field; the fragments are later concatenated into the
            // FSTOCKLOC column.
            List<string> strLstStockLocSelectColumn = new List<string>();
            foreach (var key in flexValues.Keys)
            {
                // The `{1}` placeholder of the FROM template receives these joins. It sits after
                // the FVD join there, because each join refers to FVD.
                strbuilderJoin.AppendLine()
                    .AppendFormat(@"
                                                            LEFT JOIN T_BAS_FLEXVALUESENTRY_L AS V{0} 
                                                            ON FVD.{0}=V{0}.FENTRYID AND V{0}.FLOCALEID = {1}", key, _localeID);
                if (this.IsShowStockLocFlexItemName)
                {
                    // With names shown, each field renders as label, colon, value name, semicolon.
                    // For example, label X and value Y give "X:Y;". A field with no value renders
                    // as an empty string, so it drops out of the concatenation.
                    strLstStockLocSelectColumn.Add(
                        string.Format(
                            @" (CASE WHEN V{1}.FNAME IS NOT NULL THEN N'{0}:'|| CONVERT(NVARCHAR(100),V{1}.FNAME) || N';' ELSE N'' END) ",
                            flexValues[key], key));
                }
                else
                {
                    // Without names, the field key itself is the prefix, followed directly by the
                    // value name and a semicolon.
                    strLstStockLocSelectColumn.Add(
                        string.Format(" (CASE WHEN V{0}.FNAME IS NOT NULL THEN N'{0}'|| CONVERT(NVARCHAR(100),V{0}.FNAME) || N';' ELSE N'' END) ",
                            key));
                }
            }

            // The INSERT column list is built separately from the SELECT list; the two must stay
            // in the same order, because values are matched by position.
            StringBuilder strInitInv = new StringBuilder();
            StringBuilder strInitInvCol = new StringBuilder();
            // The column list is deliberately left open; more columns are appended below, and the
            // closing parenthesis is added when the statement is assembled.
            strInitInv = strInitInv.AppendFormat(@"INSERT INTO {0} (FGuid,
                                FSTOCKORGID ,                    --库存组织ID
                                FStockOrgNumber,          --库存组织编码
                                FStockOrgName,		    --库存组织名称
                                FOWNERTYPEID,	            --货主类别ID
                                FOWNERTYPENAME,
                                FOWNERID,
                                FOwnerNumber,		--货主编码
                                FOwnerName,			--货主名称
                                FKEEPERTYPEID,					--保管者类型
                                FKEEPERID,						--保管者
                            --    FKEEPERNAME,         --保管者名称
                                FMATERIALID,					--物料ID
                                FMaterialNumber,		--物料编码
                                FMaterialName,		--物料名称
                                FMaterialModel, --规格型号
                                FERPCLSID,
                                FLotID,					--批号主档ID
                                FLotNo,				--批号
                                FBOMID,
                                FBOMNumber,                         --BOMID
                                FMTONO,  --计划跟踪号
                                FPROJECTNO ,  --项目编号
                                FAuxPropId,		--辅助属性(注意)
                                FSTOCKID,						--仓库ID
                                FPRODUCEDATE,                   --生成日期
                                FEXPIRYDATE,                    --有效期
                                FStockNumber,		--仓库编码
                                FStockName,			--仓库名称
                                FSTOCKSTATUSID,					--库存状态
                                FSTOCKSTATUSNUMBER,    --库存状态编码
                                FSTOCKSTATUSNAME,    --库存状态名称
                                FStockLocId,		--仓位ID(注意)
                                FSTOCKLOC,                --仓位
                                FBASEUNITID,					--基本单位ID
                                FBaseUnitName,		--基本单位
                                FUnitID,		--库存单位ID
                                FUnitName,			--库存单位
                                FSECUNITID,						--辅助单位ID
                                FSecUnitName,		--辅助单位
                                FBASEQTY,						--基本数量
                                FQTY,							--库存数量
                                FSECQTY,						--辅助单位数量
//                                FCATEGORYID,              --库存类别
                                FPRECISION,FBASEPRECISION,FSECPRECISION", _tmpInvTable);
            // FGuid is a running row number ordered by owner id, so it is unique within this one
            // insert. In FQTY, stock-unit quantity = base quantity × FSTOREURNOM ÷ FSTOREURNUM.
            // For example, base 24 with NOM 1 and NUM 12 gives 2. If either factor is 0, the base
            // quantity is used as is. With FISEXPPARTOFLOT = '1', the produce and expiry dates
            // come from the lot master; otherwise they come from the stock row. The
            // TO_CHAR/TO_DATE round trip keeps only the date part.
            strInitInvCol = strInitInvCol.AppendFormat(@"  SELECT ROW_NUMBER() OVER(ORDER BY VO.FITEMID) AS FGuid,
                                          I.FSTOCKORGID,                    --库存组织ID
	                                      O.FNUMBER AS FStockOrgNumber,	    --库存组织编码
	                                      OL.FNAME AS FStockOrgName,		--库存组织名称
	                                      I.FOWNERTYPEID AS FOwnerTypeId,	--货主类别ID
                                          TMOL.FNAME AS FOWNERTYPENAME,
	                                      VO.FITEMID AS FOWNERID,						--货主ID
	                                      VO.FNUMBER AS FOwnerNumber,		--货主编码
	                                      VO_L.FNAME AS FOwnerName,			--货主名称
                                          I.FKEEPERTYPEID,					--保管者类型
                                          VK.FITEMID AS FKEEPERID,			--保管者 原来用I.FKEEPERID
 	                                      M.FMATERIALID,					--物料ID
                                          M.FNUMBER AS FMaterialNumber,		--物料编码
                                          ML.FNAME AS FMaterialName,		--物料名称
                                          ML.FSPECIFICATION AS FMaterialModel, --规格型号
                                          MB.FERPCLSID,
                                          I.FLOT AS FLotID,					--批号主档ID
	                                      LT.FNUMBER AS FLotNo,				--批号
                                          ISNULL(EM.FID,0) AS FBOMID,
                                          EM.FNUMBER AS FBOMNumber,                         --BOMID
                                          I.FMTONO,   --计划跟踪号
                                          I.FPROJECTNO ,  --项目编号
	                                      I.FAUXPROPID  AS FAuxPropId,		--辅助属性(注意)
	                                      I.FSTOCKID,						--仓库ID
                                          TO_DATE(CASE WHEN TMS.FISEXPPARTOFLOT = '1' THEN TO_CHAR(LT.FPRODUCEDATE,'yyyy-MM-dd') ELSE TO_CHAR(I.FPRODUCEDATE,'yyyy-MM-dd') END,'yyyy-MM-dd') AS FPRODUCEDATE,--生成日期
                                          TO_DATE(CASE WHEN TMS.FISEXPPARTOFLOT = '1' THEN TO_CHAR(LT.FEXPIRYDATE,'yyyy-MM-dd')  ELSE TO_CHAR(I.FEXPIRYDATE,'yyyy-MM-dd') END,'yyyy-MM-dd') AS FEXPIRYDATE,--有效期
                                          SK.FNUMBER AS FStockNumber,		--仓库编码
	                                      SL.FNAME AS FStockName,			--仓库名称
                                          I.FSTOCKSTATUSID,					--库存状态 
                                          ST.FNUMBER AS FSTOCKSTATUSNUMBER,    --库存状态编码
                                          STL.FNAME AS FSTOCKSTATUSNAME,    --库存状态名称
	                                      I.FSTOCKLOCID AS FStockLocId,		--仓位ID(注意)
                                          {0} AS  FSTOCKLOC,                --仓位
	                                      I.FBASEUNITID,					--基本单位ID
	                                      BUL.FNAME AS FBaseUnitName,		--基本单位
	                                      I.FSTOCKUNITID AS FUnitID,		--库存单位ID
	                                      UL.FNAME AS FUnitName,			--库存单位
	                                      I.FSECUNITID,						--辅助单位ID
	                                      SUL.FNAME AS FSecUnitName,		--辅助单位
	                                      I.FBASEQTY,						--基本数量
	                                      CASE WHEN TMS.FSTOREURNUM=0 OR TMS.FSTOREURNOM=0 THEN I.FBASEQTY ELSE TO_DECIMAL(TO_DECIMAL(I.FBASEQTY*TMS.FSTOREURNOM,23, 10)/TMS.FSTOREURNUM,23,10) END AS FQTY,	--库存数量
	                                      I.FSECQTY,						--辅助单位数量
                                          ISNULL(UU.FPRECISION,2) AS FPRECISION,
                                          ISNULL(BU.FPRECISION,2) AS FBASEPRECISION,
                                          ISNULL(SU.FPRECISION,2) AS FSECPRECISION",
                strLstStockLocSelectColumn.Count == 0 ? "' '" : string.Join(" || ", strLstStockLocSelectColumn));
            // Template placeholders: {0} is the locale, {1} the flexible-field joins, {2} the
            // material join, {3} the warehouse join, {4} the owner join, {5} the BOM join and {6}
            // the source table. The aliases M, SK, VO and EM used in the SELECT come from the
            // generated joins.
            StringBuilder strinitinvview = new StringBuilder();
            strinitinvview = strinitinvview.AppendFormat(@"  FROM {6}  I	--即时库存
                                    INNER JOIN T_ORG_ORGANIZATIONS O ON O.FORGID=I.FSTOCKORGID	--机构
                                    LEFT JOIN T_ORG_ORGANIZATIONS_L OL ON O.FORGID=OL.FORGID AND OL.FLOCALEID={0} --机构名称
                                    {2}
                                    LEFT JOIN T_BD_MATERIAL_L ML ON M.FMATERIALID=ML.FMATERIALID AND ML.FLOCALEID={0}	--物料名称、规格型号
                                    INNER JOIN T_BD_MATERIALBASE MB ON M.FMATERIALID=MB.FMATERIALID
                                    INNER JOIN T_BD_UNIT BU ON I.FBASEUNITID=BU.FUNITID                                 --基本单位
                                    LEFT JOIN T_BD_UNIT_L BUL ON I.FBASEUNITID=BUL.FUNITID AND BUL.FLOCALEID={0}			--基本单位名称
                                    LEFT JOIN T_BD_UNIT_L UL ON I.FSTOCKUNITID=UL.FUNITID  AND UL.FLOCALEID={0}		--库存单位名称
                                    LEFT JOIN T_BD_UNIT_L SUL ON I.FSECUNITID=SUL.FUNITID  AND SUL.FLOCALEID={0}	--辅助单位名称
                                    LEFT JOIN T_BD_UNIT UU ON I.FSTOCKUNITID=UU.FUNITID                     		--库存单位
                                    LEFT JOIN T_BD_UNIT SU ON I.FSECUNITID=SU.FUNITID                           	--辅助单位
                                    {3}
                                    LEFT JOIN T_BD_STOCK_L SL ON SK.FSTOCKID=SL.FSTOCKID AND SL.FLOCALEID={0}	--仓库名称
                                    LEFT JOIN T_BD_LOTMASTER LT ON I.FLOT=LT.FMASTERID AND LT.FUSEORGID=I.FSTOCKORGID	--批号
                                    {4}--货主
                                    
                                    LEFT JOIN T_META_OBJECTTYPE_L TMOL ON I.FOWNERTYPEID=TMOL.FID AND TMOL.FLOCALEID= {0}
                                    LEFT JOIN T_BD_STOCKSTATUS AS ST ON ST.FSTOCKSTATUSID=I.FSTOCKSTATUSID
                                    LEFT JOIN T_BD_STOCKSTATUS_L AS STL ON STL.FSTOCKSTATUSID=I.FSTOCKSTATUSID AND STL.FLOCALEID={0}--库存状态名称
                                    {5}
                                    LEFT JOIN T_BAS_FLEXVALUESDETAIL FVD ON I.FSTOCKLOCID = FVD.FID	                                
                                    {1}
                                    INNER JOIN T_BD_MATERIALSTOCK TMS ON M.FMATERIALID=TMS.FMATERIALID ",
_localeID, strbuilderJoin.ToString(),
IxbeNo.SCM.App.Core.CommonService.GetItemJoinSql(_ctx, "I", "T_BD_MATERIAL", "M", "BD_MATERIAL", "FMATERIALID", "FSTOCKORGID", "INNER"),
IxbeNo.SCM.App.Core.CommonService.GetItemJoinSql(_ctx, "I", "T_BD_STOCK", "SK", "BD_STOCK", "FSTOCKID", "FSTOCKORGID", "INNER"),
IxbeNo.SCM.App.Core.CommonService.GetMultiItemJoinSql(_ctx, "I", "V_ITEMCLASS_OWNER", "VO", "FOWNERTYPEID", "FOWNERID", "FSTOCKORGID", "INNER", true),
IxbeNo.SCM.App.Core.CommonService.GetItemJoinSql(_ctx, "I", "T_ENG_BOM", "EM", "ENG_BOM", "FBOMID", "FSTOCKORGID", "LEFT"),
 historyStockQuery ? m_GetherTableName : "T_STK_INVENTORY");

            // Rows whose base quantity is zero are dropped. `GetPreFilter` adds the conditions on
            // organization, material number, warehouse number and lot number, using the aliases
            // joined above.
            string strWhereSql = string.Format(@"             WHERE I.FBASEQTY<>0 {0}",
                GetPreFilter("I.FSTOCKORGID", "M.FNUMBER", "SK.FNUMBER", "LT.FNUMBER"));

            // Each of the following groups extends the column list, the select list and the join
            // list in step; an added column needs all three parts in the same relative position.
            strInitInv.Append(",FMaterialGroup,FMATERIALGROUPNAME");
            // The group name comes from the localized group table joined just below.
            strInitInvCol.Append(",M.FMaterialGroup, GL.FNAME AS FMaterialGroupName");
            strinitinvview.AppendFormat(
                " LEFT JOIN T_BD_MATERIALGROUP_L AS GL ON GL.FID=M.FMaterialGroup AND GL.FLOCALEID={0} ",
                _localeID);

            // The group number is read from the base group table, separate from the localized name
            // join above.
            strInitInv.Append(",FMATERIALGROUP_FNUMBER");
            strInitInvCol.Append(",G.FNumber AS FMATERIALGROUP_FNUMBER");
            strinitinvview.AppendLine(" LEFT JOIN T_BD_MATERIALGROUP AS G ON G.FID=M.FMaterialGroup ");
            //保管者名称
            strInitInv.Append(",FKEEPERNAME");
            // VK_L is expected from the keeper join generated on the next line, which replaces the
            // commented-out keeper name column in the main list.
            strInitInvCol.Append(",VK_L.FNAME AS FKEEPERNAME");
            // A LEFT join, so rows with no matching keeper keep a null keeper name rather than
            // being dropped.
            strinitinvview.AppendFormat(IxbeNo.SCM.App.Core.CommonService.GetMultiItemJoinSql(_ctx, "I", "V_ITEMCLASS_KEEPER", "VK", "FKEEPERTYPEID", "FKEEPERID", "FSTOCKORGID", "LEFT", true));

            // The material category id comes from MB, which is inner-joined in the main template.
            strInitInv.Append(",FCATEGORYID,FMATERIALTYPENAME");
            // The category name uses the report locale like the other localized names.
            strInitInvCol.Append(", MB.FCATEGORYID, CL.FNAME AS FMaterialTypeName");
            // A LEFT join, so a missing translation leaves FMATERIALTYPENAME null without removing
            // the row.
            strinitinvview.AppendFormat(" LEFT JOIN T_BD_MATERIALCATEGORY_L CL ON MB.FCATEGORYID=CL.FCATEGORYID AND CL.FLOCALEID={0} ", _localeID);
            // The batch holds a single statement.
            List<string> lstSql = new List<string>();
            // Assembles INSERT (columns) SELECT ... FROM ... joins WHERE. The WHERE clause must
            // come last, after every join added above.
            sql = strInitInv.ToString() + ")" + strInitInvCol.ToString() + strinitinvview.ToString() + strWhereSql;

            // The combined statement is the only entry in the batch.
            lstSql.Add(sql);

            // Executes the whole INSERT as one statement in a single batch.
            DBUtils.ExecuteBatch(_ctx, lstSql, 1);
            // The index is created after the data is loaded, not before.
            this.CreateInvTableIndex();

            #endregion
        }



        /// <summary>
        /// 获取采集收集过程产生的单据信息及单据对库存的影响信息的表
        /// </summary>
        /// <param name="needOrgIds">需要查询的库存组织</param>
        private void BuildStockInvChangedDetail(Context ctx, List<long> needOrgIds)
        {
            //需收集数据的库存组织ID
            List<OrgDate> allOrgDate = new List<OrgDate>();
            // Only used to decide whether any organization qualifies; the dates themselves travel
            // in `allOrgDate`.
            List<long> orgIds = new List<long>();

            //默认采用启用停用日期中的停用日期作为每一个库存组织收集的开始日期
            OrgDate orgDate = null;
            // Organizations with a close date before the query date start collecting from that
            // close date.
            foreach (var key in StkCloseDate)
            {
                // Close dates of organizations outside the requested list are ignored.
                if (needOrgIds.Contains(key.Key))
                {
                    orgDate = new OrgDate { OrgId = key.Key, BeginDate = key.Value };
                    allOrgDate.Add(orgDate);
                    orgIds.Add(key.Key);
                }
            }

            // Organizations without a close date fall back to their stock start date; any
            // organization that already has a close date is skipped here, so each organization is
            // added at most once.
            foreach (var key in this.StkOrgStartDate)
            {
                // The start-date key is converted to long before the close-date check, because
                // `StkCloseDate` is keyed by long ids.
                if (needOrgIds.Contains(key.Key) && (!this.StkCloseDate.ContainsKey(Convert.ToInt64(key.Key))) && StkOrgStartDate.ContainsKey(key.Key))
                {
                    // The begin date is the day before the stock start date, so that collection
                    // starting after the begin date still covers the start day itself.
                    orgDate = new OrgDate { OrgId = Convert.ToInt64(key.Key), BeginDate = DateTime.Parse(key.Value.ToString()).AddDays(-1) };
                    // The begin date built above is kept for this organization.
                    allOrgDate.Add(orgDate);
                    // Recorded so the empty check below can tell whether any organization
                    // qualified.
                    orgIds.Add(Convert.ToInt64(key.Key));
                }
            }

            // When no requested organization has either date, nothing is collected and
            // `m_GetherTableName` is left unchanged.
            if (orgIds.Count < 1) { return; }

            // The helper receives both date dictionaries and the query date besides the
            // per-organization begin dates.
            var rptGather = new StockBillDataRptCommon(ctx, allOrgDate, this.StkCloseDate, this.StkOrgStartDate, this.queryDate);

            // The filter is built from the same report ranges that drive the final inventory
            // query.
            var stockBillFilter = GetStockBillFilter();

            // The returned table name becomes the source table of the INSERT in `InitInventory`
            // for a historical query.
            m_GetherTableName = rptGather.GetStockData(stockBillFilter);
        }

        /// <summary>
        /// 组装相关过滤条件
        /// </summary>
        private string GetStockBillFilter()
        {
            // Each condition starts with " AND " so the result can be appended after an existing
            // condition. If every input is empty, the result is an empty string.
            StringBuilder strbFilter = new StringBuilder();
            // The organization id list is inserted as is inside IN (...).
            if (!string.IsNullOrWhiteSpace(_stkOrgIdCollect))
            {
                // The SETTING[...] form names the field that the collection code filters on.
                strbFilter.AppendFormat(" AND SETTING[FSTOCKORGID] IN ({0}) ", _stkOrgIdCollect);
            }
            // Both range bounds are inclusive, and each one applies on its own when the other is
            // empty.
            if (!string.IsNullOrWhiteSpace(_materialFrom))
            {
                // Single quotes are doubled so the number stays inside the SQL string literal.
                strbFilter.AppendFormat(" AND SETTING[FMATERIALNUMBER] >= '{0}' ", _materialFrom.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(_materialTo))
            {
                // Upper bound of the material number range, compared as a string.
                strbFilter.AppendFormat(" AND SETTING[FMATERIALNUMBER] <= '{0}' ", _materialTo.Replace("'", "''"));
            }
            // Warehouse numbers are compared as strings, like material numbers.
            if (!string.IsNullOrWhiteSpace(_stockFrom))
            {
                // Lower bound of the warehouse number range.
                strbFilter.AppendFormat(" AND SETTING[FSTOCKNUMBER] >= '{0}' ", _stockFrom.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(_stockTo))
            {
                // Upper bound of the warehouse number range.
                strbFilter.AppendFormat(" AND SETTING[FSTOCKNUMBER] <= '{0}' ", _stockTo.Replace("'", "''"));
            }

            // The conditions come out in a fixed order: organization, material range, then
            // warehouse range.
            return strbFilter.ToString();
        }
        #endregion 变量及流程处理
    }
}
