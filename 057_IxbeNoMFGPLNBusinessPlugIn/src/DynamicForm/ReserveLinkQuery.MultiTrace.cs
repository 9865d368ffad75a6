/*
 * Builds a multi-bill trace of reserve links for the bills listed in the FTopEntity grid. It
 * fetches all reserve link rows for those bills at once and gathers every demand, parent, supply
 * and source bill they mention. It then rebuilds the FTreeFromEntry and FTreeToEntry grids one
 * selected bill at a time. The links sit in currentReserveLinkInfo only while the grids are
 * rebuilt, and CreateReserveLinkCache is called once after loading and again after clearing. Once
 * a grid has rows, extension-field mappings are applied if the form defines the matching
 * operation.
 */
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
	public partial class ReserveLinkQuery : AbstractDynamicFormPlugIn
	{
		/// <summary>
		/// Reads each FTopEntity row into a ReserveQueryBillInfo and loads reserve links for all of
		/// them in one service call. It then replaces both tree grids with rows built per selected
		/// bill. If no links come back, both grids are emptied and a message is shown.
		/// </summary>
		protected virtual void FillMultiTraceData()
		{
			List<ReserveQueryBillInfo> selectedBills = new List<ReserveQueryBillInfo>();
			int entryRowCount = base.Model.GetEntryRowCount("FTopEntity");
			for (int i = 0; i < entryRowCount; i++)
			{
				ReserveQueryBillInfo reserveQueryBillInfo = new ReserveQueryBillInfo(MFGBillUtil.GetValue<string>(base.Model, "FBillFormId", i, "FTopEntity", null), MFGBillUtil.GetValue<string>(base.Model, "FBillInterId", i, "FTopEntity", null), MFGBillUtil.GetValue<string>(base.Model, "FBillEntryId", i, "FTopEntity", null), false, MFGBillUtil.GetValue<string>(base.Model, "FDstControlEntity", i, "FTopEntity", null));
				// A row is skipped only when its form ID equals the literal "FTopEntity"; every
				// other row counts as a selected bill.
				if (!(reserveQueryBillInfo.BillInfo.FormID == "FTopEntity"))
				{
					selectedBills.Add(reserveQueryBillInfo);
				}
			}
			EntryEntity treeFromEntity = (EntryEntity)base.Model.BillBusinessInfo.GetEntryEntity("FTreeFromEntry");
			DynamicObjectCollection treeFromRows = base.Model.GetEntityDataObject(treeFromEntity);
			EntryEntity treeToEntity = (EntryEntity)base.Model.BillBusinessInfo.GetEntryEntity("FTreeToEntry");
			DynamicObjectCollection treeToRows = base.Model.GetEntityDataObject(treeToEntity);
			// Uses the list overload, which does not cache, so every call reaches the service.
			this.currentReserveLinkInfo = this.GetReserveLinkByBillInfo((from x in selectedBills
			select x.BillInfo).ToList<OriBillInfo>());
			this.CreateReserveLinkCache();
			// With no links, both grids are cleared and refreshed before returning. Old tree rows
			// therefore never stay visible.
			if (ObjectUtils.IsNullOrEmpty(this.currentReserveLinkInfo) || this.currentReserveLinkInfo.Count < 1)
			{
				this.View.ShowMessage(ResManager.LoadKDString("没有产生与此单据相关的预留关系！", "015098000002946", SubSystemType.MFG, new object[0]), 0);
				treeFromRows.Clear();
				treeToRows.Clear();
				this.View.UpdateView("FTreeFromEntry");
				this.View.UpdateView("FTreeToEntry");
				return;
			}
			List<ReserveQueryBillInfo> relatedBills = new List<ReserveQueryBillInfo>();
			// The demand side leaves out the stock form "STK_Inventory" and sets the flag to true.
			// The source-side lists below also vary this flag.
			List<ReserveQueryBillInfo> demandBills = (from p in this.currentReserveLinkInfo
			where !string.IsNullOrWhiteSpace(p.DemandFormID_Id) && p.DemandFormID_Id != "STK_Inventory"
			select p).Select((ReserveLinkView p) => new ReserveQueryBillInfo(p.DemandFormID_Id, p.DemandInterID, p.DemandEntryID, true, "")).ToList<ReserveQueryBillInfo>();
			// Parent bills count only when they come from one of the four planning or production
			// forms.
			List<ReserveQueryBillInfo> parentBills = (from p in this.currentReserveLinkInfo
			where !string.IsNullOrWhiteSpace(p.ParentFormID_Id) && (p.ParentFormID_Id == "PLN_PLANORDER" || p.ParentFormID_Id == "PRD_MO" || p.ParentFormID_Id == "SUB_SUBREQORDER" || p.ParentFormID_Id == "PLN_REQUIREMENTORDER")
			select p).Select((ReserveLinkView p) => new ReserveQueryBillInfo(p.ParentFormID_Id, p.ParentInterID, p.ParentEntryID, false, "")).ToList<ReserveQueryBillInfo>();
			// Supply bills are read from each link's child EntityList, one per child row that has
			// a supply form ID. SupplyEntityKey is passed on as the target entity.
			List<ReserveQueryBillInfo> supplyBills = (from p in this.currentReserveLinkInfo
			from c in p.EntityList
			select new
			{
				p,
				c
			} into a
			where !string.IsNullOrWhiteSpace(a.c.SupplyFormID_Id)
			select a).Select((a) => new ReserveQueryBillInfo(a.c.SupplyFormID_Id, a.c.SupplyInterID, a.c.SupplyEntryID, false, a.c.SupplyEntityKey)).ToList<ReserveQueryBillInfo>();
			// Source bills are split between the four planning or production forms, flagged false,
			// and all other forms, flagged true (next statement).
			List<ReserveQueryBillInfo> planSrcBills = (from p in this.currentReserveLinkInfo
			where !string.IsNullOrWhiteSpace(p.SrcFormID_Id) && (p.SrcFormID_Id == "PLN_PLANORDER" || p.SrcFormID_Id == "PRD_MO" || p.SrcFormID_Id == "SUB_SUBREQORDER" || p.SrcFormID_Id == "PLN_REQUIREMENTORDER")
			select p).Select((ReserveLinkView p) => new ReserveQueryBillInfo(p.SrcFormID_Id, p.SrcInterID, p.SrcEntryID, false, "")).ToList<ReserveQueryBillInfo>();
			List<ReserveQueryBillInfo> otherSrcBills = (from p in this.currentReserveLinkInfo
			where !string.IsNullOrWhiteSpace(p.SrcFormID_Id) && p.SrcFormID_Id != "PLN_PLANORDER" && p.SrcFormID_Id != "PRD_MO" && p.SrcFormID_Id != "SUB_SUBREQORDER" && p.SrcFormID_Id != "PLN_REQUIREMENTORDER"
			select p).Select((ReserveLinkView p) => new ReserveQueryBillInfo(p.SrcFormID_Id, p.SrcInterID, p.SrcEntryID, true, "")).ToList<ReserveQueryBillInfo>();
			relatedBills.AddRange(demandBills);
			relatedBills.AddRange(parentBills);
			relatedBills.AddRange(supplyBills);
			relatedBills.AddRange(planSrcBills);
			relatedBills.AddRange(otherSrcBills);
			// Duplicates across the five lists are removed with ReserveQueryBillInfoCompare;
			// Distinct keeps each first occurrence in order.
			relatedBills = (from x in relatedBills.Distinct(new ReserveQueryBillInfoCompare())
			select x).ToList<ReserveQueryBillInfo>();
			// The mapping lookup runs only for 30000 bills or fewer. With 30001, it is skipped and
			// the rows are built without it.
			if (relatedBills.Count <= 30000)
			{
				this.GetBillInfoByMrpMapInfo(relatedBills);
			}
			List<DynamicObject> newFromRows = new List<DynamicObject>();
			// Rows are tagged "#0", "#1" and so on by their index in selectedBills. The counter
			// rises even when a bill yields no rows, so tags stay matched to positions.
			int fromPrefixNo = 0;
			using (List<ReserveQueryBillInfo>.Enumerator enumerator = selectedBills.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					List<DynamicObject> billFromRows = this.CreateFromEntryData(enumerator.Current, string.Format("#{0}", fromPrefixNo));
					if (!ListUtils.IsEmpty<DynamicObject>(billFromRows))
					{
						newFromRows.AddRange(billFromRows);
					}
					fromPrefixNo++;
				}
			}
			// The grid is cleared only after all new rows are built, so a failure while building
			// leaves the old rows in place.
			treeFromRows.Clear();
			if (!ListUtils.IsEmpty<DynamicObject>(newFromRows))
			{
				// Reference fields are loaded on the new rows before they join the grid's
				// collection.
				DBServiceHelper.LoadReferenceObject(this.View.Context, newFromRows.ToArray(), treeFromEntity.DynamicObjectType, false);
				foreach (DynamicObject newFromRow in newFromRows)
				{
					treeFromRows.Add(newFromRow);
				}
				// Extension-field mapping reads the grid through the model's DataObject, so it
				// must run after the rows are added.
				this.LoadFromCustPropertyByEFM();
			}
			List<DynamicObject> newToRows = new List<DynamicObject>();
			int toPrefixNo = 0;
			// Builds the To grid the same way as the From grid, with its own "#n" counter.
			using (List<ReserveQueryBillInfo>.Enumerator enumerator = selectedBills.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					List<DynamicObject> billToRows = this.CreateToEntryData(enumerator.Current, string.Format("#{0}", toPrefixNo));
					if (!ListUtils.IsEmpty<DynamicObject>(billToRows))
					{
						newToRows.AddRange(billToRows);
					}
					toPrefixNo++;
				}
			}
			treeToRows.Clear();
			if (!ListUtils.IsEmpty<DynamicObject>(newToRows))
			{
				DBServiceHelper.LoadReferenceObject(this.View.Context, newToRows.ToArray(), treeToEntity.DynamicObjectType, false);
				foreach (DynamicObject newToRow in newToRows)
				{
					treeToRows.Add(newToRow);
				}
				this.LoadToCustPropertyByEFM();
			}
			// The current row moves to the first row before each refresh.
			this.View.Model.SetEntryCurrentRowIndex("FTreeFromEntry", 0);
			this.View.UpdateView("FTreeFromEntry");
			this.View.Model.SetEntryCurrentRowIndex("FTreeToEntry", 0);
			this.View.UpdateView("FTreeToEntry");
			// The links are dropped after use and the cache is rebuilt from the now-null state.
			this.currentReserveLinkInfo = null;
			this.CreateReserveLinkCache();
		}

		/// <summary>
		/// Copies extra values into the From grid if the form defines a "FromExtFieldMaps"
		/// operation (matched case-insensitively). Without a view, operations or that operation, it
		/// does nothing.
		/// </summary>
		private void LoadFromCustPropertyByEFM()
		{
			if (ObjectUtils.IsNullOrEmpty(this.View) || ListUtils.IsEmpty<FormOperation>(this.View.BusinessInfo.GetForm().FormOperations))
			{
				return;
			}
			FormOperation formOperation = (from w in this.View.BusinessInfo.GetForm().FormOperations
			where StringUtils.EqualsIgnoreCase(w.Operation, "FromExtFieldMaps")
			select w).FirstOrDefault<FormOperation>();
			if (ObjectUtils.IsNullOrEmpty(formOperation))
			{
				return;
			}
			ExtFieldMapOption extFieldMapOption = new ExtFieldMapOption();
			// The key fields name the From grid's bill form, header-ID and entry-ID columns, so
			// the service can find each row's bill.
			extFieldMapOption.FormId = "PLN_RESERVELINKQUERY";
			extFieldMapOption.EntryKey = "FTreeFromEntry";
			extFieldMapOption.EntryProp = "TreeFromEntry";
			extFieldMapOption.OperationNumber = "FromExtFieldMaps";
			extFieldMapOption.BillFormIdKey = "FFromId";
			extFieldMapOption.BillInterIdKey = "FFromBillInterId";
			extFieldMapOption.BillEntryIdKey = "FFromBillEntryId";
			extFieldMapOption.Data = this.View.Model.DataObject;
			SupplyDemandStateRptServiceHelper.LoadCustPropertyByEFM(this.View.Context, extFieldMapOption);
		}

		/// <summary>
		/// Mirrors LoadFromCustPropertyByEFM for the To grid, using the "ToExtFieldMaps" operation
		/// and the To grid's bill key columns.
		/// </summary>
		private void LoadToCustPropertyByEFM()
		{
			if (ObjectUtils.IsNullOrEmpty(this.View) || ListUtils.IsEmpty<FormOperation>(this.View.BusinessInfo.GetForm().FormOperations))
			{
				return;
			}
			FormOperation formOperation = (from w in this.View.BusinessInfo.GetForm().FormOperations
			where StringUtils.EqualsIgnoreCase(w.Operation, "ToExtFieldMaps")
			select w).FirstOrDefault<FormOperation>();
			if (ObjectUtils.IsNullOrEmpty(formOperation))
			{
				return;
			}
			ExtFieldMapOption extFieldMapOption = new ExtFieldMapOption();
			extFieldMapOption.FormId = "PLN_RESERVELINKQUERY";
			extFieldMapOption.EntryKey = "FTreeToEntry";
			extFieldMapOption.EntryProp = "TreeToEntry";
			extFieldMapOption.OperationNumber = "ToExtFieldMaps";
			extFieldMapOption.BillFormIdKey = "FToFromId";
			extFieldMapOption.BillInterIdKey = "FToBillInterId";
			extFieldMapOption.BillEntryIdKey = "FToBillEntryId";
			extFieldMapOption.Data = this.View.Model.DataObject;
			SupplyDemandStateRptServiceHelper.LoadCustPropertyByEFM(this.View.Context, extFieldMapOption);
		}

		/// <summary>
		/// Returns links for one bill and caches them by the bill's primary key. An empty cached
		/// list counts as a miss, so a bill with no links is queried again on each call.
		/// </summary>
		protected virtual List<ReserveLinkView> GetReserveLinkByBillInfo(OriBillInfo billInfo)
		{
			string pkKey = billInfo.GetPkKey();
			List<ReserveLinkView> list = null;
			this.traceReserveLinkCacheDataByBillInfo.TryGetValue(pkKey, out list);
			if (ListUtils.IsEmpty<ReserveLinkView>(list))
			{
				list = new List<ReserveLinkView>();
				IOperationResult reserveLinkTree = ReserveLinkServiceHelper.GetReserveLinkTree(this.View.Context, new List<OriBillInfo>
				{
					billInfo
				}, this.LinkQuerySubBusinessInfo);
				// The service result's FuncResult is cast straight to a list of ReserveLinkView.
				list = (List<ReserveLinkView>)reserveLinkTree.FuncResult;
				using (List<ReserveLinkView>.Enumerator enumerator = list.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						ReserveLinkView rowPara = enumerator.Current;
						// When a link has no demand ID, its source bill's form, IDs and number are
						// copied into the demand fields. Later code can then treat the source as
						// the demand.
						if (string.IsNullOrWhiteSpace(rowPara.DemandInterID))
						{
							rowPara.DemandFormID_Id = rowPara.SrcFormID_Id;
							rowPara.DemandInterID = rowPara.SrcInterID;
							rowPara.DemandEntryID = rowPara.SrcEntryID;
							rowPara.DemandBillNO = rowPara.SrcBillNo;
						}
					}
				}
				// Stores the result under the key, replacing any empty entry already there.
				this.traceReserveLinkCacheDataByBillInfo[pkKey] = list;
			}
			return list;
		}

		/// <summary>
		/// Fetches links for many bills in a single call with no caching, and applies the same
		/// demand back-fill as the single-bill overload.
		/// </summary>
		protected virtual List<ReserveLinkView> GetReserveLinkByBillInfo(List<OriBillInfo> billInfos)
		{
			List<ReserveLinkView> list = new List<ReserveLinkView>();
			IOperationResult reserveLinkTree = ReserveLinkServiceHelper.GetReserveLinkTree(this.View.Context, billInfos, this.LinkQuerySubBusinessInfo);
			list = (List<ReserveLinkView>)reserveLinkTree.FuncResult;
			foreach (ReserveLinkView rowPara in list)
			{
				if (string.IsNullOrWhiteSpace(rowPara.DemandInterID))
				{
					rowPara.DemandFormID_Id = rowPara.SrcFormID_Id;
					rowPara.DemandInterID = rowPara.SrcInterID;
					rowPara.DemandEntryID = rowPara.SrcEntryID;
					rowPara.DemandBillNO = rowPara.SrcBillNo;
				}
			}
			return list;
		}
	}
}
