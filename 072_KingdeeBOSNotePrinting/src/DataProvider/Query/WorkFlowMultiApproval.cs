/*
 * Builds the countersign (multi-approver) workflow data for one bill as a single printable row.
 * The constructor stores the owning WorkFlowDataSource, takes the form id from its bill business
 * info, and copies the non-empty field names of its data source into Fields. Each call to
 * GetWorkflowMultiApprovalData builds a new object type with RegistMultiApprovalObj, which adds
 * one property per field and hands the type back to the container. It then fetches the workflow
 * values, turns approver ids into user names in one batch lookup, and fills one template object.
 * SetFields must run before registration, because both registration and filling walk Fields.
 */
using Kingdee.BOS.Collections.Generic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.ServiceHelper.Report;
using System;
using System.Collections.Generic;
using System.Linq;
using Entity = Kingdee.BOS.Core.Metadata.EntityElement.Entity;

namespace Kingdee.BOS.NotePrinting.DataProvider.Query
{
    /// <summary>
    /// 多人审批
    /// </summary>
    internal class WorkFlowMultiApproval
    {
        #region 属性信息
        /// <summary>
        /// 引用所在的数据源
        /// </summary>
        private WorkFlowDataSource Container;

        /// <summary>
        /// 上下文信息
        /// </summary>
        private Context Context
        {
            get
            {
                // Context is always read through the container, so it reflects whatever context
                // the container holds at call time.
                return Container.Context;
            }
        }

        /// <summary>
        /// 表单标识
        /// </summary>
        private string FormId;

        /// <summary>
        /// 审批流会签的字段
        /// </summary>
        private List<string> Fields;

        /// <summary>
        /// 枚举类型--流程实例的状态（已完成/处理中/未启用）
        /// </summary>
        private const string ENUMTYPE_ASCPROCINSTSTATE = "5eb410fc-9069-41c1-83c8-36ef08c6641f";

        /// <summary>
        /// 完成时间字段名称，日期格式化
        /// </summary>
        private const string FIELD_FAPPROVALTIME = "FAPPROVALTIME";
        #endregion

        #region 构造函数
        public WorkFlowMultiApproval(WorkFlowDataSource dsContainer)
        {
            // The container is stored first because FormId is read through it on the next line, so
            // a container is required here.
            this.Container = dsContainer;
            this.FormId = this.Container.BillBusinessInfo.GetForm().Id;
            this.SetFields();
        }

        private void SetFields()
        {
            // With no data source or field list, Fields stays null and no field names are
            // collected.
            if (this.Container == null || this.Container.DataSource == null ||
                this.Container.DataSource.Fields == null)
            {
                return;
            }
            this.Fields = new List<string>();

            string strField = string.Empty;
            foreach (var field in this.Container.DataSource.Fields)
            {
                // Each entry is converted to text, and null or empty entries are dropped.
                // Duplicates are kept here; registration later registers each ORM key once.
                strField = ObjectUtils.Object2String(field);
                if (StringUtils.IsEmpty(strField))
                {
                    continue;
                }
                this.Fields.Add(strField);
            }
        }

        #endregion

        #region 会签信息
        /// <summary>
        /// 获取工作流程多人审批数据
        /// 会签多个人
        /// </summary>
        public DynamicObjectCollection GetWorkflowMultiApprovalData(string billId, string processId)
        {
            // A new type is built on every call, so properties registered for one bill never carry
            // over to the next call.
            DynamicObjectType type = new DynamicObjectType("tempObject", null, null, 0);
            RegistMultiApprovalObj(type);

            DynamicObjectCollection collection = new DynamicObjectCollection(type);

            // The service returns one object holding every countersign column for the bill. When
            // it returns nothing, the caller gets an empty collection with the registered type.
            var dynObj = ProcManageServiceHelper.GetWorkflowMultiApprovalData(this.Context, this.FormId, billId, this.Fields);
            if (null == dynObj)
            {
                return collection;
            }
            // 获取审批人ID
            HashSet<int> userIds = new HashSet<int>();
            // 遍历审批流会签字段
            foreach (DynamicProperty column in dynObj.DynamicObjectType.Properties)
            {
                if (null == column || StringUtils.IsEmpty(column.Name))
                {
                    continue;
                }

                // Any column whose upper-cased name contains FAPPROVER counts as an approver id,
                // even if it is not in Fields. For example, FApprover1 and FAPPROVER2 both
                // qualify.
                if (!column.Name.ToUpperInvariant().Contains("FAPPROVER"))
                {
                    continue;
                }

                // The set removes repeated ids, so a user who approved several steps is looked up
                // only once.
                userIds.Add(ObjectUtils.Object2Int(column.GetValue(dynObj)));
            }
            int[] userIdArray = userIds.ToArray();
            // 会签人ID姓名缓存
            Dictionary<int, string> userNames = Kingdee.BOS.ServiceHelper.Report.PrintServiceHelper.GetUserName(this.Context, userIdArray);
            // 模板取值数据
            DynamicObject tpl = new DynamicObject(type);
            string strVal = string.Empty;
            foreach (var field in this.Fields)
            {
                if (StringUtils.IsEmpty(field)) continue;

                // A field is written only if it exists in the fetched data and its ORM key was
                // registered on the template type.
                if (!dynObj.DynamicObjectType.Properties.ContainsKey(field)) continue;
                if (!tpl.DynamicObjectType.Properties.ContainsKey(WorkFlowDataSource.GetOrmKey(field))) continue;

                if (field.ToUpperInvariant().Contains("FAPPROVER"))
                {
                    int approveId = ObjectUtils.Object2Int(dynObj[field]);
                    // If the name lookup returned nothing or the id is unknown, the cell is blank,
                    // so the print shows no raw numeric id.
                    if (null == userNames || !userNames.ContainsKey(approveId))
                    {
                        tpl[WorkFlowDataSource.GetOrmKey(field)] = string.Empty;
                    }
                    else
                    {
                        tpl[WorkFlowDataSource.GetOrmKey(field)] = userNames[approveId];
                    }
                }
                else
                {
                    strVal = ObjectUtils.Object2String(dynObj[field]);
                    // 审批时间格式化处理
                    if (field.ToUpperInvariant().Contains(FIELD_FAPPROVALTIME))
                    {
                        // The text "0001-01-01 00:00:00" is printed as blank. Any other approval
                        // time passes through as its string form.
                        tpl[WorkFlowDataSource.GetOrmKey(field)] = strVal == "0001-01-01 00:00:00" ? string.Empty : strVal;
                    }
                    else
                    {
                        tpl[WorkFlowDataSource.GetOrmKey(field)] = strVal;
                    }
                }
            }
            // The result always has exactly one row, even when no field matched.
            collection.Add(tpl);
            return collection;
        }

        private void RegistMultiApprovalObj(DynamicObjectType type)
        {
            // With no fields, no properties are added and the container is not asked to register
            // anything.
            if (ListUtils.IsEmpty(this.Fields))
            {
                return;
            }

            string ormKey = string.Empty;
            Type valueType;
            foreach (var field in this.Fields)
            {
                if (StringUtils.IsEmpty(field))
                {
                    continue;
                }
                ormKey = WorkFlowDataSource.GetOrmKey(field);

                // Fields that map to the same ORM key are registered once, and the alias comes
                // from the first of them.
                if (!type.Properties.Contains(ormKey))
                {
                    valueType = typeof(System.Object);
                    // Each approval-time ORM key is added once to the container's shared
                    // WorkflowDateTimeFormatList.
                    if (field.ToUpperInvariant().Contains(FIELD_FAPPROVALTIME) && !this.Container.WorkflowDateTimeFormatList.Contains(ormKey))
                        this.Container.WorkflowDateTimeFormatList.Add(ormKey);

                    // Every property is typed as Object, and its alias keeps the original field
                    // name so the ORM key can be traced back to it.
                    type.RegisterSimpleProperty(ormKey, valueType, null, false, new[] { new SimplePropertyAttribute() { Alias = ObjectUtils.Object2String(field) } });
                }
            }

            // The container registers its dynamic fields on the type only after all field
            // properties exist.
            this.Container.RegistDynmiacField(type);
        }
        #endregion
    }
}
