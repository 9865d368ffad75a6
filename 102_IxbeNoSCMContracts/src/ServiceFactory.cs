// Assembly IxbeNo.SCM.Contracts (part 102): the SCM contracts' service table, like 063's
// Kingdee.BOS.Contracts.ServiceFactory: each contract maps to the SCM application class that implements it
// (058's classes in IxbeNo.SCM.App.Core), made through the platform's ServicesContainer.
using System;
using Kingdee.BOS;

namespace IxbeNo.SCM.Contracts
{
    /// <summary>
    /// Builds and hands out SCM service objects. The static constructor fills _mapServer with one
    /// entry per contract, keyed by the contract's assembly-qualified type name, with the
    /// implementing class as a "Namespace.Class,Assembly" string. GetService looks that key up
    /// together with the caller's server URL. A contract left out of the list below has no entry to
    /// resolve.
    /// </summary>
    public static class ServiceFactory
    {
        /// <summary>
        /// This field is public and mutable, so any code can read or replace the table. In this
        /// class it is assigned only in the static constructor.
        /// </summary>
        public static ServicesContainer _mapServer;

        /// <summary>
        /// Runs once per application domain, before the first use of any ServiceFactory member, so
        /// every registration below exists by the time GetService is first called.
        /// </summary>
        static ServiceFactory()
        {
            _mapServer = new ServicesContainer();
            // Each string names the class and, after the comma, the assembly to load it from. If a
            // class is renamed or moved, this text must be changed to match, because nothing
            // checks it at compile time.
            Register<IxbeNo.SCM.Contracts.IAliService>("IxbeNo.SCM.App.Core.AliService,IxbeNo.SCM.App.Core");
            Register<IxbeNo.SCM.Contracts.IAssessmentServices>("IxbeNo.SCM.App.Core.AssessmentServices,IxbeNo.SCM.App.Core");
            Register<IxbeNo.SCM.Contracts.ICloudHomeService>("IxbeNo.SCM.App.Core.CloudHomeService,IxbeNo.SCM.App.Core");
            Register<IxbeNo.SCM.Contracts.ICloudSaleService>("IxbeNo.SCM.App.Core.CloudSaleService,IxbeNo.SCM.App.Core");
            Register<IxbeNo.SCM.Contracts.ICommonService>("IxbeNo.SCM.App.Core.CommonService,IxbeNo.SCM.App.Core");
            // These two credit contracts resolve to classes in a separate assembly,
            // IxbeNo.SCM.App.Credit.Core, so that assembly must be loadable when they are
            // requested.
            Register<IxbeNo.SCM.Contracts.ICreditEvaluationService>("IxbeNo.SCM.App.Credit.Core.CreditEvaluationService,IxbeNo.SCM.App.Credit.Core");
            Register<IxbeNo.SCM.Contracts.ICreditService>("IxbeNo.SCM.App.Credit.Core.CreditService,IxbeNo.SCM.App.Credit.Core");
            Register<IxbeNo.SCM.Contracts.ICycleCountTablePageService>("IxbeNo.SCM.App.Core.CycleCountTablePageService,IxbeNo.SCM.App.Core");
            Register<IxbeNo.SCM.Contracts.IEarlyWarningService>("IxbeNo.SCM.App.Core.EarlyWarningService,IxbeNo.SCM.App.Core");
            Register<IxbeNo.SCM.Contracts.IGYService>("IxbeNo.SCM.App.Core.GYService,IxbeNo.SCM.App.Core");
            Register<IxbeNo.SCM.Contracts.SalePrice.IGetSalePriceService>("IxbeNo.SCM.App.Core.SalePrice.GetSalePriceService,IxbeNo.SCM.App.Core");
            Register<IxbeNo.SCM.Contracts.IInvAgeService>("IxbeNo.SCM.App.Core.InvAgeService,IxbeNo.SCM.App.Core");
            Register<IxbeNo.SCM.Contracts.IKuaidiBillService>("IxbeNo.SCM.App.Core.KuaidiBillService,IxbeNo.SCM.App.Core");
            Register<IxbeNo.SCM.Contracts.ILotRuleCodeSetService>("IxbeNo.SCM.App.Core.LotRuleCodeSetService,IxbeNo.SCM.App.Core");
            Register<IxbeNo.SCM.Contracts.ILotService>("IxbeNo.SCM.App.Core.LotService,IxbeNo.SCM.App.Core");
            Register<IxbeNo.SCM.Contracts.IMaterialABCGroupService>("IxbeNo.SCM.App.Core.MaterialABCGroupService,IxbeNo.SCM.App.Core");
            Register<IxbeNo.SCM.Contracts.IMobileService>("IxbeNo.SCM.App.Core.MobileService,IxbeNo.SCM.App.Core");
            Register<IxbeNo.SCM.Contracts.IOrderDeliveryArrService>("IxbeNo.SCM.App.Core.OrderDeliveryArrService,IxbeNo.SCM.App.Core");
            Register<IxbeNo.SCM.Contracts.IPriceService>("IxbeNo.SCM.App.Core.PriceService,IxbeNo.SCM.App.Core");
            Register<IxbeNo.SCM.Contracts.IPurMobileService>("IxbeNo.SCM.App.Core.PurMobileService,IxbeNo.SCM.App.Core");
            Register<IxbeNo.SCM.Contracts.IPurchaseNewService>("IxbeNo.SCM.App.Core.PurchaseNewService,IxbeNo.SCM.App.Core");
            Register<IxbeNo.SCM.Contracts.IPurchaseService>("IxbeNo.SCM.App.Core.PurchaseService,IxbeNo.SCM.App.Core");
            Register<IxbeNo.SCM.Contracts.IQuickReceiveService>("IxbeNo.SCM.App.Core.QuickReceiveService,IxbeNo.SCM.App.Core");
            Register<IxbeNo.SCM.Contracts.ISaleService>("IxbeNo.SCM.App.Core.SaleService,IxbeNo.SCM.App.Core");
            Register<IxbeNo.SCM.Contracts.ISCMConsoleService>("IxbeNo.SCM.App.Core.SCMConsoleService,IxbeNo.SCM.App.Core");
            Register<IxbeNo.SCM.Contracts.ISCPMobileService>("IxbeNo.SCM.App.Core.SCPMobileService,IxbeNo.SCM.App.Core");
            Register<IxbeNo.SCM.Contracts.SP.ISPCommonService>("IxbeNo.SCM.App.Core.SPCommonService,IxbeNo.SCM.App.Core");
            Register<IxbeNo.SCM.Contracts.ISaleControlService>("IxbeNo.SCM.App.Core.SaleControlService,IxbeNo.SCM.App.Core");
            Register<IxbeNo.SCM.Contracts.ISaleGetDiscountService>("IxbeNo.SCM.App.Core.SaleGetDiscountService,IxbeNo.SCM.App.Core");
            // The class name here adds a Service suffix that the interface name lacks. The string
            // must match the class exactly as it is spelled.
            Register<IxbeNo.SCM.Contracts.ISaleGetPriceAuto>("IxbeNo.SCM.App.Core.SaleGetPriceAutoService,IxbeNo.SCM.App.Core");
            Register<IxbeNo.SCM.Contracts.ISaleServiceForCommon>("IxbeNo.SCM.App.Core.SaleServiceForCommon,IxbeNo.SCM.App.Core");
            Register<IxbeNo.SCM.Contracts.ISerialService>("IxbeNo.SCM.App.Core.SerialService,IxbeNo.SCM.App.Core");
            // SimulatQuoteService is written as the class is named. This text, not the interface
            // name, decides what gets looked up.
            Register<IxbeNo.SCM.Contracts.ISimulateQuoteService>("IxbeNo.SCM.App.Core.SimulatQuoteService,IxbeNo.SCM.App.Core");
            Register<IxbeNo.SCM.Contracts.SP.ISpInStockService>("IxbeNo.SCM.App.Core.SpInStockService,IxbeNo.SCM.App.Core");
            Register<IxbeNo.SCM.Contracts.SP.ISpPickMtrlService>("IxbeNo.SCM.App.Core.SpPickMtrlService,IxbeNo.SCM.App.Core");
            Register<IxbeNo.SCM.Contracts.SP.ISpReturnMtrlService>("IxbeNo.SCM.App.Core.SpReturnMtrlService,IxbeNo.SCM.App.Core");
            Register<IxbeNo.SCM.Contracts.IStartStockService>("IxbeNo.SCM.App.Core.StartStockService,IxbeNo.SCM.App.Core");
            Register<IxbeNo.SCM.Contracts.IStockAlertService>("IxbeNo.SCM.App.Core.StockAlertService,IxbeNo.SCM.App.Core");
            Register<IxbeNo.SCM.Contracts.IStockBillDataService>("IxbeNo.SCM.App.Core.StockBillDataService,IxbeNo.SCM.App.Core");
            Register<IxbeNo.SCM.Contracts.IStockCheckService>("IxbeNo.SCM.App.Core.StockCheckService,IxbeNo.SCM.App.Core");
            Register<IxbeNo.SCM.Contracts.IStockCloseService>("IxbeNo.SCM.App.Core.StockCloseService,IxbeNo.SCM.App.Core");
            Register<IxbeNo.SCM.Contracts.IStockCountService>("IxbeNo.SCM.App.Core.StockCountService,IxbeNo.SCM.App.Core");
            Register<IxbeNo.SCM.Contracts.IStockCycleCountService>("IxbeNo.SCM.App.Core.StockCycleCountService,IxbeNo.SCM.App.Core");
            Register<IxbeNo.SCM.Contracts.IStockInitService>("IxbeNo.SCM.App.Core.StockInitService,IxbeNo.SCM.App.Core");
            Register<IxbeNo.SCM.Contracts.IStockInvService>("IxbeNo.SCM.App.Core.StockInvService,IxbeNo.SCM.App.Core");
            Register<IxbeNo.SCM.Contracts.IStockLockService>("IxbeNo.SCM.App.Core.StockLockService,IxbeNo.SCM.App.Core");
            Register<IxbeNo.SCM.Contracts.IStockWarnService>("IxbeNo.SCM.App.Core.StockWarnService,IxbeNo.SCM.App.Core");
            Register<IxbeNo.SCM.Contracts.ISupplierService>("IxbeNo.SCM.App.Core.SupplierService,IxbeNo.SCM.App.Core");
            Register<IxbeNo.SCM.Contracts.ISyncTransferOutService>("IxbeNo.SCM.App.Core.SyncTransferOutService,IxbeNo.SCM.App.Core");
            Register<IxbeNo.SCM.Contracts.ITaskService>("IxbeNo.SCM.App.Core.TaskService,IxbeNo.SCM.App.Core");
            Register<IxbeNo.SCM.Contracts.ITrackUpDownService>("IxbeNo.SCM.App.Core.TrackUpDownService,IxbeNo.SCM.App.Core");
        }

        /// <summary>
        /// The key is typeof(T).AssemblyQualifiedName, which includes the contract assembly's name,
        /// version, culture and public key token. GetService must therefore be asked for the same
        /// contract type as loaded here.
        /// </summary>
        private static void Register<T>(string implementation)
        {
            _mapServer.Add(typeof(T).AssemblyQualifiedName, implementation);
        }

        /// <summary>
        /// Resolves T from _mapServer, passing ctx.ServerUrl along with the key. It never returns
        /// null; it throws instead.
        /// </summary>
        public static T GetService<T>(Context ctx)
        {
            // A null context is rejected first, because its ServerUrl is read below.
            if (ctx == null)
            {
                throw new Exception("{ctx == null}");
            }
            T service = _mapServer.GetService<T>(typeof(T).AssemblyQualifiedName, ctx.ServerUrl);
            // T is unconstrained, so the result is boxed to object for the null test. A missing
            // instance raises a KDException here rather than leaving the caller to hit a null
            // later.
            if ((object)service == null)
            {
                throw new KDException("???", "instance==null");
            }
            return service;
        }

        /// <summary>
        /// Shortcuts for five contracts. Each is just GetService with its type filled in, and
        /// throws the same exceptions.
        /// </summary>
        public static ICommonService GetCommonService(Context ctx) { return GetService<ICommonService>(ctx); }
        public static IPriceService GetPriceService(Context ctx) { return GetService<IPriceService>(ctx); }
        public static IStockWarnService GetStockWarnService(Context ctx) { return GetService<IStockWarnService>(ctx); }
        public static ILotService GetLotService(Context ctx) { return GetService<ILotService>(ctx); }
        public static ISaleService GetSaleService(Context ctx) { return GetService<ISaleService>(ctx); }

        /// <summary>
        /// Disposes the service when it implements IDisposable and does nothing otherwise. A null
        /// argument fails the as-cast and is ignored as well.
        /// </summary>
        public static void CloseService(object service)
        {
            IDisposable disposable = service as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }
}
