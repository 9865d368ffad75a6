/*
 * Builds an "is empty" filter chosen by the column's storage type and by the output kind. For
 * date, numeric and boolean storage types only a null test is written. Other types also count an
 * empty string and a single space as empty.
 */
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.CommonFilter.ConditionVariableAnalysis
{
    internal class ISNULLAnalysis : AbstractVariableAnalysisPlugin
    {
        public override string GetVariableFilter(ConditionVariableContext ctx)
        {
            // Types in this list get a plain null test only.
            if (ctx.ColType == SqlStorageType.SqlDatetime
                || ctx.ColType == SqlStorageType.Numeric
                || ctx.ColType == SqlStorageType.SqlBoolean
                || ctx.ColType == SqlStorageType.SqlInt
                || ctx.ColType == SqlStorageType.Int64
                || ctx.ColType == SqlStorageType.SqlDecimal
                || ctx.ColType == SqlStorageType.SqlFloat
                || ctx.ColType == SqlStorageType.Int16
                )
            {
                // The Python form compares with None instead of using IS NULL.
                if(ctx.ExpressionBuildType == FilterExpressionBuildType.Python)
                {
                    return $" {ctx.FieldName}==None ";
                }
                return $" {ctx.FieldName} IS NULL ";
            }
            else
            {
                if(ctx.ExpressionBuildType == FilterExpressionBuildType.Python)
                {
                    // Python text form: empty string, single space or None each count as empty.
                    return $"( {ctx.FieldName}=='' or {ctx.FieldName}==' ' or {ctx.FieldName}==None )"; 
                }
                // SQL text form: '' , ' ' and NULL are joined with Or and wrapped in parentheses
                // so the test combines as one condition.
                return $"( {ctx.FieldName} ='' Or {ctx.FieldName} =' ' Or {ctx.FieldName} IS NULL )";
            }
        }

        /// <summary>
        /// The script form writes `= null` comparisons in place of IS NULL; text types also test ''
        /// and ' '.
        /// </summary>
        public override string GetScriptFilter(ConditionVariableContext ctx)
        {
            if (ctx.ColType == SqlStorageType.SqlDatetime
                || ctx.ColType == SqlStorageType.Numeric
                || ctx.ColType == SqlStorageType.SqlBoolean
                || ctx.ColType == SqlStorageType.SqlInt
                || ctx.ColType == SqlStorageType.Int64
                || ctx.ColType == SqlStorageType.SqlDecimal
                || ctx.ColType == SqlStorageType.SqlFloat
                )
            {
                return $" {ctx.FieldName} = null ";
            }
            else
            {
                return $"( {ctx.FieldName} = '' or {ctx.FieldName} =' ' or {ctx.FieldName} = null )";
            }
        }
    }
}
