namespace Kingdee.BOS.Core.Bill
{ 
    /// <summary>
    /// 表体返回模式
    /// </summary>
    public enum BackDataMode
    {
        /// <summary>
        /// 标准方式，返回的数据都会放在当前行上
        /// </summary>
        Standard = 0,

        /// <summary>
        /// 自动方式，对于当前行是空行的，返回的第一笔数据放在当前行，其余数据新增到
        /// 当前行的下方。对于当前行不是空行的，所有数据都新增到当前行下方
        /// </summary>
        Auto = 1,

        /// <summary>
        /// 追加方式，所有数据都新增到当前行下方
        /// </summary>
        BackData = 2
    }
}
