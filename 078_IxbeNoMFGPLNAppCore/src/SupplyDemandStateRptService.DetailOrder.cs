/*
 * Tags supply/demand report detail rows with MRP exception text and rebuilds each group's row
 * order with a running inventory balance. FillExceptionMsg gathers distinct bill keys from the
 * detail rows and batch-queries exception data joined to the MRP log and net-adjust tables. For
 * each bill key it keeps only the rows of the most recently created computation, then writes up to
 * three exception types and messages back onto each row. ReOderDetails and ReOderAndCalInv each
 * rewrite every list in a dictionary in place. They renumber Seq from 1 and carry
 * OpenningInv/EnddingInv forward row by row, with ReOderAndCalInv also placing supplies next to
 * the demands they serve.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.MFG.Contracts.PLN;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.App.Core
{
    public partial class SupplyDemandStateRptService : ISupplyDemandStateRptService
    {
        public void FillExceptionMsg(Context ctx, List<DynamicObject> detailCol)
        {
            if (ListUtils.IsEmpty(detailCol))
            {
                return;
            }

            var dt = new DataTable();
            dt.Columns.Add("FRELATIONFORMID", typeof(string));
            dt.Columns.Add("FRELATIONINTERID", typeof(string));
            dt.Columns.Add("FRELATIONENTRYID", typeof(string));

            DataRow dr = null;
            HashSet<string> hashSet = new HashSet<string>();
            string formId, intId, entId, key;
            foreach (var item in detailCol)
            {
                // Rows of form STK_Inventory are left out of the query, so they never match
                // exception data and later get ExceptionType "0".
                formId = item.GetDynamicValue("BillFormId_Id", default(string));
                if (StringUtils.EqualsIgnoreCase(formId, "STK_Inventory"))
                {
                    continue;
                }
                intId = item.GetDynamicValue("InterId", default(string));
                entId = item.GetDynamicValue("EntryId", default(string));
                // Duplicate detail rows for the same bill line produce a single parameter row,
                // which keeps the batch query from matching the same line twice.
                key = $"{formId}||{intId}||{entId}";
                if (!hashSet.Contains(key))
                {
                    hashSet.Add(key);
                    dr = dt.NewRow();
                    dr["FRELATIONFORMID"] = formId;
                    dr["FRELATIONINTERID"] = intId;
                    dr["FRELATIONENTRYID"] = entId;
                    dt.Rows.Add(dr);
                }
            }

            // Each row of dt supplies values matched against the three E.FRELATION columns; the
            // inner joins drop exception rows that have no MRP log or net-adjust entry.
            var param = new BatchSqlParam("T_MRP_EXCEPTIONDATA", dt);
            param.TableAliases = "E";
            param.AddWhereExpression("FRELATIONFORMID", KDDbType.String, "FRELATIONFORMID", "E");
            param.AddWhereExpression("FRELATIONINTERID", KDDbType.String, "FRELATIONINTERID", "E");
            param.AddWhereExpression("FRELATIONENTRYID", KDDbType.String, "FRELATIONENTRYID", "E");
            param.AddJoinExpression(" INNER JOIN T_PLN_MRPLOG TPML ON TPML.FCOMPUTEID=E.FCOMPUTEID ");
            param.AddJoinExpression(" INNER JOIN T_MRP_NETADJUSTDATA N ON E.FENTRYID=N.FENTRYID ");
            var sqlExpr = new StringBuilder();
            sqlExpr.AppendLine(" E.FENTRYID,E.FEXCEPTIONTYPE,N.FADJTYPE,N.FADJDATETIME,N.FDATETIME,N.FBASEADJQTY,N.FADJDAYS, E.FCOMPUTEID, TPML.FCREATEDATE, ");
            sqlExpr.AppendLine(" N.FSTARTDATE,E.FRELATIONFORMID,E.FRELATIONINTERID,E.FRELATIONENTRYID ");
            var dbData = DBUtils.ExecuteDynamicObject(ctx, param, sqlExpr.ToString());
            if (ListUtils.IsEmpty(dbData))
            {
                return;
            }

            // GroupBy keeps groups in order of first appearance, so after the descending sort on
            // FCREATEDATE the computation groups come newest first.
            var allData = dbData.OrderByDescending(g => g.GetDynamicValue("FCREATEDATE", default(DateTime))).GroupBy(g => g.GetDynamicValue("FCOMPUTEID", default(string))).ToList();
            Dictionary<string, List<DynamicObject>> allExcetpionData = new Dictionary<string, List<DynamicObject>>();
            // The set is reused for merged bill keys: the first (newest) computation that contains
            // a key claims it, and older computations are skipped for that key.
            hashSet.Clear();
            List<string> lstExceptionType, lstmessage;
            foreach (var item in allData)
            {
                // This single-pipe key format must stay identical to billBodyKey below, or no
                // detail row will find its exception data.
                var detailGp = item.GroupBy(g => $"{g.GetDynamicValue("FRELATIONFORMID", default(string))}|{g.GetDynamicValue("FRELATIONINTERID", default(string))}|{g.GetDynamicValue("FRELATIONENTRYID", default(string))}").ToList();
                foreach (var grouping in detailGp)
                {
                    if (hashSet.Contains(grouping.Key))
                    {
                        continue;
                    }
                    hashSet.Add(grouping.Key);
                    foreach (var obj in grouping)
                    {
                        if (allExcetpionData.Keys.Contains(grouping.Key))
                        {
                            allExcetpionData[grouping.Key].Add(obj);
                        }
                        else
                        {
                            allExcetpionData.Add(grouping.Key, new List<DynamicObject>() { obj });
                        }
                    }
                }
            }
            string billBodyKey;
            List<DynamicObject> mrpLogListObject;
            var num = 3;
            string exType, message;
            foreach (var item in detailCol)
            {
                billBodyKey = $"{item.GetDynamicValue("BillFormId_Id", default(string))}|{item.GetDynamicValue("InterId", default(string))}|{item.GetDynamicValue("EntryId", default(string))}";
                mrpLogListObject = new List<DynamicObject>();
                // A row with no exception data gets ExceptionType "0" and an empty message, which
                // also overwrites any earlier values on it.
                if (!allExcetpionData.TryGetValue(billBodyKey, out mrpLogListObject))
                {
                    item.SetDynamicObjectItemValue("ExceptionType", "0");
                    item.SetDynamicObjectItemValue("Message", string.Empty);
                    continue;
                }
                lstExceptionType = new List<string>();
                lstmessage = new List<string>();
                // The counter is reset per row; it is decremented before the check, so the values
                // 2, 1 and 0 pass and at most three exception rows are read.
                num = 3;
                foreach (var m in mrpLogListObject)
                {
                    if ((num = num - 1) < 0)
                    {
                        break;
                    }
                    exType = m.GetDynamicValue("FEXCEPTIONTYPE", default(string));
                    message = string.Empty;
                    // Supply-adjust exceptions are matched by the enum's numeric string and get a
                    // message built from the adjust fields; other types take their text from
                    // RptUtils.AdjustEnum.
                    if (exType.Equals(Enums.PLN_MrpException.MrpExceptionGroup.KdSupplyAdjust.ToString("d")))
                    {
                        message = RptUtils.GetAdjustShow(m);
                    }
                    else
                    {
                        RptUtils.AdjustEnum.TryGetValue(exType, out message);
                    }
                    // A type is kept only when it has a message, so the two lists stay paired
                    // index by index.
                    if (!message.IsNullOrEmptyOrWhiteSpace())
                    {
                        lstExceptionType.Add(exType);
                        lstmessage.Add(message);
                    }
                }
                item.SetDynamicObjectItemValue("ExceptionType", string.Join(";", lstExceptionType));
                // Types are joined with an ASCII semicolon, messages with a full-width one.
                item.SetDynamicObjectItemValue("Message", string.Join("；", lstmessage));
            }
        }

        /// <summary>
        /// Each list is sorted by a string key of the date as yyyy-MM-dd followed by the form id.
        /// This orders rows chronologically and breaks ties by form id; a missing date defaults to
        /// DateTime.MinValue and sorts first.
        /// </summary>
        private void ReOderDetails(Dictionary<string, List<DynamicObject>> detailAll)
        {
            if (ListUtils.IsEmpty(detailAll))
            {
                return;
            }

            List<DynamicObject> list;
            var num = 0;
            decimal invBeginQty = 0.0M, invQty = 0.0M, noExcutedQty;
            string supplyDemand;
            foreach (var item in detailAll.Keys)
            {
                list = detailAll[item].OrderBy<DynamicObject, string>(o => $"{o.GetDynamicValue("FDate", DateTime.MinValue).ToString("yyyy-MM-dd")}|{o.GetDynamicValue("BillFormId_Id", default(string))}").ToList();
                var lst = new List<DynamicObject>();
                num = 0;
                invBeginQty = 0.0M;
                invQty = 0.0M;
                foreach (var dyObj in list)
                {
                    dyObj.SetDynamicObjectItemValue("Seq", num += 1);
                    // A row's movement is NoExcutedQty plus SNoExcutedQty; it is negated for
                    // demand rows and added as is for every other SupplyDemand value. Example: a
                    // supply of 10 then a demand of 4 gives balances 0→10, then 10→6.
                    noExcutedQty = dyObj.GetDynamicValue("NoExcutedQty", 0.0M) + dyObj.GetDynamicValue("SNoExcutedQty", 0.0M);
                    supplyDemand = dyObj.GetDynamicValue("SupplyDemand", default(string));
                    if (StringUtils.EqualsIgnoreCase(supplyDemand, "D"))
                    {
                        noExcutedQty = 0 - noExcutedQty;
                    }
                    dyObj.SetDynamicObjectItemValue("OpenningInv", invBeginQty);
                    invQty = invBeginQty + noExcutedQty;
                    dyObj.SetDynamicObjectItemValue("EnddingInv", invQty);
                    invBeginQty = invQty;
                    lst.Add(dyObj);
                }
                // The same list instance is cleared and refilled, so any holder of the
                // dictionary's lists sees the new order.
                detailAll[item].Clear();
                detailAll[item].AddRange(lst);
            }
        }

        /// <summary>
        /// Row order per group is inventory rows (I) in their existing order, then demands (D) by
        /// date. Each demand is followed by the supplies linked to it and then the unlinked
        /// supplies dated before the next demand; the remaining supplies come last. Only rows whose
        /// SupplyDemand is I, D or S are placed in the rebuilt list.
        /// </summary>
        private void ReOderAndCalInv(Dictionary<string, List<DynamicObject>> detailAll)
        {
            if (ListUtils.IsEmpty(detailAll))
            {
                return;
            }

            decimal invBeginQty = 0.0M, invQty = 0.0M, noExcutedQty, sNoExcutedQty;
            foreach (var item in detailAll.Keys)
            {
                invBeginQty = 0.0M;
                invQty = 0.0M;
                var lst = new List<DynamicObject>();
                var num = 0;
                var lstINV = detailAll[item].Where(w => StringUtils.EqualsIgnoreCase(w.GetDynamicValue<string>("SupplyDemand", string.Empty), "I")).ToList();
                //按期初库存、日期序顺顺序计算库存
                foreach (var dyINV in lstINV)
                {
                    dyINV.SetDynamicObjectItemValue("Seq", num += 1);
                    dyINV.SetDynamicObjectItemValue("OpenningInv", invBeginQty);
                    // Inventory rows raise the balance by SNoExcutedQty only.
                    invQty = invBeginQty + dyINV.GetDynamicValue("SNoExcutedQty", 0.0M);
                    dyINV.SetDynamicObjectItemValue("EnddingInv", invQty);
                    invBeginQty = invQty;
                    lst.Add(dyINV);
                }

                //按日期排序供需
                var lstOthers = detailAll[item].Where(w => StringUtils.EqualsIgnoreCase(w.GetDynamicValue<string>("SupplyDemand", string.Empty), "D")).OrderBy(o => o.GetDynamicValue("FDate", DateTime.MinValue)).ToList();
                // Supplies with empty DemandInfo are the free supplies; they are sorted by date
                // here, before any clones are appended to the list.
                var lstSD = detailAll[item].Where(w => StringUtils.EqualsIgnoreCase(w.GetDynamicValue<string>("SupplyDemand", string.Empty), "S") && w.GetDynamicValue<string>("DemandInfo", string.Empty).IsNullOrEmptyOrWhiteSpace()).OrderBy(o => o.GetDynamicValue("FDate", DateTime.MinValue)).ToList();
                var lstSDHaveDemand = detailAll[item].Where(w => StringUtils.EqualsIgnoreCase(w.GetDynamicValue<string>("SupplyDemand", string.Empty), "S") && !w.GetDynamicValue<string>("DemandInfo", string.Empty).IsNullOrEmptyOrWhiteSpace()).ToList();
                // A linked supply with unreserved quantity also yields a clone with ReservedQty 0,
                // so its free part can be placed among the unlinked supplies while the original
                // stays with its demand.
                foreach (var dyS in lstSDHaveDemand)
                {
                    var supplyNoReservedQty = dyS.GetDynamicValue("NoReservedQty", 0.0M);
                    if (supplyNoReservedQty <= 0)
                    {
                        continue;
                    }
                    var copy = OrmUtils.Clone(dyS, dyS.DynamicObjectType, false, true) as DynamicObject;
                    copy.SetDynamicObjectItemValue("ReservedQty", 0);
                    lstSD.Add(copy);
                }
                // Linked supplies are grouped by DemandInfo, which must hold "InterId/EntryId" of
                // a demand row to be found by the key built below.
                Dictionary<string, IGrouping<string, DynamicObject>> dicSD = lstSDHaveDemand.GroupBy(g => g.GetDynamicValue<string>("DemandInfo", string.Empty)).ToDictionary(d => d.Key, d => d);
                var lstSplice = new List<DynamicObject>();
                lstSplice.AddRange(lstSD);
                for (var i = 0; i < lstOthers.Count; i++)
                {
                    //为显示需求对应的供应,需求排前
                    noExcutedQty = lstOthers[i].GetDynamicValue("NoExcutedQty", 0.0M);
                    lstOthers[i].SetDynamicObjectItemValue("Seq", num += 1);
                    lstOthers[i].SetDynamicObjectItemValue("OpenningInv", invBeginQty);
                    // Demands lower the balance by NoExcutedQty.
                    invQty = invBeginQty - noExcutedQty;
                    lstOthers[i].SetDynamicObjectItemValue("EnddingInv", invQty);
                    invBeginQty = invQty;
                    lst.Add(lstOthers[i]);
                    var key = $"{lstOthers[i].GetDynamicValue<string>("InterId", default(string))}/{lstOthers[i].GetDynamicValue<string>("EntryId", default(string))}";
                    IGrouping<string, DynamicObject> hasDemand;
                    if (dicSD.TryGetValue(key, out hasDemand))
                    {
                        var d = lstOthers[i].GetDynamicValue<string>("BillNo", default(string));
                        foreach (var s in hasDemand)
                        {
                            // DemandInfo is replaced by the demand's BillNo for display, and the
                            // balance rises by the reserved quantity only.
                            s.SetDynamicObjectItemValue("DemandInfo", d);
                            var rev = s.GetDynamicValue<decimal>("ReservedQty", 0);
                            var noRev = s.GetDynamicValue<decimal>("NoReservedQty", 0);
                            var sNoExcuted = s.GetDynamicValue<decimal>("SNoExcutedQty", 0);
                            s.SetDynamicObjectItemValue("OpenningInv", invBeginQty);
                            invQty = invBeginQty + rev;
                            s.SetDynamicObjectItemValue("EnddingInv", invQty);
                            invBeginQty = invQty;
                            s.SetDynamicObjectItemValue("Seq", num += 1);
                            lst.Add(s);
                        }
                    }
                    var fDate = lstOthers[i].GetDynamicValue<DateTime>("FDate", DateTime.MinValue).Date;
                    // When the demand date counts as empty, no free supplies are placed after this
                    // demand.
                    if (fDate.IsNullOrEmpty()) continue;

                    var fDatenext = fDate;
                    // For the last demand the window end equals its start, so the range [fDate,
                    // fDatenext) is empty. Only undated free supplies attach to it, and
                    // later-dated ones fall through to the leftover loop.
                    if (i < lstOthers.Count - 1)
                    {
                        fDatenext = lstOthers[i + 1].GetDynamicValue<DateTime>("FDate", DateTime.MinValue).Date;
                    }
                    //查当前需求日期<下一个需求日期
                    foreach (var s in lstSD)
                    {
                        var fDateSD = s.GetDynamicValue<DateTime>("FDate", DateTime.MinValue);
                        // lstSplice holds the supplies not yet placed, which keeps each free
                        // supply to one position. Example: with demands on the 1st and the 5th, a
                        // supply on the 3rd follows the first demand. A supply on the 5th or
                        // earlier than the 1st matches no window and ends up at the tail.
                        if (lstSplice.Contains(s) && (fDateSD.IsNullOrEmpty() || (DateTime.Compare(fDateSD, fDate) >= 0 && DateTime.Compare(fDateSD, fDatenext) < 0)))
                        {
                            s.SetDynamicObjectItemValue("DemandInfo", string.Empty);
                            var noRev = s.GetDynamicValue<decimal>("NoReservedQty", 0);
                            // A supply's free amount is NoReservedQty when positive, otherwise
                            // SNoExcutedQty.
                            var noExc = noRev > 0 ? noRev : s.GetDynamicValue<decimal>("SNoExcutedQty", 0);
                            s.SetDynamicObjectItemValue("OpenningInv", invBeginQty);
                            invQty = invBeginQty + noExc;
                            s.SetDynamicObjectItemValue("EnddingInv", invQty);
                            invBeginQty = invQty;
                            s.SetDynamicObjectItemValue("Seq", num += 1);
                            lst.Add(s);
                            lstSplice.Remove(s);
                        }
                    }
                }
                // Supplies that fit no demand window are appended after all demands with the same
                // quantity rule.
                foreach (var unsplicedSupply in lstSplice)
                {
                    unsplicedSupply.SetDynamicObjectItemValue("DemandInfo", string.Empty);
                    noExcutedQty = unsplicedSupply.GetDynamicValue("NoReservedQty", 0.0M);
                    sNoExcutedQty = noExcutedQty > 0 ? noExcutedQty : unsplicedSupply.GetDynamicValue("SNoExcutedQty", 0.0M);
                    unsplicedSupply.SetDynamicObjectItemValue("OpenningInv", invBeginQty);
                    invQty = invBeginQty + sNoExcutedQty;
                    unsplicedSupply.SetDynamicObjectItemValue("EnddingInv", invQty);
                    invBeginQty = invQty;
                    unsplicedSupply.SetDynamicObjectItemValue("Seq", num += 1);
                    lst.Add(unsplicedSupply);
                }
                // The group's list instance is refilled in place with the new order, which
                // includes any clones made above.
                detailAll[item].Clear();
                detailAll[item].AddRange(lst);
            }
        }

    }
}
