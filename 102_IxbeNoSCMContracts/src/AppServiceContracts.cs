// Assembly IxbeNo.SCM.Contracts (part 102): the service contracts 058's classes implement;
// members: those 058 calls through the contract, with the signatures of 058's implementing class.
using IxbeNo.Core.BD;
using IxbeNo.Core.BD.ServiceArgs;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.SCM;
using IxbeNo.Core.SCM.Args;
using IxbeNo.Core.SCM.Args.Sorter;
using IxbeNo.Core.SCM.STK;
using IxbeNo.SCM.Contracts;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Authentication;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.Const;
using Kingdee.BOS.Core.DependencyRules.RowModel;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.BusinessService;
using Kingdee.BOS.Core.Metadata.Expression.FuncDefine;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.Metadata.Util;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.JSON;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Transactions;

namespace IxbeNo.SCM.Contracts
{
    /// <summary>
    /// Declares no members. ServiceFactory still registers it with an implementing class, so
    /// GetService can return an instance, but a caller typed to this interface can reach none of
    /// that instance's members through it.
    /// </summary>
    public interface IAliService
    {
    }

    public interface IAssessmentServices
    {
    }

    public interface ICloudHomeService
    {
    }

    public interface ICloudSaleService
    {
    }

    public interface ICycleCountTablePageService
    {
    }

    public interface IEarlyWarningService
    {
    }

    public interface IGYService
    {
    }

    public interface IInvAgeService
    {
    }

    public interface IKuaidiBillService
    {
    }

    public interface ILotRuleCodeSetService
    {
    }

    /// <summary>
    /// Lot records for bill rows: every method takes the context, the bill's BusinessInfo, the lot
    /// field and the extended rows to act on.
    /// </summary>
    public interface ILotService
    {
        /// <summary>
        /// Returns a CodeAppResult rather than the lot records themselves, unlike the two overloads
        /// below.
        /// </summary>
        CodeAppResult GenerateLotMasterByCodeRule(Context ctx, BusinessInfo billInfo, LotField lotField, ExtendedDataEntity[] entitys);
        /// <summary>
        /// Returns the lot records as DynamicObject values. The overload below adds stockSrcOrgId,
        /// which is the only input that differs.
        /// </summary>
        IEnumerable<DynamicObject> GeneratrLotMasterByNumber(Context ctx, BusinessInfo billInfo, LotField lotField, ExtendedDataEntity[] entitys);
        IEnumerable<DynamicObject> GeneratrLotMasterByNumber(Context ctx, BusinessInfo billInfo, LotField lotField, ExtendedDataEntity[] entitys, long stockSrcOrgId);
    }

    public interface IMaterialABCGroupService
    {
    }

    public interface IMobileService
    {
    }

    public interface IOrderDeliveryArrService
    {
    }

    /// <summary>
    /// Price lookups: each call takes its whole request as one argument object and returns a list
    /// of results, so one call can serve many rows.
    /// </summary>
    public interface IPriceService
    {
        List<PurPriceResult> GetPurchaseLocCurrPriceList(Context ctx, PurPriceArgsPackage priceArgsPackage);
        List<PriceResult> GetSalPriceArray(Context ctx, PriceArgs priceArg);
        List<PurPriceResult> GetNewPurchasePriceFromPriceList(Context ctx, PurPriceArgsPackage priceArgsPackage);
        /// <summary>
        /// This is the only method here that takes a PurReferPriceArg and returns
        /// PurReferPriceResult values.
        /// </summary>
        List<PurReferPriceResult> GetPurLocCurrReferPrice(Context ctx, PurReferPriceArg priceArg);
    }

    public interface IPurMobileService
    {
    }

    public interface IPurchaseNewService
    {
    }


    public interface IQuickReceiveService
    {
    }

    public interface ISCMConsoleService
    {
    }

    public interface ISCPMobileService
    {
    }

    public interface ISaleControlService
    {
    }

    public interface ISaleGetDiscountService
    {
    }

    public interface ISaleGetPriceAuto
    {
        /// <summary>
        /// Takes a list of GetPriceArgs and returns a list of the same type, so results come back
        /// in the request's own shape.
        /// </summary>
        List<GetPriceArgs> GetSalePriceRustltByAuto(Context ctx, List<GetPriceArgs> priceArgs);
    }

    public interface ISaleServiceForCommon
    {
    }

    /// <summary>
    /// Serial number records: creating them, converting them, and keeping rows under a transaction
    /// id string.
    /// </summary>
    public interface ISerialService
    {
        /// <summary>
        /// isRestore picks the direction of the conversion. The overload below takes serial ids as
        /// longs instead of serial number strings.
        /// </summary>
        SerialConvertResult ConvertSerialMainFile(Context ctx, bool isRestore, List<string> snNumbers);
        SerialConvertResult ConvertSerialMainFile(Context ctx, bool isRestore, List<long> snIds);
        /// <summary>
        /// Keyed by a tranId string, as is InsertTranIdDatas below.
        /// </summary>
        void DeleteNoUseQueryDatas(Context ctx, string tranId);
        /// <summary>
        /// Returns the generated serial numbers as strings. GetSerialMasterByOriValInfoMaxNum takes
        /// the same argument type but returns a single long.
        /// </summary>
        List<string> GenSerialMasterByOriValInfo(Context ctx, GenSerialByOriValInfo oriValInfo);
        long GetSerialMasterByOriValInfoMaxNum(Context ctx, GenSerialByOriValInfo oriValInfo);
        void InsertTranIdDatas(Context ctx, string tranId, List<string> snNumbers);
        /// <summary>
        /// The SaveAutoSerialMain and SaveSerialMain overloads all return a string-keyed dictionary
        /// and leave isPreGenerate false unless it is passed. The DynamicObject overload of
        /// SaveSerialMain also lets lstSerialNo default to null.
        /// </summary>
        Dictionary<string, object> SaveAutoSerialMain(Context ctx, DynamicObject dataObject, long codeRule, int number, bool isPreGenerate = false);
        Dictionary<string, object> SaveSerialMain(Context ctx, long matMasterId, List<long> orgids, List<string> lstSerialNos, bool isPreGenerate = false);
        Dictionary<string, object> SaveSerialMain(Context ctx, List<PreGenSeriaslInfo> preGenSerialInfos, bool isPreGenerate = false);
        Dictionary<string, object> SaveSerialMain(Context ctx, DynamicObject dataObject, List<string> lstSerialNo = null, bool isPreGenerate = false);
        DynamicObjectCollection getOutSTKToReturnSTKSnInfo(Context ctx, List<long> entryIds, string srcBillType);
    }

    public interface ISimulateQuoteService
    {
    }

    public interface IStartStockService
    {
        /// <summary>
        /// GetBatchStockDate takes a list of org ids. GetUpdateStockDate takes either one org id or
        /// a map from org id to date, and returns a plain object in both cases.
        /// </summary>
        Dictionary<string, object> GetBatchStockDate(Context ctx, List<long> OrgIdList);
        object GetUpdateStockDate(Context ctx, long OrgId);
        object GetUpdateStockDate(Context ctx, Dictionary<long, DateTime> dctOrg);
    }

    public interface IStockAlertService
    {
    }

    public interface IStockBillDataService
    {
    }

    public interface IStockCheckService
    {
    }

    public interface IStockCloseService
    {
        /// <summary>
        /// Every switch of InvAccountOnOff defaults to false, so a bare call runs with
        /// isOpenAccount false and every check off. GetDateInvBalByOwner below instead defaults its
        /// three checks to true.
        /// </summary>
        List<StockOrgOperateResult> InvAccountOnOff(Context ctx, List<long> stockOrgIds, DateTime closeDate, bool isOpenAccount = false , bool minusCheck = false , bool stkCountBillAuditCheck = false, bool stkBillDraftCheck = false , bool recordMidData = false);
        List<StockOrgOperateResult> GetDateInvBalByOwner(Context ctx, List<OwnerRelateStockOrg> owners, DateTime endDate, string tempTableName, bool checkMinus = true, bool checkStkCountBillAudit = true, bool checkStkBillDraft = true);
        /// <summary>
        /// Takes owner org ids and a trans string, and returns lists of long values keyed by a
        /// long.
        /// </summary>
        Dictionary<long, List<long>> GetAccountMinusForOrgs(Context ctx, List<long> ownerOrgIds, string trans);
    }

    public interface IStockCountService
    {
    }

    public interface IStockCycleCountService
    {
    }

    public interface IStockInitService
    {
        /// <summary>
        /// isOpen defaults to false. The result holds one StockOrgOperateResult list for the given
        /// stock orgs.
        /// </summary>
        List<StockOrgOperateResult> InvInitOpenClose(Context ctx, List<long> stockOrgIds, bool isOpen = false);
    }

    public interface IStockInvService
    {
        /// <summary>
        /// Two overloads: one takes several filter strings; the other takes one filter with its
        /// SqlParam values and a useQueryUpDatas flag.
        /// </summary>
        void UpdateInvQueryQtyInfo(Context ctx, IEnumerable<string> filters);
        void UpdateInvQueryQtyInfo(Context ctx, string filter, IEnumerable<SqlParam> filteParas, bool useQueryUpDatas);
        Dictionary<string, long> GetCustAndSupplierValue(Context ctx, DynamicObject ownobj, DynamicObject ownInObj);
    }

    public interface IStockLockService
    {
    }

    public interface IStockWarnService
    {
        /// <summary>
        /// Takes a list of org ids but returns a single DateTime.
        /// </summary>
        DateTime GetStockOrgAcctLastCloseDate(Context ctx, List<long> orgIds);
    }

    public interface ISupplierService
    {
        /// <summary>
        /// Maps a user id to a supplier master id; both are longs.
        /// </summary>
        long GetSupplierMasterIdByUserId(Context ctx, long userId);
    }

    public interface ISyncTransferOutService
    {
    }

    public interface ITrackUpDownService
    {
    }

    public interface ITaskService
    {
    }

}
