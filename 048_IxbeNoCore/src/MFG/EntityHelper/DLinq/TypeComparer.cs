/*
 * Orders two values by trying each supplied comparison in turn and returning the first nonzero
 * result, so later comparisons only break ties; when every comparison returns zero, or none were
 * given, the values count as equal.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace IxbeNo.Core.MFG.EntityHelper.DLinq
{
	/// <summary>
	/// 组合比较器类,可以根据多个属性比较两个类之间的大小
	/// 示例：Array.Sort(comparisons, new TypeComparer<商品表>
	///      (t => (int)t.价格, t => (int)t.利润, t => (int)t.进货价, t => (int)t.生产日期))
	/// </summary>
	public sealed class TypeComparer<T> : IComparer<T>, IComparer
	{
		Comparison<T>[] comparisons;

		public TypeComparer(params Comparison<T>[] comparisons)
		{
			this.comparisons = comparisons;
		}

		public int Compare(T x, T y)
		{
			for (int i = 0; i < comparisons.Length; i++)
			{
				int result = comparisons[i](x, y);
				if (result != 0)
					return result;
			}
			return 0;
		}

		public int Compare(object x, object y)
		{
			return Compare((T)x, (T)y);
		}
	}
}
