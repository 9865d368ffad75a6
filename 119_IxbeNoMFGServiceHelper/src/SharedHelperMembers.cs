// Members for classes that stand in 119 already (the classes are partial).
// Static client helpers of 119 over 056's contracts (open the service, call, close),
// one wrapper per contract method of the name 080 calls (all its overloads).
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG.ENG.Calendar;
using IxbeNo.Core.MFG.ENG.ParamOption;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.PLN.DynamicReport;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.MFG.PLN.Priority;
using IxbeNo.Core.MFG.PLN.Reserved.ReserveArgs;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PRD.BackFlush;
using IxbeNo.Core.MFG.PRD.ParamOption;
using IxbeNo.Core.MFG.SFC.ParamOption;
using IxbeNo.Core.MFG.SFC.SFCStruct;
using IxbeNo.Core.MFG.SFC;
using IxbeNo.Core.MFG.SUB;
using IxbeNo.Core.MFG;
using IxbeNo.MFG.Contracts.Common;
using IxbeNo.MFG.Contracts.ENG;
using IxbeNo.MFG.Contracts.PLN.Reserve;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.Contracts.PRD;
using IxbeNo.MFG.Contracts.QM;
using IxbeNo.MFG.Contracts.SFC;
using IxbeNo.MFG.Contracts;
using Kingdee.BOS.Core.Base.Object;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.PreInsertData.DataType;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Core;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Rpc;
using Kingdee.BOS;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceModel;
using System;
using enumBillStatus = Kingdee.BOS.Core.Enums.BOSEnums.Enu_BillStatus;
using enumMoStatus = IxbeNo.Core.MFG.EnumConst.Enums.Enu_MOREQ_Status;
using static IxbeNo.Core.MFG.EnumConst.Enums;

namespace IxbeNo.MFG.ServiceHelper
{
    /// <summary>Client helper over ICommonService (080's calls).</summary>
    public static partial class MFGServiceHelper
    {
        /// <summary>
        /// All rate keys go to the service in a single call, so many conversions cost one service
        /// call instead of one per key.
        /// </summary>
        public static Dictionary<string, UnitConvert> GetUnitConvertRates(Context ctx, List<string> lstRateKeys)
        {
            // The service is held only in this local, so concurrent callers each ask the factory
            // for their own.
            ICommonService service = MFGServiceFactory.GetService<ICommonService>(ctx);
            try
            {
                // The dictionary is returned as the service built it; this helper does not check
                // for missing keys.
                return service.GetUnitConvertRates(ctx, lstRateKeys);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }
}

namespace IxbeNo.MFG.ServiceHelper.ENG
{
    /// <summary>Client helper over IBOGaldeRo (080's calls).</summary>
    public static partial class BOGaldeRoHelper
    {
        /// <summary>
        /// Seven overloads follow, and C# picks one by argument types. For example, with (ctx, 1L,
        /// 2L, 5) the overload with int returnTag below wins over the one taking a long auxpropId,
        /// because int to int is an identity match while int to long needs a conversion.
        /// </summary>
        public static long GetDefaultBomKey(Context ctx, DynamicObject materialObj, long lOrgId, int returnTag = 0)
        {
            IBOGaldeRo service = MFGServiceFactory.GetService<IBOGaldeRo>(ctx);
            try
            {
                // returnTag is always passed explicitly. So when a caller leaves it out, the
                // service sees this helper's default of 0, whatever default the contract declares.
                return service.GetDefaultBomKey(ctx, materialObj, lOrgId, returnTag);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// A long auxpropId comes before returnTag here. A caller who means auxpropId must pass a
        /// long-typed value, such as 5L, for this overload to be chosen over the one above.
        /// </summary>
        public static long GetDefaultBomKey(Context ctx, DynamicObject materialObj, long lOrgId, long auxpropId, int returnTag = 0)
        {
            IBOGaldeRo service = MFGServiceFactory.GetService<IBOGaldeRo>(ctx);
            try
            {
                return service.GetDefaultBomKey(ctx, materialObj, lOrgId, auxpropId, returnTag);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This overload takes the material's master id instead of its DynamicObject; the first
        /// argument's type alone selects it over the overloads above.
        /// </summary>
        public static long GetDefaultBomKey(Context ctx, long masterId, long lOrgId, int returnTag = 0)
        {
            IBOGaldeRo service = MFGServiceFactory.GetService<IBOGaldeRo>(ctx);
            try
            {
                return service.GetDefaultBomKey(ctx, masterId, lOrgId, returnTag);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        public static long GetDefaultBomKey(Context ctx, long masterId, long lOrgId, long auxpropId, int returnTag = 0)
        {
            IBOGaldeRo service = MFGServiceFactory.GetService<IBOGaldeRo>(ctx);
            try
            {
                return service.GetDefaultBomKey(ctx, masterId, lOrgId, auxpropId, returnTag);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This overload takes an Enu_BOMUse in place of returnTag and has no default, so the
        /// caller must supply the enum value.
        /// </summary>
        public static long GetDefaultBomKey(Context ctx, long masterId, long lOrgId, Enu_BOMUse firstBomUse)
        {
            IBOGaldeRo service = MFGServiceFactory.GetService<IBOGaldeRo>(ctx);
            try
            {
                return service.GetDefaultBomKey(ctx, masterId, lOrgId, firstBomUse);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This overload combines a long auxiliary property id with the enum. A literal 0 in the
        /// last position binds to the long-auxpropId overload with returnTag instead, because int
        /// to int beats the zero-to-enum conversion.
        /// </summary>
        public static long GetDefaultBomKey(Context ctx, long masterId, long lOrgId, long auxpropId, Enu_BOMUse firstBomUse)
        {
            IBOGaldeRo service = MFGServiceFactory.GetService<IBOGaldeRo>(ctx);
            try
            {
                return service.GetDefaultBomKey(ctx, masterId, lOrgId, auxpropId, firstBomUse);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The auxiliary property is passed as a DynamicObject rather than an id, and whatever is
        /// given, including null, goes to the service unchanged.
        /// </summary>
        public static long GetDefaultBomKey(Context ctx, long masterId, long lOrgId, DynamicObject auxpropObject, Enu_BOMUse firstBomUse)
        {
            IBOGaldeRo service = MFGServiceFactory.GetService<IBOGaldeRo>(ctx);
            try
            {
                return service.GetDefaultBomKey(ctx, masterId, lOrgId, auxpropObject, firstBomUse);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }
}

namespace IxbeNo.MFG.ServiceHelper.PLN
{
    /// <summary>Client helper over IReserveViewService (080's calls).</summary>
    public static partial class ReserveViewServiceHelper
    {
        /// <summary>
        /// mrpCalBill is forwarded unchanged, and the two-level dictionary keyed by strings is
        /// returned exactly as the service built it.
        /// </summary>
        public static Dictionary<string, Dictionary<string, string>> GetSupplyDemBillInfo(Context ctx, DynamicObject mrpCalBill)
        {
            IReserveViewService service = MFGServiceFactory.GetService<IReserveViewService>(ctx);
            try
            {
                return service.GetSupplyDemBillInfo(ctx, mrpCalBill);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The whole list of demand orgs goes in one call. The result maps long keys to lists of
        /// long ids as the service built them, with no merging here.
        /// </summary>
        public static Dictionary<long, List<long>> GetSupplyOrgByBizRelation(Context ctx, List<long> lstDemandOrg)
        {
            IReserveViewService service = MFGServiceFactory.GetService<IReserveViewService>(ctx);
            try
            {
                return service.GetSupplyOrgByBizRelation(ctx, lstDemandOrg);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }
}

namespace IxbeNo.MFG.ServiceHelper.PRD
{
    /// <summary>Client helper over IPPBOGaldeRo (080's calls).</summary>
    public static partial class PPBOGaldeRoHelper
    {
        /// <summary>
        /// The method returns nothing, so the helper reads no result back from the refresh.
        /// </summary>
        public static void RefreshInvetoryDatas(Context ctx, List<DynamicObject> ppBomDatas)
        {
            IPPBOGaldeRo service = MFGServiceFactory.GetService<IPPBOGaldeRo>(ctx);
            try
            {
                // Even with no return value, the finally block still closes the service, so a
                // failing refresh releases it before the exception reaches the caller.
                service.RefreshInvetoryDatas(ctx, ppBomDatas);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }
}

