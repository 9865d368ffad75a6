using System;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Bill.PlugIn.Args
{
	/// <summary>
	/// 推式前事件参数
	/// </summary>
	public class BeforeDrawEventArgs : EventArgs
	{
		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="obj"></param>
		public BeforeDrawEventArgs(DynamicObject[] obj)
		{
			// Cancel defaults to false, so the draw goes ahead unless a plug-in sets it.
			DynamicObjects = obj;
		}

		/// <summary>
		/// 取消推式动作
		/// </summary>
		public bool Cancel { get; set; }

		/// <summary>
		/// 业务对象
		/// </summary>
		public DynamicObject[] DynamicObjects { get; private set; }

		/// <summary>
		/// 忽略警告
		/// </summary>
		public bool ignoreWarning { get; set; }
	}
}
