/*
 * Holds the result of a check: a settlement organization name, localized captions for six check
 * item kinds keyed 0 to 5, and per-key lists of detail entries that callers fill.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Resource;

namespace IxbeNo.FIN.Core.Object.ARAP
{
	/// <summary>
	/// 核销校验结果
	/// </summary>
	[Serializable]
	public class CheckResult
	{
		public string settleOrgName;
		/// <summary>
		/// Keys 0 to 5 are filled by the constructor, so calling Add again with one of those keys
		/// throws ArgumentException.
		/// </summary>
		public Dictionary<int, string> _itemTypeNames = new Dictionary<int, string>();
		/// <summary>
		/// Starts empty and nothing here adds to it, so callers must create each list before
		/// appending entries.
		/// </summary>
		public Dictionary<int, List<CheckResultDetailEntry>> CheckResultDetail = new Dictionary<int, List<CheckResultDetailEntry>>();
		public CheckResult()
		{
			settleOrgName = "";
			// LoadKDString takes the default text, the resource id and the subsystem, and returns
			// the caption for the current language.
			_itemTypeNames.Add(0, ResManager.LoadKDString("单据头收款核销状态有误", "003195000032092", SubSystemType.FIN));
			_itemTypeNames.Add(1, ResManager.LoadKDString("单据头开票核销状态有误", "003195000032093", SubSystemType.FIN));
			_itemTypeNames.Add(2, ResManager.LoadKDString("包含已入库未应付单据", "003195000032094", SubSystemType.FIN));
			_itemTypeNames.Add(3, ResManager.LoadKDString("销售出库单/退货单未完全下推", "003195000032095", SubSystemType.FIN));
			_itemTypeNames.Add(4, ResManager.LoadKDString("存在未生成凭证的单据", "003195000038627", SubSystemType.FIN));
			_itemTypeNames.Add(5, ResManager.LoadKDString("存在凭证未过账的单据", "003195000038628", SubSystemType.FIN));
		}
	}
}
