/*
 * Attribute metadata pairing a database column key with an entity key, plus a KDDbType for
 * parameters and three flags; it holds values and runs no logic.
 */
using System;
using Kingdee.BOS;

namespace IxbeNo.FIN.Core.Attributes
{
    public class BalanceFieldAttribute : Attribute
    {
        public KDDbType ParamDBType { get; set; }

        /// <summary>
        /// 数据库列名
        /// </summary>
        public string DBFieldKey { get; set; }

        /// <summary>
        /// 实体列名
        /// </summary>
        public string OrmKey { get; set; }

        public bool AcctgField { get; set; }

        public bool StockField { get; set; }

        public bool PrimaryKey { get; set; }
    }
}
