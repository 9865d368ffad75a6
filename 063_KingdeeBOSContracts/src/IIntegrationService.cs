using System.Collections.Generic;
using System.Data;
using System.Web;
using Kingdee.BOS.BusinessEntity.Integration;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Contracts
{
	/// <summary>
	/// Integration with an external business system. Most calls take an IntegrationConnection
	/// naming the source system, and SQL text passed to them runs against that source.
	/// </summary>
	public interface IIntegrationService
	{
        /// <summary>
        /// Bulk inserts the rows of the table into the database behind this context; the table's
        /// schema has to match the target.
        /// </summary>
        void BulkInsertCustomSQL(Context ctx, DataTable dt);

        /// <summary>
        /// Returns only the column schema of the query result against the source system, not its
        /// rows.
        /// </summary>
        DataTable GetSchemaTable(Context ctx, IntegrationConnection integrationConnection, string strSql);

        /// <summary>
        /// Runs the query against the source system and returns its rows.
        /// </summary>
        DataTable GetDataTable(Context ctx, IntegrationConnection integrationConnection, string strSql);
        /// <summary>
        /// 返回表的主键集合
        ///</summary>
        ///<param name="ctx"></param>
        ///<param name="integrationConnection"></param>
        ///<param name="tableName"></param>
        /// <returns></returns>
        List<string> GetPKIds(Context ctx, IntegrationConnection integrationConnection, string tableName);

        /// <summary>
        /// Executes a statement against the source system and returns an integer result, such as
        /// the affected row count.
        /// </summary>
        int ExecuteIntegration(Context ctx, IntegrationConnection integrationConnection, string strSql);
        /// <summary>
        /// 获取视图SQL
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="integrationConnection"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        string GetViewSql(Context ctx, IntegrationConnection integrationConnection, string tableName);
        /// <summary>
        /// 确定源项目表格的类型
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="integrationConnection"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        string GetTableType(Context ctx, IntegrationConnection integrationConnection, string tableName);

        /// <summary>
        /// Pushes rows from the source system into the cloud as objects of the given business type.
        /// keyField picks the matching column, curFID the target form and useOrgId the using
        /// organisation.
        /// </summary>
        void SyncBusiSysDt2Cloud(Context ctx, DataTable dt, BusinessInfo businessInfo, string keyField, string curFID, long useOrgId);
        /// <summary>
        /// 连接测试
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="integrationConnection"></param>
        /// <returns></returns>
        bool TestConnection(Context ctx, IntegrationConnection integrationConnection);

        /// <summary>
        /// 返回指定源系统下所有数据库名
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="integrationConnection"></param>
        /// <returns></returns>
        List<string> GetDbList(Context ctx, IntegrationConnection integrationConnection);

        /// <summary>
        /// Returns the column names of the given table in the source system.
        /// </summary>
        List<string> GetColumns(Context ctx, IntegrationConnection integrationConnection, string table);

        /// <summary>
        /// 基础资料编码映射
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="integrationConnection"></param>
        /// <param name="bdMaperInitArgs"></param>
        void MapByNumber(Context ctx, IntegrationConnection integrationConnection, BDMaperInitArgs bdMaperInitArgs);

        /// <summary>
        /// Maps base data by name, in the same way MapByNumber maps it by number.
        /// </summary>
        void MapByName(Context ctx, IntegrationConnection integrationConnection, BDMaperInitArgs bdMaperInitArgs);

        /// <summary>
        /// 保存单据映射实体保存到数据库
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="integrationConnection"></param>
        /// <param name="billMaperInitArgs"></param>
        /// <param name="billMap"></param>
        IOperationResult SaveBillDataToDB(Context ctx,IntegrationConnection integrationConnection, BillMaperInitArgs billMaperInitArgs, DynamicObject billMap);

        /// <summary>
        /// Creates a view named view in the source system, defined by viewSQL.
        /// </summary>
        void CreateView(Context ctx, IntegrationConnection integrationConnection, string view, string viewSQL);

        /// <summary>
        /// Fills several objects in one call and returns a single combined operation result.
        /// </summary>
        IOperationResult FillMulObjs(Context ctx, List<object> objs);
        /// <summary>
        /// 添加剩余的元对象
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dObj"></param>
        /// <param name="ExcuteType"></param>
        /// <returns></returns>
        IOperationResult SyncBusiData2Cloud(Context ctx, DynamicObject dObj, string ExcuteType);

        /// <summary>
        /// 过滤方法
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="ConnectionId"></param>
        /// <param name="bdIDs"></param>
        /// <returns></returns>
        List<string> GetMappedBDIDs(Context ctx, long ConnectionId, List<string> bdIDs);
		
		/// <summary>
        /// 批量添加剩余的元对象
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="objs"></param>
        /// <param name="ExcuteType"></param>
        /// <returns></returns>
        IOperationResult FillMulObjInBulk(Context ctx, List<object> objs, string ExcuteType);

        /// <summary>
        /// 自动映射基础资料
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="solution"></param>
        /// <returns></returns>
        IOperationResult AutoMapBaseData(Context ctx, DynamicObject solution);

        /// <summary>
        /// 按映射方案自动映射基础资料
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="solutionBusiness"></param>
        /// <param name="solutionPKs"></param>
        /// <returns></returns>
        IOperationResult AutoMapBaseDatas(Context ctx, BusinessInfo solutionBusiness, object[] solutionPKs);

        /// <summary>
        /// 保存映射的内容
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="fieldKeys">映射表的键</param>
        /// <param name="mapDObj"></param>
        /// <param name="mapTable"></param>
        /// <returns></returns>
        IOperationResult SaveBDMapContent(Context ctx, List<string> fieldKeys, DynamicObject mapDObj, string mapTable);

        /// <summary>
        /// 单单据映射界面数据查询项
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="connectId"></param>
        /// <param name="objectTypeId"></param>
        /// <param name="startPos"></param>
        /// <param name="onePageCount"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        BillMapResult GetBillMapContent(Context ctx, long connectId, string objectTypeId, int startPos, int onePageCount, string filter);

        /// <summary>
        /// 查询单据映射表的字段映射关系
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="connectId"></param>
        /// <param name="objectTypeId"></param>
        /// <param name="mapType"></param>
        /// <returns></returns>
        Dictionary<string, string> GetFieldMap(Context ctx, long connectId, string objectTypeId, string mapType);

        /// <summary>
        /// 执行集成方案工作流
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="wiseSolutionIds"></param>
        void ExecutWiseSyncSolution(Context ctx, object[] wiseSolutionIds);

        /// <summary>
        /// 导入基础资料映射表数据
        /// </summary>
        /// <param name="ds"></param>
        /// <returns></returns>
        IOperationResult ImportBDMapContent(Context ctx,DataSet ds);

        /// <summary>
        /// Counts bill map rows for the connection and object type under the filter. It pairs with
        /// the paged GetBillMapContent to work out page numbers.
        /// </summary>
        int GetBillMapDataCount(Context ctx,long connectId,string objectTypeId,string filter);

        /// <summary>
        /// Runs a synchronisation plan described by the given data object.
        /// </summary>
        IOperationResult SyncPlan(Context ctx, DynamicObject dObj);

        /// <summary>
        /// Returns the number of enabled schedules.
        /// </summary>
        int GetEnableScheduleCount(Context ctx);
    }
}
