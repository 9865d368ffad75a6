/*
 * Prepares the shared state for a reserve-link run and publishes it through output properties for
 * later actions such as the log and link save actions. It first normalizes the "CloseRows" option
 * and then chooses either the simulated or the standard link metadata and data service. Next it
 * binds a model proxy to that metadata and creates empty result collections and a demand-form map.
 * When the "SelBillInfo" option's selected rows match the close rows, it takes the previously
 * computed lists from that info instead. Last it builds the link cache from ReserveLinkDataInDb.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Core.DefaultValueService;
using Kingdee.BOS.App.Core.PlugInProxy;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.BusinessPolicyModel;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.PlugIn;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Common.BusinessEntity.PLN.Reserve;
using IxbeNo.MFG.PLN.App.Core.Reserve;
using IxbeNo.MFG.PLN.App.Core.SimuMrp.SimReserve;

namespace IxbeNo.MFG.PLN.App.Core.Reserve.DefaultPolicyAction
{
    /// <summary>
    /// 预占业务流程：初始化变量
    /// </summary>
    public sealed class InitVariableAction : ReserveLogicaUnit<ReserveDefaultPolicyElement>
    {
        /// <summary>
        /// 预占关系主界面插件代理，用于触发关系主界面插件事件
        /// </summary>
        [InputProperty]
        public ReserveLinkPlugInProxy EventProxy { get; set; }
        /// <summary>
        /// 上下文
        /// </summary>
        [InputProperty]
        public Context Context { get; set; }
        /// <summary>
        /// 后台业务操作选项
        /// </summary>
        [InputProperty]
        public OperateOption Option { get; set; }
        /// <summary>
        /// 预占关系单据元数据
        /// </summary>
        [OutputProperty]
        public BusinessInfo ReserveLinkBusinessInfo { get; set; }

        /// <summary>
        /// 预占关系模型代理
        /// </summary>
        [OutputProperty]
        public DynamicFormModelProxy LinkModelProxy { get; set; }
        /// <summary>
        /// 预占关系数据服务
        /// </summary>
        [OutputProperty]
        public ReserveDataService DataService { get; set; }

        /// <summary>
        /// 预占关系单据元数据
        /// </summary>
        [OutputProperty]
        public FormMetadata LinkMetaData { get; set; }
        /// <summary>
        /// 需求单对应预占关系单标识
        /// </summary>
        [OutputProperty]
        public Dictionary<String, String> RelationDemandBillForm { get; set; }

        /// <summary>
        /// 需要删除的联查单实体
        /// </summary>
        [OutputProperty]
        public List<DynamicObject> DeleteLinks { get; set; }

        /// <summary>
        /// 警告信息
        /// </summary>
        [OutputProperty]
        public List<ReserveWarningViewWithDb> WarningLinks { get; set; }

        /// <summary>
        /// 需要更新的状态
        /// </summary>
        [OutputProperty]
        public List<ReserveBillStatusInfo> ReserveBillEntryStatus { get; set; }

        /// <summary>
        /// 要保存的动态对象
        /// </summary>
        [OutputProperty]
        public List<DynamicObject> ReservelinkData { get; set; }
        /// <summary>
        /// 预占关系数据库中数据，转换为ReserveLinkView
        /// </summary>
        [OutputProperty]
        public List<ReserveLinkView> ReserveLinkDataInDb { get; set; }
        /// <summary>
        /// 销售订单分录Id
        /// </summary>
        [OutputProperty]
        public List<long> LstSalOrderEntryId { get; set; }

        /// <summary>
        /// 系统时间
        /// </summary>
        [OutputProperty]
        public DateTime SysDateTime { get; set; }
        /// <summary>
        /// 预占关系缓存管理类
        /// </summary>
        [OutputProperty]
        public ReserveLinkCacheManage ReserveLinkViewDicCache { get; set; }

        public override String Name
        {
            get { return "InitVariableAction"; }
        }

        public override void Do()
        {
            #region OperateOption

            // closeRows stays null when the option lacks "CloseRows", and a null value later
            // disables reuse of SelBillInfo.
            IEnumerable<ReleaseRowInfo> closeRows = null;
            if (this.Option.TryGetVariableValue("CloseRows", out closeRows))
            {
                foreach (ReleaseRowInfo releaseRowInfo in closeRows)
                {
                    // An EntryID of "0" is rewritten in place to an empty string, so such a row
                    // yields the same key in IsEquals as a row with an empty EntryID.
                    if (releaseRowInfo.EntryID.Equals("0"))
                    {
                        releaseRowInfo.EntryID = "";
                    }
                }
            }
            #endregion

            // 设置联查单数据服务和元数据
            SetLinkMetaAndDataService();
            
            // Read once here so every later action in the run shares one timestamp; for example,
            // LinkConvertLogSaveAction stamps each log with it.
            SysDateTime = AppServiceContext.GetSysDate(this.Context);

            this.LinkModelProxy = new DynamicFormModelProxy();

            // The provider given to SetContext carries a DefaultValueCalculator registered as
            // IDefaultValueCalculator.
            var resourceServiceProvider = new ForgaldeRoProvider();
            resourceServiceProvider.Add(typeof(IDefaultValueCalculator), new DefaultValueCalculator());
            // This must follow SetLinkMetaAndDataService, which sets ReserveLinkBusinessInfo;
            // called earlier, it would receive null.
            this.LinkModelProxy.SetContext(Context, this.ReserveLinkBusinessInfo, resourceServiceProvider);

            // Each run starts with fresh collections, and the reuse branch below may replace some
            // of them.
            this.ReservelinkData = new List<DynamicObject>();
            this.DeleteLinks = new List<DynamicObject>();
            this.WarningLinks = new List<ReserveWarningViewWithDb>();
            ReserveBillEntryStatus = new List<ReserveBillStatusInfo>();
            this.LstSalOrderEntryId = new List<long>();
            // Keys are demand form IDs and values are the form IDs they map to; PLN_PLANORDER maps
            // to itself.
            this.RelationDemandBillForm = new Dictionary<string, string>();
            this.RelationDemandBillForm.Add("PRD_MO", "PRD_PPBOM");
            this.RelationDemandBillForm.Add("SUB_SUBREQORDER", "SUB_PPBOM");
            this.RelationDemandBillForm.Add("PLN_PLANORDER", "PLN_PLANORDER");
            // Returns null when the option has no "SelBillInfo", which skips reuse.
            SelBillInfo selBillInfo = this.Option.GetVariableValue<SelBillInfo>("SelBillInfo", null);
            if (null != selBillInfo)
            {
                if (null != closeRows)
                {
                    // Reuse happens only when the selected rows and the close rows hold the same
                    // FormID/InterID/EntryID keys.
                    if (IsEquals(selBillInfo.SelBill, closeRows))
                    {
                        // When reuse does not happen, ReserveLinkDataInDb is not assigned in this
                        // method, so the cache is built from whatever value the property already
                        // holds.
                        this.ReserveLinkDataInDb = (from db in selBillInfo.ReserveLinkDataInDb
                                                    select (ReserveLinkView)db).ToList();
                        this.DeleteLinks = selBillInfo.DeleteLinks;
                        this.ReservelinkData = selBillInfo.ReservelinkData;
                        this.ReserveBillEntryStatus = selBillInfo.ReserveBillEntryStatus;
                    }
                }
            }

            // Built after the reuse step, so it sees the reused database rows when they apply.
            ReserveLinkViewDicCache = new ReserveLinkCacheManage(this.ReserveLinkDataInDb);
        }

        /// <summary>
        /// 设置预占关系联查单的数据服务和元数据
        /// </summary>
        private void SetLinkMetaAndDataService()
        {
            // TryGetVariableValue succeeds whenever the variable is present, so the simulated
            // branch is taken for either Boolean value.
            Boolean isSimReserveLinkService = false;
            if (Option.TryGetVariableValue("SimReserveLinkService", out isSimReserveLinkService))
            {
                // 设置值时已设置好，直接使用
                FormMetadata simLinkFormMetadata = null;
                // Only the simulated path reads this option; if it is absent, simLinkFormMetadata
                // stays null and the next line throws a NullReferenceException.
                Option.TryGetVariableValue("SimLinkFormMetadata", out simLinkFormMetadata);
                this.ReserveLinkBusinessInfo = simLinkFormMetadata.BusinessInfo;
                this.LinkMetaData = simLinkFormMetadata;

                this.DataService = new SimReserveDataService(this.Context, this.ReserveLinkBusinessInfo);
            }
            else
            {
                // Loads the PLN_RESERVELINK form metadata and assigns it to both LinkMetaData and
                // the local variable.
                var linkMeta = this.LinkMetaData = (FormMetadata)AppServiceContext.MetadataService.Load(this.Context, "PLN_RESERVELINK", true);
                this.ReserveLinkBusinessInfo = linkMeta.BusinessInfo;

                this.DataService = new ReserveDataService(this.Context);
            }
        }
        /// <summary>
        /// 判断两个List中元素是否一致
        /// </summary>
        /// <param name="first"></param>
        /// <param name="second"></param>
        /// <returns></returns>
        private bool IsEquals(IEnumerable<ReleaseRowInfo> first, IEnumerable<ReleaseRowInfo> second)
        {
            // Unequal counts return false early; for lazy sequences, Count() enumerates each one.
            if (first.Count() != second.Count())
            {
                return false;
            }
            else
            {
                var firstKeys = new List<string>();
                var secondKeys = new List<string>();
                foreach (var item in first)
                {
                    // Each row becomes a key such as "PRD_MO,1001,2002" built from FormID, InterID
                    // and EntryID.
                    firstKeys.Add(String.Join(",", item.FormID, item.InterID, item.EntryID));
                }
                foreach (var item in second)
                {
                    secondKeys.Add(String.Join(",", item.FormID, item.InterID, item.EntryID));
                }
                // The two Except calls compare the keys as sets, so duplicates are ignored; for
                // example, {A,A,B} against {A,B,B} has equal counts of 3, both differences are
                // empty, and the result is true.
                if (firstKeys.Except(secondKeys).Count() == 0 && secondKeys.Except(firstKeys).Count() == 0)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
