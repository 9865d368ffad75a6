using System.Collections;
using System.Collections.Generic;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget
{
	/// <summary>
	/// 打印组件容器接口
	/// </summary>	
	
	public interface IPrintWidgetContainer : IPrintWidget
	{
		/// <summary>
		/// 增加子组件
		/// </summary>
		void AddChild(IPrintWidget w);

		/// <summary>
		/// 取所有子组件
		/// </summary>
		IList GetChildren();
		
		/// <summary>
		/// 是否有子组件
		/// </summary>
		bool HasChildren();
	}
}
