using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;
using System.Data.Common;
namespace Kingdee.BOS.Apm.DataChange
{
    /// <summary>
    /// Payload of one data-change event. The live object lists are marked JsonIgnore, so only their
    /// JSON copies are serialized.
    /// </summary>
    [Serializable]
    public class DataChangeEntity
    {
        /// <summary>
        /// 当前操作的平化数据（平化对象，便于取数）
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public System.Collections.IList MonitorDatas { get; set; }

        /// <summary>
        /// 当前操作的平化数据的Json备份
        /// </summary>
        public List<string> MonitorDatasJson { get; set; }

        /// <summary>
        /// 变更详情集合
        /// </summary>
        [Obsolete("废弃属性，请赋值给NewDataChangeDiffDataList属性")]
        [Newtonsoft.Json.JsonIgnore]
        public IList<DataChangeDiffData> DataChangeDiffDataList { get; set; }


        /// <summary>
        /// 变更详情集合
        /// </summary>
        public List<DataChangeDiffData> NewDataChangeDiffDataList { get; set; }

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
        /// 删除的对象Id列表
        /// </summary>
        public object[] DeleteIdList { get; set; }

        /// <summary>
        /// 是否获取新的数据变更日志信息
        /// </summary>
        public bool IsNew { get; set; }

        /// <summary>
        /// 账套ID
        /// </summary>
        public string DbId { get; set; }

        /// <summary>
        /// 账套链接
        /// </summary>
        public string ConnectString { get; set; }
    }

    #region 日志对象

    /// <summary>
    /// 数据日志详情
    /// </summary>
    [Serializable]
    public class DataChangeDiffData
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public DataChangeDiffData()
        {
            // Starts with an empty list so field changes can be appended without a null check.
            FieldChangeList = new List<FieldChangeData>();
        }

        /// <summary>
        /// 当前对象的父Id，如果是表头，则值为空字符串；如果是其它类别的子对象，则存储的是父对象的Id
        /// </summary>
        public object ParentDataId { get; set; }

        /// <summary>
        /// 对象的Id，如果是表头，则存储的是Id，如果是表体或分录，存储的则是PKId
        /// </summary>
        public object DataId { get; set; }

        /// <summary>
        /// 单据与变更记录关联日志关联Id
        /// </summary>
        public object BillPkId { get; set; }

        /// <summary>
        /// 操作类型
        /// </summary>
        public int OperateType { get; set; }

        /// <summary>
        /// 字段变更集合
        /// </summary>
        public List<FieldChangeData> FieldChangeList { get; set; }
    }

    /// <summary>
    /// 备份配置，客户端账套设置，变更日志属性，数据日志属性
    /// </summary>
    public class DataLogClearRuleSet
    {
        /// <summary>
        /// 备份文件开启状态
        /// </summary>
        public bool EnableFileBack { get; set; }

        /// <summary>
        /// 备份到应用服务器状态
        /// </summary>
        public bool BackToFileServer { get; set; }

        /// <summary>
        /// 备份到Web服务器状态
        /// </summary>
        public bool BackToWebServer { get; set; }

        /// <summary>
        /// 服务器路径
        /// </summary>
        public string ServerPath { get; set; }

        /// <summary>
        /// 保留记录月数
        /// </summary>
        public int RemainLogMonths { get; set; }

        /// <summary>
        /// 日志清除日期
        /// </summary>
        public int LogCleanDay { get; set; }
    }

    #endregion

    #region 日志显示对象DataLogDiff
    /// <summary>
    /// 变更明细详情
    /// </summary>
    [Serializable]
    public class DataLogDiff
    {

        /// <summary>
        /// Parameterless constructor; the detail list is created empty.
        /// </summary>
        public DataLogDiff()
        {
            this.DiffDetails = new List<DataLogDiffDetails>();
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="batchId"></param>
        /// <param name="dataId"></param>
        public DataLogDiff(long batchId, string dataId)
        {
            // BatchId together with DataId identifies one change batch for one record.
            this.BatchId = batchId;
            this.DataId = dataId;
            this.DiffDetails = new List<DataLogDiffDetails>();
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="batchId"></param>
        /// <param name="dataId"></param>
        /// <param name="operateType">操作类型 </param>
        public DataLogDiff(long batchId, string dataId, int operateType)
            : this(batchId, dataId)
        {
            // Chains to the two-argument constructor, so DiffDetails is also initialized here.
            this.OperateType = operateType;
        }

        /// <summary>
        /// 批次Id
        /// </summary>
        public long BatchId { get; set; }

        /// <summary>
        /// 数据Id
        /// </summary>
        public string DataId { get; set; }

        /// <summary>
        /// 单据编号
        /// </summary>
        public string BillNo { get; set; }

        /// <summary>
        /// 操作类型
        /// </summary>
        public int OperateType { get; set; }

        /// <summary>
        /// 操作人Id
        /// </summary>
        public long UserId { get; set; }

        /// <summary>
        /// 操作日期
        /// </summary>
        public DateTime Date { get; set; }

        /// <summary>
        /// 变更详情集合
        /// </summary>
        public List<DataLogDiffDetails> DiffDetails { get; set; }
    }

    /// <summary>
    /// 数据变更的字段详情
    /// </summary>
    [Serializable]
    public class DataLogDiffDetails
    {
        /// <summary>
        /// 字段Key
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// 旧值
        /// </summary>
        public string OldValue { get; set; }

        /// <summary>
        /// 新值
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// 旧值对应的引用Id
        /// </summary>
        public string OldValueId { get; set; }

        /// <summary>
        /// 新值对应的引用Id
        /// </summary>
        public string ValueId { get; set; }

        /// <summary>
        /// 操作类型，参照DataLogDiffEntity操作
        /// </summary>
        public int OpeateType { get; set; }

        /// <summary>
        /// 实体数据的操作类型
        /// </summary>
        public int EntityOpeateType { get; set; }

        /// <summary>
        /// 操作人
        /// </summary>
        public long OpeateUser { get; set; }

        /// <summary>
        /// 操作时间
        /// </summary>
        public DateTime OperateDate { get; set; }

        /// <summary>
        /// 实体标识Id
        /// </summary>
        public string EntityId { get; set; }

        /// <summary>
        /// 父Id
        /// #如果是表头后面的，存储的是自己的Id，如果是表体，则存储的是父Id
        /// </summary>
        public string ParentId { get; set; }

        /// <summary>
        /// 批次Id
        /// </summary>
        public long BatchId { get; set; }
    }

    /// <summary>
    /// One displayed value of a field. Key, EntityId and ParentId place it within the header or
    /// entry rows.
    /// </summary>
    [Serializable]
    public class ApmCompareData
    {
        /// <summary>
        /// 实体标识
        /// </summary>
        public string EntityId { get; set; }
        /// <summary>
        /// 名称显示值
        /// </summary>
        public string DisplayValue { get; set; }
        /// <summary>
        /// 值Id
        /// </summary>
        public string ValueId { get; set; }
        /// <summary>
        /// 主键
        /// </summary>
        public string Key { get; set; }
        /// <summary>
        /// 父Id
        /// </summary>
        public string ParentId { get; set; }
    }
    #endregion

    /// <summary>
    /// 查询数据变更日志明细数据
    /// </summary>
    public class ApmDetailsData
    {
        /// <summary>
        /// 批次号
        /// </summary>
        public long BatchId { get; set; }
        /// <summary>
        /// 数据ID
        /// </summary>
        public string DataId { get; set; }
        /// <summary>
        /// 单据编号
        /// </summary>
        public string BillNo { get; set; }
        /// <summary>
        /// 操作类型
        /// </summary>
        public int OperateType { get; set; }
        /// <summary>
        /// 变更类型
        /// </summary>
        public int EntityOperateType { get; set; }
        /// <summary>
        /// 操作人
        /// </summary>
        public long OpeateUser { get; set; }
        /// <summary>
        /// 操作时间
        /// </summary>
        public DateTime OperateDate { get; set; }
        /// <summary>
        /// 实体标识
        /// </summary>
        public string EntityId { get; set; }
        /// <summary>
        /// 变更前显示值
        /// </summary>
        public string OldDisplayValue { get; set; }
        /// <summary>
        /// 变更前显示值的值ID
        /// </summary>
        public string OldValueId { get; set; }
        /// <summary>
        /// 变更后显示值
        /// </summary>
        public string DisplayValue { get; set; }
        /// <summary>
        /// 变更后显示值的值ID
        /// </summary>
        public string ValueId { get; set; }
        /// <summary>
        /// 主键
        /// </summary>
        public string Key { get; set; }
        /// <summary>
        /// 父ID
        /// </summary>
        public string ParentId { get; set; }
    }

    /// <summary>
    /// 数据变更日志查询参数
    /// </summary>
    public class DataLogDiffOption
    {
        /// <summary>
        /// 全量数据日志表
        /// </summary>
        public string WholeTableName { get; set; }

        /// <summary>
        /// 日志表名称
        /// </summary>
        public string DiffTableName { get; set; }

        /// <summary>
        /// 单据Id
        /// </summary>
        public string DataId { get; set; }

        /// <summary>
        /// 更新的批次Id
        /// </summary>
        public long CurBatchId { get; set; }

        /// <summary>
        /// 单据的上一个批次ID
        /// </summary>
        public long PreBatchId { get; set; }

        /// <summary>
        /// 计算字段属性
        /// </summary>
        public List<string> CalcFieldList { get; set; }

        /// <summary>
        /// 出错进行状态修改
        /// </summary>
        public bool IsUpdateDbStatus { get; set; }

        /// <summary>
        /// 是否为查询备份数据
        /// </summary>
        public bool IsBackData { get; set; }

        /// <summary>
        /// 查询备份数据全量表名
        /// </summary>
        public string WholeBackTable { get; set; }

        /// <summary>
        /// 查询备份数据日志表名
        /// </summary>
        public string DiffBackTable { get; set; }
    }

    /// <summary>
    /// 主数据开关实体
    /// </summary>
    public class DataLogMonitor
    {
        /// <summary>
        /// 开关状态
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// 全量日志表名
        /// </summary>
        public string WholeTableName { get; set; }

        /// <summary>
        /// 日志表名
        /// </summary>
        public string DiffTableName { get; set; }

        /// <summary>
        /// 数据备份全量表名
        /// </summary>
        public string WholeBackTable { get; set; }

        /// <summary>
        /// 数据备份日志表名
        /// </summary>
        public string DiffBackTable { get; set; }
    }

    /// <summary>
    /// 数据变更监控设置信息
    /// </summary>
    public class DataLogMonitorSet
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        public DataLogMonitorSet()
        {
            // 初始化监控字段集合
            this.MonitorFieldList = new List<string>();
            // Both field lists start empty.
            this.SummaryFieldList = new List<string>();
        }

        /// <summary>
        /// 是否监控全部字段
        /// </summary>
        public bool IsMonitorAll { get; set; }

        /// <summary>
        /// 是否接收新数据（即最开始插入时是否记录日志）
        /// </summary>
        public bool IsLogNewData { get; set; }

        /// <summary>
        /// 是否初始数据（单据状态为创建、新建、已启用）
        /// </summary>
        public bool IsInitDataMonitor { get; set; }

        /// <summary>
        /// 监控的字段集合
        /// </summary>
        public List<string> MonitorFieldList { get; set; }

        /// <summary>
        /// 汇总的字段集合
        /// </summary>
        public List<string> SummaryFieldList { get; set; }
    }
}
