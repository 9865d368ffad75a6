namespace Kingdee.BOS.Util
{
    /// <summary>
    /// Holds the state for reading an import file batch by batch. The file path, table name and
    /// title row are fixed by the constructor. The progress values are settable properties.
    /// </summary>
    [System.Serializable]
    public class ImportBatchParameterBase
    {
        /// <summary>
        /// 批量导入数量
        /// </summary>
        private int _batchCount;

        /// <summary>
        /// 批量导入数量
        /// </summary>
        public int BatchCount
        {
            get
            {
                // A zero count is replaced with 50000 on first read. Zero is the constructor
                // default. Negative values pass through unchanged.
                if (_batchCount == 0)
                {
                    // 默认值
                    _batchCount = 50000;
                }
                return _batchCount;
            }
        }

        /// <summary>
        /// 批量插入临时表名
        /// </summary>
        private string _batchTbName;

        /// <summary>
        /// 批量插入临时表名
        /// </summary>
        public string BatchTbName => _batchTbName;

        /// <summary>
        /// 文件路径
        /// </summary>
        private string _filePath;

        /// <summary>
        /// 文件路径
        /// </summary>
        public string FilePath => _filePath;

        /// <summary>
        /// 标识标题名称所在行
        /// </summary>
        private int _colNameIndex;

        /// <summary>
        /// 列名Index
        /// </summary>
        public int ColNameIndex => _colNameIndex;

        /// <summary>
        /// 数据开始行
        /// </summary>
        public int DataStartIndex { get; set; }

        /// <summary>
        /// 批按读取数据开始行（批数据的开始行）
        /// </summary>
        public int BatchDataStartIndex { get; set; }

        /// <summary>
        /// 是否继续（用于判断是否有还有数据）
        /// </summary>
        public bool IsContinue { get; set; }

        /// <summary>
        /// 是否首次读取
        /// </summary>
        public bool IsFirst { get; set; }

        /// <summary>
        /// 文件内最大记录数
        /// </summary>
        public int MaxImportCount { get; set; }

        /// <summary>
        /// Row indexes are 1-based. dataStartIndex also seeds BatchDataStartIndex, so the first
        /// batch starts at the first data row.
        /// </summary>
        public ImportBatchParameterBase(string filePath, int batchCount = 0, int dataStartIndex = 2, int colNameIndex = -1)
        {
            _filePath = filePath;
            // The batch table name is fixed here and has no setter.
            _batchTbName = "(FBillHead)";

            DataStartIndex = dataStartIndex;      // 数据从第几行开始，最小下标为1
            BatchDataStartIndex = dataStartIndex; // 批读取数据的开始行
            _colNameIndex = colNameIndex;             // 标题行的下标，从1开始
            IsContinue = true;                        // 是否继续
            IsFirst = true;                           // 是否首次读取
            // Stored as given. A value of 0 means BatchCount supplies its default.
            _batchCount = batchCount;                 // 初始化批量导入的数量
        }
    }
}
