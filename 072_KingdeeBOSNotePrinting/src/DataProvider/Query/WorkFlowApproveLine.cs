/*
 * Turns a bill's workflow approval route into print rows, one dynamic object per action, for the
 * note-printing data source. GetWorkflowData loads the route, optionally trims it to the latest
 * activity instances, registers the approve_ columns on a temporary dynamic type, and expands each
 * activity into per-action route entries. Those entries are filtered through a DataView, written
 * into dynamic objects, given computed dynamic fields, and finally given signature images from
 * T_SEC_USER. The entries are ApproveRouteInfoObj wrappers, which carry the flat route info, its
 * source activity and action, and the resulting DataObject across these steps.
 */
using System;
using System.Text;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.NotePrinting.Framework.Object;
using Kingdee.BOS.NotePrinting.Framework;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Data;
using Kingdee.BOS.Workflow.Models.Chart;
using System.Linq;
using Kingdee.BOS.NotePrinting.Framework.Config;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Models.NotePrint;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.Core.ExcelPrint;
using Kingdee.BOS.Workflow.Kernel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.NotePrinting.Framework.Calculate;
using Kingdee.BOS.NotePrinting.Framework.Calculate.ExpressionContext;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.NotePrinting.DataProvider.Query
{
    /// <summary>
    /// 单据工作流轨迹-由于轨迹的数量的不确定，使用动态过的形式来处理
    /// </summary>
    internal class WorkFlowApproveLine
    {
        /// <summary>
        /// ESignature
        /// </summary>
        internal const string KeyESignature = "FReceiverESignature";
        /// <summary>
        /// 电子签名权限
        /// <remarks>为0则不允许展示电子签名，反之亦然。</remarks>
        /// </summary>
        internal const string KeyESignaturePermission = "FESignaturePermission";
        /// <summary>
        /// Completion time is the one string column whose ORM key is also recorded in the
        /// container's date-format list during registration.
        /// </summary>
        private const string KeyCompletedTime = "FCompletedTime";
        /// <summary>
        /// Columns registered on the temporary approve type, each under the alias "approve_" plus
        /// the name; the signature column is stored as bytes and all others as strings.
        /// </summary>
        private static readonly string[] ApproveLineFields = new string[] {
            "FActivityName","FActivityStatu","FStartActivity","FTargetActivity","FActionName","FReceiverName","FActionResult","FDisposition",
            KeyCompletedTime,"FConsignNames",KeyESignature,KeyESignaturePermission
        };
        /// <summary>
        /// 过滤用的Id，条件中使用了approve_InstanceId
        /// </summary>
        private const string Id = "InstanceId";
        /// <summary>
        /// 开始活动Id
        /// </summary>
        private const int StartActivityId = 0;
        /// <summary>
        /// 结束活动Id
        /// </summary>
        private const int FinishActivityId = 1;
        /// <summary>
        /// Owning workflow data source; it supplies the context, print data source, options,
        /// provider config and the parallel dynamic-field calculator.
        /// </summary>
        private readonly WorkFlowDataSource Container;
        /// <summary>
        /// Form id of the bill, read once in the constructor and used to look up signature
        /// validation rules.
        /// </summary>
        private string FormId;
        private OperateOption Option;
        /// <summary>
        /// Context
        /// </summary>
        public Context Context
        {
            get
            {
                return this.Container.Context;
            }
        }

        /// <summary>
        /// DataSource
        /// </summary>
        public R1PrintDataSource DataSource
        {
            get
            {
                return this.Container.DataSource;
            }
        }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="dsContainer"></param>
        public WorkFlowApproveLine(WorkFlowDataSource dsContainer)
        {
            Container = dsContainer;
            // Requires the container's BillBusinessInfo to be loaded already, otherwise the form
            // id cannot be read.
            FormId = Container.BillBusinessInfo.GetForm().Id;

            Option = dsContainer.Option;
        }

        /// <summary>
        /// Adds one simple property per field that the type does not already contain, then hands
        /// the type to the container so its dynamic fields are registered as well.
        /// </summary>
        private void RegisterApproveLine(DynamicObjectType type, string[] approveFields)
        {
            foreach (string key in approveFields)
            {
                // The alias keeps the approve_ prefix so that filters and templates can refer to
                // these columns; the ORM key is derived from that prefixed name.
                string name = "approve_" + key;
                string ormKey = WorkFlowDataSource.GetOrmKey(name);
                Type propType;
                if (!type.Properties.Contains(key))
                {
                    if (key.Equals(KeyESignature))
                    {
                        propType = typeof(byte[]);
                    }
                    else
                    {
                        propType = typeof(string);
                        // Completion time is recorded once in the container's format list so that
                        // it is formatted once, not on every row.
                        if (key.Equals(KeyCompletedTime))
                        {
                            // 记录发起时间的格式化结果缓存（否则每行记录都会进行时间格式化操作，影响打印性能）
                            if (!Container.WorkflowDateTimeFormatList.Contains(ormKey))
                                Container.WorkflowDateTimeFormatList.Add(ormKey);
                        }
                    }
                    // The property is registered with no default value and the prefixed name as
                    // its alias.
                    type.RegisterSimpleProperty(ormKey, propType, null, false, new object[]
                    {
                        new SimplePropertyAttribute
                        {
                            Alias = name
                        }
                    });
                }
            }
            // Runs after all fields are added so the container sees the complete type.
            Container.RegistDynmiacField(type);
        }

        /// <summary>
        /// Expands one activity into a list of route entries, one per action, each a copy of the
        /// activity-level data plus that action's details.
        /// </summary>
        private List<ApproveRouteInfoObj> CollectApproveRouteInfo(ChartActivityInfo activityDetail)
        {
            List<ApproveRouteInfoObj> list = new List<ApproveRouteInfoObj>();
            ApproveRouteInfo approveRouteInfo = new ApproveRouteInfo
            {
                ActivityName = activityDetail.ActivityName,
                SourceActivityName = activityDetail.SourceActivityName,
                ActivityId = activityDetail.ActivityId
            };

            // Three resource strings are chosen by state: the four completed or automatic states
            // share one, active and broken-off each have their own, and any other state gets an
            // empty status.
            switch (activityDetail.ActivityStateType)
            {
                case MapStateResult.Completed:
                case MapStateResult.AutoSkiped:
                case MapStateResult.AutoTurned:
                case MapStateResult.AutoNoticed:
                    approveRouteInfo.StatuDesc = ResManager.LoadKDString("完成", "002426030027703", SubSystemType.FIN);
                    break;

                case MapStateResult.Active:
                    approveRouteInfo.StatuDesc = ResManager.LoadKDString("当前", "002426030027704", SubSystemType.FIN);
                    break;

                case MapStateResult.BrokenOff:
                    approveRouteInfo.StatuDesc = ResManager.LoadKDString("出错", "002426030027705", SubSystemType.FIN);
                    break;

                default:
                    approveRouteInfo.StatuDesc = string.Empty;
                    break;
            }

            for (int i = 0; i < activityDetail.ActionDetails.Count; i++)
            {
                // For an activity that is not active, only completed actions are printed; for the
                // active activity every action is kept, including ones still pending.
                if (activityDetail.ActivityStateType != MapStateResult.Active && !activityDetail.ActionDetails[i].IsCompleted)
                    continue;

                ChartActionInfo actionDetailItem = activityDetail.ActionDetails[i];
                // Each action gets a new copy of the activity info so that later per-row writes do
                // not overwrite each other.
                var approveRouteInfoObj = CopyApproveRouteInfo(approveRouteInfo, activityDetail, actionDetailItem);
                var item = approveRouteInfoObj.ApproveRouteInfo;
                item.Title = actionDetailItem.Title;
                item.ReceiverName = actionDetailItem.ReceiverName;
                item.ActionResult = actionDetailItem.ActionResult;
                item.DisPosition = actionDetailItem.DisPosition;
                item.CompletedTime = actionDetailItem.CompleteTime;
                item.ConsignNames = actionDetailItem.ConsignNames;
                item.ActionResultId = actionDetailItem.ActionResultId;
                item.Receivers = actionDetailItem.Receivers;
                list.Add(approveRouteInfoObj);
            }
            return list;
        }

        /// <summary>
        /// Builds one dynamic object per route entry, computes dynamic fields on them, and returns
        /// them as a collection; signature bytes are attached at the end.
        /// </summary>
        private DynamicObjectCollection FillDynamicObject(NotePrintEsignatureValidation validation, List<ApproveRouteInfoObj> objList, DynamicObjectType approveType)
        {
            // Holds activity-id/instance-id pairs already written, so activity-level columns
            // appear only on the first row of each activity instance.
            HashSet<string> activityInstIdSet = new HashSet<string>();
            // Rows that need a signature image looked up by user id, paired with that user id.
            List<Tuple<DynamicObject, long>> esignUserDataList = new List<Tuple<DynamicObject, long>>();
            bool useEsignature;
            string strUserId;
            long userId;
            // Fills one row. The keys written here are the literal ac_approve_ forms of the
            // registered fields, and they must match the keys that GetOrmKey produced at
            // registration.
            Action<DynamicObject, ApproveRouteInfo, ApproveRouteInfoObj> fillApproveLine = (workFlowDataObj, approveRouteInfo, infoObj) => {
                // 是否使用电子签名
                useEsignature = validation != null && validation.UseEsignatureActIdFowrad.ContainsKey(approveRouteInfo.ActivityId);
                // 待办轨迹：目标活动,使用电子签名的情况下，目标活动会出现多次以中断操作实例为准
                // 以活动Id与活动实例Id组合作为唯一键，同一活动实例的活动信息只填充一次
                string uniqueKey = $"{approveRouteInfo.ActivityId}_{infoObj.ActivityInfo.ActInstId}";
                // For example, two actions of activity 5 in instance X produce two rows, but only
                // the first gets the activity name, status, start and target; the second leaves
                // them unset.
                if (!activityInstIdSet.Contains(uniqueKey))
                {
                    workFlowDataObj["ac_approve_FActivityName"] = approveRouteInfo.ActivityName;
                    workFlowDataObj["ac_approve_FActivityStatu"] = approveRouteInfo.StatuDesc;
                    workFlowDataObj["ac_approve_FStartActivity"] = approveRouteInfo.SourceActivityName;
                    workFlowDataObj["ac_approve_FTargetActivity"] = approveRouteInfo.ActivityName;
                    activityInstIdSet.Add(uniqueKey);
                }
                workFlowDataObj["ac_approve_FActionName"] = approveRouteInfo.Title;
                workFlowDataObj["ac_approve_FReceiverName"] = approveRouteInfo.ReceiverName;
                workFlowDataObj["ac_approve_FActionResult"] = approveRouteInfo.ActionResult;
                workFlowDataObj["ac_approve_FDisposition"] = approveRouteInfo.DisPosition;
                workFlowDataObj["ac_approve_FCompletedTime"] = approveRouteInfo.CompletedTime;
                workFlowDataObj["ac_approve_FConsignNames"] = approveRouteInfo.ConsignNames;
                // Permission defaults to "0", which hides the signature; it becomes "1" only when
                // the validation lists this action result for this activity and a receiver id
                // parses.
                workFlowDataObj["ac_approve_FESignaturePermission"] = "0";
                if (useEsignature && approveRouteInfo.ActionResultId != null
                    && validation.UseEsignatureActIdFowrad[approveRouteInfo.ActivityId].Contains(approveRouteInfo.ActionResultId))
                {
                    // These returns leave the lambda only for the current row, so the row keeps
                    // permission "0" and is not queued for a signature lookup.
                    if (approveRouteInfo.Receivers == null)
                        return;
                    // Only the first receiver is used; for example "1001,1002" gives user id 1001.
                    strUserId = approveRouteInfo.Receivers.Split(',')[0];
                    if (!long.TryParse(strUserId, out userId))
                        return;
                    workFlowDataObj["ac_approve_FESignaturePermission"] = "1";
                    string key = "ac_approve_FReceiverESignature";
                    // A mobile signature already stored on the action takes precedence;
                    // AppendApproveLineESignature then skips rows whose signature column is
                    // already set.
                    if (workFlowDataObj.DynamicObjectType.Properties.ContainsKey(key) && infoObj.ActionInfo != null && !ListUtils.IsEmpty(infoObj.ActionInfo.MobileEsignature))
                    {
                        workFlowDataObj[key] = infoObj.ActionInfo.MobileEsignature;
                    }
                    // 需要统一追加从签名表t_sec_user查询的电子签名数据
                    esignUserDataList.Add(new Tuple<DynamicObject, long>(workFlowDataObj, userId));
                }
            };

            foreach (var infoObj in objList)
            {
                // 工作流审批DataObject
                DynamicObject infoDataObj = new DynamicObject(approveType);
                // Every entry gets its DataObject here, before dynamic fields are calculated,
                // because those calculations write into DataObject.
                fillApproveLine(infoDataObj, infoObj.ApproveRouteInfo, infoObj);
                infoObj.DataObject = infoDataObj;
            }

            // Dynamic expressions are evaluated over the whole entry list, so all rows must be
            // filled first.
            CalcDynamicField(objList);

            DynamicObjectCollection dataObjCollection = new DynamicObjectCollection(approveType);
            foreach (var infoObj in objList)
            {
                if (infoObj.DataObject == null)
                {
                    continue;
                }
                // Entries are added in list order, which is the route order after filtering.
                dataObjCollection.Add(infoObj.DataObject);
            }
            // 追加电子签名数据
            AppendApproveLineESignature(esignUserDataList);

            return dataObjCollection;
        }

        /// <summary>
        /// Evaluates dynamic formulas and grouped aggregate expressions for all entries, then
        /// passes the collected errors to validation for this data source.
        /// </summary>
        private void CalcDynamicField(List<ApproveRouteInfoObj> adapeterList)
        {
            StringBuilder errMsgBuilder = new StringBuilder();

            // 并行处理动态公式及动态文本
            Container.ParallelCalcDynamic(dynamicFieldExp => {
                // The container may run these callbacks in parallel, which is why each appends to
                // the shared error builder only under a lock.
                FillDynamicExpression(dynamicFieldExp, adapeterList, errMsgBuilder);
            }, aggregateGroup => {
                FillGroupExpression(aggregateGroup, adapeterList, errMsgBuilder);
            }, adapeterList.Count);

            NCalcUtil.Validate(DataSource.DataSourceId, errMsgBuilder);
        }

        /// <summary>
        /// 计算并填充动态字段
        /// </summary>
        /// <param name="fieldExp">公式文本信息</param>
        /// <param name="objs">目标报表数据源</param>
        /// <param name="errMsgBuilder"></param>
        private void FillDynamicExpression(DynamicFieldExpression fieldExp, List<ApproveRouteInfoObj> objs, StringBuilder errMsgBuilder)
        {
            // Nothing is written when the field has no key, the expression is blank, or there are
            // no entries.
            if (fieldExp == null || ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldExp.DynamicFieldKey) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldExp.Expression))
                return;
            if (objs == null || !objs.Any())
                return;

            // Each entry gets its own expression context, so the formula is evaluated per row and
            // its result is written into that row's field.
            Func<int, ApproveRouteInfoObj, NExpContext> factoryLevelOneGroup = (idx, obj) => new InnerObjExpContext<ApproveRouteInfoObj>(obj);

            Action<int, ApproveRouteInfoObj, object> fillHandler = (idx, obj, value) =>
            {
                obj.DataObject[WorkFlowDataSource.GetOrmKey(fieldExp.DynamicFieldKey)] = value;
            };
            NCalcHelper<ApproveRouteInfoObj> calcHelper = new NCalcHelper<ApproveRouteInfoObj>(factoryLevelOneGroup, fillHandler);
            calcHelper.CalcDynamicExpression(fieldExp.Expression, objs);
            if (calcHelper.ErrMsgBuilder.Length > 0)
            {
                // The shared builder is locked because several expression callbacks may append to
                // it at the same time.
                lock (errMsgBuilder) errMsgBuilder.Append(calcHelper.ErrMsgBuilder);
            }
        }
        /// <summary>
        /// 聚合数据
        /// </summary>
        /// <param name="groupExp"></param>
        /// <param name="objs"></param>
        /// <param name="errMsgBuilder"></param>
        private void FillGroupExpression(KeyValuePair<string, IList<GroupDynamicFieldExpression>> groupExp, List<ApproveRouteInfoObj> objs, StringBuilder errMsgBuilder)
        {
            if (objs == null || !objs.Any()) return;

            // 一级分组，即没有再分组的默认无分组采用的汇总对象工厂实现
            Func<int, ApproveRouteInfoObj, NExpContext> factoryLevelOneGroup = (idx, obj) => new InnerObjExpContext<ApproveRouteInfoObj>(obj); // 当无分组时，是每一个单据一行，每一行数据对应的就是DynamicObject
            // 二级分组，所有子分组都需要在二级分组条件中提供
            Func<IList<ApproveRouteInfoObj>, NExpContext> factoryLevelTwoGroup = (list) => new InnerObjExpContext<IList<ApproveRouteInfoObj>>(list);

            Action<int, IList<ApproveRouteInfoObj>, object> fillHandler = (idx, list, value) =>
            {
                // idx is the position of the expression in groupExp.Value; an index past the end
                // is ignored rather than throwing.
                if (groupExp.Value.Count <= idx) return;

                string fieldKey = WorkFlowDataSource.GetOrmKey(groupExp.Value[idx].DynamicFieldKey);
                // The aggregate value is written to every entry in the subgroup, so each of its
                // rows shows the same total.
                foreach (var item in list)
                {
                    item.DataObject[fieldKey] = value;
                }
            };
            // Only the expression texts are passed to the helper; the field keys stay in groupExp
            // and are looked up again by index in fillHandler.
            KeyValuePair<string, IList<string>> mainGroupEpx = new KeyValuePair<string, IList<string>>(groupExp.Key, groupExp.Value.Select(x => x.Expression).ToList());
            NGroupCalcHelper<ApproveRouteInfoObj> calcHelper = new NGroupCalcHelper<ApproveRouteInfoObj>(factoryLevelTwoGroup, fillHandler, factoryLevelOneGroup);
            calcHelper.CalcGroupExpression(mainGroupEpx, objs);
            if (calcHelper.ErrMsgBuilder.Length > 0)
            {
                lock (errMsgBuilder) errMsgBuilder.Append(calcHelper.ErrMsgBuilder);
            }
        }

        /// <summary>
        /// Copies only the activity-level fields into a new info object and wraps it with the
        /// source activity and action, so the action fields can be set per copy.
        /// </summary>
        private ApproveRouteInfoObj CopyApproveRouteInfo(ApproveRouteInfo srcInfo, ChartActivityInfo activityInfo, ChartActionInfo actionInfo)
        {
            ApproveRouteInfo dstInfo = new ApproveRouteInfo
            {
                ActivityName = srcInfo.ActivityName,
                SourceActivityName = srcInfo.SourceActivityName,
                ActivityId = srcInfo.ActivityId,
                StatuDesc = srcInfo.StatuDesc
            };
            return new ApproveRouteInfoObj
            {
                ApproveRouteInfo = dstInfo,
                ActivityInfo = activityInfo,
                ActionInfo = actionInfo,
            };
        }

        /// <summary>
        /// 通过单据类型及单据ID来获取单据的审批流程
        /// </summary>
        /// <param name="billId">The Data Source Id</param>
        /// <param name="processId">The Process Id</param>
        /// <returns></returns>
        public DynamicObjectCollection GetWorkflowData(string billId, string processId)
        {
            // The route comes from the process id alone; the bill id is used only for the
            // signature validation lookup further down.
            List<ChartActivityInfo> list = Kingdee.BOS.Workflow.ServiceHelper.WorkflowChartServiceHelper.GetProcessRouter(Context, processId);
            // 判断当前引擎设置是否只取最后一次活动实例的轨迹
            bool lastActOnly = false;
            // The engine runtime config takes precedence; the print option is consulted only when
            // that config is missing or does not ask for the last instance only.
            if (Container != null && Container.Provider != null && Container.Provider.ConfigInstance != null && RuntimeConfigArgUtil.IsProcessRouterLastActinstOnly(Container.Provider.ConfigInstance))
            {
                lastActOnly = true;
            }
            else
            {
                lastActOnly = ExcelPrintHelper.IsGetLastApproveRecord(Option);
            }
            if (lastActOnly)
            {
                list = GetLastActInstProcessRouter(list);
            }

            // A fresh temporary type is built on each call, so fields are registered per data
            // fetch.
            DynamicObjectType approveType = new DynamicObjectType("tempObject");
            RegisterApproveLine(approveType, ApproveLineFields);

            List<ApproveRouteInfoObj> adapeterList = new List<ApproveRouteInfoObj>();
            // Fetched once per bill, and may be null, in which case no row shows a signature.
            NotePrintEsignatureValidation validation = ProcManageServiceHelper.GetEsignatureValidationByBillId(Context, FormId, billId);
            foreach (ChartActivityInfo activityDetail in list)
            {
                List<ApproveRouteInfoObj> tempObjList = CollectApproveRouteInfo(activityDetail);
                // The data source's own filter takes precedence, and the print option filter is
                // used only when it is blank; with neither, every entry is kept.
                string filter = DataSource.FilterString;
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(filter))
                {
                    filter = ExcelPrintHelper.GetApproveLineFilter(Option);
                }
                if (!string.IsNullOrWhiteSpace(filter))
                {
                    tempObjList = GetApproveRouteInfoByFilter(filter, tempObjList);
                }
                // A null result means the filter matched nothing or there were no entries, so the
                // activity adds no rows.
                if (tempObjList == null)
                    continue;
                adapeterList.AddRange(tempObjList);
            }

            return FillDynamicObject(validation, adapeterList, approveType);
        }
        /// <summary>
        /// 基于“承办人所在列”作过滤
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="srcObjList"></param>
        /// <returns></returns>
        private List<ApproveRouteInfoObj> GetApproveRouteInfoByFilter(string filter, List<ApproveRouteInfoObj> srcObjList)
        {
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(filter))
                return srcObjList;

            // The table contains only the flat route info, so the filter can only test
            // ApproveRouteInfo properties and the index column.
            DataTable dt = ListToTable(srcObjList.Select(x => x.ApproveRouteInfo).ToList());
            if (dt == null)
            {
                return null;
            }

            DataView dv = dt.DefaultView;
            // The filter is lower-cased and the approve_f prefix removed, so for example
            // "approve_FReceiverName = 'A'" becomes "receivername = 'a'" and matches the
            // ReceiverName column. DataTable comparisons are case-insensitive by default, so
            // lower-casing the literal does not change the match.
            dv.RowFilter = filter.ToLowerInvariant().Replace("approve_f", "");
            DataTable newDt = dv.ToTable();
            // No matching rows gives null, not an empty list.
            if (newDt.Rows.Count <= 0)
            {
                return null;
            }

            HashSet<int> idSet = new HashSet<int>();
            foreach (DataRow dr in newDt.Rows)
            {
                // The index column maps a kept row back to its entry; for example, if rows 0 and 2
                // of three survive, entries 0 and 2 are returned in their original order.
                idSet.Add(ObjectUtils.Object2Int(dr[Id], 0));
            }

            List<ApproveRouteInfoObj> resultObjList = new List<ApproveRouteInfoObj>();
            for (int i = 0, j = srcObjList.Count(); i < j; i++)
            {
                if (!idSet.Contains(i))
                {
                    continue;
                }

                resultObjList.Add(srcObjList[i]);
            }

            return resultObjList;
        }

        /// <summary>
        /// Builds a table with an int index column plus one column per public ApproveRouteInfo
        /// property, and one row per item; it returns null for a null or empty list.
        /// </summary>
        private DataTable ListToTable(List<ApproveRouteInfo> list)
        {
            if (list == null || list.Count < 1)
                return null;

            Type type = typeof(ApproveRouteInfo);
            var properties = type.GetProperties();
            DataTable dt = new DataTable();
            //添加标识列
            dt.Columns.Add(Id, typeof(int));
            //放入表头时，对于Datetime型和NULL型做特殊处理
            foreach (var p in properties)
            {
                // Any Nullable property gets a DateTime column, whatever its underlying type.
                if (p.PropertyType.IsGenericType && p.PropertyType.GetGenericTypeDefinition().Equals(typeof(Nullable<>)))
                {
                    dt.Columns.Add(p.Name, typeof(DateTime));
                }
                else
                {
                    dt.Columns.Add(p.Name, p.PropertyType);
                }
            }
            for (int j = 0, k = list.Count; j < k; j++)
            {
                DataRow dr = dt.NewRow();
                // The index is the item's position in the list, which is what
                // GetApproveRouteInfoByFilter uses to find the entries again.
                dr[Id] = j;
                var item = list[j];
                foreach (var p in properties)
                {
                    object value = p.GetValue(item, null);
                    // Null values are left as DBNull, so filter comparisons on them do not match.
                    if (value == null)
                        continue;
                    dr[p.Name] = value;
                }
                dt.Rows.Add(dr);
            }
            return dt;
        }

        [Obsolete("废弃")]
        private List<ApproveRouteInfo> TableToList(DataTable dt)
        {
            if (dt == null || dt.Rows.Count < 1)
            {
                return new List<ApproveRouteInfo>();
            }
            List<ApproveRouteInfo> list = new List<ApproveRouteInfo>();
            Type type = typeof(ApproveRouteInfo);
            foreach (DataRow dr in dt.Rows)
            {
                var properties = type.GetProperties();
                ApproveRouteInfo item = new ApproveRouteInfo();
                foreach (var p in properties)
                {
                    if (!dt.Columns.Contains(p.Name) || dr[p.Name] == null || dr[p.Name] == DBNull.Value)
                        continue;

                    try
                    {
                        if (p.PropertyType.IsGenericType && p.PropertyType.GetGenericTypeDefinition().Equals(typeof(Nullable<>)))
                        {
                            var value = Convert.ChangeType(dr[p.Name], typeof(DateTime));
                            p.SetValue(item, value, null);
                        }
                        else
                        {
                            var value = Convert.ChangeType(dr[p.Name], p.PropertyType);
                            p.SetValue(item, value, null);
                        }
                    }
                    catch (Exception ex)
                    {
                        LoggerWithContext.Error(Context, "NotePrinting", "QureyDataProvider.TableToList", ex);
                    }
                }
                list.Add(item);
            }
            return list;
        }

        /// <summary>
        /// 追加工作流审批轨迹t_sec_user电子签名信息追加
        /// </summary>
        /// <param name="esignUserDataList"></param>
        private void AppendApproveLineESignature(List<Tuple<DynamicObject, long>> esignUserDataList)
        {
            if (esignUserDataList.Count == 0) return;
            // 追加电子签名数据
            string ormKey = "ac_approve_FReceiverESignature";
            // Only rows whose type has the signature column and whose value is still empty are
            // updated, so mobile signatures already stored are kept.
            var rows = esignUserDataList.Where(p => p.Item1.DynamicObjectType.Properties.ContainsKey(ormKey) && p.Item1[ormKey].IsNullOrEmpty());
            if (rows.IsEmpty())
                return;
            var userIds = new HashSet<long>();
            foreach (var p in rows)
            {
                userIds.Add(p.Item2);
            }
            if (userIds.IsEmpty())
                return;

            Dictionary<long, byte[]> esignHash = new Dictionary<long, byte[]>();
            // User ids are longs joined with commas, so the IN list holds only numbers; users
            // without a stored signature are excluded by the query.
            string strSql = $"select FUSERID,FSIGNET from T_SEC_USER where FUSERID in ({string.Join(",", userIds)}) and FSIGNET is not null";
            using (var reader = DBServiceHelper.ExecuteReader(Context, strSql))
            {
                while (reader.Read())
                {
                    // Calling GetBytes with a null buffer returns the full field length, and that
                    // length sizes the array for the second call, which reads the whole image.
                    long length = reader.GetBytes(1, 0, null, 0, int.MaxValue);
                    var content = new byte[length];
                    reader.GetBytes(1, 0, content, 0, content.Length);
                    long userId = reader.GetValue<long>("FUSERID");
                    // The image is stored per user id, so several rows for the same receiver share
                    // one image.
                    esignHash[userId] = content;
                }
            }
            foreach (var p in rows)
            {
                // Rows whose user has no stored signature keep an empty signature column.
                if (!esignHash.ContainsKey(p.Item2)) continue;
                p.Item1[ormKey] = esignHash[p.Item2];
            }
        }

        /// <summary>
        /// 获取单据的最后一次活动实例的审批轨迹
        /// </summary>
        /// <param name="routeCollection">审批轨迹collection</param>
        private List<ChartActivityInfo> GetLastActInstProcessRouter(List<ChartActivityInfo> routeCollection)
        {
            if (ListUtils.IsEmpty(routeCollection))
            {
                return routeCollection;
            }

            var  tempList = routeCollection;
            List<string> ignoreInstIds = new List<string>();
            // 获取工作流活动类型下的，两个及以上作用于相同活动的活动实例，仅保留最后一次活动实例
            var roundActivityList = tempList
                                .GroupBy(p => p.ActivityId)
                                .ToArray();

            foreach (var activityGroup in roundActivityList)
            {
                // For example, activity 5 with instance A finishing at 10:00 and instance B at
                // 11:00 keeps B and ignores A.
                if (activityGroup.Count() > 1)
                {
                    Dictionary<string, DateTime?> instCompleteTimeMap = new Dictionary<string, DateTime?>();
                    foreach (var item in activityGroup)
                    {
                        // Instances with no instance id or no actions are not put in the map, so
                        // they are never ignored and stay in the route.
                        if (item is null || StringUtils.IsEmpty(item.ActInstId) || ListUtils.IsEmpty(item.ActionDetails))
                        {
                            continue;
                        }
                        // 第一版轨迹信息是相同的，目前来做区分条件(最大的动作完成时间)
                        DateTime? maxActCompleteTime = item.ActionDetails.Max(p => p.CompleteTime);
                        // The map is keyed by instance id, so repeated entries for one instance
                        // collapse to the last time seen.
                        instCompleteTimeMap[item.ActInstId] = maxActCompleteTime;
                    }
                    // 按完成时间倒序
                    List<string> orderInstLst = instCompleteTimeMap.OrderByDescending(p => p.Value)
                                                         .Select(q => q.Key)
                                                         .ToList();
                    if (!ListUtils.IsEmpty(orderInstLst))
                    {
                        // The latest instance is removed from the list so that it is kept; every
                        // other instance goes into the ignore list.
                        orderInstLst.RemoveAt(0);
                        ignoreInstIds.AddRange(orderInstLst);
                    }
                }
            }
            if (!ListUtils.IsEmpty(ignoreInstIds))
            {
                // All entries of an ignored instance are dropped, even ones belonging to other
                // activity ids.
                tempList = tempList.Where(p => !ignoreInstIds.Contains(p.ActInstId)).ToList();
            }

            // The count covers start and finish together, so a single start plus a single finish
            // already triggers this step.
            if (tempList.Count(p => p.ActivityId == StartActivityId
            || p.ActivityId == FinishActivityId) > 1)
            {
                // 当出现多次开始/结束活动时候，需要保留开始或结束中的最后一个活动实例
                Dictionary<int, DateTime?> stuActCompMap = new Dictionary<int, DateTime?>();
                foreach (var item in tempList)
                {
                    if (item.ActivityId == StartActivityId
                   || item.ActivityId == FinishActivityId)
                    {
                        if (item.ActionDetails != null)
                        {
                            // 第一版轨迹信息是相同的，目前来做区分条件(最大的动作完成时间)
                            DateTime? maxActCompleteTime = item.ActionDetails.Max(p => p.CompleteTime);
                            // The map holds one time per activity id, 0 or 1, and a later entry
                            // with the same id overwrites an earlier one.
                            stuActCompMap[item.ActivityId] = maxActCompleteTime;
                        }
                    }
                }
                // 按完成时间倒序
                List<int> stuActIds = stuActCompMap.OrderByDescending(p => p.Value)
                                                                 .Select(q => q.Key)
                                                                 .ToList();
                // 已知最多只有开始与结束活动才会出现多次
                if (stuActIds != null && stuActIds.Count > 1)
                {
                    // For example, with start finishing at 09:00 and finish at 10:00, the order is
                    // [1, 0], so every entry with id 0, the start activity, is removed.
                    stuActIds.RemoveAt(0);
                    tempList = tempList.Where(p => !stuActIds.Contains(p.ActivityId)).ToList();
                }
            }
            // Entries keep their original route order; only the ignored ones are removed.
            return tempList;
        }
    }
}
