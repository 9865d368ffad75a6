/*
 * Two plain result shapes. BankResult2 groups a list of bank names with a list of nested
 * AreaResult entries, and BankAccResult2 is a flat row of area, city, bank and code strings. Both
 * lists in BankResult2 start null.
 */
using System;
using System.Collections.Generic;

namespace IxbeNo.FIN.Core.Object.WB
{
	public class BankResult2
	{
		public List<string> BankName { get; set; }
		public List<AreaResult> Area { get; set; }

		public class AreaResult
		{
			public string AreaCode { get; set; }
			public string AreaName { get; set; }
			public string CityName { get; set; }
		}
	}
	public class BankAccResult2
	{
		public string AreaName { get; set; }
		public string CityName { get; set; }
		public string BankName { get; set; }
		public string BankCnaps { get; set; }
		public string BankDetailName { get; set;}
        
    }
}
