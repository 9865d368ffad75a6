/*
 * Holds the harvester settings: an empty HarvesterConfig under Config, and FileHarvesterConfig,
 * whose block lengths, check interval and last check time each keep a default in a private field.
 * Config.TryFlush overwrites any of these by exact property name, converting the dictionary text
 * to long, int or DateTime.
 */
using Kingdee.BOS.BusinessEntity.OSS.Enums;

namespace Kingdee.BOS.BusinessEntity.OSS.Configs
{
    public class HarvesterConfig : Config { }

    public class FileHarvesterConfig : HarvesterConfig
    {
        /// <summary>
        /// 收集文件块长度
        /// </summary>
        private long _blockLength = 5248000L;
        public long BlockLength
        {
            get { return _blockLength; }
            set { _blockLength = value; }
        }

        /// <summary>
        /// 收集文件块最小长度
        /// </summary>
        private long _minBlockLength = 1 * 1024 * 1024;
        public long MinBlockLength
        {
            get { return _minBlockLength; }
            set { _minBlockLength = value; }
        }

        /// <summary>
        /// 收集检测间隔
        /// </summary>
        private int _checkInterval = 3 * 3600;
        public int CheckInterval
        {
            get { return _checkInterval; }
            set { _checkInterval = value; }
        }

        /// <summary>
        /// 上次收集时间
        /// </summary>
        private System.DateTime _lastInCheckTime = System.DateTime.Today.AddDays(-1).AddHours(3);

        /// <summary>
        /// Defaults to 03:00 on the day before the instance was created, because DateTime.Today is
        /// read in the field initializer.
        /// </summary>
        public System.DateTime LastInCheckTime
        {
            get { return _lastInCheckTime; }
            set { _lastInCheckTime = value; }
        }
    }
}
