namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.SimpleDataGrid.CellValue
{

    /// <summary>
    /// 单元格内容抽象类
    /// </summary>
    public abstract class ACellValue
    {
        /// <summary>
        /// 静态文本
        /// </summary>
        public const int STRING = 1;

        /// <summary>
        /// 字段类型
        /// </summary>
        public const int FIELD = 2;

        /// <summary>
        /// 统计类型
        /// </summary>
        public const int STAT = 3;

        /// <summary>
        /// 计算类型
        /// </summary>
        public const int COMPUTE = 4;
        // The names PWSimpleDataGridCell and StatSet switch on for the same kinds.
        public const int CELLTYPE_CONST = STRING;
        public const int CELLTYPE_FIELD = FIELD;
        public const int CELLTYPE_STAT = STAT;
        public const int CELLTYPE_COMPUTE = COMPUTE;

		/// <summary>
		/// One of STRING..COMPUTE, fixed by the subclass constructor. ComputedSet collects only
		/// cells whose type is COMPUTE.
		/// </summary>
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
