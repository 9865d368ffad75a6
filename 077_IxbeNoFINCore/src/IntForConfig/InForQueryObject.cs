/*
 * Serializable description of a child table to join into a query: its alias, join and key field
 * names, and an ORDER BY fragment.
 */
namespace IxbeNo.FIN.Core.IntForConfig
{
    /// <summary>查询体的类</summary>
    [System.Serializable]
    public class InForQueryObject
    {
        public string ChildTableName { get; set; }
        public string TableNameAs { get; set; }
        public string LeftJoinFieldName { get; set; }
        public string ForecastFieldName { get; set; }
        public string SourcePKFieldName { get; set; }
        public string OrderByString { get; set; }
    }
}
