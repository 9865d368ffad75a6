/*
 * Holds three public SQL text fields; the constructor sets each to an empty string, so reading one
 * before assignment gives an empty string rather than null.
 */
using Kingdee.BOS;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.SFC.ParamOption;

namespace IxbeNo.Core.MFG.Common
{
    public class ParamSql
    {
        public string TmpTableSql;
        public string InConditionSql;
        public string MergeSql;

        public ParamSql()
        {
            TmpTableSql = string.Empty;
            InConditionSql = string.Empty;
            MergeSql = string.Empty;
        }
    }
}
