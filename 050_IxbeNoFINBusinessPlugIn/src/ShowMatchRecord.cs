/*
 * Opens a match-record list for four toolbar buttons, either from a list view's selected rows or
 * from a bill edit view. Both entry points first reject other button keys and then choose an
 * ARAPMatchType. For AP_PAYBILL, AP_REFUNDBILL and AP_OtherPayable, the choice comes from the
 * bill's source-system value: "5" gives OtherPayMatch and anything else gives PayMatchAP. For
 * other forms, the choice comes from the button and the subsystem key through GetMatchType. The
 * type becomes match parameters built by BaseFunction, is flagged as bad debt for TBBADMATCH, and
 * is passed to BaseFunction to display.
 */
using System;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Util;
using static IxbeNo.Core.BD.Enums;
using IxbeNo.FIN.Core.Parameters;

namespace IxbeNo.FIN.Business.PlugIn
{
	public static class ShowMatchRecord
	{
		/// <summary>
		/// Callers obtain the subsystem key here and pass it to the two Show methods, where it
		/// decides AR versus AP in GetMatchType.
		/// </summary>
		public static string GetSubSystemKey(IDynamicFormView view)
		{
			return BaseFunction.GetSubSystemKeyByFormID(view);
		}

		/// <summary>
		/// 列表界面上，显示匹配记录
		/// </summary>
		/// <param name="barItemKey"></param>
		/// <param name="view"></param>
		/// <param name="listview"></param>
		/// <param name="subSystemKey"></param>
		public static void ShowMatchRecordForList(string barItemKey, IDynamicFormView view, IListView listview, string subSystemKey)
		{
			if (!CheckIsAllow(barItemKey))
			{
				return;
			}

			// With no selected rows there is nothing to match, so no list is shown.
			if (listview.SelectedRowsInfo.Count < 1)
			{
				return;
			}

			ARAPMatchType matchType;
			// Only the first selected row's form id and key decide the match type for the whole
			// selection.
			string fid = listview.SelectedRowsInfo[0].FormID;
			if (StringUtils.EqualsIgnoreCase(fid, "AP_PAYBILL") || StringUtils.EqualsIgnoreCase(fid, "AP_REFUNDBILL") || StringUtils.EqualsIgnoreCase(fid, "AP_OtherPayable"))
			{
				// The source system is not on the list row, so it is queried from the bill by its
				// FID on the list's form.
				long pkvalue = Convert.ToInt64(listview.SelectedRowsInfo[0].PrimaryKeyValue);
				System.Collections.Generic.List<Kingdee.BOS.Core.Metadata.SelectorItemInfo> paramlist = new System.Collections.Generic.List<Kingdee.BOS.Core.Metadata.SelectorItemInfo>();
				paramlist.Add(new Kingdee.BOS.Core.Metadata.SelectorItemInfo("FSOURCESYSTEM"));
				Kingdee.BOS.Core.SqlBuilder.QueryBuilderParemeter paramater = new Kingdee.BOS.Core.SqlBuilder.QueryBuilderParemeter
				{
					FormId = listview.BillBusinessInfo.GetForm().Id,
					SelectItems = paramlist,
					FilterClauseWihtKey = string.Format(" FID={0}", pkvalue)
				};

				Kingdee.BOS.Orm.DataEntity.DynamicObjectCollection dycls = Kingdee.BOS.ServiceHelper.QueryServiceHelper.GetDynamicObjectCollection(listview.Context, paramater);
				// An empty query result, like any value other than "5", falls back to PayMatchAP.
				if (dycls != null && dycls.Count > 0 && Convert.ToString(dycls[0]["FSOURCESYSTEM"]) == "5")
				{
					matchType = ARAPMatchType.OtherPayMatch;
				}
				else
				{
					matchType = ARAPMatchType.PayMatchAP;
				}
			}
			else
			{
				matchType = GetMatchType(barItemKey, subSystemKey);
			}
			// Every selected row, not just the first, goes into the match parameters.
			MatchCalParameters parameter = BaseFunction.BuildMatchCalParameters(matchType, listview.SelectedRowsInfo);
			// 设置了是否是坏账写销
			if (barItemKey.ToUpperInvariant().Equals("TBBADMATCH"))
			{
				// The key is upper-cased first, so any casing of TBBADMATCH sets the bad-debt
				// flag.
				parameter.IsBadDebt = true;
			}
			BaseFunction.ShowMAtchRecordList(view, parameter);
		}

		/// <summary>
		/// 单据编辑界面上显示匹配记录
		/// </summary>
		/// <param name="barItemKey"></param>
		/// <param name="view"></param>
		/// <param name="subSystemKey"></param>
		public static void ShowMatchRecordForEdit(string barItemKey, IBillView view, string subSystemKey)
		{
			if (!CheckIsAllow(barItemKey))
			{
				return;
			}

			ARAPMatchType matchType;
			string fid = view.Model.BusinessInfo.GetForm().Id;
			if (StringUtils.EqualsIgnoreCase(fid, "AP_PAYBILL") || StringUtils.EqualsIgnoreCase(fid, "AP_REFUNDBILL") || StringUtils.EqualsIgnoreCase(fid, "AP_OtherPayable"))
			{
				// In the edit view, the bill is already loaded, so the source system is read from
				// its data object instead of being queried.
				string sourceSys = Convert.ToString(view.Model.DataObject["SOURCESYSTEM"]);
				if (StringUtils.EqualsIgnoreCase(sourceSys, "5"))
				{
					matchType = ARAPMatchType.OtherPayMatch;
				}
				else
				{
					matchType = ARAPMatchType.PayMatchAP;
				}
			}
			else
			{
				matchType = GetMatchType(barItemKey, subSystemKey);
			}
			MatchCalParameters parameter = BaseFunction.BuildMatchCalParametersForEdit(matchType, view);
			// 设置了是否是坏账写销
			if (barItemKey.ToUpperInvariant().Equals("TBBADMATCH"))
			{
				parameter.IsBadDebt = true;
			}
			BaseFunction.ShowMAtchRecordList(view, parameter);
		}

		#region CommonFunction

		/// <summary>
		/// Accepts only the four match buttons, ignoring case; all other keys make both Show
		/// methods return at once.
		/// </summary>
		private static bool CheckIsAllow(string barItemKey)
		{
			bool flag = false;
			switch (barItemKey.ToUpperInvariant())
			{
				case "TBSPLITPAYMATCH":
				case "TBPAYMATCH":
				case "TBIVMATCH":
				case "TBBADMATCH":
					flag = true;
					break;
			}
			return flag;
		}

		/// <summary>
		/// Example: TBIVMATCH with subsystem "ap" gives IVMatchAP. Any subsystem other than "AR"
		/// (ignoring case) is treated as the payable side. PayMatchAR is only the result for keys
		/// outside the switch, which CheckIsAllow already filters out.
		/// </summary>
		private static ARAPMatchType GetMatchType(string barItemKey, string subSystemKey)
		{
			ARAPMatchType matchType = ARAPMatchType.PayMatchAR;
			switch (barItemKey.ToUpperInvariant())
			{
				case "TBSPLITPAYMATCH":
				case "TBPAYMATCH":
				case "TBBADMATCH":
					if (StringUtils.EqualsIgnoreCase(subSystemKey, "AR"))
					{
						matchType = ARAPMatchType.PayMatchAR;
					}
					else
					{
						matchType = ARAPMatchType.PayMatchAP;
					}
					break;
				case "TBIVMATCH":
					if (StringUtils.EqualsIgnoreCase(subSystemKey, "AR"))
					{
						matchType = ARAPMatchType.IVMatchAR;
					}
					else
					{
						matchType = ARAPMatchType.IVMatchAP;
					}
					break;
			}
			return matchType;
		}

		#endregion
	}
}
