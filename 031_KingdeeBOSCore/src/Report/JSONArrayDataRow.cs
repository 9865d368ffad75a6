using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.Report
{
	public class JSONArrayDataRow:IRptDataRow
	{
		JSONArray _array;

		/// <summary>
		/// 构造函数
		/// </summary>
		public JSONArrayDataRow(JSONArray array)
		{
			_array = array;
		}

		/// <summary>
		/// 增加一列
		/// </summary>
		/// <param name="filedName">列名</param>
		/// <param name="value">值</param>
		public void Add(string filedName,object value)
		{
			// The field name is ignored, so column order in the array is the order of Add calls.
			_array.Add(value);
		}
	}
}
