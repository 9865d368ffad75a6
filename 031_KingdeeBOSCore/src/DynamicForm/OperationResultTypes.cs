/*
 * Result objects for form operations. OperateResult records the outcome of one record: its primary
 * key with a derived emptiness flag, row and source indexes, name and number, a success flag that
 * starts true, logging flags and messages, and value equality over a few of these. The other
 * classes extend OperationResult for data migration (counts, paging and DataMigrationOperate error
 * records, whose own Number hides the base Number), save and track (the data objects),
 * fixed-template import (skipped results merged from other collections) and mail sending (bill ids
 * and addresses).
 */
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.DynamicForm
{

    [Serializable()]
    public class OperateResult : K3DisplayerMessage
    {
        public OperateResult()
        {
        }

        /// <summary>
        /// Passes the data entity to the K3DisplayerMessage base.
        /// </summary>
        public OperateResult(Orm.DataEntity.DynamicObject dataEntity) : base(dataEntity)
        {
        }

        private object pkValue;

        /// <summary>
        /// Setting the key also refreshes PKValueIsNullOrEmpty, so the two never disagree.
        /// </summary>
        public object PKValue
        {
            get
            {
                return this.pkValue;
            }
            set
            {
                this.pkValue = value;
                SetPKValueIsNullOrEmptyValue(value);
            }
        }

        private void SetPKValueIsNullOrEmptyValue(object value)
        {
            // Empty means null or a string form of length 0: "" gives true, while 0 gives "0" and
            // false.
            this.PKValueIsNullOrEmpty = value == null || value.ToString().Length == 0;
        }

        /// <summary>
        /// 主键值是否为空或长度等于0
        /// </summary>
        public bool PKValueIsNullOrEmpty { get; private set; }

        /// <summary>
        /// 目标单单据体行信息结果，反写到源单单据体时使用键值
        /// </summary>
        public string DisplayToFieldKey { get; set; }

        /// <summary>
        /// 行标识，在对应DataException记录表中属性 Ddindex 暂存DataIndex
        /// 默认从1开始，当转换时没有为目标单据赋值时，则号的分配需要从0开始
        /// </summary>
        public int RowIndex { get; set; }

        /// <summary>
        /// 对应源数据对象列表的索引，下标默认从0开始 从0开始，不再更改
        /// 如转换时，target[i] 对应source[j]的索引值为j
        /// 对应Display在StrParam1属性中保存
        /// </summary>
        public int DataEntityIndex { get; set; }

        /// <summary>
        /// 结果关键名称 存储在数据库中作为单据名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 结果关键编号，存储在数据库中作为单据编号
        /// </summary>
        public string Number { get; set; }


        /// <summary>
        /// Starts true, so a result counts as successful until something sets it false.
        /// </summary>
        private bool _successStatus = true;
        /// <summary>
        /// 此次操作结果是否成功，默认为true，失败时将会设置为false
        /// </summary>
        public bool SuccessStatus
        {
            get
            {
                return _successStatus;
            }
            set
            {
                _successStatus = value;
            }

        }

        /// <summary>
        /// 是否关闭操作警告确认提示。若起用，将忽略操作提示，直接成功返回
        /// </summary>
        public bool IsDisableWarnMessageConfirm { get; set; }

        #region 日志参数
        /// <summary>
        /// Starts false until a log entry has been written for this result.
        /// </summary>
        private bool _hadWriteLog = false;

        /// <summary>
        /// 表示是否已经写入日志
        /// </summary>
        public bool HadWriteLog
        {
            get
            {
                return this._hadWriteLog;
            }
            set
            {
                this._hadWriteLog = value;
            }
        }

        /// <summary>
        /// 操作结果
        /// </summary>
        public string Message { get; set; }

        public string ExtraMessage { get; set; }

        #endregion

        /// <summary>
        /// Equal when both have the same runtime type and match on Message, MessageType, Name,
        /// PKValue and SuccessStatus; other fields are ignored.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (ReferenceEquals(obj, this))
            {
                return true;
            }
            if (base.GetType() == obj.GetType())
            {
                OperateResult result = (OperateResult)obj;
                // PKValue is compared with == on object, which is reference equality: two results
                // holding separately boxed equal numbers, such as 100L and 100L, do not match,
                // while equal strings do.
                if (result.Message == this.Message
                   && result.MessageType == this.MessageType
                   && result.Name == this.Name
                   && result.PKValue == this.PKValue
                   && result.SuccessStatus == this.SuccessStatus)
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// 基础资料数据迁移操作信息
    /// </summary>
    [Serializable]
    public class DataMigrationOperate : OperateResult
    {
        /// <summary>
        /// 基础资料编码
        /// </summary>
        public string Number { get; set; }
    }

    /// <summary>
    /// 基础资料数据迁移结果
    /// </summary>
    [Serializable()]
    public class DataMigrationOperationResult : OperationResult
    {
        /// <summary>
        /// 基础资料数据迁移结果
        /// </summary>
        public DataMigrationOperationResult()
        {
            // Both constructors create the error list, so ErrorRecords starts empty rather than
            // null.
            this.ErrorRecords = new List<DataMigrationOperate>();
        }

        /// <summary>
        /// 基础资料数据迁移结果
        /// </summary>
        /// <param name="totalRecord">总记录数</param>
        /// <param name="failRecord">失败记录数</param>
        /// <param name="successRecord">成功记录数</param>
        public DataMigrationOperationResult(int totalRecord, int failRecord, int successRecord)
        {
            // The counts are stored as given; nothing checks that fail plus success equals total.
            this.TotalRecord = totalRecord;
            this.FailRecord = failRecord;
            this.SuccessRecord = successRecord;
            this.ErrorRecords = new List<DataMigrationOperate>();
        }

        /// <summary>
        /// 是否是分页查询
        /// </summary>
        public bool IsPaging { get; set; }

        /// <summary>
        /// 当前页码
        /// </summary>
        public int CurrentPageIndex { get; set; }

        /// <summary>
        /// 总页数
        /// </summary>
        public int PageCount { get; set; }

        /// <summary>
        /// 每页记录数
        /// </summary>
        public int PageSize { get; set; }

        /// <summary>
        /// 总记录数
        /// </summary>
        public int TotalRecord { get; set; }

        /// <summary>
        /// 失败记录数
        /// </summary>
        public int FailRecord { get; set; }

        /// <summary>
        /// 成功记录数
        /// </summary>
        public int SuccessRecord { get; set; }

        /// <summary>
        /// 描述信息
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 错误记录
        /// </summary>
        public List<DataMigrationOperate> ErrorRecords { get; set; }
    }

    /// <summary>
    /// 保存操作的输出结果
    /// </summary>
    [Serializable()]
    public class SaveOperationResult : OperationResult
    {
        /// <summary>
        /// 构造
        /// </summary>
        public SaveOperationResult()
        {
        }

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="objs">数据包列表</param>
        public SaveOperationResult(IEnumerable<DynamicObject> objs) : base(objs)
        {
        }

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="objs">数据包列表</param>
        /// <param name="entityListStartIndex">主键脚标列表开始索引</param>
        public SaveOperationResult(IEnumerable<DynamicObject> objs, int entityListStartIndex) : base(objs, entityListStartIndex)
        {
        }

        /// <summary>
        /// 保存的数据包对象
        /// </summary>
        public DynamicObject[] DataObject { get; set; }
    }

    /// <summary>
    /// 跟踪操作的输出结果
    /// </summary>
    [Serializable()]
    public class TrackOperationResult : OperationResult
    {
        /// <summary>
        /// 构造
        /// </summary>
        public TrackOperationResult()
        {
        }

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="objs">数据包列表</param>
        public TrackOperationResult(IEnumerable<DynamicObject> objs) : base(objs)
        {
        }

        /// <summary>
        /// 跟踪的数据包对象
        /// </summary>
        public DynamicObject[] DataObject { get; set; }
    }

    [Serializable()]
    [Obsolete]
    public class ImportDataOperationResult : OperationResult
    {
        /// <summary>
        /// 导入时发生错误的数据包对象
        /// </summary>
        public DynamicObject[] errDataObjects { get; set; }

        /// <summary>
        /// 导入时符合条件的数据包对象
        /// </summary>
        public DynamicObject[] passDataObjects { get; set; }
    }

    /// <summary>
    /// 固定文件模板导入操作结果
    /// </summary>
    [Serializable()]
    public class ImportOperationResult : OperationResult
    {
        /// <summary>
        /// 构造
        /// </summary>
        public ImportOperationResult()
        {
            // Starts with an empty collection so MergeSkipDataResult can append at once.
            this.SkipFailedDataResult = new OperateResultCollection();
        }
        /// <summary>
        /// 跳过的结果集
        /// </summary>
        public OperateResultCollection SkipFailedDataResult { get; set; }

        /// <summary>
        /// 合并跳过的数据结果
        /// </summary>
        /// <param name="result"></param>
        public void MergeSkipDataResult(OperateResultCollection result)
        {
            // Appends every result of the given collection in order without removing duplicates; a
            // null collection throws.
            foreach (OperateResult operateResult in result)
            {
                this.SkipFailedDataResult.Add(operateResult);
            }
        }
    }


    /// <summary>
    /// 邮件发送操作结果
    /// </summary>
    [Serializable()]
    public class SendMailOperationResult : OperationResult
    {
        /// <summary>
        /// 构造
        /// </summary>
        public SendMailOperationResult()
        {

        }

        /// <summary>
        /// These lists start null because the constructor does not create them.
        /// </summary>
        public List<string> BillIds { get; set; }

        public List<string> MailAddressesTo { get; set; }

        public string MailAddressFrom { get; set; }

        public string MailAccountFrom { get; set; }

        public string Message { get; set; }
    }
}
