/*
 * Drives a production-order split form: the user loads production order entries, fills in split
 * rows with quantity, bill type, dates and organisations, and on confirm the rows are checked and
 * handed to a background service that creates the new production or subcontract orders. Entries
 * arrive either through caller parameters in BeforeBindData or through the pull list, and
 * BindMoEntity must fill the order grid before BindSplitEntity, because each split row copies its
 * entry's splittable quantity from the order grid. Field events, registered rules and
 * SetTotalSplitQty keep each row's dependent fields and the entry's split totals in step while the
 * user edits. The networkCtrlResults list gathers the network-control locks taken when orders are
 * picked and is committed when order rows are deleted or the form closes. IsSuccessDatas carries
 * the selected rows from the confirm handler to AfterSplitCompleted, which subtracts them from the
 * order grid.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.BD;
using IxbeNo.Core.BD.ServiceArgs;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.BizService.ServiceExpr;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PRD.ParamOption;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PRD;
using IxbeNo.MFG.ServiceHelper.SFC;
namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 生产订单拆分插件
    /// </summary>
    [Description("生产订单拆分插件")]
    public class MoBillSplit : AbstractDynamicFormPlugIn
    {

        /// <summary>
        /// Built lazily by CalcDateWithCalendar on its first call and reused for every later date
        /// calculation; it stays null until a target organisation, product, planned start date or
        /// base split quantity changes on a split row.
        /// </summary>
        FormBusinessService workCalendarCalcService = null;
        /// <summary>
        /// 网控返回值
        /// </summary>
        private List<NetworkCtrlResult> networkCtrlResults = null;
        /// <summary>
        /// 拆分成功的明细行
        /// </summary>
        private List<DynamicObject> IsSuccessDatas
        {
            // Set to the selected split rows once the close-date and extension checks of the
            // confirm button pass, then read by AfterSplitCompleted to reduce the order entries
            // and remove those rows, and cleared there; if no split completes, it keeps the last
            // attempt's rows until the next confirm overwrites them.
            get;
            set;
        }

        /// <summary>
        /// 动态表单传过来的参数集合
        /// </summary>
        public Dictionary<String, Object> dictionaryObj { get; set; }

        #region 事件
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="e">事件参数</param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            //参数赋值
            base.OnInitialize(e);
            // The custom parameters come from whoever opened the form; BeforeBindData looks here
            // for a "MoEntryIds" entry holding a List<long> of order entry ids to preload.
            dictionaryObj = e.Paramter.GetCustomParameters();
            //操作类型注册
            View.RuleContainer.AddPluginRule("FSpiltEntity", RaiseEventType.ValueChanged | RaiseEventType.ItemAdded, (row, dyobj) => {
                // Recomputes which organisation and owner fields of a split row are editable
                // whenever FBillType or FGenerateType changes or a row is added, so new rows get
                // the same locking as rows edited by hand.
                SetEnbleField(row);
            }, new string[] { "FBillType", "FGenerateType" });

            //字段关联规则中指定了“特定调用插件”，如字段关联规则的特定调用插件需要用到计算时间调用工作日历服务，就注册下面这条规则
            View.RuleContainer.AddPluginRule("FSpiltEntity", RaiseEventType.ValueChanged, CalcDateWithCalendar, new string[] { 
            "FEntryOrgId",
            "FSplitMaterialID",
            "FPlanStartDate2",
            "FBaseSplitQty",
            });
        }

        /// <summary>
        /// 加载订单事件
        /// </summary>
        /// <param name="e">事件参数</param>
        public override void OnLoad(EventArgs e)
        {
            // Runs after the form is built, so the default organisation set by InitPrdOrgId is in
            // place before the user opens the pull list, whose filter reads the header production
            // organisation.
            base.OnLoad(e);

            //默认当前登录组织为生产组织
            InitPrdOrgId("FPrdOrgId");
        }

        /// <summary>
        /// 工具条按钮点击
        /// </summary>
        /// <param name="e">事件参数</param>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);

            // tbPull opens the order pull list, tbCreate runs the whole validate-and-split
            // sequence, and tbCancel closes the form.
            switch (e.BarItemKey)
            {
                //引入选单界面
                case "tbPull":
                    {
                        string row = string.Empty;
                        // An empty row string tells BindMoEntity to append the picked entries
                        // instead of replacing an existing order-grid row.
                        ShowMoListForm(row);
                        break;
                    }

                //确定
                case "tbCreate":
                    {
                        // SpiltEntity is the split grid; each row points at one order entry
                        // through SplitMoEntryId, and several rows may point at the same entry.
                        DynamicObjectCollection dyMoSplitLst = View.Model.DataObject["SpiltEntity"] as DynamicObjectCollection;
                        if (dyMoSplitLst.IsEmpty())
                        {
                            View.ShowErrMessage(ResManager.LoadKDString("拆分明细中没有数据！","015078000036390",SubSystemType.MFG));
                            e.Cancel = true;
                            return;
                        }

                        // Only ticked rows (IsSelect) take part; unticked rows stay in the grid
                        // and are not split.
                        List<DynamicObject> selectDatas = dyMoSplitLst.Where(x => x.GetDynamicValue<bool>("IsSelect", false)).ToList();
                        if (selectDatas.IsEmpty())
                        {
                            View.ShowErrMessage(ResManager.LoadKDString("请选择需要拆分的生产订单！","015078000036391",SubSystemType.MFG));
                            e.Cancel = true;
                            return;
                        }
                        // Needs only one positive quantity among the ticked rows; ValidateQty
                        // below then rejects any ticked row whose quantity is exactly zero.
                        // Example: quantities 5 and 0 pass here but fail ValidateQty on the second
                        // row.
                        bool isHaveQty = selectDatas.Any(x => x.GetDynamicValue<decimal>("Qty", 0) > 0);
                        if (!isHaveQty)
                        {
                            View.ShowErrMessage(ResManager.LoadKDString("选择的拆分明细中没有任何一行有填入数量，无法拆分，请检查！","015078000036392",SubSystemType.MFG));
                            e.Cancel = true;
                            return;
                        }
                        #region 前端数据校验
                        string message = string.Empty;

                        // 数量为0校验
                        bool validateQty = ValidateQty(selectDatas, out message);
                        // The front-end checks run in a fixed order and each failure shows its
                        // message, cancels the click and returns, so the user sees only the first
                        // failing check; each check still lists all offending row sequences in its
                        // own message.
                        if (!validateQty)
                        {
                            View.ShowErrMessage(message);
                            e.Cancel = true;
                            return;
                        }
                        //数据校验 单据类型 开工完工日期 入库货主 库存组织
                        bool isLegal = ValidateLegal(selectDatas, out message);
                        if (!isLegal)
                        {
                            View.ShowErrMessage(message);
                            e.Cancel = true;
                            return;
                        }
                        //数据校验 开工日期 
                        DynamicObject billHeadData = this.Model.DataObject;
                        // ValidateDate compares each row's planned start and finish with the
                        // header Date field, not with the current time.
                        bool isLegalDate = ValidateDate(billHeadData, selectDatas, out message);
                        if (!isLegalDate)
                        {
                            View.ShowErrMessage(message);
                            e.Cancel = true;
                            return;
                        }
                        //数据校验 单据类型的委托组织
                        bool isLegalBill = ValidateBillType(selectDatas, out message);
                        if (!isLegalBill)
                        {
                            View.ShowErrMessage(message);
                            e.Cancel = true;
                            return;
                        }
                        // Rejects rows whose planned start is later than their planned finish;
                        // equal dates pass.
                        bool isplanLegalDate = ValidatePlanFinishDate(selectDatas, out message);
                        if (!isplanLegalDate)
                        {
                            View.ShowErrMessage(message);
                            e.Cancel = true;
                            return;
                        }
                        #endregion

                        #region 后端数据校验

                        // 取出要拆分的生产订单的内码列表
                        var moInteralIds = selectDatas.Select(x => x.GetDynamicValue<object>("SplitMoId", null)).Distinct().ToList();
                        // moInteralIds holds order header ids (SplitMoId) used to load whole
                        // orders, while moIds holds entry ids (SplitMoEntryId) used to pick single
                        // entries out of them; both are de-duplicated because several split rows
                        // can point at one entry.
                        var moIds = selectDatas.Select(x => x.GetDynamicValue<long>("SplitMoEntryId", 0)).Distinct().ToList();
                        var metaData = MetaDataServiceHelper.Load(View.Context, "PRD_MO", true) as FormMetadata; // 从数据库中获取最新数据
                        var objType = metaData.BusinessInfo.GetDynamicObjectType();
                        // Loads each referenced production order with all its TreeEntity entries,
                        // so the BOM, bill type and pick-material checks below read stored order
                        // data rather than the split grid's copies.
                        var moMetaData = BusinessDataServiceHelper.Load(Context, moInteralIds.Distinct().ToArray(), objType).ToList();

                        // 生产订单表体内码与生产订单表体数据对应
                        var dicMoEntry2BomEntry = moMetaData.SelectMany(mo => mo.GetDynamicValue<DynamicObjectCollection>("TreeEntity", null), (mo, moEntry) => moEntry).ToDictionary(x => x.GetDynamicValue<long>("Id", 0));
                        // Order headers keyed by Id, used to read the original order's bill type;
                        // the entry map built just before is keyed by entry Id and feeds both the
                        // BOM check and the pick-material check.
                        var dicMoId2MO = moMetaData.ToDictionary(x => x.GetDynamicValue<long>("Id", 0));
                        List<DynamicObject> selBomEntries = new List<DynamicObject>();// 所选生产订单表体数据
                        DynamicObject itemBomEntry = null;
                        // Entry ids not found among the loaded orders are skipped, so
                        // selBomEntries can be shorter than moIds.
                        foreach (var id in moIds)
                        {
                            if (dicMoEntry2BomEntry.TryGetValue(id, out itemBomEntry))
                            {
                                selBomEntries.Add(itemBomEntry);
                            }
                        }

                        string msg = null;

                        // 校验关账日期，提示信息
                        bool isAudit = ValidateHSCloseDate(billHeadData, out message);
                        // The back-end checks start with the accounting close date, then the
                        // overridable extension hook; each failure stops the click.
                        if (!isAudit)
                        {
                            View.ShowErrMessage(message);
                            e.Cancel = true;
                            return;
                        }


                        //扩展校验,提示信息 

                        bool isValid = ExtValidatorData(billHeadData, out message);
                        // ExtValidatorData is virtual and passes by default; a derived plugin can
                        // add its own header-level check here.
                        if (!isValid)
                        {
                            View.ShowErrMessage(message);
                            e.Cancel = true;
                            return;
                        }


                        // Stored before the remaining checks so that the direct creation and the
                        // dialog callbacks below, which run later, leave the same rows for
                        // AfterSplitCompleted to process.
                        this.IsSuccessDatas = selectDatas;

                        #endregion

                        //校验是否保留原单据编号
                        var lgPrdOrgId = selectDatas.FirstOrDefault().GetDynamicValue<long>("EntryOrgId_Id", 0);
                        // The parameter is read for the target organisation of the first selected
                        // row, and that same id is used for every later system-parameter lookup in
                        // this handler.
                        var isStayBillNo = MFGServiceHelper.GetSystemProfile<bool>(Context, lgPrdOrgId, "MFG_ProducutonParameter", "IsMoSplitStayBillNo", false);
                        if (isStayBillNo)
                        {
                            // 订单编号过长的不能拆分
                            var overQtyMo = selectDatas.Where(x => x.GetDynamicValue<string>("MoBillNo", null).Trim().Length > 76).ToList();
                            // When the original bill number is kept, order numbers longer than 76
                            // characters after trimming are rejected; the message lists the
                            // untrimmed numbers.
                            if (!ListUtils.IsEmpty(overQtyMo))
                            {
                                var overMoNames = string.Join(",", overQtyMo.Select(s => s.GetDynamicValue<string>("MoBillNo", null)).ToList());
                                View.ShowErrMessage(string.Format(ResManager.LoadKDString("选择的拆分的生产订单{0}中订单编号长度超过76,字段长度将无法拆分！","015078000016305",SubSystemType.MFG),overMoNames));
                                e.Cancel = true;
                                return;
                            }
                        }

                        var inheritancePpbom = this.View.Model.DataObject.GetDynamicValue<bool>("InheritancePpbom", false);
                        // Counts distinct generation types among the selected rows; for example
                        // types "1", "1" and "2" give 2 groups, which is refused while the
                        // inherit-BOM flag is on.
                        var groupcount = selectDatas.GroupBy(x => x.GetDynamicValue<string>("GenerateType", null)).Count();
                        if (groupcount > 1)
                        {
                            if (inheritancePpbom)
                            {
                                View.ShowErrMessage(("勾选【继承原用料清单】,拆分明细只能选择一种生成类型！"));
                                return;
                            }
                        }
                        // With the inherit flag on, each selected row must keep the original
                        // entry's BOM and a product type matching the original order's bill type;
                        // the first row that breaks either condition ends the click with a message
                        // naming its sequence.
                        if (inheritancePpbom)
                        {
                            foreach (var entry in selectDatas)
                            {
                                var selectSeq = new List<long>();
                                var seletctMoSeq = new List<long>();
                                var moentryid = entry.GetDynamicValue<long>("SplitMoEntryId", 0);
                                var moid = entry.GetDynamicValue<long>("SplitMoId", 0);
                                var bomid = entry.GetDynamicValue<long>("BOMId_Id", 0);
                                DynamicObject selectBomEntry = null;

                                // Compares the split row's BOMId_Id with the BOM stored on the
                                // loaded order entry; rows whose entry was not loaded skip this
                                // comparison.
                                if (dicMoEntry2BomEntry.TryGetValue(moentryid, out selectBomEntry))
                                {
                                    var selectbomid = selectBomEntry.GetDynamicValue<long>("BOMId_Id", 0);
                                    if (bomid != selectbomid)
                                    {
                                        // 报错信息
                                        var seq = entry.GetDynamicValue<long>("Seq", 0);
                                        selectSeq.Add(seq);
                                    }
                                }

                                //生产/委外
                                DynamicObject selectMoEntry = null;
                                // The original side uses ProductType from the order's
                                // MoBillTypeParaSetting; the target side uses the same setting for
                                // generation type "1" and SubType from SubReqOrderParamSetting for
                                // any other type, and the two strings are compared ignoring case.
                                if (dicMoId2MO.TryGetValue(moid, out selectMoEntry))
                                {
                                    var selectbilltypeid = selectMoEntry.GetDynamicValue<string>("BillType_Id", null);
                                    var billtypeid = entry.GetDynamicValue<string>("BillType_Id", null);
                                    var generatetype = entry.GetDynamicValue<string>("GenerateType", null);
                                    var selectbilltypepara = BusinessDataServiceHelper.LoadBillTypePara(Context, "MoBillTypeParaSetting", selectbilltypeid, true);
                                    var selectpoducttype = selectbilltypepara.GetDynamicValue<string>("ProductType", null);

                                    var poducttype = string.Empty;
                                    if (generatetype.EqualsIgnoreCase("1"))
                                    {
                                        var billtypepara = BusinessDataServiceHelper.LoadBillTypePara(Context, "MoBillTypeParaSetting", billtypeid, true);
                                        poducttype = billtypepara.GetDynamicValue<string>("ProductType", null);
                                    }
                                    else
                                    {
                                        var subbilltypepara = BusinessDataServiceHelper.LoadBillTypePara(Context, "SubReqOrderParamSetting", billtypeid, true);
                                        poducttype = subbilltypepara.GetDynamicValue<string>("SubType", null);
                                    }
                                    if (!selectpoducttype.EqualsIgnoreCase(poducttype))
                                    {
                                        //报错信息
                                        var seq = entry.GetDynamicValue<long>("Seq", 0);
                                        seletctMoSeq.Add(seq);
                                    }
                                }
                                if (!selectSeq.IsEmpty())
                                {
                                    View.ShowErrMessage(string.Format(
                                    "勾选【继承原用料清单】,拆分明细选中的生产订单,序号为{0}的明细行,BOM版本与源单BOM版本不一致，不允许拆分", string.Join(",", selectSeq)));
                                    return;
                                }

                                if (!seletctMoSeq.IsEmpty())
                                {
                                    View.ShowErrMessage(string.Format(
                                    "勾选【继承原用料清单】,拆分明细选中的生产订单或者委外,序号为{0}的明细行,单据类型中生产类型不一致，不允许拆分", string.Join(",", seletctMoSeq)));
                                    return;
                                }
                            }
                        }

                        // iscontrol stays true when the split may proceed directly; it turns false
                        // only when the pick-quantity parameter asks for confirmation, which moves
                        // the split into a dialog callback further down.
                        bool iscontrol = true;
                        if (!selBomEntries.IsEmpty())
                        {
                            // MoSplitChkPickMtrlQty decides what happens when an entry's remaining
                            // quantity is below its picked kit count: "1" (the default) continues,
                            // "2" asks the user, "3" refuses; any other value continues like "1".
                            var systemCalcCfg = MFGServiceHelper.GetSystemProfile<string>(
                                Context, lgPrdOrgId,
                                "MFG_ProducutonParameter",
                                "MoSplitChkPickMtrlQty",
                                "1");

                            // 剩余数量小于领料套数的明细
                            var overPickEntries = new List<DynamicObject>();
                            foreach (var bomentry in selBomEntries)
                            {
                                // requireQty is the entry's BaseUnitQty and fPickMtrlQty is the
                                // base total split quantity on the matching order-grid row.
                                // Example: BaseUnitQty 100 and BaseTotalSpiltQty 30 leave 70,
                                // which is below a BasePickMtlQty of 80, so the entry is reported.
                                var requireQty = bomentry.GetDynamicValue<decimal>("BaseUnitQty", 0);
                                long moeId = bomentry.GetDynamicValue<long>("id", 0);
                                // The matching order-grid row is found by comparing its MoEntryId
                                // with the loaded entry's id.
                                decimal fPickMtrlQty = billHeadData.GetDynamicValue<DynamicObjectCollection>("MoEntity", null)
                                    .Where(w => w.GetDynamicValue<decimal>("MoEntryId", 0) == moeId).FirstOrDefault()
                                    .GetDynamicValue<decimal>("BaseTotalSpiltQty", 0);

                                if (requireQty - fPickMtrlQty < bomentry.GetDynamicValue<decimal>("BasePickMtlQty", 0))
                                {
                                    overPickEntries.Add(bomentry);
                                }
                            }

                            if (!overPickEntries.IsEmpty())
                            {
                                // Maps the reported entries back to the selected split rows so the
                                // message can name order numbers and row sequences.
                                var overMoEntryIds = new HashSet<long>(overPickEntries.Select(s => s.GetDynamicValue<long>("Id", 0)).ToList());
                                var dicdata = selectDatas.Where(w => overMoEntryIds.Contains(w.GetDynamicValue<long>("SplitMoEntryId", 0)));

                                var msglist = new List<string>();
                                var dicgrouplist = new List<string>();
                                foreach (var data in dicdata)
                                {
                                    var moBillNo = data.GetDynamicValue<string>("MoBillNo", null);
                                    // Each order number enters the message once, even when several
                                    // split rows of that order are affected.
                                    if (msglist.IndexOf(moBillNo) <= -1)
                                    {
                                        msglist.Add(moBillNo);
                                        var seqs = string.Join(",", dicdata.Select(s => s.GetDynamicValue<string>("Seq", null)));
                                        var logMeg = string.Format(ResManager.LoadKDString("{0}第{1}行", "015078000016306", SubSystemType.MFG), moBillNo, seqs);
                                        dicgrouplist.Add(logMeg);
                                    }
                                }
                                // msg is built here but shown later: at once for mode "3", inside
                                // the confirmation question for mode "2".
                                msg = string.Format(ResManager.LoadKDString("生产订单{0}的剩余数量小于领料套数", "015078000015921", SubSystemType.MFG), string.Join(",", dicgrouplist));

                                if (systemCalcCfg == "1")
                                {
                                    iscontrol = true;
                                }
                                else if (systemCalcCfg == "2")
                                {
                                    iscontrol = false;
                                    // The dialog result arrives later in a callback, so the question
                                    // is asked after the change-order check further down.
                                }
                                else if (systemCalcCfg == "3")
                                {
                                    // Mode "3" stops the split and shows the collected order rows.
                                    View.ShowErrMessage(string.Format(ResManager.LoadKDString("{0},禁止拆分行！", "015078000015923", SubSystemType.MFG), msg));
                                    return;
                                }
                            }
                        }


                        // The same distinct entry ids as moIds, passed to the service that
                        // returns, per entry id, the unaudited change orders raised against that
                        // entry.
                        var moids = selectDatas.Select(x => x.GetDynamicValue<long>("SplitMoEntryId", 0)).Distinct().ToList();

                        //未审核的生产订单变更单
                        var valiSfcDic = MOServiceHelper.GetMoChNotAuditDatas(Context, moids);
                        // Any selected row whose entry has an unaudited change order blocks the
                        // whole split; the message lists each affected order number with the
                        // change-order bill numbers found for it.
                        if (!ListUtils.IsEmpty(valiSfcDic))
                        {
                            var fBillNos = new List<string>();
                            var vaerroInfors = new List<string>();
                            IGrouping<long, DynamicObject> sfcValiDatas = null;
                            foreach (var data in selectDatas)
                            {
                                var moEntryId = data.GetDynamicValue<long>("SplitMoEntryId", 0);
                                var moBillNo = data.GetDynamicValue<string>("MoBillNo", null);
                                if (valiSfcDic.TryGetValue(moEntryId, out sfcValiDatas))
                                {
                                    var vaerroInfo = sfcValiDatas.Select(x => x.GetDynamicValue<string>("FBILLNO", null)).Distinct().ToList();
                                    // Change-order numbers are added only the first time an order
                                    // number is met, so two split rows on the same entry do not
                                    // repeat them.
                                    if (!fBillNos.Contains(moBillNo))
                                    {
                                        fBillNos.Add(moBillNo);
                                        vaerroInfors.AddRange(vaerroInfo);
                                    }
                                }
                            }
                            if (!ListUtils.IsEmpty(fBillNos))
                            {
                                View.ShowErrMessage(string.Format("拆分明细中生产订单{0}存在未审核的生产订单变更单{1},不允许拆分！", string.Join(",", fBillNos), string.Join(",", vaerroInfors)), "", MessageBoxType.Notice);
                                e.Cancel = true;
                                return;
                            }
                        }


                        // With confirmation mode "2" the question is asked now and the handler
                        // returns at once; on Yes the callback runs PickMtrlControlSplitRowCheck,
                        // which may ask again and create the orders from its own callback, and
                        // creates them here only when that check returns true.
                        if (!iscontrol)
                        {
                            View.ShowMessage(string.Format(ResManager.LoadKDString("{0}!请选择是否继续拆分行？", "015078000015922", SubSystemType.MFG), msg), MessageBoxOptions.YesNo, result1 =>
                            {
                                if (result1 == MessageBoxResult.Yes && this.PickMtrlControlSplitRowCheck(selectDatas, billHeadData, moIds, lgPrdOrgId))
                                {
                                    CreateTargetFormBill(selectDatas, billHeadData);
                                }
                            });
                            return;
                        }
                        // Without a pending question the picked-material control runs directly;
                        // false means it either refused or opened its own OK/Cancel question that
                        // creates the orders on OK.
                        bool checkPickMtrl = this.PickMtrlControlSplitRowCheck(selectDatas, billHeadData, moIds, lgPrdOrgId);
                        if (!checkPickMtrl)
                        {
                            e.Cancel = true;
                            iscontrol = false;
                            return;
                            
                        }

                        ///生产订单拆分
                        if (!iscontrol) return;
                        // Hands the selected rows and header to the background split; the grids
                        // are refreshed afterwards by AfterSplitCompleted.
                        CreateTargetFormBill(selectDatas, billHeadData);

                        break;
                    }
                //取消
                case "tbCancel":
                    {
                        // Closing raises BeforeClosed, which commits any network-control locks
                        // taken while picking orders.
                        View.Close();
                        break;
                    }
            }
        }

        /// <summary>
        /// F7选单前，设置过滤条件
        /// </summary>
        /// <param name="e">事件参数</param>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);

            // Bill types are filtered by generation type, entrusting organisations by business
            // relationship type 109, the order number field reopens the pull list, and the BOM
            // field is limited to the row's product in its target organisation.
            switch (e.FieldKey)
            {
                //单据类型
                case "FBillType":
                    BillTypeQuery(e);
                    break;

                //委托方
                case "FSubOrgId":
                    SubOrgIdQuery(e, 109);
                    break;
                case "FMOBillNO":
                    {
                        // Passing the row index makes BindMoEntity delete that order-grid row
                        // before adding the picked entries, so a pick from an existing row
                        // replaces it.
                        string row = e.Row.ToString();

                        ShowMoListForm(row);
                        break;
                    }

                case "FBOMID2":
                    {
                        // Only one BOM can be chosen for a split row.
                        e.DynamicFormShowParameter.MultiSelect = false;
                        string filterWhere = string.Empty;
                        DynamicObjectCollection cols = this.View.Model.DataObject["SpiltEntity"] as DynamicObjectCollection;

                        // 取拆分明细主产品及生产订单关联用料清单
                        var prdrow = cols[e.Row]["SplitMaterialID"] as DynamicObject;
                        long fPrdOrgId = cols[e.Row].GetDynamicValue<long>("EntryOrgId_Id", 0);

                        var mstID = prdrow.GetDynamicValue<long>("msterID", 0);

                        // Looks up the material that shares the row product's master id and
                        // belongs to the row's target organisation; when none exists the row's own
                        // material id is used. Example: a product whose master id also has
                        // material 11 in the target organisation gets BOMs of material 11.
                        var qpBomMa = new QueryBuilderParemeter
                        {
                            FormId = "BD_MATERIAL",
                            SelectItems = SelectorItemInfo.CreateItems("FMATERIALID"),
                            FilterClauseWihtKey = " FMASTERID=" + mstID + " AND FUSEORGID=" + fPrdOrgId + " "
                        };
                        var dyMaInfo = MFGServiceHelper.GetDynamicObjectCollection(this.Context, qpBomMa, null);
                        if (dyMaInfo.IsEmpty())
                        {
                            var prd = prdrow.GetDynamicValue<long>("Id", 0);
                            filterWhere = @"  FMATERIALID=" + prd + " ";
                        }
                        else
                        {
                            var prd = dyMaInfo.First().GetDynamicValue<long>("FMATERIALID", 0);
                            filterWhere = string.Format("FMATERIALID={0} ", prd);
                        }

                        // The use-organisation condition is added only when the row has a target
                        // organisation; with 0 the filter is on material alone.
                        if (fPrdOrgId != 0)
                        {
                            filterWhere = string.Format(filterWhere + " AND FUSEORGID={0} ", fPrdOrgId);
                        }
                        // Appends to any filter already present, joining with And when one exists.
                        e.ListFilterParameter.Filter += ObjectUtils.IsNullOrEmptyOrWhiteSpace(e.ListFilterParameter.Filter)
                            ? filterWhere
                            : " And " + filterWhere;

                        break;
                    }


            }
        }

        /// <summary>
        /// 数据更改事件中
        /// </summary>
        /// <param name="e">事件参数</param>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            switch (e.Field.Key)
            {
                //库存组织
                case "FStockOrgId":
                    {
                        long fStockOrgId = IxbeNo.Core.MFG.Utils.MFGBillUtil.GetValue<long>(this.Model, "FStockOrgId", e.Row);
                        // An unchanged value leaves dependent fields alone; a real change clears
                        // warehouse and location chosen under the previous stock organisation.
                        if (fStockOrgId.Equals(e.OldValue))
                        {
                            return;
                        }
                        else
                        {
                            this.Model.SetValue("FStockId", null, e.Row);
                            this.Model.SetValue("FStockLocId", null, e.Row);
                            return;
                        }
                    }
                //生成类型
                case "FGenerateType":
                    {
                        long fGenerateType = IxbeNo.Core.MFG.Utils.MFGBillUtil.GetValue<long>(this.Model, "FGenerateType", e.Row);
                        // On a real change the row's bill type is reset to one fixed bill type id
                        // for generation type 1 and to another fixed id for any other type, so a
                        // bill type picked for the previous generation type does not stay on the
                        // row.
                        if (fGenerateType.Equals(e.OldValue)) // 值未改变
                        {
                            return;
                        }
                        else
                        {
                            if (fGenerateType.Equals(1L))
                            {
                                this.Model.SetValue("FBillType", "281783bb73244d178d41ce550d877af0", e.Row);
                            }
                            else
                            {
                                this.Model.SetValue("FBillType", "93904bf745d84ae0ad08da30949754e0", e.Row);
                            }
                            return;
                        }
                    }
                //目标组织
                case "FEntryOrgId":
                    {
                        long fEntryOrgId = IxbeNo.Core.MFG.Utils.MFGBillUtil.GetValue<long>(this.Model, "FEntryOrgId", e.Row);
                        // A new target organisation clears workshop, BOM, routing and bill type,
                        // which all depend on the organisation.
                        if (!fEntryOrgId.Equals(e.OldValue)) // 值已改变
                        {
                            this.Model.SetValue("FWorkShopId2", null, e.Row);
                            this.Model.SetValue("FBOMID2", null, e.Row);
                            this.Model.SetValue("FRoutingId", null, e.Row);
                            this.Model.SetValue("FBillType", null, e.Row);
                        }
                        // Clearing the organisation ends here, after the dependent fields are
                        // wiped.
                        if (Convert.ToInt64(e.NewValue) == 0) return;
                        DynamicObjectCollection cols = this.View.Model.DataObject["SpiltEntity"] as DynamicObjectCollection;
                        var row = (cols[e.Row]["SplitMaterialID"] as DynamicObject);
                        var moBillNo = cols[e.Row].GetDynamicValue<string>("MoBillNo", null);
                        // Finds the target organisation's material for the same master id and
                        // writes it into FSplitMaterialID; when the product is not assigned there,
                        // an error names the order number and the row keeps its old material.
                        var mstID = row.GetDynamicValue<long>("msterID", 0);
                        var qpBomMa = new QueryBuilderParemeter
                        {
                            FormId = "BD_MATERIAL",
                            SelectItems = SelectorItemInfo.CreateItems("FMATERIALID"),
                            FilterClauseWihtKey = " FMASTERID=" + mstID + " AND FUSEORGID=" + Convert.ToInt64(e.NewValue) + " "
                        };
                        var dyMaInfo = MFGServiceHelper.GetDynamicObjectCollection(this.Context, qpBomMa, null);
                        if (dyMaInfo.IsEmpty())
                        {
                            View.ShowErrMessage(string.Format(ResManager.LoadKDString("编号{0}的生产订单主场品没有分配到该组织下，请分配后再拆分", "015078000017210", SubSystemType.MFG), moBillNo));

                            return;
                        }
                        var prd = dyMaInfo.First().GetDynamicValue<long>("FMATERIALID", 0);
                        this.Model.SetValue("FSplitMaterialID", prd, e.Row);
                        return;
                    }
                //采购组织        
                case "FPurorgId":
                    {
                        long fPurorgId = IxbeNo.Core.MFG.Utils.MFGBillUtil.GetValue<long>(this.Model, "FPurorgId", e.Row);
                        // A real change of purchase organisation clears the supplier chosen under
                        // the old one.
                        if (fPurorgId.Equals(e.OldValue)) // 值未改变
                        {
                            return;
                        }
                        else
                        {
                            this.Model.SetValue("FSupplierId", null, e.Row);
                            return;
                        }
                    }

                case "FQty2"://数量
                    {
                        // changeRow is the grid's current row while changeData comes from e.Row;
                        // SetTotalSplitQty works from the row data to find the order entry.
                        int changeRow = this.View.Model.GetEntryCurrentRowIndex("SpiltEntity");
                        var changeData = (this.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("SpiltEntity", null)[e.Row]);
                        // Recomputes the entry's total split quantity after each quantity edit and
                        // zeroes this row's quantity if it pushes the total past the limit.
                        SetTotalSplitQty(changeRow, changeData);
                        break;
                    }

                case "FSubOrgId":
                    {
                        // When the row's bill type is an entrusted production type, the stock-in
                        // owner follows the newly chosen entrusting organisation; for other bill
                        // types the owner is left as set.
                        DynamicObject changeData = (this.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("SpiltEntity", null)[e.Row]);
                        String BillTypeId = changeData.GetDynamicValue<String>("BillType_Id", null);
                        DynamicObject billTypeParam = BusinessDataServiceHelper.LoadBillTypePara(this.Context, "MoBillTypeParaSetting", BillTypeId, true);
                        if (!StringUtils.IsEmpty(BillTypeId))
                        {
                            bool isEntrust = billTypeParam.GetDynamicValue<bool>("IsEntrust", false);
                            if (isEntrust)
                            {
                                this.View.Model.SetValue("FStockInOwnerId", changeData.GetDynamicValue<long>("SubOrgId_Id", default(long)), e.Row);
                            }
                        }
                    }
                    break;
            }
        }


        /// <summary>
        /// 删除行后事件
        /// </summary>
        /// <param name="e">事件参数</param>
        public override void AfterDeleteRow(AfterDeleteRowEventArgs e)
        {
            base.AfterDeleteRow(e);

            switch (e.EntityKey)
            {
                case "FMoEntity":
                    {
                        //删除后同步删除拆分的明细               
                        string fMidEntryID = e.DataEntity.GetDynamicValue<string>("MoEntryId", null);
                        // Deleting an order-grid row also deletes every split row pointing at the
                        // same entry; the ids are compared as strings.
                        DynamicObjectCollection dyMoSplitLst = Model.DataObject["SpiltEntity"] as DynamicObjectCollection;

                        List<DynamicObject> delEntryInfo = new List<DynamicObject>();

                        foreach (var item in dyMoSplitLst)
                        {
                            string fMoid = ((object)item["SplitMoEntryId"]).ToString();
                            if (fMoid.Equals(fMidEntryID))
                            {
                                delEntryInfo.Add(item);
                            }
                        }

                        delEntryInfo.ForEach(delEntry =>
                        {

                            // Each row's index is looked up again just before its deletion because
                            // earlier deletions shift the positions.
                            this.Model.DeleteEntryRow("FSpiltEntity", dyMoSplitLst.IndexOf(delEntry));
                        });

                        // Commits the whole held network-control list, not only the lock of the
                        // deleted order.
                        if (networkCtrlResults != null)
                        {
                            //提交网控状态
                            MFGCommonUtil.DoCommitNetworkCtrl(View.Context, networkCtrlResults);
                        }
                    }
                    break;
                // Deleting a split row recomputes its entry's totals from the remaining rows; the
                // deleted row is used only to read its SplitMoEntryId.
                case "FSpiltEntity":
                    {
                        //重新计算合计拆分数量
                        this.SetTotalSplitQty(e.Row, e.DataEntity);
                    }
                    DynamicObjectCollection Qtys = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("SpiltEntity", null);

                    // When the last split row is gone, the inherit-BOM checkbox is enabled again.
                    if (ListUtils.IsEmpty(Qtys))
                    {
                        this.View.StyleManager.SetEnabled("FInheritancePpbom", "locked", true);
                    }
                    break;
            }
        }

        /// <summary>
        /// 更新数据之前
        /// </summary>
        /// <param name="e">事件参数</param>
        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            base.BeforeUpdateValue(e);
            // Runs before the new value is written, so cancelling here leaves the old value in
            // place.
            switch (e.Key)
            {
                // The check runs for any new generation type value: if the row's product does not
                // allow subcontracting (IsSubContract on its first MaterialBase row) the change is
                // cancelled with an error; rows without a product accept the change.
                case "FGenerateType":
                    var cols = this.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("SpiltEntity", null);
                    var row = cols[e.Row];
                    var material = row.GetDynamicValue<DynamicObject>("SplitMaterialID", null);
                    if (ObjectUtils.IsNullOrEmpty(material)) return;
                    var matNumber = material.GetDynamicValue<string>("Number", null);
                    var subOrder = material.GetDynamicValue<DynamicObjectCollection>("MaterialBase", null).First();
                    var isPurchase = subOrder.GetDynamicValue<bool>("IsSubContract", false);
                    if (isPurchase)
                    {
                        return;
                    }
                    View.ShowErrMessage(string.Format(ResManager.LoadKDString("产品编码为{0}的物料基本页签没有勾选允许委外，不能拆分成委外订单!","015078000036394",SubSystemType.MFG), matNumber));
                    e.Cancel = true;
                    break;


                // e.Value may be a plain organisation id or an organisation object, so both forms
                // are handled; only the object form supplies a number for the error message.
                case "FEntryOrgId":
                    var cols1 = this.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("SpiltEntity", null);
                    var row1 = cols1[e.Row];
                    var material1 = row1.GetDynamicValue<DynamicObject>("SplitMaterialID", null);
                    if (ObjectUtils.IsNullOrEmpty(material1)) return;
                    var matNumber1 = material1.GetDynamicValue<string>("Number", null);
                    var mstID = material1.GetDynamicValue<long>("msterID", 0);

                    long meterialOrg = 0;
                    long meterialDt = 0;
                    string meterialOrgNum = string.Empty;

                    if (long.TryParse(Convert.ToString(e.Value), out meterialOrg))
                    {
                        meterialDt = meterialOrg;
                    }
                    else
                    {
                        meterialDt = (e.Value as DynamicObject).GetDynamicValue<long>("Id", 0);
                        meterialOrgNum = (e.Value as DynamicObject).GetDynamicValue<string>("Number", null);
                    }

                    var qpBomMa = new QueryBuilderParemeter
                    {
                        FormId = "BD_MATERIAL",
                        SelectItems = SelectorItemInfo.CreateItems("FMATERIALID"),
                        FilterClauseWihtKey = " FMASTERID=" + mstID + " AND FUSEORGID=" + meterialDt + " "
                    };

                    var dyMaInfo = MFGServiceHelper.GetDynamicObjectCollection(Context, qpBomMa, null);
                    // Cancels the new organisation when no material with the same master id exists
                    // under it, so DataChanged does not receive an organisation lacking the
                    // product.
                    if (dyMaInfo.IsEmpty())
                    {
                        View.ShowErrMessage(string.Format(ResManager.LoadKDString("产品编码{0}的物料在组织{1}中不存在，不允许拆分成该组织订单", "015078000036395", SubSystemType.MFG), matNumber1, meterialOrgNum));
                        e.Cancel = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// 界面绑定数据，可以在调用界面属性SetValue方法函数前调用，常用于个性化界面例如拆分，转换，展开，合并 界面，用于在界面数据初始前改变数据
        /// </summary>
        /// <param name="e">事件参数</param>
        public override void BeforeBindData(EventArgs e)
        {
            base.BeforeBindData(e);
            // Preloading happens only when the opener passed parameters.
            if (dictionaryObj.IsEmpty()) return;
            object paramMoEntryIds = null;
            dictionaryObj.TryGetValue("MoEntryIds", out paramMoEntryIds);
            if (!ObjectUtils.IsNullOrEmpty(paramMoEntryIds))
            {
                // The parameter must be a List<long>; the ids are turned into strings because the
                // binding helpers take string ids.
                var lgMoEntryIdLst = (paramMoEntryIds as List<long>).ConvertAll<string>(delegate (long f) { return f.ToString(); });
                string row = string.Empty;
                // Order grid first and split grid second, because BindSplitEntity copies the
                // splittable quantities from the order rows; LockFieldByHead runs last so the
                // header lock reflects the new row count.
                BindMoEntity(lgMoEntryIdLst, row);
                BindSplitEntity(lgMoEntryIdLst);
                LockFieldByHead();
            }
        }

        /// <summary>
        /// 表体按钮点击事件
        /// </summary>
        /// <param name="e">事件参数</param> 
        public override void EntryBarItemClick(BarItemClickEventArgs e)
        {
            base.EntryBarItemClick(e);
            // The key is compared in upper case, so any casing of the batch-add key starts
            // BatchSplitRow for the grid that raised the click.
            switch (e.BarItemKey.ToUpper())
            {
                case "TBBATCHADD":
                    this.BatchSplitRow(e.ParentKey);
                    return;
            }
        }

        /// <summary>
        /// 关闭事件
        /// </summary>
        /// <param name="e">事件参数</param> 
        public override void BeforeClosed(BeforeClosedEventArgs e)
        {
            base.BeforeClosed(e);
            // Commits the network-control locks gathered by ShowMoListForm when the form closes;
            // nothing happens if no order was picked.
            if (networkCtrlResults != null)
            {
                //提交网控状态
                MFGCommonUtil.DoCommitNetworkCtrl(View.Context, networkCtrlResults);
            }

        }


        /// <summary>
        /// 当双击界面手工插入的生产订单行
        /// </summary>
        /// <param name="e">事件参数</param> 
        public override void EntityRowDoubleClick(EntityRowClickEventArgs e)
        {
            base.EntityRowDoubleClick(e);
            switch (e.Key)
            {
                // Double-clicking an order-grid row adds a split row for that entry unless one
                // already exists; the new row starts with zero quantities for the user to fill in.
                case "FMOENTITY":
                    {
                        var row = (Model.DataObject["MoEntity"] as DynamicObjectCollection)[e.Row];
                        var MoEntryID = row.GetDynamicValue<long>("MoEntryId", 0);
                        var colspt = Model.DataObject["SpiltEntity"] as DynamicObjectCollection;
                        // 判断是否已经有相同的明细数据存在，重复就无需插入
                        var splitmoentryIds = colspt.Select(x => x.GetDynamicValue<long>("SplitMoEntryId", 0)).Distinct().ToList();
                        if (splitmoentryIds.Contains(MoEntryID)) return;

                        var moentryIds = new List<string> { MoEntryID.ToString() };
                        // Fetches split-row data for this one entry in the same shape
                        // BindSplitEntity uses, then resolves its reference fields against the
                        // split entity type.
                        var dyMoInfo = MoBillSplitServiceHelper.GetMoOrderInfo(this.Context, moentryIds, "FSpiltEntity");
                        if (dyMoInfo.IsEmpty()) return;
                        var metaData = MetaDataServiceHelper.Load(View.Context, "PRD_MoSplit", true) as FormMetadata;
                        var entry = metaData.BusinessInfo.GetEntryEntity("FSpiltEntity");
                        DBServiceHelper.LoadReferenceObject(View.Context, dyMoInfo.ToArray(), entry.DynamicObjectType, false);
                        var cols = View.Model.GetEntityDataObject(entry);
                        // The rows are added between BeginIniti and EndIniti and the grid is
                        // refreshed once afterwards.
                        Model.BeginIniti();
                        var dyMoEntyes = Model.DataObject.GetDynamicValue<DynamicObjectCollection>("MoEntity", null);
                        var dictDyMoEntryAllDatas = dyMoEntyes.ToDictionary(o => o.GetDynamicValue<long>("MoEntryId", 0));
                        foreach (var data in dyMoInfo)
                        {
                            data.SetDynamicObjectItemValue("BaseSplitQty", 0);
                            data.SetDynamicObjectItemValue("Qty", 0);
                            cols.Add(data);
                        }
                        // Renumbers every split row from 1 so Seq matches position after the
                        // append; CalcDateWithCalendar takes Seq minus 1 as the row index.
                        FillSeq(cols);
                        Model.EndIniti();
                        View.UpdateView("FSpiltEntity");
                        break;
                    }
            }
        }
        #endregion

        #region 方法

        /// <summary>
        /// 工序计划的校验
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="moeIdLst">生产订单的明细内码</param>
        private Dictionary<long, IGrouping<long, DynamicObject>> ValidateLowerOperPlaning(Context ctx, List<long> moeIdLst)
        {
            // Returns audited operation plannings (document status 'C') grouped by order entry id;
            // an empty input list returns an empty map without querying.
            Dictionary<long, IGrouping<long, DynamicObject>> retVal = new Dictionary<long, IGrouping<long, DynamicObject>>();
            if (moeIdLst.IsEmpty()) return retVal;
            List<string> lstSelector = new List<string>();
            lstSelector.Add("FMOENTRYID");//生产订单表体内码  
            lstSelector.Add("FMONumber");// 生产订单号
            lstSelector.Add("FMOEntrySeq");//序号
            var qPara = new QueryBuilderParemeter()
            {
                FormId = "SFC_OperationPlanning",
                SelectItems = SelectorItemInfo.CreateItems(lstSelector.ToArray()),
                FilterClauseWihtKey = " FDOCUMENTSTATUS = 'C' "
            };

            // The entry ids go in as a table-valued parameter joined as "ts" on FMOEntryId, so the
            // filter text does not grow with the number of ids.
            string strSQLWithCardinality = StringUtils.GetSqlWithCardinality(moeIdLst.Distinct().Count(), "@MoEntryIds", 1, true);
            qPara.ExtJoinTables.Add(new ExtJoinTableDescription
            {
                FieldName = "FID",
                ScourceKey = "FMOEntryId",
                TableName = strSQLWithCardinality,
                TableNameAs = "ts"
            });
            List<SqlParam> lstSqlParams = new List<SqlParam>()
            {
                new SqlParam("@MoEntryIds", KDDbType.udt_inttable, moeIdLst.Distinct().ToArray())
            };
            DynamicObjectCollection doc = QueryServiceHelper.GetDynamicObjectCollection(Context, qPara, lstSqlParams);
            if (doc.IsEmpty()) return retVal;
            // Each map value holds all planning rows of one order entry, keyed by FMOENTRYID.
            retVal = doc.GroupBy(x => x.GetDynamicValue<long>("FMOENTRYID", 0)).ToDictionary(x => x.Key);
            return retVal;
        }

        /// <summary>
        /// 委托方过滤：按业务关系过滤与目标组织有委托关系的组织
        /// </summary>
        /// <param name="e">事件参数</param>
        /// <param name="bizRelationshipTypeId">业务关系类型</param>
        private void SubOrgIdQuery(BeforeF7SelectEventArgs e, long bizRelationshipTypeId)
        {
            // The relation organisation is the row's target organisation, so only organisations
            // holding a relationship of the given type with it are offered; both inlined values
            // are numbers.
            DynamicObjectCollection colDy = this.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("SpiltEntity", null);
            long lgOrgid = colDy[e.Row].GetDynamicValue<long>("EntryOrgId_Id", 0);
            string oqlFilter =
                $@"EXISTS
                                                    (SELECT *
                                                     FROM T_ORG_BIZRELATION TOB
                                                     INNER JOIN T_ORG_BIZRELATIONENTRY TOBE
                                                     ON TOB.FBIZRELATIONID = TOBE.FBIZRELATIONID
                                                     WHERE FBRTYPEID = {bizRelationshipTypeId} AND TOBE.FORGID =T0.FORGID AND TOBE.FRELATIONORGID = {lgOrgid}) ";
            e.ListFilterParameter.Filter += ObjectUtils.IsNullOrEmptyOrWhiteSpace(e.ListFilterParameter.Filter)
                   ? oqlFilter
                   : " And " + oqlFilter;
        }

        /// <summary>
        /// 设置字段的是否可编辑
        /// </summary>
        /// <param name="row">行数据</param>
        private void SetEnbleField(DynamicObject row)
        {
            // For generation type "1" the bill type decides: an entrusted type enables target and
            // entrusting organisations and fixes the stock-in owner to the entrusting
            // organisation; a non-entrusted type forces the target organisation to the header
            // production organisation, clears and locks the entrusting organisation, and frees the
            // owner. Any other generation type only frees the owner.
            string fGenerateType = row.GetDynamicValue<string>("GenerateType", null);
            if (fGenerateType.Equals("1"))
            {
                string fBillType = row.GetDynamicValue<string>("BillType_Id", null);
                DynamicObject billTypeParam = BusinessDataServiceHelper.LoadBillTypePara(this.Context, "MoBillTypeParaSetting", fBillType, true);
                // With no bill type chosen yet, nothing is changed.
                if (!StringUtils.IsEmpty(fBillType))
                {
                    bool isEntrust = billTypeParam.GetDynamicValue<bool>("IsEntrust", false);
                    if (isEntrust)
                    {
                        IxbeNo.Core.MFG.Utils.MFGBillUtil.SetEnabled(View, "FEntryOrgId", row, true);
                        IxbeNo.Core.MFG.Utils.MFGBillUtil.SetEnabled(View, "FSubOrgId", row, true);
                        //设置入库货主字段值
                        IxbeNo.Core.MFG.Utils.MFGBillUtil.SetValue(View, "FStockInOwnerId", row, row.GetDynamicValue<long>("SubOrgId_Id", default(long)));
                        IxbeNo.Core.MFG.Utils.MFGBillUtil.SetEnabled(View, "FStockInOwnerId", row, false);

                        return;
                    }
                    else
                    {

                        IxbeNo.Core.MFG.Utils.MFGBillUtil.SetEnabled(View, "FEntryOrgId", row, false);
                        IxbeNo.Core.MFG.Utils.MFGBillUtil.SetValue(View, "FEntryOrgId", row, Model.DataObject["PrdOrgId_Id"]);
                        IxbeNo.Core.MFG.Utils.MFGBillUtil.SetEnabled(View, "FSubOrgId", row, false);
                        IxbeNo.Core.MFG.Utils.MFGBillUtil.SetValue(View, "FSubOrgId", row, null);


                        //设置入库货主可以修改
                        IxbeNo.Core.MFG.Utils.MFGBillUtil.SetEnabled(View, "FStockInOwnerId", row, true);
                        return;
                    }
                }
            }
            else
            {//委外的
                IxbeNo.Core.MFG.Utils.MFGBillUtil.SetEnabled(View, "FStockInOwnerId", row, true);     //设置入库货主可以修改
            }
        }

        /// <summary>
        /// 根据生成类型过滤单据类型
        /// </summary>
        /// <param name="e">元素事件参数</param>
        private void BillTypeQuery(BeforeF7SelectEventArgs e)
        {
            // Both branches offer audited bill types of one target form with single selection:
            // PRD_MO for generation type "1", SUB_SUBREQORDER otherwise.
            DynamicObjectCollection cols = this.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("SpiltEntity", null);
            string fGenerateType = cols[e.Row].GetDynamicValue<string>("GenerateType", null);
            string formId = string.Empty;
            if (fGenerateType.Equals("1"))
            {
                formId = "PRD_MO";
                e.DynamicFormShowParameter.MultiSelect = false;
                e.ListFilterParameter.Filter += string.Format(" FBILLFORMID='{0}' AND FDOCUMENTSTATUS='C' ", formId);
            }
            else
            {
                formId = "SUB_SUBREQORDER";
                e.DynamicFormShowParameter.MultiSelect = false;
                e.ListFilterParameter.Filter += string.Format(" FBILLFORMID='{0}' AND FDOCUMENTSTATUS='C' ", formId);
            }
        }

        /// <summary>
        /// 根据单据类型参数获取单据类型
        /// </summary>
        /// <param name="formId">单据类型</param>
        /// <param name="type">investType类型</param>
        /// <param name="paramId">参数id</param>
        /// <returns></returns>
        private List<string> GetFilter(string formId, string type, string paramId)
        {
            // Returns the ids of bill types available to the current user for formId whose
            // parameter object (paramId) has the property named by type equal to "1". Example: of
            // three available types, only those with "1" in that property are returned.
            var user = PRDSystemParaServiceHelper.GetBillTypeUserParam(Context, formId);//取得当前用户可用的单据类型
            var usertype = user.Select(x => x.GetDynamicValue<string>("BILLTYPEID", null)).ToList();
            var billtype = new List<string>();
            foreach (var billTypeId in usertype)
            {
                DynamicObject dyBillType = BusinessDataServiceHelper.LoadBillTypePara(Context, paramId, billTypeId, true);//加载单据类型参数
                var dyninstType = dyBillType.GetDynamicValue<string>(type, null);//取出investtype属性

                if (dyninstType == "1")
                {
                    billtype.Add(billTypeId);
                }
            }
            return billtype;
        }

        /// <summary>
        /// 生产订单选单界面
        /// </summary>
        /// <param name="row">行ID</param>
        private void ShowMoListForm(string row)
        {
            //验证生产订单的查看权限
            bool permission = ValidatePermission();
            // Without view permission on production orders the list is not opened;
            // ValidatePermission has already shown the notice.
            if (!permission)
            {
                return;
            }

            //构造选单界面显示参数
            var listShowParam = new ListSelBillShowParameter();
            // A lookup list of production orders checked against the same permission item as
            // ValidatePermission, filtered by GetMoFilter and ordered by bill number descending.
            listShowParam.FormId = "PRD_MO";
            listShowParam.PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad";
            listShowParam.IsShowApproved = true;
            listShowParam.IsLookUp = true;
            listShowParam.ListFilterParameter = new ListRegularFilterParameter()
            {
                Filter = GetMoFilter(),
                OrderBy = "FBILLNO DESC ",
                SelectFields = new List<string> { "FPRDORGID", "FENTRUSTORGID", "FCONVEYDATE" }
            };
            View.ShowForm(listShowParam, result =>
            {
                // Nothing happens when the list is closed without a selection.
                if (result != null && result.ReturnData != null && (result.ReturnData as ListSelectedRowCollection).Count > 0)
                {
                    ///点击确认后得到的结果，得到的结果有PrimayKeyValue（目的订单ID），EntryPrimaryKeyValue（目的订单ID + EntryId）
                    var selectResult = (ListSelectedRowCollection)result.ReturnData;
                    // Entry primary keys are the order entry ids; the split works per entry, so a
                    // selection without entries gives an empty list and an error.
                    var selResultMoEntryId = selectResult.GetEntryPrimaryKeyValues().ToList();//得到选取的生产订单明细表的EntryId

                    //选择的明细行为空，提示用户需要选择明细行
                    if (ListUtils.IsEmpty(selResultMoEntryId))
                    {
                        View.ShowErrMessage(ResManager.LoadKDString("选单界面过滤请勾选明细！","015078000036405",SubSystemType.MFG));
                        return;
                    }

                    //选择的明细行不为空，绑定明细生产订单明细表体的数据
                    BindMoEntity(selResultMoEntryId, row);
                    // Same binding order as BeforeBindData: order grid, split grid, then header
                    // lock.
                    BindSplitEntity(selResultMoEntryId);
                    //根据表头信息加锁
                    LockFieldByHead();

                    //网控整单
                    if (this.networkCtrlResults == null)
                    {
                        // Created on first use and grown across pulls, so every lock taken during
                        // the session is committed together later.
                        this.networkCtrlResults = new List<NetworkCtrlResult>();
                    }
                    FormMetadata metadata = (FormMetadata)MetaDataServiceHelper.Load(this.View.Context, "PRD_MO", true);
                    // One network-control request per order header; several entries of one order
                    // share the same key.
                    Dictionary<object, string> primaryKeyBillNos = new Dictionary<object, string>();
                    foreach (var selRow in selectResult)
                    {
                        if (!primaryKeyBillNos.Keys.Contains(selRow.PrimaryKeyValue))
                        {
                            primaryKeyBillNos.Add(selRow.PrimaryKeyValue, selRow.BillNo);
                        }
                    }
                    // The local list holds only this pull's results and is appended to the field.
                    List<NetworkCtrlResult> networkCtrlResults = MFGServiceHelper.DoStartNetworkCtrl(this.Context, metadata.BusinessInfo, primaryKeyBillNos);

                    if (!networkCtrlResults.IsEmpty())
                    {
                        this.networkCtrlResults.AddRange(networkCtrlResults);
                    }
                }
            });
        }

        /// <summary>
        /// 取得生产订单过滤条件
        /// </summary>
        /// <returns>生产订单过滤条件</returns>
        private string GetMoFilter()
        {
            StringBuilder filterStr = new StringBuilder();
            // Fixed literal conditions: FPRODUCTTYPE 1, FDOCUMENTSTATUS 'C', FCancelStatus other
            // than 'B', FStatus 2, 3 or 4, and FIsSuspend '0'.
            filterStr.AppendLine(string.Format(" FPRODUCTTYPE ='{0}' AND FDOCUMENTSTATUS='{1}' AND FCancelStatus != '{2}'  AND FStatus in ('{3}','{4}','{5}') AND FIsSuspend ='0'  ",
                1, 'C', 'B', 2, 3, 4));
            // Keeps orders whose quantity still exceeds FREPQUASELAUXQTY and also the sum of the
            // four stock-in selected quantities.
            filterStr.AppendLine(" AND FQTY> FREPQUASELAUXQTY AND FQTY>(FSTOCKINSCRAPSELQTY+FSTOCKINFAILSELAUXQTY+FSTOCKINQUASELAUXQTY+FSTOCKINREMADESELQTY ) "); //过滤出可供参照的生产订单
            //查询条件：生产组织、车间、工作组、计划员
            long prdOrgId = Model.DataObject["PrdOrgId_Id"].ConvertTo<long>(0L);
            long headWorkShop = Model.DataObject["HeadWorkShopID_Id"].ConvertTo<long>(0L);
            long workGroup = Model.DataObject["WorkGroupId_Id"].ConvertTo<long>(0L);
            long planer = Model.DataObject["PlannerID_Id"].ConvertTo<long>(0L);
            // Each header condition is added only when its field is set; an unset field (0) adds a
            // blank line instead.
            filterStr.AppendLine(prdOrgId == 0 ? " " : string.Format(" AND FPRDORGID={0}", prdOrgId));
            filterStr.AppendLine(headWorkShop == 0 ? " " : string.Format(" AND FWORKSHOPID={0}", headWorkShop));
            filterStr.AppendLine(workGroup == 0 ? " " : string.Format(" AND FWORKGROUPID={0}", workGroup));
            filterStr.AppendLine(planer == 0 ? " " : string.Format(" AND FPLANNERID={0}", planer));

            //过滤掉选择过的生产订单
            DynamicObjectCollection colMo = Model.DataObject["MoEntity"] as DynamicObjectCollection;
            if (!colMo.IsEmpty())
            {
                List<long> moEntryId = colMo.Select(x => x.GetDynamicValue<long>("MoEntryId", default(long))).ToList();
                // Already loaded entries are excluded; entries 101 and 102 give
                // FTreeEntity_FEntryId NOT IN ('101','102').
                filterStr.AppendLine(string.Format(" AND FTreeEntity_FEntryId NOT IN ('{0}')", string.Join<long>("','", moEntryId)));
            }

            //过滤网控锁定
            var moIds = MoBillSplitServiceHelper.GetMoNetworkCtrl(this.Context, "4981e167322045f0807135140e554b54");
            // Orders that GetMoNetworkCtrl reports for the fixed control id are excluded by header
            // FID.
            if (!ListUtils.IsEmpty(moIds))
            {
                filterStr.AppendLine(string.Format(" AND FID NOT IN ('{0}')", string.Join("','", moIds)));
            }
            return filterStr.ToString();
        }

        /// <summary>
        /// 根据表头信息加锁
        /// </summary>
        private void LockFieldByHead()
        {
            // With no split rows the header fields (organisation, workshop, planner, work group,
            // split type, inherit flag) are enabled; with any split row they are disabled, so the
            // header cannot change under rows loaded with it.
            int count = Model.GetEntryRowCount("FSpiltEntity");
            if (count <= 0)
            {
                View.StyleManager.SetEnabled("FPrdOrgId", "locked", true);
                this.View.StyleManager.SetEnabled("FHeadWorkShopID", "locked", true);
                this.View.StyleManager.SetEnabled("FPlannerID", "locked", true);
                this.View.StyleManager.SetEnabled("FWorkGroupId", "locked", true);
                View.StyleManager.SetEnabled("FMoSplitType", "locked", true);
                View.StyleManager.SetEnabled("FInheritancePpbom", "locked", true);
                return;
            }
            View.StyleManager.SetEnabled("FPrdOrgId", "locked", false);
            this.View.StyleManager.SetEnabled("FHeadWorkShopID", "locked", false);
            this.View.StyleManager.SetEnabled("FPlannerID", "locked", false);
            this.View.StyleManager.SetEnabled("FWorkGroupId", "locked", false);
            View.StyleManager.SetEnabled("FMoSplitType", "locked", false);
            View.StyleManager.SetEnabled("FInheritancePpbom", "locked", false);
        }

        /// <summary>
        /// 绑定拆分明细页签数据
        /// </summary>
        /// <param name="lgMoEntryIdLst">生产订单明细表的内码</param>
        private void BindSplitEntity(List<string> lgMoEntryIdLst)
        {
            var selectProperty = "FSpiltEntity";

            // Retrieves split-row data for the given entries; nothing is bound when the service
            // returns none.
            var dySpitlEntyLst = MoBillSplitServiceHelper.GetMoOrderInfo(this.Context, lgMoEntryIdLst, selectProperty);
            if (dySpitlEntyLst.IsEmpty()) return;
            var metaData = MetaDataServiceHelper.Load(View.Context, "PRD_MoSplit", true) as FormMetadata;
            var entry = metaData.BusinessInfo.GetEntryEntity(selectProperty);
            // Resolves reference fields on the raw rows against the split entity type before they
            // join the model.
            DBServiceHelper.LoadReferenceObject(View.Context, dySpitlEntyLst.ToArray(), entry.DynamicObjectType, false);
            var cols = View.Model.GetEntityDataObject(entry);
            Model.BeginIniti();
            var dyMoEntyes = Model.DataObject.GetDynamicValue<DynamicObjectCollection>("MoEntity", null);
            // Order-grid rows keyed by entry id, skipping id 0; ToDictionary needs each non-zero
            // entry id to appear only once in the grid.
            var dictDyMoEntryAllDatas = dyMoEntyes.Where(x => x.GetDynamicValue<long>("MoEntryId", 0) != 0).
                ToDictionary(o => o.GetDynamicValue<long>("MoEntryId", 0));
            foreach (var data in dySpitlEntyLst)
            {
                long fMoEntryId = data.GetDynamicValue<long>("SplitMoEntryId", 0);
                DynamicObject currentRe = null;
                // Relies on BindMoEntity having added the matching order row; the split row starts
                // with that row's splittable quantity, e.g. SplitQty 70 gives Qty 70, while an
                // order with nothing reported or stocked in has SplitQty 0 and starts at 0.
                dictDyMoEntryAllDatas.TryGetValue(fMoEntryId, out currentRe);
                data.SetDynamicObjectItemValue("Qty", currentRe.GetDynamicValue<decimal>("SplitQty", 0));   //数量
                data.SetDynamicObjectItemValue("BaseSplitQty", currentRe.GetDynamicValue<decimal>("BaseSpiltQty", 0)); //基本单位数量
                cols.Add(data);
            }
            FillSeq(cols);
            Model.EndIniti();
            View.UpdateView("FSpiltEntity");
        }

        /// <summary>
        /// 重新排序
        /// </summary>
        /// <param name="entity">分录实体</param>
        private void FillSeq(DynamicObjectCollection entity)
        {
            // Sequences follow collection order from 1; after removing the second of three rows
            // the remaining two get 1 and 2.
            int seq = 1;
            foreach (DynamicObject e in entity)
            {
                e.SetDynamicObjectItemValue("Seq", seq);
                seq++;
            }
        }

        /// <summary>
        /// 绑定生产订单明细表的数据
        /// </summary>
        /// <param name="lgMoEntryIdLst">生产订单明细表的内码</param>
        /// <param name="row">需替换的行号</param>
        private void BindMoEntity(List<string> lgMoEntryIdLst, string row)
        {
            var selectProperty = "FMoEntity";
            var dyMoInfo = MoBillSplitServiceHelper.GetMoOrderInfo(this.Context, lgMoEntryIdLst, selectProperty);
            if (dyMoInfo.IsEmpty()) return;
            var metaData = MetaDataServiceHelper.Load(View.Context, "PRD_MoSplit", true) as FormMetadata;
            var entry = metaData.BusinessInfo.GetEntryEntity(selectProperty);
            DBServiceHelper.LoadReferenceObject(View.Context, dyMoInfo.ToArray(), entry.DynamicObjectType, false);
            var cols = View.Model.GetEntityDataObject(entry);
            // A non-empty row index removes that order-grid row first, so a pick from an existing
            // row replaces it; the index is parsed as a 16-bit integer.
            if (!StringUtils.IsEmpty(row))
            {
                View.Model.DeleteEntryRow("FMoEntity", Convert.ToInt16(row));
            }
            Model.BeginIniti();
            foreach (var data in dyMoInfo)
            {
                var Qty = data.GetDynamicValue<decimal>("Qty", 0);//数量
                var BaseQty = data.GetDynamicValue<decimal>("BaseQty", 0);//基本单位数量
                var RptQty = data.GetDynamicValue<decimal>("RptQty", 0);
                var BaseRptQty = data.GetDynamicValue<decimal>("BaseRptQty", 0);//基本单位已汇报数量
                var StockInQty = data.GetDynamicValue<decimal>("StockInQty", 0);
                var BaseStockInQty = data.GetDynamicValue<decimal>("BaseStockInQty", 0);//基本单位已入库数量

                // 没有已报回数和入库数 时，是可拆分数是全部数量（先清0）                
                if (RptQty == 0 && StockInQty == 0)
                {
                    // With nothing reported or stocked in, the splittable quantity and both totals
                    // are 0; SetTotalSplitQty and AfterSplitCompleted then treat the full order
                    // quantity as the limit.
                    data.SetDynamicObjectItemValue("SplitQty", 0);  //拆分数量
                    data.SetDynamicObjectItemValue("BaseSpiltQty", 0);//基本单位拆分数量
                    data.SetDynamicObjectItemValue("TotalSpiltQty", 0);
                    data.SetDynamicObjectItemValue("BaseTotalSpiltQty", 0);
                }
                else // 否则是 数量 - 已报回 和 数量 - 入库 的小 的 数据 
                {
                    // Otherwise the splittable quantity is the smaller of quantity minus reported
                    // and quantity minus stocked in, and the totals start at the same value.
                    // Example: Qty 100, RptQty 30, StockInQty 20 give 70 and 80, so 70; base
                    // quantities follow the same rule on their own fields.
                    var spiltQty = Qty - RptQty > Qty - StockInQty ? Qty - StockInQty : Qty - RptQty;
                    var baseSpiltQty = BaseQty - BaseRptQty > BaseQty - BaseStockInQty ? BaseQty - BaseStockInQty : BaseQty - BaseRptQty;
                    data.SetDynamicObjectItemValue("SplitQty", spiltQty);  //拆分数量
                    data.SetDynamicObjectItemValue("BaseSpiltQty", baseSpiltQty);//基本单位拆分数量
                    data.SetDynamicObjectItemValue("TotalSpiltQty", spiltQty);
                    data.SetDynamicObjectItemValue("BaseTotalSpiltQty", baseSpiltQty);
                }
                // All order rows are added inside one init block and the grid is refreshed once
                // after the loop.
                cols.Add(data);
            }


            Model.EndIniti();
            View.UpdateView(selectProperty);
        }

        /// <summary>
        /// 校验权限
        /// </summary>
        private bool ValidatePermission()
        {
            // Uses the same permission item id as the pull list; the notice is shown here, so
            // callers only need the boolean.
            bool hasPermission = true;

            //校验生产订单的查看权限
            hasPermission = MFGCommonUtil.AuthPermissionBeforeShowF7Form(this.View, "PRD_MO", "6e44119a58cb4a8e86f6c385e14a17ad");
            if (!hasPermission)
            {
                View.ShowMessage(ResManager.LoadKDString("没有生产订单的“查看”权限！","015078000018911",SubSystemType.MFG), MessageBoxType.Notice);
                hasPermission = false;
            }

            return hasPermission;
        }

        /// <summary>
        /// 设置当前组织
        /// 如果当前登录组织具有生产组织内容，默认为当前组织
        /// </summary>
        /// <param name="fieldKey">当前组织字段</param>
        private void InitPrdOrgId(string fieldKey)
        {
            //获得当前登陆组织信息
            OrganizationInfo curOrgInfo = this.Context.CurrentOrganizationInfo;
            // The login organisation becomes the default only when its function ids contain 104;
            // otherwise the field keeps its value.
            if (curOrgInfo.FunctionIds.Contains(104L))

                this.View.Model.SetValue(fieldKey, curOrgInfo.ID);
        }

        /// <summary>
        /// 批量拆分行
        /// </summary>
        /// <param name="parentKey">单据体标识</param>
        private void BatchSplitRow(string parentKey)
        {
            // The current row comes from the grid that raised the click, while the row data is
            // read from FSpiltEntity at that index.
            int curRowIndex = this.View.Model.GetEntryCurrentRowIndex(parentKey);
            Entity entity = this.View.BusinessInfo.GetEntryEntity("FSpiltEntity");
            DynamicObject entityData = this.View.Model.GetEntityDataObject(entity, curRowIndex);
            if (entityData == null) return;
            //没有数量的行不拆分
            if (entityData.GetDynamicValue<decimal>("Qty", 0) <= 0)
            {
                // Rows without a positive quantity are not split.
                return;
            }

            // The batch-split dialog is modal, receives the whole row object and answers through
            // the callback.
            DynamicFormShowParameter formParameter = new DynamicFormShowParameter();
            formParameter.Resizable = false;
            formParameter.OpenStyle.ShowType = ShowType.Modal;
            formParameter.FormId = "PRD_MO_BATCHSPLIT";
            formParameter.CustomComplexParams.Add("SplitEntityData", entityData);

            this.View.ShowForm(formParameter, result =>
            {
                DynamicObject backParam = result.ReturnData as DynamicObject;//带回的参数
                if (backParam == null)
                    return;
                // SplitQty in the reply is the quantity being divided and Qty is the quantity for
                // each new row.
                decimal curRowQty = backParam.GetDynamicValue<decimal>("SplitQty", 0);//当前行数量
                decimal curRowMainQty = backParam.GetDynamicValue<decimal>("Qty", 0);//每行拆分数量

                int rowCount = backParam.GetDynamicValue<int>("RowCount", 0);
                // One new row equal to the whole quantity would only duplicate the current row, so
                // nothing changes.
                if (rowCount == 1 && curRowMainQty == curRowQty) return;
                DynamicObjectCollection dyMoSplitLst = this.View.Model.GetEntityDataObject(entity);
                // Converts from the row's split unit to the product's base unit so each new row
                // gets a matching BaseSplitQty.
                GetUnitConvertRateArgs args = new GetUnitConvertRateArgs();
                args.MaterialId = entityData.GetDynamicValue<long>("SplitMaterialID_Id", 0);
                args.MasterId = entityData.GetDynamicValue<DynamicObject>("SplitMaterialID", null).GetDynamicValue<long>("MsterId", 0);
                args.SourceUnitId = entityData.GetDynamicValue<long>("SplitUnitID_Id", 0);
                args.DestUnitId = entityData.GetDynamicValue<DynamicObject>("SplitMaterialID", null).GetDynamicValue<DynamicObjectCollection>("MaterialBase", null).First().GetDynamicValue<long>("BaseUnitId_Id", 0);
                UnitConvert unitConvert = UnitConvertServiceHelper.GetUnitConvertRate(this.Context, args);
                // New rows get sequences after the current last row.
                int seqIndex = dyMoSplitLst.Count + 1;
                for (int i = 0; i < rowCount; i++)
                {
                    // Each new row is a clone of the source row that then gets its own sequence,
                    // quantity and converted base quantity.
                    DynamicObject newSplitData = OrmUtils.Clone(entityData, false, true) as DynamicObject;
                    newSplitData.SetDynamicObjectItemValue("Seq", seqIndex);
                    newSplitData.SetDynamicObjectItemValue("Qty", curRowMainQty);
                    newSplitData.SetDynamicObjectItemValue("BaseSplitQty", unitConvert.ConvertQty(curRowMainQty, string.Empty));
                    dyMoSplitLst.Add(newSplitData);
                    seqIndex++;
                }

                // Whatever the new rows do not cover stays on the source row. Example: 100 split
                // into 3 rows of 30 leaves 10 written back through the quantity field; 4 rows of
                // 25 leave 0, so the source row is removed and rows from its position on are
                // renumbered.
                decimal restQty = curRowQty - (rowCount * curRowMainQty);
                if (restQty > 0)
                {
                    Field field = this.View.BillBusinessInfo.GetField("FQty2");
                    this.View.Model.SetValue(field, entityData, restQty, curRowIndex);
                }
                else
                {
                    dyMoSplitLst.Remove(entityData);
                    // Only rows from the removed position on need new sequences; earlier rows keep
                    // their places.
                    for (int i = curRowIndex; i < dyMoSplitLst.Count; i++)
                        dyMoSplitLst[i]["Seq"] = i + 1;

                }

                if (rowCount > 0)
                    this.View.UpdateView("FSpiltEntity");
            });
        }
        #region //领料控制
        /// <summary>
        /// 生产订单领料之后进行拆分，判断是否允许。
        /// </summary>
        /// <param name="selectDatas">拆分明细选中数据</param>
        /// <param name="billHeadData">页头数据</param>
        /// <param name="moEntryIds">拆分明细MOId集合</param>
        /// <param name="lgPrdOrgId">生产组织</param>
        /// <returns></returns>
        private bool PickMtrlControlSplitRowCheck(List<DynamicObject> selectDatas, DynamicObject billHeadData, List<long> moEntryIds, long lgPrdOrgId)
        {
            // SplitRowPickMtrlControl "1" (the default) allows splitting after material picking
            // without further checks; other values first look for entries with picked materials.
            bool isPass = true;

            var ctrlCfg = MFGServiceHelper.GetSystemProfile<string>(Context, lgPrdOrgId, "MFG_ProducutonParameter", "SplitRowPickMtrlControl",
                        "1");
            if (ctrlCfg == "1") return isPass;

            // When none of the entries has picked materials, the split is allowed.
            var pickmtrlpporDatas = GetMoEntryIdsIfHavePPBomEntryPickMtrlQty(moEntryIds);
            if (ListUtils.IsEmpty(pickmtrlpporDatas)) return isPass;
            List<DynamicObject> limitdatas = selectDatas.Where(o => pickmtrlpporDatas.Contains(o.GetDynamicValue<long>("SplitMoEntryId", 0))).ToList();


            StringBuilder Records = new StringBuilder();
            foreach (var data in limitdatas)
            {
                // Lists each affected split row as order number plus entry sequence; the leading
                // comma of the first item is removed below, so ",MO1第1行,MO2第3行" becomes
                // "MO1第1行,MO2第3行".
                Records.AppendFormat(",{0}第{1}行", data.GetDynamicValue<string>("MoBillNo", null), data.GetDynamicValue<string>("MoEntrySeq", null));
            }
            if (Records.Length != 0)
            {
                Records = Records.Remove(0, 1);
            }

            // Mode "2" returns false even though the user may continue, because the OK callback
            // creates the orders itself and the caller must not create them again.
            if (ctrlCfg == "2")//提示，确认后继续拆分
            {
                string InfoMsg = string.Format("生产订单{0}已经进行过领料，请选择是否继续拆分？", Records.ToString());
                View.ShowWarnningMessage("", InfoMsg, MessageBoxOptions.OKCancel, e =>
                {
                    if (e == MessageBoxResult.OK)
                    {
                        CreateTargetFormBill(selectDatas, billHeadData);
                    }
                }, MessageBoxType.Advise);
                isPass = false;
            }
            else if (ctrlCfg == "3")//强卡，领料后不允许拆分
            {
                // Mode "3" refuses outright; any other value falls through and returns true after
                // building the list.
                string errMestg = string.Format("生产订单{0}已经进行过领料,禁止拆分！", Records.ToString());
                View.ShowErrMessage(errMestg);
                isPass = false;
            }

            return isPass;
        }
        /// <summary>
        /// 获取已领料的子项物料信息用于卡控
        /// </summary>
        /// <param name="moEntryIds">拆分明细MOId集合</param>
        /// <returns></returns>
        private List<long> GetMoEntryIdsIfHavePPBomEntryPickMtrlQty(List<long> moEntryIds)
        {
            // Returns entry ids having at least one material line with actual picked quantity
            // above zero, ignoring material type '2'; an id can appear once per matching line.
            List<long> pickMtrlMoEntryIds = new List<long>();//领料的订单部分物料
            // Duplicates are removed because the count sizes the table-valued parameter.
            moEntryIds = moEntryIds.Distinct().ToList();
            #region 判断是否领料了
            QueryBuilderParemeter pItem = new QueryBuilderParemeter();
            pItem.SelectItems.Add(new SelectorItemInfo("FMOENTRYID"));//生产订单分录内码  
            pItem.FilterClauseWihtKey = " FACTUALPICKQTY>0 AND FMATERIALTYPE<>'2' ";
            pItem.FormId = "PRD_PPBOM";
            pItem.ExtJoinTables.Add(new ExtJoinTableDescription
            {
                FieldName = "FID",
                ScourceKey = "FMOEntryId",
                TableName = StringUtils.GetSqlWithCardinality(moEntryIds.Count, "@MoEntryIds", 1, true),
                TableNameAs = "ts"
            });
            List<SqlParam> lstSqlParams = new List<SqlParam>()
            {
                new SqlParam("@MoEntryIds", KDDbType.udt_inttable, moEntryIds.ToArray())
            };
            DynamicObjectCollection PickBaseQtyCol = QueryServiceHelper.GetDynamicObjectCollection(Context, pItem, lstSqlParams);
            if (PickBaseQtyCol != null && PickBaseQtyCol.Count > 0)
            {
                pickMtrlMoEntryIds = PickBaseQtyCol.Select(o => o.GetDynamicValue<long>("FMOENTRYID", 0)).ToList();
            }
            #endregion
            return pickMtrlMoEntryIds;
        }
        #endregion

        #region 拓展
        /// <summary>
        /// 扩展校验
        /// </summary>
        /// <param name="billHeadData"></param>
        /// <param name="errMessage"></param>
        /// <returns></returns>
        protected virtual bool ExtValidatorData(DynamicObject billHeadData, out string errMessage)
        {
            // Passes with an empty message by default; an override adds checks that run after the
            // close-date check.
            bool isLegal = true;
            errMessage = string.Empty;

            return isLegal;
        }

        private bool ValidateHSCloseDate(DynamicObject billHeadData, out string errMessage)
        {
            // Passes at once when IsPermitDoConveryBfHSClose (default true) allows it; otherwise
            // each order row's release date is compared with the last closed date of the
            // production organisation and of its entrusted accounting organisation.
            bool isLegal = true;

            //下达日期小于核算组织关账日期的不允许拆分
            var lgPrdOrgId = billHeadData.GetDynamicValue<long>("PrdOrgId_Id", 0);
            var isPermit = MFGServiceHelper.GetSystemProfile<bool>(Context, lgPrdOrgId, "MFG_ProducutonParameter", "IsPermitDoConveryBfHSClose", true);
            if (isPermit) //若系统参数设置允许变更或者拆分关账前下达的单据
            {
                errMessage = string.Empty;
                return isLegal;
            }
            // All order-grid rows are checked, not only the entries selected for splitting.
            var dyMoEnty = billHeadData.GetDynamicValue<DynamicObjectCollection>("MoEntity", null);

            StringBuilder sbMessage = new StringBuilder();
            sbMessage.AppendFormat(ResManager.LoadKDString("生产订单","015078000012568",SubSystemType.MFG));

            // The production organisation and every non-zero entrusted organisation of the order
            // rows are queried together, duplicates removed.
            var selportdorgid = new List<long>() { lgPrdOrgId };
            //2.委托核算组织
            foreach (var dy in dyMoEnty)
            {
                var selportdorgid1 = dy.GetDynamicValue<long>("EnTrustOrgId_Id", 0);
                if (selportdorgid1 != 0)
                {
                    selportdorgid.Add(selportdorgid1);
                }
            }
            var dic = FINServiceHelperForMFG.GetHSLastClosedDate(this.Context, selportdorgid.Distinct().ToList());
            // No close dates at all means there is nothing to compare, so the check passes.
            if (dic.IsEmpty())
            {
                errMessage = string.Empty;
                return true;
            }
            foreach (var entry in dyMoEnty)
            {
                // A missing release date falls back to the current time.
                var lastactive = entry.GetDynamicValue<DateTime>("ConveyDate", DateTime.Now);
                var moBillNo = entry.GetDynamicValue<string>("MOBillNO", null);


                //1.取生产组织的最后关账日期
                if (!ObjectUtils.IsNullOrEmpty(lastactive))
                {
                    // 转换成本地时区在对比
                    lastactive = this.Context.SystemTimeZone.ConvertTime(lastactive, this.Context.CurrentUserTimeZone);
                    var lgPrdHSDate = dic.Where(x => x.Key == lgPrdOrgId).FirstOrDefault();
                    var prdHSCloseDate = lgPrdHSDate.Value.ConvertTo<DateTime>(default(DateTime));
                    prdHSCloseDate = this.Context.SystemTimeZone.ConvertTime(prdHSCloseDate, Context.CurrentUserTimeZone);
                    // A release date strictly earlier than the close date fails; equal dates pass.
                    // Example: released on the 3rd with the period closed on the 5th fails.
                    if (DateTime.Compare(lastactive, prdHSCloseDate) < 0)
                    {
                        sbMessage.AppendFormat("{0},", moBillNo);
                        isLegal = false;
                    }

                    // 2.取委托核算组织的最后关账日期
                    var lgENTrustOrgId = entry.GetDynamicValue<long>("EnTrustOrgId_Id", 0);
                    // The entrusted organisation is checked only when set and different from the
                    // production organisation; an order failing both dates is listed twice.
                    if (lgENTrustOrgId != lgPrdOrgId && lgENTrustOrgId != 0)
                    {
                        var lgENPrdHSDate = dic.Where(x => x.Key == lgENTrustOrgId).FirstOrDefault();
                        var trustHSCloseDate = lgENPrdHSDate.Value.ConvertTo<DateTime>(default(DateTime));
                        trustHSCloseDate = this.Context.SystemTimeZone.ConvertTime(trustHSCloseDate, Context.CurrentUserTimeZone);
                        if (DateTime.Compare(lastactive, trustHSCloseDate) < 0)
                        {
                            sbMessage.AppendFormat("{0},", moBillNo);
                            isLegal = false;
                        }
                    }
                }
            }



            // The message is built even when the check passes; callers read it only on false.
            errMessage = sbMessage.ToString().TrimEnd(',') + ResManager.LoadKDString("的下达日期，在关账日期之前，不允许拆分!","015078000012569",SubSystemType.MFG);
            errMessage = errMessage + "若您不需要控制，可以进入生产管理系统参数中勾选“允许变更或拆分关账前下达的生产订单”";
            return isLegal;

        }
        #region 校验函数(非扩展)
        /// <summary>
        /// 验证 计划开工日期是否大于计划完工日期
        /// </summary>
        /// <param name="selectDatas"></param>
        /// <param name="errMessage"></param>
        /// <returns></returns>
        private bool ValidatePlanFinishDate(List<DynamicObject> selectDatas, out string errMessage)
        {
            bool isLegal = true;

            StringBuilder sbMessage = new StringBuilder();
            sbMessage.AppendFormat(ResManager.LoadKDString("拆分明细第","015078000036396",SubSystemType.MFG));
            foreach (var mSplit in selectDatas)
            {
                DateTime PlanStartDate = mSplit.GetDynamicValue<DateTime>("PlanStartDate", default(System.DateTime));
                DateTime PlanFinishDate = mSplit.GetDynamicValue<DateTime>("PlanFinishDate", default(System.DateTime));
                long seq = mSplit.GetDynamicValue<long>("Seq", 0);
                // A positive comparison means the start is later than the finish.
                if (DateTime.Compare(PlanStartDate, PlanFinishDate) > 0)
                {
                    sbMessage.AppendFormat("{0},", seq);
                    isLegal = false;

                }
            }
            // Prefix, comma-separated sequences, suffix: rows 2 and 5 give the prefix, "2,5" and
            // the suffix. The text is built even when every row is valid.
            errMessage = sbMessage.ToString().TrimEnd(',') + ResManager.LoadKDString("行计划开工日期大于计划完工日期，请重新填写！","015078000036397",SubSystemType.MFG);
            return isLegal;
        }
        /// <summary>
        /// 订单拆分时：
        /// 拆分生成组织间委托加工的生产订单，委托组织不能为空
        /// </summary>
        /// <returns></returns>
        private bool ValidateBillType(List<DynamicObject> selectDatas, out string errMessage)
        {
            // Only rows of generation type "1" are checked: an entrusted bill type needs a
            // non-zero entrusting organisation (SubOrgId_Id).
            bool isLegal = true;
            StringBuilder sbMessage = new StringBuilder();
            sbMessage.AppendFormat(ResManager.LoadKDString("拆分明细第", "015078000036396", SubSystemType.MFG));
            foreach (var mSplit in selectDatas)
            {
                string fGenerateType = mSplit.GetDynamicValue<string>("GenerateType", null);
                string fBillTypeID = mSplit.GetDynamicValue<string>("BillType_Id", null);
                long seq = mSplit.GetDynamicValue<long>("Seq", 0);
                long lgSubOrgId = mSplit.GetDynamicValue<long>("SubOrgId_Id", 0);
                // 生产订单
                if (fGenerateType.Equals("1"))
                {
                    DynamicObject dyTypePara = BusinessDataServiceHelper.LoadBillTypePara(Context, "MoBillTypeParaSetting", fBillTypeID, true);
                    bool isEntrust = dyTypePara.GetDynamicValue<bool>("IsEntrust", false);
                    if (isEntrust && lgSubOrgId == 0)
                    {
                        sbMessage.AppendFormat("{0},", seq);
                        isLegal = false;
                    }

                }
            }

            errMessage = sbMessage.ToString().TrimEnd(',') + ResManager.LoadKDString("行拆分生成组织间委托加工的生产订单，委托组织必录，请填写!", "015078000036398", SubSystemType.MFG);

            return isLegal;
        }

        // 订单拆分校验：
        //计划开工日期、完工日期需要>=单据日期

        private bool ValidateDate(DynamicObject billHeadData, List<DynamicObject> selectDatas, out string messageDate)
        {
            bool isLegal = true;

            var sb = new StringBuilder();

            sb.AppendFormat(ResManager.LoadKDString("拆分明细第", "015078000036396", SubSystemType.MFG));
            //获取表头单据日期
            DateTime billDateTime = billHeadData.GetDynamicValue<DateTime>("Date", default(System.DateTime));
            foreach (var mSplit in selectDatas)
            {
                DateTime PlanStartDate = mSplit.GetDynamicValue<DateTime>("PlanStartDate", default(System.DateTime));
                DateTime PlanFinishDate = mSplit.GetDynamicValue<DateTime>("PlanFinishDate", default(System.DateTime));
                long seq = mSplit.GetDynamicValue<long>("Seq", 0);
                // A row fails when either planned date is earlier than the header Date; equal
                // dates pass.
                if (DateTime.Compare(PlanStartDate, billDateTime) < 0 || DateTime.Compare(PlanFinishDate, billDateTime) < 0)
                {
                    sb.AppendFormat("{0},", seq);
                    isLegal = false;
                }
            }
            messageDate = sb.ToString().TrimEnd(',') + ResManager.LoadKDString("行计划开工日期或者计划完工日期小于单据日期，请检查!", "015078000036399", SubSystemType.MFG);

            return isLegal;
        }

        /// <summary>
        /// 生成目标单据
        /// </summary>
        /// <param name="selectDatas">选中的拆分明细数据</param>
        /// <param name="billHeadData">页头数据</param>
        private void CreateTargetFormBill(List<DynamicObject> selectDatas, DynamicObject billHeadData)
        {
            // Rows are divided by generation type "1" and "2", compared ignoring case, and the
            // full selection is also passed on.
            try
            {
                //过滤出需要生成生产订单的单据
                var moNewOrderData = selectDatas.Where(x => x.GetDynamicValue<string>("GenerateType", null)
                .EqualsIgnoreCase("1")).ToList();
                //过滤出需要生成委外订单的单据
                var subNewOrderData = selectDatas.Where(x => x.GetDynamicValue<string>("GenerateType", null).EqualsIgnoreCase("2")).ToList();

                MoSplitOption moSplitOption = new MoSplitOption()
                {
                    billHeadData = billHeadData,
                    moNewOrderData = moNewOrderData,
                    subNewOrderData = subNewOrderData, //委外的拆分订单
                    selectDatas = selectDatas
                };
                CreateBillMoAndSub(moSplitOption);
            }
            catch (AggregateException ex)
            {
                // An AggregateException is rethrown as a business exception with a new sequential
                // GUID and the first inner exception's formatted text; other exception types pass
                // through unchanged.
                throw new KDBusinessException(SequentialGuid.NewGuid().ToString(),
                                              MFGCommonUtil.FormatException(ex.InnerExceptions.FirstOrDefault()));
            }
        }

        /// <summary>
        /// 拆分执行过程
        /// </summary>
        /// <param name="moSplitOption">页面填写数据</param>
        private void CreateBillMoAndSub(MoSplitOption moSplitOption)
        {
            // The split runs as a background task: the task id is stored on the option as
            // computerId, context, option and an empty result are passed as parameters, and the
            // service class and method are named as strings.
            IOperationResult lgRe = new OperationResult();
            TaskProxyItem TaskItem = new TaskProxyItem();
            moSplitOption.computerId = TaskItem.TaskId;
            List<object> Parameters = new List<object>()
            {
                this.Context,
                moSplitOption,
                lgRe
            };

            TaskItem.Parameters = Parameters.ToArray();
            TaskItem.ClassName = "IxbeNo.MFG.PRD.App.Core.MoBillSplit.MoBillSplitService,IxbeNo.MFG.PRD.App.Core";
            TaskItem.MethodName = "CreateBillMoAndSubOrder";
            // Progress is polled at an interval of 1 while the loading form is shown.
            TaskItem.ProgressQueryInterval = 1;
            TaskItem.Title = ResManager.LoadKDString("拆分订单过程", "015078000036400", SubSystemType.MFG);
            // The loading form calls AfterSplitCompleted with the operation result when the task
            // ends.
            FormUtils.ShowLoadingForm(View, TaskItem, null, true, AfterSplitCompleted);

        }

        /// <summary>
        /// 拆分完成后刷新生产订单明细与拆分明细
        /// </summary>
        /// <param name="op">拆分结果</param>
        private void AfterSplitCompleted(IOperationResult op)
        {
            // Only a successful result updates the grids; otherwise both grids stay as they were.
            if (op.IsSuccess)
            {
                DynamicObjectCollection moEntities = View.Model.DataObject["MoEntity"] as DynamicObjectCollection;
                DynamicObjectCollection splitEntities = View.Model.DataObject["SpiltEntity"] as DynamicObjectCollection;
                // Order-grid rows keyed by entry id, skipping id 0, so each successful group finds
                // its row in one lookup.
                var dictMoEntries = moEntities.Where(x => x.GetDynamicValue<long>("MoEntryId", 0) != 0)
                    .ToDictionary(x => x.GetDynamicValue<long>("MoEntryId", 0));
                // Successful rows are grouped per order entry so each entry is updated once with
                // the sum of its rows.
                var successGroups = IsSuccessDatas.GroupBy(x => x.GetDynamicValue<long>("SplitMoEntryId", 0)).ToList();
                foreach (var group in successGroups)
                {
                    DynamicObject moEntry = null;
                    long moEntryId = group.First().GetDynamicValue<long>("SplitMoEntryId", 0);
                    if (dictMoEntries.TryGetValue(moEntryId, out moEntry))
                    {
                        // Example: an order row with Qty 100 and SplitQty 0 split into 30 and 20
                        // becomes Qty 50 with TotalSpiltQty 50; with SplitQty 50 the remaining
                        // splittable quantity is 0 and the row is removed, with SplitQty 70 it
                        // drops to 20.
                        decimal totalQty = group.Sum(x => x.GetDynamicValue<decimal>("Qty", 0));
                        decimal baseTotalQty = group.Sum(x => x.GetDynamicValue<decimal>("BaseSplitQty", 0));
                        decimal qty = moEntry.GetDynamicValue<decimal>("Qty", 0);
                        decimal baseQty = moEntry.GetDynamicValue<decimal>("BaseQty", 0);
                        decimal splitQty = moEntry.GetDynamicValue<decimal>("SplitQty", 0);
                        decimal baseSplitQty = moEntry.GetDynamicValue<decimal>("BaseSpiltQty", 0);
                        moEntry.SetDynamicObjectItemValue("TotalSpiltQty", totalQty);
                        moEntry.SetDynamicObjectItemValue("BaseTotalSpiltQty", baseTotalQty);
                        moEntry.SetDynamicObjectItemValue("Qty", qty - totalQty);
                        moEntry.SetDynamicObjectItemValue("BaseQty", baseQty - baseTotalQty);
                        // 可拆分数量已全部拆完的移除
                        if (splitQty != 0 && splitQty - moEntry.GetDynamicValue<decimal>("TotalSpiltQty", 0) == 0)
                        {
                            moEntities.Remove(moEntry);
                        }
                        else if (splitQty != 0)
                        {
                            // Reduces the remaining splittable quantity by this split's total;
                            // when SplitQty is 0 it stays 0 and only Qty is reduced.
                            moEntry.SetDynamicObjectItemValue("SplitQty", splitQty - totalQty);
                            moEntry.SetDynamicObjectItemValue("BaseSpiltQty", baseSplitQty - baseTotalQty);
                        }
                    }
                }
                View.UpdateView("FMoEntity");
                // The processed split rows are removed, the rest renumbered, and the header lock
                // recalculated since the grid may now be empty.
                foreach (var data in IsSuccessDatas)
                {
                    splitEntities.Remove(data);
                }
                FillSeq(splitEntities);
                // Clearing keeps the same rows from being subtracted again.
                IsSuccessDatas.Clear();
                View.UpdateView("FSpiltEntity");
                LockFieldByHead();
            }
        }

        /// <summary>
        /// 拆分明细校验 数量
        /// </summary>
        /// <param name="selectDatas"></param>
        /// <param name="errMessage"></param>
        /// <returns></returns>
        private bool ValidateQty(List<DynamicObject> selectDatas, out string errMessage)
        {
            bool isLegal = true;

            StringBuilder sbMessage = new StringBuilder();
            sbMessage.AppendFormat(ResManager.LoadKDString("拆分明细第", "015078000036396", SubSystemType.MFG));
            foreach (var mSplit in selectDatas)
            {
                decimal fQty = mSplit.GetDynamicValue<decimal>("Qty", 0);
                long seq = mSplit.GetDynamicValue<long>("Seq", 0);
                // Only an exact zero fails; negative quantities pass this check.
                if (fQty == 0)
                {
                    sbMessage.AppendFormat("{0},", seq);
                    isLegal = false;

                }
            }
            errMessage = sbMessage.ToString().TrimEnd(',') + ResManager.LoadKDString("行没有填写拆分数量，请填写!", "015078000036401", SubSystemType.MFG);
            return isLegal;
        }
        /// <summary>
        /// 拆分明细校验 必填字段
        /// </summary>
        /// <param name="selectDatas"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        private bool ValidateLegal(List<DynamicObject> selectDatas, out string message)
        {
            bool isLegal = true;
            //单据类型、计划开工日期、计划完工日期、入库货主、库存组织

            StringBuilder sbMessage = new StringBuilder();
            sbMessage.AppendFormat(ResManager.LoadKDString("拆分明细第","015078000036396",SubSystemType.MFG));
            foreach (var mSplit in selectDatas)
            {
                string fBillTypeId = mSplit.GetDynamicValue<string>("BillType_Id", null);  //单据类型 fBillTypeId
                DateTime PlanStartDate = mSplit.GetDynamicValue<DateTime>("PlanStartDate", default(System.DateTime));
                DateTime PlanFinishDate = mSplit.GetDynamicValue<DateTime>("PlanFinishDate", default(System.DateTime));
                long fStockInOwnerId = mSplit.GetDynamicValue<long>("StockInOwnerId_Id", 0);
                long fStockOrgId = mSplit.GetDynamicValue<long>("StockOrgId_Id", 0);
                long seq = mSplit.GetDynamicValue<long>("Seq", 0);

                // A row fails if the bill type is empty or if ObjectUtils treats either planned
                // date, the stock-in owner or the stock organisation as empty; all failing
                // sequences are listed together.
                if (StringUtils.IsEmpty(fBillTypeId) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(PlanStartDate) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(PlanFinishDate)
                    || ObjectUtils.IsNullOrEmptyOrWhiteSpace(fStockInOwnerId)
                    || ObjectUtils.IsNullOrEmptyOrWhiteSpace(fStockOrgId))
                {
                    sbMessage.AppendFormat("{0},", seq);
                    isLegal = false;
                }
            }
            message = sbMessage.ToString().TrimEnd(',') + ResManager.LoadKDString("行数据录入不完整，请检查单据类型、计划开工时间、计划完工时间、入库货主、入库组织是否录入！", "015078000036402", SubSystemType.MFG);
            return isLegal;
        }
        /// <summary>
        /// 根据  合计拆分数量 计算剩余可拆分数量
        /// </summary>
        /// <param name="row">拆分明细行</param>
        /// <param name="rowData">拆分明细行数据</param>
        private void SetTotalSplitQty(int row, DynamicObject rowData)
        {
            // Works from the row's SplitMoEntryId: groups all current split rows by entry, finds
            // the matching order-grid row, and returns quietly when the entry is no longer in the
            // order grid.
            long lgCopySplitMoEntryId = rowData.GetDynamicValue<long>("SplitMoEntryId", 0);

            var dicSplitMoEntryId = (this.Model.DataObject["SpiltEntity"] as DynamicObjectCollection).
                GroupBy(x => x.GetDynamicValue<long>("SplitMoEntryId", 0)).ToDictionary(x => x.Key);

            IGrouping<long, DynamicObject> lgTmpIG = null;
            dicSplitMoEntryId.TryGetValue(lgCopySplitMoEntryId, out lgTmpIG);

            var dyAllLst = View.Model.DataObject["MoEntity"] as DynamicObjectCollection;
            var curDyLst = dyAllLst.Where(x => x.GetDynamicValue<long>("MoEntryId", 0) == lgCopySplitMoEntryId).ToList();
            if (curDyLst.IsEmpty())
            {
                return;
            }
            object[] lgEntryIds = new object[1] { lgCopySplitMoEntryId };

            // Loads the order entry by its id as the FTreeEntity primary key and fetches its
            // operation planning, used below to protect reported and transferred-in quantities.
            var metaData = MetaDataServiceHelper.Load(this.Context, "PRD_MO", true) as FormMetadata;
            var currEntyDyLst = BusinessDataServiceHelper.Load(this.Context, lgEntryIds, metaData.BusinessInfo.GetEntity("FTreeEntity").DynamicObjectType).ToList();
            var operPlanningDyLst = OperationPlanningServiceHelper.GetMoOperationPlanning(this.Context, currEntyDyLst);

            var lgTmp = curDyLst.First();

            // 总拆分数量：所有拆分明细的合计数量不能超过可拆分数量
            if (!lgTmpIG.IsEmpty())
            {
                decimal lgHLTotalQty = 0;//现在合计明细中的合计数量

                decimal lgBaseHLTotalQty = 0;//基本单位拆分总数
                foreach (var data in lgTmpIG)
                {
                    lgHLTotalQty += data.GetDynamicValue<decimal>("Qty", 0);
                    lgBaseHLTotalQty += data.GetDynamicValue<decimal>("BaseSplitQty", 0);
                }
                // The limit is SplitQty when positive, otherwise the order quantity. Example:
                // SplitQty 70 with split rows 30 and 50 totals 80, above 70, so the row just
                // edited is set to 0 and the order row's totals are not updated.
                decimal lgSelSplitQty = lgTmp.GetDynamicValue<decimal>("SplitQty", 0);//可拆分数量
                decimal lgSelMoQty = lgTmp.GetDynamicValue<decimal>("Qty", 0); //生产数量
                decimal dcRestQty = 0;
                if (lgSelSplitQty > 0)  //若可拆分数量不为0，则需要计算当前剩余可拆分数量
                {
                    dcRestQty = lgSelSplitQty - lgHLTotalQty;
                    if (lgHLTotalQty > lgSelSplitQty)
                    {
                        View.ShowErrMessage(ResManager.LoadKDString("生产订单表体存在可拆分数量时，合计拆分数量不能超过可拆分数量，请修改数量！","015078000036403",SubSystemType.MFG));
                        rowData.SetDynamicObjectItemValue("Qty", 0);
                        rowData.SetDynamicObjectItemValue("BaseSplitQty", 0);
                    }
                    else
                    {
                        IxbeNo.Core.MFG.Utils.MFGBillUtil.SetValue(View, "FTotalSpiltQty", lgTmp, lgHLTotalQty);//拆分数量
                        IxbeNo.Core.MFG.Utils.MFGBillUtil.SetValue(View, "FBaseTotalSpiltQty", lgTmp, lgBaseHLTotalQty);//基本单位拆分总数
                    }
                }
                else
                {
                    //可拆分数量为0则需要计算 剩余生产数
                    dcRestQty = lgSelMoQty - lgHLTotalQty;
                    // Example: Qty 100 without a splittable quantity and split rows 60 and 50
                    // total 110, above 100, so the edited row is zeroed.
                    if (lgHLTotalQty > lgSelMoQty)
                    {
                        View.ShowErrMessage(ResManager.LoadKDString("生产订单表体不存在可拆分数量时，合计拆分数量不能超过生产数量，请修改数量！","015078000036404",SubSystemType.MFG));
                        rowData.SetDynamicObjectItemValue("Qty", 0);
                        rowData.SetDynamicObjectItemValue("BaseSplitQty", 0);
                    }
                    else
                    {
                        IxbeNo.Core.MFG.Utils.MFGBillUtil.SetValue(View, "FTotalSpiltQty", lgTmp, lgHLTotalQty);//拆分数量
                        IxbeNo.Core.MFG.Utils.MFGBillUtil.SetValue(View, "FBaseTotalSpiltQty", lgTmp, lgBaseHLTotalQty);//基本单位拆分总数
                    }
                }

                var dyOperPlaningData = operPlanningDyLst.FirstOrDefault();
                // Checked only when the rows fit the limit and a planning exists: the quantity
                // left on the order must cover the largest reported quantity and the largest
                // transferred-in quantity of any operation. Example: 40 left against a report of
                // 50 fails and zeroes the edited row.
                if (dyOperPlaningData != null && dcRestQty >= 0)
                {
                    var dyEntryCols = dyOperPlaningData.GetDynamicObjectItemValue<DynamicObjectCollection>("Entity", null);
                    // Flattens the SubEntity rows of every planning entry so the maxima span all
                    // operations.
                    var dyEntryDatas = dyEntryCols.SelectMany(s => s["SubEntity"] as DynamicObjectCollection).ToList();
                    var doRptDatahead = dyEntryCols.SelectMany(s => s["SubEntity"] as DynamicObjectCollection)
                        .Max(m => Convert.ToDecimal(m["ReportHeadQty"]));
                    var doInHead = dyEntryDatas.Max(m => Convert.ToDecimal(m["TransInHeadQty"]));
                    if (dcRestQty < doRptDatahead || dcRestQty < doInHead)
                    {
                        this.View.ShowErrMessage("生产订单拆分后剩余数量不能小于汇报单选单数量，拆分后剩余数量不能小于转入数量，请修改数量！");
                        rowData.SetDynamicObjectItemValue("Qty", 0);
                        rowData.SetDynamicObjectItemValue("BaseSplitQty", 0);
                        return;
                    }
                }
            }
            else
            {
                //当拆分数量为0时，则需要把TotalSpiltQty的值设置为0，若不设置合计拆分数量为0将会报错
                IxbeNo.Core.MFG.Utils.MFGBillUtil.SetValue(View, "FTotalSpiltQty", lgTmp, 0);//拆分数量
                IxbeNo.Core.MFG.Utils.MFGBillUtil.SetValue(View, "FBaseTotalSpiltQty", lgTmp, 0);//基本单位拆分总数
            }
        }

        /// <summary>
        /// 生产订单拆分 日历计算时间
        /// </summary>
        /// <param name="ruleContext"></param>
        private void CalcDateWithCalendar(BOSActionExecuteContext ruleContext)
        {
            // Lazily builds the calendar service: FPlanFinishDate2 is computed forward from
            // FPlanStartDate2 using the calendar of the row's workshop, target organisation,
            // product and base split quantity, ignoring QC lead time; OnInitialize registers this
            // method for changes of target organisation, product, planned start and base quantity.
            if (workCalendarCalcService == null)
            {
                workCalendarCalcService = MFGFormBusinessUtil.CreateDateCalcWithWorkCalService(this.Context,
                    //注意参数设置里的关系，数量和单位已多对应的
                    new DateCalcByCalendarExpr()
                    {
                        DstDateFieldKey = "FPlanFinishDate2",
                        SrcDateFieldKey = "FPlanStartDate2",
                        IsForwardCalc = true,
                        CalRefIdFieldKey = "FWorkShopId2",
                        CalRefIdFieldType = IxbeNo.Core.MFG.EnumConst.Enums.Enu_CalendarOwnerLayerType.AFFAIRENTRY,
                        MainOrgFieldKey = "FEntryOrgId",
                        MaterialFieldKey = "FSplitMaterialID",
                        BaseQtyFieldKey = "FBaseSplitQty",
                        IgnoreQCLead = true
                    }
                );
            }

            var entry = View.BillBusinessInfo.GetEntryEntity("FSpiltEntity");
            var seqProp = entry.SeqDynamicProperty;
            int rowIndex = -1;
            // Each affected row is passed with a grid index of Seq minus 1, which holds while Seq
            // matches position as FillSeq keeps it; without a sequence property the index stays
            // -1.
            foreach (var dataEntity in ruleContext.DataEntities)
            {
                if (dataEntity is DynamicObject)
                {
                    var row = dataEntity as DynamicObject;
                    rowIndex = -1;
                    if (seqProp != null)
                    {
                        rowIndex = seqProp.GetValue<int>(row) - 1;
                    }
                    FormBusinessServiceUtil.InvokeService(ruleContext.View, ruleContext.RaiseEventSources, this.workCalendarCalcService, "FSpiltEntity", dataEntity as DynamicObject, rowIndex);


                }
            }
        }
        #endregion

        #endregion
        #endregion

    }
}
