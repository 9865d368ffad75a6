/*
 * Works out and writes back cost differences between receivable or invoice lines, chosen by
 * AdjBType, and the cost on the outbound business documents those lines came from. The constructor
 * loads detail rows through the virtual GetBusCostEntry, indexes them by business key and prepares
 * two empty DataTables. Execute sums the rows per source line and accounting dimensions, then asks
 * a per-form SrcBill reader for outbound cost keyed the same way, and sets FDIFFAMT where the
 * quantities agree. Save maps each non-zero difference back to a document row and batch-updates
 * the cost table. It then updates the entry table from rows supplied by GetBusEntryCostForUpdate.
 * In this class GetBusCostEntry and GetBusEntryCostForUpdate return null, so data only flows
 * through derived classes that override them.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.FIN.App.Core;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxbeNo.FIN.AR.App.Core.CostDiff
{
   public class Adjust
    {

        /// <summary>
        /// 默认账簿--统一账簿
        /// </summary>
        public long DefaultAcctsys { get; set; }
        /// <summary>
        /// 上下文
        /// </summary>
        protected Context Ctx { get; set; }
        /// <summary>
        /// 单据主键列表
        /// </summary>
        protected List<long> BusBillID { get; set; }
        /// <summary>
        /// 成本
        /// </summary>
        private DataTable DTCostEntry { get; set; }
        /// <summary>
        /// 单据
        /// </summary>
        private DataTable DTEntry { get; set; }
        /// <summary>
        ///核算业务表类型：1-应收；2-发票
        /// </summary>
        protected int AdjBType { get; set; }
        /// <summary>
        /// 结算明细 
        /// </summary>
        protected List<AdjustData> SrcCostDetailData { get; set; }
        /// <summary>
        /// 结算明细 FID_FENTRYID
        /// </summary>
        protected Dictionary<string, List<AdjustData>> DctSrcCostDetailData { get; set; }
        /// <summary>
        /// 单据类型(应收 发票)
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstBillID"></param>
        /// <param name="adjbType"></param>
        public Adjust(Context ctx, List<long> lstBillID, int adjbType)
        {
            this.Ctx = ctx;
            // Duplicates are dropped so BindDiffEntry's Contains test sees each bill id once. The
            // list is used only to limit which detail rows may receive a difference.
            this.BusBillID = lstBillID.Distinct().ToList();
            // GetBusCostEntry is virtual and runs here before AdjBType is assigned, so an override
            // reads AdjBType as 0. It must also run before GetSrcCostDetailDataBy, which indexes
            // its result.
            this.SrcCostDetailData = GetBusCostEntry();
            this.DctSrcCostDetailData = GetSrcCostDetailDataBy();
            this.AdjBType = adjbType;
            // GetDTInfo reads AdjBType, so this call must stay after that assignment.
            this.GetDTInfo();
        }
        /// <summary>
        /// 抽取表
        /// </summary>
        private void GetDTInfo()
        {
            // Any AdjBType other than 2, including 0, writes to the receivable tables. A value of
            // 2 switches both tables to the invoice ones.
            string detailTableName = "T_AR_RECEIVABLEENTRY";
            string costTableName = "T_AR_SOCCOSTENTRY";
            if (this.AdjBType == 2)
            {
                detailTableName = "T_IV_SALESICENTRY";
                costTableName = "T_IV_SOCCOSTENTRY";
            }
            // Both tables start empty, with only the FID, FENTRYID and amount columns. Save and
            // GeneEntryDiffData add rows to them and nothing here clears them, so a second Execute
            // on the same instance adds its rows to those already there.
            this.DTEntry = CommonFunction.GenerateMatchDataTable(detailTableName, this.GetDetailField());
            this.DTCostEntry = CommonFunction.GenerateMatchDataTable(costTableName, this.GetCostEntryField());
        }
        /// <summary>
        /// 业务表数据,根据BillType取对应的
        /// </summary>
        protected virtual List<AdjustData> GetBusCostEntry()
        {
            return null;
        }
        /// <summary>
        /// 读取待回写的单据成本
        /// </summary>
        /// <param name="lstIds"></param>
        /// <returns></returns>
        protected virtual DynamicObjectCollection GetBusEntryCostForUpdate(List<long> lstIds)
        {
            return null;
        }
        /// <summary>
        /// 调差处理入口
        /// </summary>
        public void  Execute()
        {
            // When GetBusCostEntry is not overridden it returns null, and Execute stops here
            // without writing anything.
            if (this.SrcCostDetailData == null || this.SrcCostDetailData.Count == 0)
                return;
            //以单据类型-单据ID-行ID汇总
            List<AdjustData> busCostEntry = this.GetBusCostEntrySum();
            if (busCostEntry == null || busCostEntry.Count == 0)
                return;
            //以单据类型-单据ID读取出库单成本信息
            Dictionary<string, HSBillData> outBillEntry = GetOutBillInfo(busCostEntry);
            if (outBillEntry == null || outBillEntry.Count == 0)
                return;
            string outKey;
            //明细表行关联，计算差异金额  = 出库单金额 – 核算明细表成本         
                    
                    foreach (AdjustData item in busCostEntry)
                     {
                         outKey = GetOutKey(item);                            
                         if (outBillEntry.ContainsKey(outKey))
                         {
                             GetDiff(item, outBillEntry[outKey]);
                         }
                      }
                     this .Save(busCostEntry);
        }
         protected string GetOutKey(AdjustData item)
        {
             // Joins form id, book, accounting policy, finance org, source bill id and source row
             // with '&'. For example SAL_OUTSTOCK, 1, 2, 3, 100, 5 gives SAL_OUTSTOCK&1&2&3&100&5.
             // FID and FENTRYID are not part of the key, so summed rows from GetBusCostEntrySum
             // can still match.
             return string.Format("{0}&{1}&{2}&{3}&{4}&{5}", item.FOUTFORMID, item.FACCTSYS, item.FACCTPOLICY, item.FFINORGID,item.FBILLIDSRC ,item.FROWNOSRC );
        }
        //按核算明细单据类型、账簿、核算体系、核算组织、核算维度<<是否核销，红字标识>>进行分组            

        protected string GetBusKey(AdjustData item)
        {
            // Appends the four flags to the outbound key. GetSrcCostDetailDataBy and BindDiffEntry
            // therefore group and look up detail rows on exactly the ten fields that
            // GetBusCostEntrySum groups on.
            return GetOutKey(item) + string.Format("&{0}&{1}&{2}&{3}", item.FSETACCOUNTTYPE, item.FBYVERIFY, item.FREDBLUE, item.FREDHOOKZF);
        }
        
        private void Save(List<AdjustData> busCostEntry)
        {                                    
            // Only rows with a non-zero difference are written. Unmatched rows and rows whose
            // quantities differ keep the default 0 and drop out here.
            List<AdjustData> lstUpDataData = busCostEntry.Where(p => p.FDIFFAMT != 0).ToList();
            if (lstUpDataData != null && lstUpDataData.Count > 0)
            {
                this.BindDiffEntry(lstUpDataData);//绑定核算明细FID_FENTRYID
                // BindDiffEntry must run first because it fills FID and FENTRYID.
                // BindDiffEntryCost does nothing in this class, so FSRCCOSTAMT stays 0 unless an
                // override sets it.
                this.BindDiffEntryCost(lstUpDataData);//绑定单据成本
                foreach (AdjustData item in lstUpDataData)
                {
                    //1.更新应成本表
                    DataRow dr = this.DTCostEntry.NewRow();
                    dr["FID"] = item.FID;
                    dr["FENTRYID"] = item.FENTRYID;
                    // The new cost is the document's existing cost plus the difference; for
                    // example FSRCCOSTAMT 95 and FDIFFAMT 5 give 100. A row that BindDiffEntry
                    // could not match still has FID and FENTRYID 0 and is added with those keys.
                    dr["FCOSTAMT"] = item.FSRCCOSTAMT + item.FDIFFAMT;
                    DTCostEntry.Rows.Add(dr);
                }
                //2.更新应收单明细行
                if (this.SaveCostEntry() != 0)
                {
                    if (this.GeneEntryDiffData())
                    {
                        this.SaveEntry();
                    }
                }
            }
                    
            
        }
        /// <summary>
        /// 绑定单据成本行
        /// </summary>
        /// <param name="busCostEntry"></param>
        protected virtual void BindDiffEntryCost(List<AdjustData> busCostEntry)
        {

        }
        private int SaveCostEntry()
        {
            int count = 0;//更新笔数
            if (this.DTCostEntry != null && this.DTCostEntry.Rows.Count > 0)
            {
                // Each DataTable row becomes an update of FCOSTAMT in the table named by
                // TableName, matched on both FID and FENTRYID. The returned count is what Save
                // tests.
                BatchSqlParam paramCost = new BatchSqlParam(this.DTCostEntry.TableName, this.DTCostEntry, "");            
                paramCost.AddSetExpression("FCOSTAMT", KDDbType.Decimal, "FCOSTAMT");
                paramCost.AddWhereExpression("FID", KDDbType.Int64, "FID", "");
                paramCost.AddWhereExpression("FENTRYID", KDDbType.Int64, "FENTRYID", "");
                count = DBUtils.BatchUpdate(this.Ctx, paramCost);
            }
            return count;
        }
        private void SaveEntry()
        {
            //更新单据明细行
            if (this.DTEntry != null && this.DTEntry.Rows.Count > 0)
            {
                // Uses the same batch update pattern for the entry table, setting FCOSTAMTSUM per
                // FID and FENTRYID. Its count is not used.
                BatchSqlParam paramEntry = new BatchSqlParam(this.DTEntry.TableName, this.DTEntry, "");
                paramEntry.AddSetExpression("FCOSTAMTSUM", KDDbType.Decimal, "FCOSTAMTSUM");
                paramEntry.AddWhereExpression("FID", KDDbType.Int64, "FID", "");
                paramEntry.AddWhereExpression("FENTRYID", KDDbType.Int64, "FENTRYID", "");
                DBUtils.BatchUpdate(this.Ctx, paramEntry);
            }
        }
        private bool  GeneEntryDiffData()
        {
            bool boo = false;
            // Collects the distinct bill ids from the cost rows just written, so the override can
            // reread their entry costs after the cost update.
            List<long> lstIDs = this.DTCostEntry.AsEnumerable().Select(p => Convert.ToInt64(p["FID"])).Distinct().ToList();
            DynamicObjectCollection busEntryCost = this.GetBusEntryCostForUpdate(lstIDs);
            if (busEntryCost != null && busEntryCost.Count > 0)
            {
                foreach (DynamicObject obj in busEntryCost)
                {
                    DataRow dr = DTEntry.NewRow();
                    dr["FID"] = obj["FID"];
                    // The entry row key comes from the source's FDENTRYID column, and its FCOSTAMT
                    // becomes FCOSTAMTSUM. GetBusEntryCostForUpdate returns null unless
                    // overridden, which makes this method return false and skips SaveEntry.
                    dr["FENTRYID"] = obj["FDENTRYID"];
                    dr["FCOSTAMTSUM"] = obj["FCOSTAMT"];
                    DTEntry.Rows.Add(dr);
                }
                boo = true;
            }            
            return boo;
        }

        /// <summary>
        /// 计算差异率
        /// </summary>
        /// <param name="businessEntry"></param>
        /// <param name="outBillEntry"></param>
        private void GetDiff(AdjustData businessEntry, HSBillData outBillEntry )
        {
            // A sign mismatch between the summed detail quantity and the outbound quantity flips
            // the outbound values with reverse -1. A zero on either side never causes a flip.
            decimal reverse = 1.0M;
            //判断核算明细和单据行的红蓝字情况, 若不一致将 业务成本 取反
            bool isReverse = false;
            //核算业务 与 单据行 红蓝字不相同时，将核算业务按红字单据处理
            if (businessEntry.FBASEQTY > 0 && outBillEntry.FBASEQTY < 0)
            {
                isReverse = true;
            }
            else if (businessEntry.FBASEQTY < 0 && outBillEntry.FBASEQTY > 0)
            {
                isReverse = true;
            }
            if (isReverse)
            {
                reverse = -1.0M;
            }
            //只处理同向数量
            if (businessEntry.FBASEQTY == outBillEntry.FBASEQTY * reverse)
            {
                // Runs only when the quantities match after the flip; otherwise FDIFFAMT stays as
                // it was. For example, detail quantity 10 and cost 95 against outbound quantity
                // -10 and cost -100 gives reverse -1, 10 equals 10, and FDIFFAMT = 100 - 95 = 5.
                // An outbound quantity of 8 would leave FDIFFAMT at 0.
                businessEntry.FDIFFAMT = outBillEntry.FCOSTAMT * reverse - businessEntry.FCOSTAMT;
            }
            
        }
        /// <summary>
        /// 根据单据类型读取 核算单据
        /// </summary>
        /// <param name="busCostEntry"></param>
        private Dictionary<string, HSBillData> GetOutBillInfo(List<AdjustData> busCostEntry)
        {
            Dictionary<string, HSBillData> reData = new Dictionary<string, HSBillData>();
            Dictionary<string, List<long>> outEntry = this.GetOutBillId(busCostEntry);
            if (outEntry != null && outEntry.Count > 0)
            {                
                foreach (string key in outEntry.Keys)
                {
                    // Each form id gets one reader over its distinct bill ids. A null reader means
                    // that form's rows get no outbound cost and keep a zero difference.
                    IxbeNo.FIN.AR.App.Core.CostDiff.SrcBill scmBill = this.GetScmBillObject(outEntry[key].Distinct().ToList(), key);
                    if (scmBill != null)
                    {
                        Dictionary<string, HSBillData> dataItem = scmBill.GetOutCostInfo();
                        foreach (string ky in dataItem.Keys)
                        {
                            // Entries from all readers go into one dictionary, and a key returned
                            // twice keeps the later value.
                            reData[ky] = dataItem[ky];
                        }
                    }
                }
            }
            return reData;
        }
        /// <summary>
        /// 根据单据类型创建对象
        /// </summary>
        /// <param name="lstBillId"></param>
        /// <param name="outFormId"></param>
        /// <returns></returns>
        private SrcBill GetScmBillObject(List<long> lstBillId, string outFormId)
        {
            // Compares the form id case-sensitively against six names and returns null for
            // anything else. GetOutBillId, by contrast, groups its keys ignoring case.
            SrcBill reSrcBill = null;
            if (outFormId == "SAL_INITOUTSTOCK")//原始出库单
            {
                reSrcBill = new IxbeNo.FIN.AR.App.Core.CostDiff.SrcBillInitOutStock(Ctx, lstBillId, this.SrcCostDetailData);
            }
            else if (outFormId == "SAL_OUTSTOCK")//销售出库单
            {
                reSrcBill = new IxbeNo.FIN.AR.App.Core.CostDiff.SrcBillOutStock(Ctx, lstBillId, this.SrcCostDetailData);
            }
            else if (outFormId == "SAL_RETURNSTOCK")//退货单
            {
                reSrcBill = new IxbeNo.FIN.AR.App.Core.CostDiff.SrcBillReturnStock(Ctx, lstBillId, this.SrcCostDetailData);
            }
            else if (outFormId == "STK_TRANSFEROUT")//调拨出库单
            {
                reSrcBill = new IxbeNo.FIN.AR.App.Core.CostDiff.SrcBillTransferOut(Ctx, lstBillId, this.SrcCostDetailData);
            }
            else if (outFormId == "STK_TRANSFERIN")//调拨入库单
            {
                reSrcBill = new IxbeNo.FIN.AR.App.Core.CostDiff.SrcBillTransferIn(Ctx, lstBillId, this.SrcCostDetailData);
            }
            else if (outFormId == "SUB_EXCONSUME")//委外材料用料清单
            {
                reSrcBill = new IxbeNo.FIN.AR.App.Core.CostDiff.SrcBillExconSume(Ctx, lstBillId, this.SrcCostDetailData);
            }
            return reSrcBill;
        }

        /// <summary>
        /// 根据单据类型提取业务单据ID
        /// </summary>
        /// <param name="busCostEntry"></param>
        /// <returns></returns>
        private Dictionary<string, List<long>> GetOutBillId(List<AdjustData> busCostEntry)
        {
            // Groups source bill ids by form id with a case-insensitive key, adding each id once
            // per form. For example, rows (SAL_OUTSTOCK,100), (SAL_OUTSTOCK,100) and
            // (STK_TRANSFEROUT,7) give two keys holding [100] and [7].
            Dictionary<string, List<long>> reData = new Dictionary<string, List<long>>(StringComparer.OrdinalIgnoreCase);
            foreach (AdjustData item in busCostEntry)
            {
                if (reData.ContainsKey(item.FOUTFORMID))
                {
                    if (!reData[item.FOUTFORMID].Contains(item.FBILLIDSRC))
                        reData[item.FOUTFORMID].Add(item.FBILLIDSRC);
                }
                else
                {
                    reData[item.FOUTFORMID] = new List<long> { item.FBILLIDSRC };
                }
            }
            return reData;
        }
        /// <summary>
        /// 提取应收单/发票表结构
        /// </summary>
        /// <returns></returns>
        private List<KeyValuePair<string, DbType>> GetDetailField()
        {
            // These column names must match the names written in GeneEntryDiffData and SaveEntry.
            List<KeyValuePair<string, DbType>> reData = new List<KeyValuePair<string, DbType>>() { new KeyValuePair<string, DbType>("FID", DbType.Int64),
                                                                                                  new KeyValuePair<string, DbType>("FENTRYID", DbType.Int64),                                                                       
                                                                                                  new KeyValuePair<string, DbType>("FCOSTAMTSUM", DbType.Decimal)
                                                                                                    };
            return reData;
            
        }
        /// <summary>
        /// 成本表
        /// </summary>
        /// <returns></returns>
        private List<KeyValuePair<string, DbType>> GetCostEntryField()
        {
            // These column names must match the names written in Save and SaveCostEntry.
            List<KeyValuePair<string, DbType>> reData = new List<KeyValuePair<string, DbType>>() { new KeyValuePair<string, DbType>("FID", DbType.Int64),
                                                                                                  new KeyValuePair<string, DbType>("FENTRYID", DbType.Int64),                                                                       
                                                                                                  new KeyValuePair<string, DbType>("FCOSTAMT", DbType.Decimal)
                                                                                                    };
            return reData;
            
        }
        /// <summary>
        /// 转换数据
        /// </summary>
        /// <param name="data"></param>
        protected List<AdjustData> ConvertToAdjData(DynamicObjectCollection data)
        {
            List<AdjustData> reData = new List<AdjustData>();
            if (data != null && data.Count > 0)
            {
                AdjustData dataItem;
                foreach (DynamicObject obj in data)
                {
                    dataItem = new AdjustData();
                    // The source form id column FFORMIDSRC feeds FOUTFORMID. FDIFFAMT and
                    // FSRCCOSTAMT are not read and start at 0.
                    dataItem.FOUTFORMID = Convert.ToString(obj["FFORMIDSRC"]);
                    dataItem.FBILLIDSRC = Convert.ToInt64(obj["FBILLIDSRC"]);
                    dataItem.FROWNOSRC = Convert.ToInt64(obj["FROWNOSRC"]);
                    dataItem.FACCTSYS = Convert.ToInt64(obj["FACCTSYS"]);
                    dataItem.FACCTPOLICY = Convert.ToInt64(obj["FACCTPOLICY"]);
                    dataItem.FFINORGID = Convert.ToInt64(obj["FFINORGID"]);
                    dataItem.FSETACCOUNTTYPE = Convert.ToString(obj["FSETACCOUNTTYPE"]);
                    dataItem.FBYVERIFY = Convert.ToString(obj["FBYVERIFY"]);
                    dataItem.FREDBLUE = Convert.ToString(obj["FREDBLUE"]);
                    dataItem.FREDHOOKZF = Convert.ToInt64(obj["FREDHOOKZF"]);
                    dataItem.FBASEQTY = Convert.ToDecimal(obj["FBASEQTY"]);
                    dataItem.FCOSTAMT = Convert.ToDecimal(obj["FCOSTAMT"]);
                    dataItem.FID = Convert.ToInt64(obj["FID"]);
                    dataItem.FENTRYID = Convert.ToInt64(obj["FENTRYID"]);
                    dataItem.FDENTRYID = Convert.ToInt64(obj["FDENTRYID"]);
                    reData.Add(dataItem);
                }
            }
            return reData;
        }
        /// <summary>
        /// 核算表数据取汇总值
        /// </summary>
        /// <returns></returns>
        protected virtual List<AdjustData>GetBusCostEntrySum()
        {
            // Sums quantity and cost over rows that share the ten key fields. For example, two
            // rows with quantities 4 and 6 and costs 40 and 61 become one row with 10 and 101.
            // FID, FENTRYID and FDENTRYID are not copied and stay 0 until BindDiffEntry fills the
            // first two.
            List<AdjustData> reData = this.SrcCostDetailData.GroupBy(p => new { p.FOUTFORMID, p.FBILLIDSRC, p.FROWNOSRC, p.FACCTSYS, p.FACCTPOLICY, p.FFINORGID, p.FSETACCOUNTTYPE, p.FBYVERIFY, p.FREDBLUE, p.FREDHOOKZF }).Select(g => new AdjustData
            {
                FOUTFORMID = g.Key.FOUTFORMID,
                FBILLIDSRC = g.Key.FBILLIDSRC,
                FROWNOSRC = g.Key.FROWNOSRC,
                FACCTSYS = g.Key.FACCTSYS,
                FACCTPOLICY = g.Key.FACCTPOLICY,
                FFINORGID = g.Key.FFINORGID,
                FSETACCOUNTTYPE = g.Key.FSETACCOUNTTYPE,
                FBYVERIFY = g.Key.FBYVERIFY,
                FREDBLUE = g.Key.FREDBLUE,
                FREDHOOKZF = g.Key.FREDHOOKZF,
                FBASEQTY = g.Sum(x => x.FBASEQTY),
                FCOSTAMT = g.Sum(x => x.FCOSTAMT)
            }).ToList<AdjustData>();
            return reData;

        }
       /// <summary>
        /// 根据单据的核算维度信息与出库单据明细行成本进行关联（匹配）
       /// </summary>
        /// <param name="lstData"></param>
        protected virtual void BindDiffEntry(List<AdjustData> lstData)
        {
            List<string> lstDbBillKey;

            foreach (var item in lstData)
            {
                lstDbBillKey = new List<string>();
                lstDbBillKey.Add(this.GetBusKey(item));
                foreach (var oKey in lstDbBillKey)
                {
                    if (this.DctSrcCostDetailData.ContainsKey(oKey))
                    {
                        List<AdjustData> lstCostData = this.DctSrcCostDetailData[oKey];
                        // Among detail rows with the same business key, only those whose FID is
                        // one of the constructor's bill ids count, and the one with the highest
                        // FENTRYID wins. For example, rows (FID 1, entry 3), (FID 1, entry 7) and
                        // (FID 9, entry 8) with bill ids [1] give FID 1 and entry 7. The key list
                        // holds a single key, so break only ends that one pass.
                        AdjustData bilEnty = lstCostData.Where(p => this.BusBillID.Contains(p.FID)).OrderByDescending(x => x.FENTRYID).FirstOrDefault();
                        if (bilEnty != null)
                        {
                            item.FID = bilEnty.FID;
                            item.FENTRYID = bilEnty.FENTRYID;
                            break;
                        }
                    }
                }
            }
        }
        protected Dictionary<string, List<AdjustData>> GetSrcCostDetailDataBy()
        {
            // Builds the GetBusKey index over the raw detail rows, keeping them in load order
            // within each key. When the detail rows are null or empty, the index is empty.
            Dictionary<string, List<AdjustData>> reData = new Dictionary<string, List<AdjustData>>();
            string key;
            List<AdjustData> dictMatchInfo;
            if (this.SrcCostDetailData != null && this.SrcCostDetailData.Count > 0)
            {

                foreach (AdjustData item in this.SrcCostDetailData)
                {
                    key = this.GetBusKey(item);
                    if (reData.ContainsKey(key))
                    {
                        reData[key].Add(item);
                    }
                    else
                    {
                        dictMatchInfo = new List<AdjustData>();
                        dictMatchInfo.Add(item);
                        reData[key] = dictMatchInfo;
                    }
                }

            }
            return reData;
        }
    }
}
