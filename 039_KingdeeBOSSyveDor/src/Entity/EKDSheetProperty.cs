namespace Kingdee.BOS.SyveDor.Entity
{
    /// <summary>
    /// Per-sheet metadata: id, name, order, visibility and lock flag.
    /// </summary>
    public class EKDSheetProperty
    {
        /// <summary>
        /// 表ID
        /// </summary>
        public string SheetId { get; set; }

        /// <summary>
        /// 表名称
        /// </summary>
        public string SheetName { get; set; }

        /// <summary>
        /// 表序
        /// </summary>
        public int SheetIndex { get; set; }

        /// <summary>
        /// 是否显示(0:不显示,1:显示)
        /// </summary>
        public bool IsVisible { get; set; }

        /// <summary>
        /// 是否隔离(0:不隔离,1:隔离)
        /// </summary>
        public bool IsLocked { get; set; }
    }
}
