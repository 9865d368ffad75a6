/*
 * Plain record of one bank branch entry with name, code, address and area fields. Every member is
 * a string, including IsOverTime, so any flag test on it compares text.
 */
using System;

namespace IxbeNo.FIN.Core.Object.WB
{
	public class BankResult
	{
		public string AreaCode { get; set; }
		public string BankName { get; set; }
		public string BankCode { get; set; }
		public string BankCnaps { get; set; }
		public string BankAddress { get; set; }
		public string ProvinceName { get; set; }
		public string CityName { get; set; }
		public string AreaName { get; set; }
		public string BankTypeRec { get; set; }
		public string IsOverTime { get; set; }
  
	}
}
