using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.ServiceFacade.KDServiceFx;
using Kingdee.BOS.Util;
using Kingdee.BOS.WebApi.ServicesStub;
using Kingdee.BOS.WebApi.ForgaldeRo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.Validation;
using System.Security.Cryptography;
using System.IO;

namespace SYNEVO.ERPWebApi.Stub
{
    
    class StubPlaceholder  
    {
    }


    /// <summary>
    /// 所有自定义类必须继承 <see cref="AbstractWebApiBusinessService"/>
    /// 前提：已经开启webapi,  窗口->配置工具->全民云配置WebApi模块以及教学版服务器
    /// 测试入口：激活解决方案中的ServiceTypes.svc
    /// 访问ui访问地址为：http://localhost/alletra/api/{ClassName}/{MethodName}
    /// eg: http://localhost/alletra/Api/CustomWebApiService/Method_1
    /// </summary>
    public class CustomWebApiService : AbstractWebApiBusinessService
    {
        public CustomWebApiService(KDServiceContext context) : base(context)
        {
        }

        /// <summary>
        /// The DES key the clients encrypt the SQL with: the appSetting ERPWebApiSqlKey, else the key built in before.
        /// </summary>
        private static string SqlKey
        {
            get { return System.Configuration.ConfigurationManager.AppSettings["ERPWebApiSqlKey"] ?? "CHANGEME"; }
        }

        /// <summary>
        /// 执行sql语句返回dataset
        /// </summary>
        /// <param name="sql">前端输入的参数</param>
        /// <returns>Result返回值</returns>
        public SQLResult ExecutDataSet(string sql)
        {
            var rtn = new SQLResult();
            
            if (String.IsNullOrWhiteSpace(sql))
            {
                rtn.resultCode = "0001";
                rtn.resultMsg = "参数为空，请传正确的参数！";
                return rtn;
            }
            
            var _ctx = this.KDContext.Session.AppContext;
            if (_ctx == null)
            {
                rtn.resultCode = "0010";
                rtn.resultMsg = "请重新登录！";
                return rtn;
            }
            
            rtn.resultCode = "0000";
            sql = DESHelper.Decrypt(sql, SqlKey);
            // Decrypt gives an empty string for a message it cannot read (another key, broken text): nothing is run.
            if (String.IsNullOrWhiteSpace(sql))
            {
                rtn.resultCode = "0001";
                rtn.resultMsg = "参数无法解密，请传正确的参数！";
                return rtn;
            }

            try
            {
                rtn.data = DBServiceHelper.ExecuteDataSet(_ctx, sql);
            }
            catch(Exception ex)
            {
                rtn.resultCode = "0001";
                rtn.resultMsg = ex.Message;
            }

            return rtn;
        }

        /// <summary>
        /// 执行sql语句返回dynamicobject
        /// </summary>
        /// <param name="sql">前端输入的参数</param>
        /// <returns>Result返回值</returns>
        public SQLResult ExecuteDynamicObject(string sql)
        {
            var rtn = new SQLResult();
            
            if (String.IsNullOrWhiteSpace(sql))
            {
                rtn.resultCode = "0001";
                rtn.resultMsg = "参数为空，请传正确的参数！";
                return rtn;
            }
            
            var _ctx = this.KDContext.Session.AppContext;
            if (_ctx == null)
            {
                rtn.resultCode = "0010";
                rtn.resultMsg = "请重新登录！";
                return rtn;
            }
            
            rtn.resultCode = "0000";
            sql = DESHelper.Decrypt(sql, SqlKey);
            // Decrypt gives an empty string for a message it cannot read (another key, broken text): nothing is run.
            if (String.IsNullOrWhiteSpace(sql))
            {
                rtn.resultCode = "0001";
                rtn.resultMsg = "参数无法解密，请传正确的参数！";
                return rtn;
            }

            try
            {
                rtn.data = DBServiceHelper.ExecuteDynamicObject(this.KDContext.Session.AppContext, sql);
            }
            catch(Exception ex)
            {
                rtn.resultCode = "0001";
                rtn.resultMsg = ex.Message;
            }

            return rtn;
        }
        /// <summary>
        /// 执行sql语句
        /// </summary>
        /// <param name="sql">sql语句集</param>
        /// <returns>Result返回值</returns>
        public SQLResult ExecutBatch(string sql)
        {
            var rtn = new SQLResult();
            
            if (String.IsNullOrWhiteSpace(sql))
            {
                rtn.resultCode = "0001";
                rtn.resultMsg = "参数为空，请传正确的参数！";
                return rtn;
            }
            
            var _ctx = this.KDContext.Session.AppContext;
            if (_ctx == null)
            {
                rtn.resultCode = "0010";
                rtn.resultMsg = "请重新登录！";
                return rtn;
            }
            
            rtn.resultCode = "0000";
            sql = DESHelper.Decrypt(sql, SqlKey);
            // Decrypt gives an empty string for a message it cannot read (another key, broken text): nothing is run.
            if (String.IsNullOrWhiteSpace(sql))
            {
                rtn.resultCode = "0001";
                rtn.resultMsg = "参数无法解密，请传正确的参数！";
                return rtn;
            }
            var sqlList = sql.Split(';').ToList();

            try
            {
                rtn.data = DBServiceHelper.ExecuteBatch(_ctx, sqlList);
            }
            catch(Exception ex)
            {
                rtn.resultCode = "0001";
                rtn.resultMsg = ex.Message;
            }

            return rtn;
        }

        /// <summary>
        /// 创建BillView模型
        /// </summary>
        /// <param name="formId">单据标识</param>
        /// <param name="model">表单数据包</param>
        /// <param name="isToAudit">是否需要自动审核</param>
        /// <returns></returns>
        private IBillView CreateBillView(string formId, JSONObject model, out bool isToAudit)
        {
            // 1、获取单据元数据
            FormMetadata meta = MetaDataServiceHelper.Load(this.KDContext.Session.AppContext, formId, true) as FormMetadata;
            Form form = meta.BusinessInfo.GetForm();

            // 2、创建单据模型
            Type modelType = Type.GetType("Kingdee.BOS.Web.Bill.BillView,Kingdee.BOS.Web");
            IDynamicFormViewService view = (IDynamicFormViewService)Activator.CreateInstance(modelType);

            // 3、创建BillOpenParameter
            BillOpenParameter openParam = CreateOpenParameter(meta, model, out isToAudit);

            // 4、创建Model服务
            IResourceServiceProvider provider = form.GetForgaldeRoProvider(false);

            view.Initialize(openParam, provider);

            return view as IBillView;
        }

        /// <summary>
        /// 创建单据BillOpenParameter
        /// </summary>
        /// <param name="meta">MetaData</param>
        /// <param name="model">数据包</param>
        /// <param name="isToAudit">自动审核</param>
        /// <returns></returns>
        private BillOpenParameter CreateOpenParameter(FormMetadata meta, JSONObject model, out bool isToAudit)
        {
            Form form = meta.BusinessInfo.GetForm();

            var open = new BillOpenParameter(form.Id, meta.GetLayoutInfo().Id);
            open.Context = this.KDContext.Session.AppContext;
            open.ServiceName = form.ForgaldeRoName;
            open.PageId = Guid.NewGuid().ToString();
            open.FormMetaData = meta;
            object pkValue;
            // 创建
            if (!model.TryGetValue(form.PkFieldName, out pkValue))
            {
                open.Status = OperationStatus.ADDNEW;
                isToAudit = true;
            }
            else
            {
                open.Status = OperationStatus.EDIT;
                isToAudit = false;
                open.PkValue = pkValue;
            }

            open.CreateFrom = CreateFrom.Default;

            // 假设有什么插件可以在这里附加
            List<AbstractDynamicFormPlugIn> plugs = form.CreateFormPlugIns();
            open.SetCustomParameter(FormConst.PlugIns, plugs);
            var e = new PreOpenFormEventArgs(this.KDContext.Session.AppContext, open);
            foreach (AbstractDynamicFormPlugIn p in plugs)
            {
                p.PreOpenForm(e);
            }

            return open;
        }

        /// <summary>
        /// 调用单据实体的保存和审核方法
        /// </summary>
        /// <param name="billView">单据视图（服务端）</param>
        /// <param name="billFormMetadata">元数据</param>
        /// <param name="isToAudit">是否需要审核</param>
        /// <returns></returns>
        private Result SaveAndAudit(IBillView billView, FormMetadata billFormMetadata, bool isToAudit, Ismode isAutoSubmit)
        {
            var result = new Result();
            // 调用保存
            OperateOption saveOption = OperateOption.Create();
            //处理重复保存问题 
            OperateOptionUtils.SetNotShowConfirmInfo(saveOption, true);
            OperateOptionUtils.SetIgnoreWarning(saveOption, true);
            OperateOptionExt.SetIgnoreInteractionFlag(saveOption, true);


            List<object> successIds = new List<object>();
            IOperationResult operationResult = billView.Model.Save(saveOption);

            var tempResult = new Result();

            //保存成功或者保存，进行下一步
            if (isAutoSubmit == Ismode.save || isAutoSubmit == Ismode.submit || isAutoSubmit == Ismode.auto)
            {
                //获取保存成功的ids
                LoadSuccessIds(successIds, operationResult);
                //生成保存的信息
                GenMessages(result, operationResult, "保存", !isToAudit);
                if (successIds.Count == 0) return result;

                //如果非草稿而是保存状态 或者保存成功，修改返回提醒
                if (!isToAudit && result.resultCode == "0000")
                {
                    result.resultMsg = "同步成功";
                }

                if (isAutoSubmit == Ismode.save && result.resultCode == "0000" && result.resultData.Count == 0)
                {
                    GenMessages(result, operationResult, "保存", true);
                }
            }
            if (isAutoSubmit == Ismode.submit || isAutoSubmit == Ismode.auto)
            {
                // 提交
                IOperationResult submitResult = BusinessDataServiceHelper.Submit(this.KDContext.Session.AppContext, billFormMetadata.BusinessInfo, successIds.ToArray(), FormOperationEnum.Submit.ToString());
                LoadSuccessIds(successIds, submitResult);
                GenMessages(result, submitResult, "提交");
                if (successIds.Count == 0) return result;

                if (isAutoSubmit == Ismode.submit && result.resultCode == "0000" && result.resultData.Count == 0)
                {
                    GenMessages(result, operationResult, "提交", true);
                }
            }
            if (isAutoSubmit == Ismode.auto)
            {
                // 自动模式，调用审核
                IOperationResult auditResult = BusinessDataServiceHelper.Audit(this.KDContext.Session.AppContext, billFormMetadata.BusinessInfo, successIds.ToArray(), OperateOption.Create());
                LoadSuccessIds(successIds, auditResult);
                GenMessages(result, auditResult, "审核", true);
                if (result.resultCode == "0000" && result.resultData.Count == 0)
                {
                    GenMessages(result, operationResult, "审核", true);
                }

                //审核成功，进行修改
                if (result.resultCode == "0000")
                {
                    result.resultMsg = "同步成功";
                }
            }

            return result;
        }

        /// <summary>
        /// 生成保存的信息
        /// </summary>
        private void GenMessages(Result curResult, IOperationResult result, string type, bool isRecordSuccess = false)
        {
            bool lastResult = GenMessage(curResult, result, isRecordSuccess);
            curResult.performances.Add(new Performance() { stage = type, pointTime = DateTime.Now });
            curResult.resultCode = lastResult ? "0000" : "0001";
            curResult.resultMsg = type + (lastResult ? "成功" : "失败");
        }

        private bool GenMessage(Result curResult, IOperationResult result, bool isRecordSuccess)
        {
            bool lastResult = true;
            if (result.ValidationErrors != null)
            {
                foreach (ValidationErrorInfo info in result.ValidationErrors)
                {
                    string errorMsg = info.Message.ToString();
                    curResult.resultData.Add(new ResultData()
                    {
                        msg = errorMsg,
                    });
                    lastResult = false;
                }
            }

            if (result.OperateResult != null)
            {
                foreach (OperateResult opResult in result.OperateResult)
                {
                    if (opResult.SuccessStatus && isRecordSuccess)
                    {
                        if (string.IsNullOrWhiteSpace(opResult.Number))
                        {
                            continue;
                        }
                        curResult.resultData.Add(new ResultData()
                        {
                            code = opResult.Number,
                        });
                    }
                    else if (!opResult.SuccessStatus)
                    {
                        string errorMsg = opResult.Message.ToString();
                        curResult.resultData.Add(new ResultData()
                        {
                            code = opResult.Number,
                            msg = errorMsg
                        });
                        lastResult = false;
                    }
                }
            }



            if (((IInteractionResult)result).InteractionContext != null)
            {
                string simpleMessage = ((IInteractionResult)result).InteractionContext.SimpleMessage;
                curResult.resultData.Add(new ResultData
                {
                    msg = simpleMessage
                });
                lastResult = false;
            }
            return lastResult;
        }


        /// <summary>
        /// 获取结果集
        /// </summary>
        /// <param name="successIds"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        private void LoadSuccessIds(List<object> successIds, IOperationResult result)
        {
            successIds.Clear();
            if (result.OperateResult != null)
            {
                foreach (OperateResult item in result.OperateResult)
                {
                    if (item.SuccessStatus)
                    {
                        successIds.Add(item.PKValue);
                    }
                }
            }
        }


    }

    /// <summary>
    /// 控制是否提交审核
    /// </summary>
    public enum Ismode
    {
        //提交
        submit = 0,

        //草稿
        draft = 1,

        //保存
        save = 2,

        //自动
        auto = 3,
    }

    public class PushAndSaveArgs
    {
        public PushAndSaveArgs()
        {
            IsAutoSubmitAndAudit = true;
            IsInTransaction = true;
            isAutoSubmit = Ismode.submit;
        }

        public string FormId { get; set; }
        public string SrcEntryKey { get; set; }

        public string SrcFormId { get; set; }
        public string ConvertRule { get; set; }

        public List<string> SrcIds { get; set; }
        public bool IsAutoSubmitAndAudit { get; set; }

        public bool IsInTransaction { get; set; }

        public JSONObject Model { get; set; }

        public Ismode isAutoSubmit { set; get; }
    }

    public class Result
    {
        public Result()
        {
            resultData = new List<ResultData>();
            performances = new List<Performance>();
        }

        public string resultCode { set; get; }
        public string resultMsg { set; get; }

        public List<Performance> performances { get; set; }

        public List<ResultData> resultData { get; set; }
    }


    public class ResultData
    {
        public string code { set; get; }
        public string msg { set; get; }
    }

    public class Performance
    {
        public string stage { set; get; }
        public DateTime pointTime { get; set; }
    }


    // abstract: it writes no Execute of its own (MapPropertyService leaves it abstract) and nothing creates it;
    // its Map/GetElement stand for a subclass.
    public abstract class Save : MapPropertyService
    {
        public void Map(JSONObject model, DynamicObject dynamicObject)
        {
            MapProperty(model, dynamicObject, 0);
        }

        // 010's MapPropertyService writes this mapping as MapComplexProperty(pkProperty, source, target, rowIndex);
        // the form's primary key is the key name, as in 010's Save.
        private void MapProperty(JSONObject source, DynamicObject target, int rowIndex)
        {
            MapComplexProperty(this.BillBusinessInfo.GetForm().PkFieldName, source, target, rowIndex);
        }

        public Element GetElement(string elementName)
        {

            Element target = this.BillBusinessInfo.GetElement(elementName);
            if (target != null)
            {
                return target;
            }
            int index = elementName.IndexOf("#");
            if (index > -1)
            {
                string subEntryElement = elementName.Substring(index + 2);
                target = this.BillBusinessInfo.GetElement(subEntryElement);
            }
            return target;
        }

        private void MapCProperty(JSONArray entry, DynamicObjectCollection targetRows, string entryKey, string entryPKField)
        {

            Dictionary<string, DynamicObject> dicKeyEntry = new Dictionary<string, DynamicObject>();
            Dictionary<string, DynamicObject> srcSiCDic = new Dictionary<string, DynamicObject>();
            List<DynamicObject> removedRows = new List<DynamicObject>();

            foreach (var target in targetRows)
            {
                DealSrcInfo(entryKey, srcSiCDic, removedRows, target);

                if (target["Id"] == null)
                {
                    continue;
                }
                if (target["Id"].ToString() == "0")
                {
                    continue;
                }
                if (string.IsNullOrWhiteSpace(target["Id"].ToString()))
                {
                    continue;
                }
                dicKeyEntry.Add(target["Id"].ToString(), target);
            }
            foreach (var target in removedRows)
            {
                targetRows.Remove(target);
            }
            int sorceLength = entry.Count;
            HashSet<DynamicObject> mappedRows = new HashSet<DynamicObject>();
            int i = 0;
            foreach (JSONObject item in entry)
            {
                SetSrcEntryValue(item, srcSiCDic, targetRows);
                object key;

                DynamicObject target;
                if (item.TryGetValue(entryPKField, out key) && key != null && dicKeyEntry.TryGetValue(key.ToString(), out target))
                {
                    MapProperty(item, target, targetRows.IndexOf(target));
                    mappedRows.Add(target);
                    i++;
                }

            }
            List<DynamicObject> deleteRows = new List<DynamicObject>();
            foreach (var target in targetRows)
            {
                if (target["Id"] == null)
                {
                    continue;
                }
                if (target["Id"].ToString() == "0")
                {
                    continue;
                }
                if (string.IsNullOrWhiteSpace(target["Id"].ToString()))
                {
                    continue;
                }
                string id = target["Id"].ToString();
                if (mappedRows.Contains(target))
                {
                    continue;
                }
                deleteRows.Add(target);
            }
            foreach (var row in deleteRows)
            {
                targetRows.Remove(row);
            }
            //新建行
            if (targetRows.Count < entry.Count)
            {
                this.Model.BatchCreateNewEntryRow(entryKey, entry.Count - targetRows.Count);
            }
            foreach (JSONObject item in entry)
            {

                object key;
                DynamicObject target;
                if (item.TryGetValue(entryPKField, out key) && key != null && dicKeyEntry.TryGetValue(key.ToString(), out target))
                {
                    continue;
                }
                MapProperty(item, targetRows[i], i);
                i++;
            }

        }

        private void SetSrcEntryValue(JSONObject item, Dictionary<string, DynamicObject> targetSICDic, DynamicObjectCollection targetRows)
        {
            if (!item.ContainsKey("ERP_SIC")) return;

            object srcEntityPkValue = item["ERP_SIC"];
            if (srcEntityPkValue == null || string.IsNullOrWhiteSpace(srcEntityPkValue.ToString())) return;
            if (srcEntityPkValue.ToString() == "0") return;

            if (!targetSICDic.TryGetValue(srcEntityPkValue.ToString(), out DynamicObject target)) return;

            this.MapProperty(item, target, targetRows.IndexOf(target));
        }

        /// <summary>
        /// 结果梳理
        /// </summary>
        private void DealSrcInfo(string entryKey, Dictionary<string, DynamicObject> targetSICDic, List<DynamicObject> removedRows, DynamicObject targetRow)
        {
            string srcEntryKey = entryKey + "_Link";
            if (!targetRow.DynamicObjectType.Properties.ContainsKey(srcEntryKey)) return;

            DynamicObjectCollection srcEntity = targetRow[entryKey + "_Link"] as DynamicObjectCollection;
            if (srcEntity.Count == 0) return;

            var srcEntityPkValue = srcEntity[0]["SId"];
            if (srcEntityPkValue == null || string.IsNullOrWhiteSpace(srcEntityPkValue.ToString())) return;
            if (srcEntityPkValue.ToString() == "0") return;

            //如果不存在
            if (!targetSICDic.ContainsKey(srcEntityPkValue.ToString()))
            {
                targetSICDic.Add(srcEntityPkValue.ToString(), targetRow);
            }
            //如果存在，当前行等待删除
            else
            {
                removedRows.Add(targetRow);
            }

        }

    }

    public class DESHelper
    {
        public static string Encrypt(string pToEncrypt, string sKey)
        {
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            //把字符串放到byte数组中
            byte[] inputByteArray = Encoding.Default.GetBytes(pToEncrypt);
            //建立加密对象的密钥和偏移量
            des.Key = ASCIIEncoding.ASCII.GetBytes(sKey);
            des.IV = ASCIIEncoding.ASCII.GetBytes(sKey);
            MemoryStream ms = new MemoryStream();
            //Write  the  byte  array  into  the  output  stream 
            CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(), CryptoStreamMode.Write);
            cs.Write(inputByteArray, 0, inputByteArray.Length);
            cs.FlushFinalBlock();
            //建立输出字符串
            StringBuilder ret = new StringBuilder();
            foreach (byte b in ms.ToArray())
            {
                ret.AppendFormat("{0:X2}", b);
            }
            ret.ToString();
            return ret.ToString();
        }
        public static string Decrypt(string pToDecrypt, string sKey)
        {
            try
            {
                DESCryptoServiceProvider des = new DESCryptoServiceProvider();

                //Put the  input  string  into  the  byte  array
                byte[] inputByteArray = new byte[pToDecrypt.Length / 2];
                for (int x = 0; x < pToDecrypt.Length / 2; x++)
                {
                    int i = (Convert.ToInt32(pToDecrypt.Substring(x * 2, 2), 16));
                    inputByteArray[x] = (byte)i;
                }

                //建立加密对象的密钥和偏移量，此值重要，不能修改
                des.Key = ASCIIEncoding.ASCII.GetBytes(sKey);
                des.IV = ASCIIEncoding.ASCII.GetBytes(sKey);
                MemoryStream ms = new MemoryStream();

                //Flush  the  data  through  the  crypto  stream  into  the  memory  stream
                CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(), CryptoStreamMode.Write);
                cs.Write(inputByteArray, 0, inputByteArray.Length);
                cs.FlushFinalBlock();

                //Get the decrypted data back from the memory stream
                StringBuilder ret = new StringBuilder();

                return System.Text.Encoding.Default.GetString(ms.ToArray());
            }
            catch (Exception)
            {
                return "";
            }

        }
    }

    public class SQLResult
    {
        public string resultCode { set; get; }
        public string resultMsg { set; get; }

        public object data { set; get; }
    }
}
