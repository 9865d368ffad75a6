namespace Kingdee.BOS.Core.SqlBuilder
{
    /// <summary>
    /// Sql关键字常量
    /// </summary>
    public static class SqlConst
    {
        /// <summary>
        /// Select
        /// </summary>
        public const string SELECTKEY = " SELECT ";
        /// <summary>
        /// Into
        /// </summary>
        public const string INTOKEY = " INTO ";

        /// <summary>
        ///  From
        /// </summary>
        public const string FROMKEY = " FROM ";
        /// <summary>
        /// WHERE
        /// </summary>
        public const string WHEREKEY = " WHERE ";

        /// <summary>
        /// ORDERBY
        /// </summary>
        public const string ORDERBYKEY = " ORDER BY ";

        /// <summary>
        /// GROUPBY
        /// </summary>
        public const string GROUPBYKEY = " GROUP BY ";

        /// <summary>
        /// On
        /// </summary>
        public const string ONKEY = " ON ";
        /// <summary>
        /// Join
        /// </summary>
        public const string JOINKEY = " JOIN ";
        /// <summary>
        /// Left Join
        /// </summary>
        public const string LEFTJOINKEY = " LEFT JOIN ";
        /// <summary>
        /// Inner Join
        /// </summary>
        public const string INNERJOINKEY = " INNER JOIN ";
        /// <summary>
        /// 空格
        /// </summary>
        public const string SPACEKEY = " ";
        /// <summary>
        /// 等号
        /// </summary>
        public const string EQUALSKEY = " = ";
        /// <summary>
        /// And
        /// </summary>
        public const string ANDKEY = " AND ";
        /// <summary>
        /// INSERT INTO
        /// </summary>
        public const string INSERTKEY = " INSERT INTO  ";
        /// <summary>
        /// UPDATE
        /// </summary>
        public const string UPDATEKEY = " UPDATE ";
        /// <summary>
        /// Top
        /// </summary>
        public const string TOPN = " TOP ";

        /// <summary>
        /// Distinct
        /// </summary>
        public const string DISTINCT = " DISTINCT ";

        /// <summary>
        /// NOTEXISTS
        /// </summary>
        public const string NOTEXISTS = " NOT EXISTS ";

        /// <summary>
        /// AS
        /// </summary>
        public const string AS = " AS ";

        /// <summary>
        /// UNION
        /// </summary>
        public const string UNION = " UNION ";

        /// <summary>
        /// dialect替换引擎
        /// </summary>
        public const string DIALECT = "/*dialect*/";

        /// <summary>
        /// SelectAll
        /// </summary>
        public const string SelectAll = "/*all*/";

    }
}
