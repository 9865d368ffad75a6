/*
 * Marker attribute with no members; it can be put on a class at most once, and only its presence
 * carries meaning.
 */
using System;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.Metadata.EntityElement
{
    /// <summary>
    /// 单行形式的分录标记
    /// 在使用布局控件时的UI显示形式
    /// </summary>
    [Serializable, JsonWithInstClassNameAttribute]
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	public class SingleRowEntityAttribute : Attribute
	{
		public SingleRowEntityAttribute()
		{
		}
	}
}
