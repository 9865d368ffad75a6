/*
 * Supplies filter text for condition variables through two overridable methods, one building an
 * SQL fragment and one a script expression; the base class returns empty strings for both. The two
 * attachment analyses override both methods to test a multi-select attachment column stored as
 * ntext for being filled or empty, treating a lone space like NULL.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.SqlBuilder;

namespace Kingdee.BOS.Core.CommonFilter.ConditionVariableAnalysis
{
    public class AbstractVariableAnalysisPlugin : IConditionVariableAnalysis
    {
        public virtual string GetVariableFilter(ConditionVariableContext ctx)
        {
            return string.Empty;
        }

        public virtual string GetScriptFilter(ConditionVariableContext ctx)
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// 多选附件不为空过滤比较符
    /// </summary>
    [Description("多选附件不为空过滤比较符")]
    internal class AttachmentsNotNullAnalysis : AbstractVariableAnalysisPlugin
    {
        public override string GetVariableFilter(ConditionVariableContext ctx)
        {
            //如果是多选附件，值映射到AttachmentsContainer中的FAtachments属性，其类型为ntext
            if (ctx.ColType == SqlStorageType.SqlNText)
            {
                // FieldName is inserted verbatim, so F_A gives ( F_A IS NOT NULL AND F_A NOT LIKE
                // ' ' ) and must already be a valid column expression.
                return string.Format(" ({0} IS NOT NULL AND {0} NOT LIKE ' ') ", ctx.FieldName);
            }

            // Any column type other than ntext throws NotImplementedException instead of returning
            // a filter.
            throw new NotImplementedException("AttachmentsNotNullAnalysis: Attachments sql type is not ntext.");
        }

        public override string GetScriptFilter(ConditionVariableContext ctx)
        {
            if (ctx.ColType == SqlStorageType.SqlNText)
            {
                // This is the script form of the same test, using != and lower-case and instead of
                // SQL syntax.
                return string.Format("(  {0} != null and {0} !=' ')", ctx.FieldName);
            }

            throw new NotImplementedException("AttachmentsNotNullAnalysis: Attachments sql type is not ntext.");
        }
    }

    /// <summary>
    /// 多选附件为空过滤比较符
    /// </summary>
    [Description("多选附件为空过滤比较符")]
    internal class AttachmentsNullAnalysis : AbstractVariableAnalysisPlugin
    {
        public override string GetVariableFilter(ConditionVariableContext ctx)
        {
            //如果是多选附件，值映射到AttachmentsContainer中的FAtachments属性，其类型为ntext
            if (ctx.ColType == SqlStorageType.SqlNText)
            {
                // The inverse of the not-null test: it matches a single-space value or NULL.
                return string.Format("( {0} LIKE ' ' Or {0} IS NULL )", ctx.FieldName);
            }
            throw new NotImplementedException("AttachmentsNotNullAnalysis: Attachments sql type is not ntext.");
        }

        public override string GetScriptFilter(ConditionVariableContext ctx)
        {
            if (ctx.ColType == SqlStorageType.SqlNText)
            {
                // Compares with = null rather than IS NULL, in the same script syntax as the
                // not-null variant.
                return string.Format("( {0} =' ' or {0} = null )", ctx.FieldName);
            }

            throw new NotImplementedException("AttachmentsNotNullAnalysis: Attachments sql type is not ntext.");
        }
    }
}
