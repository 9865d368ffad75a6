/*
 * Builds a "not empty" filter, the counterpart of ISNULLAnalysis. It branches on storage type and
 * on output kind. Date, numeric and boolean types need only a non-null test. Text types must also
 * differ from an empty string or a single space.
 */
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.CommonFilter.ConditionVariableAnalysis
{
    internal class NOTISNULLAnalysis : AbstractVariableAnalysisPlugin
    {
        public override string GetVariableFilter(ConditionVariableContext ctx)
        {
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
                // Python form compares with None.
                if(ctx.ExpressionBuildType == FilterExpressionBuildType.Python)
                {
                    return $" {ctx.FieldName}!=None ";
                }
                return $" {ctx.FieldName} IS NOT NULL ";
            }
            else
            {
                if(ctx.ExpressionBuildType == FilterExpressionBuildType.Python)
                {
                    // Python text form requires all three: not '', not ' ', not None.
                    return $"( {ctx.FieldName}!='' and {ctx.FieldName}!=' ' and {ctx.FieldName}!=None )";
                }
                // Null is mapped to a space, so a single comparison with ' ' excludes both null
                // and space values.
                return $"( ISNULL({ctx.FieldName},' ')<>' ')";
            }
        }

        /// <summary>
        /// Script form uses `!= null` comparisons.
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
                return $" {ctx.FieldName} != null ";
            }
            else
            {
                // The script text form checks only null and a single space.
                return $"(  {ctx.FieldName} != null and {ctx.FieldName} !=' ')";
            }
        }
    }
}
