/*
 * Carries the result of a template permission check: the organization id, a PermissionResultType
 * value and the array of workflow templates left after filtering.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Workflow.Models.Template
{
    public class PermissionResult
    {
        /// <summary>
        /// 组织ID
        /// </summary>
        public long OrganizationId { get; set; }
        /// <summary>
        /// 权限结果类型
        /// </summary>
        public PermissionResultType ResultType { get; set; }
        /// <summary>
        /// 过滤后的流程模板
        /// </summary>
        public WorkFlowTemplateModel[] TemplateModels { get; set; }
    }
}
