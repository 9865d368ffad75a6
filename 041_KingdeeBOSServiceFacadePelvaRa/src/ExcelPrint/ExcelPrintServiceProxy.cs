/*
 * Client for the ExcelPrintService used by Excel printing and export. It fetches templates,
 * metadata, business and cell data and print-control results, and writes logs, print counts and
 * network-control commits. Many methods branch on EnabledInputKingdeeXML. When it is true, the
 * arguments go as objects to the operation with the method's own name. When it is false, the
 * method either flattens its complex arguments into strings (JSON, Base64 or the dynamic-object
 * JSON helper) and calls a V9 operation, or hands the whole call to a freshly built
 * NewExcelPrintServiceProxy. Methods without the branch call the same operation in both modes.
 * Void operations go through ExecuteService<DBNull> and their result is discarded.
 */
using System;
using Kingdee.BOS.Util;
using Kingdee.BOS.ServiceFacade.BrariRia;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.JSON;
using Kingdee.BOS.ExcelPrint.Core.Export.DataProvider;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.ExcelPrint;
using Kingdee.BOS.Core.SqlBuilder;

namespace Kingdee.BOS.ServiceFacade.PelvaRa.ExcelPrint
{
    public class ExcelPrintServiceProxy : BaseServiceProxy
    {

        protected override string ServiceName
        {
            get
            {
                return "Kingdee.BOS.ServiceFacade.ServicesStub.ExcelPrint.ExcelPrintService";
            }
        }

        public ExcelPrintServiceProxy()
        {
            // The 300-second limit applies only to calls made by this instance, not to the
            // delegated proxies built by GetNewProxy.
            this.TimeOut = new TimeSpan(0, 0, 300);         //采用Ksql模式后，避免超时问题，设置超时时间为5分钟
        }

        private NewExcelPrintServiceProxy GetNewProxy()
        {
            // A new NewExcelPrintServiceProxy is built for each delegated call. It copies HostURL,
            // Compressed, CompressedApk and Stateless so it reaches the same host with the same
            // wire settings. TimeOut is not copied, so the new proxy keeps its own timeout
            // setting.
            var proxy = new NewExcelPrintServiceProxy();
            proxy.HostURL = this.HostURL;
            proxy.Compressed = this.Compressed;
            proxy.CompressedApk = this.CompressedApk;
            proxy.Stateless = this.Stateless;
            return proxy;
        }

        /// <summary>
        /// 取模板数据
        /// </summary>
        /// <param name="lstExcelID"></param>
        /// <returns></returns>
        public DynamicObjectCollection GetExcelTemplate(List<string> lstExcelID)
        {
            if (!this.EnabledInputKingdeeXML)
            {
                // In non-XML mode JsonProxy turns the id list into one string for
                // GetExcelTemplateV9, while XML mode sends the List object itself.
                var lstExcelIDStr = this.JsonProxy.Serialize(lstExcelID);
                return this.ExecuteService<DynamicObjectCollection>("GetExcelTemplateV9", new object[] { lstExcelIDStr });
            }
            else
            {
                return this.ExecuteService<DynamicObjectCollection>("GetExcelTemplate", new object[] { lstExcelID });
            }
        }

        /// <summary>
        /// 存Excel模板
        /// </summary>
        /// <param name="strExcelID"></param>
        /// <param name="btData"></param>
        /// <returns></returns>
        public int SaveExcelTemplate(string strExcelID, byte[] btData)
        {
            if (!this.EnabledInputKingdeeXML)
            {
                // For example, btData of bytes 1, 2, 3 becomes "AQID". An empty array becomes an
                // empty string, and a null array makes Convert.ToBase64String throw
                // ArgumentNullException before any call is made.
                var btDataStr = Convert.ToBase64String(btData);
                return this.ExecuteService<int>("SaveExcelTemplateV9", new object[] { strExcelID, btDataStr });
            }
            else
            {
                return this.ExecuteService<int>("SaveExcelTemplate", new object[] { strExcelID, btData });
            }
        }

        /// <summary>
        /// 获取Excel打印配置（备用方案）
        /// （通过用户权限分配方案取）
        /// </summary>
        /// <param name="strFormId"></param>
        /// <param name="lUserID"></param>
        /// <returns></returns>
        public string GetExcelPrintSetting(string strFormId, long lUserID)
        {
            // There is no mode branch here; both modes call GetExcelPrintSetting with the form id
            // and user id as given.
            return this.ExecuteService<string>("GetExcelPrintSetting", new object[] { strFormId, lUserID });
        }

        /// <summary>
        /// 更新打印次数
        /// </summary>
        /// <param name="strFormID"></param>
        /// <param name="strPageId"></param>
        /// <param name="dictPrint">key为FormId,value为PK列表</param>
        public bool UpdatePrintCount(string strFormID, string strPageId, Dictionary<string, List<string>> dictPrint)
        {
            if (!this.EnabledInputKingdeeXML)
            {
                // In non-XML mode the whole call, including the page id and the FormId-to-PK-list
                // dictionary, is delegated rather than serialized here.
                return GetNewProxy().UpdatePrintCount(strFormID, strPageId, dictPrint);
            }
            else
            {
                return this.ExecuteService<bool>("UpdatePrintCount", new object[] { strFormID, strPageId, dictPrint });
            }
        }

        /// <summary>
        /// 更新进度
        /// </summary>
        /// <param name="strPageId"></param>
        /// <returns></returns>
        public bool UpdateProgress(string strPageId)
        {
            // No mode branch: the page id alone goes to UpdateProgress in both modes.
            return this.ExecuteService<bool>("UpdateProgress", new object[] { strPageId });
        }

        /// <summary>
        /// 取得导出默认文件名
        /// </summary>
        /// <param name="strFormID"></param>
        /// <returns></returns>
        public string GetExportDefaultName(string strFormID)
        {
            return this.ExecuteService<string>("GetExportDefaultName", new object[] { strFormID });
        }

        /// <summary>
        /// 写入Excel打印日志
        /// </summary>
        /// <param name="formId"></param>
        /// <param name="operationName"></param>
        /// <param name="dictPrint"></param>
        public void WriteExcelBatchPrintLog(string formId, string operationName, Dictionary<string, List<string>> dictPrint)
        {
            if (!this.EnabledInputKingdeeXML)
            {
                // The dictPrint shape matches UpdatePrintCount; in non-XML mode delegation leaves
                // serialization to the new proxy.
                GetNewProxy().WriteExcelBatchPrintLog(formId, operationName, dictPrint);
            }
            else
            {
                this.ExecuteService<DBNull>("WriteExcelBatchPrintLog", new object[] { formId, operationName, dictPrint });
            }
        }

        /// <summary>
        /// 写入Excel打印日志
        /// </summary>
        public void WriteExcelPrintLog(string formId, string message, string actionNumber)
        {
            // These logging calls take plain strings only, so they need neither a V9 variant nor
            // delegation and use one operation in both modes.
            this.ExecuteService<DBNull>("WriteExcelPrintLog", new object[] { formId, message, actionNumber });
        }

        /// <summary>
        /// 有操作名称单据流控日志
        /// </summary>
        public void WriteExcelPrintLogWithoutAction(string formId, string message, string operationName)
        {
            this.ExecuteService<DBNull>("WriteExcelPrintLogWithoutAction", new object[] { formId, message, operationName });
        }
        /// <summary>
        /// 批量根据FID提交网控任务
        /// </summary>
        /// <param name="fids"></param>
        public void BatchCommitNetCtrlByFID(List<string> fids)
        {
            if (!this.EnabledInputKingdeeXML)
            {
                // fids is forwarded as a list in both modes; only the transport differs.
                GetNewProxy().BatchCommitNetCtrlByFID(fids);
            }
            else
            {
                this.ExecuteService<DBNull>("BatchCommitNetCtrlByFID", new object[] { fids });
            }
        }

        /// <summary>
        /// 单据流控逻辑控制
        /// </summary>
        public Tuple<String, String> StartNetWorkControl(string formId, List<string> billIds, string operationName)
        {
            if (!this.EnabledInputKingdeeXML)
            {
                // The two strings in the returned Tuple come straight from the server or the
                // delegated proxy and are not inspected here.
                return GetNewProxy().StartNetWorkControl(formId, billIds, operationName);
            }
            else
            {
                return this.ExecuteService<Tuple<string, string>>("StartNetWorkControl", new object[] { formId, billIds, operationName });
            }
        }

        /// <summary>
        /// 获取基础数据中所有关联了图片字段的字段id
        /// </summary>
        /// <param name="baseDataId">基础数据标识</param>
        /// <returns>返回字典集合,包括Id:图片字段标识;Name:图片字段名</returns>
        public List<Dictionary<string, string>> GetAllImageFieldInBaseData(string baseDataId)
        {
            // This call has no mode branch, and the list of dictionaries is returned exactly as
            // the server builds it.
            return this.ExecuteService<List<Dictionary<string, string>>>("GetAllImageFieldInBaseData", new object[] { baseDataId });
        }

        /// <summary>
        /// 取单据字段权限
        /// </summary>
        public Dictionary<string, List<FieldAuthResult>> GetAllowFieldList(string formId, IEnumerable<BusinessObject> lstBizObjects, FieldInv fieldInv)
        {
            if (!this.EnabledInputKingdeeXML)
            {
                // The business objects and fieldInv are forwarded unchanged; in XML mode
                // lstBizObjects is sent as whatever enumerable the caller passed.
                return GetNewProxy().GetAllowFieldList(formId, lstBizObjects, fieldInv);
            }
            else
            {
                return this.ExecuteService<Dictionary<string, List<FieldAuthResult>>>("GetAllowFieldList", new object[] { formId, lstBizObjects, fieldInv });
            }
        }

        public DynamicObject[] GetBusinessData(string formId, object[] pkArray, DynamicObjectType type)
        {
            if (!this.EnabledInputKingdeeXML)
            {
                // The V9 operation takes strings besides formId, so JsonProxy serializes the PK
                // array and KDDynamicObjectJsonConvertHelper serializes the DynamicObjectType.
                string paramsPKStr = this.JsonProxy.Serialize(pkArray);
                string paramsTypeStr = KDDynamicObjectJsonConvertHelper.Serialize(type);
                return this.ExecuteService<DynamicObject[]>("GetBusinessDataV9", new object[] { formId, paramsPKStr, paramsTypeStr });
            }
            else
            {
                return this.ExecuteService<DynamicObject[]>("GetBusinessData", new object[] { formId, pkArray, type });
            }
        }

        /// <summary>
        /// 取得图片型字段FileId的读取
        /// </summary>
        /// <param name="formId"></param>
        /// <param name="fileId"></param>
        /// <returns></returns>
        public byte[] GetFileData(string formId, string fileId)
        {
            // The file bytes come back as a raw byte array in both modes; unlike
            // SaveExcelTemplate, there is no Base64 step.
            return ExecuteService<byte[]>("GetFileData", new object[] { formId, fileId });
        }

        /// <summary>
        /// 取得实体类型
        /// </summary>
        /// <param name="formId"></param>
        /// <returns></returns>
        public Dictionary<string, int> GetFormEntityType(string formId)
        {
            // No mode branch applies, and the entity-name-to-int map is returned as built by the
            // server.
            return this.ExecuteService<Dictionary<string, int>>("GetFormEntityType", new object[] { formId });
        }
        /// <summary>
        /// 取得FormMetaData
        /// </summary>
        /// <param name="formId"></param>
        /// <param name="layoutViewId"></param>
        /// <param name="bRuntime"></param>
        /// <returns></returns>
        public FormMetadata GetFormMetadata(string formId, string layoutViewId = null, bool bRuntime = true)
        {
            // The optional defaults, a null layoutViewId and a true bRuntime, are forwarded as
            // values, so omitted arguments still reach the server explicitly.
            return this.ExecuteService<FormMetadata>("GetFormMetadata", new object[] { formId, layoutViewId, bRuntime });
        }

        /// <summary>
        /// 获取合并列主键值
        /// </summary>
        /// <param name="formId"></param>
        /// <param name="pks"></param>
        /// <returns></returns>
        public string GetPkValueForMerge(string formId, string[] pks)
        {
            if (!this.EnabledInputKingdeeXML)
            {
                // The pks array is forwarded unchanged; only the transport depends on the mode.
                return GetNewProxy().GetPkValueForMerge(formId, pks);
            }
            else
            {
                return this.ExecuteService<string>("GetPkValueForMerge", new object[] { formId, pks });
            }
        }

        public DynamicObjectCollection GetPrintDataByTemporaryTable(string formId, QueryBuilderParemeter queryParameter, string pkIds, string pkName,EnumPkFieldType pkFieldType)
        {
            if (!this.EnabledInputKingdeeXML)
            {
                // Only queryParameter is serialized for the V9 operation; pkIds, pkName and the
                // pkFieldType enum are sent unchanged in both modes.
                string queryParamStr = KDDynamicObjectJsonConvertHelper.Serialize(queryParameter);
                return this.ExecuteService<DynamicObjectCollection>("GetPrintDataByTemporaryTableV9", new object[] { formId, queryParamStr, pkIds, pkName, pkFieldType });
            }
            else
            {
                return this.ExecuteService<DynamicObjectCollection>("GetPrintDataByTemporaryTable", new object[] { formId, queryParameter, pkIds, pkName, pkFieldType });
            }
        }

        /// <summary>
        /// 加载单元格数据
        /// </summary>
        /// <param name="formId"></param>
        /// <param name="fieldInfos"></param>
        /// <param name="pks"></param>
        /// <param name="forMerged"></param>
        /// <param name="forExport"></param>
        /// <param name="rawEntryFilters">原始的分录2，3级的筛选条件</param>
        /// <param name="billEtyPairs">用户选择的分录2，3级的实体标识</param>
        /// <returns></returns>
        public byte[] LoadCellValueInfos(string formId, byte[] fieldInfos, object[] pks, bool forMerged, bool forExport = false,
            List<string> rawEntryFilters = null, Dictionary<string, List<string>> billEtyPairs = null)
        {
            if (!this.EnabledInputKingdeeXML)
            {
                // The non-XML path packs every argument into one LoadCellValueParameter.
                // fieldInfos is converted with KDObjectConverter.SerializeObject, billEtyPairs
                // becomes SelectedEntityIds, and the optional lists may stay null.
                LoadCellValueParameter param = new LoadCellValueParameter()
                {
                    FormId = formId,
                    FieldInfos = KDObjectConverter.SerializeObject(fieldInfos),
                    Pks = pks,
                    ForMerged = forMerged,
                    ForExport = forExport,
                    RawEntryFilters = rawEntryFilters,
                    SelectedEntityIds = billEtyPairs
                };
                return GetNewProxy().LoadCellValueInfos(param);
            }
            else
            {
                return this.ExecuteService<byte[]>("LoadCellValueInfos", new object[] { formId, fieldInfos, pks, forMerged, forExport, rawEntryFilters, billEtyPairs });
            }
        }
        /// <summary>
        /// 批量加载单元格数据
        /// </summary>
        /// <param name="formId"></param>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public LoadDataResult LoadCellValueInfosInBatch(string formId, LoadDataParameter parameter)
        {
            if (!this.EnabledInputKingdeeXML)
            {
                // LoadDataParameter is already a single object, so it is handed on without
                // repacking.
                return GetNewProxy().LoadCellValueInfosInBatch(formId, parameter);
            }
            else
            {
                return this.ExecuteService<LoadDataResult>("LoadCellValueInfosInBatch", new object[] { formId, parameter });
            }
        }

        /// <summary>
        /// 获取录单据2层、3层级审核状态及基数
        /// </summary>
        /// <param name="formId"></param>
        /// <returns></returns>
        public Dictionary<string, List<string>> GetEntryLevel(string formId)
        {
            // No mode branch: formId is the only argument in both modes.
            return this.ExecuteService<Dictionary<string, List<string>>>("GetEntryLevel", new object[] { formId });
        }

        /// <summary>
        /// 批量验证打印前控制校验
        /// </summary>
        /// <param name="formId"></param>
        /// <param name="billPks">首先List是和传进来的pk顺序对应，然后下面有两个list，第一个是pk是否符合规定允许打印；第二个是原因，如果相匹配的话，第二个list为空</param>
        /// <returns></returns>
        public List<string> BatchValidatePrintControl(string formId, List<List<string>> billPks)
        {
            if (!this.EnabledInputKingdeeXML)
            {
                // The nested billPks lists are forwarded whole, without reshaping, in both modes.
                return GetNewProxy().BatchValidatePrintControl(formId, billPks);
            }
            else
            {
                return this.ExecuteService<List<string>>("BatchValidatePrintControl", new object[] { formId, billPks });
            }
        }

        public string GetPrintLicenseWatermark()
        {
            // An empty argument array is sent because the operation takes no parameters, and the
            // watermark string is returned as received.
            return this.ExecuteService<string>("GetPrintLicenseWatermark", new object[] { });
        }

        /// <summary>
        /// 获取系统日期时间
        /// </summary>
        /// <returns></returns>
        public DateTime GetSystemDateTime()
        {
            // The DateTime returned comes from the service call, not from the local clock.
            return this.ExecuteService<DateTime>("GetSystemDateTime", new object[] { });
        }

        /// <summary>
        /// 获取子单据中ID对应的父单据的ID
        /// </summary>
        /// <param name="formId"></param>
        /// <returns></returns>
        public Dictionary<string, string> GetSubEntryParentKey(string formId)
        {
            // The child-to-parent id map is returned as built by the server, for the given formId
            // only.
            return this.ExecuteService<Dictionary<string, string>>("GetSubEntryParentKey", new object[] { formId });
        }

        public Dictionary<string, string> GetExportDynamicFileNames(string formId, string[] billIds, string[] templateIds, string exportDynamicFileName)
        {
            if (!this.EnabledInputKingdeeXML)
            {
                // All four arguments are forwarded unchanged in both modes; only the transport
                // differs.
                return GetNewProxy().GetExportDynamicFileNames(formId, billIds, templateIds, exportDynamicFileName);
            }
            else
            {
                return this.ExecuteService<Dictionary<string, string>>("GetExportDynamicFileNames", new object[] { formId, billIds, templateIds, exportDynamicFileName });
            }
        }

        /// <summary>
        /// 批量获取pk的单据控制 true表示不可打印 false表示可以打印
        /// </summary>
        /// <param name="formId"></param>
        /// <param name="billPks">首先List是和传进来的pk顺序对应，然后下面有两个list，第一个是是否打印，第二个是不打印原因message</param>
        /// <returns></returns>
        public Tuple<List<string>, List<string>> GetBatchValidatePrintControl(string formId, List<List<string>> billPks)
        {
            if (!this.EnabledInputKingdeeXML)
            {
                // Unlike BatchValidatePrintControl, which returns one list, this returns a Tuple
                // of two string lists.
                return GetNewProxy().GetBatchValidatePrintControl(formId, billPks);
            }
            else
            {
                return this.ExecuteService<Tuple<List<string>, List<string>>>("GetBatchValidatePrintControl", new object[] { formId, billPks });
            }
        }

        /// <summary>
        /// 增加了打印的单据次数
        /// </summary>
        public void IncreasePrintActionCount(string formId, string[] billIds)
        {
            if (!this.EnabledInputKingdeeXML)
            {
                // The billIds array is forwarded unchanged, and nothing is returned in either
                // mode.
                GetNewProxy().IncreasePrintActionCount(formId, billIds);
            }
            else
            {
                this.ExecuteService<DBNull>("IncreasePrintActionCount", new object[] { formId, billIds });
            }
        }
    }
}
