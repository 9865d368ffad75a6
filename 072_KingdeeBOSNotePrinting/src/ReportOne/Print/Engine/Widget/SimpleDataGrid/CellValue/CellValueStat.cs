/*
 * Statistic-type cell value (kind 3) that combines a field name with a bit-flag statistic type,
 * plus a separate filter string.
 */
namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.SimpleDataGrid.CellValue
{
    /// <summary>
    /// 统计型
    /// </summary>
    public class CellValueStat : ACellValue
    {
		/// <summary>
		/// Aggregate kinds use bits 4 to 8 and the range flags use bits 0 to 2, so one int holds
		/// one of each.
		/// </summary>
		public const int TYPE_SUM = 1 << 4;
		public const int TYPE_AVG = 1 << 5;
		public const int TYPE_MAX = 1 << 6;
		public const int TYPE_MIN = 1 << 7;
		public const int TYPE_COUNT = 1 << 8;

        private string _field;
        private string amy;
        /// <summary>
        /// The default is TYPE_SUM | RANGE_GROUP = 16 | 1 = 17.
        /// </summary>
        private int _statType = TYPE_SUM | RANGE_GROUP; // 统计类型

		public const int RANGE_GROUP = 1 << 0; //分组统计
		public const int RANGE_AREA = 1 << 1; //区域统计
		public const int RANGE_ADD = 1 << 2;//新增统计(暂不支持)

		public CellValueStat()
			: base(ACellValue.STAT)
		{
		}

		public CellValueStat(string statField)
			: this()
		{
			setStatField(statField);
		}

		public void setStatType(int statType)
		{
			_statType = statType;
		}

		public int getStatType()
		{
			return _statType;
		}

		/// <summary>
		/// True when every bit of cont is set. With the default 17, isContain(TYPE_SUM) gives 17
		/// &amp; 16 = 16, so it is true, and isContain(TYPE_AVG) gives 0, so it is false.
		/// </summary>
		public bool isContain(int cont)
		{
			return (getStatType() & cont) == cont;
		}

		public void setStatField(string field)
		{
			_field = field;
		}

		public string getStatField()
		{
			return _field;
		}
        public string StatFilter { get => amy; set => amy = value; }

        /// <summary>
        /// Equality uses only the statistic type and the field; StatFilter is ignored.
        /// </summary>
        public override bool Equals(object obj)
		{
			if(obj is CellValueStat) 
			{
				CellValueStat c = (CellValueStat) obj;
				return (getStatType() == c.getStatType())
						&& (getStatField() == c.getStatField());
			}
			return false;
		}

        /// <summary>
        /// Built from the same two members as Equals, so equal instances hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            int result = 7;
            result = 21 * result + getStatType();
            result = 21 * result + getStatField().GetHashCode();
            return result;
        }
	}
}
