namespace Kingdee.BOS.Apm.DataChange
{
    /// <summary>
    /// 备份规则设置
    /// </summary>
    public class BackupRuleSetting
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        public BackupRuleSetting()
        {
            // 默认值设置
            this.EnableBackToTable = true;
            // Type 1 means writing back by record count, and type 2 by days. The default is 1, so
            // BackWhenExceedCount applies.
            this.BackToTableType = 1;
            // Defaults: 10 records for type 1, or 30 days for type 2.
            this.BackWhenExceedCount = 10;
            this.BackWhenExceedDays = 30;
        }

        /// <summary>
        /// 启用回写表
        /// </summary>
        public bool EnableBackToTable { get; set; }

        /// <summary>
        /// 回写表类型:1-按条数;2-按天数
        /// </summary>
        public int BackToTableType { get; set; }

        /// <summary>
        /// 查出多少条回写
        /// </summary>
        public int BackWhenExceedCount { get; set; }

        /// <summary>
        /// 查出多少天回写
        /// </summary>
        public int BackWhenExceedDays { get; set; }
        
    }
}
