/*
 * Supplies workflow data for a print data source. GetQueryData takes the first bill id and checks
 * the bill's status. For an unaudited bill it returns null unless the runtime config allows
 * unaudited workflow printing. It then reads the kind after the dot in DataSourceId and hands this
 * instance to an approve-line, discussion, multi-approval or process-node reader. FormatCellValue
 * turns the returned objects into rows of values, shifting the listed date columns into the user's
 * time zone. The readers call back into this class to register `ac_`-prefixed dynamic fields and
 * to compute dynamic field expressions in parallel, with the run time logged.
 */
using Kingdee.BOS.NotePrinting.Framework.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Data;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.ServiceHelper;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.NotePrinting.Framework.BehaivorLog;
using Kingdee.BOS.NotePrinting.Framework.Config;
using Kingdee.BOS.BusinessEntity.OSS.LogModel;
using Kingdee.BOS.Orm;

namespace Kingdee.BOS.NotePrinting.DataProvider.Query
{
    /// <summary>
    /// 工作流的动态域处理
    /// </summary>
    internal class WorkFlowDataSource : AbstractDataSource
    {
        /// <summary>
        /// 需要进行本地化格式化的工作流动态取值
        /// </summary>
        public List<string> WorkflowDateTimeFormatList;

        /// <summary>
        /// Assigned by GetQueryData only when the bill counts as unaudited, so otherwise it keeps
        /// whatever value it already had; GetWorkFlowData reads it to decide whether cancelled
        /// process instances are skipped.
        /// </summary>
        bool isUnAuditPrintWorkFlow = false;
        /// <summary>
        /// 是否获取未审核时的工作流程信息
        /// </summary>
        public bool IsUnAuditPrintWorkFlow {
            get {
                return isUnAuditPrintWorkFlow;
            }
            set {
                isUnAuditPrintWorkFlow = value;
            }
        }

        OperateOption option;

        /// <summary>
        /// OperateOption
        /// </summary>
        public OperateOption Option
        {
            get
            {
                return option;
            }
            set
            {
                option = value;
            }
        }

        /// <summary>
        /// The format list starts empty, so FormatCellValue converts no column until callers add
        /// property names to it.
        /// </summary>
        public WorkFlowDataSource(R1PrintDataSource dataSource, BaseDataProvider dataProvider)
        {
            DataSource = dataSource;
            Provider = dataProvider;
            WorkflowDateTimeFormatList = new List<string>();
        }

        public override DynamicObjectCollection GetQueryData(string billIds)
        {
            string idsStr = billIds;
            // Only the first of the comma-separated ids is used; for "1001,1002" the workflow of
            // bill "1001" is read.
            string billId = idsStr.Split(',').FirstOrDefault();
            //未审核时取消工作流动态域打印
            if(IsUnAudit(billId))
            {    
                // The config is consulted only for unaudited bills; returning null leaves the
                // workflow fields unprinted.
                IsUnAuditPrintWorkFlow = GetUnAuditPrintWorkFlow();
                if(!IsUnAuditPrintWorkFlow)
                {    
                    return null;		
                }
            }
            // The part after the first dot names the workflow kind, so "X.approveLine" gives
            // "approveLine"; an id with no dot yields null.
            string[] dataSourceArr = DataSource.DataSourceId.Split('.');

            if (dataSourceArr.Length < 2)
                return null;

            string processDefId = dataSourceArr[1];

            //获得工作流数据
            return GetWorkFlowData(processDefId, billId);
        }
        public override IList FormatCellValue(DynamicObjectCollection dataObjs)
        {
            // 将当前时区下的时间转化为本地化时间
            if (dataObjs == null)
                return null;

            // Each object becomes one ArrayList whose cells follow the order of its type's
            // Properties, so column positions match the property definition order.
            IList result = new ArrayList();
            foreach (DynamicObject dynamicObj in dataObjs)
            {
                ArrayList arrayItem = new ArrayList();
                foreach (DynamicProperty p in dynamicObj.DynamicObjectType.Properties)
                {
                    object propValue = p.GetValue(dynamicObj);
                    object fmValue = propValue;

                    // 如果需要本地化格式化，把当前时区的时间转化为本地化时间
                    if (this.WorkflowDateTimeFormatList.Contains(p.Name))
                    {
                        DateTime? parseDate = default(DateTime?);
                        DateTime tmpDate;
                        if (DateTime.TryParse(ObjectUtils.Object2String(propValue), out tmpDate))
                            parseDate = tmpDate;

                        // A value that does not parse as a date, such as "n/a", becomes null
                        // rather than keeping its original text; parsed dates are shifted from the
                        // system time zone to the current user's.
                        fmValue = parseDate.HasValue ? this.Context.SystemTimeZone.ConvertTime(parseDate.Value, this.Context.CurrentUserTimeZone) : parseDate;
                    }
                    
                    arrayItem.Add(fmValue);
                }
                result.Add(arrayItem);
            }

            return result;
        }

        internal string GetBillStatus(string billId) {
            // A form without a status field gives an empty string, which IsUnAudit treats as
            // unaudited.
            var statusFiled = BillBusinessInfo.GetBillStatusField();
            if (statusFiled == null)
                return string.Empty;

            var fields = new List<SelectorItemInfo>();
            fields.Add(new SelectorItemInfo(statusFiled.Key));
            // For 16-type and compound keys the id goes through ToQuotedLiteral, which first
            // strips surrounding quotes; other ids only have embedded quotes doubled, so O'Brien
            // becomes 'O''Brien'.
            bool is16PK = (BillBusinessInfo.GetForm().PkFieldType == Core.Metadata.FormElement.EnumPkFieldType.ObjectType_16 ||
                BillBusinessInfo.GetForm().PkFieldType == Core.Metadata.FormElement.EnumPkFieldType.CompoundPK);
            string quotedBillId = (billId ?? string.Empty).Replace("'", "''");
            OQLFilter oqlFilter = new OQLFilter();
            var eFilter = new OQLFilterHeadEntityItem()
            {
                FilterString = string.Format(" {0} = ({1})", BillBusinessInfo.GetEntity(0).EntryPkFieldName,is16PK?ToQuotedLiteral(billId):"'"+quotedBillId+"'")
            };
            oqlFilter.Add(eFilter);

            // Loads only the status field of the bill whose header key matches, then reads it from
            // the first loaded row.
            var ds = BusinessDataServiceHelper.Load(this.Context, BillBusinessInfo.GetForm().Id, fields, oqlFilter);
            return (string)statusFiled.DynamicProperty.GetValue(ds[0]);
        }

        private static string ToQuotedLiteral(string value)
        {
            // Strips one pair of enclosing quotes before escaping, so "'abc'" and "abc" both give
            // 'abc', "a'b" gives 'a''b', and null gives ''.
            string text = value ?? string.Empty;
            if (text.Length >= 2 && text[0] == '\'' && text[text.Length - 1] == '\'')
                text = text.Substring(1, text.Length - 2);
            return "'" + text.Replace("'", "''") + "'";
        }

        private bool IsUnAudit(string billId) {
            string status = GetBillStatus(billId);
            // A blank status and the status "D", in any letter case, both count as unaudited;
            // every other value counts as audited.
            if(ObjectUtils.IsNullOrEmptyOrWhiteSpace(status))
               return true; 
            //是否未审核
            if (status.Equals("D", StringComparison.OrdinalIgnoreCase))
                return true;
            else
                 return false;
        }

        /// <summary>
        /// 获得工作流数据
        /// </summary>
        private DynamicObjectCollection GetWorkFlowData(string procDefId, string billId)
        {
            var formId = BillBusinessInfo.GetForm().Id;
            // A bill with no bound process instance yields null, so nothing is printed for it.
            string processId = WorkflowChartServiceHelper.GetProcInstIdByBillInst(this.Context, formId, billId);
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(processId))
                return null;
            
            if(IsUnAuditPrintWorkFlow)
            {
                string status = GetProcInstStatus(processId);
                // The cancel check runs only on the unaudited-print path and compares the stored
                // status text with the Cancel enum's number written as a string.
                if((status ==(((int)WfProcInstStatus.Cancel)).ToString()))
                    return null; 
            }
            // The three reserved kinds are matched case-sensitively; any other value is passed on
            // as a process definition id to the process-node reader.
            if (procDefId.Equals("approveLine"))
            {
                WorkFlowApproveLine workflow = new WorkFlowApproveLine(this);
                return workflow.GetWorkflowData(billId, processId);
            }
            else if (procDefId.Equals("wfDiscuss"))  //讨论工作流
            {
                WorkFlowDiscuss workflow = new WorkFlowDiscuss(this);
                return workflow.GetWorkflowDiscussData(billId, processId);
            }
            else if (procDefId.Equals("wfMultiApproval"))  //会签工作流
            {
                WorkFlowMultiApproval workflow = new WorkFlowMultiApproval(this);
                return workflow.GetWorkflowMultiApprovalData(billId, processId);
            }
            else
            {
                WorlFlowProcessNode workflow = new WorlFlowProcessNode(this);
                return workflow.GetWorkflowData(billId, procDefId, processId);
            }
        }

        internal static string GetOrmKey(string fieldKey)
        {
            // For example, "amount" becomes "ac_amount"; RegistDynmiacField uses the same naming
            // so computed values have matching property names.
            return string.Format("ac_{0}", fieldKey);
        }

        internal void RegistDynmiacField(DynamicObjectType objType)
        {
            // Keys from both expression lists are appended so the readers' objects can hold
            // computed values; null or empty lists are skipped.
            if (DataSource.DynamicFieldExpressions != null && DataSource.DynamicFieldExpressions.Any())
                objType.AppendDynamicObjectType(DataSource.DynamicFieldExpressions.Select(x => GetOrmKey(x.DynamicFieldKey)).ToList());
            if (DataSource.GroupFieldExpressions != null && DataSource.GroupFieldExpressions.Any())
                objType.AppendDynamicObjectType(DataSource.GroupFieldExpressions.Select(x => GetOrmKey(x.DynamicFieldKey)).ToList());
        }


        /// <summary>
        /// 并行计算动态域内容。记录运行时间。
        /// </summary>
        internal void ParallelCalcDynamic(Action<DynamicFieldExpression> expAct,
             Action<KeyValuePair<string, IList<GroupDynamicFieldExpression>>> groupExpAct, int dataRunCalcCnt)
        {
            // Nothing is computed or logged when the count is zero or when there are no
            // expressions.
            if (dataRunCalcCnt <= 0)
                return;

            var dynamicCnt = DataSource.DynamicFieldExpressions == null ? 0 : DataSource.DynamicFieldExpressions.Count;
            var groupDynamicCnt = DataSource.GroupFieldExpressions == null ? 0 : DataSource.GroupFieldExpressions.Count;
            if (dynamicCnt <= 0 && groupDynamicCnt <= 0)
                return;

            var runTimeSpan = TimeSpan.Zero;
            // A batch whose action is null is skipped, but the log entry below is still written,
            // possibly with a zero span.
            if (dynamicCnt > 0 && expAct != null)
            {                
                runTimeSpan += Provider.ParallelAction(DataSource.DynamicFieldExpressions, dynamicFieldExp => expAct(dynamicFieldExp), null, (ts) => {
                    return string.Format("DynamicFieldCal, DataSourceId:{0}, TimeSpan:{1}(ms)", DataSource.DataSourceId, ts.TotalMilliseconds);
                });
            }

            if (groupDynamicCnt > 0 && groupExpAct != null)
            {
                // Group expressions are first grouped into a dictionary, so groupExpAct runs once
                // per key with that key's list of expressions.
                var groupDic = GroupDynamicFieldExpression.PrepareGroupDictionary(DataSource.GroupFieldExpressions);
                runTimeSpan += Provider.ParallelAction(groupDic, aggregateGroup => groupExpAct(aggregateGroup), null, 
                    (ts) => {
                        return string.Format("GroupDynamicFieldCal, DataSourceId:{0}, TimeSpan:{1}(ms)", DataSource.DataSourceId, ts.TotalMilliseconds);
                });
            }
            
            // The logged time is the sum of both parallel runs' spans, recorded against the
            // provider's form and run template.
            NotePrintLogUtils.WriteLogAsync(this.Context, Provider.BusinessInfo.GetForm().Id, Provider.RunTemplateId, NotePrintBehaviorType.CalcDynamicFieldTimeSpan, dataRunCalcCnt, runTimeSpan);
        }

        /// <summary>
        /// 获取未审核打印流程
        /// </summary>
        /// <returns></returns>
        internal bool GetUnAuditPrintWorkFlow()
        {
            var unAuditPrint=false;
            // Without a provider or config, unaudited workflow printing stays off; otherwise the
            // config helper decides.
            if (Provider == null || Provider.ConfigInstance == null)
                return unAuditPrint;
            var config = Provider.ConfigInstance;
            if (config == null)
                return unAuditPrint;
            unAuditPrint= RuntimeConfigArgUtil.IsUnAuditPrintWorkFlow(config);
            return unAuditPrint;
        }

        /// <summary>
        /// 获取流程实例状态
        /// </summary>
        /// <param name="processId"></param>
        /// <returns></returns>
        internal string GetProcInstStatus(string processId)
        {
            string vWfProcInstmg = "V_WF_PROCINSTMG";
            string str_query = string.Format(@"SELECT FSTATUS FROM {0} WHERE FPROCINSTID = @FPROCINSTID",vWfProcInstmg);
            // The process instance id is passed as a parameter, and FSTATUS is returned as text
            // for GetWorkFlowData to compare.
            return DBServiceHelper.ExecuteScalar<string>(this.Context, str_query, "", new[] {
                new SqlParam("@FPROCINSTID", KDDbType.AnsiString, processId)
            });
        }
    }
}
