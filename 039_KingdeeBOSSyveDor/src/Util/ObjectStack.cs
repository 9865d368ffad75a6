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
				// An out-of-range index returns null rather than throwing. Index 0 is the bottom
				// and Count - 1 the top, while the enumerator walks from the top.
				if (index < this.Count)
				{
					IEnumerator enumerator = base.GetEnumerator();
					int num = 0;
					while (enumerator.MoveNext())
					{
						if (num == this.Count - 1 - index)
						{
							return enumerator.Current;
						}
						num++;
					}
				}
				return null;
			}
		}
	}
}
