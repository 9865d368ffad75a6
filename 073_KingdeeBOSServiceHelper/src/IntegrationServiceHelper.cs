/*
 * Gives callers a static, one-call way to reach the integration service, which handles connections
 * to external databases, views, SQL, data and bill mapping, and syncing data to the cloud. Each
 * method asks ServiceFactory for an IIntegrationService under the caller's context, passes its
 * arguments unchanged to the service method of the same name, and returns that method's result. A
 * finally block closes the service whether the call returns or throws, and a catch block rethrows
 * any exception to the caller. The helper keeps no fields, so no state carries from one call to
 * the next.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity.Integration;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.ServiceHelper
{
    /// <summary>
    /// 第三方集成辅助类
    /// </summary>
    public class IntegrationServiceHelper
    {
        /// <summary>
        /// 需要同步业务系统数据到中间表
        /// </summary>
        /// <param name="ctx">当前用户上下文</param>
        /// <param name="dt">业务数据集合</param>
        /// <param name="businessInfo">业务对象</param>
        /// <param name="keyField">关键字段</param>
        /// <param name="curFID">当前主键对象的主键ID</param>
        /// <param name="useOrgId">用于权限过滤的使用组织Id</param>
        /// <returns>无</returns>
        public static void SyncBusiSysDt2Cloud(Context ctx, DataTable dt, BusinessInfo businessInfo, string keyField, string curFID, long useOrgId)
        {
            // The service is requested with the caller's context, so the call runs under that
            // user's session. GetService sits outside the try, so if it throws there is no service
            // to close and the finally block is never entered.
            IIntegrationService service = ServiceFactory.GetService<IIntegrationService>(ctx);
            try
            {
                // The DataTable, key field name, current primary key and use-organization ID reach
                // the service exactly as passed; the helper does no null, empty or range checks on
                // them.
                service.SyncBusiSysDt2Cloud(ctx, dt, businessInfo, keyField, curFID, useOrgId);
            }
            catch (Exception ex)
            {
                // Rethrowing passes the same exception object to the caller. The finally block
                // runs after this throw and before the exception leaves the method, so the service
                // is still closed.
                throw ex;
            }
            finally 
            {
                // Closing here releases the service on both the normal path and the exception
                // path. Every method below repeats this get, call, close shape, so any change to
                // how services are obtained or released has to be made in each of them.
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 创建视图
        /// </summary>
        /// <param name="ctx">当前用户上下文</param>
        /// <param name="viewSQL">视图内容SQL语句</param>
        /// <returns>无</returns>
        public static void CreateView(Context ctx, IntegrationConnection integrationConnection, string view, string viewSQL)
        {
            // The service is obtained per call, and this helper holds no cached instance.
            IIntegrationService service = ServiceFactory.GetService<IIntegrationService>(ctx);
            try
            {
                // The view name and its SQL go to the service together with the connection that
                // chooses the target database. Nothing is returned, so the caller learns of a
                // failure only when an exception comes out.
                service.CreateView(ctx, integrationConnection, view, viewSQL);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 保存单据数据到中间库
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="integrationConnection">集成链接</param>
        /// <param name="billMaperInitArgs">单据映射初始化参数</param>
        /// <param name="billMap">单据映射记录</param>
        public static IOperationResult SaveBillDataToDB(Context ctx, IntegrationConnection integrationConnection, BillMaperInitArgs billMaperInitArgs, DynamicObject billMap)
        {
            IIntegrationService service = ServiceFactory.GetService<IIntegrationService>(ctx);
            try
            {
                // A return inside the try still runs the finally block, so the IOperationResult is
                // computed first, the service is closed next, and only then does the result reach
                // the caller.
                return service.SaveBillDataToDB(ctx, integrationConnection, billMaperInitArgs, billMap);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally 
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 合并多个对象数据
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="objs">多个动态对象</param>
        public static IOperationResult FillMulObjs(Context ctx, List<object> objs)
        {
            IIntegrationService service = ServiceFactory.GetService<IIntegrationService>(ctx);
            try
            {
                // The list is typed as object, so this helper puts no limit on element types or on
                // list size, including an empty or null list.
                return service.FillMulObjs(ctx, objs);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 根据名称映射数据
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="integrationConnection">集成链接</param>
        /// <param name="bdMaperInitArgs">集成初始化对象</param>
        public static void MapByName(Context ctx, IntegrationConnection integrationConnection, BDMaperInitArgs bdMaperInitArgs)
        {
            IIntegrationService service = ServiceFactory.GetService<IIntegrationService>(ctx);
            try
            {
                // MapByName and MapByNumber differ only in the service method they call; both take
                // the connection and BDMaperInitArgs unchanged and return nothing.
                service.MapByName(ctx, integrationConnection, bdMaperInitArgs);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally 
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取PKIds
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="integrationConnection">集成链接</param>
        /// <param name="tableName">表名</param>
        public static List<string> GetPKIds(Context ctx, IntegrationConnection integrationConnection, string tableName)
        {
            IIntegrationService service = ServiceFactory.GetService<IIntegrationService>(ctx);
            try
            {
                // The list of primary key IDs for tableName comes back exactly as the service
                // returns it, with no null or empty check here.
                return service.GetPKIds(ctx, integrationConnection, tableName);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 根据链接取数据
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="integrationConnection">集成链接</param>
        /// <param name="strSql">sql脚本</param>
        public static DataTable GetDataTable(Context ctx, IntegrationConnection integrationConnection, string strSql)
        {
            IIntegrationService service = ServiceFactory.GetService<IIntegrationService>(ctx);
            try
            {
                // strSql is sent as given. The helper builds no SQL and binds no parameters, so
                // the text has to be valid for the database behind the connection.
                return service.GetDataTable(ctx, integrationConnection, strSql);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取架构表
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="integrationConnection">集成链接</param>
        /// <param name="strSql">sql脚本</param>
        public static DataTable GetSchemaTable(Context ctx, IntegrationConnection integrationConnection, string strSql)
        {
            IIntegrationService service = ServiceFactory.GetService<IIntegrationService>(ctx);
            try
            {
                // Takes the same connection and SQL arguments as GetDataTable, but this DataTable
                // comes from the service's GetSchemaTable call rather than its data query.
                return service.GetSchemaTable(ctx, integrationConnection, strSql);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 根据表名获取视图
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="integrationConnection">集成链接</param>
        /// <param name="tableName">表名</param>
        public static string GetViewSql(Context ctx, IntegrationConnection integrationConnection, string tableName)
        {
            IIntegrationService service = ServiceFactory.GetService<IIntegrationService>(ctx);
            try
            {
                // Looks up the view SQL by table name on the given connection. A null or empty
                // string from the service is returned without a check.
                return service.GetViewSql(ctx, integrationConnection, tableName);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取映射类型
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="integrationConnection">集成链接</param>
        /// <param name="tableName">表名</param>
        public static string GetTableType(Context ctx, IntegrationConnection integrationConnection, string tableName)
        {
            IIntegrationService service = ServiceFactory.GetService<IIntegrationService>(ctx);
            try
            {
                // Keyed by table name like GetViewSql, but the string returned is the service's
                // table-type answer.
                return service.GetTableType(ctx, integrationConnection, tableName);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 防腐层-执行sql脚本
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="integrationConnection">集成链接</param>
        /// <param name="strSql">sql脚本</param>
        public static int ExecuteIntegration(Context ctx, IntegrationConnection integrationConnection, string strSql)
        {
            IIntegrationService service = ServiceFactory.GetService<IIntegrationService>(ctx);
            try
            {
                // The integer from the service is returned untouched; this helper attaches no
                // meaning to its value.
                return service.ExecuteIntegration(ctx, integrationConnection, strSql);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally 
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 根据编码取映射
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="integrationConnection">集成链接</param>
        /// <param name="bdMaperInitArgs">集成初始化对象</param>
        public static void MapByNumber(Context ctx, IntegrationConnection integrationConnection, BDMaperInitArgs bdMaperInitArgs)
        {
            IIntegrationService service = ServiceFactory.GetService<IIntegrationService>(ctx);
            try
            {
                // Matches MapByName step for step, except that the service's MapByNumber is
                // called.
                service.MapByNumber(ctx, integrationConnection, bdMaperInitArgs);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取列名
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="integrationConnection">集成链接</param>
        /// <param name="table">表名</param>
        public static List<string> GetColumns(Context ctx, IntegrationConnection integrationConnection, string table)
        {
            IIntegrationService service = ServiceFactory.GetService<IIntegrationService>(ctx);
            try
            {
                // The column-name list for the given table is passed back exactly as the service
                // produces it.
                return service.GetColumns(ctx, integrationConnection, table);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取数据库列表
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="integrationConnection">集成链接</param>
        public static List<string> GetDbList(Context ctx, IntegrationConnection integrationConnection)
        {
            IIntegrationService service = ServiceFactory.GetService<IIntegrationService>(ctx);
            try
            {
                // Needs only the connection, with no table name or SQL, to list the databases
                // reachable through it.
                return service.GetDbList(ctx, integrationConnection);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally 
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 测试连接
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="integrationConnection">集成链接</param>
        public static bool TestConnection(Context ctx, IntegrationConnection integrationConnection)
        {
            IIntegrationService service = ServiceFactory.GetService<IIntegrationService>(ctx);
            try
            {
                // The bool comes straight from the service. If the service throws, the exception
                // is rethrown rather than turned into false, so callers have to handle both a
                // false result and an exception.
                return service.TestConnection(ctx, integrationConnection);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally 
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 同步基础资料、单据数据（或其他想同步的数据）到云端
        /// </summary>
        public static IOperationResult SyncBusiData2Cloud(Context ctx, DynamicObject dObj, string ExcuteType)
        {
            IIntegrationService service = ServiceFactory.GetService<IIntegrationService>(ctx);
            try
            {
                // The dynamic object and the ExcuteType string go to the service unchanged; the
                // helper does not check which execution types are allowed.
                return service.SyncBusiData2Cloud(ctx, dObj, ExcuteType);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally 
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 批量合并对象数据
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="objs">多个动态对象</param>
        /// <param name="ExcuteType">执行类别 新增/修改/删除</param>
        public static IOperationResult FillMulObjInBulk(Context ctx, List<object> objs, string ExcuteType)
        {
            IIntegrationService service = ServiceFactory.GetService<IIntegrationService>(ctx);
            try
            {
                // Takes the same object list as FillMulObjs plus the execution type, and forwards
                // both to the service's bulk method unchanged.
                return service.FillMulObjInBulk(ctx, objs, ExcuteType);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 根据基础数据ID生成映射
        /// </summary>
        /// <param name="ctx">用户上下文对象</param>
        /// <param name="solution">方案对象</param>
        /// <returns>操作结果对象</returns>
        public static IOperationResult AutoMapBaseData(Context ctx, DynamicObject solution)
        {
            IIntegrationService service = ServiceFactory.GetService<IIntegrationService>(ctx);
            try
            {
                // Works on a single solution object; AutoMapBaseDatas further down takes a
                // business object and an array of solution keys instead.
                return service.AutoMapBaseData(ctx, solution);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 保存BDMap的映射内容
        /// </summary>
        /// <param name="ctx">用户上下文对象</param>
        /// <param name="fieldKeys">映射字段点号</param>
        /// <param name="mapDObj">映射对象</param>
        /// <param name="mapTable">临时表名</param>
        /// <returns>操作结果对象</returns>
        public static IOperationResult SaveBDMapContent(Context ctx, List<string> fieldKeys, DynamicObject mapDObj, string mapTable)
        {
            IIntegrationService service = ServiceFactory.GetService<IIntegrationService>(ctx);
            try
            {
                // The field keys, the map object and the table name are forwarded together. The
                // helper does not check that the keys exist on the map object.
                return service.SaveBDMapContent(ctx, fieldKeys, mapDObj, mapTable);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取单据映射内容，用于显示单据映射关系。
        /// </summary>
        /// <param name="ctx">用户上下文对象</param>
        /// <param name="connectId">连接ID</param>
        /// <param name="objectTypeId">单据类型ID</param>
        /// <param name="startPos">起始位置</param>
        /// <param name="onePageCount">一页条数</param>
        /// <param name="filter">过滤器</param>
        /// <returns>单据映射结果</returns>
        public static BillMapResult GetBillMapContent(Context ctx, long connectId, string objectTypeId, int startPos, int onePageCount, string filter)
        {
            IIntegrationService service = ServiceFactory.GetService<IIntegrationService>(ctx);
            try
            {
                // startPos and onePageCount go to the service as given. GetBillMapDataCount takes
                // the same connectId, objectTypeId and filter, so one set of arguments can be used
                // both to count records and to fetch a page.
                return service.GetBillMapContent(ctx, connectId, objectTypeId, startPos, onePageCount, filter);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 执行外系统同步方案
        /// </summary>
        /// <param name="ctx">用户上下文对象</param>
        /// <param name="wiseSolutionIds">外系统同步方案的ID集合</param>
        public static void ExecutWiseSyncSolution(Context ctx, object[] wiseSolutionIds)
        {
            IIntegrationService service = ServiceFactory.GetService<IIntegrationService>(ctx);
            try
            {
                // The array of solution IDs is forwarded as it is, and nothing is returned, so any
                // per-solution outcome is not reported back through this helper.
                service.ExecutWiseSyncSolution(ctx, wiseSolutionIds);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 根据【连接ID】【对象ID】【连接类型（基础资料或单据）】获取映射的映射Map
        /// </summary>
        /// <param name="ctx">用户上下文对象</param>
        /// <param name="connectId">连接ID</param>
        /// <param name="objectTypeId">对象ID</param>
        /// <param name="mapType">映射类型:1基础资料，2单据</param>
        /// <returns>字段映射集合</returns>
        public static Dictionary<string, string> GetFieldMap(Context ctx, long connectId, string objectTypeId, string mapType)
        {
            IIntegrationService service = ServiceFactory.GetService<IIntegrationService>(ctx);
            try
            {
                // mapType is passed as a string with no check that it holds one of the values
                // listed in the method's documentation.
                return service.GetFieldMap(ctx, connectId, objectTypeId, mapType);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 导入BD_MAP的数据内容
        /// </summary>
        /// <param name="ctx">用户上下文对象</param>
        /// <param name="ds">待导入的数据</param>
        /// <returns>操作结果对象</returns>
        public static IOperationResult ImportBDMapContent(Context ctx, DataSet ds)
        {
            IIntegrationService service = ServiceFactory.GetService<IIntegrationService>(ctx);
            try
            {
                // The whole DataSet is handed to the service in one call, and its IOperationResult
                // comes back unchanged.
                return service.ImportBDMapContent(ctx, ds);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 根据基础资料的ID生成映射
        /// </summary>
        /// <param name="ctx">用户上下文对象</param>
        /// <param name="solutionBusiness">方案业务对象</param>
        /// <param name="solutionPKs">方案的ID列表</param>
        /// <returns>操作结果对象</returns>
        public static IOperationResult AutoMapBaseDatas(Context ctx, BusinessInfo solutionBusiness, object[] solutionPKs)
        {
            IIntegrationService service = ServiceFactory.GetService<IIntegrationService>(ctx);
            try
            {
                // The multi-solution counterpart of AutoMapBaseData: it takes the business object
                // and the array of keys instead of a loaded solution object.
                return service.AutoMapBaseDatas(ctx, solutionBusiness, solutionPKs);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 单据映射表记录条数
        /// </summary>
        public static int GetBillMapDataCount(Context ctx, long connectId, string objectTypeId, string filter)
        {
            IIntegrationService service = ServiceFactory.GetService<IIntegrationService>(ctx);
            try
            {
                // The count is computed by the service from the same connection, object type and
                // filter that GetBillMapContent uses for paging.
                return service.GetBillMapDataCount(ctx, connectId, objectTypeId, filter);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 执行Bulk操作，数据同步往数据插入操作
        /// </summary>
        public static void BulkInsertCustomSQL(Context ctx, DataTable dt)
        {
            IIntegrationService service = ServiceFactory.GetService<IIntegrationService>(ctx);
            try
            {
                // The DataTable goes to the service's bulk insert, and nothing is returned.
                service.BulkInsertCustomSQL(ctx, dt);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 指定基础资料获取已完成映射关系的BDIds
        /// </summary>
        public static List<string> GetMappedBDIDs(Context ctx, long ConnectionId, List<string> bdIDs)
        {
            IIntegrationService service = ServiceFactory.GetService<IIntegrationService>(ctx);
            try
            {
                // Returns the IDs that the service reports as already mapped on the given
                // connection; this helper does not compare them with bdIDs.
                return service.GetMappedBDIDs(ctx, ConnectionId, bdIDs);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 同步方案
        /// </summary>
        public static IOperationResult SyncPlan(Context ctx, DynamicObject dObj)
        {
            IIntegrationService service = ServiceFactory.GetService<IIntegrationService>(ctx);
            try
            {
                // The plan object is forwarded whole, and the service's operation result is
                // returned unchanged.
                return service.SyncPlan(ctx, dObj);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取启用的计划任务总数
        /// </summary>
        public static int GetEnableScheduleCount(Context ctx)
        {
            IIntegrationService service = ServiceFactory.GetService<IIntegrationService>(ctx);
            try
            {
                // Needs only the context; the count is whatever number the service returns.
                return service.GetEnableScheduleCount(ctx);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
