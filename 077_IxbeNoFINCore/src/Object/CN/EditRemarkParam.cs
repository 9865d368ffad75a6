using System;
using System.Collections.Generic;

namespace IxbeNo.FIN.Core.Object.CN
{
    /// <summary>
    /// 编辑摘要值对象
    /// </summary>
    public class EditRemarkParam
    {
        /// <summary>
        /// 单据内码
        /// </summary>
        public long FId
        {
            get;
            set;
        }
        /// <summary>
        /// 新备注
        /// </summary>
        public string NewRemark
        {
            get;
            set;
        }
        /// <summary>
        /// 旧备注
        /// </summary>
        public string OldRemark
        {
            get;
            set;
        }
        /// <summary>
        /// 分录备注
        /// </summary>
        public List<EditRemarkEntryParam> EntryParam
        {
            // Not initialized, so it is null until the caller assigns it.
            get;
            set;
        }
    }

    /// <summary>
    /// 分录存储
    /// </summary>
    public class EditRemarkEntryParam
    {
        /// <summary>
        /// 分录内码
        /// </summary>
        public long FEntryId
        {
            get;
            set;
        }

        /// <summary>
        /// 分录序号
        /// </summary>
        public int FSeq
        {
            get;
            set;
        }
        /// <summary>
        /// 新备注
        /// </summary>
        public string NewComment
        {
            get;
            set;
        }
        /// <summary>
        /// 旧备注
        /// </summary>
        public string OldComment
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 批量编辑备注参数
    /// </summary>
    public class BatchEditRemarkParam
    {
        /// <summary>
        /// 单据主键集
        /// </summary>
        public List<long> BillIds
        {
            // Not initialized, so it is null until the caller assigns it.
            get;
            set;
        }

        /// <summary>
        /// 是否编辑表头备注
        /// </summary>
        public bool IsEditBillRemark
        {
            // Each remark text is paired with its own flag: BillRemark with this one, EntryRemark
            // with IsEditEntryRemark.
            get;
            set;
        }

        /// <summary>
        /// 表头备注
        /// </summary>
        public string BillRemark
        {
            get;
            set;
        }

        /// <summary>
        /// 是否编辑分录备注
        /// </summary>
        public bool IsEditEntryRemark
        {
            get;
            set;
        }

        /// <summary>
        /// 分录备注
        /// </summary>
        public string EntryRemark
        {
            get;
            set;
        }

        public BatchEditRemarkParam() { }
    }
}
