using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.SCM.App.Stock.Report
{
    /// <summary>
    /// Display text of auxiliary properties and stock locations for the stock movement reports
    /// (StockRptCommon.FlexService); the flex metadata, the dimension list and the flex values read
    /// stay in the argument of each kind, so they are read once per report run (RptCommon does the work).
    /// </summary>
    public class StockFlexService
    {
        /// <summary>
        /// Lookup state of one flex kind: its form metadata and view service, its dimensions
        /// (key: FFLEXNUMBER) and the flex values already loaded (key: flex id).
        /// </summary>
        public class FlexArg
        {
            public FlexArg(Dictionary<long, DynamicObject> datas)
            {
                this.Datas = datas ?? new Dictionary<long, DynamicObject>();
            }

            public FormMetadata Metadata;
            public IViewService ViewService;
            public Dictionary<string, KeyValuePair<string, string>> Values;
            public Dictionary<long, DynamicObject> Datas;
        }

        public string GetAuxPropExtValues(Context ctx, FlexArg arg, long auxPropId)
        {
            LoadMetadata(ctx, arg, "BD_FLEXSITEMDETAILV");
            return RptCommon.GetAuxPropExtValues(ctx, arg.Metadata, arg.ViewService, ref arg.Values, ref arg.Datas, auxPropId);
        }

        public string GetStockLocExtValues(Context ctx, FlexArg arg, long stockLocId)
        {
            LoadMetadata(ctx, arg, "BD_FLEXVALUESDETAIL");
            return RptCommon.GetStockLocExtValues(ctx, arg.Metadata, arg.ViewService, ref arg.Values, ref arg.Datas, stockLocId);
        }

        private static void LoadMetadata(Context ctx, FlexArg arg, string formId)
        {
            if (arg.Metadata == null)
            {
                arg.Metadata = (FormMetadata)ServiceFactory.GetService<IMetaDataService>(ctx).Load(ctx, formId, true);
                arg.ViewService = ServiceFactory.GetService<IViewService>(ctx);
            }
        }
    }
}
