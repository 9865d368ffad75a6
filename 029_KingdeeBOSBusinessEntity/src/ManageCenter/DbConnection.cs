namespace Kingdee.BOS.BusinessEntity.ManageCenter
{
    /// <summary>
    /// Connection settings for one database, tagged with the tenant it belongs to. Connection holds
    /// the whole connection string.
    /// </summary>
    public class BBCDbConnectionInfo
    {
        public string DBId { get; set; }
        public string DBName { get; set; }
        public string Connection { get; set; }
        public string TenantId { get; set; }//租户
    }

    /// <summary>
    /// Connection settings kept as separate parts. DataSource and DbType must agree on the database
    /// kind.
    /// </summary>
    public class DbConnectionInfo
    {
        /// <summary>
        /// 数据库服务器
        /// Sqlserver:DataSource=(local);DBMS=MSSQL2008
        /// Oracle:DataSource=orcl service;DBMS=Oracle10g
        /// </summary>
        public string DataSource { get; set; }
        /// <summary>
        /// 数据库名
        /// </summary>
        public string InitialCatalog { get; set; }
        /// <summary>
        /// 登入账号
        /// </summary>
        public string UserId { get; set; }
        /// <summary>
        /// 登入密码
        /// </summary>
        public string Password { get; set; }
        /// <summary>
        /// 数据库类型
        /// </summary>
        public string DbType { get; set; }
    }
}
