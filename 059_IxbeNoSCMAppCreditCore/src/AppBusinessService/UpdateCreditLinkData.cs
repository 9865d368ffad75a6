/*
 * When credit control is on, this application business service keeps the credit tracking table in
 * step with bills being saved or temporarily saved. PreparePropertys runs first. It adds the bill
 * fields named in the form's credit bill settings, and the fields that its filter expressions
 * reference, to the load list, so DoActionBatch finds them on the data entities. DoActionBatch
 * skips order-change runs and bills with status C. It refuses to run while a full recalculation
 * lock or a matching partial lock exists, and hands the remaining bills to CreditTrackBillData to
 * save or delete track rows. CreditTableSet is shared by both phases and is loaded when first
 * needed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.BusinessService;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

using IxbeNo.Core.SCM;
using IxbeNo.SCM.Contracts;
using IxbeNo.SCM.Core.CRE;
using IxbeNo.SCM.App.Credit.Core.AppBusinessService.TrackCredit;


namespace IxbeNo.SCM.App.Credit.Core.AppBusinessService
{
    /// <summary>
    /// 1、单据增删改业务
    /// </summary>
    public class UpdateCreditLinkData : AbstractAppBusinessService
    {
        private ICommonService commonService;

        /// <summary>
        /// 订单变更标识
        /// </summary>
        private bool IsOrderChangeBillStart;

        /// <summary>
        /// Option may be null at construction time, so DoActionBatch reads the IsOrderChange flag
        /// again before it uses it.
        /// </summary>
        public UpdateCreditLinkData()
        {
            this.commonService = ServiceHelper.GetService<ICommonService>();
            if (this.Option != null)
                this.Option.TryGetVariableValue<bool>("IsOrderChange", out IsOrderChangeBillStart);
        }

        /// <summary>
        /// 信用设置值
        /// </summary>
        public DynamicObject CreditTableSet;

        /// <summary>
        /// 业务参数
        /// </summary>
        public AppBusinessServiceArgs AppBusinessService { get; set; }

        /// <summary>
        /// 单据业务元数据
        /// </summary>
        public BusinessInfo BillBusinessInfo { get; set; }

        /// <summary>
        /// 服务端配置
        /// </summary>
        public UpdateCreditLinkDataServiceMeta ServerConfig { get; set; }

        /// <summary>
        /// 单据Id
        /// </summary>
        public List<long> BillIds { get; set; }

        #region [切面预加载]

        /// <summary>
        /// Only forms that are credit bills in table mode get extra fields. For these, every field
        /// key mapped in the credit bill settings is added before the base class sees the list.
        /// </summary>
        public override void PreparePropertys(List<string> fieldKeys)
        {
            // 业务对象Id
            string formId = this.FullBusinessInfo.GetForm().Id;

            // 判断是否是信用业务对象并且信用业务对象为单据列表
            if (!CreditUtils.IsCreditBillByTable(this.Context, formId))
            {
                return;
            }

            CreditService service = new CreditService();

            // 信用设置值
            if (ObjectUtils.IsNullOrEmpty(this.CreditTableSet))
            {
                // 调用单据信用预置数据的方法获取信用设置值
                this.CreditTableSet = service.GetCreditBillSetByFormId(this.Context, formId);
            }

            // If no settings row exists for the form, no mapped fields are added.
            if (!ObjectUtils.IsNullOrEmpty(this.CreditTableSet))
            {
                string fbaseUnitQtyFld = Convert.ToString(this.CreditTableSet["FBASEUNITQTY"]);      // 基本单位数量
                string amountFld = Convert.ToString(this.CreditTableSet["FAMOUNT"]);                // 金额
                string billTypeFld = Convert.ToString(this.CreditTableSet["FBILLTYPEID"]);          // 单据类型
                string dateFld = Convert.ToString(this.CreditTableSet["FDATE"]);                    // 日期
                string billNoFld = Convert.ToString(this.CreditTableSet["FBILLNO"]);                // 单据编号
                string customerFld = Convert.ToString(this.CreditTableSet["FCUSTID"]);              // 往来客户
                string deptFld = Convert.ToString(this.CreditTableSet["FDEPTID"]);                  // 部门
                string orgFld = Convert.ToString(this.CreditTableSet["FORGID"]);                    // 组织
                string salerFld = Convert.ToString(this.CreditTableSet["FSALERID"]);                // 业务员
                string saleGroupFld = Convert.ToString(this.CreditTableSet["FSALEGROUPID"]);        // 业务组
                string baseUnitFld = Convert.ToString(this.CreditTableSet["FBASEUNITID"]);          // 基本计量单位
                string currencyFld = Convert.ToString(this.CreditTableSet["FCURRENCYID"]);          // 币别
                string srcTypeFld = Convert.ToString(this.CreditTableSet["FSRCTYPE"]);              // 来源类型
                string materialFld = Convert.ToString(this.CreditTableSet["FMATERIALID"]);          // 物料
                string custItemTypeFld = Convert.ToString(this.CreditTableSet["FCUSTITEMTYPE"]);    // 往来类型
                string custItemFld = Convert.ToString(this.CreditTableSet["FCUSTITEMID"]);          // 往来对象

                AddFieldKey(fieldKeys, baseUnitFld);
                AddFieldKey(fieldKeys, fbaseUnitQtyFld);
                AddFieldKey(fieldKeys, amountFld);
                AddFieldKey(fieldKeys, currencyFld);
                AddFieldKey(fieldKeys, customerFld);
                AddFieldKey(fieldKeys, billTypeFld);
                AddFieldKey(fieldKeys, billNoFld);
                AddFieldKey(fieldKeys, deptFld);
                AddFieldKey(fieldKeys, saleGroupFld);
                AddFieldKey(fieldKeys, orgFld);
                AddFieldKey(fieldKeys, salerFld);
                AddFieldKey(fieldKeys, custItemTypeFld);
                AddFieldKey(fieldKeys, custItemFld);
                AddFieldKey(fieldKeys, dateFld);
                AddFieldKey(fieldKeys, srcTypeFld);
                AddFieldKey(fieldKeys, materialFld);
            }

            // The filter expressions are parsed for their variable names, so that any bill field a
            // filter references is also loaded.
            string oppFilter = Convert.ToString(this.CreditTableSet["foppfilter"]);
            string forFilter = Convert.ToString(this.CreditTableSet["fforfilter"]);
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(oppFilter))
            {
                GetReferenceFields(oppFilter, fieldKeys);
            }
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(forFilter))
            {
                GetReferenceFields(forFilter, fieldKeys);
            }

            // 值加载现释放信用，销售订单单据列表加载的字段要包含源头信息（联动因子）
            // 现结方式
            AddFieldKey(fieldKeys, "FCashSale");
            // 核算方式
            AddFieldKey(fieldKeys, "FSetAccountType");

            // The base call comes last so that it receives the fully extended list.
            base.PreparePropertys(fieldKeys);
        }

        /// <summary>
        /// A null list is replaced by a new local list, so in that case the names found are not
        /// returned to the caller. A blank expression adds nothing.
        /// </summary>
        public void GetReferenceFields(string express, List<string> fieldKeys)
        {
            if (fieldKeys == null)
            {
                fieldKeys = new List<string>();
            }

            if (!string.IsNullOrWhiteSpace(express))
            {
                string[] arrSoruceString = CalcExprParser.GetExprVariables(express);
                AddDiffKeys(fieldKeys, arrSoruceString);
            }
        }

        /// <summary>
        /// Keys are compared without regard to case, and blank keys are ignored. If the list holds
        /// "FDate", the key "FDATE" is not added.
        /// </summary>
        private void AddFieldKey(List<string> fieldKeys, string key)
        {
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(key))
            {
                return;
            }

            // The uppercase copy is rebuilt on every call, so each added key costs one pass over
            // the list.
            List<string> upperList = this.GetUpperList(fieldKeys);

            if (!upperList.Contains(key.ToUpperInvariant()))
            {
                fieldKeys.Add(key);
            }
        }

        /// <summary>
        /// Returns uppercase copies of the non-blank keys, or an empty list for a null or empty
        /// input.
        /// </summary>
        private List<string> GetUpperList(List<string> fieldKeys)
        {
            List<string> result = new List<string>();
            if (ObjectUtils.IsNullOrEmpty(fieldKeys) || fieldKeys.Count == 0)
            {
                return result;
            }

            foreach (string s in fieldKeys)
            {
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(s))
                {
                    result.Add(s.ToUpperInvariant());
                }
            }
            return result;
        }

        /// <summary>
        /// The uppercase snapshot is taken once, before the loop. Keys that differ only in case
        /// within keyList itself are therefore all added; for example, "FQty" and "fqty" both go
        /// in.
        /// </summary>
        private void AddDiffKeys(List<string> fieldKeys, string[] keyList)
        {
            if (ObjectUtils.IsNullOrEmpty(keyList) || keyList.Count() == 0) { return; }

            List<string> lowerList = this.GetUpperList(fieldKeys);

            foreach (var item in keyList)
            {
                if (!lowerList.Contains(item.ToUpperInvariant()))
                {
                    fieldKeys.Add(item);
                }
            }
        }

        #endregion [切面预加载]

        /// <summary>
        /// Returning true makes this service use batch processing through DoActionBatch.
        /// </summary>
        public override bool RequestBatchProcess
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// 1、单据的增删改
        /// </summary>
        public override void DoActionBatch(AppBusinessServiceArgs e)
        {
            // 业务对象Id
            string formId = ((Form)e.BusinessInfo.GetForm()).Id;

            // 判断是否是信用业务对象并且信用业务对象为单据列表
            if (!CreditUtils.IsCreditBillByTable(e.Context, formId))
            {
                return;
            }

            // The flag is reset first so that a value from an earlier run does not carry over when
            // Option is null.
            IsOrderChangeBillStart = false;
            if (this.Option != null)
                this.Option.TryGetVariableValue<bool>("IsOrderChange", out IsOrderChangeBillStart);

            // Order-change runs leave the tracking table untouched.
            if (this.IsOrderChangeBillStart)
            {
                return;
            }

            //加载信用系统参数信息
            CreditSystemParam creSysParam = CreditUtils.LoadCreditSystemParamData(this.Context);
            // When credit control is off in the system parameters, nothing is tracked.
            if (!creSysParam.StartCreditCtrl)
            {
                return;
            }
            else
            {
                //获取私有变量数据
                this.GetEPToPrivateVariable(e);
                //获取创建的未审核的单据
                var dataArr = e.DataEntities.Where(p => Convert.ToString(p["DocumentStatus"]) != "C")
                    .Select(p => p.DataEntity).ToArray();

                // If every bill in the batch has status C, there is nothing to track.
                if (ObjectUtils.IsNullOrEmpty(dataArr) || dataArr.Count() == 0)
                {
                    return;
                }

                CreditService service = new CreditService();

                // A full recalculation lock blocks the whole batch before any bill is examined.
                if (service.IsCreditReCalAllLock(this.Context))
                {
                    //异常提示：系统正在进行信用重算，不允许执行当前操作
                    throw new KDBusinessException("", ResManager.LoadKDString("系统正在进行信用重算，不允许执行当前操作", "004114030009460", SubSystemType.SCM));
                }

                // Partial locks list archive entry ids in FBILLID, and these are compared below
                // against the FARCHIVEENTRYID of each bill's credit rows.
                var reCalNetData = service.GetCreditReCalNetLockData(this.Context);

                if (!ObjectUtils.IsNullOrEmpty(reCalNetData) && reCalNetData.Count > 0)
                {
                    Dictionary<long, long> dicBillInfo = new Dictionary<long, long>();
                    foreach (var item in reCalNetData)
                    {
                        long reFBillId = Convert.ToInt64(item["FBILLID"]);
                        // Dictionary.Add requires each FBILLID in the lock data to be distinct.
                        dicBillInfo.Add(reFBillId, reFBillId);
                    }

                    foreach (var onebill in dataArr)
                    {
                        // The settings are loaded here if PreparePropertys did not already load
                        // them, for example when the form check there returned early.
                        if (ObjectUtils.IsNullOrEmpty(this.CreditTableSet))
                        {
                            //加载信用预置数据
                            this.CreditTableSet = service.GetCreditBillSetByFormId(this.Context, formId);
                        }

                        CreditFuncs creditFuncs = new CreditFuncs();
                        DynamicObjectCollection drSrcOrders = creditFuncs.GetCreditBillInfo(this.Context,
                            creSysParam, this.BillBusinessInfo, onebill, this.CreditTableSet, true);
                        foreach (var itemSrcRow in drSrcOrders)
                        {
                            // 信用记录条目主键
                            long fArchiveEntryId = Convert.ToInt64(itemSrcRow["FARCHIVEENTRYID"]);
                            // The first locked archive entry aborts the whole batch, so no track
                            // rows are saved for any bill in it.
                            if (dicBillInfo.ContainsKey(fArchiveEntryId))
                            {
                                //异常提示：系统正在进行信用重算，不允许执行当前操作
                                throw new KDBusinessException("", ResManager.LoadKDString("系统正在进行信用重算，不允许执行当前操作", "004114030009460", SubSystemType.SCM));
                            }
                        }
                    }
                }

                // BillIds keeps only the ids of the bills that passed the status filter, and it is
                // passed together with dataArr to the tracker.
                List<long> lstBillId = dataArr.Select(p => Convert.ToInt64(p["Id"])).ToList();
                BillIds = lstBillId;

                // UpdateType "1" saves track rows and "2" deletes them. Any other value leaves the
                // tracker unused.
                CreditTrackBillData creTrackBill = new CreditTrackBillData(this.Context, BillBusinessInfo, ServerConfig, BillIds, dataArr, creSysParam);
                // 如果为保存则保存信用跟踪表数据
                if (ServerConfig.UpdateType == "1")
                {
                    creTrackBill.Save();
                }
                // 如果为暂存则删除指定的信用跟踪表数据
                else if (ServerConfig.UpdateType == "2")
                {
                    creTrackBill.Delete();
                }
            }
        }

        /// <summary>
        /// 获得在服务端需要使用的私有变量
        /// </summary>
        /// <param name="e"></param>
        private void GetEPToPrivateVariable(AppBusinessServiceArgs e)
        {
            // This must run before the tracker is built, because it fills BillBusinessInfo and
            // ServerConfig from the current arguments.
            this.AppBusinessService = e;
            this.BillBusinessInfo = e.FullBusinessInfo;
            this.ServerConfig = e.FormBusinessService as UpdateCreditLinkDataServiceMeta;

            // A blank UpdateType defaults to "1", so the bills are saved into the tracking table.
            if (String.IsNullOrWhiteSpace(ServerConfig.UpdateType))
            {
                ServerConfig.UpdateType = "1";
            }
        }
    }
}
