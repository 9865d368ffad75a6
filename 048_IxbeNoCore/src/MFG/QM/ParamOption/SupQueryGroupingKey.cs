/*
 * Struct key that groups supplier query rows by organization, supplier, material and business
 * type.
 */
using IxbeNo.Core.MFG.EnumConst;

namespace IxbeNo.Core.MFG.QM.ParamOption
{
	public struct SupQueryGroupingKey
	{
		public int OrgId { get; set; }

		public int SupplierId { get; set; }

		public int MaterialId { get; set; }

		public string BusinessType { get; set; }
	}
}
