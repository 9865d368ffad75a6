/*
 * Answers planning queries against organization, bill type, calendar and MRP tables, and switches
 * reserve-related menus and data on or off. Organization lookups read business relation data in
 * one of two ways: direct SQL returning a list, which the plan-relation method runs twice in
 * opposite directions, or form views with the relation header id cached per relation type.
 * Working-day checks first find a calendar for the given owner, falling back to the main
 * organization, then look the date up in that calendar's cached rows. The reserve switch always
 * rewrites console menu visibility first, and clears reserve links only when reserve is being
 * turned off. The class keeps no fields; every method resolves its services from AppServiceContext
 * on each call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.ENG.Calendar;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.BD;
using IxbeNo.MFG.Common.BusinessEntity.ENG;
using IxbeNo.MFG.Contracts.ENG;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.Contracts.PLN.Reserve;
using ICommonService = IxbeNo.MFG.Contracts.ICommonService;
using ICalendarService = IxbeNo.MFG.Contracts.ENG.ICalendarService;
using Enu_CalendarOwnerLayerType = IxbeNo.Core.MFG.EnumConst.Enums.Enu_CalendarOwnerLayerType;

namespace IxbeNo.MFG.PLN.App.Core
{
    public class PLNCommonService : IPLNCommonService
    {
        public bool IsReserveEnabled(Context ctx)
        {
            ICommonService mfgService = AppServiceContext.GetService<ICommonService>();
            return mfgService.GetSystemProfile<bool>(ctx, 0, "MFG_PLNParam", "IsEnableReserve", false);
        }

        /// <summary>
        /// Concatenates two lookups. Types 104, 109, 112 and 102 are searched in the requested
        /// direction, then 101 and 103 in the reverse one. With position true, the first group
        /// matches srcOrgId in FORGID and returns FRELATIONORGID, while the second matches it in
        /// FRELATIONORGID and returns FORGID. The lists are appended without removing duplicates,
        /// so an organization reached by both groups appears twice.
        /// </summary>
        public List<long> GetOrgByPlanRelation(Context ctx, long srcOrgId, bool position = true)
        {
            List<long> result = new List<long>();
            List<string> brTypes = new List<string>();
            brTypes.Add("104");//"采购到销售"
            brTypes.Add("109");//"委外到车间"
            brTypes.Add("112");
            brTypes.Add("102");
            var res = GetOrgByBizRelation(ctx, srcOrgId, brTypes, position);
            result.AddRange(res);
            brTypes = new List<string>();
            brTypes.Add("101");//"销售到计划"
            brTypes.Add("103");//"计划组织转采购"
            res = GetOrgByBizRelation(ctx, srcOrgId, brTypes, !position);
            result.AddRange(res);


            return result;
        }

        /// <summary>
        /// 通过业务关系获取组织
        /// </summary>
        /// <param name="srcOrgId"></param>
        /// <param name="bizRelation"></param>
        /// <param name="position">true:向前找；false:向后找</param>
        /// <returns></returns>
        public List<long> GetOrgByBizRelation(Context ctx, long srcOrgId, List<string> bizRelation, bool position = true)
        {
            List<long> result = new List<long>();

            string srcColNM = string.Empty;
            string dstColNM = string.Empty;

            if (position)
            {
                srcColNM = "FORGID";
                dstColNM = "FRELATIONORGID";
            }
            else
            {
                srcColNM = "FRELATIONORGID";
                dstColNM = "FORGID";
            }

            // Type ids have their single quotes doubled before being joined with ',' into the IN
            // list; null items are joined as empty text. srcOrgId is a long and is formatted
            // directly. An empty bizRelation produces IN ('').
            string sSql = string.Format(@"SELECT B.{1} FROM T_ORG_BIZRELATION A 
                                            INNER JOIN T_ORG_BIZRELATIONENTRY B ON A.FBIZRELATIONID=B.FBIZRELATIONID 
                                            WHERE A.FBRTYPEID IN ('{3}') AND B.{0} ={2}",
                                            srcColNM, dstColNM, srcOrgId, string.Join("','", bizRelation.Select(o => o == null ? o : o.Replace("'", "''"))));

            using (IDataReader reader = AppServiceContext.DbUtils.ExecuteReader(ctx, sSql))
            {
                while (reader.Read())
                {
                    //获取关联组织
                    result.Add(Convert.ToInt64(reader[0]));
                }
            }

            return result;
        }

        /// <summary>
        /// Reads forgfunctions for one organization. Only the first row is used, and an id that
        /// matches no row gives an empty string.
        /// </summary>
        public string GetOrgFunctions(Context ctx, long orgId)
        {
            string sql = string.Format(@"select forgfunctions from T_ORG_Organizations where forgid={0};", orgId);
            var obj = AppServiceContext.DBService.ExecuteDynamicObject(ctx, sql).FirstOrDefault();

            if (obj != null)
                return Convert.ToString(obj["forgfunctions"]);

            return "";
        }

        /// <summary>
        /// 根据开始时间和物料的提前期，按工作日历计算完工日期
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public DateTime GetFinishDate(Context ctx, ComputeFinishDateArgs args)
        {
            FormMetadata materialMD = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, "BD_MATERIAL");
            IViewService viewService = AppServiceContext.ViewService;
            DynamicObject viewMaterial = viewService.LoadSingle(ctx, args.MaterialId, materialMD.BusinessInfo.GetDynamicObjectType());
            int opSumTime = AppServiceContext.GetMFGService<IENGCommonService>().GetMaterialNoQCLead(ctx, viewMaterial, args.BaseQty);

            // A StartTime at or before DateTime.MinValue counts as missing and yields the current
            // machine time, not the system date from GetSysDate.
            if (args.StartTime <= DateTime.MinValue)//不存在，直接返回现在
                return DateTime.Now;

            var now = AppServiceContext.GetMFGService<ICommonService>().GetSysDate(ctx);
            var calRowList = new List<CalendarCalcRowInfo>();
            // Exactly one row is sent. It carries the material's use organization along with the
            // caller's entity key, row index and date field captions.
            calRowList.Add(new CalendarCalcRowInfo
            {
                DateTime = args.StartTime,
                SysDateTime = now,
                IsForwardCalc = true,
                DayInterval = opSumTime,
                CalRefId = args.CalRefId,
                CalRefIdType = (int)args.CalRefType,
                MainOrgId = args.MainOrgId,
                MaterialUseOrgId = ((MaterialView)viewMaterial).UseOrgId_Id,
                EntityKey = args.EntityKey,
                RefRowIndex = args.rowIndex,
                SrcDateFieldCaption = args.SrcDateFieldName,
                DstDateFieldCaption = args.DestDateFieldName
            });
            var calcResult = AppServiceContext.ENGService.CalendarService.CalculateWorkCalendarDate(ctx, calRowList);

            // Only the first entry is read. An empty result gives a default pair whose Value is
            // null, so it falls back to DateTime.Now just like a failed calculation.
            var first = calcResult.FirstOrDefault();
            if (first.Value != null && first.Value.OperationResult.IsSuccess)
                return first.Value.Result;
            return DateTime.Now;//如果日历计算异常的话

        }

        /// <summary>
        /// 按业务关系类型获取源组织的默认关联组织
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="srcOrgId"></param>
        /// <param name="brTypeMeta"></param>
        /// <param name="orgRelShip"></param>
        /// <returns></returns>
        public long GetOrgByBizRelation(Context ctx, long srcOrgId, FormMetadata brTypeMeta, string orgRelShip)
        {
            // 若能命中缓存，可以提高效能
            var cacheKey = string.Format(@"BizRelation_{0}", orgRelShip);
            var bizRelationId = 0L;
            var cacheVal = AppServiceContext.MFGCacheManager.GetData<object>(ctx, cacheKey);
            // A cached 0 counts as a miss, so after a reset the next call queries by relation type
            // again.
            if (cacheVal != null && !Convert.ToInt64(cacheVal).Equals(0L))
            {
                bizRelationId = Convert.ToInt64(cacheVal);
            }

            DynamicObject dynaObject = null;

            if (bizRelationId == 0L)
            {
                QueryBuilderParemeter param = new QueryBuilderParemeter();
                param.FormId = "ORG_BizRelation";
                // Single quotes in orgRelShip are doubled before it is placed in the filter text.
                param.FilterClauseWihtKey = string.Format(@"FBRTypeId='{0}'", orgRelShip == null ? orgRelShip : orgRelShip.Replace("'", "''"));

                DynamicObject[] allOrganizations = AppServiceContext.ViewService.Load(ctx, brTypeMeta.BusinessInfo.GetDynamicObjectType(), param);
                var dynaObject2 = allOrganizations.FirstOrDefault();

                if (dynaObject2 == null)
                {
                    return 0;
                }

                AppServiceContext.MFGCacheManager.SetData(ctx, cacheKey, dynaObject2["Id"]);
                dynaObject = dynaObject2;
            }
            else
            {
                var dynaObject2 = AppServiceContext.ViewService.LoadWithCache(ctx, new object[] { bizRelationId }, brTypeMeta.BusinessInfo.GetDynamicObjectType(), false, null).FirstOrDefault();

                if (dynaObject2 == null)
                {
                    AppServiceContext.MFGCacheManager.SetData(ctx, cacheKey, 0);
                    return 0;
                }

                dynaObject = dynaObject2;
            }

            DynamicObjectCollection subObject = (DynamicObjectCollection)dynaObject["OrgBizRelationEntry"];

            // Organization ids are compared as strings, and the entry must also be flagged
            // IsDefault; the first such entry wins.
            var orgRelationDefault = subObject.Where(e => e["OrgId_Id"].ToString().Equals(srcOrgId.ToString()) && Convert.ToBoolean(e["IsDefault"])).FirstOrDefault();

            if (orgRelationDefault == null)
            {
                return 0;
            }
            return Convert.ToInt64(orgRelationDefault["RelationOrgId_Id"]);
        }

        /// <summary>
        /// 判定某个日期是否是工作日
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dateTime"></param>
        /// <param name="judgeDptId"></param>
        /// <param name="calendarType"></param>
        /// <param name="mainOrgId"></param>
        /// <returns></returns>
        public bool JudgeDateCalender(Context ctx, DateTime dateTime, long judgeDptId, Enu_CalendarOwnerLayerType calendarType, long mainOrgId)
        {
            DynamicObject calItem;
            if (!GetCalendarDate(ctx, judgeDptId, calendarType, mainOrgId, out calItem))
                return false;
            WorkCalDataView views = (WorkCalDataView)calItem;
            var calendarCacheObject = MFGCalendarHelperUtil.LoadCalendarCacheObject(ctx, views.Id, false);
            return CheckWorkDate(calendarCacheObject, dateTime);
        }

        /// <summary>
        /// 查询指定单据下默认的单据类型
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="billFormId"></param>
        public string GetDefaultBillTypeID(Context ctx, string billFormId)
        {
            var bosBillTypeTableName = "T_BAS_BILLTYPE";
            string sql = string.Format("SELECT FBILLTYPEID, FISDEFAULT FROM {0} WHERE FBILLFORMID = @FBILLFORMID ", bosBillTypeTableName);
            List<SqlParam> parameters = new List<SqlParam> { new SqlParam("@FBILLFORMID", KDDbType.AnsiString, billFormId) };
            var defautTypeId = string.Empty;
            using (IDataReader data = AppServiceContext.DBService.ExecuteReader(ctx, sql, parameters))
            {
                while (data.Read())
                {
                    if (Convert.ToBoolean(Convert.ToInt16(data["FISDEFAULT"])))
                        defautTypeId = Convert.ToString(data["FBILLTYPEID"]);
                }
            }
            return defautTypeId;
        }

        /// <summary>
        /// Finds MRP log ids for the given compute ids and removes them through the delete service
        /// of the PLN_MRPLOG form rather than with a SQL DELETE. No delete call is made when
        /// ListUtils.IsEmpty reports the list empty or when the ids match no log.
        /// </summary>
        public void DeleteMrpLogByComputeId(Context ctx, List<string> lstComputeId)
        {
            if (ListUtils.IsEmpty(lstComputeId))
                return;

            // Duplicates are removed before counting, so {"A","A"} takes the single-parameter
            // path.
            lstComputeId = lstComputeId.Distinct().ToList();

            var lstKey = new List<object>();

            List<SqlParam> paras = new List<SqlParam>();
            string sql = string.Empty;
            if (lstComputeId.Count == 1)
            {
                sql = "select fid from t_pln_mrplog where fcomputeid=@FID ";
                paras.Add(new SqlParam("@FID", KDDbType.AnsiString, lstComputeId.FirstOrDefault()));
            }
            else
            {
                // Several ids are passed as one table-valued varchar parameter, and
                // GetSqlWithCardinality supplies the table expression that the query joins on FID.
                var tmpTableName = StringUtils.GetSqlWithCardinality(lstComputeId.Count, "@FID", 1, true);
                paras.Add(new SqlParam("@FID", KDDbType.udt_varchartable, lstComputeId));
                sql = string.Format("select a.fid from t_pln_mrplog a inner join {0} b on a.fcomputeid=b.FID ", tmpTableName);
            }

            using (IDataReader reader = AppServiceContext.DbUtils.ExecuteReader(ctx, sql, paras))
            {
                while (reader.Read())
                {
                    lstKey.Add(reader[0]);
                }
            }
            if (!ListUtils.IsEmpty(lstKey))
            {
                var metaMrp = AppServiceContext.MetadataService.Load(ctx, "PLN_MRPLOG") as FormMetadata;
                AppServiceContext.DeleteService.Delete(ctx, metaMrp.BusinessInfo, lstKey.ToArray(), null);
            }
        }

        #region 私有方法
        /// <summary>
		/// 获取工作日历数据
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="judgeDptId"></param>
		/// <param name="calendarType"></param>
		/// <param name="mainOrgId"></param>
		/// <param name="calItem"></param>
		/// <returns></returns>
		private bool GetCalendarDate(Context ctx, long judgeDptId, Enu_CalendarOwnerLayerType calendarType, long mainOrgId, out DynamicObject calItem)
        {
            calItem = null;
            var calSrv = AppServiceContext.GetMFGService<ICalendarService>();
            calItem = calSrv.GetWorkCalendarData(ctx, judgeDptId, calendarType);
            if (calItem == null)
            {
                calItem = calSrv.GetWorkCalendarData(ctx, mainOrgId, Enu_CalendarOwnerLayerType.KdOrgan);
            }
            return null != calItem;
        }

		/// <summary>
		/// 检查工作日
		/// </summary>
		/// <param name="calendarCacheObject"></param>
		/// <param name="dateTime"></param>
		/// <returns></returns>
		private bool CheckWorkDate(CalendarCacheObject calendarCacheObject, DateTime? dateTime)
        {
            DynamicObject obj;
            var result = calendarCacheObject.TryGetDateEntityRow(dateTime, out obj);
            if (!result)
                return result;
            var detail = (WorkCalDataView.WorkCalData)obj;
            if (detail.InterId != 0)
                return true;
            return false;
        }
        #endregion 私有方法
        #region MRP运算中

        /// <summary>
        /// TOP 1 1 returns 1 when any row has FISUSED '1'. ExecuteScalar is given 0 as its default,
        /// so an empty result gives false.
        /// </summary>
        public bool IsMrpRunning(Context ctx)
        {
            string sqlBillPolicy = " SELECT TOP 1 1 FROM T_MRP_MRPTABLEMANAGE WHERE FISUSED='1' ";
            int iCountBillPolicy = AppServiceContext.DbUtils.ExecuteScalar(ctx, sqlBillPolicy, 0);
            return iCountBillPolicy > 0;
        }
        #endregion
        #region 预留
        /// <summary>
        /// Console menu visibility is rewritten on both enable and disable. All reserve links are
        /// deleted only on disable, after the menu update, and enabling restores no data.
        /// </summary>
        public void UpdateMetadataByReserveParam(Context ctx, bool isEnableReserve)
        {
            HideMainFunc(ctx, isEnableReserve);
            if (!isEnableReserve)
            {
                DeleteAllReservelinks(ctx);
            }
        }

        /// <summary>
        /// Loads the form, sets visibility on fields, entry-menu items, list-menu items and
        /// optional controls, then saves the metadata once. The entry entity key comes from the
        /// first field key, so lstFieldKey must hold at least one item. PRD_PPBOM and SUB_PPBOM
        /// override that key with FEntity.
        /// </summary>
        private void updateMetaData(Context ctx, string Fromid, List<string> lstFieldKey, List<string> lstEntryEntityBtnKey, List<string> lstListBtnKey, bool isEnableReserve, List<string> lstControlKey = null)
        {
            FormMetadata formMetaData = AppServiceContext.MetadataService.Load(ctx, Fromid) as FormMetadata;


            string strEntryEntityKey = formMetaData.BusinessInfo.GetField(lstFieldKey.First()).EntityKey;
            //生产用料清单和委外用料清单的分录固定为FEntity
            if (Fromid.Equals("PRD_PPBOM", StringComparison.OrdinalIgnoreCase))
            {
                strEntryEntityKey = "FEntity";
            }
            else if (Fromid.Equals("SUB_PPBOM", StringComparison.OrdinalIgnoreCase))
            {
                strEntryEntityKey = "FEntity";
            }

            //更新字段visible
            foreach (var item in lstFieldKey)
            {
                formMetaData.GetLayoutInfo().GetAppearance(item).Visible = isEnableReserve ? int.MaxValue : 29;
            }
            //更新反关联单据菜单visible
            foreach (var item in lstEntryEntityBtnKey)
            {
                formMetaData.GetLayoutInfo().GetEntryEntityAppearance(strEntryEntityKey).Menu.GetBarItem(item).Visible = isEnableReserve ? -1 : 0;
            }
            foreach (var item in lstListBtnKey)
            {
                formMetaData.GetLayoutInfo().GetFormAppearance().ListMenu.GetBarItem(item).Visible = isEnableReserve ? -1 : 0;
            }
            if (lstControlKey != null)
            {
                foreach (var item in lstControlKey)
                {
                    formMetaData.GetLayoutInfo().GetControlAppearance(item).Visible = isEnableReserve ? -1 : 0;
                }
            }
            //保存元数据
            AppServiceContext.MetadataService.Save(ctx, formMetaData);
        }

        private void HideMainFunc(Context ctx, bool isEnableReserve)
        {
            //隐藏销售订单反关联菜单
            StringBuilder sb = new StringBuilder();
            // Both values are literals chosen by the flag and the function ids are fixed text, so
            // the statement takes no caller input.
            sb.AppendFormat("update T_META_CONSOLEDETAIL set fvisible={0} ", isEnableReserve ? "29" : "4");
            sb.AppendLine(
              "WHERE FDetailFuncId in ('0df0ad0bc03d4a5082d3825dbf31271f','cb3595eac86a4b6a80317a9a7ef5ebf3','18a45a87379c4f42b88f90ff8bb695a8','5674bffe58794d8bac2b45d5d5b3572d','05512d57614b4646bd7bc59a96f37fe7','928ead1b531c4e01a60b02b9e4f34219','5efc222275d1da'); ");
            AppServiceContext.DBService.Execute(ctx, sb.ToString());
        }

        /// <summary>
        /// Applies visibility per group key (Field, Control, BillMenu, ListMenu, EntityMenu),
        /// skipping groups absent from keys, and saves once at the end. When disabling, fields get
        /// 29 and every other item gets 0; when enabling, controls and menu items get -1.
        /// </summary>
        private void UpdateMetadata(Context ctx, string formId, Dictionary<string, List<string>> keys, bool isEnableReserve)
        {
            FormMetadata formMetaData = AppServiceContext.MetadataService.Load(ctx, formId) as FormMetadata;

            List<string> lstKey;
            if (keys.TryGetValue("Field", out lstKey))
            {
                foreach (var key in lstKey)
                {
                    // A Field entry may carry its enabled visibility after an underscore: "FQty_5"
                    // sets FQty to 5, while "FQty" gives int.MaxValue. Only the text before the
                    // first underscore is used as the field key.
                    var strArr = key.Split(new string[] { "_" }, StringSplitOptions.RemoveEmptyEntries);
                    var visible = Convert.ToInt32(strArr.Count() == 2 ? strArr[1] : int.MaxValue.ToString());
                    formMetaData.GetLayoutInfo().GetAppearance(strArr[0]).Visible = isEnableReserve ? visible : 29;
                }
            }
            if (keys.TryGetValue("Control", out lstKey))
            {
                lstKey.ForEach(o =>
                {
                    formMetaData.GetLayoutInfo().GetControlAppearance(o).Visible = isEnableReserve ? -1 : 0;
                });
            }
            if (keys.TryGetValue("BillMenu", out lstKey))
            {
                lstKey.ForEach(o =>
                {
                    formMetaData.GetLayoutInfo().GetFormAppearance().Menu.GetBarItem(o).Visible = isEnableReserve ? -1 : 0;
                });
            }
            if (keys.TryGetValue("ListMenu", out lstKey))
            {
                lstKey.ForEach(o =>
                {
                    formMetaData.GetLayoutInfo().GetFormAppearance().ListMenu.GetBarItem(o).Visible = isEnableReserve ? -1 : 0;
                });
            }
            if (keys.TryGetValue("EntityMenu", out lstKey))
            {
                foreach (var key in lstKey)
                {
                    // EntityMenu entries take the form entity_baritem; entries that do not split
                    // into exactly two parts are ignored.
                    var strArr = key.Split(new string[] { "_" }, StringSplitOptions.RemoveEmptyEntries);
                    if (strArr.Count() == 2)
                        formMetaData.GetLayoutInfo().GetEntryEntityAppearance(strArr[0]).Menu.GetBarItem(strArr[1]).Visible = isEnableReserve ? -1 : 0;
                }
            }
            AppServiceContext.MetadataService.Save(ctx, formMetaData);
        }

        private void DeleteAllReservelinks(Context ctx)
        {
            IReserveLinkService _service = AppServiceContext.GetService<IReserveLinkService>();
            _service.DeleteAllReserveLink(ctx);//清除所有预留数据
        }
        #endregion

    }
}
