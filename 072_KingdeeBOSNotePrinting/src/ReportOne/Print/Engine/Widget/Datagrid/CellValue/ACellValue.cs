namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid.CellValue
{
    /// <summary>
    /// Base of every grid cell value. The kind is fixed at construction as one of the constants
    /// above and is only read back through getCellType.
    /// </summary>
    public abstract class ACellValue
    {
        /// <summary>
        /// 普通字符串
        /// </summary>
        public const int STRING = 1;
        /// <summary>
        /// 字段值
        /// </summary>
        public const int FIELD = 2;
        /// <summary>
        /// 统计值
        /// </summary>
        public const int STAT = 3;
        /// <summary>
        /// 计算值（表达式）
        /// </summary>
        public const int COMPUTE = 4;
        /// <summary>
        /// 动态值（动态表格列）
        /// </summary>
        public const int DYNAMIC = 5;
        // The names PWDataGridCell switches on for the same kinds.
        public const int TYPE_TEXT = STRING;
        public const int TYPE_FIELD = FIELD;
        public const int TYPE_STAT = STAT;
        public const int TYPE_COMPUTE = COMPUTE;
        public const int TYPE_DYNAMIC_FIELD = DYNAMIC;

        protected int _type;

        public ACellValue(int type)
        {
            _type = type;
        }

        public int getCellType()
        {
            return _type;
        }
    }
}
