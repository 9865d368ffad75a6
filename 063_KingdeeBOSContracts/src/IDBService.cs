using System;
using System.Collections.Generic;   
using System.Data;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DbSchema;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Contracts
{
	/// <summary>
	///  数据库访问服务
	/// </summary>
    public interface IDBService
    {
        #region SQL操作

        #region 返回IDateReader或DataSet
        /// <summary>
        /// 执行数据库查询，返回IDataReader
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="strSQL">SQL语句</param>
        /// <returns>IDataReader结果集</returns>
        [Obsolete("远程处理，严禁使用。请改用ExecuteDynamicObject")]
        IDataReader ExecuteReader(Context ctx, string strSQL);

		/// <summary>
		/// 执行数据库查询，返回IDataReader
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="strSQL">SQL语句</param>
		/// <param name="paramList">SQL参数对象</param>
		/// <returns>IDataReader结果集</returns>
        IDataReader ExecuteReader(Context ctx, string strSQL, List<SqlParam> paramList);

        /// <summary>
        /// 执行数据库查询，以DataSet格式返回结果
        /// 请尽量不要频繁大量的使用DataSet，应该使用DynamicObject，对业务层的面向对象编写进行支持
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="strSQL">SQL语句</param>
        [Obsolete("远程处理，严禁使用。请改用ExecuteDynamicObject")]
        DataSet ExecuteDataSet(Context ctx, string strSQL);

        /// <summary>
        /// 批量执行SQL语句，返回DataSet格式，每个DataTable以tableNames匹配
        /// 请尽量不要频繁大量的使用DataSet，应该使用DynamicObject，对业务层的面向对象编写进行支持
        /// </summary>
        /// <param name="ctx">请求上下文</param>
        /// <param name="sqlArray">SQL语句数组集合</param>
        /// <param name="tableNames">返回结果数据表名称集合</param>
        /// <returns>DataSet</returns>
        DataSet ExecuteDataSet(Context ctx, List<string> sqlArray, string[] tableNames);

		/// <summary>
		/// 执行带参数的数据库查询，以DataSet格式返回结果
		/// 请尽量不要频繁大量的使用DataSet，应该使用DynamicObject，对业务层的面向对象编写进行支持
		/// </summary>
		/// <param name="ctx">请求上下文</param>
		/// <param name="strSQL">SQL语句</param>
		/// <param name="paramList">复合ADO.NET格式的参数对象</param>
		/// <returns>DataSet</returns>
        DataSet ExecuteDataSet(Context ctx, string strSQL, List<SqlParam> paramList);
        #endregion

        #region 更新
        /// <summary>
        /// 批量执行更新，如果出现错误，则进行全部还原
        /// </summary>
        /// <remarks>
        /// 效率较下面的执行少量Insert语句效率高
        /// </remarks>
        /// <param name="ctx">请求上下文</param>
        /// <param name="strSQL">SQL语句，适用于执行二个以上Insert语句</param>
        /// <returns>可更新的行数</returns>
        int Execute(Context ctx, string strSQL);

		/// <summary>
		/// 支持带参数的方式批量执行更新，如果出现错误，则进行全部还原
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="strSQL">带参数的SQL语句，适用于执行二个以上Insert语句</param>
		/// <param name="paramList">SQL参数集合</param>
		/// <returns></returns>
        int Execute(Context ctx, string strSQL, List<SqlParam> paramList);

		/// <summary>
		/// 使用多条SQL语句批量执行，如果出现错误，则进行全部还原
		/// </summary>
		/// <remarks>
		/// 效率较下面的执行少量Insert语句效率高
		/// </remarks>
		/// <param name="ctx">请求上下文</param>
		/// <param name="sqlArray">SQL语句数组集合</param>
		/// <returns>更新行数</returns>
        int ExecuteBatch(Context ctx, List<string> sqlArray);

        /// <summary>
        /// 批量执行参数化SQL (each statement with its own parameters, in one transaction)
        /// </summary>
        /// <returns>更新行数</returns>
        int ExecuteBatch(Context ctx, List<Kingdee.BOS.App.Data.SqlObject> sqlObjects);

        /// <summary>
        /// 使用多条SQL语句批量执行(带执行超时时间设置)，如果出现错误，则进行全部还原
        /// </summary>
        /// <param name="ctx">请求上下文</param>
        /// <param name="sqlArray">SQL语句数组集合</param>
        /// <param name="commandTimeout">执行超时时间设置</param>
        /// <returns>更新行数</returns>
        int ExecuteBatchWithTime(Context ctx, List<string> sqlArray, int commandTimeout);

        /// <summary>
        /// 支持带参数的方式批量执行更新(带执行超时时间设置)，如果出现错误，则进行全部还原
        /// </summary>
        /// <param name="ctx">请求上下文</param>
        /// <param name="strSQL">带参数的SQL语句，适用于执行二个以上Insert语句</param>
        /// <param name="paramList">SQL参数集合</param>
        /// <param name="commandTimeout">执行超时时间设置</param>
        /// <returns>更新行数</returns>
        int ExecuteWithTime(Context ctx, string strSQL, IEnumerable<SqlParam> paramList, int commandTimeout);
        #endregion
        #endregion SQL操作

        #region 返回动态对象
        /// <summary>
        /// 执行SQL并返回动态对象集合
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="strSQL"></param>
        /// <param name="dt">实体类型，如果查找实体类型为动态对象类型</param>
        /// <param name="propertyTypeMaps">显示指定列的输出类型，如果未找到将使用默认类型</param>
        /// <param name="cmdType">SQL命令格式</param>
        /// <param name="paramList">SQL参数对象</param>
        /// <returns></returns>
		DynamicObjectCollection ExecuteDynamicObject(Context ctx, string strSQL, IDataEntityType dt = null, IDictionary<string, Type> propertyTypeMaps = null, CommandType cmdType = CommandType.Text, params SqlParam[] paramList);
        #endregion

        #region 大批量插入和序号生成
        /// <summary>
        /// 批量插入记录
        /// </summary>
        /// <param name="ctx">请求上下文</param>
        /// <param name="InsertstrSql">insert into 语句与参数化字段列表</param>
        /// <param name="CreateSql">从源数据库（服务器）创建目标表的SQL语句</param>
        /// <param name="dt">datatble源数据批量插入记录</param>
        void BulkInserts(Context ctx, string InsertstrSql, string CreateSql, DataTable dt);

        /// <summary>
        /// 根据提供的key值获得已经定义了的序号(本方法返回值为Int32 )；
        /// 序号用注册表达式声明，如 'FID'
        /// </summary>
        /// <remarks>注册表达式 ～
        /// 1、Key与序号注册表达式必须对应
        ///   如注册表达式为 'FID'，那么Key就一定是FID；
        /// 2、一行记录的Key不能为空；
        /// 3、多个序号可用分隔号隔开，如 'FID','FNUMBER'
        /// 4、如果未定义Key，便会自动定义缺省值；
        ///    如Key为'DT'，便会自动定义 'DT'
        /// 本方法的DBService的键
        /// @key  需要序号生成器生成的属性名 
        /// @count 一次性需要生成的序号数量
        /// </remarks>
        /// <param name="ctx">请求上下文</param>
        /// <param name="key">序列生成器的键名（系统注册的注册表达式）</param>
        /// <param name="count">一次性生成的序列数</param>
        /// <returns>对应键的序列值</returns>
        int[] GetSequenceInt32(Context ctx, string key, int count);

        /// <summary>
        /// 根据提供的key值获得已经定义了的序号,以long提高范围
        /// 根据提供的key值获得已经定义了的序号(本方法返回值为Int64 )；
        /// 序号用注册表达式声明，如 'FID'
        /// </summary>
        /// <remarks>注册表达式 ～
        /// 1、Key与序号注册表达式必须对应
        ///   如注册表达式为 'FID'，那么Key就一定是FID；
        /// 2、一行记录的Key不能为空；
        /// 3、多个序号可用分隔号隔开，如 'FID','FNUMBER'
        /// 4、如果未定义Key，便会自动定义缺省值；
        ///    如Key为'DT'，便会自动定义 'DT'
        /// 本方法的DBService的键
        /// @key  需要序号生成器生成的属性名 
        /// @count 一次性需要生成的序号数量
        /// </remarks>
        /// <param name="ctx">请求上下文</param>
        /// <param name="key">序列生成器的键名（系统注册的注册表达式）</param>
        /// <param name="count">一次性生成的序列数</param>
        /// <returns>对应键的序列值</returns>
        IEnumerable<long> GetSequenceInt64(Context ctx, string key, int count);

        /// <summary>
        /// 获得基础资料的序号，返回值为Int32 
        /// </summary>
        /// <remarks>
        /// 本方法的DBService的键
        /// @key  需要序号生成器生成的属性名 
        /// @count 一次性需要生成的序号数量
        /// </remarks>
        /// <param name="ctx">请求上下文</param>
        /// <param name="count">序列生成数球</param>
        /// <returns>基础资料序列号</returns>
        int[] GetBaseDataSequenceInt32(Context ctx, int count);

        /// <summary>
        /// 获得基础资料的序号，返回值为Int64
        /// </summary>
        /// <remarks>
        /// 本方法的DBService的键
        /// @key  需要序号生成器生成的属性名 
        /// @count 一次性需要生成的序号数量
        /// </remarks>
        /// <param name="ctx">请求上下文</param>
        /// <param name="count">序列生成数球</param>
        /// <returns>基础资料序列号</returns>
        IEnumerable<long> GetBaseDataSequenceInt64(Context ctx, int count); 

        /// <summary>
        /// 获得系统GUID,ObjectID
        /// 本方法的DBService的键
        /// @key   
        /// @count
        /// </summary>
        /// <returns></returns>
        string[] GetSequenceString(int count);

        #endregion

        #region 元数据检查
        /// <summary>
        /// 检查指定的表是否存在
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tableName">表名</param>
        /// <returns>True or false</returns>
        bool IsExistTable(Context ctx, string tableName);

        /// <summary>
        /// 检查指定的视图是否存在
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="ViewName">视图名</param>
        /// <returns>True or false</returns>
        bool IsExistView(Context ctx, string ViewName);
        #endregion

        #region 数据加载
        /// <summary>
        /// 自动设置主数据数据包的主键属性，包括内码和单据编码
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="obj">动态实体数据数组</param>
        /// <param name="dynamicObjectType">实体类型</param>
        void AutoSetPrimaryKey(Context ctx, DynamicObject[] obj, DynamicObjectType dynamicObjectType);

        /// <summary>
        /// 校验指定数据表的序号并在需要时创建
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tableName">数据表</param>
        /// <param name="bIsInt32">序号是否为Int32</param>
        void VerifyAndCreateSequence(Context ctx, string tableName, bool bIsInt32);

        /// <summary>
        /// 通过从缓存中获取的实体类型，自动加载引用的相关对象
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dataEntities">要求数据库加载引用属性的数据包</param>
        /// <param name="dt">指定的数据包类型</param>
        /// <param name="bLoadOnlyDbProperty">是否只加载数据表对应的引用属性，还是加载所有引用（连同跨表多级引用）则设置为false，默认true只加载DB属性</param>
        void LoadReferenceObject(Context ctx, DynamicObject[] dataEntities, DynamicObjectType dt, bool bLoadOnlyDbProperty = true);

        /// <summary>
        /// 通过从数据库中查询加载，自动加载引用的相关对象
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dataEntities">要求数据库加载引用属性的数据包</param>
        /// <param name="dt">指定的数据包类型</param>
        /// <param name="bLoadOnlyDbProperty">是否只加载数据表对应的引用属性，还是加载所有引用（连同跨表多级引用）则设置为false，默认true只加载DB属性</param>
        void LoadReferenceObjectNoCache(Context ctx, DynamicObject[] dataEntities, DynamicObjectType dt, bool bLoadOnlyDbProperty);
        #endregion

        #region 临时表管理
        /// <summary>
        /// 创建临时表（临时表名表名前缀：自动附加操作员和其它信息，2个#号开头）
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns>临时表</returns>
        string CreateTemporaryTableName(Context ctx);

        /// <summary>
        /// 批量创建临时表名
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        string[] CreateTemporaryTableName(Context ctx, int count);

        /// <summary>
        /// 通过约定的数组前缀，生成创建的临时表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="prefixItems">字符串数组的表名前缀</param>
        /// <param name="prefixAsTableName">是否直接以指定前缀最为确切的表名，如之前传入表名为：tmp1，则创建的表名直接为：tmp1，否则将追加操作员等信息</param>
        /// <returns></returns>
        Dictionary<string, string> CreateTemporaryTableName(Context ctx, string[] prefixItems, bool prefixAsTableName = false);

        /// <summary>
        /// 批量删除临时表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tablenames"></param>
        /// <returns></returns>
        bool DeleteTemporaryTableName(Context ctx, string[] tablenames);

        /// <summary>
        /// 创建当前会话(Session)临时表，当前会话结束后，临时表自动清理
        /// </summary>
        /// <param name="ctx">请求上下文</param>
        /// <param name="tableName">临时表名</param>
        /// <param name="creatSql">创建临时表的SQL语句，表类型为本地SQL方言，仅限于Create  Table的SQL语句</param>
        string CreateSessionTemplateTable(Context ctx, string tableName, string creatSql);

        /// <summary>
        /// 删除当前会话所创建的临时表
        /// </summary>
        /// <param name="ctx">请求上下文</param>
        /// <param name="tableName">临时表名</param>
        void DropSessionTemplateTable(Context ctx, string tableName);
        #endregion

        #region Query支持
        /// <summary>
        /// 执行SQL并返回动态对象集合
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="strSQL"></param>
        /// <param name="dt">实体类型，如果查找实体类型为动态对象类型</param>
        /// <param name="propertyTypeMaps">显示指定列的输出类型，如果未找到将使用默认类型</param>
        /// <param name="cmdType">SQL命令格式</param>
        /// <param name="paramList">SQL参数对象</param>
        /// <returns></returns>
        DynamicObjectCollection ExecuteDynamicObjectInQuery(Context ctx, string strSQL, string strTempTableName, Array fIds, IDataEntityType dt = null, IDictionary<string, Type> propertyTypeMaps = null, CommandType cmdType = CommandType.Text, params SqlParam[] paramList);
        #endregion

        #region 元数据检查，包含表与字段
        /// <summary>
        /// 判断数据表对应的字段是否存在
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tableName">数据表</param>
        /// <param name="fieldName">字段名</param>
        /// <returns></returns>
        bool IsExistTableField(Context ctx, string tableName, string fieldName);
        /// <summary>
        /// 判断数据表是否存在主键，如果存在则返回主键字段名
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tableName"></param>
        /// <returns>返回主键字段名，如果没有找到则返回空</returns>
        string GetPrimaryKey(Context ctx, string tableName);

        /// <summary>
        /// 获取数据表的优化SQL
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tabNames">数据表集合</param>
        /// <param name="indexFlag"></param>
        /// <param name="statsFlag"></param>
        /// <param name="fragmentflag"></param>
        /// <returns></returns>
        DbOptimization GetTableOptimizationSql(Context ctx, HashSet<string> tabNames, bool indexFlag = false, bool statsFlag = false, bool fragmentflag = false);
        #endregion

        #region 扩展服务
        /// <summary>
        /// 创建新的会话范围，用于大批量处理并需要使用事务的场所
        /// </summary>
        /// <returns></returns>
        ISessionScope CreateNewSessionScope();

        /// <summary>
        /// 批量插入记录
        /// </summary>
        /// <param name="ctx">请求上下文</param>
        /// <param name="CreateSql">从源数据库（服务器）创建目标表的SQL语句</param>
        /// <param name="dt">datatble源数据批量插入记录</param>
        /// <param name="UseTransaction">是否启用事务</param>
        void BulkCopy(Context ctx, string CreateSql, DataTable dt, bool UseTransaction = false);

        /// <summary>
        /// 批量插入记录
        /// </summary>
        /// <param name="ctx">请求上下文</param>
        /// <param name="dt">datatble源数据批量插入记录</param>
        /// <param name="UseTransaction">是否启用事务</param>
        void BulkCopy(Context ctx, DataTable dt, bool UseTransaction= false);
        #endregion

        #region 新增方法
        /// <summary>
        /// 执行SQL语句返回第一行第一列的值，相对于Convert转义，可统一处理ORACLE下的转换补偿问题
        /// </summary>
        /// <typeparam name="T">转换的目标类型，如果需要使用Ksql则设置string，否则可以设置为int、long等数值</typeparam>
        /// <param name="ctx"></param>
        /// <param name="strSql">执行的SQL语句</param>
        /// <param name="defaultValue">执行后空缺默认设置的值</param>
        /// <param name="paramList">数据库参数</param>
        T ExecuteScalar<T>(Context ctx, string strSql, T defaultValue, params SqlParam[] paramList);

        /// <summary>
        /// 重建数据表主键与唯一索引
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tableNames">数据表集合</param>
        void Reindex(Context ctx, List<string> tableNames);

        /// <summary>
        /// 获取数据表结构信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tables">数据表集合（部分数据库不支持，请使用GetTableColumnSchema）</param>
        Dictionary<string, DbTableSchema> GetTableSchema(Context ctx, List<string> tables);

        /// <summary>
        /// 获取数据表字段结构信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tables">数据表集合</param>
        Dictionary<string, DbTableColumnSchema> GetTableColumnSchema(Context ctx, List<string> tables);

        /// <summary>
        /// SQL转译
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dbSqlInfos">SQL信息</param>
        /// <returns>转译后SQL信息</returns>
        List<DbSqlInfo> TranslateKsql(Context ctx, List<DbSqlInfo> dbSqlInfos);

        /// <summary>
        /// 根据业务实体的核心SQL的简化名，判断是否是原厂核心领域模型的表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="entityId">单据ID</param>
        /// <param name="baseFormId">计划标准下的单据简化名</param>
        /// <returns>返回是否是原厂核心领域模型。是则返回true,反之false</returns>
        bool GetIsKDEntity(Context ctx, string entityId, string baseFormId);
        #endregion
    }
}
