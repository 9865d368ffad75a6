using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Bill.PlugIn.Args
{
	/// <summary>
	/// 推式后事件参数
	/// </summary>
	public class AfterDrawEventArgs
	{
		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="obj"></param>
		public AfterDrawEventArgs(DynamicObject[] obj)
		{
			// The array is kept as given. Changes to its items reach the caller.
			DynamicObjects = obj;
		}

		/// <summary>
		/// 业务对象
		/// </summary>
		public DynamicObject[] DynamicObjects { get; private set; }
	}
}
