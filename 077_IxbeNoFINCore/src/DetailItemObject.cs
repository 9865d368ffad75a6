/*
 * Holds one match between a cash-flow detail row and a loan row, with the amount and
 * original-currency balance involved, and compares such matches by value.
 */
namespace IxbeNo.FIN.Core
{
	public class DetailItemObject
	{
		/// <summary>
		/// 流水明细金额
		/// </summary>
		public decimal DetailAmount
		{
			get;
			set;
		}

		/// <summary>
		/// 流水金额明细对应的原币余额
		/// </summary>
		public decimal SourceBalance
		{
			get;
			set;
		}

		/// <summary>
		/// 流水明细分录
		/// </summary>
		public long DetailSeq
		{
			get;
			set;
		}

		/// <summary>
		/// 贷款分录
		/// </summary>
		public long BorrowSeq
		{
			get;
			set;
		}

		/// <summary>
		/// True only for another DetailItemObject whose four values are all equal; decimals compare
		/// numerically, so 5.0 equals 5.00.
		/// </summary>
		public override bool Equals(object obj)
		{
			DetailItemObject detailItemObject = obj as DetailItemObject;
			return detailItemObject != null && DetailSeq == detailItemObject.DetailSeq && BorrowSeq == detailItemObject.BorrowSeq && DetailAmount == detailItemObject.DetailAmount && SourceBalance == detailItemObject.SourceBalance;
		}
	}
}
