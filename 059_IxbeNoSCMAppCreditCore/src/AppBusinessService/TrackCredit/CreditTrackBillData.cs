/*
 * Keeps the credit tracking table T_CRE_TRACK in step with a batch of business bills of one form.
 * The constructor reads the credit settings and document priorities, registers the track-rule
 * plug-ins and reloads the stored copies of the bills. Delete() clears the track rows of the
 * stored entries; Save() does the same and then rebuilds rows from the incoming data. For each
 * bill, the rebuild first checks that a credit archive exists, using a session temp table. It then
 * filters entries and prices each one, and subtracts the linked source quantities: relation rows
 * go to a temp table and leftover quantity becomes new track rows. Per-bill id lists, sign flags
 * and lookup caches are instance state, so one instance serves one batch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.SCM.Core.CRE;

namespace IxbeNo.SCM.App.Credit.Core.AppBusinessService.TrackCredit
{
    /// <summary>
    /// 信用跟踪数据处理类
    /// </summary>
    public class CreditTrackBillData
    {
        /// <summary>
        /// Primary keys of the bills in this batch; ReLoadData joins them into the "IN (...)"
        /// filter that reloads the stored copies.
        /// </summary>
        List<long> BillIds;                                         //信用跟踪单据ID集合
        /// <summary>
        /// Form id of the bills being tracked. It is compared case-insensitively with source form
        /// ids found through link tables, and with fixed form ids that switch on special handling
        /// such as "AR_receivable".
        /// </summary>
        string BillFormId;                                          //单据标识
        /// <summary>
        /// Incoming bill data; InsertUpdateTrack reads amounts, quantities and link tables from
        /// these objects.
        /// </summary>
        DynamicObject[] BillDatas;                                  //信用跟踪单据数据
        /// <summary>
        /// Stored copies reloaded from the database. DeleteBillTrack uses them to decide which
        /// entries' existing track rows are cleared. This matters because an entry removed in the
        /// incoming data still has rows keyed by its old id.
        /// </summary>
        DynamicObject[] OldBillDatas;                               //历史信用跟踪单据数据
        Context Context;                                            //上下文
        BusinessInfo BusinessInfo;                                  //业务实体结构
        /// <summary>
        /// Setting entry whose BillFormId matches this form. When none matches, the constructor
        /// stops early and none of the later fields are filled.
        /// </summary>
        IxbeNo.SCM.Common.BusinessEntity.Credit.CreditSetting CreditSetting;                //当前单据设置
        /// <summary>
        /// Every configured credit setting; InsertUpdateTrack looks up a source form's entry here
        /// to check which entity a link came from.
        /// </summary>
        List<IxbeNo.SCM.Common.BusinessEntity.Credit.CreditSetting> CreditSetList;          //所有单据设置
        CreditService creditService;                                //信用帮助类
        /// <summary>
        /// Holds the track-rule plug-ins that InitialzationPlugIns creates from the setting's class
        /// names; IsCreditBill asks it whether each entry takes part.
        /// </summary>
        UpdateCredit.CreditServicePlugInProxy PlugInProxy;          //信用插件集合

        /// <summary>
        /// Sign of the current entry's amount, set for every entry row before its links are walked
        /// and read only inside that link loop.
        /// </summary>
        private bool IsNegtive;
        /// <summary>
        /// Set only by GetLinkTableBaseUnitQty, and only to true, when a link's "OLD" quantity is
        /// negative. Once set it stays set for later links, rows and bills handled by this
        /// instance.
        /// </summary>
        private bool IsOldNegtive;
        /// <summary>
        /// All form id / priority rows from T_CRE_CREDITBILLPROP, loaded once so each link's source
        /// priority can be compared without another query.
        /// </summary>
        DynamicObjectCollection CreditBillPropData;            //信用单据优先级数据
        /// <summary>
        /// Priority of this form; stays 0 when the form has no priority row, so any source with a
        /// positive priority is then skipped.
        /// </summary>
        private int ThisBillPrior;                             //单据优先级
        IxbeNo.SCM.Core.CRE.CreditSystemParam CRESysParam; //信用系统参数
        #region 创建临时表中的关键配置
        /// <summary>
        /// Field key of the amount on which tracking is based. Its owning entity decides which
        /// entries are read for both deletion and insertion.
        /// </summary>
        private string amountFieldKey = "";
        /// <summary>
        /// Optional base-unit quantity field key. When it is blank, prices equal the amounts and
        /// every link counts as quantity 1.
        /// </summary>
        private string baseqtyFieldKey = "";
        #endregion 创建临时表中的关键配置
        /// <summary>
        /// These lists are rebuilt for each bill by HaveCreditArchivesData; the archive insert
        /// methods turn them into SQL IN lists. Apart from the material entry ids, each list
        /// receives exactly one value per bill.
        /// </summary>
        List<string> lstBillTypeId;
        List<long> lstCustId;
        List<long> lstGroupCustId;
        List<long> lstSalerId;
        List<long> lstSalerOperEntryId;
        List<long> lstSaleGroupId;
        List<long> lstSaleDeptId;
        List<long> lstSaleOrgId;
        List<long> lstBillMaterialEntryId;
        /// <summary>
        /// Cache from a physical table name to its form id, filled by GetFormIdByTableName. Empty
        /// results are cached as well.
        /// </summary>
        private Dictionary<string, string> dctFormTableInfo = new Dictionary<string, string>();
        /// <summary>
        /// Controls WriteLog and is copied into CreditTrackInfo; nothing shown assigns it after
        /// initialisation.
        /// </summary>
        private bool needWriteLog = true;//是否需要写插件处理日志

        #region 缓存信用表
        /// <summary>
        /// Lookup keyed "formId|tableName" that GetEntityKey consults before it queries
        /// T_BF_TABLEDEFINE.
        /// </summary>
        private Dictionary<string, string> dctSrcEntityKey = new Dictionary<string, string>();
        /// <summary>
        /// Per-form cache of track column settings used by GetBillCreditSet. A null answer from the
        /// service is cached too, so it is not asked again.
        /// </summary>
        private Dictionary<string, IxbeNo.SCM.Core.CRE.BillCreditSet> dctBillCreditSet = new Dictionary<string, IxbeNo.SCM.Core.CRE.BillCreditSet>();
        #endregion 缓存信用表
        /// <summary>
        /// Service metadata that supplies the T_CRE_TRACK column names (entry id, pushed flag,
        /// price and source type) used in every insert, update and query here.
        /// </summary>
        Kingdee.BOS.Core.Metadata.BusinessService.UpdateCreditLinkDataServiceMeta Service;

        /// <summary>
        /// 构造信用跟踪单据数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="info"></param>
        /// <param name="service"></param>
        /// <param name="billIds"></param>
        /// <param name="billdataArr"></param>
        /// <param name="creSysParam"></param>
        public CreditTrackBillData(Context ctx, BusinessInfo info,
            Kingdee.BOS.Core.Metadata.BusinessService.UpdateCreditLinkDataServiceMeta service, List<long> billIds,
            DynamicObject[] billdataArr, IxbeNo.SCM.Core.CRE.CreditSystemParam creSysParam)
        {
            Context = ctx;
            BusinessInfo = info;
            BillIds = billIds;
            Service = service;
            BillDatas = billdataArr;
            BillFormId = info.GetForm().Id;
            CRESysParam = creSysParam;
            creditService = new CreditService();
            // All settings are read first, because later steps need both this form's entry and the
            // entries of any source forms.
            CreditSetList = creditService.ReadCreditSetting(Context);
            CreditSetting = CreditSetList.Where(p => p.BillFormId.EqualsIgnoreCase(BillFormId)).FirstOrDefault();

            // Without a setting for this form there is nothing to track. The priority, field keys,
            // plug-ins and stored copies are then left unset, so Save and Delete depend on a
            // setting having been found.
            if (ObjectUtils.IsNullOrEmpty(CreditSetting)) return;

            //初始化信用单据优先级
            string sql = "SELECT FBILLFORMID,FPRIOR FROM T_CRE_CREDITBILLPROP";
            // The whole priority table is kept, because InsertUpdateTrack compares the priority of
            // each link's source form against ThisBillPrior.
            CreditBillPropData = DBUtils.ExecuteDynamicObject(ctx, sql);
            var TmpData = CreditBillPropData.Where(p => Convert.ToString(p["FBILLFORMID"]).EqualsIgnoreCase(BillFormId)).FirstOrDefault();
            if (!ObjectUtils.IsNullOrEmpty(TmpData))
            {
                ThisBillPrior = Convert.ToInt32(TmpData["FPRIOR"]);
            }

            #region 创建临时表中的关键配置
            amountFieldKey = CreditSetting.AmountFieldKey;
            baseqtyFieldKey = CreditSetting.BaseUnitQtyFieldKey;
            #endregion 创建临时表中的关键配置

            // Plug-ins must be registered before any Save, since IsCreditBill calls the proxy for
            // every entry.
            InitialzationPlugIns();

            // The stored version is needed because deletion must cover entries as they are saved
            // in the database, not as they are being edited.
            OldBillDatas = ReLoadData();
            // A new bill has no stored copy, so the incoming data stands in for it. Deletion then
            // targets the incoming entry ids, which normally have no rows yet.
            if (ObjectUtils.IsNullOrEmpty(OldBillDatas) || (OldBillDatas.Count() == 0))
            {
                OldBillDatas = this.BillDatas;
            }
        }

        /// <summary>
        /// Deletion always runs first, so a save replaces the bill's track rows instead of stacking
        /// new rows on the old ones.
        /// </summary>
        private void OperationRowList(bool saveModel)
        {
            #region 删除旧结构数据
            DeleteBillTrack();
            #endregion 删除旧结构数据

            if (!saveModel)
            {
                return;
            }

            #region 按科目循环插入审核数据
            //插入新数据
            InsertUpdateTrack();
            #endregion 按科目循环插入审核数据
        }

        #region 删除旧数据
        /// <summary>
        /// Gathers, per stored bill, the ids of the entries that hold the amount field and clears
        /// their track rows through BusinessDeleteTrackData.
        /// </summary>
        private void DeleteBillTrack()
        {
            foreach (var billObj in OldBillDatas)
            {
                var billId = Convert.ToString(billObj["Id"]);
                // The extended data must be loaded before GetFieldDataEntities can return the
                // entity rows that own the amount field.
                var loadedDataEntity = FormDataReadUtil.LoadExtendedData(BusinessInfo, billObj);
                var amountDataEntry = FormDataReadUtil.GetFieldDataEntities(BusinessInfo, loadedDataEntity, amountFieldKey);

                List<long> lstIds = new List<long>();
                foreach (var item in amountDataEntry)
                {
                    long id = Convert.ToInt64(item["Id"]);
                    lstIds.Add(id);
                }
                // A bill with no amount entries has no track rows keyed to it, so no delete query
                // is run.
                if (lstIds.Count > 0)
                {
                    BusinessDeleteTrackData(billId, lstIds);
                }
            }
        }
        #endregion 删除旧数据

        /// <summary>
        /// Clears the tracking of the stored entries without inserting anything new.
        /// </summary>
        internal void Delete()
        {
            OperationRowList(false);
        }

        /// <summary>
        /// Clears the tracking of the stored entries, then rebuilds it from the incoming data.
        /// </summary>
        internal void Save()
        {
            OperationRowList(true);
        }


        /// <summary>
        /// 插入信用跟踪数据
        /// </summary>
        private void InsertUpdateTrack()
        {
            // The session scope groups the temp tables created below. They are dropped explicitly
            // at the end, and a drop failure is swallowed so the already inserted track data is
            // kept.
            using (SessionScope scope = new SessionScope())
            {
                //创建临时表
                //临时表主要是定义金额和数量拷贝到临时表，用来求合并后总和
                string tempTableName = CreditUtils.CreateUpdateTrackTempTable(Context);
                //拷贝到的关系表，根据此关系表生成T_CRE_TRACK行
                string relationTable = CreditUtils.CreateCreditSourceRelationTable(Context);
                // Temp table that receives matching credit archive rows. HaveCreditArchivesData
                // fills it bill by bill, and rows are added to it across bills.
                string creditArcheiveTmpTable = CreditUtils.CreateArcheiveTmpTable(Context);
                
                List<string> billIds = new List<string>();
                // In-memory table shaped like T_CRE_TRACK. It collects the leftover quantities of
                // all bills for a single bulk insert.
                DataTable dt_CreditTrack = CreateInsertTrackDT();
                // In-memory table shaped like the relation temp table. Each accepted source link
                // becomes one row in it.
                DataTable dt_CreditRelation = CreateInsertRelationDT(relationTable);

                // Session key stamped into every relation row. CreditTrackInfo receives it and
                // uses it to pick out the rows of this batch.
                string GID = Guid.NewGuid().ToString().Replace("-", "");

                foreach (var billObj in BillDatas)
                {
                    // Besides answering whether a credit archive applies, this call refills the
                    // per-bill id lists and adds archive rows to the temp table.
                    bool isCreditCtrlBill = HaveCreditArchivesData(Context, billObj, creditArcheiveTmpTable, BillFormId);
                    if (!isCreditCtrlBill) continue;

                    var loadedDataEntity = FormDataReadUtil.LoadExtendedData(BusinessInfo, billObj);
                    var amountDataEntry = FormDataReadUtil.GetFieldDataEntities(BusinessInfo, loadedDataEntity, amountFieldKey);
                    List<long> lstIds = GetEntryIds(amountDataEntry);

                    // Only bills with amount entries are listed in the log text and passed on to
                    // CreditTrackInfo.
                    if (lstIds.Count == 0) continue;
                    long billId = Convert.ToInt64(billObj["Id"]);
                    billIds.Add(billId.ToString());

                    var rowCount = 0;
                    //金额/数量字段是分录表，那么单据体分录性质，按分录表体处理，因此分录/多单位分录是特殊情况不处理
                    foreach (var item in amountDataEntry)
                    {
                        rowCount++;
                        // Any registered track-rule plug-in can exclude an entry here before
                        // filters or links are looked at.
                        if (!IsCreditBill(billObj, item.DataEntity)) continue;
                        // For receivables with this system parameter on, an entry is skipped when
                        // the header settle type is "3" and its source type is set but is neither
                        // an outbound nor a return stock bill. Entries with no source type are
                        // kept.
                        if (BillFormId.EqualsIgnoreCase("AR_receivable") && CRESysParam.ReleaseARReltionByHX)
                        {
                            var settleType = Convert.ToString(billObj["FSetAccountType"]); //业务类型: 1-正常销售 2-可变销售 3-委托代销
                            var srcType = Convert.ToString(item.DataEntity["FSOURCETYPE"]);//来源类型
                            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(srcType) && !srcType.EqualsIgnoreCase("SAL_OUTSTOCK")
                                && !srcType.EqualsIgnoreCase("SAL_RETURNSTOCK") && settleType == "3")
                            {
                                continue;
                            }
                        }
                        //校验分录过滤条件
                        bool isForTemp = false, isOppTemp = false;
                        // The setting has a forward and an opposite update switch, each with an
                        // optional filter. A blank filter accepts every entry; a set filter is
                        // evaluated against the entry. The entry goes on only if at least one
                        // switch accepts it.
                        if (CreditSetting.IsForUpdate == "1")
                        {
                            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(CreditSetting.ForFilter))
                            {
                                isForTemp = true;
                            }
                            else
                            {
                                isForTemp = ValidateFilterExpression(item, CreditSetting.ForFilter);
                            }
                        }
                        if (CreditSetting.IsOppUpdate == "1")
                        {
                            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(CreditSetting.OppFilter))
                            {
                                isOppTemp = true;
                            }
                            else
                            {
                                isOppTemp = ValidateFilterExpression(item, CreditSetting.OppFilter);
                            }
                        }
                        if (!isForTemp && !isOppTemp) continue;

                        long entryId = Convert.ToInt64(item["Id"]);
                        // The track row starts with single-space pushed and source type markers
                        // and carries the Service column names. Its quantity is reduced below as
                        // source links are consumed.
                        CreditTrackRow tr = new CreditTrackRow()
                        {
                            FId = Kingdee.BOS.Util.SequentialGuid.NewGuid().ToString(),
                            EntryId = entryId,
                            IsPushed = " ",
                            SrcType = " ",
                            //合并字段
                            EntryIdKey = this.Service.EntryIdKey,
                            IsPushedKey = this.Service.IsPushKey,
                            PriceKey = this.Service.CreditPriceKey,
                            SrcTypeKey = this.Service.SourceBillTypeKey,
                            BillFormId = this.BusinessInfo.GetForm().Id
                        };
                        // Worked example: an amount of -300 on a quantity of 4 sets IsNegtive,
                        // becomes 300, and gives price 300 / 4 = 75. A zero quantity, or a blank
                        // quantity key, leaves the divisor at 1, so the price equals the amount.
                        decimal amount_row = Convert.ToDecimal(FormDataReadUtil.GetValue(BusinessInfo, amountFieldKey, item));
                        IsNegtive = amount_row < 0;
                        amount_row = Math.Abs(amount_row); //绝对值
                        decimal baseqty_row = new decimal(1);
                        string basekeyname = "";
                        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(baseqtyFieldKey))
                        {
                            // The property name of the quantity field is the key that
                            // GetLinkTableBaseUnitQty looks up in each link row. It stays empty
                            // when no quantity field is configured.
                            basekeyname = FormDataReadUtil.GetPropertyName(BusinessInfo, baseqtyFieldKey);
                            baseqty_row = Math.Abs(Convert.ToDecimal(FormDataReadUtil.GetValue(BusinessInfo, baseqtyFieldKey, item)));
                            if (baseqty_row == 0) baseqty_row = new decimal(1);
                        }
                        decimal price_row = amount_row / baseqty_row; //更新价格

                        // Starts at the entry's full quantity; each accepted source link subtracts
                        // its own quantity from this value.
                        tr.BaseUnitQty = baseqty_row;
                        tr.Price = price_row;

                        //遍历来源金额
                        var link_table = FormDataReadUtil.GetLinkTable(BusinessInfo, item, amountFieldKey);
                        if (link_table != null && link_table.Count > 0)
                        {
                            foreach (var link in link_table)
                            {
                                //如果来源和当前单据一样，那么第一行相当于业务流程已经修改。
                                //这种情况是自己关联自己，自关联目前仅信用跟踪中存在，信用调整中自动排除
                                //如果信用调整需要自关联，那么合并方式要相应调整。
                                string sourceId = Convert.ToString(link["SBILLID"]);
                                string sourceEntryId = Convert.ToString(link["SID"]);
                                string sourceStableName = Convert.ToString(link["STABLENAME"]);
                                // A non-numeric source entry id ends the loop, so no later link of
                                // this entry is considered.
                                if (!Kingdee.BOS.Util.StringUtils.IsInt(sourceEntryId)) break;

                                long exentryId = Convert.ToInt64(sourceEntryId);
                                string exstablename = Convert.ToString(link["STABLENAME"]);

                                if (exentryId > 0 && !string.IsNullOrWhiteSpace(exstablename))
                                {
                                    // The source form is found from the link's table name, and the
                                    // compared quantity is the smaller of the current and OLD link
                                    // quantities, as a magnitude.
                                    string srcBillFormId = GetFormIdByTableName(exstablename);
                                    decimal src_qty = Math.Abs(GetLinkTableBaseUnitQty(link, basekeyname, baseqty_row));
                                    // Links that carry no quantity add nothing to relate or
                                    // subtract.
                                    if (src_qty != 0)
                                    {
                                        //有可能前面插入的数据是退货单，而金额会大于原单
                                        //采购订单驱动收料通知、采购收货驱动采购收货退料、
                                        //销售通知驱动销售出库、销售出库驱动销售出库退货
                                        //相同类型的不处理；反向的单据
                                        if (BillFormId != srcBillFormId || this.BillFormId.EqualsIgnoreCase("AR_receivable"))
                                        {
                                            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(srcBillFormId))
                                            {
                                                // A negative receivable row ignores links to
                                                // delivery notices and outbound stock bills, unless
                                                // a negative OLD link quantity has already been met.
                                                if (IsNegtive && BillFormId.EqualsIgnoreCase("AR_receivable") && !IsOldNegtive)
                                                {
                                                    if (srcBillFormId.EqualsIgnoreCase("SAL_DELIVERYNOTICE")
                                                    || srcBillFormId.EqualsIgnoreCase("SAL_OUTSTOCK"))
                                                    { continue; }
                                                }

                                                //如果不满足优先级，那么本条数据不处理
                                                if (!ObjectUtils.IsNullOrEmpty(CreditBillPropData))
                                                {
                                                    var TmpData = CreditBillPropData.Where(p => Convert.ToString(p["FBILLFORMID"]).EqualsIgnoreCase(srcBillFormId)).FirstOrDefault();
                                                    if (!ObjectUtils.IsNullOrEmpty(TmpData))
                                                    {
                                                        int tmpPrior = Convert.ToInt32(TmpData["FPRIOR"]);
                                                        if (ThisBillPrior < tmpPrior) continue;
                                                    }
                                                }

                                                //调入发货，调出必须是可变销售调出
                                                if (!this.BillFormId.EqualsIgnoreCase("SAL_ConsignmentSettle") || !item.DataEntity["SettleType"].ToString().EqualsIgnoreCase("RETURN"))
                                                {
                                                    // When the source form has its own setting, the link
                                                    // must come from that setting's entry entity; a link
                                                    // from any other entity of the source is skipped.
                                                    var TmpCreditSetting = CreditSetList.Where(p => p.BillFormId.EqualsIgnoreCase(srcBillFormId)).FirstOrDefault();
                                                    if (!ObjectUtils.IsNullOrEmpty(TmpCreditSetting))
                                                    {
                                                        var TmpEntryKey = GetEntityKey(Context, srcBillFormId, exstablename);
                                                        if (!TmpEntryKey.EqualsIgnoreCase(TmpCreditSetting.EntryEntityKey))
                                                        {
                                                            continue;
                                                        }
                                                    }
                                                    // Example: an entry quantity of 10 with accepted
                                                    // links of 4 and 3 writes two relation rows and
                                                    // leaves 3. A track row with quantity 3 is then
                                                    // added. If the links total 10 or more, no track row
                                                    // is added.
                                                    PackageInsertRelationData(dt_CreditRelation, GID, billId, entryId,
                                                        srcBillFormId, sourceId, sourceEntryId, src_qty, price_row, amount_row);
                                                    tr.BaseUnitQty = tr.BaseUnitQty - src_qty;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // A track row exists only for the part of the entry not covered by
                        // accepted source links.
                        if (tr.BaseUnitQty > 0) PackageInsertTrackData(tr, dt_CreditTrack);
                    }

                }
                // Comma-joined ids of the bills that had amount entries. It is used in the log
                // text and passed to CreditTrackInfo.
                string billlist = "";
                if (billIds.Count > 0)
                    billlist = ListUtils.JoinEx(billIds, ",");
                string msg = "";
                if (dt_CreditTrack.Rows.Count > 0)
                {
                    msg = string.Format("Insert Credit Track Data,EntryCount:{0}," +
                         "BillId:{1}", dt_CreditTrack.Rows.Count, billlist);

                    // One bulk insert writes the leftover rows of every bill in the batch to
                    // T_CRE_TRACK, because the in-memory table carries that name.
                    DBUtils.BulkInserts(Context, dt_CreditTrack);
                }
                else
                {
                    msg = string.Format("No Data To Insert,BillId:{0}", billlist);
                }
                WriteLog(Context, BusinessInfo.GetForm().Id, msg);
                if (dt_CreditRelation.Rows.Count > 0)
                {
                    // The relation rows must be in the temp table before InsertTrack runs, since
                    // CreditTrackInfo reads them by session key and merges them into the tracking
                    // data.
                    DBUtils.BulkInserts(Context, dt_CreditRelation);
                    CreditTrackInfo creInfo = new CreditTrackInfo(Context, BusinessInfo.GetForm().Id, relationTable, GID, tempTableName, billlist, ThisBillPrior);
                    creInfo.needWriteLog = needWriteLog;
                    // The priority passed to CreditTrackInfo is this form's value from the
                    // constructor, and the setting is this form's setting.
                    creInfo.InsertTrack(Context, CreditSetting);
                }
                try
                {
                    DBUtils.DropSessionTemplateTable(Context, tempTableName);
                    DBUtils.DropSessionTemplateTable(Context, relationTable);
                    DBUtils.DropSessionTemplateTable(Context, creditArcheiveTmpTable);
                }
                catch (Exception) { }
            }

        }

        /// <summary>
        /// Returns the entity key of a source table from T_BF_TABLEDEFINE. The default is an empty
        /// string when no row matches, and such a key then never equals a setting's entry entity
        /// key.
        /// </summary>
        private string GetEntityKey(Context ctx, string srcBillFormId, string strsrcTableName)
        {
            string key = string.Format("{0}|{1}", srcBillFormId, strsrcTableName);
            if (dctSrcEntityKey.ContainsKey(key))
            {
                return dctSrcEntityKey[key];
            }

            string sqlText = "SELECT FENTITYKEY FROM T_BF_TABLEDEFINE WHERE FFORMID = @formId AND FTABLENUMBER = @tableNumber";
            SqlParam[] param = new SqlParam[] {
                new SqlParam("@formId", KDDbType.String, srcBillFormId),
                new SqlParam("@tableNumber", KDDbType.String, strsrcTableName)
            };
            return DBUtils.ExecuteScalar<string>(ctx, sqlText, "", param);
        }

        #region 打包数据
        /// <summary>
        /// Fills only the id, quantity and the Service-named entry id and price columns. The column
        /// names must match those created by CreateInsertTrackDT, or the row assignment fails.
        /// </summary>
        private void PackageInsertTrackData(CreditTrackRow tr, DataTable dt)
        {
            DataRow dr = dt.NewRow();
            // The id is a sequential GUID without dashes plus a fixed "-5" suffix.
            dr["FID"] = Kingdee.BOS.Util.SequentialGuid.NewGuid().ToString().Replace("-", "") + "-5"; //这是固定的，所以加-5
            dr["FBASEUNITQTY"] = tr.BaseUnitQty;
            dr[Service.EntryIdKey] = tr.EntryId;
            dr[Service.CreditPriceKey] = tr.Price;
            dt.Rows.Add(dr);
        }

        /// <summary>
        /// The DataTable name is the physical table that BulkInserts writes to. Two of its column
        /// names come from Service, so they follow the configured entry id and price fields.
        /// </summary>
        private DataTable CreateInsertTrackDT()
        {
            DataTable dt = new DataTable("T_CRE_TRACK");
            //创建
            DataColumn dc = new DataColumn();
            dc.ColumnName = "FID"; dc.DataType = typeof(string);
            dt.Columns.Add(dc);

            dc = new DataColumn();
            dc.ColumnName = "FBASEUNITQTY"; dc.DataType = typeof(decimal);
            dt.Columns.Add(dc);

            dc = new DataColumn();
            dc.ColumnName = Service.EntryIdKey; dc.DataType = typeof(long);
            dt.Columns.Add(dc);

            dc = new DataColumn();
            dc.ColumnName = Service.CreditPriceKey; dc.DataType = typeof(decimal);
            dt.Columns.Add(dc);

            return dt;
        }

        /// <summary>
        /// Built with the temp relation table's name, so the bulk insert targets that session
        /// table. The columns must stay in line with what
        /// CreditUtils.CreateCreditSourceRelationTable creates.
        /// </summary>
        private DataTable CreateInsertRelationDT(string tableName)
        {
            DataTable dt = new DataTable(tableName);
            //创建
            DataColumn dc = new DataColumn();
            dc.ColumnName = "FSESSIONID"; dc.DataType = typeof(string);
            dt.Columns.Add(dc);

            dc = new DataColumn();
            dc.ColumnName = "FID"; dc.DataType = typeof(string);
            dt.Columns.Add(dc);

            dc = new DataColumn();
            dc.ColumnName = "FBILLID"; dc.DataType = typeof(long);
            dt.Columns.Add(dc);

            dc = new DataColumn();
            dc.ColumnName = "FENTRYID"; dc.DataType = typeof(long);
            dt.Columns.Add(dc);

            dc = new DataColumn();
            dc.ColumnName = "FSRCFORMID"; dc.DataType = typeof(string);
            dt.Columns.Add(dc);

            dc = new DataColumn();
            dc.ColumnName = "FSRCBILLID"; dc.DataType = typeof(string);
            dt.Columns.Add(dc);

            dc = new DataColumn();
            dc.ColumnName = "FSRCENTRYID"; dc.DataType = typeof(string);
            dt.Columns.Add(dc);

            dc = new DataColumn();
            dc.ColumnName = "FBASEUNITQTY"; dc.DataType = typeof(decimal);
            dt.Columns.Add(dc);

            dc = new DataColumn();
            dc.ColumnName = "FPRICE"; dc.DataType = typeof(decimal);
            dt.Columns.Add(dc);

            dc = new DataColumn();
            dc.ColumnName = "FLEVEL"; dc.DataType = typeof(int);
            dt.Columns.Add(dc);

            dc = new DataColumn();
            dc.ColumnName = "FFLAG"; dc.DataType = typeof(string);
            dt.Columns.Add(dc);

            return dt;
        }

        /// <summary>
        /// Writes one relation row linking this entry to one source entry, with the consumed
        /// quantity and the entry's unit price. FFLAG is "B" for a negative amount and "A"
        /// otherwise. InsertUpdateTrack passes the amount after Math.Abs, so rows from that caller
        /// carry "A".
        /// </summary>
        private void PackageInsertRelationData(DataTable dt, string gId, long billId,
            long entryId, string srcformId, string srcbillId, string srcentryId, decimal qty,
            decimal price, decimal amount)
        {
            bool isAvtive = false;
            if (amount < 0)
            {
                isAvtive = true;
            }
            else
            {
                isAvtive = false;
            }
            DataRow dr = dt.NewRow();
            dr["FSESSIONID"] = gId;
            dr["FID"] = Kingdee.BOS.Util.SequentialGuid.NewGuid().ToString().Replace("-", "");
            dr["FBILLID"] = billId;
            dr["FENTRYID"] = entryId;
            dr["FSRCFORMID"] = srcformId;
            dr["FSRCBILLID"] = srcbillId;
            dr["FSRCENTRYID"] = srcentryId;
            dr["FBASEUNITQTY"] = qty;
            dr["FPRICE"] = price;
            // Every relation row written here starts at level 0.
            dr["FLEVEL"] = 0;
            dr["FFLAG"] = isAvtive ? "B" : "A";
            dt.Rows.Add(dr);
        }

        /// <summary>
        /// Adds up BaseUnitQty over the given rows; an empty list gives 0.
        /// </summary>
        private decimal SumTrackRowQty(List<CreditTrackRow> sourceTrs)
        {
            decimal sumQty = 0;
            foreach (CreditTrackRow tr in sourceTrs)
            {
                sumQty += tr.BaseUnitQty;
            }

            return sumQty;
        }
        #endregion 打包数据

        /// <summary>
        /// 是否是信用单据，通常为采购单、委外订单、销售单和应收单
        /// </summary>
        /// <param name="stablename"></param>
        /// <returns></returns>
        private bool CheckIsCreditTable(string stablename)
        {
            string FormId = GetFormIdByTableName(stablename);
            return CheckFormIsCreditBill(FormId);
        }

        /// <summary>
        /// The scalar defaults to 0 when no row exists, so the result is true only when the query
        /// returns exactly 1.
        /// </summary>
        private bool CheckFormIsCreditBill(string formId)
        {
            string sqlText = string.Format("SELECT 1 FROM T_CRE_CREDITBILLSET WHERE FBILLFORMID=@formId");
            SqlParam param = new SqlParam("@formId", KDDbType.String, formId);
            int k = DBUtils.ExecuteScalar<int>(Context, sqlText, 0, param);
            if (k == 1) { return true; }
            return false;
        }

        /// <summary>
        /// 取链接表中的基本单位数量
        /// </summary>
        /// <param name="lkObj"></param>
        /// <param name="key"></param>
        /// <param name="baseunitqty"></param>
        /// <returns></returns>
        private decimal GetLinkTableBaseUnitQty(DynamicObject lkObj, string key, decimal baseunitqty)
        {
            // With no quantity field configured, every link counts as quantity 1.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(key))
            {
                return new decimal(1);
            }

            decimal sb_qty = new decimal(0);
            decimal sc_qty = new decimal(0);
            //有些自定义链接表没有相应的字段
            if (!DynamicObjectUtils.Contains(lkObj, key))
            {
                try
                {
                    string msg = "";
                    foreach (DynamicProperty item in lkObj.DynamicObjectType.Properties)
                    {
                        msg = string.Format("{0},{1}", msg, item.Name);
                    }
                    string msg1 = string.Format("Link Table Not Contains Key:{0},All PropertyNames:{1} ", key, msg);
                    WriteLog(Context, BillFormId, msg1);
                }
                catch (Kingdee.BOS.KDException ex)
                {
                    Kingdee.BOS.Log.Logger.Error("CRE", ex.Message, ex);
                }
                return baseunitqty;
            }

            sb_qty = Convert.ToDecimal(lkObj[key]);
            // The "OLD" column is read without the existence check done for the main key, so link
            // rows that have the key are expected to carry its OLD variant too.
            sc_qty = Convert.ToDecimal(lkObj[key + "OLD"]);
            if (sc_qty < 0)
            {
                // Records a negative previous quantity; the receivable check on negative rows
                // reads this flag.
                IsOldNegtive = true;
            }
            if (Math.Abs(sb_qty) < Math.Abs(sc_qty))
            {
                return sb_qty;
            }
            else
            {
                return sc_qty;
            }
        }

        /// <summary>
        /// Builds a comma-prefixed column list from every configured setting row: the entry id,
        /// pushed and price fields, and the source form id field together with its "LAST" variant.
        /// For example, fields E, P, R and S give ",E,P,R,S,SLAST". Blank fields are left out.
        /// </summary>
        private string GetTrackTableDynamicField()
        {
            StringBuilder strb = new StringBuilder();
            DynamicObjectCollection doc = creditService.GetCreditSetting(Context);
            string billidrow, ispushrow, pricerow, productidrow;
            foreach (DynamicObject item in doc)
            {
                billidrow = Convert.ToString(item["FENTRYIDFIELD"]); //源关联信息，分录ID
                ispushrow = Convert.ToString(item["FISPUSHFIELD"]); //该单据是否被下游单据驱动
                pricerow = Convert.ToString(item["FPRICEFIELD"]);  //更新价格
                productidrow = Convert.ToString(item["FSRCFORMIDFIELD"]);  //来源单据标识

                if (!string.IsNullOrWhiteSpace(billidrow))
                {
                    strb.Append(",");
                    strb.Append(billidrow);
                }
                if (!string.IsNullOrWhiteSpace(ispushrow))
                {
                    strb.Append(",");
                    strb.Append(ispushrow);
                }
                if (!string.IsNullOrWhiteSpace(pricerow))
                {
                    strb.Append(",");
                    strb.Append(pricerow);
                }
                if (!string.IsNullOrWhiteSpace(productidrow))
                {
                    strb.Append(",");
                    strb.Append(productidrow);
                    strb.Append(",");
                    strb.Append(productidrow + "LAST");
                }
            }
            return strb.ToString();
        }

        /// <summary>
        /// Returns the parent entity key of the form's first link entity, or an empty string when
        /// the form has no link set or no link entities.
        /// </summary>
        private string GetEntryEntityKey(FormMetadata meta, string srcformId)
        {
            string EntryEntitykey = "";
            if (!ObjectUtils.IsNullOrEmpty(meta.BusinessInfo.GetForm().LinkSet) && meta.BusinessInfo.GetForm().LinkSet.LinkEntitys.Count > 0)
            {
                EntryEntitykey = meta.BusinessInfo.GetForm().LinkSet.LinkEntitys[0].ParentEntityKey;
            }
            return EntryEntitykey;
        }

        /// <summary>
        /// Returns the table of the first link entity that belongs to the given entity and has
        /// write-back fields configured, or an empty string when none qualifies.
        /// </summary>
        private string GetSourceLkTableName(FormMetadata meta, string entityKey)
        {
            string lktabname = "";
            if (ObjectUtils.IsNullOrEmpty(meta.BusinessInfo.GetForm().LinkSet) || meta.BusinessInfo.GetForm().LinkSet.LinkEntitys.Count == 0)
            {
                return lktabname;
            }
            foreach (Kingdee.BOS.Core.Metadata.EntityElement.LinkEntity item in meta.BusinessInfo.GetForm().LinkSet.LinkEntitys)
            {
                if (item.ParentEntityKey.EqualsIgnoreCase(entityKey) && 
                    !ObjectUtils.IsNullOrEmptyOrWhiteSpace(item.WriteBackFieldKeys))
                {
                    lktabname = item.TableName;
                    return lktabname;
                }
            }
            return lktabname;
        }

        /// <summary>
        /// 删除业务数据的信用跟踪的关联数据
        /// 在源业务单据中被驱动的信用跟踪行不允许清理
        /// 然后删除非被驱了的信用跟踪行
        /// </summary>
        /// <param name="billId"></param>
        /// <param name="lstEntryIds"></param>
        /// <returns></returns>
        private bool BusinessDeleteTrackData(string billId, List<long> lstEntryIds)
        {
            //清理其他单据的幽灵行
            int n = this.DeleteNoSrcDataTrack(this.CreditSetting.EntryIdField, lstEntryIds);
            string msg = "";
            if (n > 0)
            {
                msg = string.Format("DELETE NO SRC TRACK DATA:{0},BILLID:{1}", n, billId);
                WriteLog(Context, BusinessInfo.GetForm().Id, msg);
            }

            //查询实际被驱动的行
            DynamicObjectCollection data = this.GetTrackData(this.CreditSetting.EntryIdField, this.CreditSetting.IsPushField, lstEntryIds);
            if (ObjectUtils.IsNullOrEmpty(data) || data.Count == 0) return true;
            List<BillCreditSet> settings = new List<BillCreditSet>();
            List<string> lstTrackIds = new List<string>();
            foreach (DynamicObject tmp in data)
            {
                //跟踪行自身的ID
                string trackId = Convert.ToString(tmp["FID"]);
                // The source type column holds a "|"-separated chain of form ids, and the last
                // element names the form the row came from. For example, "A|B|C" yields "C". Each
                // distinct last form is resolved once through GetBillCreditSet.
                string flowSrcBills = Convert.ToString(tmp[this.Service.SourceBillTypeKey]).Trim();
                //产生跟踪行单据的顺序
                string[] srcBillIdsArr = flowSrcBills.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
                if (srcBillIdsArr.Length > 0)
                {
                    string lastSrcId = srcBillIdsArr[srcBillIdsArr.Length - 1];
                    if (!lstTrackIds.Contains(lastSrcId))
                    {
                        lstTrackIds.Add(lastSrcId);
                        BillCreditSet setting = GetBillCreditSet(Context, lastSrcId.Trim());
                        if (ObjectUtils.IsNullOrEmpty(setting))
                        {
                            msg = string.Format("NOT GET SRC FORM BILLSET:{0},BILLID:{1}", lastSrcId, billId);
                            WriteLog(Context, BusinessInfo.GetForm().Id, msg);
                        }
                        else
                        {
                            settings.Add(setting);
                        }
                    }
                }
            }
            // When no source setting can be resolved, every fetched row is deleted. Nothing
            // upstream could take the quantity back.
            if (settings.Count == 0)
            {
                var strTmp = "";
                List<string> lstTmpTrackIds = new List<string>();
                foreach (DynamicObject itemdy in data)
                {
                    strTmp = Convert.ToString(itemdy["FID"]);
                    lstTmpTrackIds.Add(strTmp);
                }
                // The cardinality hint receives the row count, and fn_StrSplit expands the
                // string-array parameter into rows that the DELETE matches on FID.
                var strSqlText = string.Format(@"select /*+ cardinality(ss {0})*/FID from TABLE(fn_StrSplit(@FID, ',', 2))  ss", lstTmpTrackIds.Count.ToString());
                strSqlText = string.Format("DELETE T_CRE_TRACK WHERE FID IN ( {0} )  ", strSqlText);
                SqlParam param1 = new SqlParam("@FID", KDDbType.udt_varchartable, lstTmpTrackIds.Distinct().ToArray());
                int n1 = DBUtils.Execute(Context, strSqlText, param1);
                if (n1 > 0)
                {
                    msg = string.Format("DELETE NO SRC LAST CREDITSET TRACK DATA:{0},BILLID:{1}", n1, billId);
                    WriteLog(Context, BusinessInfo.GetForm().Id, msg);
                }
                return true;
            }
            else
            {
                // Each resolved source form is handled in turn with its own column names for entry
                // id, source type and pushed flag.
                foreach (BillCreditSet setting in settings)
                {
                    List<long> orig_Entrys = new List<long>();//清理绿色行的ID
                    List<string> lstSrcTrackIds = new List<string>();
                    foreach (DynamicObject itemdy in data)
                    {
                        // Collects the distinct positive upstream entry ids stored in this
                        // setting's entry id column, and every fetched track id, whatever its
                        // source.
                        long entryId = Convert.ToInt64(itemdy[setting.EntryIdKey]);
                        var strTmp = Convert.ToString(itemdy["FID"]);
                        if (entryId > 0 && !orig_Entrys.Contains(entryId))
                        {
                            orig_Entrys.Add(entryId);
                        }
                        lstSrcTrackIds.Add(strTmp);
                    }
                    #region 删除有多行的情况
                    // Resetting, not deleting, keeps the row ids. The entry, pushed, price and
                    // source type columns of this bill go back to 0 or a single space, so the
                    // quantities fall back to the upstream entries.
                    ClearTrackData(billId, lstSrcTrackIds, setting);

                    //清零不是真实删除，很多行可能被驱动了，因此需要查询驱动大于0的行
                    int n12 = orig_Entrys.Count;
                    if (n12 > 0)
                    {
                        // The upstream entry ids are passed as an integer-table parameter and
                        // joined as a derived table in the statements that follow.
                        string strSqlText1 = string.Format(@"(select /*+ cardinality(ss {0})*/FID from TABLE(fn_StrSplit(@FID, ',', 1))  ss)", n12.ToString());
                        string tempTrackTableName = CreditUtils.GetNextGID(Context);
                        // Adds the entry id columns of lower-priority forms to the GROUP BY, so
                        // rows already tied to an earlier document are not merged with free rows.
                        string strwhere = GetAllPrevEntryId(Context, setting);
                        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(strwhere))
                        {
                            strwhere = "," + strwhere;
                        }

                        // Collects free rows of each upstream entry and source type: this form's
                        // entry id is 0 and the pushed flag is blank. Each group keeps its
                        // smallest FID and total quantity. For example, free rows of 2, 3 and 5
                        // become one row of 10 under the lowest id.
                        string strsql = string.Format(@"INSERT INTO T_CRE_TMPSUMTRACK(FTMPID,FSESSIONID,FENTRYID,FSRCFORMID,FTRACKID,FBASEUNITQTY)
    SELECT NEWID(),'{0}',T.{1},T.{2}, MIN(T.FID) AS FID,SUM(T.FBASEUNITQTY) AS FBASEUNITQTY  
    FROM T_CRE_TRACK T
    JOIN {3} TD ON T.{1} = TD.FID
    WHERE T.{4} = 0 AND ISNULL(T.{5},' ') = ' '
    GROUP BY T.{1},T.{2} {6}", tempTrackTableName, setting.EntryIdKey, setting.SrcTypeKey,
           strSqlText1, this.Service.EntryIdKey, setting.IsPushedKey, strwhere);
                        SqlParam[] param12 = new SqlParam[] { new SqlParam("@FID", KDDbType.udt_inttable, orig_Entrys.Distinct().ToArray()) };

                        int n13 = DBUtils.Execute(Context, strsql, param12);
                        //如果行清理了，那么合并到就没有，需要删掉多的行
                        if (n13 > 0)
                        {
                            //合并行更新为汇总数量
                            strsql = string.Format(@"MERGE INTO T_CRE_TRACK LT USING (
    SELECT FTRACKID,FBASEUNITQTY FROM T_CRE_TMPSUMTRACK WHERE FSESSIONID='{0}'
)  TT ON (LT.FID = TT.FTRACKID)
WHEN MATCHED THEN UPDATE SET LT.FBASEUNITQTY = TT.FBASEUNITQTY", tempTrackTableName);
                            int n15 = DBUtils.Execute(Context, strsql);

                            //清除不需要的行
                            strsql = string.Format(@"SELECT T.FID FROM T_CRE_TRACK T
JOIN {0} TD ON T.{1} = TD.FID
WHERE T.FID NOT IN ( SELECT FTRACKID  FROM T_CRE_TMPSUMTRACK WHERE FSESSIONID='{2}' ) 
    AND T.{3} = 0 
    AND ISNULL(T.{4},' ') = ' ' ", strSqlText1, setting.EntryIdKey, tempTrackTableName, this.Service.EntryIdKey, setting.IsPushedKey);

                            DynamicObjectCollection dyDelete = DBUtils.ExecuteDynamicObject(Context, strsql, null, null, CommandType.Text, param12);
                            if (!ObjectUtils.IsNullOrEmpty(dyDelete) && dyDelete.Count > 0)
                            {
                                List<string> lstFIDs = new List<string>();
                                foreach (DynamicObject item in dyDelete)
                                {
                                    string fid = Convert.ToString(item["FID"]);
                                    lstFIDs.Add(fid);
                                }
                                // Deletes those surplus rows by id, using a string-table
                                // parameter, and logs when either the delete or the merge changed
                                // rows.
                                strsql = string.Format(@"DELETE T_CRE_TRACK WHERE FID IN ( select /*+ cardinality(ss {0})*/FID from TABLE(fn_StrSplit(@FID, ',', 2))  ss )  ", lstFIDs.Distinct().Count().ToString());
                                SqlParam paramFids = new SqlParam("@FID", KDDbType.udt_varchartable, lstFIDs.Distinct().ToArray());
                                n13 = DBUtils.Execute(Context, strsql, paramFids);

                                if (n13 > 0 || n15 > 0)
                                {
                                    msg = string.Format("DELETE MULTI TRACK DATA:{0},UPDATE SUM TRACK DATA:{1},BILLID:{2},SRCFORMID:{3}",
                                        n13, n15, billId, setting.BillFormId);
                                    WriteLog(Context, BusinessInfo.GetForm().Id, msg);
                                }
                            }
                            //清理合并列表
                            strsql = string.Format("DELETE T_CRE_TMPSUMTRACK WHERE FSESSIONID = '{0}' ", tempTrackTableName);
                            DBUtils.Execute(Context, strsql);
                        }
                    }

                    #endregion 删除有多行的情况
                }
                return true;
            }
        }

        /// <summary>
        /// 获取所有前置单据的分录Id字段
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lastBillKeySetting"></param>
        /// <returns></returns>
        private string GetAllPrevEntryId(Context ctx, BillCreditSet lastBillKeySetting)
        {
            string strSqlText = "SELECT FPRIOR FROM T_CRE_CREDITBILLPROP WHERE FBILLFORMID = @formId";
            SqlParam paramFormId = new SqlParam("@formId", KDDbType.String, lastBillKeySetting.BillFormId);
            int tmpPrior = DBUtils.ExecuteScalar<int>(ctx, strSqlText, 0, paramFormId);
            List<string> lstEntryIds = new List<string>();
            strSqlText = string.Format("SELECT T1.FBILLFORMID,T1.FPRIOR  FROM T_CRE_CREDITBILLPROP T1 WHERE T1.FPRIOR < {0} ORDER BY T1.FPRIOR DESC", tmpPrior);
            DynamicObjectCollection SourceProp_Data = DBUtils.ExecuteDynamicObject(ctx, strSqlText);
            if (!ObjectUtils.IsNullOrEmpty(SourceProp_Data) && SourceProp_Data.Count > 0)
            {
                string tmpFormId = "";
                BillCreditSet tmpCreditSetting = null;
                foreach (DynamicObject item in SourceProp_Data)
                {
                    tmpFormId = Convert.ToString(item["FBILLFORMID"]);
                    tmpCreditSetting = GetBillCreditSet(Context, tmpFormId);
                    if (!ObjectUtils.IsNullOrEmpty(tmpCreditSetting) && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(tmpCreditSetting.EntryIdKey))
                    {
                        lstEntryIds.Add("T." + tmpCreditSetting.EntryIdKey);
                    }
                }
            }
            string returnStr = "";
            if (lstEntryIds.Count > 0)
            {
                returnStr = ListUtils.JoinEx(lstEntryIds, ",", false);
            }
            return returnStr;
        }

        /// <summary>
        /// 获取信用跟踪表数据
        /// </summary>
        /// <param name="entryIdKey">保存源单关联信息字段</param>
        /// <param name="entryId">目标单据分录</param>
        /// <param name="pushedKey">是否被下游单据引用标记位</param>
        /// <returns></returns>
        private DynamicObjectCollection GetTrackData(string entryIdKey, long entryId, string pushedKey)
        {
            string sqlText = string.Format(@" select * from t_cre_track where {0}=@EntryId and {1}=' ' ", entryIdKey, pushedKey);

            SqlParam[] param = new SqlParam[]{
                new SqlParam("@EntryId", KDDbType.Int64, entryId)};
            return DBUtils.ExecuteDynamicObject(Context, sqlText, null, null, System.Data.CommandType.Text, param);
        }

        /// <summary>
        /// 清理可能残留的幽灵行，行存在，但是跟源单据对接不上会产生报错
        /// </summary>
        /// <param name="entryIdKey">源单关联触发项</param>
        /// <param name="lstEntryIds">当前单据分录的ID集合</param>
        /// <returns></returns>
        private int DeleteNoSrcDataTrack(string entryIdKey, List<long> lstEntryIds)
        {
            // The source form id column comes from this form's own setting.
            string sourceIdKey = CreditSetting.SrcFormIdField;
            int lstEntryIdsCount = lstEntryIds.Distinct().Count();
            string strSqlText = string.Format(@"(select /*+ cardinality(ss {0})*/FID from TABLE(fn_StrSplit(@FID, ',', 1))  ss)", lstEntryIdsCount.ToString());
            string strSqlText1 = string.Format(@" select t1.FID from t_cre_track t1
join  {0}  t2  on t1.{1} = t2.FID  WHERE ISNULL(T1.{2},' ') = ' ' ", strSqlText, entryIdKey, sourceIdKey);
            SqlParam[] param = new SqlParam[]{
                new SqlParam("@FID", KDDbType.udt_inttable, lstEntryIds.Distinct().ToArray())};
            DynamicObjectCollection dyColTrack = DBUtils.ExecuteDynamicObject(Context, strSqlText1, null, null, System.Data.CommandType.Text, param);
            int n = 0;
            if (!ObjectUtils.IsNullOrEmpty(dyColTrack) && dyColTrack.Count > 0)
            {
                List<string> lstEntryTrackIds = new List<string>();
                string tmpId = "";
                foreach (DynamicObject item in dyColTrack)
                {
                    tmpId = Convert.ToString(item["FID"]);
                    if (!lstEntryTrackIds.Contains(tmpId))
                        lstEntryTrackIds.Add(tmpId);
                }
                lstEntryIdsCount = lstEntryTrackIds.Count;
                strSqlText = string.Format(@"(select /*+ cardinality(ss {0})*/FID from TABLE(fn_StrSplit(@FID, ',', 2))  ss)", lstEntryIdsCount.ToString());
                strSqlText1 = string.Format(@"DELETE T_CRE_TRACK WHERE FID IN ( {0} ) ", strSqlText);
                SqlParam[] param1 = new SqlParam[] {
                new SqlParam("@FID", KDDbType.udt_varchartable, lstEntryTrackIds.Distinct().ToArray())};
                n = DBUtils.Execute(Context, strSqlText1, param1);
            }
            return n;
        }

        /// <summary>
        /// 获取信用跟踪表数据
        /// </summary>
        /// <param name="entryIdKey">保存源单关联信息字段</param>
        /// <param name="pushedKey">是否被下游单据引用标记位</param>
        /// <param name="lstEntryIds">目标单据分录集合</param>
        /// <returns></returns>
        private DynamicObjectCollection GetTrackData(string entryIdKey, string pushedKey, List<long> lstEntryIds)
        {
            int lstEntryIdsCount = lstEntryIds.Distinct().Count();
            string strSqlText = string.Format(@"(select /*+ cardinality(ss {0})*/FID from TABLE(fn_StrSplit(@FID, ',', 1))  ss)", lstEntryIdsCount.ToString());
            string strSqlText1 = string.Format(@" select t1.* from t_cre_track t1
join  {0}  t2  on t1.{1} = t2.FID ", strSqlText, entryIdKey);
            SqlParam[] param = new SqlParam[]{
                new SqlParam("@FID", KDDbType.udt_inttable, lstEntryIds.Distinct().ToArray())};
            return DBUtils.ExecuteDynamicObject(Context, strSqlText1, null, null, System.Data.CommandType.Text, param);
        }

        /// <summary>
        /// Returns the first row with this FID; the caller must be sure the row exists.
        /// </summary>
        private DynamicObject GetTrackDataById(string Fid)
        {
            string sqlText = " select * from t_cre_track where fid=@FId ";

            SqlParam[] param = new SqlParam[]{
                new SqlParam("@FId", KDDbType.String, Fid)
            };
            DynamicObjectCollection dyColTemp = DBUtils.ExecuteDynamicObject(Context, sqlText, null, null, System.Data.CommandType.Text, param);
            return dyColTemp[0];
        }

        /// <summary>
        /// Reads the "Id" of each entity row, keeping order and duplicates.
        /// </summary>
        private List<long> GetEntryIds(ExtendedDataEntity[] amountDataEntry)
        {
            List<long> entryIds = new List<long>();
            foreach (var item in amountDataEntry)
            {
                long id = Convert.ToInt64(item["Id"]);
                entryIds.Add(id);
            }
            return entryIds;

        }

        /// <summary>
        /// 获取已经存在跟踪数据的单据分录信息
        /// </summary>
        /// <param name="entryIdKey"></param>
        /// <param name="lstEntryIds"></param>
        /// <returns>Key=EntryId,Value=EntryId</returns>
        private Dictionary<long, long> GetExistsTrackEntryInfo(string entryIdKey, List<long> lstEntryIds)
        {
            Dictionary<long, long> dctTmp = new Dictionary<long, long>();
            if (lstEntryIds.Count() == 0) return dctTmp;
            string strMax = string.Format("/*+ cardinality(TD {0})*/ ", lstEntryIds.Distinct().Count().ToString());
            string strSqlText = string.Format(@" SELECT {0}TD.FID AS FENTRYID FROM TABLE(fn_StrSplit(@FID, ',', 1)) TD
WHERE EXISTS(SELECT 1 FROM T_CRE_TRACK T1 WHERE TD.FID = T1.{1} ) ", strMax, entryIdKey);
            List<SqlParam> param = new List<SqlParam>();
            param.Add(new SqlParam("@FID", KDDbType.udt_inttable, lstEntryIds.ToArray()));
            DynamicObjectCollection dyEntryDates = DBUtils.ExecuteDynamicObject(Context, strSqlText, null, null, System.Data.CommandType.Text, param.ToArray());
            if (!ObjectUtils.IsNullOrEmpty(dyEntryDates) && dyEntryDates.Count > 0)
            {
                foreach (DynamicObject item in dyEntryDates)
                {
                    long tmpEntryId = Convert.ToInt64(item["fentryid"]);
                    dctTmp.Add(tmpEntryId, tmpEntryId);
                }
            }

            return dctTmp;
        }

        /// <summary>
        /// 清理跟踪行数据
        /// </summary>
        /// <param name="billId"></param>
        /// <param name="lstTrackIds"></param>
        /// <param name="lastBillKeySetting"></param>
        private int ClearTrackData(string billId, List<string> lstTrackIds, BillCreditSet lastBillKeySetting)
        {
            int i = lstTrackIds.Distinct().Count();
            string strSqlText = string.Format(@"(select /*+ cardinality(ss {0})*/fid from TABLE(fn_StrSplit(@FID, ',', 2))  ss)", i.ToString());
            string strSqlText1 = string.Format(@" 
update t_cre_track set
{0}=0,
{1}=' ',
{2}=0,
{3}=' ',
{4}=' ',
{5}=' '
where fid IN {6}", this.Service.EntryIdKey, this.Service.IsPushKey,
           this.Service.CreditPriceKey, this.Service.SourceBillTypeKey, this.Service.SourceBillTypeKey + "LAST", lastBillKeySetting.IsPushedKey,
           strSqlText);

            SqlParam param1 = new SqlParam("@FID", KDDbType.udt_varchartable, lstTrackIds.Distinct().ToArray());

            int n1 = DBUtils.Execute(Context, strSqlText1, param1);
            if (n1 > 0)
            {
                string msg = string.Format("UPDATE CLEAR TRACK DATA:{0},BILLID:{1}", n1, billId);
                WriteLog(Context, BusinessInfo.GetForm().Id, msg);
            }
            return n1;
        }

        /// <summary>
        /// 物理删除跟踪数据
        /// </summary>
        /// <param name="lstTrackIds"></param>
        private void DeleteTrackData(List<string> lstTrackIds)
        {
            int i = lstTrackIds.Distinct().Count();
            string strSqlText = string.Format(@"(select /*+ cardinality(ss {0})*/fid from TABLE(fn_StrSplit(@FID, ',', 2))  ss)", i.ToString());
            string strSqlText1 = string.Format(@" delete from t_cre_track where fid IN {0} ", strSqlText);

            SqlParam param1 = new SqlParam("@FID", KDDbType.udt_varchartable, lstTrackIds.Distinct().ToArray());

            int n = DBUtils.Execute(Context, strSqlText1, param1);
        }

        /// <summary>
        /// Get-or-create: returns the cached row for the id, or adds and returns a new row holding
        /// only that FId.
        /// </summary>
        private static IxbeNo.SCM.Core.CRE.CreditTrackRow GetDictTrackRowByFID(Dictionary<string, IxbeNo.SCM.Core.CRE.CreditTrackRow> dictUpdateTrackRow, string srcid)
        {
            IxbeNo.SCM.Core.CRE.CreditTrackRow tmp_tr = null;
            if (dictUpdateTrackRow.Keys.Contains(srcid))
            {
                tmp_tr = dictUpdateTrackRow[srcid];
            }
            else
            {
                IxbeNo.SCM.Core.CRE.CreditTrackRow srcrow = new IxbeNo.SCM.Core.CRE.CreditTrackRow() { FId = srcid };
                dictUpdateTrackRow.Add(srcid, srcrow);
                tmp_tr = srcrow;
            }
            return tmp_tr;
        }

        /// <summary>
        /// 通过源单据体表名查询单据标识
        /// </summary>
        /// <param name="stablename"></param>
        /// <returns></returns>
        private string GetFormIdByTableName(string stablename)
        {
            if (dctFormTableInfo.ContainsKey(stablename))
            {
                return dctFormTableInfo[stablename];
            }
            string sqlText = string.Format(@"
select FFORMID
from T_BF_TABLEDEFINE
where FTABLENUMBER=@stablename");
            // On SQL Server a dialect query with a nolock hint is used instead of the generic SQL.
            if (Context.DatabaseType == DatabaseType.MS_SQL_Server)
            {
                sqlText = string.Format(@"/*dialect*/
select FFORMID
from T_BF_TABLEDEFINE (nolock)
where FTABLENUMBER=@stablename");
            }
            SqlParam param = new SqlParam("@stablename", KDDbType.String, stablename);
            string formid = DBUtils.ExecuteScalar<string>(Context, sqlText, "", param);
            dctFormTableInfo.Add(stablename, formid);
            return formid;
        }

        /// <summary>
        /// Always answers false.
        /// </summary>
        private bool CheckIsNeedReloadData()
        {
            return false;
        }

        /// <summary>
        /// 重新加载数据库中的单据数据
        /// </summary>
        /// <returns></returns>
        private DynamicObject[] ReLoadData()
        {
            string strBillIds = string.Join<long>(",", BillIds);
            List<SelectorItemInfo> selector = GetBillReLoadSelector();
            OQLFilter filter = new OQLFilter();
            OQLFilterHeadEntityItem headItem = new OQLFilterHeadEntityItem();
            headItem.EntityKey = "FBillHead";
            headItem.FilterString = string.Format("{0} IN ({1})", BusinessInfo.GetForm().PkFieldName, strBillIds);
            filter.Add(headItem);
            Kingdee.BOS.Contracts.IViewService viewService = ServiceHelper.GetService<Kingdee.BOS.Contracts.IViewService>();
            return viewService.Load(Context, BusinessInfo, selector, filter);
        }

        /// <summary>
        /// Reads entry id, amount and base quantity straight from the tables that own the two
        /// fields. A field suffix is appended to its table name, for example table T_X with suffix
        /// "R" gives T_X_R. The entry ids are placed directly into the IN list.
        /// </summary>
        private DynamicObjectCollection LoadSupData(Context ctx, string baseqtyKey, string amountKey, List<long> lstEntryIds, BusinessInfo info)
        {
            string strEntryIds = string.Join<long>(",", lstEntryIds);
            string amountFieldName = info.GetField(amountKey).FieldName;
            string baseqtyFieldName = info.GetField(baseqtyKey).FieldName;
            string amountTableName = info.GetField(amountKey).Entity.TableName;
            string baseqtyTableName = info.GetField(baseqtyKey).Entity.TableName;
            string amountSuffix = info.GetField(amountKey).Suffix;
            string baseqtySuffix = info.GetField(baseqtyKey).Suffix;
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(amountSuffix))
            {
                amountTableName = amountTableName + "_" + amountSuffix;
            }
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(baseqtySuffix))
            {
                baseqtyTableName = baseqtyTableName + "_" + baseqtySuffix;
            }
            string entryPkName = info.GetField(amountKey).Entity.EntryPkFieldName;
            string sqlText = string.Format(@"select T1.{0} as FENTRYID,T1.{1} as FAMOUNT,T2.{2} as FBASEUNITQTY
FROM {3} T1 
JOIN {4} T2 ON T1.{0} = T2.{0}
WHERE T1.{0} IN ({5}) ", entryPkName, amountFieldName, baseqtyFieldName, amountTableName, baseqtyTableName, strEntryIds);
            return DBUtils.ExecuteDynamicObject(ctx, sqlText);
        }

        /// <summary>
        /// Chooses only the quantity, amount and source type fields the tracking needs. Receivables
        /// also load FSETACCOUNTTYPE, the settle type that InsertUpdateTrack reads.
        /// </summary>
        private List<SelectorItemInfo> GetBillReLoadSelector()
        {
            List<SelectorItemInfo> selector = new List<SelectorItemInfo>();
            string baseQtyKey = CreditSetting.BaseUnitQtyFieldKey;
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(baseQtyKey))
            {
                selector.Add(new SelectorItemInfo(baseQtyKey));
            }
            string amountKey = CreditSetting.AmountFieldKey;
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(amountKey))
            {
                selector.Add(new SelectorItemInfo(amountKey));
            }
            string srcTypeKey = CreditSetting.SrcTypeFieldKey;
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(srcTypeKey))
            {
                selector.Add(new SelectorItemInfo(srcTypeKey));
            }
            if (BusinessInfo.GetForm().Id.EqualsIgnoreCase("AR_receivable"))
            {
                selector.Add(new SelectorItemInfo("FSETACCOUNTTYPE"));
            }
            return selector;
        }

        /// <summary>
        /// 由跟踪规则插件判断分录是否需要信用跟踪
        /// </summary>
        /// <param name="billObj"></param>
        /// <param name="entryData"></param>
        /// <returns></returns>
        private bool IsCreditBill(DynamicObject billObj, DynamicObject entryData)
        {
            Kingdee.BOS.Core.DynamicForm.Business.Args.CheckTrackRuleArgs args = new Kingdee.BOS.Core.DynamicForm.Business.Args.CheckTrackRuleArgs()
            {
                HeaderData = billObj,
                RowData = entryData
            };
            return PlugInProxy.IsCreditBill(Context, args);
        }

        /// <summary>
        /// The setting's class names are ";"-separated; each non-blank name is created through
        /// TypesContainer and registered. A null setting value becomes an empty string and
        /// registers nothing.
        /// </summary>
        private void InitialzationPlugIns()
        {
            PlugInProxy = new IxbeNo.SCM.App.Credit.Core.AppBusinessService.UpdateCredit.CreditServicePlugInProxy();
            var arSettings = Convert.ToString(CreditSetting.TrackRuleClassName).Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string item in arSettings)
            {
                if (!string.IsNullOrWhiteSpace(item))
                {
                    Kingdee.BOS.Core.DynamicForm.Business.ICreditTrackRuleServicePlugIn plugin = TypesContainer.CreateInstance<Kingdee.BOS.Core.DynamicForm.Business.ICreditTrackRuleServicePlugIn>(item);
                    PlugInProxy.RegisterTrackPlugIn(plugin);
                }
            }
        }

        /// <summary>
        /// 写入插件运行日志
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <param name="msg"></param>
        private void WriteLog(Context ctx, string formId, string msg)
        {
            if (this.needWriteLog)
            {
                string desc = string.Format("{0}:{1}", formId, msg);
                CreditUtils.WriteProcessLog(ctx, "UpdateCreditTrack", desc, "BILL");
            }
        }

        /// <summary>
        /// 验证该分录是否满足过滤条件
        /// </summary>
        /// <param name="activeRowData"></param>
        /// <param name="sFormula"></param>
        /// <returns></returns>
        private bool ValidateFilterExpression(ExtendedDataEntity activeRowData, string sFormula)
        {
            Kingdee.BOS.Core.Metadata.FieldElement.Field curField = BusinessInfo.GetField(this.CreditSetting.AmountFieldKey);
            if (null == curField)
            {
                throw new KDBusinessException("", ResManager.LoadKDString("找不到字段对应关系实体键",
                    "004001030001630", SubSystemType.SCM));
            }
            bool bResult = true;
            if (sFormula != null && sFormula.Length > 0)
            {
                Kingdee.BOS.Core.Metadata.Expression.FuncDefine.FunctionManage _funcLib = this.GetFunctionLib();
                if (ObjectUtils.IsNullOrEmpty(_funcLib))
                {
                    throw new KDBusinessException("", string.Format("FUNCLIB IS NULL,FORMULA:{0}", sFormula));
                }
                bResult = Kingdee.BOS.Core.Metadata.Util.ConditionParser.VerifyExpression(activeRowData.DataEntity, BusinessInfo,
                    curField.EntityKey, this.Context, sFormula, _funcLib);
            }
            return bResult;
        }

        /// <summary>
        /// Loads the function library once per instance and reuses it for each later formula.
        /// </summary>
        protected Kingdee.BOS.Core.Metadata.Expression.FuncDefine.FunctionManage GetFunctionLib()
        {
            if (ObjectUtils.IsNullOrEmpty(_funcLib))
            {
                Kingdee.BOS.Contracts.IFunctionService functionService = ServiceHelper.GetService<Kingdee.BOS.Contracts.IFunctionService>();
                this._funcLib = functionService.GetFunctionLib(this.Context);
            }
            return _funcLib;
        }
        protected Kingdee.BOS.Core.Metadata.Expression.FuncDefine.FunctionManage _funcLib;

        /// <summary>
        /// Inserts archive rows for every enabled control dimension and returns the total. Unlike
        /// HaveCreditArchivesData, it does not stop at the first dimension that finds rows.
        /// </summary>
        private int InsertCreditArchivesDataToTmpTable(Context ctx, string creditArcheiveTmpTable, string billFormId)
        {
            int insertRow = 0;
            //通用维度
            if (CRESysParam.CtrlObjectCustomer)
            {
                int innerRow = InsertSingleCreArchivesData(ctx, creditArcheiveTmpTable, billFormId, "BD_Customer");
                insertRow = insertRow + innerRow;
            }

            if (CRESysParam.CtrlObjectGroupCustomer)
            {
                int innerRow = InsertSingleCreArchivesData(ctx, creditArcheiveTmpTable, billFormId, "BD_GroupCustomer");
                insertRow = insertRow + innerRow;
            }

            if (CRESysParam.CtrlObjectSaleDept)
            {
                int innerRow = InsertSingleCreArchivesData(ctx, creditArcheiveTmpTable, billFormId, "BD_Department");
                insertRow = insertRow + innerRow;
            }

            if (CRESysParam.CtrlObjectSaleOrg)
            {
                int innerRow = InsertSingleCreArchivesData(ctx, creditArcheiveTmpTable, billFormId, "ORG_Organizations");
                insertRow = insertRow + innerRow;
            }

            if (CRESysParam.CtrlObjectSaleGroup)
            {
                int innerRow = InsertSingleCreArchivesData(ctx, creditArcheiveTmpTable, billFormId, "BD_SaleGroup");
                insertRow = insertRow + innerRow;
            }

            if (CRESysParam.CtrlObjectSaler)
            {
                int innerRow = InsertSingleCreArchivesData(ctx, creditArcheiveTmpTable, billFormId, "BD_Saler");
                insertRow = insertRow + innerRow;
            }

            if (CRESysParam.CtrlObjectCustMaterial || CRESysParam.CtrlObjectCustMaterialGroup)
            {
                int innerRow = InsertMaterialCreArchivesData(ctx, creditArcheiveTmpTable, billFormId);
                insertRow = insertRow + innerRow;
            }
            return insertRow;
        }

        /// <summary>
        /// Copies the approved archive entries of one dimension for the current bill into the temp
        /// table. If the dimension's id list is empty, it returns 0 at once. Otherwise it returns
        /// the number of rows inserted.
        /// </summary>
        private int InsertSingleCreArchivesData(Context ctx, string creditArcheiveTmpTable, string billFormId, string objectType)
        {
            string lstBillType = GetStringTypeConditionSql(lstBillTypeId);

            string deptIds = GetLongTypeConditionSql(lstSaleDeptId);

            string sqlText = "";
            // By default the archive entry's object id is used. For salespeople it is replaced by
            // the staff person id reached through the operator entry and staff tables, which
            // matches lstSalerId holding person ids.
            string objectid_field = "b.FOBJECTID"; //如果不是人员维度，是2个人公用的对象
            string join_tb_text = "";
            switch (objectType)
            {
                case "BD_Customer":
                    if (lstCustId.Count == 0) return 0;
                    string custIds = GetLongTypeConditionSql(lstCustId);
                    sqlText = string.Format(@"a.fobjecttype='BD_Customer' AND a.fobjectid in ( {0} ) ", custIds);
                    break;
                case "BD_Saler":
                    if (lstSalerId.Count == 0) return 0;
                    string strSalerEntry = GetLongTypeConditionSql(lstSalerId);
                    sqlText = string.Format(@"a.fobjecttype='BD_Saler' AND a.fobjectid in ( {0} )  ", strSalerEntry);
                    objectid_field = "TSTAFF.FPERSONID ";
                    join_tb_text = @" JOIN T_BD_OPERATORENTRY TXSY ON b.FOBJECTID = TXSY.FENTRYID
JOIN T_BD_STAFF TSTAFF ON TXSY.FSTAFFID = TSTAFF.FSTAFFID ";
                    break;
                case "BD_SaleGroup":
                    if (lstSaleGroupId.Count == 0) return 0;
                    string strSalerGroupEntry = GetLongTypeConditionSql(lstSaleGroupId);
                    sqlText = string.Format(@"a.fobjecttype='BD_SaleGroup' AND a.fobjectid in ( {0} ) ", strSalerGroupEntry);
                    break;
                case "BD_Department":
                    if (lstSaleDeptId.Count == 0) return 0;
                    sqlText = string.Format(@"a.fobjecttype='BD_Department' AND a.fobjectid in ( {0} )  ", deptIds);
                    break;
                case "ORG_Organizations":
                    if (lstSaleOrgId.Count == 0) return 0;
                    string organIds = GetLongTypeConditionSql(lstSaleOrgId);
                    sqlText = string.Format(@"a.fobjecttype='ORG_Organizations' AND a.fobjectid in ( {0} )  ", organIds);
                    break;
                case "BD_GroupCustomer":
                    if (lstGroupCustId.Count == 0) return 0;
                    string grpCustIds = GetLongTypeConditionSql(lstGroupCustId);
                    sqlText = string.Format(@"a.fobjecttype='BD_GroupCustomer' AND a.fobjectid in ( {0} )  ", grpCustIds);
                    break;
                default:
                    break;
            }

            // Each archive row passes when its rule belongs to this form with one of the bill's
            // types or the fixed type, or when its rule is the fixed id. It must also match the
            // dimension condition, and its department must be 0 or in the bill's list. When the
            // archive's FISCHECKDATE is '0' the entry limits are used, otherwise the detail
            // limits.
            string sql_insert = string.Format(@"
INSERT INTO {0}
(
FARCHIVEENTRYID,
FCHECKRULEID,
forgid,
fdeptid,
fcustomerid,FSALERID,FSALEPERSONID,FSALEGROUPID,
fctrlscope ,
fobjecttype ,
fobjectid ,
fcreditstatus ,
fcurrencyid ,
FEffectiveDate ,
FCheckPeriod ,
FUpdateDate ,
fbillformid ,
fbilltypeid ,
fcheckpoint,
fcheckcreditamount ,
fupdatecreditamount ,
fcreditamount ,
fcheckcreditrate ,
fcreditrate ,
fchecklimitamount ,
flimitamount ,
fcheckoverdays ,
foverdays ,
fcheckoveramount ,
foveramount ,
fcheckoverrate ,
foverarrate ,
fcontrollevel ,
fjudgeterm  ,
fadjustfactor,
FOCCUPYCREDIT  ,
foccupyoverdays ,
foccupyovercredit ,
faramount ,
frfamount ,
frbamount ,
fbillamount ,
fexchangerate ,
FIsCheckDate
)
SELECT DISTINCT 
a.FARCHIVEENTRYID,
a.FCHECKRULEID,
a.forgid,a.fdeptid,a.fcustomerid,a.FSALERID,a.FSALEPERSONID,a.FSALEGROUPID,
a.fctrlscope,a.fobjecttype,a.fobjectid,a.fcreditstatus,a.fcurrencyid,
a.FEffectiveDate ,
a.FCheckPeriod ,
a.FUpdateDate ,
a.fbillformid,fbilltypeid,
a.fcheckpoint,
a.fcheckcreditamount ,a.fupdatecreditamount,
a.fcreditamount+a.fcreditamount*a.fadjustfactor/100 ,
a.fcheckcreditrate ,a.fcreditrate ,
a.fchecklimitamount ,a.flimitamount ,
a.fcheckoverdays,a.foverdays ,
a.fcheckoveramount ,a.foveramount ,
a.fcheckoverrate ,a.foverarrate ,
a.fcontrollevel ,a.fjudgeterm  ,a.fadjustfactor,
0,
0,
0,
0,
0,
0,
0,
0, a.FIsCheckDate
from (SELECT tcl.FBILLFORMID,a.FCTRLSCOPE,b.FENTRYID as FARCHIVEENTRYID,a.FORGID,a.FDEPTID,
        a.FCUSTOMERID,a.FSALERID,a.FSALEPERSONID,a.FSALEGROUPID,
        a.FOBJECTTYPE,
		{1} as fobjectid,
        b.FCREDITSTATUS,
		tcl.FBILLTYPEID ,tcl.FCHECKPOINT,
       tcl.FCHECKAMOUNT FCHECKCREDITAMOUNT,
       tcl.FUPDATEAMOUNT FUPDATECREDITAMOUNT,
       CASE WHEN a.FISCHECKDATE = '0' THEN b.FCREDITAMOUNT ELSE c.FSUBCREDITAMOUNT END FCREDITAMOUNT,
       tcl.FCREDITRATE FCHECKCREDITRATE,
       CASE WHEN a.FISCHECKDATE = '0' THEN b.FCREDITRATE ELSE c.FSUBCREDITRATE END FCREDITRATE,
       tcl.FLIMITAMOUNT FCHECKLIMITAMOUNT,
       CASE WHEN a.FISCHECKDATE = '0' THEN b.FLIMITAMOUNT ELSE c.FSUBLIMITAMOUNT END FLIMITAMOUNT,
       tcl.FOVERDAYS FCHECKOVERDAYS,
       CASE WHEN a.FISCHECKDATE = '0' THEN b.FOVERDAYS ELSE c.FSUBOVERDAYS END FOVERDAYS,
       tcl.FOVERAMOUNT FCHECKOVERAMOUNT,
       CASE WHEN a.FISCHECKDATE = '0' THEN b.FOVERAMOUNT ELSE c.FSUBOVERAMOUNT END FOVERAMOUNT,
       tcl.FOVERARRATE FCHECKOVERRATE,
       CASE WHEN a.FISCHECKDATE = '0' THEN b.FOVERARRATE ELSE c.FSUBOVERARRATE END FOVERARRATE,
       tcl.FCONTROLLEVEL,
       tcl.FJUDGETERM,
       b.FCURRENCYID,
       tcl.FADJUSTFACTOR,
       CASE WHEN a.FISCHECKDATE = '0' THEN {10} ELSE c.FSUBEFFECTIVEDATE END FEFFECTIVEDATE,
       CASE WHEN a.FISCHECKDATE = '0' THEN 0 ELSE c.FSUBCHECKPERIOD END FCHECKPERIOD,
       b.FUpdateDate,
       b.FCheckRuleId,
       a.FIsCheckDate
FROM T_CRE_CUSTARCHIVES a 
		join T_CRE_CUSTARCHIVESENTRY b on a.FID=b.FID
        left join T_CRE_CUSTARCHIVESDETAIL c on b.FENTRYID=c.FEntryID
		join T_CRE_CHECKRULEENTRY tcl on b.FCHECKRULEID = tcl.FID
        {2}
    where b.frowauditstatus='A'  and a.FDOCUMENTSTATUS='{3}' ) a
WHERE  ((a.FBILLFORMID='{4}' AND ( a.fbilltypeid in ( {5} ) or a.fbilltypeid='{6}' )) 
            or a.fcheckruleid={7} )
      AND {8}
      AND (a.fdeptid = 0 OR a.fdeptid in ({9}))
", creditArcheiveTmpTable, objectid_field, join_tb_text, "C", billFormId, lstBillType, "8F7BFAF1AB0A4DCFBCE09A540F19C5C3", "10147", sqlText, deptIds, "{ts'2100-01-01'}");

            return DBUtils.Execute(ctx, sql_insert);
        }

        /// <summary>
        /// Copies archive rows whose object is a material or a material group on this bill's
        /// entries. The rules must belong to this form, the bill type must match, and the customer
        /// must be the bill's. Returns the rows from both inserts combined. With no entries, no
        /// customer list or no material field, nothing is inserted.
        /// </summary>
        private int InsertMaterialCreArchivesData(Context ctx, string creditArcheiveTmpTable, string billFormId)
        {
            if (ObjectUtils.IsNullOrEmpty(lstBillMaterialEntryId) || lstBillMaterialEntryId.Count == 0) return 0;
            if (lstCustId.Count == 0) return 0;
            string custIds = GetLongTypeConditionSql(lstCustId);
            string lstBillType = GetStringTypeConditionSql(lstBillTypeId);

            string materialIdField = CreditSetting.MaterialIdFieldKey;
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(materialIdField)) return 0;

            // The material field's entity supplies the physical table that is joined to the entry
            // id parameter to find each entry's material.
            Kingdee.BOS.Core.Metadata.FieldElement.Field amount_field = BusinessInfo.GetField(materialIdField);
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(amount_field)) return 0;
            Kingdee.BOS.Core.Metadata.EntityElement.Entity entity = BusinessInfo.GetEntity(amount_field.EntityKey);
            string tableName = entity.TableName;
            int nCount = lstBillMaterialEntryId.Distinct().Count();
            string strSqlText = string.Format(@"(select /*+ cardinality(ss {0})*/fid from TABLE(fn_StrSplit(@EntryId,',',1)) ss)", nCount.ToString());
            // The adjusted credit amount adds the adjustment factor as a percentage. For example,
            // 1000 with factor 10 becomes 1000 + 1000*10/100 = 1100. The same formula is used in
            // the other archive inserts.
            string sqlText = string.Format(@"
INSERT INTO {0}
(
FARCHIVEENTRYID,
FCHECKRULEID,
forgid,
fdeptid,
fcustomerid,
fctrlscope ,
fobjecttype ,
fobjectid ,
fcreditstatus ,
fcurrencyid ,
FEffectiveDate ,
FCheckPeriod ,
FUpdateDate ,
fbillformid ,
fbilltypeid ,
fcheckpoint,
fcheckcreditamount ,
fupdatecreditamount ,
fcreditamount ,
fcheckcreditrate ,
fcreditrate ,
fchecklimitamount ,
flimitamount ,
fcheckoverdays ,
foverdays ,
fcheckoveramount ,
foveramount ,
fcheckoverrate ,
foverarrate ,
fcontrollevel ,
fjudgeterm  ,
fadjustfactor,
FOCCUPYCREDIT  ,
foccupyoverdays ,
foccupyovercredit ,
faramount ,
frfamount ,
frbamount ,
fbillamount ,
fexchangerate ,
FIsCheckDate
)
SELECT DISTINCT 
a.FARCHIVEENTRYID,
a.FCHECKRULEID,
a.forgid,a.fdeptid,a.FCustomerId,
a.fctrlscope,a.fobjecttype,a.fobjectid,a.fcreditstatus,a.fcurrencyid,
a.FEffectiveDate ,
a.FCheckPeriod ,
a.FUpdateDate ,
a.fbillformid,fbilltypeid,
a.fcheckpoint,
a.fcheckcreditamount ,a.fupdatecreditamount,
a.fcreditamount+a.fcreditamount*a.fadjustfactor/100 ,
a.fcheckcreditrate ,a.fcreditrate ,
a.fchecklimitamount ,a.flimitamount ,
a.fcheckoverdays,a.foverdays ,
a.fcheckoveramount ,a.foveramount ,
a.fcheckoverrate ,a.foverarrate ,
a.fcontrollevel ,a.fjudgeterm  ,a.fadjustfactor,
0,
0,
0,
0,
0,
0,
0,
0, a.FIsCheckDate
from (SELECT tcl.FBILLFORMID,a.FCTRLSCOPE,b.FENTRYID as FARCHIVEENTRYID,a.FORGID,a.FDEPTID,a.FCustomerId,
        a.FOBJECTTYPE,
		b.fobjectid as fobjectid,
        b.FCREDITSTATUS,
		tcl.FBILLTYPEID ,tcl.FCHECKPOINT,
       tcl.FCHECKAMOUNT FCHECKCREDITAMOUNT,
       tcl.FUPDATEAMOUNT FUPDATECREDITAMOUNT,
       b.FCREDITAMOUNT FCREDITAMOUNT,
       tcl.FCREDITRATE FCHECKCREDITRATE,
       b.FCREDITRATE FCREDITRATE,
       tcl.FLIMITAMOUNT FCHECKLIMITAMOUNT,
       b.FLIMITAMOUNT FLIMITAMOUNT,
       tcl.FOVERDAYS FCHECKOVERDAYS,
       b.FOVERDAYS FOVERDAYS,
       tcl.FOVERAMOUNT FCHECKOVERAMOUNT,
       b.FOVERAMOUNT FOVERAMOUNT,
       tcl.FOVERARRATE FCHECKOVERRATE,
       b.FOVERARRATE FOVERARRATE,
       tcl.FCONTROLLEVEL,
       tcl.FJUDGETERM,
       b.FCURRENCYID,
       tcl.FADJUSTFACTOR,
       b.FEFFECTIVEDATE,
       b.FCHECKPERIOD,
       b.FUpdateDate,
       b.FCheckRuleId,
       a.FIsCheckDate
FROM T_CRE_CUSTARCHIVES a 
		join T_CRE_CUSTARCHIVESENTRY b on a.FID=b.FID
		join T_CRE_CHECKRULEENTRY tcl on b.FCHECKRULEID = tcl.FID and tcl.FBILLFORMID='{1}'
        join ( select tm.fmasterid from {2} tbe 
            join T_BD_MATERIAL tm on tbe.fmaterialid = tm.fmaterialid
            join {3} ETY ON tbe.fentryid = ETY.FID
            )  te on b.fobjectid = te.fmasterid
    where a.fobjecttype='BD_MATERIAL' and b.frowauditstatus='A' and a.FDOCUMENTSTATUS='{4}' ) a
WHERE   ( a.fbilltypeid in ( {5} ) or a.fbilltypeid='{6}' )   and a.FCustomerId in ({7})
", creditArcheiveTmpTable, billFormId, tableName, strSqlText, "C", lstBillType, "8F7BFAF1AB0A4DCFBCE09A540F19C5C3", custIds);
            SqlParam param = new SqlParam("@EntryId", KDDbType.udt_inttable, lstBillMaterialEntryId.Distinct().ToArray());
            int row1 = DBUtils.Execute(ctx, sqlText, param);

            // Second pass, with the same shape as the first, but it matches archives on the
            // material's group instead of its master id. The same entry parameter is reused.
            sqlText = string.Format(@"
INSERT INTO {0}
(
FARCHIVEENTRYID,
FCHECKRULEID,
forgid,
fdeptid,
fcustomerid,
fctrlscope ,
fobjecttype ,
fobjectid ,
fcreditstatus ,
fcurrencyid ,
FEffectiveDate ,
FCheckPeriod ,
FUpdateDate ,
fbillformid ,
fbilltypeid ,
fcheckpoint,
fcheckcreditamount ,
fupdatecreditamount ,
fcreditamount ,
fcheckcreditrate ,
fcreditrate ,
fchecklimitamount ,
flimitamount ,
fcheckoverdays ,
foverdays ,
fcheckoveramount ,
foveramount ,
fcheckoverrate ,
foverarrate ,
fcontrollevel ,
fjudgeterm  ,
fadjustfactor,
FOCCUPYCREDIT  ,
foccupyoverdays ,
foccupyovercredit ,
faramount ,
frfamount ,
frbamount ,
fbillamount ,
fexchangerate ,
FIsCheckDate
)
SELECT DISTINCT 
a.FARCHIVEENTRYID,
a.FCHECKRULEID,
a.forgid,a.fdeptid,a.FCustomerId,
a.fctrlscope,a.fobjecttype,a.fobjectid,a.fcreditstatus,a.fcurrencyid,
a.FEffectiveDate ,
a.FCheckPeriod ,
a.FUpdateDate ,
a.fbillformid,fbilltypeid,
a.fcheckpoint,
a.fcheckcreditamount ,a.fupdatecreditamount,
a.fcreditamount+a.fcreditamount*a.fadjustfactor/100 ,
a.fcheckcreditrate ,a.fcreditrate ,
a.fchecklimitamount ,a.flimitamount ,
a.fcheckoverdays,a.foverdays ,
a.fcheckoveramount ,a.foveramount ,
a.fcheckoverrate ,a.foverarrate ,
a.fcontrollevel ,a.fjudgeterm  ,a.fadjustfactor,
0,
0,
0,
0,
0,
0,
0,
0, a.FIsCheckDate
from (SELECT tcl.FBILLFORMID,a.FCTRLSCOPE,b.FENTRYID as FARCHIVEENTRYID,a.FORGID,a.FDEPTID,a.FCustomerId,
        a.FOBJECTTYPE,
		b.fobjectid as fobjectid,
        b.FCREDITSTATUS,
		tcl.FBILLTYPEID ,tcl.FCHECKPOINT,
       tcl.FCHECKAMOUNT FCHECKCREDITAMOUNT,
       tcl.FUPDATEAMOUNT FUPDATECREDITAMOUNT,
       b.FCREDITAMOUNT FCREDITAMOUNT,
       tcl.FCREDITRATE FCHECKCREDITRATE,
       b.FCREDITRATE FCREDITRATE,
       tcl.FLIMITAMOUNT FCHECKLIMITAMOUNT,
       b.FLIMITAMOUNT FLIMITAMOUNT,
       tcl.FOVERDAYS FCHECKOVERDAYS,
       b.FOVERDAYS FOVERDAYS,
       tcl.FOVERAMOUNT FCHECKOVERAMOUNT,
       b.FOVERAMOUNT FOVERAMOUNT,
       tcl.FOVERARRATE FCHECKOVERRATE,
       b.FOVERARRATE FOVERARRATE,
       tcl.FCONTROLLEVEL,
       tcl.FJUDGETERM,
       b.FCURRENCYID,
       tcl.FADJUSTFACTOR,
       b.FEFFECTIVEDATE,
       b.FCHECKPERIOD,
       b.FUpdateDate,
       b.FCheckRuleId,
       a.FIsCheckDate
FROM T_CRE_CUSTARCHIVES a 
		join T_CRE_CUSTARCHIVESENTRY b on a.FID=b.FID
		join T_CRE_CHECKRULEENTRY tcl on b.FCHECKRULEID = tcl.FID and tcl.FBILLFORMID='{1}'
        join ( select tm.fmaterialgroup from {2} tbe 
            join T_BD_MATERIAL tm on tbe.fmaterialid = tm.fmaterialid
            join {3} ETY ON tbe.fentryid = ETY.FID
            )  te on b.fobjectid = te.fmaterialgroup
    where a.fobjecttype='BD_MATERIALGROUP' and b.frowauditstatus='A'  and a.FDOCUMENTSTATUS='{4}' ) a
WHERE   ( a.fbilltypeid in ( {5} ) or a.fbilltypeid='{6}' )  and a.FCustomerId in ({7})
", creditArcheiveTmpTable, billFormId, tableName, strSqlText, "C", lstBillType, "8F7BFAF1AB0A4DCFBCE09A540F19C5C3", custIds);
            int row2 = DBUtils.Execute(ctx, sqlText, param);
            return row1 + row2;
        }

        /// <summary>
        /// Builds an IN list that always starts with 0, so it is never empty. For example, [5, 7]
        /// gives " 0 ,5,7".
        /// </summary>
        private string GetLongTypeConditionSql(List<long> lstId)
        {
            StringBuilder strb = new StringBuilder();
            strb.Append(" 0 ");
            foreach (var item in lstId)
            {
                strb.Append(",");
                strb.Append(item);
            }
            return strb.ToString();
        }

        /// <summary>
        /// Builds a quoted IN list that always starts with an empty string literal; quotes inside
        /// values are doubled. For example, ["ab", "o'k"] gives " '' ,'ab','o''k'". A null item is
        /// written as ''.
        /// </summary>
        private string GetStringTypeConditionSql(List<string> lstBillTypeId)
        {
            StringBuilder strb = new StringBuilder();
            strb.Append(" '' ");
            foreach (var item in lstBillTypeId)
            {
                strb.Append(",");
                strb.Append("'" + (item ?? "").Replace("'", "''") + "'");
            }
            return strb.ToString();
        }

        /// <summary>
        /// 根据单据查询是否存在信用管控档案，业务对象维度需要唯一
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="billObj"></param>
        /// <param name="creditArcheiveTmpTable"></param>
        /// <param name="billFormId"></param>
        /// <returns></returns>
        private bool HaveCreditArchivesData(Context ctx, DynamicObject billObj, string creditArcheiveTmpTable, string billFormId)
        {
            lstBillTypeId = new List<string>();
            lstCustId = new List<long>();
            lstGroupCustId = new List<long>();
            lstSalerOperEntryId = new List<long>();
            lstSalerId = new List<long>();
            lstSaleGroupId = new List<long>();
            lstSaleDeptId = new List<long>();
            lstSaleOrgId = new List<long>();
            lstBillMaterialEntryId = new List<long>();

            var loadedDataEntity = FormDataReadUtil.LoadExtendedData(BusinessInfo, billObj);
            var amountDataEntry = FormDataReadUtil.GetFieldDataEntities(BusinessInfo, loadedDataEntity, amountFieldKey);
            List<long> lstIds = GetEntryIds(amountDataEntry);
            // A bill with no amount entries is treated as not credit-controlled.
            if (lstIds.Count == 0) return false;

            DynamicObject dyBillType = FormDataReadUtil.GetValue(BusinessInfo, CreditSetting.BillTypeIdFieldKey, loadedDataEntity) as DynamicObject;
            string lstBillType = "";
            if (!ObjectUtils.IsNullOrEmpty(dyBillType))
            {
                lstBillType = dyBillType["Id"].ToString();
            }

            long saleOrgId = 0;
            DynamicObject dySaleOrg = FormDataReadUtil.GetValue(BusinessInfo, CreditSetting.SaleOrgIdFieldKey, loadedDataEntity) as DynamicObject;
            if (!ObjectUtils.IsNullOrEmpty(dySaleOrg))
            {
                saleOrgId = FormDataReadUtil.GetDynamicObjectId(dySaleOrg, "Id");
                var dyParentOrg = dySaleOrg["ParentOrg"] as DynamicObject;
                if (!ObjectUtils.IsNullOrEmpty(dyParentOrg))
                {
                    Convert.ToInt64(dyParentOrg["Id"]);
                }
            }
            // Without a sale organisation no archive can be matched, so the bill is skipped.
            if (saleOrgId == 0) return false;

            long lstDeptId = 0;
            DynamicObject dyCust = null;
            // When the customer's base-data strategy type is not 1, the customer is replaced by
            // the customer with the same master id that belongs to the sale org, if one exists.
            int custIdStrategyType = creditService.GetBaseDataStrategyType(ctx, "BD_Customer");
            // A dedicated customer field is used when it is set and differs from the item field.
            // Otherwise the item id and item type fields are read, and only items whose type is
            // "BD_Customer" count.
            if (!string.IsNullOrWhiteSpace(CreditSetting.CustIdFieldKey)
                && !CreditSetting.CustIdFieldKey.EqualsIgnoreCase(CreditSetting.CustItemIdFieldKey))
            {
                dyCust = FormDataReadUtil.GetValue(BusinessInfo, CreditSetting.CustIdFieldKey, loadedDataEntity) as DynamicObject;
                if (!ObjectUtils.IsNullOrEmpty(dyCust))
                {
                    // lstDeptId receives the customer's master id, and that value is what goes
                    // into lstCustId.
                    lstDeptId = FormDataReadUtil.GetDynamicObjectId(dyCust, "msterId");
                    if (custIdStrategyType != 1)
                    {
                        var custId = Convert.ToInt64(dyCust["Id"]);
                        var newCustIdId = GetNewCustId(ctx, custId, saleOrgId);
                        if (newCustIdId > 0)
                        {
                            var viewService = Kingdee.BOS.Contracts.ServiceFactory.GetViewService(ctx);
                            var metaDataService = Kingdee.BOS.Contracts.ServiceFactory.GetMetaDataService(ctx);
                            FormMetadata meta_bd_Customer = (FormMetadata)metaDataService.Load(ctx, "BD_Customer", true);
                            dyCust = viewService.LoadSingle(ctx, newCustIdId, meta_bd_Customer.BusinessInfo.GetDynamicObjectType());
                        }
                    }
                }
            }
            else if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(CreditSetting.CustItemIdFieldKey)
                && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(CreditSetting.CustItemTypeFieldKey))
            {
                var custTypeTemp = Convert.ToString(FormDataReadUtil.GetValue(BusinessInfo, CreditSetting.CustItemTypeFieldKey, loadedDataEntity));
                if (custTypeTemp.EqualsIgnoreCase("BD_Customer"))
                {
                    dyCust = FormDataReadUtil.GetValue(BusinessInfo, CreditSetting.CustItemIdFieldKey, loadedDataEntity) as DynamicObject;
                    if (!ObjectUtils.IsNullOrEmpty(dyCust))
                    {
                        lstDeptId = FormDataReadUtil.GetDynamicObjectId(dyCust, "msterId");
                        var custId = Convert.ToInt64(dyCust["Id"]);
                        var newCustIdId = custId;
                        if (custIdStrategyType != 1)
                        {
                            newCustIdId = GetNewCustId(ctx, custId, saleOrgId);
                        }
                        if (newCustIdId > 0)
                        {
                            var viewService = Kingdee.BOS.Contracts.ServiceFactory.GetViewService(ctx);
                            var metaDataService = Kingdee.BOS.Contracts.ServiceFactory.GetMetaDataService(ctx);
                            FormMetadata meta_bd_Customer = (FormMetadata)metaDataService.Load(ctx, "BD_Customer", true);
                            dyCust = viewService.LoadSingle(ctx, newCustIdId, meta_bd_Customer.BusinessInfo.GetDynamicObjectType());
                        }
                    }
                }
            }

            long groupCustId = 0;
            // For a group customer, its own master id is the group id. Otherwise the parent group
            // customer is loaded and its master id is used. When there is no parent, the group id
            // stays 0.
            if (!ObjectUtils.IsNullOrEmpty(dyCust))
            {
                //如果实际分录录入的是集团客户，就代表他是集团客户
                bool isGroup = Convert.ToBoolean(dyCust["IsGroup"]);
                //如果当前客户的集团客户存在，那么它的集团客户就代表他的父客户
                groupCustId = Convert.ToInt64(dyCust["FGroupCustId_Id"]);
                if (isGroup)
                {
                    var groupCustDy = dyCust;
                    groupCustId = lstDeptId;
                }
                else if (groupCustId > 0)
                {
                    var viewService = Kingdee.BOS.Contracts.ServiceFactory.GetViewService(ctx);
                    var metaDataService = Kingdee.BOS.Contracts.ServiceFactory.GetMetaDataService(ctx);
                    FormMetadata meta_bd_Customer = (FormMetadata)metaDataService.Load(ctx, "BD_Customer", true);
                    var groupCustDy = viewService.LoadSingle(ctx, groupCustId, meta_bd_Customer.BusinessInfo.GetDynamicObjectType());
                    if (!ObjectUtils.IsNullOrEmpty(groupCustDy))
                    {
                        groupCustId = Convert.ToInt64(groupCustDy["msterId"]);
                    }
                }
            }

            // Salesperson archives match on the staff person behind the operator entry, so the
            // person id is looked up as well as the operator entry id.
            DynamicObject dySaler = FormDataReadUtil.GetValue(BusinessInfo, CreditSetting.SalerIdFieldKey, loadedDataEntity) as DynamicObject;
            long salerPersonId = 0;
            long salerId = 0;
            if (!ObjectUtils.IsNullOrEmpty(dySaler))
            {
                long op = FormDataReadUtil.GetDynamicObjectId(dySaler, "Id");
                salerId = op;
                salerPersonId = CreditUtils.GetStaffPersonIdFromSalerId(ctx, op);
            }

            DynamicObject dyGroup = FormDataReadUtil.GetValue(BusinessInfo, CreditSetting.SaleGroupIdFieldKey, loadedDataEntity) as DynamicObject;
            long lstGroup = 0;
            if (!ObjectUtils.IsNullOrEmpty(dyGroup))
            {
                lstGroup = FormDataReadUtil.GetDynamicObjectId(dyGroup, "Id");
            }

            DynamicObject dyDept = FormDataReadUtil.GetValue(BusinessInfo, CreditSetting.DeptIdFieldKey, loadedDataEntity) as DynamicObject;
            long lstDeptNewId = 0;
            if (!ObjectUtils.IsNullOrEmpty(dyDept))
            {
                lstDeptNewId = FormDataReadUtil.GetDynamicObjectId(dyDept, "msterId");
            }

            // Each list gets exactly one value for this bill, even when it is 0. A 0 id matches no
            // archive, apart from a 0 department, which the archive query always accepts.
            lstBillTypeId.Add(lstBillType);
            lstCustId.Add(lstDeptId);
            lstGroupCustId.Add(groupCustId);
            lstSalerOperEntryId.Add(salerId);
            lstSalerId.Add(salerPersonId);
            lstSaleGroupId.Add(lstGroup);
            lstSaleDeptId.Add(lstDeptNewId);
            lstSaleOrgId.Add(saleOrgId);

            int intRow = 0;
            if (CRESysParam.CtrlObjectCustomer)
            {
                int innerInsertRow = InsertSingleCreArchivesData(ctx, creditArcheiveTmpTable, billFormId, "BD_Customer");
                if (innerInsertRow > 0) return true;
                else intRow = intRow + innerInsertRow;
            }

            if (CRESysParam.CtrlObjectGroupCustomer)
            {
                int innerInsertRow = InsertSingleCreArchivesData(ctx, creditArcheiveTmpTable, billFormId, "BD_GroupCustomer");
                if (innerInsertRow > 0) return true;
                else intRow = intRow + innerInsertRow;
            }

            if (CRESysParam.CtrlObjectSaleDept)
            {
                int innerInsertRow = InsertSingleCreArchivesData(ctx, creditArcheiveTmpTable, billFormId, "BD_Department");
                if (innerInsertRow > 0) return true;
                else intRow = intRow + innerInsertRow;
            }

            if (CRESysParam.CtrlObjectSaleOrg)
            {
                int innerInsertRow = InsertSingleCreArchivesData(ctx, creditArcheiveTmpTable, billFormId, "ORG_Organizations");
                if (innerInsertRow > 0) return true;
                else intRow = intRow + innerInsertRow;
            }

            if (CRESysParam.CtrlObjectSaleGroup)
            {
                int innerInsertRow = InsertSingleCreArchivesData(ctx, creditArcheiveTmpTable, billFormId, "BD_SaleGroup");
                if (innerInsertRow > 0) return true;
                else intRow = intRow + innerInsertRow;
            }

            if (CRESysParam.CtrlObjectSaler)
            {
                int innerInsertRow = InsertSingleCreArchivesData(ctx, creditArcheiveTmpTable, billFormId, "BD_Saler");
                if (innerInsertRow > 0) return true;
                else intRow = intRow + innerInsertRow;
            }

            if (CRESysParam.CtrlObjectCustMaterial || CRESysParam.CtrlObjectCustMaterialGroup)
            {
                // Material dimensions work per entry, so every amount entry id is collected before
                // the material inserts run.
                foreach (var item in amountDataEntry)
                {
                    DynamicObject dyOld = item.DataEntity;
                    lstBillMaterialEntryId.Add(Convert.ToInt64(dyOld["Id"]));
                }
                int innerInsertRow = 0;
                innerInsertRow = InsertMaterialCreArchivesData(ctx, creditArcheiveTmpTable, billFormId);
                if (innerInsertRow > 0) return true;
                else intRow = intRow + innerInsertRow;
            }
            // This point is reached only when every enabled dimension inserted 0 rows, so intRow
            // is 0 and the bill is treated as not credit-controlled.
            return intRow > 0;
        }

        /// <summary>
        /// Finds the customer that shares the given customer's master id and belongs to the given
        /// organisation; the scalar defaults to 0 when there is none.
        /// </summary>
        private int GetNewCustId(Context ctx, long custId, long orgId)
        {
            string strSqlText = @"SELECT T2.FCUSTID FROM T_BD_CUSTOMER T1
JOIN T_BD_CUSTOMER T2 ON T1.FMASTERID = T2.FMASTERID
WHERE T1.FCUSTID = @custId AND T2.FUSEORGID=@useorgId ";
            SqlParam[] param = new SqlParam[] {
                new SqlParam("@custId", KDDbType.Int64, custId),
                new SqlParam("@useorgId", KDDbType.Int64, orgId)
            };
            return DBUtils.ExecuteScalar<int>(ctx, strSqlText, 0, param);
        }

        /// <summary>
        /// 根据单据标识获取单据的信用表设置
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <returns></returns>
        private IxbeNo.SCM.Core.CRE.BillCreditSet GetBillCreditSet(Context ctx, string formId)
        {
            if (dctBillCreditSet.ContainsKey(formId))
            {
                return dctBillCreditSet[formId];
            }
            IxbeNo.SCM.Core.CRE.BillCreditSet cre_t = creditService.GetBillTrackSet(ctx, formId);
            dctBillCreditSet.Add(formId, cre_t);
            return cre_t;
        }
    }
}
