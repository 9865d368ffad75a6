/*
 * Plain holder for one formula entry: a worksheet name, an address, the formula text and its value
 * as an untyped object. Every property is a bare get/set with no checks.
 */
namespace Kingdee.BOS.SyveDor.Model
{
	public class FormulaInfo
	{
		private string mWorksheet;
		private string mAddr;
		private string mFormula;
		private object mValue;
		public string Worksheet
		{
			get
			{
				return this.mWorksheet;
			}
			set
			{
				this.mWorksheet = value;
			}
		}
		public string Addr
		{
			get
			{
				return this.mAddr;
			}
			set
			{
				this.mAddr = value;
			}
		}
		public string Formula
		{
			get
			{
				return this.mFormula;
			}
			set
			{
				this.mFormula = value;
			}
		}
		public object Value
		{
			get
			{
				return this.mValue;
			}
			set
			{
				this.mValue = value;
			}
		}
		public FormulaInfo()
		{
		}
	}
}
