/*
 * Client proxy for the application designer service. It covers the workspace (installed packages,
 * developer code changes, table export), metadata lookups used for delete rules and metadata
 * export, developer code records, system parameters and conversion paths. Each method passes a
 * fixed operation name plus its own arguments, in parameter order, to ExecuteService. Most methods
 * return the result unchanged; SynAppDev, RecordCurDevCodeInfo and UpdateSubSystemId drop it. No
 * constructor sets Format here, and within this class only RecordCurDevCodeInfo assigns it.
 */
using System.Data;
using Kingdee.BOS.ServiceFacade.PelvaRaFx;
using System.Collections.Generic;

using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.ServiceFacade.PelvaRa.AppDesigner
{
    /// <summary>
    /// AppDesigner服务:WebServices版的客户端代理类
    /// </summary>
    public class AppDesignerClientProxy : BaseServiceProxy
    {
        /// <summary>
        /// 获取服务名称
        /// </summary>
        protected override string ServiceName
        {
            get
            {
                return "Kingdee.BOS.ServiceFacade.ServicesStub.AppDesigner.AppDesignerService";
            }
        }

        #region 工作区相关方法--已安装的包 + 导表

        /// <summary>
        /// 获取已安装的包  工作区使用
        /// </summary>
        /// <returns></returns>
        public DataTable GetInstalledPackage()
        {
            // This takes no arguments, and the package table comes straight from the remote call.
            return ExecuteService<DataTable>("GetInstalledPackage");
        }

        /// <summary>
        /// 获取开发者代码变更表的数据  工作区使用
        /// </summary>
        /// <returns></returns>
        public DataTable GetDevCodeChangeData()
        {
            // Like GetInstalledPackage, this takes no arguments, and the DataTable is returned as
            // received.
            return ExecuteService<DataTable>("GetDevCodeChangeData");
        }

        /// <summary>
        /// 获取字典数据
        /// </summary>
        /// <returns></returns>
        public DynamicObjectCollection GetDymDocMent()
        {
            // This takes no arguments, and the collection is returned without conversion.
            return ExecuteService<DynamicObjectCollection>("GetDymDocMent");
        }

        /// <summary>
        /// 获取导出表的数据
        /// </summary>
        /// <returns></returns>
        public DataTable GetExportData(string tableName)
        {
            // tableName is passed through untouched, and the returned DataTable holds whatever the
            // remote GetExportData produces for it.
            return ExecuteService<DataTable>("GetExportData", tableName);
        }
        #endregion

        #region metadata删除规则相关的数据读取
        /// <summary>
        /// 获取权限类型
        /// </summary>
        /// <param name="objectTypeID"></param>
        /// <returns></returns>
        public string GetPermissionObjectID(string objectTypeID)
        {
            // The object type id is the single argument, and the permission object id comes back
            // as a string.
            return ExecuteService<string>("GetPermissionObjectID", objectTypeID);
        }

        /// <summary>
        /// 获取业务子功能id
        /// </summary>
        /// <param name="subFuncId"></param>
        /// <returns></returns>
        public string GetSubFuncID(string subFuncId)
        {
            // subFuncId is forwarded alone, and the id is returned as a string.
            return ExecuteService<string>("GetSubFuncID", subFuncId);
        }



        /// <summary>
        /// 获取明细页面id 
        /// </summary>
        /// <param name="detailFuncId"></param>
        /// <returns></returns>
        public string GetDetailFuncId(string detailFuncId)
        {
            // detailFuncId is the only argument, and the string result is not parsed here.
            return ExecuteService<string>("GetDetailFuncId", detailFuncId);
        }

        /// <summary>
        /// 获取单据类型  1、平台 2、全局
        /// </summary>
        /// <param name="billFormId"></param>
        /// <returns></returns>
        public DataTable GetBillType(string billFormId)
        {
            // billFormId is the single argument, and the DataTable is returned without any
            // filtering in this proxy.
            return ExecuteService<DataTable>("GetBillType", billFormId);
        }

        /// <summary>
        /// 获取固定数据  固定流程、工作地点、功能组
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="idColumnName"></param>
        /// <param name="idFilter"></param>
        /// <returns></returns>
        public List<string> GetInsertScriptID(string tableName, string idColumnName, string idFilter)
        {
            // The three strings go out in the order table name, id column name, id filter, and the
            // ids come back as a list of strings.
            return ExecuteService<List<string>>("GetInsertScriptID", tableName, idColumnName, idFilter);
        }

        /// <summary>
        /// 获取子模型
        /// </summary>
        /// <param name="baseId"></param>
        /// <returns></returns>
        public List<string> GetInhertFormID(string baseId)
        {
            // baseId is the only input, and the returned list holds whatever ids the remote
            // operation reports for it.
            return ExecuteService<List<string>>("GetInhertFormID", baseId);
        }

        /// <summary>
        /// 获取控制台明细数据
        /// </summary>
        /// <param name="metaItemId"></param>
        /// <returns></returns>
        public DataTable GetConsoleDetail(string metaItemId)
        {
            // metaItemId is sent alone, and the table is returned unchanged.
            return ExecuteService<DataTable>("GetConsoleDetail", metaItemId);
        }

        /// <summary>
        /// 获取版本
        /// </summary>
        /// <param name="fid"></param>
        /// <returns></returns>
        public string GetVersion(string fid)
        {
            // fid goes in and the version comes out as a string, with no parsing on this side.
            return ExecuteService<string>("GetVersion", fid);
        }

        #endregion

        #region 元数据引出

        /// <summary>
        /// 获得辅助资料id
        /// </summary>
        /// <param name="fid"></param>
        /// <returns></returns>
        public string GetAssistantDataID(string fid)
        {
            // fid goes in and the assistant data id comes out as a string.
            return ExecuteService<string>("GetAssistantDataID", fid);
        }

        /// <summary>
        /// 获得预置
        /// </summary>
        /// <returns></returns>
        public DynamicObjectCollection GetAssistantDataUnSysPreset()
        {
            // This takes no arguments. It differs from GetPermissionDataUnSysPreset only in the
            // remote operation it names.
            return ExecuteService<DynamicObjectCollection>("GetAssistantDataUnSysPreset");
        }

        /// <summary>
        /// 获得预置
        /// </summary>
        /// <returns></returns>
        public DynamicObjectCollection GetPermissionDataUnSysPreset()
        {
            return ExecuteService<DynamicObjectCollection>("GetPermissionDataUnSysPreset");
        }
        /// <summary>
        /// 是否预置数据
        /// </summary>
        /// <param name="fid"></param>
        /// <returns></returns>
        public bool IsSystemPresetAssistantData(string fid)
        {
            return ExecuteService<bool>("IsSystemPresetAssistantData", fid);
        }

        /// <summary>
        /// 获得辅助资料字段
        /// </summary>
        /// <param name="fid"></param>
        /// <returns></returns>
        public List<Dictionary<string, string>> GetAssistantDataEntry(string fid)
        {
            // This calls the same remote operation as the five-argument overload below but sends
            // only fid.
            return ExecuteService<List<Dictionary<string, string>>>("GetAssistantDataEntry", fid);
        }

        /// <summary>
        /// 获得辅助资料字段
        /// </summary>
        /// <param name="fid"></param>
        /// <returns></returns>
        public List<Dictionary<string, string>> GetAssistantDataEntry(string fid, string selectKey, string selectKeyL, string selectEntryKey, string selectEntryKeyL)
        {
            // fid is sent first, then selectKey, selectKeyL, selectEntryKey and selectEntryKeyL in
            // that order. Each returned dictionary maps string keys to string values.
            return ExecuteService<List<Dictionary<string, string>>>("GetAssistantDataEntry", fid, selectKey, selectKeyL, selectEntryKey, selectEntryKeyL);
        }

        /// <summary>
        /// 获得枚举
        /// </summary>
        /// <param name="fid"></param>
        /// <returns></returns>
        public List<Dictionary<string, string>> GetEnumData(string fid, string enumType, string enumTypeL, string enumItem, string enumItemL)
        {
            // This has the same shape as the five-argument GetAssistantDataEntry: fid, then
            // enumType, enumTypeL, enumItem and enumItemL, returning a list of string
            // dictionaries.
            return ExecuteService<List<Dictionary<string, string>>>("GetEnumData", fid, enumType, enumTypeL, enumItem, enumItemL);
        }

        //过滤方案
        /// <summary>
        /// 获得过滤方案id
        /// </summary>
        /// <param name="fid"></param>
        /// <returns></returns>
        public string GetFilterPlanID(string fid)
        {
            // fid is the only argument, and the plan id is returned as a string.
            return ExecuteService<string>("GetFilterPlanID", fid);
        }

        /// <summary>
        /// 获得过滤方案
        /// </summary>
        /// <param name="fid"></param>
        /// <returns></returns>
        public DynamicObjectCollection GetFilterPlanByFormID(string fid)
        {
            // This filters by form id, whereas GetFilterPlan below sends no arguments.
            return ExecuteService<DynamicObjectCollection>("GetFilterPlanByFormID", fid);
        }
        /// <summary>
        /// 获取过滤方案
        /// </summary>
        /// <returns></returns>
        public DynamicObjectCollection GetFilterPlan()
        {
            return ExecuteService<DynamicObjectCollection>("GetFilterPlan");
        }

        //数据规则
        /// <summary>
        /// 获取数据方案
        /// </summary>
        /// <returns></returns>
        public DynamicObjectCollection GetDataRule()
        {
            // This takes no arguments, and the collection is returned directly.
            return ExecuteService<DynamicObjectCollection>("GetDataRule");
        }

        //功能角色
        /// <summary>
        /// 获得功能角色
        /// </summary>
        /// <returns></returns>
        public string GetRoleDataID(string fid)
        {
            // fid is sent alone, and the role id comes back as a string.
            return ExecuteService<string>("GetRoleDataID", fid);
        }

        /// <summary>
        /// 获得数据获得功能角色
        /// </summary>
        /// <returns></returns>
        public DynamicObjectCollection GetRoleData()
        {
            return ExecuteService<DynamicObjectCollection>("GetRoleData");
        }

        /// <summary>
        /// 是否功能角色
        /// </summary>
        /// <param name="fid"></param>
        /// <returns></returns>
        public bool IsSystemPresetRoleData(string fid)
        {
            // The remote bool is returned directly for the given fid.
            return ExecuteService<bool>("IsSystemPresetRoleData", fid);
        }

        /// <summary>
        /// 获得字段内容
        /// </summary>
        /// <param name="tableName"> 表名</param>
        /// <param name="fidFieldName">Fid字段名称</param>
        /// <param name="fid">Fid</param>
        /// <param name="lookupFieldName">查询字段名称</param>
        /// <returns></returns>
        public string GetFieldContent(string tableName, string fidFieldName, string fid, string lookupFieldName)
        {
            // The four strings go out as table name, fid column name, fid value and lookup column
            // name, in that order. The field content comes back as a single string.
            return ExecuteService<string>("GetFieldContent", tableName, fidFieldName, fid, lookupFieldName);
        }
        #endregion


        #region 开发者代码管理

        public void SynAppDev(string oldCode, string devCodeId, string devCodeName)
        {
            // The bool produced by the remote operation is discarded, so the caller gets no
            // success signal from this method.
            ExecuteService<bool>("SynAppDev", oldCode, devCodeId, devCodeName);
        }

        /// <summary>
        /// 记录当前修改的开发者代码信息
        /// </summary>
        /// <returns></returns>
        public void RecordCurDevCodeInfo(DataTable modifyCodeTable)
        {
            //非复杂类型处理
            Format = Kingdee.BOS.ServiceFacade.MessageFormats.Xml;
            // Format is set to Xml just before this call and is not restored afterward, so later
            // calls through the same instance also run with Xml.
            ExecuteService<bool>("RecordCurDevCodeInfo", modifyCodeTable);
        }

        #endregion

        #region 系统参数　for　元数据调用
        /// <summary>
        /// 获取系统列表
        /// </summary>
        /// <returns></returns>
        public DynamicObjectCollection GetSysParamList()
        {
            return ExecuteService<DynamicObjectCollection>("GetSysParamList");
        }

        public DynamicObjectCollection GetSysParam(string fid)
        {
            // This is the single-item counterpart of GetSysParamList: fid selects the parameter,
            // but the result is still a collection.
            return ExecuteService<DynamicObjectCollection>("GetSysParam", fid);
        }

        #endregion

        /// <summary>
        ///　获得当前控制台所属控制台组的Number
        /// </summary>
        /// <param name="consoleId"></param>
        /// <returns></returns>
        public string GetMobileConsleGroup(string consoleId)
        {
            // consoleId is sent alone, and the group number arrives as a string.
            return ExecuteService<string>("GetMobileConsleGroup", consoleId);
        }

        /// <summary>
        /// 获取转单关系详情
        /// </summary>
        /// <param name="fid"></param>
        /// <returns></returns>
        public DynamicObjectCollection GetConvertPath(string fid)
        {
            return ExecuteService<DynamicObjectCollection>("GetConvertPath", fid);
        }

        /// <summary>
        /// 更改子系统Fid
        /// </summary>
        /// <param name="fid"></param>
        public void UpdateSubSystemId(string fid,string sysId)
        {
            // fid and sysId go out in that order. The result, typed as DynamicObjectCollection, is
            // discarded.
            ExecuteService<DynamicObjectCollection>("UpdateSubSystemId", fid, sysId);
        }


    }
}
