/*
 * Sorts the rows picked for reserve conversion into output groups and builds the list of convert
 * logs that goes with them. Do loads the stored reserve links for every source, supply and
 * inventory bill on the rows, and the split-type convert logs of the supply bills. It then runs
 * fixed passes in order: adjust logs for split orders, set aside rows that already have a stored
 * link, and reconcile rows against convert logs. Any row still left is classified by whether its
 * source bill appears as demand, parent, supply or stock in the stored links. The passes share
 * convertLogView, linkConvertLogs and the row lists, and each pass relies on what the earlier ones
 * filled. Every row is cast to ReserveLinkSupplyRow, so ConvertRows must hold only that type.
 */
namespace IxbeNo.MFG.PLN.App.Core.Reserve.ConvertAction
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.ComponentModel;
    using global::System.Data;
    using global::System.Linq;
    using global::System.Threading;
    using global::System.Threading.Tasks;
    using Kingdee.BOS;
    using Kingdee.BOS.Orm;
    using Kingdee.BOS.Orm.DataEntity;
    using Kingdee.BOS.Orm.Metadata.DataEntity;
    using Kingdee.BOS.Contracts;
    using Kingdee.BOS.Util;
    using Kingdee.BOS.Core;
    using Kingdee.BOS.Core.BusinessFlow;
    using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
    using Kingdee.BOS.Core.Metadata;
    using Kingdee.BOS.Core.BusinessPolicyModel;
    using IxbeNo.Core.MFG;
    using IxbeNo.Core.MFG.PLN.Reserved;
    using IxbeNo.Core.MFG.PLN.Reserved.PlugIn;
    using IxbeNo.MFG.Common.BusinessEntity.PLN;
    using IxbeNo.MFG.Common.BusinessEntity.PLN.Reserve;
    /// <summary>
    /// 预留或者反预留转换预留数据分类Action
    /// </summary>
    public class ConvertDataClassifyAction :
        ReserveLogicaUnit<ReserveDefaultPolicyElement>
    {
        /// <summary>
        /// 拆单转换类型
        /// </summary>
        private const int SplitOrderConvertType = 3;

        /// <summary>
        /// Split-type (type 3) convert logs of the supply bills. Do fills this before any pass, and
        /// GetExistsConvertRow and DataClassificationWithConvertLog read it.
        /// </summary>
        private List<ReserveLinkConvertLogView> convertLogView;

        /// <summary>
        /// 表单插件容器类
        /// </summary>
        [InputProperty]
        public ReserveLinkPlugInProxy EventProxy { get; set; }

        /// <summary>
        /// 上下文环境
        /// </summary>
        [InputProperty]
        public Context Context { get; set; }

        /// <summary>
        /// 操作选项集合，用于在BOS内核调用时提供操作设置参数
        /// </summary>
        [InputProperty]
        public OperateOption Option { get; set; }

        /// <summary>
        /// 预留走独立元数据
        /// </summary>
        [InputProperty]
        public FormMetadata LinkMetaData { get; set; }

        /// <summary>
        /// console亦可独立调用
        /// </summary>
        [InputProperty]
        public ReserveDataService DataService { get; set; }

        /// <summary>
        /// 需要转换的预留头行数据
        /// </summary>
        [InputProperty]
        public IEnumerable<ConvertSelectRow> ConvertRows { get; set; }

        /// <summary>
        /// 预留关系数据所有类
        /// </summary>
        [OutputProperty]
        [InputProperty]
        public List<ReserveLinkView> ReserveLinkDataInDb { get; set; }

        /// <summary>
        /// 根据提供的缓存做过滤是否使用缓存机制提高多单据预留场景下的效率
        /// </summary>
        [OutputProperty]
        [InputProperty]
        public ReserveLinkCacheManage ReserveLinkViewDicCache { get; set; }

        /// <summary>
        /// 有携带需求信息的
        /// </summary>
        [OutputProperty]
        public List<ConvertSelectRow> LinkDataHasDemand { get; set; }

        /// <summary>
        /// 有携带供应信息的
        /// </summary>
        [OutputProperty]
        public List<ConvertSelectRow> LinkDataHasSupply { get; set; }

        /// <summary>
        /// 无携带有效信息的
        /// </summary>
        [OutputProperty]
        public List<ConvertSelectRow> LinkDataHasNone { get; set; }

        /// <summary>
        /// 需求供应都有的
        /// </summary>
        [OutputProperty]
        public List<ConvertSelectRow> LinkDataHasTwo { get; set; }

        /// <summary>
        /// 已有预留关系的
        /// </summary>
        [OutputProperty]
        public List<ConvertSelectRow> LinkDataHasExists { get; set; }

        /// <summary>
        /// 独立需求直接找库存情况
        /// </summary>
        [OutputProperty]
        public List<ConvertSelectRow> IndependDemandToInv { get; set; }

        /// <summary>
        /// 没有转换记录的行
        /// </summary>
        [OutputProperty]
        public List<ConvertSelectRow> LinkDataUnConvert { get; set; }

        /// <summary>
        /// 转换记录预留预留转换记录数据数据
        /// </summary>
        [OutputProperty]
        public List<ReserveLinkConvertLogView> LinkConvertLogInDb { get; set; }

        /// <summary>
        /// (表体转换日志记录)
        /// </summary>
        [OutputProperty]
        public List<ReserveLinkConvertLogView> linkConvertLogs { get; set; }

        /// <summary>
        /// (修改多生单场景下单行预留关系的比例值)
        /// </summary>
        [OutputProperty]
        public List<ConvertSelectRow> UpdateValueRows { get; set; }

        /// <summary>
        /// A fixed identifier for this action that does not depend on any input.
        /// </summary>
        public override string Name
        {
            get
            {
                return "DataClassificationAction";
            }
        }

        /// <summary>
        /// Runs the whole classification. All output lists are created fresh on each call, but an
        /// empty ConvertRows returns before they are assigned and leaves them as they were.
        /// </summary>
        public override void Do()
        {
            if (ListUtils.IsEmpty(this.ConvertRows))
            {
                return;
            }

            // Reset before any pass, because the helper methods only append to these lists.
            this.linkConvertLogs = new List<ReserveLinkConvertLogView>();
            this.LinkDataHasDemand = new List<ConvertSelectRow>();
            this.LinkDataHasSupply = new List<ConvertSelectRow>();
            this.LinkDataHasNone = new List<ConvertSelectRow>();
            this.LinkDataHasTwo = new List<ConvertSelectRow>();
            this.LinkDataHasExists = new List<ConvertSelectRow>();
            this.IndependDemandToInv = new List<ConvertSelectRow>();
            this.LinkDataUnConvert = new List<ConvertSelectRow>();
            this.LinkConvertLogInDb = new List<ReserveLinkConvertLogView>();
            UpdateValueRows = new List<ConvertSelectRow>();
            /*
             * 需求: 预留/反预留按钮点击后 点击转换后出现的界面中 显示所有带源的预留关系
             * 根据当前单据查询预留转换记录，通过记录判断哪些带源的预留关系是当前单据（需求/供应）已执行转换出去的，自动勾选界面上相关预留关系
             * 入参数据：源关系数据类型表
             *          <kind，dir, pkid, entryid, suppkid, suppentryid>
             *          kind:界面上分组展示的关系类型 1：直接型  2：组合型  0：其他预留关系
             *          dir:预留方向 1:需求  2供应
             *          pkid 源单内码
             *          EntryID 源单行内码   当为头预留时为 0
             *          SuppPkId 供应单内码
             *          SuppEntryId 供应单行内码
             * 
             * 扩展参数  
             * 预留转换类型
             * 转换日志
             * 
             * 查询参数   关系数据中带源的
             *            获取当前单据转换日志
             *            考虑带库存信息的  提供扩展标志
             * 确定操作下界面展示参数
             *          1.通过当前单据转换日志,提取出做过转换的预留关系
             *          2.临时预留情况. 在数量改变而触发转换提示的，上下游单据转换都仍具备转换逻辑的，勾选仍然在的预留关系
             *              2.1 对此单需求与其它供应预留转换，将供应预留关系的可用数量更新掉后，上游单据数量不可用，将预留关系删除
             *                  对应转换日志单独直接生成或者通过补转换日志的方式
             *                  场景：独立需求单需求数量100，分别与供应单A数量100，B数量100建立预留关系，修改A预留数量=50
             *              2.2 对此单需求与本身供应预留转换，将供应预留关系的可用数量更新掉后，未满足的需求的上源不可用 ，将预留关系删除
             *                  对应转换日志单独直接生成或者通过补转换日志的方式
             *                  场景：独立需求单需求数量100，与供应单A数量100 没有建立关系修改A预留数量=50 
             * */
            #region 提取出带源的预留关系

            List<OriBillInfo> allOriInfo = new List<OriBillInfo>();

            // One OriBillInfo per row for the source and one for the supply, plus inventory
            // entries only where the row carries an inventory form id. Duplicates are not removed
            // before the query.
            List<OriBillInfo> srcDemandOriBillInfos = this.ConvertRows.Select(p => p.SrcBillInfo).ToList();
            List<OriBillInfo> srcSupplyOriBillInfo = this.ConvertRows.Select(p => ((ReserveLinkSupplyRow)p).SupplyBillInfo).ToList();
            // Empty or whitespace inventory form ids are skipped. InventoryInfo itself must be
            // non-null for this check to run.
            List<OriBillInfo> invOriBillInfo = this.ConvertRows.Where(p => !string.IsNullOrWhiteSpace(((ReserveLinkSupplyRow)p).InventoryInfo.FormID)).Select(p => ((ReserveLinkSupplyRow)p).InventoryInfo).ToList();

            allOriInfo.AddRange(srcDemandOriBillInfos);
            allOriInfo.AddRange(srcSupplyOriBillInfo);
            allOriInfo.AddRange(invOriBillInfo);
            // Overwrites any ReserveLinkDataInDb passed in. GetExistsConvertRow and
            // DataClassification both read this list later.
            this.ReserveLinkDataInDb = this.DataService.GetAllRelationLinkViewInReserve(allOriInfo, this.LinkMetaData.BusinessInfo, false);
            // The cache is rebuilt from the freshly loaded links, replacing any cache supplied as
            // input.
            this.ReserveLinkViewDicCache = new ReserveLinkCacheManage(this.ReserveLinkDataInDb);

            #endregion 提取出带源的预留关系
            #region 获取单据预留转换记录

            //获取当前单据预留转换记录 类型为拆单
            this.LinkConvertLogInDb = this.DataService.GetLinkConvertLog(srcSupplyOriBillInfo).ToList();
            // Keeps only logs whose type exactly equals the text form of 3. The later steps depend
            // on this order. The split pass adds logs first, so GetExistsConvertRow's Contains
            // check sees them. Rows already linked are then removed with Except, which also drops
            // duplicate rows. Rows matched to a log may go into LinkDataUnConvert, and only the
            // rows left after a second Except reach DataClassification.
            convertLogView = this.LinkConvertLogInDb.Where(p => p.ConvertType.Equals(SplitOrderConvertType.ToString())).ToList();
            //处理是外部拆单的逻辑
            this.UpdateConvertLogBySplitOrder(this.ConvertRows);
            //关系表已经有的供应预留逻辑
            this.GetExistsConvertRow();
            #endregion 获取单据预留转换记录

            //扣满转换类型的情况完全不做处理
            List<ConvertSelectRow> dataUnExistsConvert = this.ConvertRows.Except(this.LinkDataHasExists).ToList();

            //处理有日志记录的预留关系
            this.DataClassificationWithConvertLog(dataUnExistsConvert);

            //Except 依赖了所有字段的比较，最终引起关系行和日志行的比较间不一致导致
            List<ConvertSelectRow> waitClassify = dataUnExistsConvert.Except(this.LinkDataUnConvert).ToList();

            //处理没有日志记录的预留关系
            this.DataClassification(waitClassify);
        }

        /// <summary>
        /// Matches each row to split logs by the full source-plus-supply key and reconciles the
        /// row's supply quantity with the logged quantity. Rows with no match get a new log
        /// instead.
        /// </summary>
        private void DataClassificationWithConvertLog(List<ConvertSelectRow> unConvertRow)
        {
            if (ListUtils.IsEmpty(unConvertRow))
            {
                return;
            }

            // A row that matches several logs yields several pairs. It is then adjusted once per
            // log in turn and added to UpdateValueRows more than once.
            var joinResult = unConvertRow.Join(this.convertLogView,
                p => new
                {
                    srcFormId = p.SrcBillInfo.FormID,
                    srcInterId = p.SrcBillInfo.InterID,
                    srcEntryId = p.SrcBillInfo.EntryID,
                    SupplyFormID = ((ReserveLinkSupplyRow)p).SupplyBillInfo.FormID,
                    SupplyInterID = ((ReserveLinkSupplyRow)p).SupplyBillInfo.InterID,
                    SupplyEntryID = ((ReserveLinkSupplyRow)p).SupplyBillInfo.EntryID,
                }, c => new
                {
                    srcFormId = c.SrcFormId,
                    srcInterId = c.SrcInterId,
                    srcEntryId = c.srcEntryId,
                    SupplyFormID = c.TargetFormId,
                    SupplyInterID = c.TargetInterId,
                    SupplyEntryID = c.TargetEntryId,
                }, (p, c) => new { row = p, log = c }).ToList();

            // Rows with no matching log go to CreateCovertLog. Except here compares the rows
            // against the rows taken from the join result.
            CreateCovertLog(unConvertRow.Except(joinResult.Select(p => p.row).ToList()).ToList());

            this.UpdateValueRows.AddRange(joinResult.Select(p => p.row).ToList());

            foreach (var item in joinResult)
            {
                // Case where the row quantity is not above the logged quantity. For example, row
                // 30 and log 100: the row becomes 100 - 30 = 70, then the log becomes 100 - 70 =
                // 30, and the row is marked unconverted so Do keeps it out of DataClassification.
                // Equal values, such as 50 and 50, give row 0 and log 50.
                if (((ReserveLinkSupplyRow)item.row).BaseSupplyQty <= item.log.ConvertQty)
                {
                    ((ReserveLinkSupplyRow)item.row).BaseSupplyQty = item.log.ConvertQty - ((ReserveLinkSupplyRow)item.row).BaseSupplyQty;
                    // Uses the row quantity just written by the line above, not the original one.
                    item.log.ConvertQty = item.log.ConvertQty - ((ReserveLinkSupplyRow)item.row).BaseSupplyQty;
                    this.linkConvertLogs.Add(item.log);
                    this.LinkDataUnConvert.Add(item.row);
                }
                else if (((ReserveLinkSupplyRow)item.row).BaseSupplyQty > item.log.ConvertQty)
                {
                    ((ReserveLinkSupplyRow)item.row).BaseSupplyQty = ((ReserveLinkSupplyRow)item.row).BaseSupplyQty - item.log.ConvertQty;
                    // Case where the row is above the log. For example, row 100 and log 30: the
                    // row becomes 70 and the log becomes 30 + 70 = 100. The row is not marked
                    // unconverted, so it still goes on to DataClassification.
                    item.log.ConvertQty = item.log.ConvertQty + ((ReserveLinkSupplyRow)item.row).BaseSupplyQty;
                    this.linkConvertLogs.Add(item.log);
                }
            }
        }

        /// <summary>
        /// Builds a new split-type log for each row that had no matching log. The row's source
        /// becomes the log's source, its supply bill becomes the target, and the log takes the
        /// row's current supply quantity.
        /// </summary>
        private void CreateCovertLog(List<ConvertSelectRow> convertInfos)
        {
            if (ListUtils.IsEmpty(convertInfos))
            {
                return;
            }
            foreach (ConvertSelectRow item in convertInfos)
            {
                // A pair with source form "SAL_SaleOrder" and supply form "SAL_OUTSTOCK" never
                // gets a log. Both form ids are compared case-insensitively.
                if (StringUtils.EqualsIgnoreCase(item.SrcBillInfo.FormID, "SAL_SaleOrder") &&
                    StringUtils.EqualsIgnoreCase(((ReserveLinkSupplyRow)item).SupplyBillInfo.FormID, "SAL_OUTSTOCK"))
                {
                    continue;
                }

                // The log view wraps a fresh data object of the log's own type. It is only added
                // to linkConvertLogs and is not stored here.
                DynamicObject dynamic = new DynamicObject(ReserveLinkConvertLogView.DynamicObjectType);
                ReserveLinkConvertLogView log = new ReserveLinkConvertLogView(dynamic);
                log.SrcFormId = item.SrcBillInfo.FormID;
                log.SrcInterId = item.SrcBillInfo.InterID;
                log.srcEntryId = item.SrcBillInfo.EntryID;
                log.SrcBillNo = item.SrcBillInfo.BillNo;
                log.TargetFormId = ((ReserveLinkSupplyRow)item).SupplyBillInfo.FormID;
                log.TargetInterId = ((ReserveLinkSupplyRow)item).SupplyBillInfo.InterID;
                log.TargetEntryId = ((ReserveLinkSupplyRow)item).SupplyBillInfo.EntryID;
                log.ConvertQty = ((ReserveLinkSupplyRow)item).BaseSupplyQty;
                log.ConvertType = SplitOrderConvertType.ToString();
                this.linkConvertLogs.Add(log);
            }
        }

        /// <summary>
        /// 根据转换记录推出界面勾选的默认值
        /// </summary>
        private void DataClassification(List<ConvertSelectRow> convertInfos)
        {
            // Builds key sets from the stored links, then puts each row into exactly one of
            // LinkDataHasTwo, LinkDataHasDemand, LinkDataHasSupply, LinkDataHasNone or
            // IndependDemandToInv. An empty list returns with nothing added.
            if (ListUtils.IsEmpty(convertInfos))
            {
                return;
            }

            List<ConvertSelectRow> _convertInfos = convertInfos;
            if (ListUtils.IsEmpty(_convertInfos))
            {
                return;
            }

            //直接请求
            HashSet<string> request = new HashSet<string>();

            //组合预留
            HashSet<string> compose = new HashSet<string>();

            //直接供应
            HashSet<string> supply = new HashSet<string>();

            //组合供应 同一工序下多次领料
            HashSet<string> supplyAssembly = new HashSet<string>();

            // Keys come from GetBillPkKey over form id, inter id and entry id, so a row matches
            // only when all three agree with one side of a link.
            foreach (ReserveLinkView item in this.ReserveLinkDataInDb)
            {
                request.Add(MFGFormBusinessUtil.GetBillPkKey(item.DemandFormID_Id, item.DemandInterID, item.DemandEntryID));
                compose.Add(MFGFormBusinessUtil.GetBillPkKey(item.ParentFormID_Id, item.ParentInterID, item.ParentEntryID));

                foreach (ReserveLinkView.Entity entry in item.EntityList)
                {
                    // Each link entry adds its supply bill key here and its stock bill key to
                    // supplyAssembly.
                    supply.Add(MFGFormBusinessUtil.GetBillPkKey(entry.SupplyFormID_Id, entry.SupplyInterID, entry.SupplyEntryID));

                    //将库存也加到组合供应中
                    supplyAssembly.Add(MFGFormBusinessUtil.GetBillPkKey(entry.StockFormId_Id, entry.StockInterId, entry.StockEntryId));
                }
            }

            foreach (ConvertSelectRow item in _convertInfos)
            {
                // Only the row's source bill is tested, both for demand membership and for supply
                // membership.
                string key = MFGFormBusinessUtil.GetBillPkKey(item.SrcBillInfo.FormID, item.SrcBillInfo.InterID, item.SrcBillInfo.EntryID);
                bool isDemand = IsDemandConvertRowBySrcRow(item, request, compose);
                // A source found among the supply keys or the stock keys counts as supply. The
                // stock keys are checked only when the supply set misses.
                bool isSupply = supply.Contains(key);

                if (!isSupply)
                {
                    isSupply = supplyAssembly.Contains(key);
                }

                // 供需都有
                if (isDemand && isSupply)
                {
                    // The source was found on both the demand side and the supply side.
                    this.LinkDataHasTwo.Add(item);
                }
                else
                {
                    // 有需求
                    if (isDemand)
                    {
                        // 独立需求直接找库存情况
                        if (StringUtils.EqualsIgnoreCase(item.SrcBillInfo.FormID, "PRD_MO") && ((ReserveLinkSupplyRow)item).InventoryInfo.FormID.Equals("STK_Inventory"))
                        {
                            // A source of "PRD_MO" whose inventory form id is exactly
                            // "STK_Inventory" goes to IndependDemandToInv instead of
                            // LinkDataHasDemand. The inventory check is case-sensitive, unlike the
                            // form id check.
                            this.IndependDemandToInv.Add(item);
                        }
                        else
                        {
                            this.LinkDataHasDemand.Add(item);
                        }
                    }
                    else
                    {
                        // 有供应
                        if (isSupply)
                        {
                            this.LinkDataHasSupply.Add(item);
                        }
                        else
                        {
                            // 独立需求直接找库存情况
                            if (StringUtils.EqualsIgnoreCase(item.SrcBillInfo.FormID, "PRD_MO") && ((ReserveLinkSupplyRow)item).InventoryInfo.FormID.Equals("STK_Inventory"))
                            {
                                // The same production-order inventory test applies to rows found
                                // on neither side. A row found only as supply never reaches it.
                                this.IndependDemandToInv.Add(item);
                            }
                            else
                            {
                                //都没有
                                this.LinkDataHasNone.Add(item);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Treats a row as demand if its source key is among the link demand keys or the parent
        /// keys. A supply form of "PRD_ReturnMtrl" forces false regardless, so such rows can only
        /// be classified as supply or none.
        /// </summary>
        private bool IsDemandConvertRowBySrcRow(ConvertSelectRow selectRow, HashSet<string> demandBillInfo, HashSet<string> parentBillInfo)
        {
            string key = MFGFormBusinessUtil.GetBillPkKey(selectRow.SrcBillInfo.FormID, selectRow.SrcBillInfo.InterID, selectRow.SrcBillInfo.EntryID);
            bool isDemandRow = demandBillInfo.Contains(key); //是需求
            if (!isDemandRow)
            {
                isDemandRow = parentBillInfo.Contains(key);//是子级供应
            }

            if (StringUtils.EqualsIgnoreCase(((ReserveLinkSupplyRow)selectRow).SupplyBillInfo.FormID, "PRD_ReturnMtrl"))
            {
                isDemandRow = false; //退料单只能供应
            }

            return isDemandRow;
        }

        /// <summary>
        /// Acts only when the operate option holds a variable IsConvertFromSplit set to true. If
        /// the variable is missing or false, nothing changes.
        /// </summary>
        private void UpdateConvertLogBySplitOrder(IEnumerable<ConvertSelectRow> convertInfos)
        {
            bool isSplit = false;
            if (this.Option.TryGetVariableValue("IsConvertFromSplit", out isSplit))
            {
                if (isSplit)
                {
                    // Only sources of "PRD_MO" and "SUB_SUBREQORDER" are joined, although the log
                    // query below uses the source bills of all rows.
                    var splitSrcList = convertInfos.Where(p => StringUtils.EqualsIgnoreCase(p.SrcBillInfo.FormID, "PRD_MO") ||
                        StringUtils.EqualsIgnoreCase(p.SrcBillInfo.FormID, "SUB_SUBREQORDER")).ToList();
                    if (ListUtils.IsEmpty(splitSrcList))
                    {
                        return;
                    }

                    /*
                        * 通过转换日志里查询是拆分生成的日志，
                        * 如果计划单转换类型日志转换数量大于拆单剩余数量，则计划单转换量=转换量-拆单剩余数量
                        * */
                    List<ReserveLinkConvertLogView> allSplitLog = this.DataService.GetLinkConvertLog(convertInfos.Select(p => p.SrcBillInfo).ToList()).ToList();
                    if (ListUtils.IsEmpty(allSplitLog))
                    {
                        return;
                    }

                    // Only split-type logs are kept. An empty result at either filter ends the
                    // method with nothing added.
                    allSplitLog = allSplitLog.Where(p => p.ConvertType.Equals(SplitOrderConvertType.ToString())).ToList();
                    if (ListUtils.IsEmpty(allSplitLog))
                    {
                        return;
                    }

                    // Here the row's source bill is matched with the log's target side, which
                    // picks out logs whose target is this bill.
                    var splitJoin = splitSrcList.Join(allSplitLog, p => new
                    {
                        formId = p.SrcBillInfo.FormID,
                        interId = p.SrcBillInfo.InterID,
                        entryId = p.SrcBillInfo.EntryID
                    }, c => new
                    {
                        formId = c.TargetFormId,
                        interId = c.TargetInterId,
                        entryId = c.TargetEntryId
                    }, (p, c) => new { row = p, log = c }).ToList();

                    #region 重构 预计划类型供需若是预计划拆单预关系则去掉对不可用数量的修改
                    foreach (var split in splitJoin)
                    {
                        // Only logs whose source is "PLN_PLANORDER" are adjusted and added. Other
                        // pairs from the join are ignored.
                        if (StringUtils.EqualsIgnoreCase(split.log.SrcFormId, "PLN_PLANORDER"))
                        {
                            // 拆单日志大于拆单剩余量 则日志为拆单生成量=拆单产生量-拆单剩余量
                            if (split.log.ConvertQty > ((ReserveLinkSupplyRow)split.row).BaseSupplyQty)
                            {
                                // For example, log 100 with a remaining row quantity of 40 becomes
                                // 60. Log 30 with row 40 becomes 0, so the value never goes below
                                // zero.
                                split.log.ConvertQty = split.log.ConvertQty - ((ReserveLinkSupplyRow)split.row).BaseSupplyQty;
                            }
                            else
                            {
                                split.log.ConvertQty = new decimal(0);
                            }

                            // Added without a duplicate check. A log joined to several rows is
                            // adjusted and added once per row.
                            this.linkConvertLogs.Add(split.log);
                        }
                    }

                    #endregion
                }
            }
        }

        /// <summary>
        /// Finds rows whose demand-and-supply pair already exists as a stored link entry and adds
        /// them to LinkDataHasExists. It then aligns the matching split logs with those rows'
        /// quantities.
        /// </summary>
        private void GetExistsConvertRow()
        {
            // Flattens each link into one pair per entry so the join can compare the demand and
            // supply sides together.
            var joinResult = from p in this.ReserveLinkDataInDb
                             from s in p.EntityList
                             select new { link = p, entryRow = s };

            // The link's demand side is compared with the row's source. A row that matches several
            // entries is added several times.
            List<ConvertSelectRow> convertSelectRows = joinResult.Join(ConvertRows, p => new
            {
                resFormId = p.link.DemandFormID_Id,
                resInterId = p.link.DemandInterID,
                resEntryId = p.link.DemandEntryID,
                supplyFormId = p.entryRow.SupplyFormID_Id,
                supplyInterId = p.entryRow.SupplyInterID,
                supplyEntryId = p.entryRow.SupplyEntryID
            }, s => new
            {
                resFormId = s.SrcBillInfo.FormID,
                resInterId = s.SrcBillInfo.InterID,
                resEntryId = s.SrcBillInfo.EntryID,
                supplyFormId = ((ReserveLinkSupplyRow)s).SupplyBillInfo.FormID,
                supplyInterId = ((ReserveLinkSupplyRow)s).SupplyBillInfo.InterID,
                supplyEntryId = ((ReserveLinkSupplyRow)s).SupplyBillInfo.EntryID
            }, (p, s) => s).ToList();

            if (ListUtils.IsEmpty(convertSelectRows))
            {
                return;
            }

            // Do later removes these rows with Except, so they are neither reconciled nor
            // classified.
            this.LinkDataHasExists.AddRange(convertSelectRows);
            var showExistsRows = this.LinkDataHasExists.Join(convertLogView, p => new
            {
                srcformId = p.SrcBillInfo.FormID,
                srcinterId = p.SrcBillInfo.InterID,
                srcentryId = p.SrcBillInfo.EntryID,
                supplyFormId = ((ReserveLinkSupplyRow)p).SupplyBillInfo.FormID,
                supplyInterId = ((ReserveLinkSupplyRow)p).SupplyBillInfo.InterID,
                supplyEntryId = ((ReserveLinkSupplyRow)p).SupplyBillInfo.EntryID,
            }, c => new
            {
                srcformId = c.SrcFormId,
                srcinterId = c.SrcInterId,
                srcentryId = c.srcEntryId,
                supplyFormId = c.TargetFormId,
                supplyInterId = c.TargetInterId,
                supplyEntryId = c.TargetEntryId,
            }, (p, c) => new { row = p, log = c }).ToList();

            foreach (var item in showExistsRows)
            {
                // Replaces the logged quantity with the row's current supply quantity. For
                // example, log 80 and row 50 gives a log of 50.
                item.log.ConvertQty = ((ReserveLinkSupplyRow)item.row).BaseSupplyQty;

                // Skips a log the list already contains, including one added earlier by the split
                // pass.
                if (!this.linkConvertLogs.Contains(item.log))
                {
                    this.linkConvertLogs.Add(item.log);
                }
            }
        }
    }
}
