/*
 * Serializable data carriers for field activation runs. CvpActivateFieldItem describes one form
 * field with its entity, table and column. CvpActivateForm groups these items by form.
 * CvpActivateProcessPara carries the batch position and the finished flags between repeated
 * processing calls. The remaining types hold task creation input, results, per-form statistics and
 * the table-update description used when fields are processed.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Cvp
{
    /// <summary>
    /// One field of a form, identified by entity key and field key and mapped to its table and
    /// column.
    /// </summary>
    [Serializable]
    public class CvpActivateFieldItem
    {
        public string Id { get; set; }

        public string EntityKey { get; set; }

        public string EntityName { get; set; }

        public string FieldKey { get; set; }

        public string FieldCaption { get; set; }

        public bool IsActivate { get; set; }

        public string FCvpKeyId { get; set; }

        public string FormId { get; set; }

        public string FormName { get; set; }

        public string TableName { get; set; }

        public string FieldName { get; set; }

        public bool IsRelField { get; set; }

        public string UpgradeFilter { get; set; }

        public string LogId { get; set; }

        /// <summary>
        /// Flags passed along with an item; only the properties are defined here, so what each one
        /// means depends on the code that reads them.
        /// </summary>
        public bool IsLastBatch { get; set; }

        public bool IsNewLog { get; set; }
        public bool IsSelect { get; set; }
    }

    [Serializable]
    public class CvpActivateForm
    {
        public string FormId { get; set; }
        public string FormName { get; set; }

        public List<CvpActivateFieldItem> Items { get; set; }

        /// <summary>
        /// Excluded from serialization, so after a serialized round trip MetaData is null and has
        /// to be set again.
        /// </summary>
        [NonSerialized]
        private Metadata.FormMetadata _metadata;
        public Metadata.FormMetadata MetaData
        {
            get { return this._metadata; }
            set { this._metadata = value; }
        }
    }

    /// <summary>
    /// 脱敏运行时调用参数
    /// </summary>
    [Serializable]
    public class CvpActivateProcessPara
    {
        /// <summary>
        /// 激活字段
        /// </summary>
        public List<CvpActivateFieldItem> ActivateFieldItems { get; set; }
        /// <summary>
        /// 起始行号
        /// </summary>
        public int StartRow { get; set; }

        /// <summary>
        /// 同时处理行数上限
        /// 测试得出与服务器性能正相关
        /// </summary>
        public int Limit { get; set; }

        /// <summary>
        /// 是否首次处理
        /// </summary>
        public bool IsFirst { get; set; }
        /// <summary>
        /// 所有的脱敏处理是否完成(是否还需继续处理)
        /// </summary>
        public bool IsFinished { get; set; }

        /// <summary>
        /// 当前表单数据处理是否完成
        /// </summary>
        public bool IsCurrentFormFinished { get; set; }

        /// <summary>
        /// Flag carried with the batch state; this class only defines it.
        /// </summary>
        public bool IsCreateCvpTable { get; set; }
    }

    /// <summary>
    /// 脱敏任务创建参数
    /// </summary>
    [Serializable]
    public class CvpCreateTaskPara
    {
        /// <summary>
        /// 激活字段
        /// </summary>
        public List<CvpActivateFieldItem> ActivateFieldItems { get; set; }

        /// <summary>
        /// 创建方式
        /// 0 默认.创建流程审核任务
        /// 1 弹窗的形式，创建批次，在脱敏弹窗中执行
        /// </summary>
        public int CreateType { get; set; }
    }

    /// <summary>
    /// 脱敏任务创建结果
    /// </summary>
    [Serializable]
    public class CvpCreateTaskResult
    {
        public bool Success { get; set; }

        public string Message { get; set; }

        /// <summary>
        /// 任务Id
        /// </summary>
        public List<int> TaskIds { get; set; }
    }

    /// <summary>
    /// Describes an update of several columns of one table keyed by its primary key column. Unlike
    /// its neighbours, it is not marked [Serializable].
    /// </summary>
    public class CvpUpdateFields
    {
        public string TableName { get; set; }

        public List<string> FieldNames { get; set; }

        public string PkFieldName { get; set; }
        public string PkFieldType { get; set; }

        public string DefaultValue { get; set; }

        public string CvpTableName { get; set; }

        public bool IsRevert { get; set; }
    }

    /// <summary>
    /// Per-form statistics: row count and elapsed time, kept as a decimal.
    /// </summary>
    [Serializable]
    public class CvpProcessDataStatics
    {
        public string FormId { get; set; }

        public int TotalDataCount { get; set; }

        public decimal ConsumingTime { get; set; }
    }
    /// <summary>
    /// Overall outcome, with the task ids and one message item per detail.
    /// </summary>
    [Serializable]
    public class CvpActivateResult
    {
        public bool Success { get; set; }
        /// <summary>
        /// 任务Id
        /// </summary>
        public List<int> TaskIds { get; set; }
        public string Message { get; set; }

        public List<CvpActivateResultItem> Items { get; set; }
    }
    [Serializable]
    public class CvpActivateResultItem
    {
        public string Message { get; set; }
    }
}
