/*
 * Partial class of a list plug-in holding small helpers: predicates that match conversion targets
 * by form id, converters from ids to strings and from rows to long ids, and private context
 * classes that carry state into lambdas. ReplaceRelationContext registers, on the
 * convert-operation event args, a replacement relation from "PRD_PPBOM" to an element's form.
 * CloseReasonContext copies the owner's forceCloseReason onto selected entries and their group
 * members. The instance fields keep dates and entry ids for the life of the list plug-in.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.ServiceHelper;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
	public partial class MOBillList : BaseControlList
	{
		protected virtual void DoEmptyFunction()
		{
		}

		/// <summary>
		/// A new list is built on every call, so callers may add or remove keys without affecting
		/// later calls.
		/// </summary>
		private List<string> GetMoFields()
		{
			return new List<string>
			{
				"FBillNo",
				"FGroup",
				"FInStockOwnerTypeId",
				"FInStockOwnerId",
				"FISNEWLC",
				"FConveyDate",
				"FStatus",
				"FProductType"
			};
		}

		private DateTime? _executeDate = null;

		private DateTime? billDate = null;

		private List<long> closeMoEntryIds = new List<long>();

		Dictionary<long, string> dicCloseMoEntryIds = new Dictionary<long, string>();

		/// <summary>
		/// String.Equals here is case-sensitive and throws NullReferenceException if FormID is
		/// null.
		/// </summary>
		private static bool IsPPBOMChangeElement(ConvertBillElement element)
		{
			return element.FormID.Equals("PRD_PPBOMChange");
		}

		private static bool IsMonEndTransferElement(ConvertBillElement element)
		{
			return element.FormID.Equals("PRD_MonEndTransfer");
		}

		private static bool IsLotSNRelationElement(ConvertBillElement element)
		{
			return element.FormID.Equals("QT_LotSNRelation");
		}

		private static bool IsRetStockElement(ConvertBillElement x)
		{
			return x.FormID == "PRD_RetStock";
		}

		private static bool IsMoveMtrlElement(ConvertBillElement w)
		{
			return w.FormID.Equals("PRD_MOVEMTRL");
		}

		/// <summary>
		/// The literal is the receiver, so a null FormID yields false instead of throwing.
		/// </summary>
		private static bool IsPrepareMtrlElement(ConvertBillElement o)
		{
			return "PRD_PREPAREMTRL".Equals(o.FormID);
		}

		/// <summary>
		/// ToUpper uses the current culture's casing rules.
		/// </summary>
		private static string GetUpperFormId(ConvertBillElement x)
		{
			return x.FormID.ToUpper();
		}

		private static ConvertBillElement SelectElement(ConvertBillElement y)
		{
			return y;
		}

		/// <summary>
		/// A missing or unconvertible "FEntity_FEntryId" value becomes 0 rather than throwing.
		/// </summary>
		private static long GetEntryId(DynamicObject x)
		{
			return x["FEntity_FEntryId"].ConvertTo<long>(0L);
		}

		private static string SourceLinkIdToString(long k)
		{
			return k.ToString();
		}

		private static string TargetLinkIdToString(long k)
		{
			return k.ToString();
		}

		private static string SourceEntryIdToString(long k)
		{
			return k.ToString();
		}

		private static string TargetEntryIdToString(long k)
		{
			return k.ToString();
		}

		private static string SourceBillIdToString(long k)
		{
			return k.ToString();
		}

		private static string TargetBillIdToString(long k)
		{
			return k.ToString();
		}

		private static long GetBillId(DynamicObject x)
		{
			return x["FID"].ConvertTo<long>(0L);
		}

		private static string MoIdToString(long k)
		{
			return k.ToString();
		}

		private static string MoEntryIdToString(long k)
		{
			return k.ToString();
		}

		/// <summary>
		/// The comparison ignores case, so "eng_bomexpandbill" also matches; IsBomExpandBillElement
		/// performs the identical check.
		/// </summary>
		private static bool IsBomExpandElement(ConvertBillElement o)
		{
			return Kingdee.BOS.Util.StringUtils.EqualsIgnoreCase(o.FormID, "ENG_BomExpandBill");
		}

		private static bool IsBomExpandBillElement(ConvertBillElement o)
		{
			return Kingdee.BOS.Util.StringUtils.EqualsIgnoreCase(o.FormID, "ENG_BomExpandBill");
		}

		/// <summary>
		/// Convert.ToInt64 throws on non-numeric text and returns 0 for null, whereas ConvertToLong
		/// falls back to 0.
		/// </summary>
		private static long ParseLong(string s)
		{
			return Convert.ToInt64(s);
		}

		private static long ConvertToLong(string x)
		{
			return x.ConvertTo<long>(0L);
		}

		/// <summary>
		/// Passes null as the default, so callers must handle a null id.
		/// </summary>
		private static string GetMoId(DynamicObject o)
		{
			return o.GetDynamicValue<string>("FMOID", null);
		}

		private static string GetMoEntryId(DynamicObject o)
		{
			return o.GetDynamicValue<string>("FMOENTRYID", null);
		}

		private static int GetSeq(DynamicObject o)
		{
			return o.GetDynamicValue<int>("FSEQ", 0);
		}

		/// <summary>
		/// Both remove methods call List.Remove, which drops only the first matching element and
		/// does nothing if it is absent.
		/// </summary>
		private sealed class ConvertOpFormContext
		{
			public List<ConvertBillElement> lstConvertBills;

			public ShowConvertOpFormEventArgs e;

			public void RemoveConvertBill(ConvertBillElement element)
			{
				this.lstConvertBills.Remove(element);
			}

			public void RemoveConvertBillElement(ConvertBillElement ele)
			{
				this.lstConvertBills.Remove(ele);
			}
		}

		private sealed class ReplaceRelationContext
		{
			public void AddReplaceRelation(ConvertBillElement o)
			{
				// Link ids are converted to strings in list order, source first and target second;
				// the two lists' lengths are not checked against each other.
				this.convertContext.e.AddReplaceRelation("PRD_PPBOM", o.FormID, (from k in this.sourceLinkId
				select k.ToString()).ToList<string>(), (from k in this.tragetLinkId
				select k.ToString()).ToList<string>());
			}

			public MOBillList.ConvertOpFormContext convertContext;

			public List<long> tragetLinkId;

			public List<long> sourceLinkId;
		}

		private sealed class CloseMoEntryContext
		{
			public Dictionary<long, string> moEntryIds;
		}


		private sealed class CloseReasonContext
		{
			public void SetCloseReason(DynamicObject t)
			{
				Action<DynamicObject> setReason = null;
				// Acts only when the entry's "Id" is a key in moEntryIds and its "Status" equals
				// 6.
				if (this.closeContext.moEntryIds.ContainsKey(t.GetDynamicValue<long>("Id", 0L)) && t.GetDynamicValue<int>("Status", 0) == 6)
				{
					t.SetDynamicObjectItemValue("CloseReason", this.owner.forceCloseReason);
					int iGroupNo = t.GetDynamicValue<int>("Group", 0);
					// For example, if t has Group 2, every row in entryData with Group 2 and a
					// ProductType other than 1 gets the same reason, including t itself when its
					// ProductType is not 1.
					List<DynamicObject> list = (from g in this.entryData
					where g.GetDynamicValue<int>("Group", 0) == iGroupNo && g.GetDynamicValue<int>("ProductType", 0) != 1
					select g).ToList<DynamicObject>();
					// setReason is local and starts as null, so the delegate is created on each
					// matching call.
					if (setReason == null)
					{
						setReason = delegate(DynamicObject o)
						{
							o.SetDynamicObjectItemValue("CloseReason", this.owner.forceCloseReason);
						};
					}
					list.ForEach(setReason);
				}
			}

			public MOBillList.CloseMoEntryContext closeContext;

			public List<DynamicObject> entryData;

			public MOBillList owner;
		}
	}
}
