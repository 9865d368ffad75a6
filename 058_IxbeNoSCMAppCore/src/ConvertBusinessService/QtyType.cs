namespace IxbeNo.SCM.App.Core.ConvertBusinessService
{
    /// <summary>
    /// 数量的类型：基本数量 / 库存数量 / 第二数量
    /// </summary>
    public enum QtyType
    {
        /// <summary>
        /// 基本数量
        /// </summary>
        BaseQty,

        /// <summary>
        /// 库存数量
        /// </summary>
        StoreQty,

        /// <summary>
        /// 第二数量
        /// </summary>
        SecQty
    }
}
