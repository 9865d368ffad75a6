using System;

namespace IxbeNo.Core.MFG.ENG.Calendar
{
    /// <summary>
    /// 日历计算行单据信息
    /// </summary>
    [Serializable]
    public class CalendarCalcRowInfo
    {
        #region 字段区域（关联单据元数据）
        /// <summary>
        /// 计算源日期的字段标题
        /// 例如：需求分析单据体-需求日期、需求跟踪单据体-需求日期、需求跟踪单据体-供应日期
        /// 采购申请单据头-建议采购日期、采购申请单据体-订货日期
        /// </summary>
        public string SrcDateFieldCaption { get; set; }

        /// <summary>
        /// 计算结果日期的字段标题
        /// 例如：需求分析单据体-计划日期、需求跟踪单据体-供应日期、需求跟踪单据体-供应日期
        /// 采购申请单据头-建议采购日期、采购申请单据体-计划日期
        /// </summary>
        public string DstDateFieldCaption { get; set; }
        #endregion

        #region 附加参数（关联单据元数据）
        /// <summary>
        /// 某个日历计算行数据的各种信息
        /// </summary>
        public string EntityKey { get; set; }
        #endregion

        #region 主键和日期字段
        /// <summary>
        /// 需求分析单据体的行Id
        /// </summary>
        public long RefRowIndex { get; set; }
        /// <summary>
        /// 需求分析单据体的需求日期
        /// </summary>
        public DateTime DateTime { get; set; }
        /// <summary>
        /// 单据的系统日期
        /// </summary>
        public DateTime SysDateTime { get; set; }
        /// <summary>
        /// 天的计量时间间隔，例如使用日历的基本单位是天（默认），时分（2位小时+2位分钟）
        /// 如果是8位小时（泛转是480位分钟，即开始8位小时后，第二次开始时间在8位小时后，
        /// 如果是10位小时（泛转是600位分钟），第一天开始时间8位小时，第二次开始时间在9位小时后，第三天开始时间8位小时，第四次开始时间在9位小时后，
        /// 以次类推，但是这种情况无法连续，需要连续
        /// </summary>
        public int DayInterval { get; set; }
        /// <summary>
        /// 最初日期是否当前日期算起
        /// </summary>
        public bool IsUseCurrentDateWhenEarly { get; set; }
        #endregion

        #region 向前或者向后计算
        /// <summary>
        /// 主要判断日期向前或者向后计算，true 向前计算（日期+ 时间），否则（日期-时间）
        /// </summary>
        public bool IsForwardCalc { get; set; }
        #endregion

        #region 日历
        /// <summary>
        /// 日历ID
        /// </summary>
        public long CalRefId { get; set; }
        /// <summary>
        /// 日历使用单据的类型 0:车间，1：工作中心，2：资源
        /// </summary>
        public int CalRefIdType { get; set; }
        /// <summary>
        /// 主业务组织
        /// </summary>
        public long MainOrgId { get; set; }
        /// <summary>
        /// 物料使用组织
        /// </summary>
        public long MaterialUseOrgId { get; set; }
        /// <summary>
        /// 日历Id
        /// </summary>
        public long CalId { get; set; }
        #endregion
    }
}
