using System;
using System.Collections;

namespace Kingdee.BOS.SyveDor.Util
{
	public class ObjectStack : Stack
	{
		public object this[int index]
		{
			get
			{
				// An out-of-range index returns null rather than throwing.
				if (index < this.Count)
				{
					IEnumerator enumerator = base.GetEnumerator();
					int num = 0;
					while (enumerator.MoveNext())
					{
						if (num == index)
						{
							return enumerator.Current;
						}
					}
				}
				return null;
			}
		}
	}
}
