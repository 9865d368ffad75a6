using System;

namespace Kingdee.BOS.Core.Metadata.BarElement
{
	/// <summary>
	/// 子级工具条分类类型的菜单(第二级菜单)
	/// <remarks>
	/// 作为工具条的顶级菜单且菜单类型为“分类类型”的菜单，将转成这种类型的菜单
	/// </remarks>
	/// </summary>
	[Serializable]
	public class SubCategory : BarItem
	{
		/// <summary>
		/// 构造函数
		/// </summary>
		public SubCategory() : this("") { }
		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="key">子级工具条分类的唯一标识</param>
		public SubCategory(string key) : base(key) 
		{
			// Set after the base constructor runs, so these values replace anything the base
			// assigned.
			Style = EnumBarItemStyle.BarSubCategory;
			ElementType = 2016; 
		}
	}
}
