using System;

namespace Kingdee.BOS.Apm.DataChange
{
    /// <summary>
    /// 消息调度
    /// </summary>
    [Serializable]
    public class DispatcherParameterChangeRequest : IDispatcherRequest
    {
        /// <summary>
        /// 数据库连接信息
        /// </summary>
        public IDbInfo DbInfo {get;set;}

        /// <summary>
        /// 数据变更实体
        /// </summary>
        public ParameterChangeEntity ParaChangeEntity { get; set; }

        /// <summary>
        /// 构造方法
        /// </summary>
        public DispatcherParameterChangeRequest()
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="dbInfo">数据库连接信息对象</param>
        public DispatcherParameterChangeRequest(IDbInfo dbInfo)
        {
            // ParaChangeEntity starts empty.
            this.DbInfo = dbInfo;
            this.ParaChangeEntity = new ParameterChangeEntity();
        }
    }

    /// <summary>
    /// 字段变更信息抽象
    /// </summary>
    [Serializable]
    public class FieldChangeData
    {
        /// <summary>
        /// 字段标识
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// 字段名称
        /// </summary>
        public string FieldName { get; set; }

        /// <summary>
        /// 变更值
        /// </summary>
        public object ChangedValue { get; set; }

        /// <summary>
        /// 数据实体架构名称，主要是用于区分是表头实体数据还是表体实体数据
        /// </summary>
        public string SchemaName { get; set; }
    }

    /// <summary>
    /// 参数变更日志实体
    /// </summary>
    [Serializable]
    public class ParameterChangeEntity
    {
        /// <summary>
        /// 当前数据上下文
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public Kingdee.BOS.Orm.DataEntity.DynamicObject CurrentObject { get; set; }

        /// <summary>
        /// 之前的数据上下文
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public Kingdee.BOS.Orm.DataEntity.DynamicObject PreviewObject { get; set; }

        /// <summary>
        /// 当前数据Json快照
        /// </summary>
        public string CurrentObjectJson { get; set; }

        /// <summary>
        /// 之前数据的Json快照
        /// </summary>
        public string PreviewObjectJson { get; set; }

        /// <summary>
        /// 批次Id
        /// </summary>
        public string BatchGuid { get; set; }

        /// <summary>
        /// 单据Id
        /// </summary>
        public string FormId { get; set; }

        /// <summary>
        /// 操作类型
        /// </summary>
        public DataOperateType OperateType { get; set; }

        /// <summary>
        /// 操作时间
        /// </summary>
        public DateTime OperateTime { get; set; }

        /// <summary>
        /// 是否新增
        /// </summary>
        public bool IsNew { get; set; }

        /// <summary>
        /// 账套组织Id
        /// </summary>
        public long OrgnazationId { get; set; }

        /// <summary>
        /// 账簿Id
        /// </summary>
        public long AccountBookId { get; set; }
    }
}
