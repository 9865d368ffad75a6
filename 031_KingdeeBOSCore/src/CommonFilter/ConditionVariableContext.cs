/*
 * Carries what an analysis plugin needs to build a filter: the session Context, the field name and
 * operator, comparison values and the target table.
 */
using Kingdee.BOS.Util;
using System;

namespace Kingdee.BOS.Core.CommonFilter
{
    [Serializable]
    public class ConditionVariableContext
    {
        public Context Context { get; set; }
        public FilterRow filterRow { get; set; }
        public SqlStorageType ColType { get; set; }
        public string FieldName { get; set; }
        public string Operater { get; set; }
        public int ConstantValue { get; set; }
        public DateTime? NowTime { get; set; }
        public string DbTableName { get; set; }
        public string CompareValue { get; set; }
        public FilterExpressionBuildType ExpressionBuildType { get; set; }
    }
}
