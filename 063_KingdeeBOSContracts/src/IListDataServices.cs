using System.Collections.Generic;
using System.Data;
using System.ServiceModel;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Objects.BaseData;
using Kingdee.BOS.Core.Objects.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Rpc;

namespace Kingdee.BOS.Contracts
{
    [RpcServiceError]
    [ServiceContract]
    public interface IListDataServices
    {
        /// <summary>
        /// 按指定的查询条件查询数据对象。
        /// </summary>
        /// <param name="ctx">用户上下文环境对象。</param>
        /// <param name="sql">查询数据对象库的SQL语句（SELECT语句）。</param>
        /// <returns>返回查询结果。</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetData(Context ctx, string sql);

        /// <summary>
        /// 按指定的查询条件查询数据对象。
        /// </summary>
        /// <param name="ctx">用户上下文环境对象。</param>
        /// <param name="sql">查询数据对象库的SQL语句（SELECT语句）。</param>
        /// <param name="sqlParams">其它参数(主要是其中的字符串参数)</param>
        /// <returns>返回查询结果。</returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        DynamicObjectCollection GetData(Context ctx, string sql, List<SqlParam> sqlParams);

        /// <summary>
        /// 按指定的查询条件查询数据对象。
        /// </summary>
        /// <param name="ctx">用户上下文环境对象。</param>
        /// <param name="sql">查询动态对象库的SQL语句（SELECT语句）。</param>
        /// <param name="dt">动态对象类型。</param>
        /// <returns>返回查询结果。</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetData(Context ctx, string sql, DynamicObjectType dt);

        /// <summary>
        /// 按指定的查询条件查询数据对象。
        /// </summary>
        /// <param name="ctx">用户上下文环境对象。</param>
        /// <param name="sql">查询动态对象库的SQL语句（SELECT语句）。</param>
        /// <param name="dt">动态对象类型。</param>
        /// <param name="sqlParams">其它参数(主要是其中的字符串参数)</param>
        /// <returns>返回查询结果。</returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        DynamicObjectCollection GetData(Context ctx, string sql, DynamicObjectType dt, List<SqlParam> sqlParams);

        /// <summary>
        /// 按指定的查询条件查询数据库数据
        /// </summary>
        /// <param name="ctx">用户上下文环境对象。</param>
        /// <param name="sql">查询动态对象库的SQL语句（SELECT语句）</param>
        /// <param name="dt">动态对象类型</param>
        /// <param name="sqlParams">查询条件</param>
        /// <param name="isUseLocalCache">是否启用本地缓存</param>
        /// <returns></returns>
        DynamicObjectCollection GetData(Context ctx, string sql, DynamicObjectType dt, List<SqlParam> sqlParams, bool isUseLocalCache);

        /// <summary>
        /// 按指定的查询条件查询数据对象。
        /// </summary>
        /// <param name="ctx">用户上下文环境对象。</param>
        /// <param name="tableName">查询的数据库表名。</param>
        /// <param name="startRow">起始行号。</param>
        /// <param name="endRow">结束行号。</param>
        /// <param name="orderInfo">排序信息。</param>
        /// <returns>返回查询结果。</returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        DynamicObjectCollection GetData(Context ctx, string tableName, int startRow, int endRow, string orderInfo = null);

        /// <summary>
        /// 按指定的查询条件查询数据对象。
        /// </summary>
        /// <param name="ctx">用户上下文环境对象。</param>
        /// <param name="sqlParams">条件条件</param>
        /// <param name="tableName">查询的数据库表名。</param>
        /// <param name="startRow">起始行号。</param>
        /// <param name="endRow">结束行号。</param>
        /// <param name="orderInfo">排序信息。</param>
        /// <returns>返回查询结果。</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetData(Context ctx, List<SqlParam> sqlParams, string tableName, int startRow, int endRow, string orderInfo = null);

        /// <summary>
        /// 按指定的查询条件查询数据对象。
        /// </summary>
        /// <param name="ctx">用户上下文环境对象。</param>
        /// <param name="tableName">查询的数据库表名。</param>
        /// <param name="startRow">起始行号。</param>
        /// <param name="endRow">结束行号。</param>
        /// <param name="dt">动态对象类型。</param>
        /// <param name="orderInfo">排序信息。</param>
        /// <returns>返回查询结果。</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetData(Context ctx, string tableName, int startRow, int endRow, DynamicObjectType dt, string orderInfo = null);

        /// <summary>
        /// 查询条件
        /// </summary>
        /// <param name="ctx">用户上下文环境对象</param>
        /// <param name="tableName">查询的数据库表名</param>
        /// <param name="startRow">起始行号</param>
        /// <param name="endRow">结束行号</param>
        /// <param name="dt">动态对象类型</param>
        /// <param name="orderInfo">排序信息</param>
        /// <param name="isUseLocalCache">是否启用本地缓存</param>
        /// <returns></returns>
        DynamicObjectCollection GetData(Context ctx, string tableName, int startRow, int endRow, DynamicObjectType dt, string orderInfo, bool isUseLocalCache);

        /// <summary>
        /// 按指定的查询条件查询数据对象。
        /// </summary>
        /// <param name="ctx">用户上下文环境对象。</param>
        /// <param name="sqlParams"></param>
        /// <param name="tableName">查询的数据库表名。</param>
        /// <param name="startRow">起始行号。</param>
        /// <param name="endRow">结束行号。</param>
        /// <param name="dt">动态对象类型。</param>
        /// <param name="orderInfo">排序信息。</param>
        /// <returns>返回查询结果。</returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        DynamicObjectCollection GetData(Context ctx, List<SqlParam> sqlParams, string tableName, int startRow, int endRow, DynamicObjectType dt, string orderInfo = null);

        /// <summary>
        /// 按指定的查询条件查询数据对象。
        /// </summary>
        /// <param name="ctx">用户上下文环境对象</param>
        /// <param name="sqlParams"></param>
        /// <param name="tableName">查询的数据库表名</param>
        /// <param name="startRow">起始行号</param>
        /// <param name="endRow">结束行号</param>
        /// <param name="dt">动态对象类型</param>
        /// <param name="orderInfo">排序信息</param>
        /// <param name="isUseLocalCache">是否使用本地缓存</param>
        /// <returns>返回查询结果</returns>
        DynamicObjectCollection GetData(Context ctx, List<SqlParam> sqlParams, string tableName, int startRow, int endRow, DynamicObjectType dt, string orderInfo, bool isUseLocalCache);

        /// <summary>
        /// 按指定的查询条件查询指定表的表行数。
        /// </summary>
        /// <param name="ctx">用户上下文环境对象。</param>
        /// <param name="tableName">查询的数据库表名。</param>
        /// <returns>返回查询结果。</returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        int GetRowCount(Context ctx, string tableName);

        /// <summary>
        /// 返回某段ID区间的记录数
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tableName"></param>
        /// <param name="pk"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        Dictionary<string, int> GetRowCount(Context ctx, string tableName, string pk);

        /// <summary>
        /// 列表记录行数
        /// </summary>
        /// <param name="ctx">当前用户上下文环境</param>
        /// <param name="formId">FormId</param>
        /// <param name="schemeId">SchemeId</param>
        /// <returns>返回列表的返回行数</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        int GetListRowCount(Context ctx, string formId, string schemeId);

        /// <summary>
        /// 列表记录行数
        /// </summary>
        /// <param name="ctx">当前用户上下文环境</param>
        /// <param name="fromAndWhereSQL">GetData里面的sql的from以后的部分</param>
        /// <returns>返回列表的返回行数</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        int GetAllRecordsCount(Context ctx, string fromAndWhereSQL);

        /// <summary>
        /// 列表记录行数
        /// </summary>
        /// <param name="ctx">当前用户上下文环境</param>
        /// <param name="fromAndWhereSQL">GetData里面的sql的from以后的部分</param>
        /// <param name="sqlParams"></param>
        /// <returns>返回列表的返回行数</returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        int GetAllRecordsCount(Context ctx, string fromAndWhereSQL, List<SqlParam> sqlParams);

        /// <summary>
        /// 获取分组信息
        /// </summary>
        /// <param name="ctx">当前用户上下文环境</param>
        /// <param name="tableName">表名</param>
        /// <param name="groupRows">分组字段</param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        DynamicObjectCollection GetGroupInfo(Context ctx, string tableName, string groupRows);

        /// <summary>
        /// 批量执行SQL脚本
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="sqlArray"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool ExecuteBatch(Context ctx, List<string> sqlArray);

        /// <summary>
        /// 删除表
        /// </summary>
        /// <param name="ctx">当前用户上下文环境</param>
        /// <param name="tableName">要删除的表名</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool DropTable(Context ctx, string tableName);

        /// <summary>
        /// 删除表（当表存在时）
        /// </summary>
        /// <param name="ctx">当前用户上下文环境</param>
        /// <param name="tableName">要删除的表名</param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        bool TryDropTable(Context ctx, string tableName);

        /// <summary>
        /// 删除表
        /// </summary>
        /// <param name="ctx">当前用户上下文环境</param>
        /// <param name="tableNames">要删除的表名集合</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool TryDropAllTable(Context ctx, List<string> tableNames);

        /// <summary>
        /// 删除表
        /// </summary>
        /// <param name="ctx">当前用户上下文环境</param>
        /// <param name="tableNames">要删除的表名集合</param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        bool DropAllTable(Context ctx, List<string> tableNames);

        /// <summary>
        /// 获取分组的数节点
        /// </summary>
        /// <param name="ctx">当前用户上下文环境</param>
        /// <param name="groupId">分组Id</param>
        /// <param name="filter">过滤条件</param>
        /// <param name="groupField">分组字段</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<TreeNode> GetGroupNodes(Context ctx, string groupId, string filter, GroupField groupField);

        /// <summary>
        /// 获取分组的数节点
        /// </summary>
        /// <param name="ctx">当前用户上下文环境</param>
        /// <param name="groupId">分组Id</param>
        /// <param name="tableName">表名</param>
        /// <param name="filter">过滤条件</param>
        /// <param name="sortType">排序方式</param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        List<TreeNode> GetGroupNodes(Context ctx, string groupId, string tableName, string filter, GroupField.GroupFieldSortType sortType);

        /// <summary>
        /// 获取分组的数节点
        /// </summary>
        /// <param name="ctx">当前用户上下文环境</param>
        /// <param name="groupId">分组Id</param>
        /// <param name="tableName">表名</param>
        /// <param name="filter">过滤条件</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<TreeNode> GetGroupNodes(Context ctx, string groupId, string tableName, string filter);

        /// <summary>
        /// 获取树形视图子节点
        /// </summary>
        /// <param name="ctx">当前用户上下文环境</param>
        /// <param name="businessInfo">视图的数据结构</param>
        /// <param name="currentId">当前节点的Id</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<TreeNode> GetTreeViewChildNodes(Context ctx, BusinessInfo businessInfo, string currentId);

        /// <summary>
        /// 根据条件查询某个节点下级匹配的树形视图结点List
        /// </summary>
        /// <param name="ctx">当前用户上下文环境</param>
        /// <param name="businessInfo">对象结构</param>
        /// <param name="baseField">树形视图字段</param>
        /// <param name="currentId">当前节点的Id</param>
        /// <param name="value">查询条件</param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        List<TreeNode> SearchTreeViewChildNodes(Context ctx, BusinessInfo businessInfo, BaseDataField baseField, string currentId, string value);

        /// <summary>
        /// 查询所有与条件匹配的基础资料List 树形基础资料
        /// </summary>
        /// <param name="ctx">当前用户上下文环境</param>
        /// <param name="businessInfo">对象结构</param>
        /// <param name="baseField">树形视图字段</param>
        /// <param name="value">查询条件</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<TreeNode> SearchBaseDataNodes(Context ctx, BusinessInfo businessInfo, BaseDataField baseField, string value);

        /// <summary>
        /// 前端分页
        /// </summary>
        /// <param name="ctx">当前用户上下文环境</param>
        /// <param name="businessInfo">对象结构</param>
        /// <param name="baseField">树形视图字段</param>
        /// <param name="startIndex">开始下标</param>
        /// <param name="limit">大小</param>
        /// <param name="queryValue">值</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<TreeNode> GetBaseDataNodes(Context ctx, BusinessInfo businessInfo, BaseDataField baseField, int startIndex, int limit, string queryValue);

        /// <summary>
        /// 前端分页
        /// </summary>
        /// <param name="ctx">当前用户上下文环境</param>
        /// <param name="queryPara">基础资料查询功能参数</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<TreeNode> GetBaseDataNodes(Context ctx, BaseDataQueryObject queryPara);

        /// <summary>
        /// 快速定位
        /// </summary>
        /// <param name="ctx">当前用户上下文环境</param>
        /// <param name="tablename">表名</param>
        /// <param name="key">关键字</param>
        /// <param name="value">值</param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        DataTable FastLocate(Context ctx, string tablename, string key, object value);

        /// <summary>
        /// 获取格式化规则
        /// </summary>
        /// <param name="ctx">当前用户上下文环境</param>
        /// <param name="formid">表单档案</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<FormatCondition> GetFormateInfo(Context ctx, string formid);

        /// <summary>
        /// 删除一条数据
        /// </summary>
        /// <param name="ctx">当前用户上下文环境</param>
        /// <param name="tableName">表名</param>
        /// <param name="primaryKey">主键名</param>
        /// <param name="primaryKeyValue">主键值</param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        void DeleteTableRows(Context ctx, string tableName, string primaryKey, string[] primaryKeyValue);

        /// <summary>
        /// 获取表的主码
        /// </summary>
        /// <param name="ctx">当前用户上下文环境</param>
        /// <param name="tableName">表名</param>
        /// <param name="primaryKey">主键</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        object[] GetIds(Context ctx, string tableName, string primaryKey);

        /// <summary>
        /// 根据条件获取对象数据
        /// </summary>
        /// <param name="ctx">当前用户上下文环境</param>
        /// <param name="tableName">表名</param>
        /// <param name="businessInfo">单据数据结构</param>
        /// <param name="primaryKey">条件</param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        DynamicObject[] GetObjData(Context ctx, string tableName, BusinessInfo businessInfo, string primaryKey);

        /// <summary>
        /// 按分组获取分组节点数据
        /// </summary>
        /// <param name="ctx">当前用户上下文环境</param>
        /// <param name="group">Group对象</param>
        /// <param name="nodeIds">分组的节点数据</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<GroupNodeInfo> GetGroupNodeInfo(Context ctx, FormGroup group, object[] nodeIds);
    }
}
