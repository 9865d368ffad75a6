/*
 * Wraps the list-data, database and permission services behind static calls that each open a
 * service, make one call and close it again. Most methods first pick the database context through
 * GetQueryDbContext, which follows a configuration switch, then get an IListDataServices for that
 * context. They forward their arguments unchanged and release the service in a finally block, so
 * it is closed even when the call throws. Several methods check their name or list argument first
 * and return null, true or false without calling the service. The group-tree methods skip the
 * service step: they ask PermissionServiceHelper for GroupTreeNodeInfo rows and turn them into
 * TreeNode objects in GetTreeFromGroupList.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Permission.Objects;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.ServiceHelper
{
    /// <summary>
    /// 列表数据查询服务
    /// </summary>
    public static class ListDataServiceHelper
    {
        /// <summary>
        /// 优先返回查询连接上下文
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns></returns>
        private static Context GetQueryDbContext(Context ctx)
        {
            // When the ListDisableQueryDb setting is true, the caller's context is returned as it
            // is. The setting is read on every call, so changing it affects the next call without
            // a restart of this class.
            if (KDConfiguration.Current.ListDisableQueryDb)
            {
                // 配置禁用
                return ctx;
            }
            // Otherwise the context comes from ctx.GetQueryDBContext(), and every wrapper below
            // uses that context both to get its service and as the first argument of the service
            // call.
            return ctx.GetQueryDBContext();
        }

        /// <summary>
        /// 列表数据查询
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="sql">查询SQL</param>
        /// <returns></returns>
        public static DynamicObjectCollection GetData(Context ctx, string sql)
        {
            // The context is swapped before the service is created, so the factory builds the
            // service for the chosen context rather than for the caller's original one; reversing
            // these two lines would pair the service with a different context from the one passed
            // to GetData.
            ctx = GetQueryDbContext(ctx);
            // A new service is obtained on every call and nothing is cached in this static class,
            // so overloads can be called from several threads without shared state here.
            IListDataServices listDataService = ServiceFactory.GetListDataService(ctx);
            // The try starts only after the service exists; if GetListDataService itself throws,
            // there is nothing to close and the exception reaches the caller.
            try
            {
                // The SQL text is passed on as given, with no checking or escaping at this level,
                // and the service's result is returned directly.
                return listDataService.GetData(ctx, sql);
            }
            finally
            {
                // Runs on both the normal return and an exception, so each service obtained above
                // is handed back exactly once.
                ServiceFactory.CloseService(listDataService);
            }
        }

        /// <summary>
        /// 列表数据查询
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="sql">查询SQL</param>
        /// <param name="sqlParams">参数化查询实参列表</param>
        /// <returns></returns>
        public static DynamicObjectCollection GetData(Context ctx, string sql, List<SqlParam> sqlParams)
        {
            // Same sequence as the plain SQL overload; the sqlParams list is forwarded as the same
            // instance, so values can be bound as parameters instead of being joined into the SQL
            // string.
            ctx = GetQueryDbContext(ctx);
            IListDataServices listDataService = ServiceFactory.GetListDataService(ctx);
            try
            {
                // A null or empty sqlParams list is not checked here and reaches the service as
                // given.
                return listDataService.GetData(ctx, sql, sqlParams);
            }
            finally
            {
                ServiceFactory.CloseService(listDataService);
            }
        }

        /// <summary>
        /// 列表数据查询
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="sql">查询SQL</param>
        /// <param name="dt">返回动态对象集合类型</param>
        /// <returns></returns>
        public static DynamicObjectCollection GetData(Context ctx, string sql, DynamicObjectType dt)
        {
            // Overload that lets the caller supply the DynamicObjectType the returned rows are
            // shaped by, rather than leaving the type to the service.
            ctx = GetQueryDbContext(ctx);
            IListDataServices listDataService = ServiceFactory.GetListDataService(ctx);
            try
            {
                // The same dt instance goes to the service; this method does not build or alter
                // it.
                return listDataService.GetData(ctx, sql, dt);
            }
            finally
            {
                ServiceFactory.CloseService(listDataService);
            }
        }

        /// <summary>
        /// 列表数据查询
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="sql">查询SQL</param>
        /// <param name="dt">返回动态对象集合类型</param>
        /// <param name="sqlParams">参数化查询实参列表</param>
        /// <returns></returns>
        public static DynamicObjectCollection GetData(Context ctx, string sql, DynamicObjectType dt, List<SqlParam> sqlParams)
        {
            // Combines a caller-supplied row type with parameterized SQL; the context and service
            // handling matches every other wrapper.
            ctx = GetQueryDbContext(ctx);
            IListDataServices listDataService = ServiceFactory.GetListDataService(ctx);
            try
            {
                // Arguments keep their order: context, SQL, row type, then parameters.
                return listDataService.GetData(ctx, sql, dt, sqlParams);
            }
            finally
            {
                ServiceFactory.CloseService(listDataService);
            }
        }

        /// <summary>
        /// 列表数据查询
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="sql">查询SQL</param>
        /// <param name="dt">返回动态对象集合类型</param>
        /// <param name="sqlParams">参数化查询实参列表</param>
        /// <param name="isUseLocalCache">是否使用本地缓存</param>
        /// <returns></returns>
        public static DynamicObjectCollection GetData(Context ctx, string sql, DynamicObjectType dt, List<SqlParam> sqlParams,bool isUseLocalCache)
        {
            // Adds the isUseLocalCache flag on top of the typed, parameterized overload; this
            // class only forwards the flag and does not cache anything itself.
            ctx = GetQueryDbContext(ctx);
            IListDataServices listDataService = ServiceFactory.GetListDataService(ctx);
            try
            {
                return listDataService.GetData(ctx, sql, dt, sqlParams, isUseLocalCache);
            }
            finally
            {
                ServiceFactory.CloseService(listDataService);
            }
        }

        /// <summary>
        /// 分页查询，startRow从1开始
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="tableName">表名或视图名</param>
        /// <param name="startRow">开始行 从1开始</param>
        /// <param name="endRow">结束行</param>
        /// <param name="orderInfo">排序</param>
        /// <returns></returns>
        public static DynamicObjectCollection GetData(Context ctx, string tableName, int startRow, int endRow, string orderInfo = null)
        {
            // Paging overload over a table or view name; startRow is documented as starting at 1.
            // Neither bound is checked here, so a zero, negative or reversed range reaches the
            // service unchanged. A call such as GetData(ctx, "t", 1, 20) binds to this overload
            // with orderInfo left null.
            ctx = GetQueryDbContext(ctx);
            IListDataServices listDataService = ServiceFactory.GetListDataService(ctx);
            try
            {
                // orderInfo defaults to null when omitted, and that null is passed through as is.
                return listDataService.GetData(ctx, tableName, startRow, endRow, orderInfo);
            }
            finally
            {
                ServiceFactory.CloseService(listDataService);
            }
        }

        /// <summary>
        /// 分页查询，startRow从1开始
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="sqlParams">参数化查询参数</param>
        /// <param name="tableName">表名或视图名</param>
        /// <param name="startRow">开始行 从1开始</param>
        /// <param name="endRow">结束行</param>
        /// <param name="orderInfo">排序</param>
        /// <returns></returns>
        public static DynamicObjectCollection GetData(Context ctx, List<SqlParam> sqlParams, string tableName, int startRow, int endRow, string orderInfo = null)
        {
            // Same paging call with a parameter list placed before the table name, which keeps its
            // signature distinct from the sql-plus-params overloads above.
            ctx = GetQueryDbContext(ctx);
            IListDataServices listDataService = ServiceFactory.GetListDataService(ctx);
            try
            {
                // sqlParams is forwarded in the second position, matching the order of this
                // method's own parameters.
                return listDataService.GetData(ctx, sqlParams, tableName, startRow, endRow, orderInfo);
            }
            finally
            {
                ServiceFactory.CloseService(listDataService);
            }
        }


        /// <summary>
        /// 分页查询，startRow从1开始
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="tableName">表名或视图名</param>
        /// <param name="startRow">开始行 从1开始</param>
        /// <param name="endRow">结束行</param>
        /// <param name="dt">返回动态类型</param>
        /// <param name="orderInfo">排序</param>
        /// <returns></returns>
        public static DynamicObjectCollection GetData(Context ctx, string tableName, int startRow, int endRow, DynamicObjectType dt, string orderInfo = null)
        {
            // Paging overload that also takes the row type; orderInfo is still optional and comes
            // last.
            ctx = GetQueryDbContext(ctx);
            IListDataServices listDataService = ServiceFactory.GetListDataService(ctx);
            try
            {
                // Bounds, row type and order text are all forwarded without checks.
                return listDataService.GetData(ctx, tableName, startRow, endRow, dt, orderInfo);
            }
            finally
            {
                ServiceFactory.CloseService(listDataService);
            }
        }

        /// <summary>
        /// 分页查询，startRow从1开始
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="tableName">表名或视图名</param>
        /// <param name="startRow">开始行 从1开始</param>
        /// <param name="endRow">结束行</param>
        /// <param name="dt">返回动态类型</param>
        /// <param name="orderInfo">排序</param>
        /// <param name="isUseLocalCache">是否使用本地缓存</param>
        /// <returns></returns>
        public static DynamicObjectCollection GetData(Context ctx, string tableName, int startRow, int endRow, DynamicObjectType dt, string orderInfo,bool isUseLocalCache)
        {
            // With isUseLocalCache added, orderInfo has no default, so callers must pass it (null
            // is allowed) to reach this overload.
            ctx = GetQueryDbContext(ctx);
            IListDataServices listDataService = ServiceFactory.GetListDataService(ctx);
            try
            {
                // The cache flag is the last argument to the service, after orderInfo.
                return listDataService.GetData(ctx, tableName, startRow, endRow, dt, orderInfo,isUseLocalCache);
            }
            finally
            {
                ServiceFactory.CloseService(listDataService);
            }
        }

        /// <summary>
        /// 分页查询，startRow从1开始
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="sqlParams">参数化查询参数列表</param>
        /// <param name="tableName">表名或视图名</param>
        /// <param name="startRow">开始行 从1开始</param>
        /// <param name="endRow">结束行</param>
        /// <param name="dt">返回动态类型</param>
        /// <param name="orderInfo">排序</param>
        /// <returns></returns>
        public static DynamicObjectCollection GetData(Context ctx, List<SqlParam> sqlParams, string tableName, int startRow, int endRow, DynamicObjectType dt, string orderInfo = null)
        {
            // Paging with parameters and row type; orderInfo is optional here as in the other
            // non-cache paging overloads.
            ctx = GetQueryDbContext(ctx);
            IListDataServices listDataService = ServiceFactory.GetListDataService(ctx);
            try
            {
                // Argument order is context, parameters, table name, bounds, row type, order text.
                return listDataService.GetData(ctx, sqlParams, tableName, startRow, endRow, dt, orderInfo);
            }
            finally
            {
                ServiceFactory.CloseService(listDataService);
            }
        }

        /// <summary>
        /// 分页查询，startRow从1开始
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="sqlParams">参数化查询参数列表</param>
        /// <param name="tableName">表名或视图名</param>
        /// <param name="startRow">开始行 从1开始</param>
        /// <param name="endRow">结束行</param>
        /// <param name="dt">返回动态类型</param>
        /// <param name="orderInfo">排序</param>
        /// <param name="isUseLocalCache">是否使用本地缓存</param>
        /// <returns></returns>
        public static DynamicObjectCollection GetData(Context ctx, List<SqlParam> sqlParams, string tableName, int startRow, int endRow, DynamicObjectType dt, string orderInfo, bool isUseLocalCache)
        {
            // The fullest paging overload: parameters, row type, order text and cache flag, all
            // required except that orderInfo may be null.
            ctx = GetQueryDbContext(ctx);
            IListDataServices listDataService = ServiceFactory.GetListDataService(ctx);
            try
            {
                // Every argument goes through unchanged; no range or null checks are made at this
                // level.
                return listDataService.GetData(ctx, sqlParams, tableName, startRow, endRow, dt, orderInfo, isUseLocalCache);
            }
            finally
            {
                ServiceFactory.CloseService(listDataService);
            }
        }

        /// <summary>
        /// 获取表记录数
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="tableName">表名</param>
        /// <returns></returns>
        public static int GetRowCount(Context ctx, string tableName)
        {
            // Returns the service's count for the named table; the name is not checked for null or
            // empty here, unlike the overload that also takes a key column.
            ctx = GetQueryDbContext(ctx);
            IListDataServices listDataService = ServiceFactory.GetListDataService(ctx);
            try
            {
                // The int result comes directly from the service.
                return listDataService.GetRowCount(ctx, tableName);
            }
            finally
            {
                ServiceFactory.CloseService(listDataService);
            }
        }

        /// <summary>
        /// 获取数据总数
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="fromAndWhereSQL">from和where语句</param>
        /// <returns></returns>
        public static int GetAllRecordsCount(Context ctx, string fromAndWhereSQL)
        {
            {
                // The caller supplies only the FROM and WHERE part of a statement; the service
                // builds the count around it, so the fragment must not contain a SELECT list.
                ctx = GetQueryDbContext(ctx);
                IListDataServices listDataService = ServiceFactory.GetListDataService(ctx);
                try
                {
                    // The fragment is forwarded unchanged.
                    return listDataService.GetAllRecordsCount(ctx, fromAndWhereSQL);
                }
                finally
                {
                    ServiceFactory.CloseService(listDataService);
                }
            }
        }

        /// <summary>
        /// 获取数据总数
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="fromAndWhereSQL">from和where语句</param>
        /// <param name="sqlParams">参数化查询参数列表</param>
        /// <returns></returns>
        public static int GetAllRecordsCount(Context ctx, string fromAndWhereSQL, List<SqlParam> sqlParams)
        {
            {
                // Parameterized form of the count, for fragments whose WHERE clause refers to
                // parameters in sqlParams.
                ctx = GetQueryDbContext(ctx);
                IListDataServices listDataService = ServiceFactory.GetListDataService(ctx);
                try
                {
                    // Fragment and parameter list are passed together, so the parameter names in
                    // the fragment must match the list.
                    return listDataService.GetAllRecordsCount(ctx, fromAndWhereSQL, sqlParams);
                }
                finally
                {
                    ServiceFactory.CloseService(listDataService);
                }
            }
        }

        /// <summary>
        /// 尝试删除表
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="tableName">表名</param>
        /// <returns></returns>
        public static bool TryDropTable(Context ctx, string tableName)
        {
            // Opens the service even when the name turns out to be empty, so the finally still
            // closes it on the early return below.
            ctx = GetQueryDbContext(ctx);
            IListDataServices listDataService = ServiceFactory.GetListDataService(ctx);
            try
            {
                // A null or empty name skips the drop entirely.
                if (!String.IsNullOrEmpty(tableName))
                {
                    return listDataService.DropTable(ctx, tableName);
                }
                // An empty name counts as success and returns true, not false.
                return true;
            }
            finally
            {
                ServiceFactory.CloseService(listDataService);
            }
        }

        /// <summary>
        /// 尝试删除所有临时表
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="tableNames">表名</param>
        /// <returns></returns>
        public static bool TryDropAllTable(Context ctx, List<string> tableNames)
        {
            // Unlike the other drop methods, this one uses the database service from
            // ServiceFactory.GetDBService and removes the names through DeleteTemporaryTableName,
            // passing them as an array.
            ctx = GetQueryDbContext(ctx);
            IDBService dbService = ServiceFactory.GetDBService(ctx);
            try
            {
                // A null list means nothing to remove and returns true; an empty list still goes
                // to the service as an empty array.
                if (tableNames != null)
                {
                    tableNames.ToArray();
                    // The result of DeleteTemporaryTableName is returned as the method's result.
                    return dbService.DeleteTemporaryTableName(ctx, tableNames.ToArray());
                }
                return true;
            }
            finally
            {
                // The database service is closed with the same CloseService call used for list
                // services.
                ServiceFactory.CloseService(dbService);
            }
        }

        /// <summary>
        /// 删除表
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="tableName">表名</param>
        /// <returns></returns>
        public static bool DropTable(Context ctx, string tableName)
        {
            // Same checks and results as TryDropTable: an empty or null name returns true,
            // otherwise the service's DropTable result is returned.
            ctx = GetQueryDbContext(ctx);
            IListDataServices listDataService = ServiceFactory.GetListDataService(ctx);
            try
            {
                if (!String.IsNullOrEmpty(tableName))
                {
                    // Exceptions from DropTable are not caught here and reach the caller after the
                    // service is closed.
                    return listDataService.DropTable(ctx, tableName);
                }
                return true;
            }
            finally
            {
                ServiceFactory.CloseService(listDataService);
            }
        }

        /// <summary>
        /// 删除所有临时表
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="tableNames">表名集合</param>
        /// <returns></returns>
        public static bool DropAllTable(Context ctx, List<string> tableNames)
        {
            // Drops a list of tables through the list service, passing the List itself rather than
            // an array.
            ctx = GetQueryDbContext(ctx);
            IListDataServices listDataService = ServiceFactory.GetListDataService(ctx);
            try
            {
                // Only null is screened out; an empty list is forwarded to DropAllTable, and a
                // null list returns true.
                if (tableNames != null)
                {
                    return listDataService.DropAllTable(ctx, tableNames);
                }
                return true;
            }
            finally
            {
                ServiceFactory.CloseService(listDataService);
            }
        }

        /// <summary>
        /// 执行批处理
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="sqlArray">sql数组</param>
        /// <returns></returns>
        public static bool ExecuteBatch(Context ctx, List<string> sqlArray)
        {
            // The service is created before the argument check, so even the early return below
            // passes through the finally and closes it.
            ctx = GetQueryDbContext(ctx);
            IListDataServices listDataService = ServiceFactory.GetListDataService(ctx);
            try
            {
                // A null or empty batch returns false, which differs from the drop methods, where
                // missing input returns true.
                if (sqlArray == null || sqlArray.Count == 0)
                {
                    return false;
                }
                // The whole list goes to the service in one call; the statements are not split or
                // checked here.
                return listDataService.ExecuteBatch(ctx, sqlArray);
            }
            finally
            {
                ServiceFactory.CloseService(listDataService);
            }
        }

        /// <summary>
        /// 获取多个表的行数
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="tableName">表名</param>
        /// <param name="pk">ID</param>
        /// <returns></returns>
        public static Dictionary<string, int> GetRowCount(Context ctx, string tableName, string pk)
        {
            // Returns a dictionary of counts keyed by string for the named table and key column;
            // pk is not checked and may reach the service as null.
            ctx = GetQueryDbContext(ctx);
            IListDataServices listDataService = ServiceFactory.GetListDataService(ctx);
            try
            {
                // An empty or null table name returns null instead of an empty dictionary, so
                // callers must check for null.
                if (!String.IsNullOrEmpty(tableName))
                {
                    return listDataService.GetRowCount(ctx, tableName, pk);
                }
                return null;
            }
            finally
            {
                ServiceFactory.CloseService(listDataService);
            }
        }

        /// <summary>
        /// 获取分组信息
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="tableName">临时表名</param>
        /// <param name="groupRows">分组行集合</param>
        /// <returns></returns>
        public static DynamicObjectCollection GetGroupInfo(Context ctx, string tableName, string groupRows)
        {
            // Asks the service for group information from the named table, using groupRows as
            // given.
            ctx = GetQueryDbContext(ctx);
            IListDataServices listDataService = ServiceFactory.GetListDataService(ctx);
            try
            {
                // With no table name the result is null, not an empty collection.
                if (!String.IsNullOrEmpty(tableName))
                {
                    return listDataService.GetGroupInfo(ctx, tableName, groupRows);
                }
                return null;
            }
            finally
            {
                ServiceFactory.CloseService(listDataService);
            }
        }

        /// <summary>
        /// 通过分组sql方式，获取数据库权限下的分组数据。将返回包含权限信息的树状分组信息
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="groupId">分组标识</param>
        /// <param name="filter">根据名词过滤分组,此处可以暂时不使用该参数</param>
        /// <param name="groupField">分组属性</param>
        /// <remarks>
        /// 本来分组过滤使用关键字过滤,但是关键字不能屏蔽字段差异,暂时无法提供过滤机制,本次没有开发过滤机制
        /// </remarks>
        /// <returns>包含权限信息的树状分组集合</returns>
        [Obsolete("此方法已弃用，不支持分组权限，请使用GetGroupNodesByPermission")]
        public static List<TreeNode> GetGroupNodes(Context ctx,string groupId, string filter, GroupField groupField)
        {
            // Marked obsolete; groupField must not be null, because its TableName is read directly
            // below and a null would throw before the service is called.
            ctx = GetQueryDbContext(ctx);
            IListDataServices listDataService = ServiceFactory.GetListDataService(ctx);
            try
            {
                // An empty TableName on the group field returns null instead of calling the
                // service.
                if (!String.IsNullOrEmpty(groupField.TableName))
                {
                    return listDataService.GetGroupNodes(ctx, groupId, filter, groupField);
                }
                return null;
            }
            finally
            {
                ServiceFactory.CloseService(listDataService);
            }
        }

        /// <summary>
        /// 获取分组子节点；包含权限，以及搜索过滤信息；
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="groupTreeParameter">分组树参数，包含分组字段元数据，子节点父Id项，以及权限参数</param>
        /// <returns>树视图节点列表</returns> 
        public static List<TreeNode> GetGroupNodesByPermission(Context ctx, GroupTreeParameter groupTreeParameter)
        {
            // Validates both the parameter object and its GroupField; either being null throws
            // KDException with the message "argument is null" and an empty first argument.
            if (groupTreeParameter == null || groupTreeParameter.GroupField == null)
            {
                // This check runs before any service work, so nothing needs closing on this path.
                throw new KDException(string.Empty, "argument is null");
            }
            // The group field is held so its DisplayType can choose how node text is built below.
            GroupField group = groupTreeParameter.GroupField;
            // The context is passed to PermissionServiceHelper unchanged; GetQueryDbContext is not
            // applied on this path.
            List<GroupTreeNodeInfo> treeNodeInfoList = PermissionServiceHelper.GetGroupTreeChildNodes(ctx, groupTreeParameter);
            // DisplayType is cast to GroupFieldDisplayType; any value that matches no named case
            // falls to the default format in GetTreeFromGroupList.
            List<TreeNode> list = GetTreeFromGroupList(treeNodeInfoList, (GroupField.GroupFieldDisplayType)group.DisplayType);
            return list;
        }

        /// <summary>
        /// 搜索分组部分地址码匹配的分组节点数据；包含权限过滤；
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="groupTreeQueryParameter">分组数查询参数，包含输入查询值</param>
        /// <returns>包含权限信息的树视图节点列表</returns>
        public static List<TreeNode> SearchGroupTreeNodes(Context ctx, GroupTreeQueryParameter groupTreeQueryParameter)
        {
            // Same argument check and exception as GetGroupNodesByPermission.
            if (groupTreeQueryParameter == null || groupTreeQueryParameter.GroupField == null)
            {
                throw new KDException(string.Empty, "argument is null");
            }
            GroupField group = groupTreeQueryParameter.GroupField;
            // Rows come from GetGroupTreeNodes, which takes the query parameter with its search
            // value; conversion is the same as for child nodes.
            List<GroupTreeNodeInfo> treeNodeInfoList = PermissionServiceHelper.GetGroupTreeNodes(ctx, groupTreeQueryParameter);
            List<TreeNode> list = GetTreeFromGroupList(treeNodeInfoList, (GroupField.GroupFieldDisplayType)group.DisplayType);
            return list;
        }

        /// <summary>
        /// 按输入的分组查询值，返回整棵子树形态的节点列表
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="groupTreeQueryParameter">分组查询参数，包含权限参数</param>
        /// <returns>树视图节点列表</returns>
        public static List<TreeNode> GetFullPathGroupNodes(Context ctx, GroupTreeQueryParameter groupTreeQueryParameter)
        {
            // Same argument check and exception as the other group-tree methods.
            if (groupTreeQueryParameter == null || groupTreeQueryParameter.GroupField == null)
            {
                throw new KDException(string.Empty, "argument is null");
            }
            GroupField group = groupTreeQueryParameter.GroupField;
            // Rows come from GetGroupTreeFullPathNodes for a single query parameter.
            List<GroupTreeNodeInfo> treeNodeInfoList = PermissionServiceHelper.GetGroupTreeFullPathNodes(ctx, groupTreeQueryParameter);
            List<TreeNode> list = GetTreeFromGroupList(treeNodeInfoList, (GroupField.GroupFieldDisplayType)group.DisplayType);
            return list;
        }

        /// <summary>
        /// 通过地址码输入值寻找分组完整地址码节点数据；地址码；支持批量；
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="groupTreeQueryParameter">分组查询参数，支持设置值集合</param>
        /// <returns>树视图节点列表，只有一个地址码路径集合</returns>
        public static List<TreeNode> BatchGetFullPathGroupNodes(Context ctx, GroupFullPathQueryParameter groupTreeQueryParameter)
        {
            // Same argument check, applied to the batch query parameter type.
            if (groupTreeQueryParameter == null || groupTreeQueryParameter.GroupField == null)
            {
                throw new KDException(string.Empty, "argument is null");
            }
            GroupField group = groupTreeQueryParameter.GroupField;
            // Calls GetGroupTreeFullPathNodes with a GroupFullPathQueryParameter, so overload
            // resolution picks the batch form of the helper method by parameter type.
            List<GroupTreeNodeInfo> treeNodeInfoList = PermissionServiceHelper.GetGroupTreeFullPathNodes(ctx, groupTreeQueryParameter);
            List<TreeNode> list = GetTreeFromGroupList(treeNodeInfoList, (GroupField.GroupFieldDisplayType)group.DisplayType);
            return list;
        }

        /// <summary>
        /// 将分组相关的视图节点转换为树视图节点
        /// </summary>
        /// <param name="groupTreeNodes">分组相关的视图节点</param>
        /// <param name="displayType">显示类型</param>
        /// <returns></returns>
        private static List<TreeNode> GetTreeFromGroupList(List<GroupTreeNodeInfo> groupTreeNodes,GroupField.GroupFieldDisplayType displayType)
        {
            // The list is created first, so a null input yields an empty list rather than null;
            // callers of the group-tree methods never receive null from this step.
            List<TreeNode> treeNodes = new List<TreeNode>();
            if (groupTreeNodes == null)
            {
                return treeNodes;
            }

            // Nodes keep the order of the input rows; no sorting or nesting happens here, and
            // parent links are left in parentid.
            foreach (var item in groupTreeNodes)
            {

                // text is assigned in every switch branch, including default, so it is always set
                // before the node is built.
                string text;
                // 根据设置来设置显示值
                switch (displayType)
                {
                    // 编码-名称
                    case GroupField.GroupFieldDisplayType.Default: 
                        // Builds "number(name)"; for Number "01" and Name "Raw" the text is
                        // "01(Raw)". A null Name gives "01()".
                        text = string.Format("{0}({1})", item.Number, item.Name);
                        break;
                    // 名称
                    case GroupField.GroupFieldDisplayType.Name:
                        // Name only; a null Name gives a node with null text.
                        text = item.Name;
                        break;
                    // 编码
                    case GroupField.GroupFieldDisplayType.Number:
                        // Number only, with the same null behaviour as the name case.
                        text = item.Number;
                        break;
                    // Any display type not matched above uses the same number(name) format as
                    // Default.
                    default:
                        text = string.Format("{0}({1})", item.Number, item.Name);
                        break;
                }
                // children is left null, so each node is flat and the tree is rebuilt from id and
                // parentid. Id and ParentId are turned into strings with ToString.
                treeNodes.Add(new TreeNode()
                {
                    children = null,
                    id = item.Id.ToString(),
                    parentid = item.ParentId.ToString(),
                    text = text,
                    Style = item.IsRuleValid ? string.Empty : "invalid",
                    cls = item.HasChild ? "parentnode" : null,
                    // 附加扩展信息
                    Number = item.Number,
                    Name = item.Name,
                    FullParentPath = item.FullParentPath,
                    FullParentNamePath = item.FullParentNamePath,
                });
            }
            return treeNodes;
        }

        /// <summary>
        /// 获取分组数据节点树
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="groupId">分组标识</param>
        /// <param name="tableName">包含分组数据列的临时组织表</param>
        /// <param name="filter">过滤用</param>
        /// <param name="sortType">排序方式</param>
        /// <remarks>
        /// 本来分组过滤使用关键字过滤,但是关键字不能屏蔽字段差异,暂时无法提供过滤机制,本次没有开发过滤机制
        /// 临时表中包含了分组信息
        /// </remarks>
        /// <returns>树节点集合</returns>
        public static List<TreeNode> GetGroupNodes(Context ctx, string groupId, string tableName,string filter, GroupField.GroupFieldSortType sortType)
        {
            // Reads group nodes from a table that already holds the group columns; sortType is
            // forwarded so the service orders the nodes.
            ctx = GetQueryDbContext(ctx);
            IListDataServices listDataService = ServiceFactory.GetListDataService(ctx);
            try
            {
                // An empty table name returns null rather than an empty list.
                if (!String.IsNullOrEmpty(tableName))
                {
                    return listDataService.GetGroupNodes(ctx, groupId, tableName, filter,sortType);
                }
                return null;
            }
            finally
            {
                ServiceFactory.CloseService(listDataService);
            }
        }

        /// <summary>
        /// 获取分组数据节点树
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="groupId">分组标识</param>
        /// <param name="tableName">包含分组数据列的临时组织表</param>
        /// <param name="filter">过滤用</param>
        /// <remarks>
        /// 本来分组过滤使用关键字过滤,但是关键字不能屏蔽字段差异,暂时无法提供过滤机制,本次没有开发过滤机制
        /// 临时表中包含了分组信息
        /// </remarks>
        /// <returns>树节点集合</returns>
        [Obsolete("此方法不支持分组排序，不建议再使用，推荐使用支持排序的版本")]
        public static List<TreeNode> GetGroupNodes(Context ctx, string groupId, string tableName, string filter)
        {
            // Obsolete overload without sortType; it keeps the same table-name check and null
            // result.
            ctx = GetQueryDbContext(ctx);
            IListDataServices listDataService = ServiceFactory.GetListDataService(ctx);
            try
            {
                if (!String.IsNullOrEmpty(tableName))
                {
                    // Calls the service overload that takes no sort type.
                    return listDataService.GetGroupNodes(ctx, groupId, tableName, filter);
                }
                return null;
            }
            finally
            {
                ServiceFactory.CloseService(listDataService);
            }
        }

        /// <summary>
        /// 根据业务模型及当前选中节点，获取树上的树节点
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="businessInfo">业务模型</param>
        /// <param name="currentId">当前父Id</param>
        /// <returns></returns>
        public static List<TreeNode> GetTreeViewChildNodes(Context ctx, BusinessInfo businessInfo, string currentId)
        {
            // The returned context is used both to get the service and as the first argument of
            // the service call.
            ctx = ctx.GetQueryDBContext();
            IListDataServices listDataService = ServiceFactory.GetListDataService(ctx);
            try
            {
                // businessInfo and currentId are passed through with no null checks.
                return listDataService.GetTreeViewChildNodes(ctx, businessInfo, currentId);
            }
            finally
            {
                ServiceFactory.CloseService(listDataService);
            }
        }

        /// <summary>
        /// 搜索树上的节点，如果找到父节点，则返回该父节点列表，找不到父节点返回null
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="businessInfo">业务模型</param>
        /// <param name="baseField">字段模型</param>
        /// <param name="currentId">当前父Id</param>
        /// <param name="value">查询值</param>
        /// <returns></returns>
        public static List<TreeNode> SearchTreeViewChildNodes(Context ctx, BusinessInfo businessInfo, BaseDataField baseField, string currentId, string value)
        {
            // Searches child nodes under currentId for value; the returned list comes directly
            // from the service, so any null result reaches the caller unchanged.
            ctx = GetQueryDbContext(ctx);
            IListDataServices listDataService = ServiceFactory.GetListDataService(ctx);
            try
            {
                return listDataService.SearchTreeViewChildNodes(ctx, businessInfo, baseField, currentId, value);
            }
            finally
            {
                ServiceFactory.CloseService(listDataService);
            }
        }

        /// <summary>
        /// 搜索指定的基础资料节点
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="businessInfo">业务模型</param>
        /// <param name="baseField">字段模型</param>
        /// <param name="value">查询值</param>
        /// <returns></returns>
        public static List<TreeNode> SearchBaseDataNodes(Context ctx, BusinessInfo businessInfo, BaseDataField baseField, string value)
        {
            // Searches base-data nodes for value across the given business model and field, with
            // no checks here.
            ctx = GetQueryDbContext(ctx);
            IListDataServices listDataService = ServiceFactory.GetListDataService(ctx);
            try
            {
                return listDataService.SearchBaseDataNodes(ctx, businessInfo, baseField, value);
            }
            finally
            {
                ServiceFactory.CloseService(listDataService);
            }
        }

        /// <summary>
        /// 获取基础资料树节点
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="queryPara">查询参数</param>
        /// <returns></returns>
        public static List<TreeNode> GetBaseDataNodes(Context ctx, Kingdee.BOS.Core.Objects.BaseData.BaseDataQueryObject queryPara)
        {
            // Query-object form of the base-data node lookup; the whole queryPara is forwarded.
            ctx = GetQueryDbContext(ctx);
            IListDataServices listDataService = ServiceFactory.GetListDataService(ctx);
            try
            {
                return listDataService.GetBaseDataNodes(ctx, queryPara);
            }
            finally
            {
                ServiceFactory.CloseService(listDataService);
            }
        }


        /// <summary>
        /// 获取基础资料树节点
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="businessInfo">业务模型</param>
        /// <param name="baseField">字段模型</param>
        /// <param name="startIndex">开始行</param>
        /// <param name="limit">每页行数</param>
        /// <param name="queryValue">查询值</param>
        /// <returns></returns>
        public static List<TreeNode> GetBaseDataNodes(Context ctx, BusinessInfo businessInfo, BaseDataField baseField, int startIndex, int limit, string queryValue)
        {
            // Paged form: startIndex and limit are forwarded unchanged, so their base and bounds
            // are whatever the service expects.
            ctx = GetQueryDbContext(ctx);
            IListDataServices listDataService = ServiceFactory.GetListDataService(ctx);
            try
            {
                return listDataService.GetBaseDataNodes(ctx, businessInfo, baseField, startIndex, limit, queryValue);
            }
            finally
            {
                ServiceFactory.CloseService(listDataService);
            }
        }

        /// <summary>
        /// 在数据库中，通过键值查询Value的所有信息
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="tablename">表名</param>
        /// <param name="key">键</param>
        /// <param name="value">值</param>
        /// <returns></returns>
        public static DataTable FastLocate(Context ctx, string tablename, string key, object value)
        {
            // Returns a DataTable from the named table matched on key and value; only the table
            // name is checked, and key or value may reach the service as null.
            ctx = GetQueryDbContext(ctx);
            IListDataServices listDataService = ServiceFactory.GetListDataService(ctx);
            try
            {
                if (!String.IsNullOrEmpty(tablename))
                {
                    return listDataService.FastLocate(ctx, tablename, key, value);
                }
                // An empty table name returns null rather than an empty DataTable.
                return null;
            }
            finally
            {
                ServiceFactory.CloseService(listDataService);
            }
        }

        /// <summary>
        /// 获取高亮显示格式信息
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="formid">formid</param>
        /// <returns></returns>
        public static List<FormatCondition> GetFormateInfo(Context ctx, string formid)
        {
            // Returns format conditions for the given form id; an empty or null id returns null
            // without calling the service.
            ctx = GetQueryDbContext(ctx);
            IListDataServices listDataService = ServiceFactory.GetListDataService(ctx);
            try
            {
                if (!String.IsNullOrEmpty(formid))
                {
                    return listDataService.GetFormateInfo(ctx, formid);
                }
                return null;
            }
            finally
            {
                ServiceFactory.CloseService(listDataService);
            }
        }

        /// <summary>
        /// 删除指定表中Id集合包含的记录
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="tableName">表名</param>
        /// <param name="primaryKey">主键列名</param>
        /// <param name="primaryKeyValue">primaryKeyValue主键值集合</param>
        public static void DeleteTableRows(Context ctx, string tableName, string primaryKey, string[] primaryKeyValue)
        {
            // Deletes rows whose key column matches the given values; no argument is checked here,
            // so null or empty arrays reach the service as given, and the method returns nothing.
            ctx = GetQueryDbContext(ctx);
            IListDataServices listDataService = ServiceFactory.GetListDataService(ctx);
            try
            {
                listDataService.DeleteTableRows(ctx, tableName, primaryKey, primaryKeyValue);
            }
            finally
            {
                ServiceFactory.CloseService(listDataService);
            }
        }

        /// <summary>
        /// 获取指表的指定列的集合
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="tableName">表名</param>
        /// <param name="primaryKey">主键列名</param>
        /// <returns>主键列</returns>
        public static object[] GetIds(Context ctx, string tableName, string primaryKey)
        {
            // Returns the values of the named column from the table as an object array taken
            // directly from the service.
            ctx = GetQueryDbContext(ctx);
            IListDataServices listDataService = ServiceFactory.GetListDataService(ctx);
            try
            {
                return listDataService.GetIds(ctx, tableName, primaryKey);
            }
            finally
            {
                ServiceFactory.CloseService(listDataService);
            }
        }

        /// <summary>
        /// 获取指定Id的动态数据集合
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="tableName">表名</param>
        /// <param name="businessInfo">业务模型</param>
        /// <param name="primaryKey">主键</param>
        /// <returns>返回符合主键的动态数据集合</returns>
        public static DynamicObject[] GetObjData(Context ctx, string tableName, BusinessInfo businessInfo, string primaryKey)
        {
            // Returns DynamicObject rows read from the table and shaped by businessInfo, keyed on
            // primaryKey.
            ctx = GetQueryDbContext(ctx);
            IListDataServices listDataService = ServiceFactory.GetListDataService(ctx);
            try
            {
                return listDataService.GetObjData(ctx, tableName, businessInfo, primaryKey);
            }
            finally
            {
                ServiceFactory.CloseService(listDataService);
            }
        }
  
        /// <summary>
        /// 获取分组节点的显示信息
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="group">分组元</param>
        /// <param name="nodeIds">节点Ids</param>
        /// <returns>分组节点集合</returns>
        public static List<Kingdee.BOS.Core.Objects.SqlBuilder.GroupNodeInfo> GetGroupNodeInfo(Context ctx, FormGroup group,object[] nodeIds)
        {
            // Passes the form group and node ids to the service and returns its list of group node
            // details unchanged.
            ctx = GetQueryDbContext(ctx);
            IListDataServices listDataService = ServiceFactory.GetListDataService(ctx);
            try
            {
                return listDataService.GetGroupNodeInfo(ctx,group,nodeIds);
            }
            finally
            {
                ServiceFactory.CloseService(listDataService);
            }
        }
    }
}
