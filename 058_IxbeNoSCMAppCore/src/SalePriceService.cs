/*
 * Looks up sales prices and sales discounts for document lines in price-list and discount-list
 * tables. For prices, GetPriceList loads the candidate entries in one query. The second
 * GetSalPriceArray overload then filters them per line by material or material group, unit,
 * quantity tier, date window, status, custom dimensions, BOM, lot and auxiliary properties, and
 * GetDefaultItem picks the entry whose price becomes tax-exclusive and tax-inclusive values. The
 * two discount methods read one discount list, select each line's matching entries in a similar
 * way and apply them one after another to the line amount, recording every step. Material-group
 * lookups use a dictionary, built before the per-line work, that maps each requested group to a
 * list of group ids to search. CheckAuxProp compares auxiliary properties using form metadata
 * cached in the class's only field.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using static IxbeNo.Core.BD.Enums;
using IxbeNo.Core.SCM.Args;
using IxbeNo.SCM.App.Core.Util;

namespace IxbeNo.SCM.App.Core
{
	/// <summary>
	/// Keeps no per-call state; the only field is a metadata cache, so one instance can serve
	/// repeated calls.
	/// </summary>
	public class SalePriceService
	{
		/// <summary>
		/// Metadata of the BD_FLEXSITEMDETAILV form, loaded on first use by GetAuxPropFormMetaData
		/// and kept for the life of the instance. CheckAuxProp uses it to build the object type for
		/// loading an auxiliary-property record by id.
		/// </summary>
		private FormMetadata _auxPropFormMetaData;

		/// <summary>
		/// Entry point for price lookup. It collects the material master ids of the detail lines,
		/// loads the matching entries of the requested price lists in one query, and passes them to
		/// the overload that does the per-line matching.
		/// </summary>
		public List<PriceResult> GetSalPriceArray(Context ctx, PriceArgs priceArg)
		{
			// With no detail lines, or none with a positive MaterialId, no query runs and the
			// caller gets an empty list rather than zero-priced rows.
			if (priceArg.PriceDetailArg == null || !priceArg.PriceDetailArg.Any() || !priceArg.PriceDetailArg.Any((PriceDetailArg pda) => pda.MaterialId > 0))
			{
				return new List<PriceResult>();
			}
			List<long> priceListIds = priceArg.PriceListIds;
			_ = Convert.ToDateTime(priceArg.BillDate.ToShortDateString());
			// Distinct keeps the SQL parameter short when several lines share a material: master
			// ids 5, 5 and 9 give the array {5, 9}.
			long[] materialMasterIds = (from pda in priceArg.PriceDetailArg
				select pda.MaterialMasterId).Distinct().ToArray();
			List<DynamicObject> pricelist = GetPriceList(ctx, materialMasterIds, priceListIds.ToArray());
			return GetSalPriceArray(ctx, priceArg, pricelist);
		}

		/// <summary>
		/// Matches every detail line against the given price-list rows and returns one PriceResult
		/// per line, identified by Row. When pricelist is null the rows are loaded here the same
		/// way as in the other overload, so a caller may pass rows it has already loaded.
		/// </summary>
		public List<PriceResult> GetSalPriceArray(Context ctx, PriceArgs priceArg, List<DynamicObject> pricelist)
		{
			// A ConcurrentBag is used because results are added from parallel workers below. The
			// returned list therefore does not follow the order of PriceDetailArg, and callers
			// must match results to lines by Row.
			ConcurrentBag<PriceResult> priceResults = new ConcurrentBag<PriceResult>();
			if (pricelist == null)
			{
				List<long> priceListIds = priceArg.PriceListIds;
				_ = Convert.ToDateTime(priceArg.BillDate.ToShortDateString());
				long[] materialMasterIds = (from pda in priceArg.PriceDetailArg
					select pda.MaterialMasterId).Distinct().ToArray();
				pricelist = GetPriceList(ctx, materialMasterIds, priceListIds.ToArray());
			}
			// No candidate rows at all: every line gets price 0, ratio 1 and its own unit, so the
			// caller still receives one result per input line.
			if (!pricelist.Any())
			{
				return priceArg.PriceDetailArg.Select(delegate(PriceDetailArg arg)
				{
					PriceResult priceResult = new PriceResult();
					priceResult.Row = arg.Row;
					priceResult.Price = 0m;
					priceResult.TaxPrice = 0m;
					priceResult.PriceRatio = 1m;
					priceResult.DefaultPrice = 0m;
					priceResult.LowerPrice = 0m;
					priceResult.PriceUnitId = arg.UnitId;
					priceResult.DefaultPriceO = 0m;
					priceResult.DefaultPriceT = 0m;
					return priceResult;
				}).ToList();
			}
			if (pricelist != null && pricelist.Any())
			{
				// The price object type is read from the first row only and applied to every line:
				// "A" matches entries by material master id, "B" matches them by material group.
				string priceObject = pricelist[0]["FPriceObject"].ToString();
				// Takes FMaterialId from every row, including the zeros of group-level entries, to
				// load the material data used by the BOM, lot and auxiliary-property checks.
				List<long> pricelistmIds = (from pl in pricelist
					select Convert.ToInt64(pl["FMaterialId"])).ToList();
				DynamicObject[] docMaterials = null;
				if (pricelistmIds.Any())
				{
					string filter = $"FMaterialId in ({string.Join(",", pricelistmIds)})";
					IViewService viewService = ServiceHelper.GetService<IViewService>();
					// The selected fields feed CheckMaterialIsEnableBomAndAffactPrice,
					// CheckMaterialIsEnableLotAndAffactPrice and CheckAuxProp, which read the
					// material's inventory-property and auxiliary-property entries.
					List<SelectorItemInfo> fieldKeys = SelectorItemInfo.CreateItems(new string[8] { "FID", "FMASTERID", "FInvPtyId", "FIsEnable", "FIsAffectPrice", "MaterialAuxPty", "FIsAffectPrice1", "FAuxPropertyId" });
					docMaterials = viewService.Load(ctx, "BD_MATERIAL", fieldKeys, OQLFilter.CreateHeadEntityFilter(filter));
				}
				List<DynamicObject> priceentrys = pricelist;
				// The tax flag also comes from the first row. Only the string "1" counts as
				// tax-included, and the flag decides whether Price or TaxPrice is the one derived
				// through the tax rate.
				bool IsIncludedTax = Convert.ToString(pricelist[0]["FIsIncludedTax"]) == "1";
				if (priceentrys != null)
				{
					// dicMaterialGroupId maps each group id of the detail lines to an ordered
					// search list: the group itself, then the ids in its FFULLPARENTID path, read
					// from the last segment to the first.
					Dictionary<long, List<long>> dicMaterialGroupId = new Dictionary<long, List<long>>();
					List<long> materialGroupIds = new List<long>();
					// Only positive group ids are queried. Duplicates are skipped here and again
					// by Distinct when the parameter is built.
					foreach (PriceDetailArg priceDetailArg2 in priceArg.PriceDetailArg)
					{
						long lGroupId = priceDetailArg2.MaterialGroupId;
						if (lGroupId > 0 && !materialGroupIds.Contains(lGroupId))
						{
							materialGroupIds.Add(lGroupId);
						}
					}
					if (materialGroupIds.Count > 0)
					{
						// The ids are passed as one array parameter that fn_StrSplit turns into
						// rows on the database side. The cardinality hint gives the optimizer the
						// expected row count of that split.
						string sql = $"select FID,FFULLPARENTID from T_BD_MATERIALGROUP MG where \r\n                                EXISTS (select /*+ cardinality(B {materialGroupIds.Count})*/1 from table(fn_StrSplit(@FID, ',',1)) B WHERE B.FID=MG.FID);";
						SqlParam[] parameters = new SqlParam[1]
						{
							new SqlParam("@FID", KDDbType.Object, materialGroupIds.Distinct().ToArray())
						};
						DynamicObjectCollection dyc = DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, parameters);
						if (dyc != null)
						{
							foreach (DynamicObject dy in dyc)
							{
								long id = Convert.ToInt64(dy["FID"]);
								string parentIds = Convert.ToString(dy["FFULLPARENTID"]);
								List<long> groups = new List<long>();
								if (!groups.Contains(id))
								{
									groups.Add(id);
								}
								if (!dicMaterialGroupId.ContainsKey(id))
								{
									if (!string.IsNullOrWhiteSpace(parentIds))
									{
										// Example: group 30 with FFULLPARENTID ".10.20" splits
										// into "", "10" and "20". The loop walks from the end,
										// skips the blank piece and produces the search list 30,
										// 20, 10.
										int groupIdCount = parentIds.Split('.').Length;
										for (int i = groupIdCount - 1; i >= 0; i--)
										{
											string pid = parentIds.Split('.')[i];
											if (!string.IsNullOrWhiteSpace(pid))
											{
												long lid = Convert.ToInt64(pid);
												if (!groups.Contains(lid))
												{
													groups.Add(lid);
												}
											}
										}
									}
									dicMaterialGroupId.Add(id, groups);
								}
							}
						}
					}
					// At most five lines are priced at once. Each worker builds its own
					// PriceResult and adds it to the shared bag.
					ParallelOptions parallelOptions = new ParallelOptions();
					parallelOptions.MaxDegreeOfParallelism = 5;
					Parallel.ForEach(priceArg.PriceDetailArg, parallelOptions, delegate(PriceDetailArg priceDetailArg)
					{
						DynamicObject[] discountitems = null;
						PriceResult priceResult = new PriceResult();
						priceResult.Row = priceDetailArg.Row;
						_ = priceDetailArg.MaterialId;
						long materialmsterId = priceDetailArg.MaterialMasterId;
						_ = priceDetailArg.AuxPropId;
						long unitId = priceDetailArg.UnitId;
						_ = priceDetailArg.MaterialPriceUnitId;
						long materialGroupId = priceDetailArg.MaterialGroupId;
						long bomId = priceDetailArg.BomId;
						// Missing custom dimension values are given defaults so they can be
						// compared with the stored strings: base-data ids default to "0",
						// assistant and text values to an empty string.
						string defBaseDataOId = priceDetailArg.DefBaseDataOId ?? "0";
						string defBaseDataTId = priceDetailArg.DefBaseDataTId ?? "0";
						string defAssistantOId = priceDetailArg.DefAssistantOId ?? "";
						string defAssistantTId = priceDetailArg.DefAssistantTId ?? "";
						string defTextO = priceDetailArg.DefTextO ?? "";
						string defTextT = priceDetailArg.DefTextT ?? "";
						string lot = priceDetailArg.Lot;
						DynamicObject auxProp = priceDetailArg.AuxProp;
						decimal taxRate = priceDetailArg.TaxRate;
						// The absolute quantity is used, so a line with quantity -80 is matched
						// against the same tiers as one with 80.
						decimal materialQty = Math.Abs(priceDetailArg.Qty);
						// coefficient stays 1, so the divisions by it below leave the prices
						// unchanged.
						decimal coefficient = 1m;
						DateTime entryDate = priceDetailArg.EntryDate;
						// Finds the loaded material record for this line's master id. When none is
						// found, both BOM and lot flags stay false and those filters are not
						// applied.
						DynamicObject materialObj = docMaterials.FirstOrDefault((DynamicObject m) => Convert.ToInt64(m["msterId"]) == materialmsterId);
						bool materialIsEnableBomAndAffactPrice = false;
						bool materialIsEnableLotAndAffactPrice = false;
						if (materialObj != null)
						{
							materialIsEnableBomAndAffactPrice = CheckMaterialIsEnableBomAndAffactPrice(materialObj);
							materialIsEnableLotAndAffactPrice = CheckMaterialIsEnableLotAndAffactPrice(materialObj);
						}
						if (priceObject == "A")
						{
							List<DynamicObject> listTemp = priceentrys.Where((DynamicObject p) => Convert.ToInt64(p["fmasterid"]) == materialmsterId).ToList();
							// An entry qualifies only if all of these hold: it has this unit; its
							// upper quantity FToQty is at least the line quantity, or 0 for no
							// upper bound; the entry date lies between FEFFECTIVEDATE and
							// FEXPRIYDATE inclusive; it is enabled and its row is audited (both
							// "A"); and all six custom dimensions equal the line's values. No
							// lower bound is checked, so every tier whose upper limit covers the
							// quantity remains.
							IEnumerable<DynamicObject> listTempUnit = listTemp.Where((DynamicObject p) => Convert.ToInt64(p["fmasterid"]) == materialmsterId && Convert.ToInt64(p["fUnitId"]) == unitId && (Convert.ToDecimal(p["fToQty"]) >= materialQty || Convert.ToDecimal(p["fToQty"]) == 0m) && Convert.ToDateTime(p["FEFFECTIVEDATE"]) <= entryDate && Convert.ToDateTime(p["FEXPRIYDATE"]) >= entryDate && p["FForbidStatus"].ToString() == "A" && p["FRowAuditStatus"].ToString() == "A" && Convert.ToString(p["FDefBaseDataO"]) == defBaseDataOId && Convert.ToString(p["FDefBaseDataT"]) == defBaseDataTId && Convert.ToString(p["FDefAssistantO"]).Trim() == defAssistantOId && Convert.ToString(p["FDefAssistantT"]).Trim() == defAssistantTId && Convert.ToString(p["FDefTextO"]).Trim() == defTextO && Convert.ToString(p["FDefTextT"]).Trim() == defTextT);
							// BOM and lot narrow the match only for materials whose inventory
							// properties mark them as enabled and price-affecting. For other
							// materials, entries with any BOM or lot stay candidates.
							if (materialIsEnableBomAndAffactPrice)
							{
								listTempUnit = listTempUnit.Where((DynamicObject p) => Convert.ToInt64(p["FBomMasterId"]) == bomId);
							}
							if (materialIsEnableLotAndAffactPrice)
							{
								listTempUnit = listTempUnit.Where((DynamicObject p) => Convert.ToString(p["FLOT_Text"]).Trim() == lot);
							}
							// The second sort becomes the main key: entries end up ordered by
							// FToQty ascending, and because LINQ ordering is stable, ties keep the
							// later-expiry-first order of the first sort. Entries without an upper
							// limit (FToQty 0) therefore come first, and GetDefaultItem treats
							// such a leading entry specially.
							DynamicObject[] listTempUnitEnd = listTempUnit.OrderByDescending((DynamicObject p) => p["FEXPRIYDATE"]).OrderBy((DynamicObject p) => p["FToQty"]).ToArray();
							List<DynamicObject> listAuxTempUnit = new List<DynamicObject>();
							if (listTempUnitEnd != null)
							{
								DynamicObject[] array = listTempUnitEnd;
								foreach (DynamicObject dy in array)
								{
									long auxpropid = Convert.ToInt64(dy["FAuxPropId"]);
									// The material record is looked up by the entry's own
									// FMaterialId, so CheckAuxProp sees the price-affecting
									// auxiliary properties of the material the entry was defined
									// for.
									DynamicObject materialInfo = docMaterials.FirstOrDefault((DynamicObject m) => Convert.ToInt64(m["Id"]) == Convert.ToInt64(dy["FMaterialId"]));
									// An entry without an auxiliary property (id 0) matches a line
									// whose AuxProp is null or holds only blank values. In every
									// other case CheckAuxProp decides, including id 0 against a
									// line that has values.
									bool isEqualAuxProp = auxpropid == 0 && CheckAuxPropIsNull(auxProp) || CheckAuxProp(ctx, auxProp, materialInfo, auxpropid);
									if (isEqualAuxProp)
									{
										listAuxTempUnit.Add(dy);
									}
								}
							}
							// The surviving entries keep the sorted order; GetDefaultItem picks
							// the price entry from them.
							discountitems = listAuxTempUnit.ToArray();
						}
						else if (priceObject == "B")
						{
							// For group pricing the line's group search list decides the
							// candidates. A group missing from the dictionary gives an empty list,
							// no candidates and a zero price.
							List<long> materialGroupIdList = new List<long>();
							if (dicMaterialGroupId.ContainsKey(materialGroupId))
							{
								materialGroupIdList = dicMaterialGroupId[materialGroupId];
							}
							long[] materialGroupIdArray = materialGroupIdList.ToArray();
							List<DynamicObject> listTemp2 = (from p in priceentrys
								where materialGroupIdArray.Contains(Convert.ToInt64(p["FMaterialGroupId"]))
								select p).ToList();
							// Same conditions as for material pricing, except that the group must
							// be on the search list. Group entries are not filtered by BOM, lot or
							// auxiliary property.
							IEnumerable<DynamicObject> listTempUnit2 = listTemp2.Where((DynamicObject p) => materialGroupIdArray.Contains(Convert.ToInt64(p["FMaterialGroupId"])) && Convert.ToInt64(p["FUnitId"]) == unitId && (Convert.ToDecimal(p["FToQty"]) >= materialQty || Convert.ToDecimal(p["FToQty"]) == 0m) && Convert.ToDateTime(p["FEFFECTIVEDATE"]) <= entryDate && Convert.ToDateTime(p["FEXPRIYDATE"]) >= entryDate && Convert.ToString(p["FForbidStatus"]) == "A" && Convert.ToString(p["FRowAuditStatus"]) == "A" && Convert.ToString(p["FDefBaseDataO"]) == defBaseDataOId && Convert.ToString(p["FDefBaseDataT"]) == defBaseDataTId && Convert.ToString(p["FDefAssistantO"]).Trim() == defAssistantOId && Convert.ToString(p["FDefAssistantT"]).Trim() == defAssistantTId && Convert.ToString(p["FDefTextO"]).Trim() == defTextO && Convert.ToString(p["FDefTextT"]).Trim() == defTextT);
							listTempUnit2 = listTempUnit2.OrderByDescending((DynamicObject p) => p["FEXPRIYDATE"]).OrderBy((DynamicObject p) => p["FToQty"]).ToList();
							// Groups are tried in search-list order: entries defined on the line's
							// own group win over ancestor entries, and ancestors are tried in the
							// order built above. Only the first group with any match supplies
							// candidates.
							foreach (long gpId in materialGroupIdList)
							{
								List<DynamicObject> dygroup = listTempUnit2.Where((DynamicObject p) => Convert.ToInt64(p["FMaterialGroupId"]) == gpId).ToList();
								if (dygroup != null && dygroup.Count > 0)
								{
									discountitems = dygroup.ToArray();
									break;
								}
							}
						}
						// discountitems is null when the price object is neither "A" nor "B", and
						// GetDefaultItem then returns null, which leads to the zero-price branch.
						DynamicObject defaultPriceItem = GetDefaultItem(discountitems);
						if (defaultPriceItem != null)
						{
							// A zero price base is treated as 1, so the divisions below never
							// divide by zero.
							priceResult.PriceRatio = ((Convert.ToDecimal(defaultPriceItem["FPriceBase"]) == 0m) ? 1m : Convert.ToDecimal(defaultPriceItem["FPriceBase"]));
							if (IsIncludedTax)
							{
								// Tax-included list, where FPrice is the tax-inclusive price per
								// price base. Example: FPrice 113, price base 1 and tax rate 13
								// give TaxPrice 113 and Price 113 / 1.13 = 100. CoreFieldKey names
								// the tax-inclusive field as the leading one.
								priceResult.Price = Convert.ToDecimal(defaultPriceItem["FPrice"]) / priceResult.PriceRatio / coefficient / (1m + taxRate / 100m);
								priceResult.TaxPrice = Convert.ToDecimal(defaultPriceItem["FPrice"]) / priceResult.PriceRatio / coefficient;
								priceResult.CoreFieldKey = "FTaxPriceKey";
							}
							else
							{
								// Tax-excluded list. Example: FPrice 100 with tax rate 13 gives
								// Price 100 and TaxPrice 100 × 1.13 = 113.
								priceResult.Price = Convert.ToDecimal(defaultPriceItem["FPrice"]) / priceResult.PriceRatio / coefficient;
								priceResult.TaxPrice = Convert.ToDecimal(defaultPriceItem["FPrice"]) / priceResult.PriceRatio * (1m + taxRate / 100m) / coefficient;
								priceResult.CoreFieldKey = "FPriceKey";
							}
							// DefaultPrice and LowerPrice are the raw list values, not divided by
							// the price base, and PriceUnitId is the entry's unit rather than the
							// line's.
							priceResult.DefaultPrice = Convert.ToDecimal(defaultPriceItem["FPrice"]);
							priceResult.LowerPrice = Convert.ToDecimal(defaultPriceItem["FDownPrice"]);
							priceResult.PriceUnitId = Convert.ToInt64(defaultPriceItem["FUnitId"]);
							// A null value in either default-price column yields 0.
							priceResult.DefaultPriceO = ((defaultPriceItem["FDefaultPriceO"] != null) ? Convert.ToDecimal(defaultPriceItem["FDefaultPriceO"]) : 0m);
							priceResult.DefaultPriceT = ((defaultPriceItem["FDefaultPriceT"] != null) ? Convert.ToDecimal(defaultPriceItem["FDefaultPriceT"]) : 0m);
						}
						else
						{
							// No matching entry: the line gets zeros, ratio 1 and its own unit,
							// the same as when the price list has no rows at all.
							priceResult.Price = 0m;
							priceResult.TaxPrice = 0m;
							priceResult.PriceRatio = 1m;
							priceResult.DefaultPrice = 0m;
							priceResult.LowerPrice = 0m;
							priceResult.PriceUnitId = unitId;
							priceResult.DefaultPriceO = 0m;
							priceResult.DefaultPriceT = 0m;
						}
						priceResults.Add(priceResult);
					});
				}
			}
			return priceResults.ToList();
		}

		/// <summary>
		/// Loads every candidate entry of the given price lists for the given material masters,
		/// with header columns repeated on each entry row. Both GetSalPriceArray overloads rely on
		/// the column names selected here.
		/// </summary>
		public List<DynamicObject> GetPriceList(Context ctx, long[] materialMasterIds, long[] pricelistIds)
		{
			// Cardinality hint strings for the two split tables, sized by how many ids each array
			// holds.
			string cardinality1str = SCMCommonUtil.GetCardinalityString(ctx, "M", materialMasterIds.Length);
			string cardinality2str = SCMCommonUtil.GetCardinalityString(ctx, "PIDS", pricelistIds.Length);
			// The header must be enabled and either fully audited, or partly audited with this row
			// audited. Entries with FMaterialId 0 pass the material filter, so group-level entries
			// are returned as well. The material join uses the list's sale organization as the use
			// organization, and FBomMasterId is the master id of the entry's BOM.
			string strSql = $@"
select tspl.fid,tspl.FIsIncludedTax,tspl.FPriceObject,tsple.FMaterialId,tbm.fmasterid,tsple.FMaterialTypeId,tsple.FMaterialGroupId,tsple.FAuxPropId,tsple.funitid,tsple.FPriceBase,tsple.FToQty,
tsple.FPrice,tsple.FDownPrice,tsple.FEFFECTIVEDATE,tsple.FEXPRIYDATE,tsple.FFORBIDSTATUS,tsple.FRowAuditStatus,tsple.FBomId,teb.fmasterId as FBomMasterId,
tsple.FLot,tsple.FLOT_TEXT,tsple.FDefBaseDataO,tsple.FDefBaseDataT,tsple.FDefAssistantO,tsple.FDefAssistantT,tsple.FDefTextO,tsple.FDefTextT,
tsple.FDefaultPriceO,tsple.FDefaultPriceT

 from T_SAL_PRICELIST tspl
inner join t_sal_priceListentry tsple on tspl.FID = tsple.fid
left join t_bd_material tbm on tsple.FMATERIALID = tbm.FMATERIALID and tspl.FSALEORGID = tbm.FUSEORGID
left join t_eng_bom teb on teb.fid = tsple.fbomid

where tspl.FFORBIDSTATUS='A' 
AND (tspl.FAUDITSTATUS='A' or (tspl.FAUDITSTATUS='P' AND tsple.FROWAUDITSTATUS='A'))
AND (tsple.FMaterialId=0 or EXISTS (select {cardinality1str} 1 from TABLE(fn_StrSplit(@FMASTERID, ',', 1)) M WHERE tbm.fmasterid = M.FID))--兼容按物料分组取价
AND EXISTS (SELECT {cardinality2str} 1 FROM TABLE(fn_StrSplit(@FIDS, ',', 1)) PIDS WHERE PIDS.FID = tspl.FID)
";
			// Both id arrays are passed as object parameters that fn_StrSplit turns into rows.
			List<SqlParam> pars = new List<SqlParam>
			{
				new SqlParam("@FIDS", KDDbType.Object, pricelistIds),
				new SqlParam("@FMASTERID", KDDbType.Object, materialMasterIds)
			};
			return DBUtils.ExecuteDynamicObject(ctx, strSql, null, null, CommandType.Text, pars.ToArray()).ToList();
		}

		/// <summary>
		/// Returns true when the line has no auxiliary property object or when every value field in
		/// it is blank. Price matching uses it to accept entries without an auxiliary property.
		/// </summary>
		private bool CheckAuxPropIsNull(DynamicObject doInputAuxProp)
		{
			bool result = true;
			if (doInputAuxProp == null)
			{
				return result;
			}
			foreach (DynamicProperty dp in doInputAuxProp.DynamicObjectType.Properties)
			{
				// Id, OPCODE and every property whose name contains "_Id" are skipped. The first
				// other property holding a non-blank value makes the result false.
				if (dp.Name != "Id" && dp.Name != "OPCODE" && !dp.Name.Contains("_Id"))
				{
					object val = doInputAuxProp[dp.Name];
					if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(val))
					{
						result = false;
						break;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Parallel discount lookup for one discount list. Each line gets a DiscountResult with its
		/// applied entries in order, the total discount and the key of the leading discount field.
		/// </summary>
		public List<DiscountResult> GetSalDiscountArray(Context ctx, DiscountArgs discountArg)
		{
			ConcurrentBag<DiscountResult> discountResults = new ConcurrentBag<DiscountResult>();
			// With no detail lines, or none with a positive MaterialId, an empty list is returned
			// without any query.
			if (discountArg.DiscountDetailArg == null || !discountArg.DiscountDetailArg.Any() || !discountArg.DiscountDetailArg.Any((DiscountDetailArg pda) => pda.MaterialId > 0))
			{
				return discountResults.ToList();
			}
			long saleOrgId = discountArg.SaleOrgId;
			// When the sale organization's GetSaleDiscountDirectly parameter is true, only the
			// first matching discount entry of each line is applied. Without a positive sale
			// organization the flag stays false.
			bool para_GetSaleDiscountDirectly = false;
			if (saleOrgId > 0)
			{
				CommonService commonService = new CommonService();
				object stdSourceParamData = commonService.GetSystemProfile(ctx, saleOrgId, "SAL_SystemParameter", "GetSaleDiscountDirectly", false);
				para_GetSaleDiscountDirectly = stdSourceParamData != null && Convert.ToBoolean(stdSourceParamData);
			}
			long discountListId = discountArg.DiscountListId;
			DateTime billDate = discountArg.BillDate;
			// The bill date is cut to midnight, so an entry whose effective or expiry day equals
			// the bill day matches.
			billDate = Convert.ToDateTime(billDate.ToShortDateString());
			long[] materialMasterIds = (from pda in discountArg.DiscountDetailArg
				select pda.MaterialMasterId).Distinct().ToArray();
			// Loads only the entries of the given discount list whose header is enabled and whose
			// FDISCOUNTFOR is "2". Row audit, dates, tiers and auto-application are checked per
			// line later. The list id is written into the text, while the master ids go in as a
			// parameter.
			string sql = $@"
SELECT TSPL.FID,TSPLE.FENTRYID,TSPLE.FSEQ,TSPL.FDISCOUNTFOR,TSPL.FDISCOUNTOBJECT,TSPLE.FMATERIALID,TBM.FMASTERID,TSPLE.FMATERIALTYPEID,TSPLE.FMATERIALGROUPID,
TSPLE.FAUXPROPID,TSPLE.FDISCOUNTTYPE,TSPLE.FDISCOUNTACCORDING,TSPLE.FAUTOAPPLICATIONDISCOUNT,TSPLE.FPRICEUNITID,TSPLE.FUNITID,
TSPLE.FFROMQTY,TSPLE.FTOQTY,TSPLE.FCOMPUTEMODE,TSPLE.FCOMPUTEMODE,TSPLE.FDISCOUNTRATE,TSPLE.FDISCOUNT,TSPLE.FPRICEDISCOUNT,
TSPLE.FDESCRIPTION,TSPLE.FEFFECTIVEDATE,TSPLE.FEXPIRYDATE,TSPLE.FFORBIDSTATUS,TSPLE.FBOMID,TEB.FMASTERID AS FBOMMASTERID,TSPLE.FLOT,TSPLE.FLOT_TEXT,TSPLE.FROWAUDITSTATUS
FROM T_SAL_DISCOUNTLIST TSPL
INNER JOIN T_SAL_DISCOUNTLISTENTRY TSPLE ON TSPL.FID = TSPLE.FID
LEFT JOIN T_BD_MATERIAL TBM ON TSPLE.FMATERIALID = TBM.FMATERIALID AND TSPL.FSALEORGID = TBM.FUSEORGID
LEFT JOIN T_ENG_BOM TEB ON TEB.FID = TSPLE.FBOMID
WHERE TSPL.FID = {discountListId} 
AND TSPL.FFORBIDSTATUS='A' 
AND TSPL.FDISCOUNTFOR='2'
AND (TSPLE.FMATERIALID = 0 OR EXISTS(select {SCMCommonUtil.GetCardinalityString(ctx, "M", materialMasterIds.Length)} 1 from TABLE(fn_StrSplit(@FMASTERID, ',', 1)) M WHERE tbm.fmasterid = M.FID)) --兼容按物料分组取价
";
			List<SqlParam> pars = new List<SqlParam>
			{
				new SqlParam("@FMASTERID", KDDbType.Object, materialMasterIds)
			};
			DynamicObjectCollection objectCollection = DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, pars.ToArray());
			if (objectCollection != null && objectCollection.Any())
			{
				// The discount object type comes from the first row and is applied to every line:
				// "A" matches by material, "B" by material group.
				string discountObject = objectCollection.ToList()[0]["FDiscountObject"].ToString();
				List<long> discountmIds = (from pl in objectCollection
					select Convert.ToInt64(pl["FMaterialId"])).ToList();
				DynamicObject[] docMaterials = null;
				if (discountmIds.Any())
				{
					string filter = $"FMaterialId in ({string.Join(",", discountmIds)})";
					IViewService viewService = ServiceHelper.GetService<IViewService>();
					List<SelectorItemInfo> fieldKeys = SelectorItemInfo.CreateItems(new string[8] { "FID", "FMASTERID", "FInvPtyId", "FIsEnable", "FIsAffectPrice", "MaterialAuxPty", "FIsAffectPrice1", "FAuxPropertyId" });
					docMaterials = viewService.Load(ctx, "BD_MATERIAL", fieldKeys, OQLFilter.CreateHeadEntityFilter(filter));
				}
				DynamicObjectCollection discountentrys = objectCollection;
				if (discountentrys != null)
				{
					// Group search lists are built exactly as in price lookup: each group first,
					// then the ids of its FFULLPARENTID path from the last segment to the first.
					Dictionary<long, List<long>> dicMaterialGroupId = new Dictionary<long, List<long>>();
					List<long> materialGroupIds = new List<long>();
					foreach (DiscountDetailArg discountDetailArg2 in discountArg.DiscountDetailArg)
					{
						long lGroupId = discountDetailArg2.MaterialGroupId;
						if (lGroupId > 0 && !materialGroupIds.Contains(lGroupId))
						{
							materialGroupIds.Add(lGroupId);
						}
					}
					if (materialGroupIds.Count > 0)
					{
						string sql2 = $"select FID,FFULLPARENTID from T_BD_MATERIALGROUP MG where \r\n                                EXISTS (select /*+ cardinality(B {materialGroupIds.Count})*/1 from table(fn_StrSplit(@FID, ',',1)) B WHERE B.FID=MG.FID);";
						SqlParam[] parameters = new SqlParam[1]
						{
							new SqlParam("@FID", KDDbType.Object, materialGroupIds.Distinct().ToArray())
						};
						DynamicObjectCollection dyc = DBUtils.ExecuteDynamicObject(ctx, sql2, null, null, CommandType.Text, parameters);
						if (dyc != null)
						{
							foreach (DynamicObject dy in dyc)
							{
								long id = Convert.ToInt64(dy["FID"]);
								string parentIds = Convert.ToString(dy["FFULLPARENTID"]);
								List<long> groups = new List<long>();
								if (!groups.Contains(id))
								{
									groups.Add(id);
								}
								if (!dicMaterialGroupId.ContainsKey(id))
								{
									if (!string.IsNullOrWhiteSpace(parentIds))
									{
										int groupIdCount = parentIds.Split('.').Length;
										for (int i = groupIdCount - 1; i >= 0; i--)
										{
											string pid = parentIds.Split('.')[i];
											if (!string.IsNullOrWhiteSpace(pid))
											{
												long lid = Convert.ToInt64(pid);
												if (!groups.Contains(lid))
												{
													groups.Add(lid);
												}
											}
										}
									}
									dicMaterialGroupId.Add(id, groups);
								}
							}
						}
					}
					ParallelOptions parallelOptions = new ParallelOptions();
					parallelOptions.MaxDegreeOfParallelism = 5;
					// At most five lines are processed at once. Each worker adds its own result to
					// the bag, so the returned order does not follow the input and results carry
					// Row.
					Parallel.ForEach(discountArg.DiscountDetailArg, parallelOptions, delegate(DiscountDetailArg discountDetailArg)
					{
						DynamicObject[] discountitems = null;
						DynamicObject[] discountitemsEntry = null;
						DynamicObject[] discountitemsEntryB = null;
						DiscountResult discountResult = new DiscountResult();
						discountResult.Row = discountDetailArg.Row;
						_ = discountDetailArg.MaterialId;
						long materialmsterId = discountDetailArg.MaterialMasterId;
						long unitId = discountDetailArg.UnitId;
						long materialPriceUnitId = discountDetailArg.MaterialPriceUnitId;
						long bomId = discountDetailArg.BomId;
						string lot = discountDetailArg.Lot;
						long materialGroupId = discountDetailArg.MaterialGroupId;
						DynamicObject auxProp = discountDetailArg.AuxProp;
						// Tier matching and the discount arithmetic use absolute values. sign
						// records whether AllAmount was negative, so only TotalDiscount is given
						// back that sign at the end.
						decimal materialQty = Math.Abs(discountDetailArg.Qty);
						decimal allAmount = Math.Abs(discountDetailArg.AllAmount);
						decimal alloldAmount = Math.Abs(allAmount);
						decimal sign = 1m;
						if (discountDetailArg.AllAmount < 0m)
						{
							sign = -1m;
						}
						bool materialIsEnableBomAndAffactPrice = false;
						bool materialIsEnableLotAndAffactPrice = false;
						DynamicObject materialObj = docMaterials.FirstOrDefault((DynamicObject m) => Convert.ToInt64(m["msterId"]) == materialmsterId);
						if (materialObj != null)
						{
							materialIsEnableBomAndAffactPrice = CheckMaterialIsEnableBomAndAffactPrice(materialObj);
							materialIsEnableLotAndAffactPrice = CheckMaterialIsEnableLotAndAffactPrice(materialObj);
						}
						if (discountObject == "A")
						{
							// Amount-based entries (FDISCOUNTACCORDING "B") are matched against
							// the line amount and ignore the unit. Tier bounds exclude the lower
							// value and include the upper one, with 0 meaning no bound: for
							// FFROMQTY 1000 and FToQty 5000, an amount of 1000 is out and 5000 is
							// in. Only enabled, audited and auto-applied ("1") entries valid on
							// the bill date qualify.
							IEnumerable<DynamicObject> listTemp = discountentrys.Where((DynamicObject p) => Convert.ToInt64(p["fmasterid"]) == materialmsterId && p["FDISCOUNTACCORDING"].ToString() == "B" && (Convert.ToDecimal(p["FFROMQTY"]) < alloldAmount || Convert.ToDecimal(p["FFROMQTY"]) == 0m) && (Convert.ToDecimal(p["FToQty"]) >= alloldAmount || Convert.ToDecimal(p["FToQty"]) == 0m) && Convert.ToDateTime(p["FEFFECTIVEDATE"]) <= billDate && Convert.ToDateTime(p["FEXPIRYDATE"]) >= billDate && p["FFORBIDSTATUS"].ToString() == "A" && p["FROWAUDITSTATUS"].ToString() == "A" && Convert.ToString(p["FAUTOAPPLICATIONDISCOUNT"]) == "1");
							// Quantity-based entries ("A") must also have the line's unit and are
							// matched against the absolute quantity with the same bound rules.
							IEnumerable<DynamicObject> listTempUnit = discountentrys.Where((DynamicObject p) => Convert.ToInt64(p["fmasterid"]) == materialmsterId && p["FDISCOUNTACCORDING"].ToString() == "A" && Convert.ToInt64(p["FUnitId"]) == unitId && (Convert.ToDecimal(p["FFROMQTY"]) < materialQty || Convert.ToDecimal(p["FFROMQTY"]) == 0m) && (Convert.ToDecimal(p["FToQty"]) >= materialQty || Convert.ToDecimal(p["FToQty"]) == 0m) && Convert.ToDateTime(p["FEFFECTIVEDATE"]) <= billDate && Convert.ToDateTime(p["FEXPIRYDATE"]) >= billDate && p["FFORBIDSTATUS"].ToString() == "A" && p["FROWAUDITSTATUS"].ToString() == "A" && Convert.ToString(p["FAUTOAPPLICATIONDISCOUNT"]) == "1");
							if (materialIsEnableBomAndAffactPrice)
							{
								listTemp = listTemp.Where((DynamicObject p) => Convert.ToInt64(p["FBomMasterId"]) == bomId);
								listTempUnit = listTempUnit.Where((DynamicObject p) => Convert.ToInt64(p["FBomMasterId"]) == bomId);
							}
							if (materialIsEnableLotAndAffactPrice)
							{
								listTemp = listTemp.Where((DynamicObject p) => Convert.ToString(p["FLOT_Text"]).Trim() == lot);
								listTempUnit = listTempUnit.Where((DynamicObject p) => Convert.ToString(p["FLOT_Text"]).Trim() == lot);
							}
							discountitemsEntryB = listTemp.ToArray();
							discountitemsEntry = listTempUnit.ToArray();
							List<DynamicObject> listAuxTempUnit = new List<DynamicObject>();
							// Quantity-based matches are added first and amount-based ones after,
							// each only if it passes the auxiliary-property test. The sort by FSeq
							// then sets the order in which the discounts are applied.
							if (discountitemsEntry != null)
							{
								DynamicObject[] array = discountitemsEntry;
								for (int j = 0; j < array.Length; j++)
								{
									DynamicObject dy2 = array[j];
									long auxpropid = Convert.ToInt64(dy2["FAuxPropId"]);
									DynamicObject materialInfo = docMaterials.FirstOrDefault((DynamicObject m) => Convert.ToInt64(m["Id"]) == Convert.ToInt64(dy2["FMaterialId"]));
									// Here an entry without an auxiliary property matches only
									// when the line's AuxProp is null itself, unlike the
									// blank-value test used for prices. Otherwise CheckAuxProp
									// decides.
									bool isEqualAuxProp = auxpropid == 0 && auxProp == null || CheckAuxProp(ctx, auxProp, materialInfo, auxpropid);
									if (isEqualAuxProp)
									{
										listAuxTempUnit.Add(dy2);
									}
								}
								array = discountitemsEntryB;
								for (int i = 0; i < array.Length; i++)
								{
									DynamicObject dy2 = array[i];
									long auxpropid2 = Convert.ToInt64(dy2["FAuxPropId"]);
									DynamicObject materialInfo2 = docMaterials.FirstOrDefault((DynamicObject m) => Convert.ToInt64(m["Id"]) == Convert.ToInt64(dy2["FMaterialId"]));
									bool isEqualAuxPropB = auxpropid2 == 0 && auxProp == null || CheckAuxProp(ctx, auxProp, materialInfo2, auxpropid2);
									if (isEqualAuxPropB)
									{
										listAuxTempUnit.Add(dy2);
									}
								}
								// Orders by FSeq ascending; equal sequence numbers, or a null on
								// either side, compare as equal.
								listAuxTempUnit.Sort(delegate(DynamicObject a, DynamicObject b)
								{
									if (a == null || b == null)
									{
										return 0;
									}
									int seq2 = Convert.ToInt32(a["FSeq"]);
									int seq3 = Convert.ToInt32(b["FSeq"]);
									return (seq2 != seq3) ?((seq2 <= seq3) ? (-1) : 1) : 0;
								});
							}
							discountitems = listAuxTempUnit.ToArray();
						}
						else if (discountObject == "B" && unitId == materialPriceUnitId)
						{
							// This branch is reached only when the line's unit equals its material
							// pricing unit. In any other unit a group-based list gives the line no
							// discount entries and a zero total.
							List<long> materialGroupIdList = new List<long>();
							if (dicMaterialGroupId.ContainsKey(materialGroupId))
							{
								materialGroupIdList = dicMaterialGroupId[materialGroupId];
							}
							long[] materialGroupIdArray = materialGroupIdList.ToArray();
							// An entry passes if its group is on the search list, it is valid on
							// the bill date, enabled, audited and auto-applied, and either its
							// quantity tier ("A") covers the line quantity or its amount tier
							// ("B") covers the line amount.
							IEnumerable<DynamicObject> listTempUnit2 = (from p in discountentrys
								where materialGroupIdArray.Contains(Convert.ToInt64(p["FMaterialGroupId"])) && Convert.ToDateTime(p["FEFFECTIVEDATE"]) <= billDate && Convert.ToDateTime(p["FEXPIRYDATE"]) >= billDate && p["FForbidStatus"].ToString() == "A" && p["FROWAUDITSTATUS"].ToString() == "A" && Convert.ToString(p["FAUTOAPPLICATIONDISCOUNT"]) == "1" && ((p["FDISCOUNTACCORDING"].ToString() == "A" && (Convert.ToDecimal(p["FFromQty"]) < materialQty || Convert.ToDecimal(p["FFromQty"]) == 0m) && (Convert.ToDecimal(p["FToQty"]) >= materialQty || Convert.ToDecimal(p["FToQty"]) == 0m)) || (p["FDISCOUNTACCORDING"].ToString() == "B" && (Convert.ToDecimal(p["FFromQty"]) < alloldAmount || Convert.ToDecimal(p["FFromQty"]) == 0m) && (Convert.ToDecimal(p["FToQty"]) >= alloldAmount || Convert.ToDecimal(p["FToQty"]) == 0m)))
								select p).ToList();
							if (materialIsEnableBomAndAffactPrice)
							{
								listTempUnit2 = listTempUnit2.Where((DynamicObject p) => Convert.ToInt64(p["FBomMasterId"]) == bomId);
							}
							if (materialIsEnableLotAndAffactPrice)
							{
								listTempUnit2 = listTempUnit2.Where((DynamicObject p) => Convert.ToString(p["FLOT_Text"]).Trim() == lot);
							}
							// Only the entries of the first group on the search list that has any
							// match are applied; ancestor groups further down the list are ignored
							// after that.
							foreach (long gpId in materialGroupIdList)
							{
								List<DynamicObject> dygroup = listTempUnit2.Where((DynamicObject p) => Convert.ToInt64(p["FMaterialGroupId"]) == gpId).ToList();
								if (dygroup != null && dygroup.Count > 0)
								{
									discountitems = dygroup.ToArray();
									break;
								}
							}
						}
						decimal totalDiscount = 0m;
						decimal totalPriceDiscount = 0m;
						decimal publicDisscount = 0m;
						bool hasSaveModValue = false;
						string hasSaveModKey = string.Empty;
						// Discounts are computed only when entries were found and the amount is
						// not zero. Otherwise the result keeps zero totals and no detail rows.
						if (discountitems != null && alloldAmount!=0)
						{
							int times = 0;
							DynamicObject[] array = discountitems;
							foreach (DynamicObject dy in array)
							{
								// With the direct-discount flag, the loop stops after the first
								// entry, so only the lowest-FSeq or first-group entry counts.
								if (para_GetSaleDiscountDirectly && times > 0)
								{
									break;
								}
								DiscountDetailResult discountDetailResult = new DiscountDetailResult();
								discountDetailResult.DiscountEntryId = Convert.ToInt64(dy["FEntryId"]);
								discountDetailResult.ComputeMode = dy["FComputeMode"].ToString();
								discountDetailResult.DiscountType = dy["FDiscountType"].ToString();
								discountDetailResult.DiscountRate = Convert.ToDecimal(dy["FDiscountRate"]);
								// AllAmount of each detail holds the running amount before this
								// entry, so later entries act on what earlier ones left.
								discountDetailResult.AllAmount = allAmount;
								discountDetailResult.Description = dy["FDESCRIPTION"].ToString();
								decimal discount = 0m;
								decimal priceDiscount = 0m;
								if (dy["FComputeMode"].ToString() == "A")
								{
									if (para_GetSaleDiscountDirectly)
									{
										hasSaveModKey = "FDiscountRateKey";
										publicDisscount = Convert.ToDecimal(dy["FDiscountRate"]);
										hasSaveModValue = true;
									}
									// Mode A is a percentage of the running amount. Example: 1000
									// at rate 10 with type "1" gives 100; any other type gives
									// -100, which raises the amount.
									discount = ((dy["FDiscountType"].ToString() == "1") ? (allAmount * Convert.ToDecimal(dy["FDiscountRate"]) / 100m) : (-allAmount * Convert.ToDecimal(dy["FDiscountRate"]) / 100m));
								}
								else if (dy["FComputeMode"].ToString() == "B")
								{
									if (para_GetSaleDiscountDirectly)
									{
										hasSaveModKey = "FDiscountKey";
									}
									// Mode B is a fixed amount, with its sign set by the discount
									// type in the same way.
									discount = ((dy["FDiscountType"].ToString() == "1") ? Convert.ToDecimal(dy["FDiscount"]) : (-Convert.ToDecimal(dy["FDiscount"])));
								}
								else if (dy["FComputeMode"].ToString() == "C")
								{
									if (para_GetSaleDiscountDirectly)
									{
										hasSaveModKey = "FDiscountKey";
									}
									// Mode C is a per-unit price reduction multiplied by the
									// absolute quantity: 2 off for 50 units gives a discount of
									// 100. The per-unit value is also added to TotalPriceDiscount.
									priceDiscount = ((dy["FDiscountType"].ToString() == "1") ? Convert.ToDecimal(dy["FPriceDiscount"]) : (-Convert.ToDecimal(dy["FPriceDiscount"])));
									discount = materialQty * priceDiscount;
								}
								// Example cascade: 1000 with a 10 percent entry and then a fixed
								// 50 gives discounts of 100 and 50, an end amount of 850 and a
								// total of 150.
								allAmount -= discount;
								discountDetailResult.EndAmount = allAmount;
								discountDetailResult.Discount = discount;
								totalDiscount += discount;
								totalPriceDiscount += priceDiscount;
								discountResult.DiscountDetail.Add(discountDetailResult);
								times++;
							}
							publicDisscount = (hasSaveModValue ? publicDisscount : (totalDiscount * 100m / alloldAmount));
						}
						// Example: AllAmount -1000 with the entries above gives TotalDiscount
						// -150, while the detail amounts stay positive.
						discountResult.TotalDiscount = totalDiscount * sign;
						discountResult.TotalPriceDiscount = totalPriceDiscount;
						// Without the direct-discount flag the key is always FDiscountKey. With
						// it, the key follows the mode of the applied entry (FDiscountRateKey for
						// mode A, FDiscountKey for B and C) and stays empty when no such entry
						// applied.
						if (!para_GetSaleDiscountDirectly)
						{
							hasSaveModKey = "FDiscountKey";
						}
						discountResult.CoreFieldKey = hasSaveModKey;
						discountResults.Add(discountResult);
					});
				}
			}
			return discountResults.ToList();
		}

		/// <summary>
		/// Sequential discount lookup. The direct-discount flag comes from the caller, lines whose
		/// own price list lies outside the discount list's price lists get no result at all, and
		/// each result carries the discount list id. The bag itself is returned, so its order does
		/// not follow the input either.
		/// </summary>
		public ConcurrentBag<DiscountResult> GetSalDiscountResultArray(Context ctx, DiscountArgs discountArg, bool para_GetSaleDiscountDirectly)
		{
			ConcurrentBag<DiscountResult> discountResults = new ConcurrentBag<DiscountResult>();
			long discountListId = discountArg.DiscountListId;
			DateTime billDate = discountArg.BillDate;
			billDate = Convert.ToDateTime(billDate.ToShortDateString());
			long[] materialMasterIds = (from pda in discountArg.DiscountDetailArg
				select pda.MaterialMasterId).Distinct().ToArray();
			// applyPriceListIds holds the price lists the discount list is limited to. When it
			// stays empty, every line is eligible.
			List<long> applyPriceListIds = new List<long>();
			long[] priceListIds = (from pda in discountArg.DiscountDetailArg
				select pda.EntryPriceListId).Distinct().ToArray();
			if (priceListIds.Any())
			{
				// The discount list id is written into the SQL text, and distinct keeps each price
				// list once.
				string sql = string.Format("select distinct FPRICELISTID from T_SAL_DISAPPLYPRICELIST where FID={0}", discountListId);
				DynamicObjectCollection obj = DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, new SqlParam[0]);
				if (obj != null && obj.Any())
				{
					foreach (DynamicObject dyt in obj)
					{
						// Null rows and non-positive price-list ids are ignored.
						long priceListId = ((dyt == null) ? 0 : Convert.ToInt64(dyt["FPRICELISTID"]));
						if (priceListId > 0)
						{
							applyPriceListIds.Add(priceListId);
						}
					}
				}
			}
			// Same entry query as in GetSalDiscountArray: enabled headers for this list with
			// FDISCOUNTFOR "2", entries for the requested materials or for no material.
			string sql2 = $@"
SELECT TSPL.FID,TSPLE.FENTRYID,TSPLE.FSEQ,TSPL.FDISCOUNTFOR,TSPL.FDISCOUNTOBJECT,TSPLE.FMATERIALID,TBM.FMASTERID,TSPLE.FMATERIALTYPEID,TSPLE.FMATERIALGROUPID,
TSPLE.FAUXPROPID,TSPLE.FDISCOUNTTYPE,TSPLE.FDISCOUNTACCORDING,TSPLE.FAUTOAPPLICATIONDISCOUNT,TSPLE.FPRICEUNITID,TSPLE.FUNITID,
TSPLE.FFROMQTY,TSPLE.FTOQTY,TSPLE.FCOMPUTEMODE,TSPLE.FCOMPUTEMODE,TSPLE.FDISCOUNTRATE,TSPLE.FDISCOUNT,TSPLE.FPRICEDISCOUNT,
TSPLE.FDESCRIPTION,TSPLE.FEFFECTIVEDATE,TSPLE.FEXPIRYDATE,TSPLE.FFORBIDSTATUS,TSPLE.FBOMID,TEB.FMASTERID AS FBOMMASTERID,TSPLE.FLOT,TSPLE.FLOT_TEXT,TSPLE.FROWAUDITSTATUS
FROM T_SAL_DISCOUNTLIST TSPL
INNER JOIN T_SAL_DISCOUNTLISTENTRY TSPLE ON TSPL.FID = TSPLE.FID
LEFT JOIN T_BD_MATERIAL TBM ON TSPLE.FMATERIALID = TBM.FMATERIALID AND TSPL.FSALEORGID = TBM.FUSEORGID
LEFT JOIN T_ENG_BOM TEB ON TEB.FID = TSPLE.FBOMID
WHERE TSPL.FID = {discountListId} 
AND TSPL.FFORBIDSTATUS='A' 
AND TSPL.FDISCOUNTFOR='2'
AND (TSPLE.FMATERIALID = 0 OR EXISTS(select {SCMCommonUtil.GetCardinalityString(ctx, "M", materialMasterIds.Length)} 1 from TABLE(fn_StrSplit(@FMASTERID, ',', 1)) M WHERE tbm.fmasterid = M.FID)) --兼容按物料分组取价
";
			List<SqlParam> pars = new List<SqlParam>
			{
				new SqlParam("@FMASTERID", KDDbType.Object, materialMasterIds)
			};
			DynamicObjectCollection objectCollection = DBUtils.ExecuteDynamicObject(ctx, sql2, null, null, CommandType.Text, pars.ToArray());
			if (objectCollection != null && objectCollection.Any())
			{
				string discountObject = objectCollection.ToList()[0]["FDiscountObject"].ToString();
				List<long> discountmIds = (from pl in objectCollection
					select Convert.ToInt64(pl["FMaterialId"])).ToList();
				DynamicObject[] docMaterials = null;
				if (discountmIds.Any())
				{
					string filter = $"FMaterialId in ({string.Join(",", discountmIds)})";
					IViewService viewService = ServiceHelper.GetService<IViewService>();
					List<SelectorItemInfo> fieldKeys = SelectorItemInfo.CreateItems(new string[8] { "FID", "FMASTERID", "FInvPtyId", "FIsEnable", "FIsAffectPrice", "MaterialAuxPty", "FIsAffectPrice1", "FAuxPropertyId" });
					docMaterials = viewService.Load(ctx, "BD_MATERIAL", fieldKeys, OQLFilter.CreateHeadEntityFilter(filter));
				}
				DynamicObjectCollection discountentrys = objectCollection;
				if (discountentrys != null)
				{
					// Group search lists are built exactly as in the other discount method.
					Dictionary<long, List<long>> dicMaterialGroupId = new Dictionary<long, List<long>>();
					List<long> materialGroupIds = new List<long>();
					foreach (DiscountDetailArg discountDetail in discountArg.DiscountDetailArg)
					{
						long lGroupId = discountDetail.MaterialGroupId;
						if (lGroupId > 0 && !materialGroupIds.Contains(lGroupId))
						{
							materialGroupIds.Add(lGroupId);
						}
					}
					if (materialGroupIds.Count > 0)
					{
						string sql3 = $"select FID,FFULLPARENTID from T_BD_MATERIALGROUP MG where \r\n                                EXISTS (select /*+ cardinality(B {materialGroupIds.Count})*/1 from table(fn_StrSplit(@FID, ',',1)) B WHERE B.FID=MG.FID);";
						SqlParam[] parameters = new SqlParam[1]
						{
							new SqlParam("@FID", KDDbType.Object, materialGroupIds.Distinct().ToArray())
						};
						DynamicObjectCollection dyc = DBUtils.ExecuteDynamicObject(ctx, sql3, null, null, CommandType.Text, parameters);
						if (dyc != null)
						{
							foreach (DynamicObject dy in dyc)
							{
								long id = Convert.ToInt64(dy["FID"]);
								string parentIds = Convert.ToString(dy["FFULLPARENTID"]);
								List<long> groups = new List<long>();
								if (!groups.Contains(id))
								{
									groups.Add(id);
								}
								if (!dicMaterialGroupId.ContainsKey(id))
								{
									if (!string.IsNullOrWhiteSpace(parentIds))
									{
										int groupIdCount = parentIds.Split('.').Length;
										for (int i = groupIdCount - 1; i >= 0; i--)
										{
											string pid = parentIds.Split('.')[i];
											if (!string.IsNullOrWhiteSpace(pid))
											{
												long lid = Convert.ToInt64(pid);
												if (!groups.Contains(lid))
												{
													groups.Add(lid);
												}
											}
										}
									}
									dicMaterialGroupId.Add(id, groups);
								}
							}
						}
					}
					foreach (DiscountDetailArg discountDetailArg in discountArg.DiscountDetailArg)
					{
						DynamicObject[] discountitems = null;
						DynamicObject[] discountitemsEntry = null;
						DynamicObject[] discountitemsEntryB = null;
						DiscountResult discountResult = new DiscountResult();
						discountResult.Row = discountDetailArg.Row;
						long entryPriceListId = discountDetailArg.EntryPriceListId;
						// A line is skipped only when it names a price list, the discount list has
						// price-list limits, and that price list is not among them. Lines with
						// EntryPriceListId 0 always go on.
						if (entryPriceListId > 0 && applyPriceListIds.Any() && !applyPriceListIds.Contains(entryPriceListId))
						{
							continue;
						}
						_ = discountDetailArg.MaterialId;
						long materialmsterId = discountDetailArg.MaterialMasterId;
						long unitId = discountDetailArg.UnitId;
						long materialPriceUnitId = discountDetailArg.MaterialPriceUnitId;
						long bomId = discountDetailArg.BomId;
						string lot = discountDetailArg.Lot;
						long materialGroupId = discountDetailArg.MaterialGroupId;
						DynamicObject auxProp = discountDetailArg.AuxProp;
						// Absolute quantity and amount drive tier matching and arithmetic, as in
						// the parallel method; sign restores the sign of TotalDiscount.
						decimal materialQty = Math.Abs(discountDetailArg.Qty);
						decimal allAmount = Math.Abs(discountDetailArg.AllAmount);
						decimal alloldAmount = Math.Abs(allAmount);
						decimal sign = 1m;
						if (discountDetailArg.AllAmount < 0m)
						{
							sign = -1m;
						}
						bool materialIsEnableBomAndAffactPrice = false;
						bool materialIsEnableLotAndAffactPrice = false;
						DynamicObject materialObj = docMaterials.FirstOrDefault((DynamicObject m) => Convert.ToInt64(m["msterId"]) == materialmsterId);
						if (materialObj != null)
						{
							materialIsEnableBomAndAffactPrice = CheckMaterialIsEnableBomAndAffactPrice(materialObj);
							materialIsEnableLotAndAffactPrice = CheckMaterialIsEnableLotAndAffactPrice(materialObj);
						}
						if (discountObject == "A")
						{
							// Same amount-based and quantity-based entry filters as in
							// GetSalDiscountArray, with exclusive lower and inclusive upper tier
							// bounds, where 0 means no bound.
							IEnumerable<DynamicObject> listTemp = discountentrys.Where((DynamicObject p) => Convert.ToInt64(p["fmasterid"]) == materialmsterId && p["FDISCOUNTACCORDING"].ToString() == "B" && (Convert.ToDecimal(p["FFROMQTY"]) < alloldAmount || Convert.ToDecimal(p["FFROMQTY"]) == 0m) && (Convert.ToDecimal(p["FToQty"]) >= alloldAmount || Convert.ToDecimal(p["FToQty"]) == 0m) && Convert.ToDateTime(p["FEFFECTIVEDATE"]) <= billDate && Convert.ToDateTime(p["FEXPIRYDATE"]) >= billDate && p["FFORBIDSTATUS"].ToString() == "A" && p["FROWAUDITSTATUS"].ToString() == "A" && Convert.ToString(p["FAUTOAPPLICATIONDISCOUNT"]) == "1");
							IEnumerable<DynamicObject> listTempUnit = discountentrys.Where((DynamicObject p) => Convert.ToInt64(p["fmasterid"]) == materialmsterId && p["FDISCOUNTACCORDING"].ToString() == "A" && Convert.ToInt64(p["FUnitId"]) == unitId && (Convert.ToDecimal(p["FFROMQTY"]) < materialQty || Convert.ToDecimal(p["FFROMQTY"]) == 0m) && (Convert.ToDecimal(p["FToQty"]) >= materialQty || Convert.ToDecimal(p["FToQty"]) == 0m) && Convert.ToDateTime(p["FEFFECTIVEDATE"]) <= billDate && Convert.ToDateTime(p["FEXPIRYDATE"]) >= billDate && p["FFORBIDSTATUS"].ToString() == "A" && p["FROWAUDITSTATUS"].ToString() == "A" && Convert.ToString(p["FAUTOAPPLICATIONDISCOUNT"]) == "1");
							if (materialIsEnableBomAndAffactPrice)
							{
								listTemp = listTemp.Where((DynamicObject p) => Convert.ToInt64(p["FBomMasterId"]) == bomId);
								listTempUnit = listTempUnit.Where((DynamicObject p) => Convert.ToInt64(p["FBomMasterId"]) == bomId);
							}
							if (materialIsEnableLotAndAffactPrice)
							{
								listTemp = listTemp.Where((DynamicObject p) => Convert.ToString(p["FLOT_Text"]).Trim() == lot);
								listTempUnit = listTempUnit.Where((DynamicObject p) => Convert.ToString(p["FLOT_Text"]).Trim() == lot);
							}
							discountitemsEntryB = listTemp.ToArray();
							discountitemsEntry = listTempUnit.ToArray();
							List<DynamicObject> listAuxTempUnit = new List<DynamicObject>();
							if (discountitemsEntry != null)
							{
								DynamicObject[] array = discountitemsEntry;
								for (int j = 0; j < array.Length; j++)
								{
									DynamicObject dy2 = array[j];
									long auxpropid = Convert.ToInt64(dy2["FAuxPropId"]);
									DynamicObject materialInfo = docMaterials.FirstOrDefault((DynamicObject m) => Convert.ToInt64(m["Id"]) == Convert.ToInt64(dy2["FMaterialId"]));
									// An entry without an auxiliary property matches only a line
									// whose AuxProp is null; otherwise CheckAuxProp compares the
									// price-affecting fields.
									bool isEqualAuxProp = auxpropid == 0 && auxProp == null || CheckAuxProp(ctx, auxProp, materialInfo, auxpropid);
									if (isEqualAuxProp)
									{
										listAuxTempUnit.Add(dy2);
									}
								}
								array = discountitemsEntryB;
								for (int i = 0; i < array.Length; i++)
								{
									DynamicObject dy2 = array[i];
									long auxpropid2 = Convert.ToInt64(dy2["FAuxPropId"]);
									DynamicObject materialInfo2 = docMaterials.FirstOrDefault((DynamicObject m) => Convert.ToInt64(m["Id"]) == Convert.ToInt64(dy2["FMaterialId"]));
									bool isEqualAuxPropB = auxpropid2 == 0 && auxProp == null || CheckAuxProp(ctx, auxProp, materialInfo2, auxpropid2);
									if (isEqualAuxPropB)
									{
										listAuxTempUnit.Add(dy2);
									}
								}
								// Applies the same FSeq ordering as the parallel method, which
								// fixes the cascade order.
								listAuxTempUnit.Sort(delegate(DynamicObject a, DynamicObject b)
								{
									if (a == null || b == null)
									{
										return 0;
									}
									int seq2 = Convert.ToInt32(a["FSeq"]);
									int seq3 = Convert.ToInt32(b["FSeq"]);
									return (seq2 != seq3) ? ((seq2 <= seq3) ? (-1) : 1) : 0;
								});
							}
							discountitems = listAuxTempUnit.ToArray();
						}
						else if (discountObject == "B" && unitId == materialPriceUnitId)
						{
							// Reached only when the line's unit equals its material pricing unit,
							// and uses the line's group search list.
							List<long> materialGroupIdList = new List<long>();
							if (dicMaterialGroupId.ContainsKey(materialGroupId))
							{
								materialGroupIdList = dicMaterialGroupId[materialGroupId];
							}
							long[] materialGroupIdArray = materialGroupIdList.ToArray();
							// Same test as in the parallel method, with the group check first,
							// then date, status and auto-application, then either the quantity
							// tier ("A") or the amount tier ("B").
							IEnumerable<DynamicObject> listTemp2 = discountentrys.Where(delegate(DynamicObject p)
							{
								long fMaterialGroupId = Convert.ToInt64(p["FMaterialGroupId"]);
								if (materialGroupIdArray.Contains(fMaterialGroupId))
								{
									DateTime effectiveDate = Convert.ToDateTime(p["FEFFECTIVEDATE"]);
									DateTime expiryDate = Convert.ToDateTime(p["FEXPIRYDATE"]);
									string forbidStatus = p["FForbidStatus"].ToString();
									string rowAuditStatus = p["FROWAUDITSTATUS"].ToString();
									if (effectiveDate <= billDate && expiryDate >= billDate && forbidStatus == "A" && rowAuditStatus == "A" && Convert.ToString(p["FAUTOAPPLICATIONDISCOUNT"]) == "1")
									{
										string according = p["FDISCOUNTACCORDING"].ToString();
										decimal fromQty = Convert.ToDecimal(p["FFromQty"]);
										decimal toQty = Convert.ToDecimal(p["FToQty"]);
										if (according == "A" && (fromQty < materialQty || fromQty == 0m) && (toQty >= materialQty || toQty == 0m))
										{
											return true;
										}
										if (according == "B" && (fromQty < alloldAmount || fromQty == 0m) && (toQty >= alloldAmount || toQty == 0m))
										{
											return true;
										}
									}
								}
								return false;
							});
							if (materialIsEnableBomAndAffactPrice)
							{
								listTemp2 = listTemp2.Where((DynamicObject p) => Convert.ToInt64(p["FBomMasterId"]) == bomId);
							}
							if (materialIsEnableLotAndAffactPrice)
							{
								listTemp2 = listTemp2.Where((DynamicObject p) => Convert.ToString(p["FLOT_Text"]).Trim() == lot);
							}
							// The first group on the search list with any match supplies all the
							// entries that are applied.
							foreach (long gpId in materialGroupIdList)
							{
								List<DynamicObject> dygroup = listTemp2.Where((DynamicObject p) => Convert.ToInt64(p["FMaterialGroupId"]) == gpId).ToList();
								if (dygroup != null && dygroup.Count > 0)
								{
									discountitems = dygroup.ToArray();
									break;
								}
							}
						}
						decimal totalDiscount = 0m;
						decimal totalPriceDiscount = 0m;
						decimal publicDisscount = 0m;
						bool hasSaveModValue = false;
						string hasSaveModKey = string.Empty;
						// Zero amounts and missing entries leave the totals at zero and add no
						// detail rows.
						if (discountitems != null && alloldAmount!=0)
						{
							int times = 0;
							DynamicObject[] array = discountitems;
							foreach (DynamicObject dy in array)
							{
								if (para_GetSaleDiscountDirectly && times > 0)
								{
									break;
								}
								DiscountDetailResult discountDetailResult = new DiscountDetailResult();
								discountDetailResult.DiscountEntryId = Convert.ToInt64(dy["FEntryId"]);
								discountDetailResult.ComputeMode = dy["FComputeMode"].ToString();
								discountDetailResult.DiscountType = dy["FDiscountType"].ToString();
								discountDetailResult.DiscountRate = Convert.ToDecimal(dy["FDiscountRate"]);
								discountDetailResult.AllAmount = allAmount;
								discountDetailResult.Description = dy["FDESCRIPTION"].ToString();
								decimal discount = 0m;
								decimal priceDiscount = 0m;
								if (dy["FComputeMode"].ToString() == "A")
								{
									if (para_GetSaleDiscountDirectly)
									{
										hasSaveModKey = "FDiscountRateKey";
										publicDisscount = Convert.ToDecimal(dy["FDiscountRate"]);
										hasSaveModValue = true;
									}
									// Mode A takes the rate as a percentage of the running amount;
									// 1000 at 10 gives 100, or -100 when the type is not "1".
									discount = ((dy["FDiscountType"].ToString() == "1") ? (allAmount * Convert.ToDecimal(dy["FDiscountRate"]) / 100m) : (-allAmount * Convert.ToDecimal(dy["FDiscountRate"]) / 100m));
								}
								else if (dy["FComputeMode"].ToString() == "B")
								{
									if (para_GetSaleDiscountDirectly)
									{
										hasSaveModKey = "FDiscountKey";
									}
									discount = ((dy["FDiscountType"].ToString() == "1") ? Convert.ToDecimal(dy["FDiscount"]) : (-Convert.ToDecimal(dy["FDiscount"])));
								}
								else if (dy["FComputeMode"].ToString() == "C")
								{
									if (para_GetSaleDiscountDirectly)
									{
										hasSaveModKey = "FDiscountKey";
									}
									priceDiscount = ((dy["FDiscountType"].ToString() == "1") ? Convert.ToDecimal(dy["FPriceDiscount"]) : (-Convert.ToDecimal(dy["FPriceDiscount"])));
									// Mode C multiplies the per-unit reduction by the absolute
									// quantity and adds the per-unit value to TotalPriceDiscount.
									discount = materialQty * priceDiscount;
								}
								allAmount -= discount;
								discountDetailResult.EndAmount = allAmount;
								discountDetailResult.Discount = discount;
								totalDiscount += discount;
								totalPriceDiscount += priceDiscount;
								discountResult.DiscountDetail.Add(discountDetailResult);
								times++;
							}
							publicDisscount = (hasSaveModValue ? publicDisscount : (totalDiscount * 100m / alloldAmount));
						}
						// The sign of a negative input amount is restored on the total only.
						discountResult.TotalDiscount = totalDiscount * sign;
						discountResult.TotalPriceDiscount = totalPriceDiscount;
						if (!para_GetSaleDiscountDirectly)
						{
							hasSaveModKey = "FDiscountKey";
						}
						discountResult.CoreFieldKey = hasSaveModKey;
						// Each result records which discount list produced it.
						discountResult.DiscountListId = discountArg.DiscountListId;
						discountResults.Add(discountResult);
					}
				}
			}
			return discountResults;
		}

		/// <summary>
		/// 返回物料是否同时启用了BOM和影响价格策略
		/// </summary>
		private bool CheckMaterialIsEnableBomAndAffactPrice(DynamicObject materialObj)
		{
			bool returnValue = false;
			DynamicObjectCollection matialBomObj = materialObj["MaterialInvPty"] as DynamicObjectCollection;
			// Scans the material's inventory-property entries for one whose property id equals the
			// BOM id of Enu_MtrlInvpty and which is both enabled and price-affecting. The first
			// such entry ends the scan with true.
			foreach (DynamicObject dy in matialBomObj)
			{
				if (Convert.ToInt32(dy["InvPtyId_Id"]) != Convert.ToInt32(Enu_MtrlInvpty.BomID) || !Convert.ToBoolean(dy["IsEnable"]) || !Convert.ToBoolean(dy["IsAffectPrice"]))
				{
					continue;
				}
				returnValue = true;
				break;
			}
			return returnValue;
		}

		/// <summary>
		/// 返回物料是否同时启用了批号管理和影响价格策略
		/// </summary>
		private bool CheckMaterialIsEnableLotAndAffactPrice(DynamicObject materialObj)
		{
			bool returnValue = false;
			DynamicObjectCollection matialLotObj = materialObj["MaterialInvPty"] as DynamicObjectCollection;
			// Same scan as for BOM, but looks for the lot property id (ArtNumID); the first
			// enabled, price-affecting match returns true.
			foreach (DynamicObject dy in matialLotObj)
			{
				if (Convert.ToInt32(dy["InvPtyId_Id"]) != Convert.ToInt32(Enu_MtrlInvpty.ArtNumID) || !Convert.ToBoolean(dy["IsEnable"]) || !Convert.ToBoolean(dy["IsAffectPrice"]))
				{
					continue;
				}
				returnValue = true;
				break;
			}
			return returnValue;
		}

		/// <summary>
		/// Picks the price entry from entries already sorted by FToQty ascending. A single entry is
		/// taken as it is. With two or more, a leading entry without an upper limit (FToQty 0) is
		/// passed over for the second one, so a bounded tier beats an open-ended one. Example:
		/// tiers with FToQty 0, 100 and 500 for quantity 80 sort as 0, 100, 500, and the 100 tier
		/// is chosen. Null or empty input gives null.
		/// </summary>
		private DynamicObject GetDefaultItem(DynamicObject[] priceitems)
		{
			DynamicObject defaultItem = null;
			if (!ObjectUtils.IsNullOrEmpty(priceitems) && priceitems.Length > 0)
			{
				if (priceitems.Length == 1)
				{
					defaultItem = priceitems[0];
				}
				else if (Convert.ToDecimal(priceitems[0]["FToQty"]) == 0m)
				{
					defaultItem = priceitems[1];
				}
				else
				{
					defaultItem = priceitems[0];
				}
			}
			return defaultItem;
		}

		/// <summary>
		/// 判断辅助属性是否一致
		/// </summary>
		private bool CheckAuxProp(Context ctx, DynamicObject auxPropPrice, DynamicObject doMaterial, long auxPropId)
		{
			// auxPropPrice is the line's auxiliary property; auxPropMaterial is the record loaded
			// by the list entry's auxPropId.
			FormMetadata fm = GetAuxPropFormMetaData(ctx);
			IViewService _viewservice = ServiceFactory.GetService<IViewService>(ctx);
			DynamicObject auxPropMaterial = null;
			try
			{
				// Any exception while loading the record is treated the same as having no record.
				auxPropMaterial = _viewservice.LoadSingle(ctx, auxPropId, fm.BusinessInfo.GetDynamicObjectType());
			}
			catch (Exception)
			{
				auxPropMaterial = null;
			}
			DynamicObjectCollection materialAuxPties = doMaterial["MaterialAuxPty"] as DynamicObjectCollection;
			// Only the material's auxiliary properties flagged as price-affecting are compared.
			// With none, the result stays true and the entry matches.
			string[] auxPropArray = (from s in materialAuxPties.Where((DynamicObject s) => Convert.ToBoolean(s["IsAffectPrice"]))
				select s["AuxPropertyId_Id"].ToString()).ToArray();
			bool result = true;
			if (auxPropArray.Length > 0)
			{
				string sqlStr = $" SELECT FID, FVALUETYPE FROM T_BD_FLEXAUXPROPERTY WHERE FID IN ({string.Join(",", auxPropArray)}); ";
				DataTable dt = DBUtils.ExecuteDataSet(ctx, sqlStr, new List<SqlParam>()).Tables[0];
				List<string> fieldList = new List<string>();
				foreach (DataRow r in dt.Rows)
				{
					if (r["FID"] == null || r["FVALUETYPE"] == null)
					{
						continue;
					}
					// Value types 0 and 1 are compared through the property's "_Id" field and type
					// 2 through its plain field; other value types are not compared. Example:
					// property id 7 of type 0 maps to field F7_Id.
					switch (Convert.ToInt32(r["FVALUETYPE"]))
					{
					case 0:
					case 1:
						fieldList.Add("F" + r["FID"].ToString() + "_Id");
						break;
					case 2:
						fieldList.Add("F" + r["FID"].ToString());
						break;
					}
				}
				for (int i = 0; i < fieldList.Count; i++)
				{
					// When only one side exists, a blank value on that side still counts as a
					// match and a non-blank value fails the whole check. When both exist, the
					// trimmed strings must be equal for every field, and the first difference
					// returns false.
					if (auxPropPrice != null && auxPropMaterial == null)
					{
						if (string.IsNullOrWhiteSpace(Convert.ToString(auxPropPrice[fieldList[i]])))
						{
							continue;
						}
						result = false;
						break;
					}
					if (auxPropPrice == null && auxPropMaterial != null)
					{
						if (string.IsNullOrWhiteSpace(Convert.ToString(auxPropMaterial[fieldList[i]])))
						{
							continue;
						}
						result = false;
						break;
					}
					if (auxPropPrice != null && auxPropMaterial != null && Convert.ToString(auxPropPrice[fieldList[i]]).Trim() != Convert.ToString(auxPropMaterial[fieldList[i]]).Trim())
					{
						result = false;
						break;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Loads the metadata on the first call and returns the cached object after that.
		/// </summary>
		private FormMetadata GetAuxPropFormMetaData(Context ctx)
		{
			if (_auxPropFormMetaData == null)
			{
				IMetaDataService msv = ServiceFactory.GetService<IMetaDataService>(ctx);
				_auxPropFormMetaData = (FormMetadata)msv.Load(ctx, "BD_FLEXSITEMDETAILV", true);
			}
			return _auxPropFormMetaData;
		}
	}
}
