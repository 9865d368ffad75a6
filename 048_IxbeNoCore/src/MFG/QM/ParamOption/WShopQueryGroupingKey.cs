/*
 * Struct key that groups workshop query rows by organization, workshop and material.
 */
using IxbeNo.Core.MFG.EnumConst;

namespace IxbeNo.Core.MFG.QM.ParamOption
{
	public struct WShopQueryGroupingKey
	{
		public int OrgId { get; set; }

		public int WorkShopId { get; set; }

		public int MaterialId { get; set; }
	}
}
