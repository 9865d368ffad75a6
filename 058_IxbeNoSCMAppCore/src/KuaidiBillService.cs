/*
 * Requests electronic waybills from the Kuaidi100 order API for a batch of logistics bill
 * entities, then records the returned carrier numbers in the sales trace tables.
 * RequestExpressBill builds one JSON parameter per entity with ConstructParams, signs and posts it
 * through SendRequest and Md5Hash, and copies the first returned waybill's fields and child
 * numbers back onto that same entity. SaveAndWriteBackKuaidiInfo saves the successful entities
 * and, like WriteBackKuaidiInfo, groups them by source bill type and queues one upsert per entity
 * through PopulateSqlObjects before running the batch. UpdateKuaidiInfos takes flat dictionaries
 * instead: it bulk-loads them into a session temp table, merges them into T_SAL_KUAIDIBILL and
 * inserts trace rows through GetInsertSql. The remaining public methods reserve sequence ids, read
 * contact details, and ask the auto-number endpoint which carriers match a tracking number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Data;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using IxbeNo.SCM.Core.SAL;
using IxbeNo.SCM.Contracts;
using Kingdee.BOS.Core.Metadata;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Core.DynamicForm;
using ServiceFactory = Kingdee.BOS.Contracts.ServiceFactory; // the one of the three ServiceFactory classes this file calls

namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// 快递100电子面单服务实现类
    /// </summary>
    public class KuaidiBillService : IKuaidiBillService
    {
        /// <summary>
        /// 请求获取电子面单，返回快递单结果字典List，Key=request请求object的Seq，value=结果
        /// </summary>
        /// <param name="requestDictionary"></param>
        /// <param name="kuaidi100Parameter"></param>
        /// <returns></returns>
        public Dictionary<int, GetKuaidiBillResult> RequestExpressBill(Dictionary<int, DynamicObject> requestDictionary, Kuaidi100Parameter kuaidi100Parameter)
        {
            // The result uses the same keys as requestDictionary, so each outcome maps back to the
            // caller's entry, and the keys can never collide on Add.
            var result = new Dictionary<int, GetKuaidiBillResult>();
            // Entries are processed one after another. An exception from SendRequest or from JSON
            // parsing is not caught here, so it ends the whole call and no dictionary is returned,
            // even for entries that already succeeded.
            foreach (var seq in requestDictionary.Keys)
            {
                var getResult = new GetKuaidiBillResult();
                DynamicObject dataEntity = requestDictionary[seq];
                //构造物流传输参数
                string requestParams = ConstructParams(dataEntity, kuaidi100Parameter);
                //获取快递100服务器返回的Json字符串
                string responseJSONStr = SendRequest(requestParams, kuaidi100Parameter);
                // An empty or whitespace body counts as a failure with a fixed message, and
                // parsing is skipped.
                if (responseJSONStr.IsNullOrEmptyOrWhiteSpace())
                {
                    getResult.IsSucceed = false;
                    getResult.ErrorMessage = ResManager.LoadKDString("获取电子面单失败！", "004001000033803", SubSystemType.SCM);
                    result.Add(seq, getResult);
                    continue;
                }
                else if (responseJSONStr.Contains("Access denied"))
                {
                    // The body is matched as plain text before any JSON parsing, because a
                    // response containing this phrase is treated as a refusal rather than as a
                    // JSON result.
                    string failMessage = ResManager.LoadKDString("获取电子面单失败：访问被拒绝！", "004001000033260", SubSystemType.SCM);
                    getResult.IsSucceed = false;
                    getResult.ErrorMessage = failMessage;
                    result.Add(seq, getResult);
                    continue;
                }
                // The body must be a JSON object with a "result" field. Convert.ToBoolean accepts
                // the "True"/"False" text that a JSON boolean token prints, in any letter case.
                JObject resObj = (JObject)JsonConvert.DeserializeObject(responseJSONStr);
                bool resSuccess = Convert.ToBoolean(resObj["result"].ToString());

                if (resSuccess)
                {
                    //数据信息
                    string data = resObj["data"].ToString();
                    //[{templateurl:[string,string,string],partnerType:"CUSTOMER",kuaidinum:"",logisticsProviderid:"",month:"",childNum="3235,3214,3214",orderNum:"AE3234234",expressCode:"SF",expressName="顺丰快递",orgName="",orgCode="",destCode="",destName="",returnNum="",orgSortingCode="",orgSortingName="",destSortingCode="",destSortingName="",orderNum="",orgExtra="",destExtra="",pkgCode="",pkgName="",road:""}]
                    JArray dataObj = (JArray)JsonConvert.DeserializeObject(data);
                    //获取模板信息
                    string templateurl = Convert.ToString(dataObj[0]["templateurl"]);
                    // The templateurl value is itself a JSON array. Index 0 is the main waybill
                    // link, and indexes from 1 onward are read below as one link per child number.
                    JArray templateObj = (JArray)JsonConvert.DeserializeObject(templateurl);
                    //获取物流助手单的物流公司的单号
                    string kuaidiNo = Convert.ToString(dataObj[0]["kuaidinum"]);
                    // "[\"一单，\"快递100文档模板网址\",\"物流公司自己的模板网址\"]"
                    templateurl = string.Join(",", templateObj);

                    // The response is written into the entity the caller passed, not into a copy,
                    // so the caller's dictionary entry and SuccessDataEnity refer to the same
                    // updated object that is saved later.
                    dataEntity["FKuaidiNum"] = kuaidiNo;
                    dataEntity["FKuaidiBillLink"] = templateObj[0].ToString();
                    dataEntity["FExpressCode"] = Convert.ToString(dataObj[0]["expressCode"]);
                    dataEntity["FExpressName"] = Convert.ToString(dataObj[0]["expressName"]);
                    dataEntity["FOrgName"] = Convert.ToString(dataObj[0]["orgName"]);
                    dataEntity["FOrgCode"] = Convert.ToString(dataObj[0]["orgCode"]);
                    dataEntity["FDestCode"] = Convert.ToString(dataObj[0]["destCode"]);
                    dataEntity["FDestName"] = Convert.ToString(dataObj[0]["destName"]);
                    dataEntity["FReturnNum"] = Convert.ToString(dataObj[0]["returnNum"]);
                    dataEntity["FOrgSortingCode"] = Convert.ToString(dataObj[0]["orgSortingCode"]);
                    dataEntity["FOrgSortingName"] = Convert.ToString(dataObj[0]["orgSortingName"]);
                    dataEntity["FDestSortingCode"] = Convert.ToString(dataObj[0]["destSortingCode"]);
                    dataEntity["FDestSortingName"] = Convert.ToString(dataObj[0]["destSortingName"]);
                    dataEntity["FOrderNum"] = Convert.ToString(dataObj[0]["orderNum"]);
                    dataEntity["FOrgExtra"] = Convert.ToString(dataObj[0]["orgExtra"]);
                    dataEntity["FDestExtra"] = Convert.ToString(dataObj[0]["destExtra"]);
                    dataEntity["FPkgCode"] = Convert.ToString(dataObj[0]["pkgCode"]);
                    dataEntity["FPkgName"] = Convert.ToString(dataObj[0]["pkgName"]);
                    dataEntity["FRoad"] = Convert.ToString(dataObj[0]["road"]);
                    dataEntity["FBulkPen"] = Convert.ToString(dataObj[0]["bulkpen"]);
                    //child状态所有的子单编号，电子面单缩略图
                    string childNum = Convert.ToString(dataObj[0]["childNum"]);
                    // childNum is a comma-separated list. Empty pieces are dropped, so
                    // "3235,,3214" gives two child rows.
                    if (!string.IsNullOrWhiteSpace(childNum))
                    {
                        var entrys = dataEntity["SAL_KUAIDIBILLENTRY"] as DynamicObjectCollection;
                        string[] numArray = childNum.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                        for (int i = 0; i < numArray.Length; i++)
                        {
                            // Child rows are appended to whatever SAL_KUAIDIBILLENTRY already
                            // holds, numbered from Seq 1. Child i takes template link i+1, so
                            // templateObj needs at least one more entry than there are child
                            // numbers, or the index throws. Example: "3235,3214" gives Seq 1 with
                            // templateObj[1] and Seq 2 with templateObj[2].
                            DynamicObject childEntry = new DynamicObject(entrys.DynamicCollectionItemPropertyType);
                            childEntry["Seq"] = i + 1;
                            childEntry["FChildNum"] = numArray[i];
                            childEntry["FChildBillLink"] = templateObj[i + 1].ToString();
                            entrys.Add(childEntry);
                        }
                    }
                    // Only this branch sets KuaidiNo and SuccessDataEnity.
                    // SaveAndWriteBackKuaidiInfo selects its entities by IsSucceed.
                    getResult.IsSucceed = true;
                    getResult.KuaidiNo = kuaidiNo;
                    getResult.SuccessDataEnity = dataEntity;
                    result.Add(seq, getResult);
                }
                else
                {
                    //获取失败
                    string errorMsg = resObj["message"].ToString();
                    // The service's own "message" text is put into the localized failure message.
                    // If the response has no "message" field, ToString on the missing token
                    // throws.
                    string failMessage = string.Format(ResManager.LoadKDString("获取电子面单失败:{0}", "004001000033804", SubSystemType.SCM), errorMsg);
                    getResult.IsSucceed = false;
                    getResult.ErrorMessage = failMessage;
                    result.Add(seq, getResult);
                    continue;
                }
            }
            return result;
        }

        /// <summary>
        /// 发送电子面单请求(在云端发送请求，保证加密信息不被泄露)
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        private string SendRequest(string param, Kuaidi100Parameter kuaidi100Parameter)
        {
            // Posts a getElecOrder form to the electronic order endpoint and returns the raw
            // response body, or an empty string when there is no response stream.
            string url = "https://api.kuaidi100.com/eorderapi.do";
            // t is the number of seconds since midnight UTC, rounded by Convert.ToInt64, so it
            // lies between 0 and 86400. The same value goes into the signature and into the form,
            // so both sides see one timestamp.
            long t = Convert.ToInt64(DateTime.UtcNow.TimeOfDay.TotalSeconds);
            // The signature covers the exact param text followed by t, the key and the secret, in
            // that order. Changing the order or the param formatting changes the MD5, and the
            // secret itself is sent only as part of this hash.
            string signAll = param + t + kuaidi100Parameter.Kuaidi100Key + kuaidi100Parameter.Kuaidi100Secret;
            string sign = Md5Hash(signAll);
            //发送请求
            WebRequest request = WebRequest.Create(url);
            // The param value is URL encoded for the form body; the sign, t and key values are
            // appended as they are. Once the form is decoded, the posted param matches the signed text.
            byte[] byteData = Encoding.UTF8.GetBytes("method=getElecOrder" + "&param=" + Uri.EscapeDataString(param) + "&sign=" + sign + "&t=" + t + "&key=" + kuaidi100Parameter.Kuaidi100Key);
            // WebRequest.Create on an https address yields an HTTP request, so Method, ContentType
            // and ContentLength apply. ContentLength must equal the byte count written below.
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded; charset=UTF-8";
            request.ContentLength = byteData.Length;
            // GetResponse throws a WebException for non-success HTTP status codes or network
            // errors. Nothing here catches it, so it reaches RequestExpressBill's caller.
            using (System.IO.Stream reqStream = request.GetRequestStream())
            {
                reqStream.Write(byteData, 0, byteData.Length);
                reqStream.Flush();
                // 读取请求数据
                using (var resp = (System.Net.HttpWebResponse)request.GetResponse())
                {
                    var respStream = resp.GetResponseStream();
                    // A missing stream becomes "", which RequestExpressBill reports as a generic
                    // failure.
                    if (respStream == null)
                    {
                        return "";
                    }
                    using (var reader = new StreamReader(respStream, Encoding.UTF8))
                    {
                        return reader.ReadToEnd();
                    }
                }
            }
        }

        /// <summary>
        /// 【请求参数】
        /// 构造请求快递100请求参数
        /// </summary>
        /// <param name="doRequestInfo"></param>
        /// <returns></returns>
        private string ConstructParams(DynamicObject doRequestInfo, Kuaidi100Parameter kuaidiParameter)
        {
            // Reads the receiver and sender fields of the bill entity and builds the JSON text
            // that SendRequest signs and posts. Absent or null fields become empty strings through
            // Convert.ToString.
            string receiver = Convert.ToString(doRequestInfo["FReceiver"]);
            string receiverTel = Convert.ToString(doRequestInfo["FReceiverTel"]);
            string receiverPhone = Convert.ToString(doRequestInfo["FReceiverPhone"]);
            string printAddr = Convert.ToString(doRequestInfo["FToAddress"]);

            string sender = Convert.ToString(doRequestInfo["FSender"]);
            string senderTel = Convert.ToString(doRequestInfo["FSenderTel"]);
            string senderPhone = Convert.ToString(doRequestInfo["FSenderPhone"]);
            string printSenderAddr = Convert.ToString(doRequestInfo["FFromAddress"]);

            // A company setting must exist for the bill's company id. FirstOrDefault returns null
            // when none matches, and the setting reads below then throw a NullReferenceException.
            long kuaidiCompangyId = Convert.ToInt64(doRequestInfo["FKuaidiCompany_Id"]);
            Kuaidi100Parameter.KuaidiComSetting kuaidiComSetting = kuaidiParameter.KuaidiComSettings.FirstOrDefault(kp => kp.KuaidiId == kuaidiCompangyId);
            // The decimal box count is truncated toward zero by the cast, so 2.9 becomes 2. A
            // count of 0 or 1 forces needChild off whatever the entity asked for.
            int boxCount = (int)Convert.ToDecimal(doRequestInfo["FCount"]);
            bool needChild = Convert.ToBoolean(doRequestInfo["FNeedChild"]);
            if (boxCount <= 1)//箱数等于1时，不需要子单
                needChild = false;
            #region 构造json对象
            // Only the name, both phone numbers and the full printAddr text are sent. The
            // structured address parts and the company are sent as empty strings.
            JObject recManParamObj = new JObject();
            recManParamObj["name"] = receiver;
            recManParamObj["mobile"] = receiverPhone;
            recManParamObj["tel"] = receiverTel;
            recManParamObj["zipCode"] = "";
            recManParamObj["province"] = "";
            recManParamObj["city"] = "";
            recManParamObj["district"] = "";
            recManParamObj["addr"] = "";
            recManParamObj["printAddr"] = printAddr;
            recManParamObj["company"] = "";

            JObject sendManParamObj = new JObject();
            sendManParamObj["name"] = sender;
            sendManParamObj["mobile"] = senderPhone;
            sendManParamObj["tel"] = senderTel;
            sendManParamObj["zipCode"] = "";
            sendManParamObj["province"] = "";
            sendManParamObj["city"] = "";
            sendManParamObj["district"] = "";
            sendManParamObj["addr"] = "";
            sendManParamObj["printAddr"] = printSenderAddr;
            sendManParamObj["company"] = "";

            // The carrier code, partner credentials and network come from the matched company
            // setting, not from the bill entity. Payment type is fixed to SHIPPER and weight to 1.
            JObject tempParamObj = new JObject();
            tempParamObj["recMan"] = recManParamObj;
            tempParamObj["sendMan"] = sendManParamObj;
            tempParamObj["kuaidicom"] = kuaidiComSetting.KuaidiCode;
            tempParamObj["partnerId"] = kuaidiComSetting.KuaidiKey;
            tempParamObj["partnerKey"] = kuaidiComSetting.KuaidiSecret;
            tempParamObj["net"] = kuaidiComSetting.KuaidiNet;
            tempParamObj["kuaidinum"] = "";
            tempParamObj["orderId"] = "";
            tempParamObj["payType"] = "SHIPPER";
            tempParamObj["expType"] = "";
            tempParamObj["weight"] = 1;
            tempParamObj["volumn"] = "0";
            tempParamObj["count"] = boxCount;
            tempParamObj["remark"] = "";
            tempParamObj["valinsPay"] = 0;
            tempParamObj["collection"] = 0;
            // The flag is sent as the string "1" or "0" rather than a boolean.
            tempParamObj["needChild"] = needChild ? "1" : "0";
            tempParamObj["needBack"] = "0";
            // A non-string or null FCargo value falls back to "Default".
            tempParamObj["cargo"] = doRequestInfo["FCargo"] as string ?? "Default";
            // Setting an existing property on a JObject replaces its value, so this bill-level
            // amount replaces the 0 assigned to valinsPay above.
            tempParamObj["valinsPay"] = Convert.ToDecimal(doRequestInfo["FValinsPay"]);
            tempParamObj["needTemplate"] = "1";
            #endregion
            // JObject.ToString produces indented JSON. That same text is both signed and posted by
            // SendRequest, so the formatting has to match between the two uses.
            return tempParamObj.ToString();
        }

        /// <summary>
        /// 同时传入符合物流单和销售单的合单结果，进行保存并回写
        /// </summary>
        /// <param name="context"></param>
        /// <param name="metaData"></param>
        /// <param name="getResult"></param>
        public void SaveAndWriteBackKuaidiInfo(Context context, FormMetadata metaData, Dictionary<int, GetKuaidiBillResult> getResult)
        {
            // Nothing happens when the dictionary is empty or when no request succeeded. Failed
            // entries are never saved.
            if (getResult.Count > 0)
            {
                if (getResult.Values.Any(r => r.IsSucceed))
                {
                    // These are the same entity objects RequestExpressBill filled in, now carrying
                    // the waybill fields and child rows.
                    DynamicObject[] successData = getResult.Values.Where(r => r.IsSucceed).Select(s => s.SuccessDataEnity).ToArray();
                    ISaveService saveService = Kingdee.BOS.App.ServiceHelper.GetService<ISaveService>();

                    // Trace rows are written only for the entities the save reports as successful,
                    // so a bill that fails to save leaves no trace row.
                    IOperationResult operationResult = saveService.Save(context, metaData.BusinessInfo, successData, null, "");
                    if (operationResult.SuccessDataEnity != null && operationResult.SuccessDataEnity.Any())
                    {
                        // Saved entities are split by the FSourceBill value, compared without
                        // regard to letter case, into delivery notice, outbound stock and sales
                        // order groups. Entities with any other value get no trace row.
                        List<DynamicObject> deliveryEntities = operationResult.SuccessDataEnity.Where(item => StringUtils.EqualsIgnoreCase(item["FSourceBill"] as string, "SAL_DELIVERYNOTICE")).ToList();
                        List<DynamicObject> outStockEntities = operationResult.SuccessDataEnity.Where(item => StringUtils.EqualsIgnoreCase(item["FSourceBill"] as string, "SAL_OUTSTOCK")).ToList();
                        List<DynamicObject> orderEntities = operationResult.SuccessDataEnity.Where(item => StringUtils.EqualsIgnoreCase(item["FSourceBill"] as string, "SAL_SaleOrder")).ToList();
                        List<SqlObject> sqlObjectList = new List<SqlObject>();
                        IDBService dBService = Kingdee.BOS.App.ServiceHelper.GetService<IDBService>();

                        if (deliveryEntities.Count() > 0)
                        {
                            PopulateSqlObjects("T_SAL_DELIVERYNOTICETRACE", deliveryEntities, sqlObjectList, dBService, context);
                        }

                        if (outStockEntities.Count() > 0)
                        {
                            PopulateSqlObjects("T_SAL_OUTSTOCKTRACE", outStockEntities, sqlObjectList, dBService, context);
                        }

                        if (orderEntities.Count() > 0)
                        {
                            PopulateSqlObjects("T_SAL_ORDERTRACE", orderEntities, sqlObjectList, dBService, context);
                        }

                        // Every upsert queued for the three tables runs in one batch after all
                        // groups are populated.
                        DBUtils.ExecuteBatch(context, sqlObjectList);
                        //出库单保存后，回写出库单的物流属性
                        if (outStockEntities.Count > 0)
                        {
                            ISaleService saleService = ServiceHelper.GetService<ISaleService>();
                            // The outbound stock write-back receives the FSourceOrderId of each
                            // outbound entity and runs only after the trace batch, so it can read
                            // the rows just written.
                            saleService.WriteBackOutStockLogisticsInfo(context, outStockEntities.Select(x => x["FSourceOrderId"]).ToArray(), false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 回写快递信息（获取时未回写）
        /// </summary>
        /// <param name="entities">包含物流信息的分单行数据包</param>
        public void WriteBackKuaidiInfo(Context context, List<DynamicObject> entities)
        {
            // Does the same grouping and trace upsert as SaveAndWriteBackKuaidiInfo, but for
            // entities that are already saved. It reads the source type from FSourceBill_Id and
            // orders each group by Seq before ids and sequence numbers are assigned.
            if (entities.Count > 0)
            {
                // Ordering by Seq fixes the order in which PopulateSqlObjects hands out the
                // reserved FENTRYID values within a group.
                List<DynamicObject> deliveryEntities = entities.Where(item => StringUtils.EqualsIgnoreCase(item["FSourceBill_Id"] as string, "SAL_DELIVERYNOTICE")).OrderBy(item => Convert.ToInt64(item["Seq"])).ToList();
                List<DynamicObject> outStockEntities = entities.Where(item => StringUtils.EqualsIgnoreCase(item["FSourceBill_Id"] as string, "SAL_OUTSTOCK")).OrderBy(item => Convert.ToInt64(item["Seq"])).ToList();
                List<DynamicObject> orderEntities = entities.Where(item => StringUtils.EqualsIgnoreCase(item["FSourceBill_Id"] as string, "SAL_SaleOrder")).OrderBy(item => Convert.ToInt64(item["Seq"])).ToList();

                List<SqlObject> sqlObjectList = new List<SqlObject>();
                IDBService dBService = Kingdee.BOS.App.ServiceHelper.GetService<IDBService>();

                if (deliveryEntities.Count() > 0)
                {
                    PopulateSqlObjects("T_SAL_DELIVERYNOTICETRACE", deliveryEntities, sqlObjectList, dBService, context);
                }

                if (outStockEntities.Count() > 0)
                {
                    PopulateSqlObjects("T_SAL_OUTSTOCKTRACE", outStockEntities, sqlObjectList, dBService, context);
                }

                if (orderEntities.Count() > 0)
                {
                    PopulateSqlObjects("T_SAL_ORDERTRACE", orderEntities, sqlObjectList, dBService, context);
                }

                // With an empty list nothing is queued or executed, because the whole body sits
                // under the Count check.
                DBUtils.ExecuteBatch(context, sqlObjectList);

                //出库单保存后，回写出库单的物流属性
                if (outStockEntities.Count > 0)
                {
                    ISaleService saleService = ServiceHelper.GetService<ISaleService>();
                    saleService.WriteBackOutStockLogisticsInfo(context, outStockEntities.Select(x => x["FSourceOrderId"]).ToArray(), false);
                }
            }
        }

        /// <summary>
        /// 生成sql语句
        /// </summary>
        /// <param name="table"></param>
        /// <param name="orderedEntities"></param>
        /// <param name="destinationSqlObjects"></param>
        /// <returns></returns>   
        private void PopulateSqlObjects(string table, List<DynamicObject> orderedEntities, List<SqlObject> destinationSqlObjects, IDBService dbService, Context context)
        {
            // Appends one upsert to destinationSqlObjects for each entity in the list, keyed on
            // source bill id and carrier number. Nothing runs here; the caller executes the batch.
            int inputLength = orderedEntities.Count();

            // One FENTRYID is reserved per entity up front and consumed in list order through
            // traceIdindex, so the list count and the reserved count always match.
            List<long> traceIdList = dbService.GetSequenceInt64(context, table, inputLength).ToList();
            int traceIdindex = 0;
            foreach (var orderItem in orderedEntities)
            {
                // FSourceOrderId is the id of the source bill row that the trace row attaches to,
                // and FKuaidiNum is the carrier number RequestExpressBill wrote onto the entity.
                long fid = Convert.ToInt64(orderItem["FSourceOrderId"]);
                string fCarryBillNo = Convert.ToString(orderItem["FKuaidiNum"]);
                long fCompanyId = Convert.ToInt64(orderItem["FKuaidiCompany_Id"]);
                string senderPhone = orderItem["FSenderPhone"] as string ?? string.Empty;
                //取出本次操作之前的该源单的最大SEQ，再加上此次操作输入的此单据同样行数，防止由于批量操作导致序号不一致 ，例：批量操作5张000024订单各3行，其结果数据000024出现5-8行
                string seqSql = string.Format("SELECT MAX(FSEQ) FROM {1} WHERE FID = {0}", fid, table);
                // The maximum is read when the SQL object is built, before any queued insert has
                // run, so every entity with the same fid reads the same value.
                int tracseq = DBUtils.ExecuteScalar<int>(context, seqSql, 0, null);
                tracseq++;
                int forBillEntryIdSumInInput = 0;
                // Counts how many entities in this call share the current fid, including the
                // current one.
                for (int i = 0; i < orderedEntities.Count(); i++)
                {
                    if (Convert.ToInt64(orderedEntities[i]["FSourceOrderId"]) == fid)
                    {
                        forBillEntryIdSumInInput++;
                    }
                }
                // Example: existing MAX(FSEQ) of 4 and three entities for that fid give 4 + 1 + 3
                // = 8 as the FSEQ value used for this entity.
                tracseq = tracseq + forBillEntryIdSumInInput;
                //拼接sql
                string execSql = null;
                // Both dialect scripts do the same thing: insert a trace row when no row has this
                // FID and FCARRYBILLNO, otherwise update only the company and phone of the
                // existing row. An update therefore keeps the existing FENTRYID and FSEQ.
                if (context.DatabaseType == DatabaseType.Oracle)
                {
                    execSql = string.Format(@"/*dialect*/
DECLARE CNT PLS_INTEGER;
BEGIN
  SELECT COUNT(*) FCOUNT INTO CNT 
  FROM 
  (
      SELECT 1 
      FROM {0} 
      WHERE (FID = :FID AND FCARRYBILLNO = :FCARRYBILLNO)
  );
  IF CNT = 0 THEN  
     INSERT INTO {0} (FID, FENTRYID, FSEQ, FLOGCOMID, FCARRYBILLNO, FPHONENUMBER) 
     VALUES (:FID, :FENTRYID, :FSEQ, :FLOGCOMID, :FCARRYBILLNO, :FPHONENUMBER);
  ELSE
     UPDATE {0} SET FLOGCOMID = :FLOGCOMID, FPHONENUMBER = :FPHONENUMBER WHERE (FID = :FID AND FCARRYBILLNO = :FCARRYBILLNO); 
  END IF;
END;
", table);
                }
                else
                {
                    execSql = string.Format(@"/*dialect*/
IF NOT EXISTS(SELECT 1 FROM {0} WHERE FID = @FID AND FCARRYBILLNO = @FCARRYBILLNO)
BEGIN
    INSERT INTO {0} (FID, FENTRYID, FSEQ, FLOGCOMID, FCARRYBILLNO, FPHONENUMBER)
    VALUES (@FID, @FENTRYID, @FSEQ, @FLOGCOMID, @FCARRYBILLNO, @FPHONENUMBER);
END
ELSE
BEGIN 
    UPDATE {0} SET FLOGCOMID = @FLOGCOMID, FPHONENUMBER = @FPHONENUMBER WHERE FID = @FID AND FCARRYBILLNO = @FCARRYBILLNO;
END;
", table);
                }

                // The parameters are shared by both dialect scripts, and the same names are
                // referenced several times inside each script.
                List<SqlParam> sqlParams = new List<SqlParam>();
                sqlParams.Add(new SqlParam("@FID", KDDbType.Int64, fid));
                sqlParams.Add(new SqlParam("@FCARRYBILLNO", KDDbType.String, fCarryBillNo));
                // Post-increment hands out the reserved ids in list order. When the script takes
                // the update path, the id reserved for that entity is left unused.
                sqlParams.Add(new SqlParam("@FENTRYID", KDDbType.Int64, traceIdList[traceIdindex++]));
                sqlParams.Add(new SqlParam("@FSEQ", KDDbType.Int64, tracseq++));
                sqlParams.Add(new SqlParam("@FLOGCOMID", KDDbType.Int64, fCompanyId));
                sqlParams.Add(new SqlParam("@FPHONENUMBER", KDDbType.String, senderPhone));
                destinationSqlObjects.Add(new SqlObject(execSql, sqlParams));
            }
        }

        /// <summary>
        /// MD5编码
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        private string Md5Hash(string input)
        {
            // Returns the 16-byte MD5 of the UTF-8 bytes of input as 32 uppercase hex characters,
            // the form SendRequest places in the sign field.
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            byte[] retVal = md5.ComputeHash(Encoding.UTF8.GetBytes(input));
            StringBuilder sb = new StringBuilder();
            foreach (byte b in retVal)
            {
                // "X2" gives two uppercase hex digits per byte and keeps leading zeros, so 0x0A
                // becomes "0A".
                sb.Append(b.ToString("X2"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// 新增长整型的编号
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="table"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public List<long> GetSequenceInt64(Context ctx, string table, int count)
        {
            // Reserves count consecutive long ids for the named table through the platform
            // database service and returns them as a list.
            IDBService dbService = ServiceFactory.GetService<IDBService>(ctx);
            return dbService.GetSequenceInt64(ctx, table, count).ToList();
        }

        /// <summary>
        /// 回写物流信息根据批量的物流快递信息反来回写
        /// </summary>
        /// <param name="datas">物流快递数据包</param>
        public void UpdateKuaidiInfos(Context ctx, List<Dictionary<string, string>> datas)
        {
            //拿到销售订单的数据
            int salCounts = 0;
            // Each dictionary must contain the keys srcFormId, orderNum, kuaidicom, kuaidinum,
            // srcId and seq. A missing key throws KeyNotFoundException.
            List<long> orderIdList = new List<long>();
            // Rows are counted per source type (SAL, DEL and OUT, case-insensitive), and exactly
            // that many FENTRYID values are reserved in the matching trace table. The switch below
            // uses the same three values, so it consumes exactly the ids reserved here.
            salCounts = datas.Where(p => StringUtils.EqualsIgnoreCase(Convert.ToString(p["srcFormId"]), "SAL")).ToList().Count;
            if (salCounts > 0)
            {
                orderIdList = GetSequenceInt64(ctx, "T_SAL_ORDERTRACE", salCounts);
            }
            //拿到发货通知单的数据
            List<long> dnIdList = new List<long>();
            salCounts = datas.Where(p => StringUtils.EqualsIgnoreCase(Convert.ToString(p["srcFormId"]), "DEL")).ToList().Count;
            if (salCounts > 0)
            {
                dnIdList = GetSequenceInt64(ctx, "T_SAL_DELIVERYNOTICETRACE", salCounts);
            }
            //拿到销售出库的物流信息数据
            List<long> outStockIdList = new List<long>();
            salCounts = datas.Where(p => StringUtils.EqualsIgnoreCase(Convert.ToString(p["srcFormId"]), "OUT")).ToList().Count;
            if (salCounts > 0)
            {
                outStockIdList = GetSequenceInt64(ctx, "T_SAL_OUTSTOCKTRACE", salCounts);
            }
            //当作批量新增进行初始化
            int outCounts = 0;
            int delCounts = 0;
            int orCounts = 0;
            // All rows in this call share one delivery time, taken from the server's system clock.
            DateTime currDate = Kingdee.BOS.App.ServiceHelper.GetService<ITimeService>().GetSystemDateTime(ctx);
            // The session temp table is created and used inside this scope, and so are all
            // statements that read it.
            using (new Kingdee.BOS.App.Data.SessionScope())
            {
                ///采用临时表批更，创建临时表结构 
                string sCols_TM_SAL_KUAIDIRESULTS = @"(FORDERNUM VARCHAR(100),
FKUAIDICOM VARCHAR(30),
FKUAIDINUM VARCHAR(30),
FSOURCEID INT,
FSEQ INT,
FSRCFORMID VARCHAR(36),
FENTRYID INT,
FDELTIME DATETIME
) ";
                // The column list above defines the temp table, and the DataTable below must use
                // the same column names and order, because rows are filled by index.
                string tempTable_TM_SAL_KUAIDIRESULTS = DBUtils.CreateSessionTemplateTable(ctx, "TM_SAL_KUAIDIRESULTS", sCols_TM_SAL_KUAIDIRESULTS);
                //物流快递信息
                DataTable dt_TM_SAL_KUAIDIRESULTS = new DataTable(tempTable_TM_SAL_KUAIDIRESULTS);
                // Every column except FDELTIME disallows nulls and has a default, so an unset cell
                // gets "" or 0 instead of DBNull.
                dt_TM_SAL_KUAIDIRESULTS.Columns.Add(new DataColumn() { ColumnName = "FORDERNUM", DataType = typeof(String), AllowDBNull = false, DefaultValue = "" });
                dt_TM_SAL_KUAIDIRESULTS.Columns.Add(new DataColumn() { ColumnName = "FKUAIDICOM", DataType = typeof(String), AllowDBNull = false, DefaultValue = "" });
                dt_TM_SAL_KUAIDIRESULTS.Columns.Add(new DataColumn() { ColumnName = "FKUAIDINUM", DataType = typeof(String), AllowDBNull = false, DefaultValue = "" });
                dt_TM_SAL_KUAIDIRESULTS.Columns.Add(new DataColumn() { ColumnName = "FSOURCEID", DataType = typeof(int), AllowDBNull = false, DefaultValue = 0 });
                dt_TM_SAL_KUAIDIRESULTS.Columns.Add(new DataColumn() { ColumnName = "FSEQ", DataType = typeof(int), AllowDBNull = false, DefaultValue = 0 });
                dt_TM_SAL_KUAIDIRESULTS.Columns.Add(new DataColumn() { ColumnName = "FSRCFORMID", DataType = typeof(string), AllowDBNull = false, DefaultValue = "" });
                dt_TM_SAL_KUAIDIRESULTS.Columns.Add(new DataColumn() { ColumnName = "FENTRYID", DataType = typeof(int), AllowDBNull = false, DefaultValue = 0 });
                dt_TM_SAL_KUAIDIRESULTS.Columns.Add(new DataColumn() { ColumnName = "FDELTIME", DataType = typeof(DateTime), AllowDBNull = true });

                List<object> outStockIds = new List<object>();
                //循环遍历组装进入物流表
                foreach (Dictionary<string, string> data in datas)
                {
                    // Cells are filled by position: 0 order number, 1 carrier code, 2 carrier
                    // number, 3 source id, 4 seq, 5 source type, 6 entry id, 7 time.
                    DataRow dr = dt_TM_SAL_KUAIDIRESULTS.NewRow();
                    dr.BeginEdit();
                    long generateFEntryId = 0;
                    string srcFormId = Convert.ToString(data["srcFormId"]);
                    dr[0] = Convert.ToString(data["orderNum"]);
                    dr[1] = Convert.ToString(data["kuaidicom"]);
                    dr[2] = Convert.ToString(data["kuaidinum"]);
                    dr[3] = Convert.ToInt64(data["srcId"]);
                    // seq is parsed as a 16-bit integer, so a value outside -32768 to 32767 or a
                    // non-numeric value throws.
                    dr[4] = Convert.ToInt16(data["seq"]);
                    dr[5] = srcFormId;
                    // Each source type has its own counter into its reserved id list, so the Nth
                    // SAL row gets the Nth SAL id. A row with any other type keeps FENTRYID 0.
                    switch (srcFormId.ToUpperInvariant())
                    {
                        case "SAL":
                            generateFEntryId = orderIdList[orCounts];
                            orCounts = orCounts + 1;
                            break;
                        case "DEL":
                            generateFEntryId = dnIdList[delCounts];
                            delCounts = delCounts + 1;
                            break;
                        case "OUT":
                            generateFEntryId = outStockIdList[outCounts];
                            // srcId is kept only for OUT rows, so the outbound stock write-back at
                            // the end gets one id per OUT row.
                            outStockIds.Add(data["srcId"]);
                            outCounts = outCounts + 1;
                            break;
                        default:
                            break;
                    }
                    dr[6] = generateFEntryId;
                    dr[7] = currDate;
                    dr.EndEdit();
                    dt_TM_SAL_KUAIDIRESULTS.Rows.Add(dr);
                }
                // The rows are bulk-loaded into the session temp table before any statement reads
                // them.
                DBUtils.BulkInserts(ctx, dt_TM_SAL_KUAIDIRESULTS);

                List<string> executeSqls = new List<string>();
                //更新主表
                string executeSql = string.Format(@"MERGE INTO T_SAL_KUAIDIBILL KB
USING(SELECT TMP.FORDERNUM,TMP.FKUAIDINUM,LM.FID AS FLOGCOMID,TMP.FDELTIME,TMP.FSEQ FROM {0} TMP
LEFT JOIN T_BD_KD100LOGISTICSCOM LM  ON LM.FCODE=TMP.FKUAIDICOM ) LT
ON LT.FORDERNUM=KB.FORDERNUM
WHEN MATCHED THEN
UPDATE SET KB.FKUAIDINUM = LT.FKUAIDINUM,
KB.FKUAIDICOMPANY=LT.FLOGCOMID,
KB.FDELTIME=LT.FDELTIME,
KB.FSUMTIMES=LT.FSEQ --记录打印次数
", tempTable_TM_SAL_KUAIDIRESULTS);//处理主表
                // The MERGE matches bills on FORDERNUM and copies the carrier number, company,
                // time and seq into the bill, with seq stored in FSUMTIMES. The LEFT JOIN leaves
                // the company null when the carrier code has no match. This has to run before the
                // trace inserts, because GetInsertSql joins on KB.FSUMTIMES = TMP.FSEQ.
                DBUtils.Execute(ctx, executeSql);
                //回写子单
                if (orderIdList.Count > 0)
                    executeSqls.Add(GetInsertSql(tempTable_TM_SAL_KUAIDIRESULTS, "T_SAL_ORDERTRACE"));
                if (dnIdList.Count > 0)
                    executeSqls.Add(GetInsertSql(tempTable_TM_SAL_KUAIDIRESULTS, "T_SAL_DELIVERYNOTICETRACE"));
                if (outStockIdList.Count > 0)
                    executeSqls.Add(GetInsertSql(tempTable_TM_SAL_KUAIDIRESULTS, "T_SAL_OUTSTOCKTRACE"));

                // Trace inserts are queued only for the tables that received reserved ids, and
                // they run as one batch after the MERGE.
                DBUtils.ExecuteBatch(ctx, executeSqls, 20);//执行

                //出库单保存后，回写出库单的物流属性
                if (outStockIdList.Count > 0)
                {
                    ISaleService saleService = ServiceHelper.GetService<ISaleService>();
                    // The outbound stock write-back runs after the trace rows exist and receives
                    // the raw srcId string of each OUT row.
                    saleService.WriteBackOutStockLogisticsInfo(ctx, outStockIds.ToArray(), false);
                }
            }
        }

        /// <summary>
        /// 批量写入
        /// </summary>
        /// <param name="tempTable"></param>
        /// <param name="forTable"></param>
        /// <returns></returns>
        private string GetInsertSql(string tempTable, string forTable)
        {
            // Builds an INSERT...SELECT that copies temp rows into forTable. The inner joins drop
            // any row whose carrier code has no company, or whose order number and seq do not
            // match a bill's FORDERNUM and FSUMTIMES. The phone number is taken from the bill's
            // sender phone.
            string sql = string.Format(@"
INSERT INTO {0}
(
FID,
FENTRYID,
FSEQ,
FLOGCOMID,
FCARRYBILLNO,
FDELTIME,
FPHONENUMBER
)
SELECT TMP.FSOURCEID,TMP.FENTRYID,TMP.FSEQ,LM.FID,TMP.FKUAIDINUM,TMP.FDELTIME,KB.FSENDERPHONE
FROM {1} TMP
INNER JOIN T_BD_KD100LOGISTICSCOM LM  ON LM.FCODE=TMP.FKUAIDICOM --快递公司唯一匹配
INNER JOIN  T_SAL_KUAIDIBILL KB ON KB.FORDERNUM=TMP.FORDERNUM AND KB.FSUMTIMES = TMP.FSEQ --当一张单分多次打印，且每次寄件人不同时会导致插入时主键冲突
", forTable, tempTable);
            return sql;
        }

        /// <summary>
        /// 选中人ID,获取联系人签收地址
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="pkId"></param>
        /// <returns></returns>
        public DynamicObjectCollection GetReceiverInfos(Context ctx, List<long> pkId)
        {
            // Returns contact id, telephone, mobile and name for the given contact ids. The name
            // comes from the row for the current user's locale, and the LEFT JOIN leaves it null
            // when that locale has no row.
            int count = pkId.Count();
            // The row estimate in the hint is set to the number of ids passed, and the split
            // function reads its values from the @FID parameter.
            string table = string.Format("(select /*+ cardinality(ss {0})*/fid from TABLE(fn_StrSplit(@FID, ',', 1))  ss)", count.ToString());
            string sql = string.Format(@"SELECT CAT.FCONTACTID,CAT.FTEL,CAT.FMOBILE,CAL.FNAME FROM T_BD_COMMONCONTACT CAT
                                         INNER JOIN {0} STE ON STE.FID=CAT.FCONTACTID
                                         LEFT JOIN T_BD_COMMONCONTACT_L CAL ON CAL.FCONTACTID=CAT.FCONTACTID AND CAL.FLOCALEID={1}", table, ctx.UserLocale.LCID);
            // All ids go in a single table-typed parameter rather than being formatted into the
            // SQL text.
            var sqlParamInt64Arr = new SqlParam("@FID", KDDbType.udt_inttable, pkId.ToArray());
            // CommandType.Text runs the assembled string directly. The first null arguments are
            // left unset.
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, sqlParamInt64Arr);
        }

        /// <summary>
        /// 根据运单号获取快递公司
        /// </summary>
        /// <param name="key"></param>
        /// <param name="num"></param>
        /// <returns></returns>
        public string GetLogisticCompaniesByCarryBillNo(string key, string num)
        {
            // Posts a tracking number and key to the carrier auto-detection endpoint and returns
            // the raw response text without parsing it.
            string url = "https://www.kuaidi100.com/autonumber/auto";
            // num and key are inserted into the form body as given, without URL encoding.
            string param = string.Format("num={0}&key={1}", num, key);
            byte[] byteData = System.Text.Encoding.UTF8.GetBytes(param);
            //发送请求
            WebRequest request = WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded; charset=UTF-8";
            request.ContentLength = byteData.Length;
            string result = string.Empty;
            using (System.IO.Stream reqStream = request.GetRequestStream())
            {
                reqStream.Write(byteData, 0, byteData.Length);
                reqStream.Flush();
                // 读取请求数据
                using (var resp = (System.Net.HttpWebResponse)request.GetResponse())
                {
                    var respStream = resp.GetResponseStream();
                    // A missing response stream leaves result as an empty string. HTTP or network
                    // errors from GetResponse are thrown to the caller.
                    if (respStream != null)
                    {
                        using (StreamReader myStreamReader = new StreamReader(respStream, System.Text.Encoding.UTF8))
                        {
                            result = myStreamReader.ReadToEnd();
                        }
                    }
                }
            }
            // The caller receives the body exactly as read, with UTF-8 decoding.
            return result;
        }
    }
}
