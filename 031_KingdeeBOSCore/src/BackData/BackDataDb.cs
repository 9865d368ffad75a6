using System;

namespace Kingdee.BOS.Core.BackData
{
    /// <summary>
    /// 数据中心方案选择的数据源实体
    /// </summary>
    [Serializable]
    public class BackDataDb
    {
        /// <summary>
        /// 数据中心数据源主键
        /// </summary>        
        public string Id { set; get; }

        /// <summary>
        /// 数据中心数据源选择的数据库主键
        /// <para>类型为“K3Sql方式”时，线上库存储db_Account表的主键；</para>
        /// <para>类型为“ODBC方式”时，外部数据库存储db_ExternalDatabase表的主键 </para>
        /// </summary>        
        public string DbId { set; get; }

        /// <summary>
        /// 类型
        /// </summary>
        public int DbType { set; get; }

        /// <summary>
        /// 数据库别名，标识不同数据源下的具体库名
        /// </summary>        
        public string AlisaName { set; get; }

        /// <summary>
        /// 是否主库，标识主要归档数据的存储源头
        /// </summary>        
        public bool IsMainDb { get; set; }
    }
}
