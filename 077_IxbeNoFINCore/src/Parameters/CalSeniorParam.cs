/*
 * Serializable tuning settings for saving balance data. The constructor chooses bulk insert, one
 * thread, batches of 50,000 rows and no partition table, and callers may override any of them.
 */
using System;

namespace IxbeNo.FIN.Core.Parameters
{
    [Serializable]
    public class CalSeniorParam
    {
        public CalSeniorParam()
        {
            SaveDataType = SaveDataType.BulkInsert;
            SaveBalanceThread = 1;
            SaveBatch = 50000;
            UsePartitionTable = false;
        }
        /// <summary>
        /// 结存金额保存方式，默认批量插入
        /// </summary>
        public SaveDataType SaveDataType { get; set; }

        /// <summary>
        /// 保存临时表批量更新时多线程数量
        /// </summary>
        public int SaveBalanceThread { get; set; }

        /// <summary>
        /// 保存余额金额时的批量条数，默认5万条
        /// </summary>
        public int SaveBatch { get; set; }

        /// <summary>
        /// 是否使用分区表，默认否，
        /// </summary>
        public bool UsePartitionTable { get; set; }
    }
}
