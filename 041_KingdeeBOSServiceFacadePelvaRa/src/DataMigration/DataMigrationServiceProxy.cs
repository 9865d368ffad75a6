/*
 * Client-side proxy for the server's DataMigrationService. It reads form metadata and records,
 * builds temporary tables and imports from them, checks and imports entity sets, and reads or
 * saves system parameters. Most methods pass their arguments unchanged to one named server
 * operation through ExecuteService and return what comes back. Load picks the operation itself
 * from the runtime type of the ID, GetBillTypeIDs reshapes the bill type list on the client, and
 * CustomUpgradeData goes through ExecuteByQuery instead.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using System.Data;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.InputOutput;
namespace Kingdee.BOS.ServiceFacade.PelvaRa.DataMigration
{
    public class DataMigrationServiceProxy : BaseServiceProxy
    {
        /// <summary>
        /// 工厂方法：得到服务代理实例
        /// </summary>
        /// <returns></returns>
        public static DataMigrationServiceProxy GetInstance()
        {
            // Each call builds a new proxy; no instance is cached or shared.
            return new DataMigrationServiceProxy();
        }

        /// <summary>
        /// 服务名称
        /// </summary>
        protected override string ServiceName
        {
            get { return "Kingdee.BOS.ServiceFacade.ServicesStub.DataMigration.DataMigrationService"; }
        }

        /// <summary>
        /// 获取业务对象
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public FormMetadata GetFormMetadata(Context ctx, string id)
        {
            return ExecuteService<FormMetadata>("GetFormMetadata", ctx, id);
        }

        /// <summary>
        /// 装载单据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="id"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public DynamicObject Load(Context ctx, object id, DynamicObjectType type)
        {
            if (id != null)
            {
                // Dispatches on the short type name of the boxed ID: a short or int goes to
                // LoadByInt32, a long to LoadByInt64, and a string to LoadByString. For example,
                // (short)5 is sent to LoadByInt32 still boxed as a short.
                switch (id.GetType().Name)
                {
                    case "Int16":
                    case "Int32":
                        return ExecuteService<DynamicObject>("LoadByInt32", ctx, id, type);

                    case "Int64":
                        return ExecuteService<DynamicObject>("LoadByInt64", ctx, id, type);

                    case "String":
                        return ExecuteService<DynamicObject>("LoadByString", ctx, id, type);
                }

                // Any other ID type, such as a decimal or Guid, falls through to the general Load
                // operation.
                return ExecuteService<DynamicObject>("Load", ctx, id, type);
            }
            // A null ID returns null without contacting the server.
            return null;
        }

        /// <summary>
        /// 根据查询条件获取动态实体列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="type"></param>
        /// <param name="queryParemeter"></param>
        /// <returns></returns>
        public DynamicObject[] LoadEntityList(Context ctx, DynamicObjectType type, QueryBuilderParemeter queryParemeter)
        {
            // The query parameter object is forwarded as is, and the result is an array of
            // entities of the given type.
            return ExecuteService<DynamicObject[]>("LoadEntityList", ctx, type, queryParemeter);
        }

        /// <summary>
        /// 拿默认模板
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <returns></returns>
        public DynamicObject LoadTemplateWithDefault(Context ctx, string formId)
        {
            return ExecuteService<DynamicObject>("LoadTemplateWithDefault", ctx, formId);
        }

        public void ClearDataMigrationTempTable(Context ctx)
        {
            // The operation's result is read as a DynamicObject and dropped, so callers get no
            // return value.
            ExecuteService<DynamicObject>("ClearDataMigrationTempTable", ctx);
        }

        /// <summary>
        /// 批量保存动态实体数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dataObjects"></param>
        /// <returns></returns>
        public DynamicObject[] Save(Context ctx, DynamicObject[] dataObjects)
        {
            // The whole array goes in one call, and the array the server returns is what this
            // method returns.
            return ExecuteService<DynamicObject[]>("Save", ctx, dataObjects);
        }

        public DynamicObject LoadSystemParamter(Context ctx, long orgId, long acctBookId, string parameterObjId)
        {
            return ExecuteService<DynamicObject>("LoadSystemParamter", ctx, orgId, acctBookId, parameterObjId);
        }

        public IOperationResult SaveSystemParamter(Context ctx, BusinessInfo info, DynamicObject obj, long orgId, long acctBookId, bool ignoreWarning)
        {
            return ExecuteService<IOperationResult>("SaveSystemParamter", ctx, info, obj, orgId, acctBookId, ignoreWarning);
        }

        /// <summary>
        /// 批量删除
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="ids"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public bool Delete(Context ctx, object[] ids, DynamicObjectType type)
        {
            // The IDs go as one object array together with the entity type, so a batch is deleted
            // in a single server call.
            return ExecuteService<bool>("Delete", ctx, ids, type);
        }

        /// <summary>
        /// 创建临时表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="entityDatas"></param>
        /// <param name="busienssInfo"></param>
        /// <param name="pageCount"></param>
        /// <param name="pageIndex"></param>
        public FormMetadata BuildTempTable(Context ctx, DynamicObject[] entityDatas, FormMetadata busienssInfo, int pageCount = 1, int pageIndex = 0)
        {
            // When the caller omits them, the defaults of one page at index 0 are sent explicitly,
            // and the FormMetadata returned by the server is passed back.
            return ExecuteService<FormMetadata>("BuildTempTable", ctx, entityDatas, busienssInfo, pageCount, pageIndex);
        }

        /// <summary>
        /// 从临时表导入数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="e"></param>
        public DataMigrationOperationResult ImportDataFromTempTable(Context ctx, ImportDataFromTempTableEventArg e)
        {
            return ExecuteService<DataMigrationOperationResult>("ImportDataFromTempTable", ctx, e);
        }

        /// <summary>
        /// 以DataSet形式读取数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="commandText"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        public DataSet LoadDataSet(Context ctx, string commandText, IDictionary<string, object> param)
        {
            // The command text and parameter dictionary are forwarded unchanged, and the result
            // comes back as a DataSet.
            return ExecuteService<DataSet>("LoadDataSet", ctx, commandText, param);
        }

        public int GetMaxASSISTANTDATASeq(Context ctx, string categoryNumber)
        {
            return ExecuteService<int>("GetMaxASSISTANTDATASeq", ctx, categoryNumber);
        }
        /// <summary>
        /// This is the same server operation GetBillTypeIDs uses, but this method returns the full
        /// SimpleBillType entries.
        /// </summary>
        public List<BusinessEntity.BillType.SimpleBillType> GetBillTypeInfos(Context ctx, string formId, string fieldName, string fieldvalue, string paraFormID)
        {
            return ExecuteService<List<BusinessEntity.BillType.SimpleBillType>>("GetBillTypeInfos", ctx, formId, fieldName, fieldvalue, paraFormID);
        }

        public List<string> GetBillTypeIDs(Context ctx, string formId, string fieldName, string fieldvalue, string paraFormID)
        {
            // Only each entry's Id is kept, in the order the server returned the entries.
            List<BusinessEntity.BillType.SimpleBillType> rst = ExecuteService<List<BusinessEntity.BillType.SimpleBillType>>("GetBillTypeInfos", ctx, formId, fieldName, fieldvalue, paraFormID);
            List<string> res = new List<string>();
            foreach (BusinessEntity.BillType.SimpleBillType simple in rst)
            {
                res.Add(simple.Id);
            }
            return res;
        }
        public ExtendedDataEntitySet BuildDynamicFromDataSet(Context ctx, int buildType, FormMetadata businessInfo, DataSet oset)
        {
            // Sends the DataSet with the metadata and an integer build type, and returns the
            // ExtendedDataEntitySet the server produces.
            return ExecuteService<ExtendedDataEntitySet>("BuildDynamicFromDataSet", ctx, buildType, businessInfo, oset);
        }

        public bool CheckDataTable(DataSet dataSet, BusinessInfo businessInfo, ref IOperationResult result, Context ctx)
        {
            // Arguments go in the order dataSet, businessInfo, result, ctx, with the context last.
            return ExecuteService<bool>("CheckDynamicObject", dataSet, businessInfo, result, ctx);
        }

        /// <summary>
        /// 检查动态数据实体包是否可以通过校验
        /// </summary>
        /// <param name="extendedDataEntitySet">动态数据实体包</param>
        /// <param name="businessInfo">业务数据包</param>
        /// <param name="result">校验结果包</param>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public bool CheckDynamicObject(ExtendedDataEntitySet extendedDataEntitySet, BusinessInfo businessInfo, ref IOperationResult result, Context ctx)
        {
            return ExecuteService<bool>("CheckDynamicObject", extendedDataEntitySet, businessInfo, result, ctx);
        }

        /// <summary>
        /// 导入动态实体数据包
        /// </summary>
        /// <param name="dataEntitySet">动态实体数据包</param>
        /// <param name="businessInfo">业务数据包</param>
        /// <param name="ctx"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        public IOperationResult ImportData(ExtendedDataEntitySet dataEntitySet, BusinessInfo businessInfo, Context ctx, OperateOption option)
        {
            // Unlike most methods here, the context is not first: the entity set, business info,
            // context and option go in that order.
            return ExecuteService<IOperationResult>("ImportData", dataEntitySet, businessInfo, ctx, option);
        }

        /// <summary>
        /// 获取导入模板数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="businessInfo">业务数据包</param>
        /// <returns>模板数据集</returns>
        public DataSet GetImportTemplateData(Context ctx, BusinessInfo businessInfo)
        {
            return ExecuteService<DataSet>("GetImportTemplateData", ctx, businessInfo);
        }

        public IOperationResult CustomUpgradeData(Context ctx, Context source, string plugName, IDictionary<string, object> globalVariable)
        {
            // Sent through ExecuteByQuery with null as its second argument, ahead of both
            // contexts, plugName and the variable dictionary.
            return ExecuteByQuery<IOperationResult>("CustomUpgradeData", null, ctx, source, plugName, globalVariable);
        }
    }
}
