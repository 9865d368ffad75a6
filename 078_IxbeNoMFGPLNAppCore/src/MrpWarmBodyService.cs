/*
 * Preloads metadata and a model data map for MRP work under a given context. AccelerateMetadata
 * loads a fixed list of form metadata keys one after another through
 * AppMetadataContext.LoadWithNoVerCheck. The list covers MRP and planning forms, production,
 * subcontracting, engineering, base data, sales, purchasing and stock. AccelerateModelData
 * separately refreshes the bill field link data map through MFGBillFieldLinkUtil. Neither method
 * calls the other, so a caller that wants both must invoke each.
 */
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG;
using IxbeNo.MFG.Contracts;
using IxbeNo.MFG.Contracts.PLN;
using Kingdee.BOS.Util;
using IxbeNo.MFG.App;

namespace IxbeNo.MFG.PLN.App.Core
{
    /// <summary>
    /// MRP-热身服务
    /// </summary>
    public class MrpWarmBodyService: IMrpWarmBodyService
    {
        /// <summary>
        /// 租户级生命周期加速数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        public void AccelerateMetadata(Context ctx)
        {
            // Calls run in sequence with no error handling, so an exception while loading one key
            // leaves every later key in the list unloaded.
            AppMetadataContext.LoadWithNoVerCheck(ctx, "PLN_MRPCALCBILL");

            // Planned orders, requirement orders and reserve links are each loaded under both a
            // PLN_ and an MRP_ key, kept side by side in pairs.
            AppMetadataContext.LoadWithNoVerCheck(ctx, "PLN_PLANORDER");
            AppMetadataContext.LoadWithNoVerCheck(ctx, "MRP_PLANORDER");

            AppMetadataContext.LoadWithNoVerCheck(ctx, "PLN_REQUIREMENTORDER");
            AppMetadataContext.LoadWithNoVerCheck(ctx, "MRP_REQUIREMENTORDER");

            AppMetadataContext.LoadWithNoVerCheck(ctx, "PLN_FORECAST");

            AppMetadataContext.LoadWithNoVerCheck(ctx, "PLN_RESERVELINK");
            AppMetadataContext.LoadWithNoVerCheck(ctx, "MRP_RESERVELINK");

            AppMetadataContext.LoadWithNoVerCheck(ctx, "PLN_PLANSCHEME");

            AppMetadataContext.LoadWithNoVerCheck(ctx, "MRP_BUSINESSMODEL");
            AppMetadataContext.LoadWithNoVerCheck(ctx, "MRP_DATAPOLICY");
            AppMetadataContext.LoadWithNoVerCheck(ctx, "MRP_LOGICUNIT");

            // The PRD_ and SUB_ groups mirror each other: besides their own order form, both load
            // a PPBOM form, a feed material form and a return material form.
            AppMetadataContext.LoadWithNoVerCheck(ctx, "PRD_MO");
            AppMetadataContext.LoadWithNoVerCheck(ctx, "PRD_PPBOM");
            AppMetadataContext.LoadWithNoVerCheck(ctx, "PRD_FeedMtrl");
            AppMetadataContext.LoadWithNoVerCheck(ctx, "PRD_ReturnMtrl");

            AppMetadataContext.LoadWithNoVerCheck(ctx, "SUB_SUBREQORDER");
            AppMetadataContext.LoadWithNoVerCheck(ctx, "SUB_PPBOM");
            AppMetadataContext.LoadWithNoVerCheck(ctx, "SUB_FEEDMTRL");
            AppMetadataContext.LoadWithNoVerCheck(ctx, "SUB_RETURNMTRL");

            AppMetadataContext.LoadWithNoVerCheck(ctx, "ENG_BOM");
            AppMetadataContext.LoadWithNoVerCheck(ctx, "ENG_BomExpandBill");
            AppMetadataContext.LoadWithNoVerCheck(ctx, "ENG_WorkCalCustom");
            AppMetadataContext.LoadWithNoVerCheck(ctx, "ENG_WorkCal");

            // Base data, sales and purchase keys follow. MFG_BILLFIELDLINK metadata is loaded
            // here, apart from the data map that AccelerateModelData refreshes.
            AppMetadataContext.LoadWithNoVerCheck(ctx, "BD_MATERIAL");
            AppMetadataContext.LoadWithNoVerCheck(ctx, "ORG_Organizations");
            AppMetadataContext.LoadWithNoVerCheck(ctx, "ORG_BizRelation");
            AppMetadataContext.LoadWithNoVerCheck(ctx, "BD_Customer");
            AppMetadataContext.LoadWithNoVerCheck(ctx, "BD_Department");
            AppMetadataContext.LoadWithNoVerCheck(ctx, "MFG_BILLFIELDLINK");
            AppMetadataContext.LoadWithNoVerCheck(ctx, "BD_SAFESTOCKBILL");
            AppMetadataContext.LoadWithNoVerCheck(ctx, "BD_STOCK");
            AppMetadataContext.LoadWithNoVerCheck(ctx, "BD_StockStatus");
            AppMetadataContext.LoadWithNoVerCheck(ctx, "BD_Supplier");
            AppMetadataContext.LoadWithNoVerCheck(ctx, "SAL_SaleOrder");
            AppMetadataContext.LoadWithNoVerCheck(ctx, "PUR_PurchaseOrder");
            AppMetadataContext.LoadWithNoVerCheck(ctx, "PUR_Requisition");

            // Stock keys close the list. Keys mix casing, such as STK_TRANSFERIN beside
            // STK_TransferDirect, and are passed exactly as written.
            AppMetadataContext.LoadWithNoVerCheck(ctx, "STK_Inventory");
            AppMetadataContext.LoadWithNoVerCheck(ctx, "STK_TransferDirect");
            AppMetadataContext.LoadWithNoVerCheck(ctx, "STK_TRANSFERIN");
            AppMetadataContext.LoadWithNoVerCheck(ctx, "STK_TRANSFEROUT");
            AppMetadataContext.LoadWithNoVerCheck(ctx, "STK_MISCELLANEOUS");
            AppMetadataContext.LoadWithNoVerCheck(ctx, "STK_MisDelivery");
        }

        /// <summary>
        /// 租户级生命周期加速数据-模型数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        public void AccelerateModelData(Context ctx)
        {
            // Only the bill field link map is refreshed. Nothing here requires AccelerateMetadata
            // to have run first.
            MFGBillFieldLinkUtil.RefreshDataMapObject(ctx);
        }
    }
}
