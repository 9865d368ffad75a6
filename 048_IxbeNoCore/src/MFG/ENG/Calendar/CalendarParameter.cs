using System;

namespace IxbeNo.Core.MFG.ENG.Calendar
{
    /// <summary>
    /// 日历计算对象组织ID
    /// </summary>
    [Serializable]
    public class CalendarParameter
    {
        #region Property
        /// <summary>
        /// 组织ID
        /// </summary>
        public long OrgId { get; set; }
        /// <summary>
        /// 车间ID
        /// </summary>
        public long WorkShopId { get; set; }
        /// <summary>
        /// 工作中心ID
        /// </summary>
        public long WorkCenterId { get; set; }
        /// <summary>
        /// 资源
        /// </summary>
        public long ResourceId { get; set; }
        /// <summary>
        /// 设备
        /// </summary>
        public long EquipmentId { get; set; }
        /// <summary>
        /// 日历ID
        /// </summary>
        public long CalId { get; set; }
        #endregion
    }
}
