/*
 * Saves the reservation edits made on this form. New rows (ReserveId 0, ChangeType "1") load their
 * PRD_PPBOM documents and have reservation links created for the selected lines through
 * ReserveLinkServiceHelper. Existing rows with a change type are grouped by ReserveId and applied
 * to the loaded PLN_RESERVELINK documents. ChangeType "2" adds an entry, "3" sets BaseSupplyQty
 * and "4" removes the matching entry. Both phases add to three shared lists: links to save, entry
 * ids whose reserve type is updated, and entry ids to log. After the links are saved, the reserve
 * type is updated and then the log is written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;
using IxbeNo.MFG.ServiceHelper.PRD;

namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
	public partial class MoReserve : AbstractDynamicFormPlugIn
	{
		private void CreateReserveLinkData()
		{
			// list collects the material-list entry ids to log, reserveTypeEntryIds the entry ids
			// whose reserve type is updated afterwards, and linksToSave the reservation links to
			// save.
			List<long> list = new List<long>();
			List<long> reserveTypeEntryIds = new List<long>();
			List<DynamicObject> linksToSave = new List<DynamicObject>();
			DynamicObjectCollection entityDataObject = base.View.Model.GetEntityDataObject(this.reserveEntity);
			// New rows are those not yet tied to a reservation link (ReserveId 0) and marked with
			// ChangeType "1".
			List<DynamicObject> newRows = (from w in entityDataObject
			where DataEntityExtend.GetDynamicValue(w, "ReserveId", 0L).Equals(0L) && string.Equals(DataEntityExtend.GetDynamicValue<string>(w, "ChangeType", null), "1")
			select w).ToList<DynamicObject>();
			if (!ListUtils.IsEmpty<DynamicObject>(newRows))
			{
				// Only rows whose demand form is PRD_PPBOM add their demand entry ids to the log
				// list, and that list later selects which document lines get links.
				List<long> newPpbomEntryIds = (from w in newRows
				where string.Equals(DataEntityExtend.GetDynamicValue<string>(w, "DemandFormID_Id", null), "PRD_PPBOM")
				select w).Select((DynamicObject s) => DataEntityExtend.GetDynamicValue<long>(s, "DemandEntryID", 0L)).ToList<long>();
				list.AddRange(newPpbomEntryIds);
				OperateOption option = OperateOption.Create();
				// The supply data built from the new rows reaches the link service only through
				// the option variable "MatchSuppyData".
				Dictionary<string, List<DynamicObject>> ppbomSupplyData = this.GetPPBomSupplyData(newRows);
				option.SetVariableValue("MatchSuppyData", ppbomSupplyData);
				// DemandInterID is taken from every new row, whatever its demand form, and all of
				// them are loaded as PRD_PPBOM documents.
				List<object> ppbomIds = (from s in newRows
				select DataEntityExtend.GetDynamicValue<object>(s, "DemandInterID", null)).ToList<object>();
				FormMetadata formMetadata = MetaDataServiceHelper.Load(base.Context, "PRD_PPBOM", true) as FormMetadata;
				DynamicObject[] source = BusinessDataServiceHelper.Load(base.Context, ppbomIds.ToArray(), formMetadata.BusinessInfo.GetDynamicObjectType());
				if (!ListUtils.IsEmpty<DynamicObject>(source))
				{
					// When the OverReservePermit parameter is nonzero, quantities edited on this
					// form's PPBOMEntity rows overwrite the loaded document lines. The rows are
					// grouped by PPBOMENTRYID so each line is found by its ID.
					int mfgCommonParamByMeta = MFGServiceHelper.GetMfgCommonParamByMeta<int>(base.Context, "MFG_COMMONPARAMSET", "RESERVEPARAMSET", "OverReservePermit", 0);
					Dictionary<long, IGrouping<long, DynamicObject>> dictionary = new Dictionary<long, IGrouping<long, DynamicObject>>();
					if (!mfgCommonParamByMeta.Equals(0))
					{
						DynamicObjectCollection formPpbomRows = DataEntityExtend.GetDynamicValue<DynamicObjectCollection>(base.View.Model.DataObject, "PPBOMEntity", null);
						if (!ListUtils.IsEmpty<DynamicObject>(formPpbomRows))
						{
							dictionary = formPpbomRows.GroupBy((DynamicObject g) => DataEntityExtend.GetDynamicValue<long>(g, "PPBOMENTRYID", 0L)).ToDictionary((IGrouping<long, DynamicObject> d) => d.Key, (IGrouping<long, DynamicObject> d) => d);
						}
					}
					foreach (DynamicObject item in source)
					{
						DynamicObjectCollection ppbomLines = DataEntityExtend.GetDynamicValue<DynamicObjectCollection>(item, "PPBomEntry", null);
						// A document with no entry lines ends the loop, so the documents after it
						// in the loaded array are not processed.
						if (ListUtils.IsEmpty<DynamicObject>(ppbomLines))
						{
							break;
						}
						// Only lines not already of type "3" are switched to "3" and queued in
						// reserveTypeEntryIds, so lines that already have that type are not updated
						// again.
						IEnumerable<DynamicObject> enumerable = from w in ppbomLines
						where list.Contains(DataEntityExtend.GetDynamicValue<long>(w, "ID", 0L)) && !string.Equals(DataEntityExtend.GetDynamicValue<string>(w, "ReserveType", null), "3")
						select w;
						// The ids of the lines switched to type "3" are captured before the
						// switch. They are queued for the reserve type update only if the link
						// service later returns a result.
						List<long> reservelinkPPbomEntryList = (from s in enumerable
						select DataEntityExtend.GetDynamicValue<long>(s, "Id", 0L)).ToList<long>();
						foreach (DynamicObject dynamicObject in enumerable)
						{
							DataEntityExtend.SetDynamicObjectItemValue(dynamicObject, "ReserveType", "3");
						}
						if (!mfgCommonParamByMeta.Equals(0))
						{
							foreach (DynamicObject ppbomLine in ppbomLines)
							{
								long ppbomLineId = DataEntityExtend.GetDynamicValue<long>(ppbomLine, "ID", 0L);
								IGrouping<long, DynamicObject> grouping;
								if (dictionary.TryGetValue(ppbomLineId, out grouping))
								{
									// Only the first form row of each group is read. For example,
									// MustQty 5 and BaseMustQty 10 set MustQty, StdQty and NeedQty
									// to 5, and BaseMustQty, BaseStdQty and BaseNeedQty to 10.
									decimal editedMustQty = DataEntityExtend.GetDynamicValue<decimal>(grouping.FirstOrDefault<DynamicObject>(), "MustQty", 0m);
									decimal editedBaseMustQty = DataEntityExtend.GetDynamicValue<decimal>(grouping.FirstOrDefault<DynamicObject>(), "BaseMustQty", 0m);
									DataEntityExtend.SetDynamicObjectItemValue(ppbomLine, "MustQty", editedMustQty);
									DataEntityExtend.SetDynamicObjectItemValue(ppbomLine, "BaseMustQty", editedBaseMustQty);
									DataEntityExtend.SetDynamicObjectItemValue(ppbomLine, "StdQty", editedMustQty);
									DataEntityExtend.SetDynamicObjectItemValue(ppbomLine, "BaseStdQty", editedBaseMustQty);
									DataEntityExtend.SetDynamicObjectItemValue(ppbomLine, "NeedQty", editedMustQty);
									DataEntityExtend.SetDynamicObjectItemValue(ppbomLine, "BaseNeedQty", editedBaseMustQty);
								}
							}
						}
						// The service receives every line whose ID is in the log list, including
						// lines that already had reserve type "3".
						IEnumerable<DynamicObject> selectedPpbomLines = from w in ppbomLines
						where list.Contains(DataEntityExtend.GetDynamicValue<long>(w, "ID", 0L))
						select w;
						OperationResult orCreateReservelinkByPPbomEntry = ReserveLinkServiceHelper.GetOrCreateReservelinkByPPbomEntry(base.Context, "PRD_PPBOM", item, selectedPpbomLines.ToList<DynamicObject>(), option);
						// An empty FuncResult adds nothing for this document, neither links to
						// save nor reserve type ids.
						if (!ObjectUtils.IsNullOrEmpty(orCreateReservelinkByPPbomEntry.FuncResult))
						{
							if (!ListUtils.IsEmpty<long>(reservelinkPPbomEntryList))
							{
								reserveTypeEntryIds.AddRange(reservelinkPPbomEntryList);
							}
							Dictionary<string, List<DynamicObject>> createdLinks = orCreateReservelinkByPPbomEntry.FuncResult as Dictionary<string, List<DynamicObject>>;
							linksToSave.AddRange(this.GetNoEmptyEntryLink(createdLinks));
						}
					}
				}
			}
			// Changed rows already point at a saved reservation link and carry a non-blank
			// ChangeType. Blank ChangeType rows are left untouched.
			List<DynamicObject> changedRows = (from w in entityDataObject
			where !DataEntityExtend.GetDynamicValue<long>(w, "ReserveId", 0L).Equals(0L) && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(DataEntityExtend.GetDynamicValue<string>(w, "ChangeType", null))
			select w).ToList<DynamicObject>();
			// Grouping by ReserveId lets several change rows be applied to the same loaded link
			// before it is saved once.
			Dictionary<long, IGrouping<long, DynamicObject>> changesByReserveId = (from g in changedRows
			group g by DataEntityExtend.GetDynamicValue<long>(g, "ReserveId", 0L)).ToDictionary((IGrouping<long, DynamicObject> d) => d.Key, (IGrouping<long, DynamicObject> d) => d);
			List<object> reserveIds = (from s in changedRows
			select DataEntityExtend.GetDynamicValue<object>(s, "ReserveId", null)).ToList<object>();
			FormMetadata reserveLinkMetadata = (FormMetadata)MetaDataServiceHelper.Load(base.Context, "PLN_RESERVELINK", true);
			Entity dataEntityByKey = reserveLinkMetadata.BusinessInfo.GetEntity("FEntity");
			DynamicObject[] dyns = BusinessDataServiceHelper.Load(base.Context, reserveIds.ToArray(), reserveLinkMetadata.BusinessInfo.GetDynamicObjectType());
			using (IEnumerator<DynamicObject> reserveLinkEnumerator = ((IEnumerable<DynamicObject>)dyns).GetEnumerator())
			{
				while (reserveLinkEnumerator.MoveNext())
				{
					DynamicObject reserveLink = reserveLinkEnumerator.Current;
					string demandFormId = DataEntityExtend.GetDynamicValue<string>(reserveLink, "DemandFormID_Id", null);
					string demandEntryId = DataEntityExtend.GetDynamicValue<string>(reserveLink, "DemandEntryID", null);
					bool linkChanged = false;
					long reserveLinkId = DataEntityExtend.GetDynamicValue<long>(reserveLink, "ID", 0L);
					// The reserve type is read once per link, before any row is applied. Every
					// change row whose new type differs from this original value sets it again and
					// queues the demand entry again. Distinct later removes the repeats.
					string reserveTypeBefore = DataEntityExtend.GetDynamicValue<string>(reserveLink, "ReserveType", null);
					IGrouping<long, DynamicObject> changeList;
					if (changesByReserveId.TryGetValue(reserveLinkId, out changeList))
					{
						DynamicObjectCollection entity = DataEntityExtend.GetDynamicValue<DynamicObjectCollection>(reserveLink, "Entity", null);
						using (IEnumerator<DynamicObject> changeRowEnumerator = changeList.GetEnumerator())
						{
							while (changeRowEnumerator.MoveNext())
							{
								DynamicObject row = changeRowEnumerator.Current;
								// The predicate is reset for each row, so its lambda captures that
								// row's reserveEntryId rather than an earlier one.
								Func<DynamicObject, bool> predicate = null;
								string newReserveType = DataEntityExtend.GetDynamicValue<string>(row, "NRESERVETYPE", null);
								string changeType = DataEntityExtend.GetDynamicValue<string>(row, "ChangeType", null);
								long reserveEntryId = DataEntityExtend.GetDynamicValue<long>(row, "ReserveEntryID", 0L);
								if (string.Equals(changeType, "2"))
								{
									DynamicObject newLinkEntry = this.CreateNewReEntry(dataEntityByKey, row);
									if (!string.Equals(reserveTypeBefore, newReserveType))
									{
										DataEntityExtend.SetDynamicObjectItemValue(reserveLink, "ReserveType", newReserveType);
										if (string.Equals(demandFormId, "PRD_PPBOM"))
										{
											// The demand entry id is stored as a string on the
											// link. Convert.ToInt64 turns null into 0 and throws
											// on text that is not a number.
											reserveTypeEntryIds.Add(Convert.ToInt64(demandEntryId));
											list.Add(Convert.ToInt64(demandEntryId));
										}
									}
									entity.Add(newLinkEntry);
									linkChanged = true;
								}
								// For "3" and "4", a row whose ReserveEntryID matches no link
								// entry changes nothing and does not mark the link as changed.
								if (string.Equals(changeType, "3") || string.Equals(changeType, "4"))
								{
									DynamicObjectCollection linkEntries = entity;
									if (predicate == null)
									{
										predicate = ((DynamicObject w) => DataEntityExtend.GetDynamicValue<long>(w, "ID", 0L).Equals(reserveEntryId));
									}
									IEnumerable<DynamicObject> matchedEntries = linkEntries.Where(predicate);
									if (!ListUtils.IsEmpty<DynamicObject>(matchedEntries))
									{
										if (string.Equals(changeType, "3"))
										{
											decimal newBaseSupplyQty = DataEntityExtend.GetDynamicValue<decimal>(row, "NBASERSUPPLYQTY", 0m);
											if (!string.Equals(reserveTypeBefore, newReserveType))
											{
												DataEntityExtend.SetDynamicObjectItemValue(reserveLink, "ReserveType", newReserveType);
												if (string.Equals(demandFormId, "PRD_PPBOM"))
												{
													reserveTypeEntryIds.Add(Convert.ToInt64(demandEntryId));
													list.Add(Convert.ToInt64(demandEntryId));
												}
											}
											// Only the first matching entry gets the new
											// BaseSupplyQty. For "4", likewise, only the first
											// matching entry is removed.
											DataEntityExtend.SetDynamicObjectItemValue(matchedEntries.FirstOrDefault<DynamicObject>(), "BaseSupplyQty", newBaseSupplyQty);
										}
										else
										{
											entity.Remove(matchedEntries.FirstOrDefault<DynamicObject>());
										}
										linkChanged = true;
									}
								}
							}
						}
					}
					// A link is saved only if at least one of its change rows was actually
					// applied.
					if (linkChanged)
					{
						linksToSave.Add(reserveLink);
					}
				}
				// Links created in the first phase and links edited in the second are saved
				// together in one ReserveLinkSave call.
				if (!ListUtils.IsEmpty<DynamicObject>(linksToSave))
				{
					this.ReserveLinkSave(linksToSave.ToArray());
				}
				if (!ListUtils.IsEmpty<long>(reserveTypeEntryIds))
				{
					// The reserve type update runs after the save and receives each entry id once,
					// even if several paths queued it.
					MoReserveServiceHelper.UpdatePPBomReserveType(base.Context, reserveTypeEntryIds.Distinct<long>().ToList<long>());
				}
			}
			if (!ListUtils.IsEmpty<long>(list))
			{
				// The log gets distinct ids. For example, a list of 5, 5, 7 is written as 5, 7.
				List<long> id = list.Distinct<long>().ToList<long>();
				this.WriteLog(id);
			}
		}
	}
}
