using Kingdee.BOS.Orm;
using System;

namespace IxbeNo.Core.MFG.SUB
{
    /// <summary>
    /// 委外倒冲通知列表查询传入参数
    /// </summary>
    public class SUBBackFlushSearchParam
    {
        /// <summary>
        /// 当前登录组织
        /// </summary>
        public long SUBOrgId
        {
            get;
            set;
        }

        /// <summary>
        /// 采购组织
        /// </summary>
        public long PurOrgId
        {
            get;
            set;
        }


        /// <summary>
        /// 供应商
        /// </summary>
        public long SUBSupplierId
        {
            get;
            set;
        }

        /// <summary>
        /// 消耗规则ID
        /// </summary>
        public string BillType
        {
            get;
            set;
        }

        /// <summary>
        /// 倒冲状态
        /// </summary>
        public string FlushStatus
        {
            get;
            set;
        }

        /// <summary>
        /// 委外计划订单
        /// </summary>
        public string SUBRQNo
        {
            get;
            set;
        }

        /// <summary>
        /// 父项订单号
        /// </summary>
        public string ParentNo
        {
            get;
            set;
        }

        /// <summary>
        /// 子项订单号
        /// </summary>
        public string BillNo
        {
            get;
            set;
        }

        /// <summary>
        /// 子项订单反写编码
        /// </summary>
        public string ChildNo
        {
            get;
            set;
        }

        /// <summary>
        /// 入库日期-开始
        /// </summary>
        public DateTime StartTime
        {
            get;
            set;
        }

        /// <summary>
        /// 入库日期-结束
        /// </summary>
        public DateTime EndTime
        {
            get;
            set;
        }

        /// <summary>
        /// 是否显示已经关闭的记录
        /// </summary>
        public bool IsShowClosed
        {
            get;
            set;
        }

        /// <summary>
        /// Operation options passed on to the backflush list query.
        /// </summary>
        public OperateOption Option
        {
            get; set;
        }
    }

}
