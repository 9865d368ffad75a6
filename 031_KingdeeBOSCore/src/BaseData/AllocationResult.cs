/*
 * Summary of an allocation run: success and partial-success flags, ids that succeeded, were
 * skipped or were requested, organization id lists, counts, a message, a temp table name and a
 * nested OperationResult.
 */
using System.Collections.Generic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Validation;

namespace Kingdee.BOS.Core.BaseData
{
    public class AllocationResult : OperationResult
    {
        public OperationResult OperationResult { get; set; }

        public bool IsSuccessed { get; set; }

        public bool IsPartSuccessed { get; set; }

        public List<string> SuccessedIds { get; set; }

        public List<string> SkipPKIds { get; set; }

        public List<string> PKIds { get; set; }

        public List<long> DeptOrgIds { get; set; }
        public List<long> SkipDeptOrgIds { get; set; }

        public string Message { get; set; }

        public int Count { get; set; }

        public int SuccessedCount { get; set; }
        public int FaildedCount { get; set; }

        public ValidationErrorInfoCollection ValidationErrorInfoCollection { get; protected set; }

        public string SuccessedId_TempTableName { get; set; }

        /// <summary>
        /// Only the error collection is created here; the id and organization lists stay null until
        /// assigned, while the implicit base call to OperationResult() sets up the inherited rows
        /// and errors.
        /// </summary>
        public AllocationResult()
        {
            ValidationErrorInfoCollection = new ValidationErrorInfoCollection();
        }
    }
}
