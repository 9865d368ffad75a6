/*
 * Holds the log file operation settings, derived from FileOpsConfig: cache size, block size,
 * maximum capacity, file extension, relative file path and two timer values. Every property is
 * virtual, so a subclass can supply its own value in place of the field default.
 */
namespace Kingdee.BOS.BusinessEntity.OSS.Configs
{
    public class OSLogFileOpsConfig : FileOpsConfig
    {
        int _cacheSize = 100;
        public virtual int CacheSize
        {
            get { return _cacheSize; }
            set { _cacheSize = value; }
        }

        long _blockSize = 5248000L;
        public virtual long BlockSize
        {
            get { return _blockSize; }
            set { _blockSize = value; }
        }

        /// <summary>
        /// 100 * 1024 * 1024 is 104,857,600, which fits in int before it widens to long. The
        /// property is named MaxCapacity, so TryFlush needs that key, not the field's name.
        /// </summary>
        long _maxLength = 100 * 1024 * 1024;
        public virtual long MaxCapacity
        {
            get { return _maxLength; }
            set { _maxLength = value; }
        }

        string _fileExtensions = ".log";
        public virtual string FileExtensions
        {
            get { return _fileExtensions; }
            set { _fileExtensions = value; }
        }

        string _filePath = "App_Data\\OSLog\\";
        public virtual string FilePath
        {
            get { return _filePath; }
            set { _filePath = value; }
        }

        /// <summary>
        /// Both timer values here default to 10,000, while OSLogServiceConfig uses 60,000 for its
        /// pair.
        /// </summary>
        long _timerDueTime = 10 * 1000;
        public virtual long TimerDueTime
        {
            get { return _timerDueTime; }
            set { _timerDueTime = value; }
        }

        long _timerPeriod = 10 * 1000;
        public virtual long TimerPeriod
        {
            get { return _timerPeriod; }
            set { _timerPeriod = value; }
        }
    }
}
