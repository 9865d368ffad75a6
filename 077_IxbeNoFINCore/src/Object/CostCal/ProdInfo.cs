/*
 * Pairs the long Prod with an integer Level; the constructor sets both, and both stay writable
 * afterwards.
 */
using System;

namespace IxbeNo.FIN.Core.Object.CostCal
{
	public class ProdInfo
	{
		public long Prod { get; set; }
		public int Level { get; set; }
		public ProdInfo(long prod,int level)
		{
			this.Prod = prod;
			this.Level = level;
		}
	}
}
