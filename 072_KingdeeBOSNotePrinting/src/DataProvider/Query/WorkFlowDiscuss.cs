/*
 * Builds the printable rows for the approval discussions of a workflow process.
 * GetWorkflowDiscussData registers a string-typed row type and fetches the discussion list for the
 * process. It pairs each entry with its row, optionally filters the entries by the container's
 * filter string, and evaluates dynamic and grouped expressions before returning the rows.
 * WorkFlowDataSource is shared state: it supplies the context and filter, receives the registered
 * type and the date field keys, and runs the calculations. Its callbacks may run concurrently, so
 * error text is merged under a lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS.NotePrinting.Framework.Object;
using Kingdee.BOS.NotePrinting.Framework.Calculate;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Data;
using Kingdee.BOS.Util;
using Kingdee.BOS.NotePrinting.Framework.Common;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.Workflow.Models.Msg;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.Metadata;
using ExpressionContext = Kingdee.BOS.NotePrinting.Framework.Calculate.ExpressionContext;

namespace Kingdee.BOS.NotePrinting.DataProvider.Query
{
    /// <summary>
    /// 审批流程意见
    /// </summary>
    internal class WorkFlowDiscuss
    {
        /// <summary>
        /// Source field names; each row property is keyed by the name's ORM key from GetOrmKey and
        /// keeps the source name as its alias.
        /// </summary>
        private static readonly string[] Fields;

        /// <summary>
        /// Owning data source that provides the context, the bill business info, the filter string
        /// and the calculation runner.
        /// </summary>
        private WorkFlowDataSource Container;

        private string FormId;

        private Context Context
        {
            get { return Container.Context; }
        }

        static WorkFlowDiscuss()
        {
            Fields = new string[]
            {
                "FCreatorName",
                "FCreateDate",
                "FContent"
            };
        }

        public WorkFlowDiscuss(WorkFlowDataSource dsContainer)
        {
            this.Container = dsContainer;
            // Requires the container's BillBusinessInfo to be set; the form id is read once here.
            this.FormId = Container.BillBusinessInfo.GetForm().Id;
        }

        public DynamicObjectCollection GetWorkflowDiscussData(String billId, String processId)
        {
            DynamicObjectType dynamicObjectType = new DynamicObjectType("tempObject");
            DynamicObjectCollection dataSource = new DynamicObjectCollection(dynamicObjectType);

            // Registration must happen before any DynamicObject is built with this type, because
            // the rows are keyed by the registered properties.
            RegistDiscussObj(dynamicObjectType);

            var discussList = ProcManageServiceHelper.GetWfDiscussList(Context, processId);

            // A null list still returns an empty collection that carries the registered type.
            if (discussList == null)
                return dataSource;

            var discussObjList = new List<WorkFlowDiscussObj>();
            foreach (var discuss in discussList)
            {
                WorkFlowDiscussObj discussObj = new WorkFlowDiscussObj();
                discussObj.Discuss = discuss;
                DynamicObject dataObj = new DynamicObject(dynamicObjectType);
                // These literal keys must equal what GetOrmKey returns for the entries in Fields,
                // or the row properties will not match the registered ones.
                dataObj["ac_FCreatorName"] = discuss.CreatorName;
                dataObj["ac_FCreateDate"] = discuss.CreateDate;
                dataObj["ac_FContent"] = discuss.Content;

                discussObj.DataObject = dataObj;
                discussObjList.Add(discussObj);
            }

            //如果有单据体过滤条件
            if (!string.IsNullOrWhiteSpace(Container.DataSource.FilterString))
            {
                // Derives the table key, e.g. "_FEntity" becomes "_fentity", then "fentity", then
                // "entity"; TrimStart removes every leading 'f', so "ffoo" becomes "oo".
                string tableKey = Container.DataSource.FilterString.ToLowerInvariant().TrimStart('_').TrimStart('f');
                //过滤
                var filteredList = DataTableUtil.FilterListByTable(discussObjList, tableKey, x => x.Discuss);

                // When filtering leaves nothing, an empty collection is returned and no
                // expressions are calculated.
                if (filteredList == null || !filteredList.Any())
                {
                    return dataSource;
                }

                discussObjList = filteredList.ToList();
            }

            //计算动态字段
            CalcDynamicField(discussObjList);

            // Rows are added only after the calculations, so they already hold the computed
            // values, in list order.
            foreach (var item in discussObjList)
            {
                dataSource.Add(item.DataObject);
            }

            return dataSource;
        }

        /// <summary>
        /// 注册动态对象类型
        /// </summary>
        /// <param name="type"></param>
        private void RegistDiscussObj(DynamicObjectType type)
        {
            foreach (var field in Fields)
            {
                var ormKey = WorkFlowDataSource.GetOrmKey(field);
                if (!type.Properties.Contains(field))
                {
                    var pType = typeof(string);
                    // The container's list outlives this call, so the Contains check keeps the
                    // date key from being added twice; the column itself is still registered as a
                    // string.
                    if (field.Equals("FCreateDate") && !Container.WorkflowDateTimeFormatList.Contains(ormKey))
                    {
                        Container.WorkflowDateTimeFormatList.Add(ormKey);
                    }
                    type.RegisterSimpleProperty(ormKey, pType, null, false,
                        new SimplePropertyAttribute { Alias = field });
                }
            }

            // The container then adds its dynamic fields to the same type; the calculation
            // callbacks later write into those fields by ORM key.
            Container.RegistDynmiacField(type);
        }

        /// <summary>
        /// 计算动态字段
        /// </summary>
        /// <param name="discussObjList"></param>
        private void CalcDynamicField(List<WorkFlowDiscussObj> discussObjList)
        {
            var errMsgBuilder = new StringBuilder();

            // The first callback runs once per dynamic field expression and the second once per
            // aggregate group; the row count is passed along. The shared builder collects the
            // errors from both.
            Container.ParallelCalcDynamic(dynamicFieldExp =>
            {
                FillDynamicExpression(dynamicFieldExp, discussObjList, errMsgBuilder);

            }, aggregateGroup =>
            {
                FillGroupExpression(aggregateGroup, discussObjList, errMsgBuilder);

            }, discussObjList.Count);

            //验证
            NCalcUtil.Validate(Container.DataSource.DataSourceId, errMsgBuilder);
        }

        /// <summary>
        /// 处理动态表达式
        /// </summary>
        /// <param name="fieldExp"></param>
        /// <param name="objs"></param>
        /// <param name="errMsgBuilder"></param>
        private void FillDynamicExpression(DynamicFieldExpression fieldExp, List<WorkFlowDiscussObj> objs, StringBuilder errMsgBuilder)
        {
            // A blank key or expression, or an empty row list, is skipped silently with no error
            // text.
            if (fieldExp == null || fieldExp.DynamicFieldKey.IsNullOrEmptyOrWhiteSpace() || fieldExp.Expression.IsNullOrEmptyOrWhiteSpace())
                return;
            if (objs == null || !objs.Any())
                return;

            // Each row is evaluated in its own context wrapping the discussion object; the index
            // is ignored.
            Func<int, WorkFlowDiscussObj, NExpContext> getExpContext = (idx, obj) =>
            {
                return new ExpressionContext.InnerObjExpContext<WorkFlowDiscussObj>(obj);
            };
            Action<int, WorkFlowDiscussObj, object> asignValueToObj = (idx, obj, value) =>
            {
                // Writes the result into the row under the ORM key of the target dynamic field.
                var ormKey = WorkFlowDataSource.GetOrmKey(fieldExp.DynamicFieldKey);
                obj.DataObject[ormKey] = value;
            };

            var calcHelper = new NCalcHelper<WorkFlowDiscussObj>(getExpContext, asignValueToObj);

            //计算
            calcHelper.CalcDynamicExpression(fieldExp.Expression, objs);

            //错误信息
            if (calcHelper.ErrMsgBuilder.Length > 0)
            {
                // Locked because the callbacks may run in parallel and append to the same builder.
                lock (errMsgBuilder) errMsgBuilder.Append(calcHelper.ErrMsgBuilder);
            }
        }

        /// <summary>
        /// 填充汇总表达式
        /// </summary>
        /// <param name="groupExp"></param>
        /// <param name="objs"></param>
        /// <param name="errMsgBuilder"></param>
        private void FillGroupExpression(KeyValuePair<string, IList<GroupDynamicFieldExpression>> groupExp, List<WorkFlowDiscussObj> objs, StringBuilder errMsgBuilder)
        {
            if (objs == null || !objs.Any())
                return;

            Func<int, WorkFlowDiscussObj, NExpContext> getExpContext = (idx, obj) =>
            {
                return new ExpressionContext.InnerObjExpContext<WorkFlowDiscussObj>(obj);
            };

            Func<IList<WorkFlowDiscussObj>, NExpContext> getGroupExpContext = (list) =>
            {
                return new ExpressionContext.InnerObjExpContext<IList<WorkFlowDiscussObj>>(list);
            };

            // idx is the position of the expression within the group; an index at or past the
            // expression count is ignored. One result is written to every row of the group list
            // passed in.
            Action<int, IList<WorkFlowDiscussObj>, object> asignValueToObj = (idx, list, value) =>
            {
                if (groupExp.Value.Count <= idx)
                    return;

                var dynamicKey = WorkFlowDataSource.GetOrmKey(groupExp.Value[idx].DynamicFieldKey);
                foreach (var obj in list)
                {
                    obj.DataObject[dynamicKey] = value;
                }

            };

            // Keeps the expressions in the same order as groupExp.Value, so the idx reported back
            // maps to the matching DynamicFieldKey.
            var keyExpression = new KeyValuePair<string, IList<string>>(groupExp.Key,
                   groupExp.Value.Select(x => x.Expression).ToList());

            // The group helper receives both a group-level context factory and a per-row context
            // factory.
            var calcHelper = new NGroupCalcHelper<WorkFlowDiscussObj>(getGroupExpContext, asignValueToObj, getExpContext);

            //计算
            calcHelper.CalcGroupExpression(keyExpression, objs);

            //错误信息
            if (calcHelper.ErrMsgBuilder.Length > 0)
            {
                lock (errMsgBuilder) errMsgBuilder.Append(calcHelper.ErrMsgBuilder);
            }
        }
    }
}
