/*
 * Turns values of two GARTEDOREnums types into display text through extension methods. Each method
 * switches on the value and, for a matched member, returns what ResManager.LoadKDString gives back
 * for a literal text, a resource key and SubSystemType.BOS. Values with no matching case fall
 * through to the default branch and come back as an empty string, so callers get a string rather
 * than null or an exception.
 */
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.MeldaRo.Enums
{
	public static class EnumExtensions
	{
		/// <summary>
		/// Extension on ElimDataDirection: six of its seven members have a case, but None does not,
		/// so ElimDataDirection.None returns an empty string.
		/// </summary>
		public static string GetDescription(this GARTEDOREnums.ElimDataDirection dataDirection)
		{
			// This starting value is what comes back when no case matches, for example None or an
			// integer cast to the enum outside its declared range.
			string description = string.Empty;
			switch (dataDirection)
			{
				// Cases match by value, not by position, so their order here can differ from the
				// enum, where Seller comes before Purchaser.
				case GARTEDOREnums.ElimDataDirection.InvestCompany:
					description = ResManager.LoadKDString("投资公司", "00215202030042083", SubSystemType.BOS);
					break;
				case GARTEDOREnums.ElimDataDirection.InvestedCompany:
					description = ResManager.LoadKDString("被投资公司", "00215202030042084", SubSystemType.BOS);
					break;
				case GARTEDOREnums.ElimDataDirection.Purchaser:
					description = ResManager.LoadKDString("购买方", "00215202030042085", SubSystemType.BOS);
					break;
				case GARTEDOREnums.ElimDataDirection.Seller:
					description = ResManager.LoadKDString("销售方", "00215202030042080", SubSystemType.BOS);
					break;
				case GARTEDOREnums.ElimDataDirection.MySide:
					description = ResManager.LoadKDString("我方", "00215202030042081", SubSystemType.BOS);
					break;
				case GARTEDOREnums.ElimDataDirection.OtherSide:
					description = ResManager.LoadKDString("对方", "00215202030042082", SubSystemType.BOS);
					break;
				// None and out-of-range values end up here and leave the empty string unchanged.
				default:
					break;
			}

			return description;
		}

		/// <summary>
		/// Extension on KDOperNumber: all twenty members have a case, so only a value cast from an
		/// integer outside 0 to 19 reaches the default branch.
		/// </summary>
		public static string GetDescription(this GARTEDOREnums.KDOperNumber operNumber)
		{
			string description = string.Empty;
			switch (operNumber)
			{
				case GARTEDOREnums.KDOperNumber.New:
					description = ResManager.LoadKDString("新增", "00215202030034741", SubSystemType.BOS);
					break;
				case GARTEDOREnums.KDOperNumber.Save:
					description = ResManager.LoadKDString("保存", "002409000007134", SubSystemType.BOS);
					break;
				case GARTEDOREnums.KDOperNumber.Edit:
					description = ResManager.LoadKDString("编辑", "00215202030034742", SubSystemType.BOS);
					break;
				case GARTEDOREnums.KDOperNumber.Delete:
					description = ResManager.LoadKDString("删除", "002409000007133", SubSystemType.BOS);
					break;
				case GARTEDOREnums.KDOperNumber.View:
					description = ResManager.LoadKDString("查看", "002409000007135", SubSystemType.BOS);
					break;
				case GARTEDOREnums.KDOperNumber.Submit:
					description = ResManager.LoadKDString("提交", "002409000007137", SubSystemType.BOS);
					break;
				case GARTEDOREnums.KDOperNumber.Audit:
					description = ResManager.LoadKDString("审核", "002409000007138", SubSystemType.BOS);
					break;
				case GARTEDOREnums.KDOperNumber.UnAudit:
					description = ResManager.LoadKDString("反审核", "002409000007139", SubSystemType.BOS);
					break;
				case GARTEDOREnums.KDOperNumber.Forbid:
					description = ResManager.LoadKDString("禁用", "00215202030034743", SubSystemType.BOS);
					break;
				case GARTEDOREnums.KDOperNumber.Enable:
					description = ResManager.LoadKDString("启用", "00215202030034744", SubSystemType.BOS);
					break;
				case GARTEDOREnums.KDOperNumber.Check:
					description = ResManager.LoadKDString("检查", "002409000007136", SubSystemType.BOS);
					break;
				case GARTEDOREnums.KDOperNumber.RoundBalance:
					description = ResManager.LoadKDString("舍位平衡", "00215202030034745", SubSystemType.BOS);
					break;
				// KDOperNumber.Empty is a declared member with its own text, unlike the empty
				// string returned for unmatched values.
				case GARTEDOREnums.KDOperNumber.Empty:
					description = ResManager.LoadKDString("空操作", "00215202030034746", SubSystemType.BOS);
					break;
				case GARTEDOREnums.KDOperNumber.Close:
					description = ResManager.LoadKDString("关闭", "00215202030034747", SubSystemType.BOS);
					break;
				case GARTEDOREnums.KDOperNumber.Report:
					description = ResManager.LoadKDString("上报", "002409000007140", SubSystemType.BOS);
					break;
				case GARTEDOREnums.KDOperNumber.CancleReport:
					description = ResManager.LoadKDString("撤销上报", "002409000007141", SubSystemType.BOS);
					break;
				case GARTEDOREnums.KDOperNumber.Receive:
                    description = ResManager.LoadKDString("接收", "00215202030037381", SubSystemType.BOS);
					break;
				case GARTEDOREnums.KDOperNumber.UnReceive:
					description = ResManager.LoadKDString("反接收", "00215202030037382", SubSystemType.BOS);
					break;
				case GARTEDOREnums.KDOperNumber.UnReceiveall:
					description = ResManager.LoadKDString("反接收所有方案", "00215202030037383", SubSystemType.BOS);
					break;
				case GARTEDOREnums.KDOperNumber.GetBack:
					description = ResManager.LoadKDString("打回", "00215202030037380", SubSystemType.BOS);
					break;
				// Only an undeclared value gets here, and the method then returns an empty string.
				default:
					break;
			}

			return description;
		}
	}
}
