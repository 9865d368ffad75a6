/*
 * Reads purchase and sales price lists, purchase and sales discount lists, and material categories
 * from the Kingdee BOS data layer, returning one matching row or, for purchase price lists, every
 * loaded object. Two query styles appear: the category lookup and the two "Simple" purchase
 * helpers build a QueryBuilderParemeter with a bound SqlParam and run it through IQueryService,
 * while the other loaders put the ids into an OQLFilter string and load through IViewService.
 * GetMaterialTypeMasterId chains GetMaterial and GetMaterialCategory to turn a material id into
 * its category's FMasterID. The methods share no state: each gets its service from ServiceHelper
 * on every call and needs only the caller's Context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.SCM.Contracts;

namespace IxbeNo.SCM.App.Core
{
    public partial class PriceService : IPriceService
    {
        /// <summary>
        /// Looks up the BD_MATERIALCATEGORY row whose FCATEGORYID equals categoryId and returns
        /// only its FMasterID column, or null when nothing matches; if several rows match, only the
        /// first is kept.
        /// </summary>
        private DynamicObject GetMaterialCategory(Context ctx, long categoryId)
        {
            // 1.select
            List<SelectorItemInfo> selectorItemInfos = new List<SelectorItemInfo>();
            // FMasterID is the only column selected, so it is the only key a caller can read from
            // the returned object.
            selectorItemInfos.Add(new SelectorItemInfo("FMasterID"));

            // 2.from
            string filterClauseWihtKey = " FCATEGORYID=@categoryId";

            // 3.build QueryBuilderParemeter
            QueryBuilderParemeter paramenter = new QueryBuilderParemeter()
            {
                FormId = "BD_MATERIALCATEGORY",
                SelectItems = selectorItemInfos,
                FilterClauseWihtKey = filterClauseWihtKey
            };

            // 4.sqlparm
            List<SqlParam> sqlParams = new List<SqlParam>();
            // The parameter name must match the @categoryId placeholder in the filter text; the id
            // is bound as Int64 instead of being formatted into the string.
            sqlParams.Add(new SqlParam("@categoryId", System.Data.DbType.Int64, categoryId));

            // 5.execute
            IQueryService queryservice = ServiceHelper.GetService<IQueryService>();
            // The result is a flat collection whose items are indexed by the selected field names,
            // which is how GetMaterialTypeMasterId reads objCategory["FMasterID"].
            DynamicObjectCollection qa = queryservice.GetDynamicObjectCollection(ctx, paramenter, sqlParams);
            // FirstOrDefault gives null on an empty result, and GetMaterialTypeMasterId checks for
            // that before reading any field.
            return qa.FirstOrDefault();
        }
        /// <summary>
        /// Resolves a material to its category's FMasterID in up to two queries, returning 0
        /// whenever a step has nothing to give. For example, a material with FCategoryID 12 whose
        /// category row has FMasterID 12001 returns 12001, while FCategoryID 0 returns 0 without
        /// the second query.
        /// </summary>
        private long GetMaterialTypeMasterId(Context ctx, long materialId)
        {
            long categoryId = 0;
            long MaterialCategoryId = 0;
            // A null result skips both branches and leaves the return value at 0.
            DynamicObject obj = GetMaterial(ctx, materialId);
            if (obj != null)
            {
                // Convert.ToInt64 turns a null field value into 0, which then takes the else
                // branch below.
                categoryId = Convert.ToInt64(obj["FCategoryID"]);
                // Only a positive id triggers the category query; 0 or a negative id never reaches
                // the database a second time.
                if (categoryId > 0)
                {
                    DynamicObject objCategory = GetMaterialCategory(ctx, categoryId);
                    if (objCategory != null)
                    {
                        // The category's FMasterID is returned, not the categoryId read from the
                        // material.
                        MaterialCategoryId = Convert.ToInt64(objCategory["FMasterID"]);
                    }
                }
                else
                {
                    MaterialCategoryId = 0;
                }
            }
            return MaterialCategoryId;
        }

        /// <summary>
        /// Loads PUR_PriceCategory data for one price list id, limited to rows whose FDISABLESTATUS
        /// is 'B', and returns the first row or null. The selection mixes list-level fields such as
        /// FPriceObject with quantity ranges, prices and limits, so when the query yields several
        /// rows only the first one's FFromQty, FToQty and FPrice reach the caller.
        /// </summary>
        private DynamicObject GetSimplePurPriceList(Context ctx, long pricelistId)
        {
            // 1.select
            List<SelectorItemInfo> selectorItemInfos = new List<SelectorItemInfo>();
            selectorItemInfos.Add(new SelectorItemInfo("FMasterID"));
            selectorItemInfos.Add(new SelectorItemInfo("FPriceObject"));
            selectorItemInfos.Add(new SelectorItemInfo("FPriceType"));
            selectorItemInfos.Add(new SelectorItemInfo("FIsIncludedTax"));
            selectorItemInfos.Add(new SelectorItemInfo("FMaterialId"));
            selectorItemInfos.Add(new SelectorItemInfo("FMaterialTypeId"));
            selectorItemInfos.Add(new SelectorItemInfo("FUnitId"));
            selectorItemInfos.Add(new SelectorItemInfo("FFromQty"));
            selectorItemInfos.Add(new SelectorItemInfo("FToQty"));
            selectorItemInfos.Add(new SelectorItemInfo("FPrice"));
            selectorItemInfos.Add(new SelectorItemInfo("FPriceCoefficient"));
            selectorItemInfos.Add(new SelectorItemInfo("FUpPrice"));
            selectorItemInfos.Add(new SelectorItemInfo("FDownPrice"));
            selectorItemInfos.Add(new SelectorItemInfo("FEntryEffectiveDate"));
            selectorItemInfos.Add(new SelectorItemInfo("FEntryExpiryDate"));
            selectorItemInfos.Add(new SelectorItemInfo("FDisableStatus"));

            // 2.from
            string filterClauseWihtKey = " FID=@pricelistId and FDISABLESTATUS='B'";

            // 3.build QueryBuilderParemeter
            QueryBuilderParemeter paramenter = new QueryBuilderParemeter()
            {
                FormId = "PUR_PriceCategory",
                SelectItems = selectorItemInfos,
                FilterClauseWihtKey = filterClauseWihtKey
            };

            // 4.sqlparm
            List<SqlParam> sqlParams = new List<SqlParam>();
            // Bound as Int64 under the same name used in the filter text, so the id never becomes
            // part of the SQL string.
            sqlParams.Add(new SqlParam("@pricelistId", System.Data.DbType.Int64, pricelistId));

            // 5.execute
            IQueryService queryservice = ServiceHelper.GetService<IQueryService>();
            // Rows come back flat and keyed by the field names listed above.
            DynamicObjectCollection qa = queryservice.GetDynamicObjectCollection(ctx, paramenter, sqlParams);
            // Null means the id does not exist or its FDISABLESTATUS is not 'B'; callers cannot
            // tell these cases apart.
            return qa.FirstOrDefault();
        }
        /// <summary>
        /// Same query pattern as GetSimplePurPriceList but against BD_PurDiscount, selecting
        /// discount fields such as FDISCOUNTTYPE, FCOMPUTEMODE, FDISCOUNTRATE and
        /// FDISCOUNTDIRECTION together with the FBegDate and FEndDate range. It again filters on
        /// FDISABLESTATUS 'B' and returns only the first row or null.
        /// </summary>
        private DynamicObject GetSimplePurDiscountList(Context ctx, long discountlistId)
        {
            // 1.select
            List<SelectorItemInfo> selectorItemInfos = new List<SelectorItemInfo>();
            selectorItemInfos.Add(new SelectorItemInfo("FMasterID"));
            selectorItemInfos.Add(new SelectorItemInfo("FDISCOUNTOBJECT"));
            selectorItemInfos.Add(new SelectorItemInfo("FPriceType"));
            selectorItemInfos.Add(new SelectorItemInfo("FMATERIALID"));
            selectorItemInfos.Add(new SelectorItemInfo("FMATERIALTYPEID"));
            selectorItemInfos.Add(new SelectorItemInfo("FDISCOUNTITEM"));
            selectorItemInfos.Add(new SelectorItemInfo("FDISCOUNTTYPE"));
            selectorItemInfos.Add(new SelectorItemInfo("FDISCOUNTACCORDING"));
            selectorItemInfos.Add(new SelectorItemInfo("FUNITID"));
            selectorItemInfos.Add(new SelectorItemInfo("FFROMQTY"));
            selectorItemInfos.Add(new SelectorItemInfo("FTOQTY"));
            selectorItemInfos.Add(new SelectorItemInfo("FCOMPUTEMODE"));
            selectorItemInfos.Add(new SelectorItemInfo("FDISCOUNTRATE"));
            selectorItemInfos.Add(new SelectorItemInfo("FDISCOUNT"));
            selectorItemInfos.Add(new SelectorItemInfo("FAPPORTIONMODE"));
            selectorItemInfos.Add(new SelectorItemInfo("FDISCOUNTDIRECTION"));
            selectorItemInfos.Add(new SelectorItemInfo("FBegDate"));
            selectorItemInfos.Add(new SelectorItemInfo("FEndDate"));
            selectorItemInfos.Add(new SelectorItemInfo("FDISABLESTATUS"));

            // 2.from
            string filterClauseWihtKey = " FID=@discountlistId and FDISABLESTATUS='B'";

            // 3.build QueryBuilderParemeter
            QueryBuilderParemeter paramenter = new QueryBuilderParemeter()
            {
                FormId = "BD_PurDiscount",
                SelectItems = selectorItemInfos,
                FilterClauseWihtKey = filterClauseWihtKey
            };

            // 4.sqlparm
            List<SqlParam> sqlParams = new List<SqlParam>();
            // The parameter name must match @discountlistId in the filter string, or the query
            // fails to bind.
            sqlParams.Add(new SqlParam("@discountlistId", System.Data.DbType.Int64, discountlistId));

            // 5.execute
            IQueryService queryservice = ServiceHelper.GetService<IQueryService>();
            // Executes with the caller's Context, so the rows read depend on that context.
            DynamicObjectCollection qa = queryservice.GetDynamicObjectCollection(ctx, paramenter, sqlParams);
            // Only the first row is kept when several match.
            return qa.FirstOrDefault();
        }
        /// <summary>
        /// Batch loader for purchase price lists that keeps every loaded object instead of the
        /// first. It returns null for a null or empty id list, so callers must handle null as well
        /// as an empty array from Load.
        /// </summary>
        private DynamicObject[] GetPurPriceList(Context ctx, List<long> pricelistIds)
        {
            // Returning early also means the filter below is never built with an empty "FID in ()"
            // list.
            if (pricelistIds == null || pricelistIds.Count == 0)
            {
                return null;
            }

            // 1.select
            List<SelectorItemInfo> selectorItemInfos = new List<SelectorItemInfo>();
            // Compared with GetSimplePurPriceList this selection adds FCurrencyId, FAuxPropId,
            // FTaxPrice, FTaxRate, FNUMBER and FSEQ.
            selectorItemInfos.Add(new SelectorItemInfo("FMasterID"));
            selectorItemInfos.Add(new SelectorItemInfo("FPriceObject"));
            selectorItemInfos.Add(new SelectorItemInfo("FPriceType"));
            selectorItemInfos.Add(new SelectorItemInfo("FCurrencyId"));
            selectorItemInfos.Add(new SelectorItemInfo("FIsIncludedTax"));
            selectorItemInfos.Add(new SelectorItemInfo("FMaterialId"));
            selectorItemInfos.Add(new SelectorItemInfo("FMaterialTypeId"));
            selectorItemInfos.Add(new SelectorItemInfo("FAuxPropId"));
            selectorItemInfos.Add(new SelectorItemInfo("FUnitId"));
            selectorItemInfos.Add(new SelectorItemInfo("FToQty"));
            selectorItemInfos.Add(new SelectorItemInfo("FFromQty"));
            selectorItemInfos.Add(new SelectorItemInfo("FPrice"));
            selectorItemInfos.Add(new SelectorItemInfo("FTaxPrice"));
            selectorItemInfos.Add(new SelectorItemInfo("FTaxRate"));
            selectorItemInfos.Add(new SelectorItemInfo("FPriceCoefficient"));
            selectorItemInfos.Add(new SelectorItemInfo("FUpPrice"));
            selectorItemInfos.Add(new SelectorItemInfo("FDownPrice"));
            selectorItemInfos.Add(new SelectorItemInfo("FEntryEffectiveDate"));
            selectorItemInfos.Add(new SelectorItemInfo("FEntryExpiryDate"));
            selectorItemInfos.Add(new SelectorItemInfo("FDisableStatus"));
            selectorItemInfos.Add(new SelectorItemInfo("FNUMBER"));
            selectorItemInfos.Add(new SelectorItemInfo("FSEQ"));

            // 2.from
            OQLFilter filter = new OQLFilter();
            OQLFilterHeadEntityItem headItem1 = new OQLFilterHeadEntityItem();
            // The ids are joined as plain digits: a list of 101 and 205 gives " FID in (101,205)
            // and ...".
            string filterText = string.Join(",", pricelistIds);
            // Beyond the disable status, FROWAUDITSTATUS must also be 'A', a condition the
            // single-id helper does not apply.
            headItem1.FilterString = string.Format(" FID in ({0}) and FDISABLESTATUS='B' AND FROWAUDITSTATUS='A' ", filterText);
            filter.Add(headItem1);

            // 5.execute
            IViewService queryservice = ServiceHelper.GetService<IViewService>();
            // Load takes the form id, the selected fields and the OQL filter, and returns
            // DynamicObject instances rather than the flat query rows used by the helpers above.
            var res = queryservice.Load(ctx, "PUR_PriceCategory", selectorItemInfos, filter);

            // The whole array is returned unchanged, so its order is whatever Load produced.
            return res;

        }
        /// <summary>
        /// Loads one BD_PurDiscount object through IViewService and returns the first match or
        /// null. Unlike GetSimplePurDiscountList it also selects FAUXPROPID and FPriceDiscount and
        /// yields a loaded object rather than a flat query row.
        /// </summary>
        private DynamicObject GetPurDiscountList(Context ctx, long discountlistId)
        {
            // 1.select
            List<SelectorItemInfo> selectorItemInfos = new List<SelectorItemInfo>();
            selectorItemInfos.Add(new SelectorItemInfo("FMasterID"));
            selectorItemInfos.Add(new SelectorItemInfo("FDISCOUNTOBJECT"));
            selectorItemInfos.Add(new SelectorItemInfo("FPriceType"));
            selectorItemInfos.Add(new SelectorItemInfo("FMATERIALID"));
            selectorItemInfos.Add(new SelectorItemInfo("FMATERIALTYPEID"));
            selectorItemInfos.Add(new SelectorItemInfo("FDISCOUNTITEM"));
            selectorItemInfos.Add(new SelectorItemInfo("FDISCOUNTTYPE"));
            selectorItemInfos.Add(new SelectorItemInfo("FDISCOUNTACCORDING"));
            selectorItemInfos.Add(new SelectorItemInfo("FAUXPROPID"));
            selectorItemInfos.Add(new SelectorItemInfo("FUNITID"));
            selectorItemInfos.Add(new SelectorItemInfo("FFROMQTY"));
            selectorItemInfos.Add(new SelectorItemInfo("FTOQTY"));
            selectorItemInfos.Add(new SelectorItemInfo("FCOMPUTEMODE"));
            selectorItemInfos.Add(new SelectorItemInfo("FDISCOUNTRATE"));
            selectorItemInfos.Add(new SelectorItemInfo("FDISCOUNT"));
            selectorItemInfos.Add(new SelectorItemInfo("FPriceDiscount"));
            selectorItemInfos.Add(new SelectorItemInfo("FAPPORTIONMODE"));
            selectorItemInfos.Add(new SelectorItemInfo("FDISCOUNTDIRECTION"));
            selectorItemInfos.Add(new SelectorItemInfo("FBegDate"));
            selectorItemInfos.Add(new SelectorItemInfo("FEndDate"));
            selectorItemInfos.Add(new SelectorItemInfo("FDISABLESTATUS"));

            // 2.from
            OQLFilter filter = new OQLFilter();
            OQLFilterHeadEntityItem headItem1 = new OQLFilterHeadEntityItem();
            // A long formats to digits only, so id 3001 gives " FID = 3001 and FDISABLESTATUS='B'
            // ".
            headItem1.FilterString = string.Format(" FID = {0} and FDISABLESTATUS='B' ", discountlistId);
            filter.Add(headItem1);

            // 5.execute
            IViewService queryservice = ServiceHelper.GetService<IViewService>();
            // FirstOrDefault gives null when no list with that id passes the status filter.
            return queryservice.Load(ctx, "BD_PurDiscount", selectorItemInfos, filter).FirstOrDefault();
        }

        /// <summary>
        /// Loads one BD_SAL_DiscountList object, including material, group, type, lot, BOM,
        /// quantity range, rate and effective-date fields, and returns the first match or null.
        /// </summary>
        private DynamicObject GetSalDiscountList(Context ctx, long discountlistId)
        {
            // 1.select
            List<SelectorItemInfo> selectorItemInfos = new List<SelectorItemInfo>();
            // FDiscountFor is selected here and also constrained in the filter below, so on a
            // returned object it holds the value the filter required.
            selectorItemInfos.Add(new SelectorItemInfo("FDiscountFor"));
            selectorItemInfos.Add(new SelectorItemInfo("FDiscountObject"));
            selectorItemInfos.Add(new SelectorItemInfo("FPriceListId"));
            selectorItemInfos.Add(new SelectorItemInfo("FMaterialId"));
            selectorItemInfos.Add(new SelectorItemInfo("FMaterialGroupId"));
            selectorItemInfos.Add(new SelectorItemInfo("FMaterialTypeId"));
            selectorItemInfos.Add(new SelectorItemInfo("FAuxPropId"));
            selectorItemInfos.Add(new SelectorItemInfo("FDiscountType"));
            selectorItemInfos.Add(new SelectorItemInfo("FDiscountAccording"));
            selectorItemInfos.Add(new SelectorItemInfo("FAutoApplicationDiscount"));
            selectorItemInfos.Add(new SelectorItemInfo("FPriceUnitId"));
            selectorItemInfos.Add(new SelectorItemInfo("FUnitId"));
            selectorItemInfos.Add(new SelectorItemInfo("FFromQty"));
            selectorItemInfos.Add(new SelectorItemInfo("FToQty"));
            selectorItemInfos.Add(new SelectorItemInfo("FComputeMode"));
            selectorItemInfos.Add(new SelectorItemInfo("FDiscountRate"));
            selectorItemInfos.Add(new SelectorItemInfo("FDiscount"));
            selectorItemInfos.Add(new SelectorItemInfo("FPriceDiscount"));
            selectorItemInfos.Add(new SelectorItemInfo("FDiscDescription"));
            selectorItemInfos.Add(new SelectorItemInfo("FEffectiveDateEntry"));
            selectorItemInfos.Add(new SelectorItemInfo("FExpiryDateEntry"));
            selectorItemInfos.Add(new SelectorItemInfo("FEntryForbidStatus"));
            selectorItemInfos.Add(new SelectorItemInfo("FBomId"));
            selectorItemInfos.Add(new SelectorItemInfo("FLot"));

            // 2.from
            OQLFilter filter = new OQLFilter();
            OQLFilterHeadEntityItem headItem1 = new OQLFilterHeadEntityItem();
            // Three conditions must all hold: the id, header FForbidStatus 'A' and FDISCOUNTFOR
            // '2'; an existing list with any other FDiscountFor value yields null.
            // FEntryForbidStatus is selected but not filtered here.
            headItem1.FilterString = string.Format(" FID = {0} and FForbidStatus='A' and FDISCOUNTFOR='2' ", discountlistId);
            filter.Add(headItem1);

            // 5.execute
            IViewService queryservice = ServiceHelper.GetService<IViewService>();
            // Only the first loaded object is returned even when the form yields more than one.
            return queryservice.Load(ctx, "BD_SAL_DiscountList", selectorItemInfos, filter).FirstOrDefault();
        }

        /// <summary>
        /// Loads BD_SAL_PriceList objects for a list of ids but returns only the first one, or
        /// null. Unlike GetPurPriceList it does not check pricelistIds itself, so the caller must
        /// pass a non-null, non-empty list.
        /// </summary>
        private DynamicObject GetSalPriceList(Context ctx, List<long> pricelistIds)
        {
            // 1.select
            List<SelectorItemInfo> selectorItemInfos = new List<SelectorItemInfo>();
            selectorItemInfos.Add(new SelectorItemInfo("FIsIncludedTax"));
            selectorItemInfos.Add(new SelectorItemInfo("FPriceObject"));
            selectorItemInfos.Add(new SelectorItemInfo("FUnitId"));
            selectorItemInfos.Add(new SelectorItemInfo("FPriceBase"));
            selectorItemInfos.Add(new SelectorItemInfo("FMaterialId"));
            selectorItemInfos.Add(new SelectorItemInfo("FMaterialTypeId"));
            selectorItemInfos.Add(new SelectorItemInfo("FAuxPropId"));
            selectorItemInfos.Add(new SelectorItemInfo("FToQty"));
            selectorItemInfos.Add(new SelectorItemInfo("FPrice"));
            selectorItemInfos.Add(new SelectorItemInfo("FDownPrice"));
            selectorItemInfos.Add(new SelectorItemInfo("FEntryEffectiveDate"));
            selectorItemInfos.Add(new SelectorItemInfo("FEntryExpiryDate"));
            selectorItemInfos.Add(new SelectorItemInfo("FEntryForbidStatus"));
            selectorItemInfos.Add(new SelectorItemInfo("FRowAuditStatus"));
            selectorItemInfos.Add(new SelectorItemInfo("FBomId"));
            selectorItemInfos.Add(new SelectorItemInfo("FLot"));
            // The FDef* fields are selected by name alongside the standard price fields and are
            // returned on the loaded object without further handling here.
            selectorItemInfos.Add(new SelectorItemInfo("FDefBaseDataO"));
            selectorItemInfos.Add(new SelectorItemInfo("FDefBaseDataT"));
            selectorItemInfos.Add(new SelectorItemInfo("FDefAssistantO"));
            selectorItemInfos.Add(new SelectorItemInfo("FDefAssistantT"));
            selectorItemInfos.Add(new SelectorItemInfo("FDefTextO"));
            selectorItemInfos.Add(new SelectorItemInfo("FDefTextT"));
            selectorItemInfos.Add(new SelectorItemInfo("FDefaultPriceO"));
            selectorItemInfos.Add(new SelectorItemInfo("FDefaultPriceT"));
            // FMaterialGroupId is selected as well as FMaterialId and FMaterialTypeId, so all
            // three material keys are present on the returned object.
            selectorItemInfos.Add(new SelectorItemInfo("FMaterialGroupId"));

            // 2.from
            OQLFilter filter = new OQLFilter();
            OQLFilterHeadEntityItem headItem1 = new OQLFilterHeadEntityItem();
            // Ids of 11 and 12 become "11,12" inside the FID in (...) clause.
            string filterText = string.Join(",", pricelistIds);
            // A list passes if its header FAUDITSTATUS is 'A', or if the header is 'P' and the
            // row's FROWAUDITSTATUS is 'A'; in both cases FForbidStatus must be 'A'.
            headItem1.FilterString = string.Format(" FID in ({0}) and FForbidStatus='A' AND (FAUDITSTATUS='A' OR (FAUDITSTATUS='P' AND FROWAUDITSTATUS='A'))", filterText);
            filter.Add(headItem1);

            // 5.execute
            IViewService queryservice = ServiceHelper.GetService<IViewService>();
            // When several of the given ids pass the filter, only the first object Load returns is
            // kept, so which list wins depends on that order.
            return queryservice.Load(ctx, "BD_SAL_PriceList", selectorItemInfos, filter).FirstOrDefault();
        }
    }
}
