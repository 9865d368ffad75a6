/*
 * Builds a one-row data set of workflow approval details for a bill so printed notes can show
 * per-node approver, opinion, result, completion time and signature. GetWorkflowData loads the
 * bill's process instances from the live or history store and keeps the newest one. It collects
 * the activity ids of that instance's assigns and registers a property type with one field set per
 * activity. It then fills those fields from each activity's last assign and evaluates the data
 * source's dynamic field expressions into the same object. Every node shares that single
 * DynamicObject, and property lookups by reflection are cached in a static map shared by all
 * instances and threads.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Log;
using Kingdee.BOS.NotePrinting.DataProvider.Query;
using Kingdee.BOS.NotePrinting.Framework.Calculate;
using Kingdee.BOS.NotePrinting.Framework.Calculate.ExpressionContext;
using Kingdee.BOS.NotePrinting.Framework.Common;
using Kingdee.BOS.NotePrinting.Framework.Config;
using Kingdee.BOS.NotePrinting.Framework.Object;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Data;
using Kingdee.BOS.NotePrinting.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Model;
using Kingdee.BOS.Workflow.Models.NotePrint;
using Kingdee.BOS.Workflow.ServiceHelper;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using ImageUtil = Kingdee.BOS.NotePrinting.Util.ImageUtil;

namespace Kingdee.BOS.NotePrinting.DataProvider.Query
{
    //创建字段和解析表达式时用到的属性名
    class WorlFlowProcessNode
    {
        //审批人
        private const string KeyReceiverNames = "ReceiverNames";

        //意见
        private const string KeyDisposition = "Disposition";

        //结果
        private const string KeyResult = "Result";

        //完成时间
        private const string KeyCompletedTime = "CompletedTime";

        //审批人的电子签名
        private const string KeyReceiverESignature = "ReceiverESignature";

        //包含的节点属性
        private static readonly string[] ActivityFields = new string[] { KeyReceiverNames, KeyDisposition, KeyResult, KeyCompletedTime, KeyReceiverESignature };

        /// <summary>
        /// Maps a runtime type to a case-insensitive property lookup result per key; null results
        /// are stored too, so a missing property is searched for only once per type and key.
        /// </summary>
        private static readonly ConcurrentDictionary<RuntimeTypeHandle, ConcurrentDictionary<string, PropertyInfo>> TypePropertMap =
            new ConcurrentDictionary<RuntimeTypeHandle, ConcurrentDictionary<string, PropertyInfo>>();

        private Context Context
        {
            get { return Container.Context; }
        }

        private R1PrintDataSource DataSource
        {
            get { return Container.DataSource; }
        }

        /// <summary>
        /// Null when the container or its provider is missing; every caller checks for null and
        /// then falls back to default behaviour.
        /// </summary>
        private RuntimeConfig Config
        {
            get
            {
                if (Container == null) return null;
                if (Container.Provider == null) return null;
                return Container.Provider.ConfigInstance;
            }
        }

        private readonly WorkFlowDataSource Container;
        private readonly string FormId;

        public WorlFlowProcessNode(WorkFlowDataSource dsContainer)
        {
            this.Container = dsContainer;
            // The constructor dereferences the container at once, so a null container throws here
            // rather than later.
            this.FormId = Container.BillBusinessInfo.GetForm().Id;
        }

        public DynamicObjectCollection GetWorkflowData(string billId, string procDefId, string processId)
        {
            // Decides whether LoadWorkflowInstance reads the finished-history table or the live
            // process-instance table.
            var isHisProcInst = WorkflowChartServiceHelper.HasHisProcInst(Context, processId);

            NotePrintProcessInstance[] instances = LoadWorkflowInstance(billId, FormId, procDefId, isHisProcInst);
            NotePrintProcessInstance instance = null;
            // An empty array leaves instance null and the method returns null; otherwise the loop
            // keeps the newest by CreateTime, and on equal times the first one seen.
            if (instances == null) return null;
            foreach (var item in instances)
            {
                if (instance == null || item.CreateTime > instance.CreateTime) instance = item;
            }
            if (instance == null) return null;

            #region 节点字段增加动态注册

            // Distinct activity ids in first-seen order, kept as strings because they are used to
            // build field names.
            List<string> activityIDs = new List<string>();
            foreach (NotePrintAssign assign in instance.Assigns)
            {
                if (!activityIDs.Contains(assign.ActivityId.ToString()))
                    activityIDs.Add(assign.ActivityId.ToString());
            }

            // The type must be registered before any values are set, because the keys written
            // below must already exist as properties.
            DynamicObjectType type = RegistDynamicObjetType(activityIDs);

            //动态对象
            DynamicObject obj = new DynamicObject(type);

            //动态对象数据
            List<ProcessNodeObj> processObjList = new List<ProcessNodeObj>();
            foreach (string actId in activityIDs)
            {
                // Ids round-trip through string, so int.Parse always gets a value that came from
                // an int.
                NotePrintAssign lastActivityAssign = instance.GetLastActivityAssign(int.Parse(actId));
                if (lastActivityAssign == null) continue;
                //作废 或者 驳回意见
                if (lastActivityAssign.Status == Kingdee.BOS.Workflow.Models.EnumStatus.AssignStatus.Cancel && lastActivityAssign.ResultCode == "Cancel") continue;
                // Rejected nodes are dropped only when the runtime config asks for it; without
                // config they are printed.
                if (lastActivityAssign.ResultCode == "Reject" && Config != null && RuntimeConfigArgUtil.IsWorkflowRejectNodeNotPrint(Config)) continue;
                foreach (var fld in ActivityFields)
                {
                    // For activity 12 and field Result this gives "ac_12_Result".
                    var key = string.Format("ac_{0}_{1}", actId, fld);
                    obj[key] = GetPropertyValue(lastActivityAssign, fld);
                }

                // Each node entry points at the same obj, so results for different nodes land in
                // one row under node-specific keys.
                processObjList.Add(new ProcessNodeObj
                {
                    ProcessInstance = instance,
                    ActivityAssign = lastActivityAssign,
                    DataObject = obj
                });
            }
            #endregion

            //计算动态字段
            CalcDynamicField(processObjList);
            // The caller always gets exactly one row once an instance is found, however many nodes
            // it has.
            DynamicObjectCollection collection = new DynamicObjectCollection(type, null);
            collection.Add(obj);
            return collection;
        }

        #region 工作流动态字段计算
        /// <summary>
        /// 计算工作流动态字段
        /// </summary>
        private void CalcDynamicField(List<ProcessNodeObj> processObjList)
        {
            // Shared by the expression evaluations, which may run in parallel;
            // FillDynamicExpression appends to it under a lock.
            StringBuilder errMsgBuilder = new StringBuilder();
            // The lambda receives one DynamicFieldExpression and evaluates it across every node
            // entry.
            Container.ParallelCalcDynamic(x => FillDynamicExpression(x, processObjList, errMsgBuilder), null, processObjList.Count);
            // Reports the collected expression errors for this data source after all evaluations
            // finish.
            NCalcUtil.Validate(this.DataSource.DataSourceId, errMsgBuilder);

        }

        /// <summary>
        /// 将动态字段的值填充到对象中
        /// </summary>
        private void FillDynamicExpression(DynamicFieldExpression fieldExp, List<ProcessNodeObj> objs, StringBuilder errMsgBuilder)
        {
            // Expressions without a key or body are skipped silently, as is an empty node list.
            if (fieldExp == null || fieldExp.DynamicFieldKey.IsNullOrEmptyOrWhiteSpace() || fieldExp.Expression.IsNullOrEmptyOrWhiteSpace()) return;
            if (objs == null || !objs.Any()) return;

            // Each node gets its own expression context; the result goes to the GetOrmKey of
            // "activityId_fieldKey", the same name RegistDynamicObjetType registered for that
            // node.
            NCalcHelper<ProcessNodeObj> calcHelper = new NCalcHelper<ProcessNodeObj>(
                 //构建表达式计算上下文
                 (idx, obj) => new InnerObjExpContext<ProcessNodeObj>(obj),

                 //当表达式计算完成后,将表达式的值赋到动态对像上.
                 (idx, obj, value) => obj.DataObject[WorkFlowDataSource.GetOrmKey(string.Format("{0}_{1}", obj.ActivityId, fieldExp.DynamicFieldKey))] = value
                );
            calcHelper.CalcDynamicExpression(fieldExp.Expression, objs);
            // The lock is needed because several expressions may append to the shared builder at
            // the same time.
            if (calcHelper.ErrMsgBuilder.Length > 0) lock (errMsgBuilder) errMsgBuilder.Append(calcHelper.ErrMsgBuilder);
        }
        #endregion

        #region 动态注册工作流字段
        /// <summary>
        /// 注册工作流字段动态对象
        /// </summary>
        private DynamicObjectType RegistDynamicObjetType(List<string> activityIDs)
        {
            bool hasDynamicExps = this.DataSource.DynamicFieldExpressions != null && this.DataSource.DynamicFieldExpressions.Any();

            // A fresh type per call, so field sets depend only on the activities of the current
            // instance.
            DynamicObjectType type = new DynamicObjectType("tempObject");
            foreach (var actId in activityIDs)
            {
                foreach (var fld in ActivityFields)
                {
                    // For activity 12 this gives names such as "12_CompletedTime"; the unconverted
                    // name is kept as the property alias.
                    string fldName = actId + "_" + fld;
                    string fldKey = WorkFlowDataSource.GetOrmKey(fldName);
                    // Skips a key that is already registered, so a repeated name does not register
                    // twice.
                    if (type.Properties.Contains(fldKey)) continue;

                    if (fld.Equals(KeyReceiverESignature))
                    {
                        // Signatures are stored as raw image bytes; every other field holds text.
                        type.RegisterSimpleProperty(fldKey, typeof(byte[]), null, false, new SimplePropertyAttribute { Alias = fldName });
                    }
                    else
                    {
                        type.RegisterSimpleProperty(fldKey, typeof(string), null, false, new SimplePropertyAttribute { Alias = fldName });
                    }

                    //登记到日期格式化的列表中
                    if (fld.Equals(KeyCompletedTime) && !Container.WorkflowDateTimeFormatList.Contains(fldKey)) Container.WorkflowDateTimeFormatList.Add(fldKey);
                }
                // 注册自定义动态字段
                if (hasDynamicExps)
                {
                    // Every custom dynamic field is registered once per activity, matching the key
                    // FillDynamicExpression writes to.
                    List<string> field = DataSource.DynamicFieldExpressions.Select(x => WorkFlowDataSource.GetOrmKey(actId + "_" + x.DynamicFieldKey)).ToList();
                    DynamicObjectUtil.AppendDynamicObjectType(type, field);
                }
            }
            return type;
        }
        #endregion

        /// <summary>
        /// 获取指定实例对应节点的属性值
        /// </summary>
        private object GetPropertyValue(NotePrintAssign assign, string propKey)
        {
            // Blank keys or a missing assign give null, which leaves the field empty.
            if (assign == null || propKey.IsNullOrEmptyOrWhiteSpace()) return null;
            // Passed only to the receiver-name and opinion getters; other fields ignore it.
            var ignoreEmptyAssign = false;
            if (Config != null)
            {
                ignoreEmptyAssign = RuntimeConfigArgUtil.IsIgnoreEmptyNotePrintAssign(Config);
            }
            switch (propKey)
            {
                case KeyReceiverNames:
                    return ObjectUtils.Object2String(assign.GetReceiverNames(ignoreEmptyAssign));
                case KeyDisposition:
                    return ObjectUtils.Object2String(assign.GetDisposition(ignoreEmptyAssign));
                case KeyCompletedTime:
                    return ObjectUtils.Object2String(assign.GetCompletedTime());
                case KeyResult:
                    return ObjectUtils.Object2String(assign.Result);
                case KeyReceiverESignature:
                    return GetEsignature(assign);
            }
            // Keys other than the five handled above are resolved by a case-insensitive property
            // lookup on the assign's runtime type.
            var prop = GetProperty(assign, propKey);
            if (prop == null || !prop.CanRead) return null;
            return prop.GetValue(assign, null);
        }

        /// <summary>
        /// Returns one signature image for the assign. Option 0 returns the default signature
        /// directly. Otherwise every receiver's signature, or only add-signed receivers' signatures
        /// when that config is on and the first approval assign is flagged "1", is collected. A
        /// single image is returned unchanged, and several are merged into one PNG by ImageUtil
        /// according to the option. Merge failures are logged and fall back to the default.
        /// </summary>
        private byte[] GetEsignature(NotePrintAssign assign)
        {
            var printEsignatureOption = 0;
            List<byte[]> receiverESignature = new List<byte[]> { };
            var onlyAddSignedReceiver = false;
            RuntimeConfig rtConfig = this.Config;
            if (rtConfig != null)
            {
                printEsignatureOption = RuntimeConfigArgUtil.GetWorkflowESignautreOption(rtConfig);
                if (RuntimeConfigArgUtil.GetWorkflowOnlyAddSignESignautreOption(rtConfig)
                    && !ListUtils.IsEmpty(assign.ApprovalAssigns)
                    && assign.ApprovalAssigns[0].HasAddsign == "1")
                {
                    var addSignedReceiverIdByAssignId = AssignmentServiceHelper.GetAddSignedReceiverIdByAssignId(Context, assign.AssignId);
                    receiverESignature = assign.GetAddSignAssignReceiverESignature(addSignedReceiverIdByAssignId);
                    onlyAddSignedReceiver = true;
                }
            }
            // The fallback: the first add-signed receiver's image in add-sign mode, otherwise the
            // assign's own signature.
            Func<byte[]> defaultEsignautre = () =>
            {
                if (onlyAddSignedReceiver)
                    return ListUtils.IsEmpty(receiverESignature) ? null : receiverESignature[0];
                return assign.ReceiverEsignature;
            };
            if (printEsignatureOption == 0) return defaultEsignautre();
            if (!onlyAddSignedReceiver)
            {
                receiverESignature = assign.GetAllReceiverESignature();
            }
            if (receiverESignature == null) return null;
            // A single image needs no merging, so its bytes are returned without re-encoding.
            if (receiverESignature.Count == 1)
            {
                return receiverESignature[0];
            }

            List<Bitmap> bitmapList = new List<Bitmap> { };
            receiverESignature.ForEach(x =>
            {
                // Null entries are skipped, so the merge may receive fewer images than receivers.
                if (x == null) return;
                // The stream stays open because the image reads from it for its whole lifetime.
                var memoryStream = new System.IO.MemoryStream(x);
                bitmapList.Add(System.Drawing.Image.FromStream(memoryStream) as System.Drawing.Bitmap);
            });

            try
            {
                // The option value is passed through to the merge, which decides how the images
                // are arranged.
                var mergedBitmap = ImageUtil.GetMergePicture(bitmapList, printEsignatureOption);
                if (mergedBitmap == null) return null;
                using (var mergedBitMap = mergedBitmap)
                using (var memoryStream = new MemoryStream())
                {
                    mergedBitmap.Save(memoryStream, ImageFormat.Png);
                    // The PNG is written first, so the stream is rewound before its full length is
                    // copied into the array.
                    byte[] byteData = new byte[memoryStream.Length];
                    memoryStream.Seek(0, SeekOrigin.Begin);
                    memoryStream.Read(byteData, 0, Convert.ToInt32(memoryStream.Length));
                    return byteData;
                }
            }
            catch (Exception ex)
            {
                LoggerWithContext.Error(this.Context, "NotePrint.WorkFlowDataSource MergeEsignature", ex.Message, ex);
            }

            // Reached when the merge throws; the error is already logged and the default signature
            // is used instead.
            return defaultEsignautre.Invoke();
        }

        private PropertyInfo GetProperty(NotePrintAssign assign, string propKey)
        {
            if (assign == null) return null;
            var type = assign.GetType();

            var typeHandle = type.TypeHandle;
            // A cached entry, including a cached null, is returned without touching reflection.
            if (TypePropertMap.ContainsKey(typeHandle))
            {
                if (TypePropertMap[typeHandle].ContainsKey(propKey))
                    return TypePropertMap[typeHandle][propKey];
            }
            else
            {
                TypePropertMap.AddOrUpdate(typeHandle, new ConcurrentDictionary<string, PropertyInfo>(), (k, v) => v);
            }

            PropertyInfo propertyInfo = null;
            var properties = type.GetProperties();
            foreach (var prop in properties)
            {
                if (!propKey.EqualsIgnoreCase(prop.Name)) continue;
                propertyInfo = prop;
                break;
            }
            // Stores null as well when no property matches, so later calls skip the scan.
            TypePropertMap[typeHandle][propKey] = propertyInfo;
            return propertyInfo;
        }

        private NotePrintProcessInstance[] LoadWorkflowInstance(object pkValue, string formId, string procDefId, bool isHisProcInst)
        {
            QueryBuilderParemeter p = new QueryBuilderParemeter();
            // Selects instances linked to this form and bill key through the mapping view; both
            // values are quote-escaped before being placed in the SQL text.
            p.FilterClauseWihtKey = string.Format("FProcInstId IN (SELECT FProcInstID FROM V_WF_PIBIMAPALL WHERE FObjectTypeId = '{0}' AND FKeyValue = '{1}')", EscapeSqlLiteral(formId), EscapeSqlLiteral(pkValue));
            DynamicObject[] retObjs = null;
            if (isHisProcInst)
            {
                p.FormId = WFBillConst.ProcManageProcInstEndHis;
                retObjs = BusinessDataServiceHelper.Load(Context, NotePrintProcessInstanceHis.ProcessInstanceHisType, p);
            }
            else
            {
                p.FormId = WFBillConst.ProcManageProcInst;
                retObjs = BusinessDataServiceHelper.Load(Context, NotePrintProcessInstance.ProcessInstanceType, p);
            }
            var allInstance = retObjs.Select(obj => new NotePrintProcessInstance(obj)).ToArray();
            // The "approveLine" request returns every instance without the bill-status and
            // definition checks below.
            if(procDefId.Equals("approveLine")) return allInstance.ToArray();
            var billStatus = Container.GetBillStatus(pkValue.ToString());
            //暂存状态｜未审核状态且启用单据审核后打印不打印
            if (billStatus == "A" || (billStatus == "D" && !Container.IsUnAuditPrintWorkFlow)) return null;
            // Otherwise only the newest instance counts, and only if it belongs to the requested
            // process definition.
            var lastInstance = allInstance.OrderByDescending(inst => inst.CreateTime).FirstOrDefault();
            if (lastInstance != null && lastInstance.ProcDefId.Equals(procDefId))
                return new NotePrintProcessInstance[] { lastInstance };
            return null;
        }

        /// <summary>
        /// Doubles single quotes so the value fits inside a SQL string literal, for example a'b
        /// becomes a''b; a null value becomes an empty string.
        /// </summary>
        private static string EscapeSqlLiteral(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }
    }
}
