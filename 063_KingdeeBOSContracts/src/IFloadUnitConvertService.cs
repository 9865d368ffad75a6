namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// 浮动换算服务接口
    /// </summary>
    public interface IFloadUnitConvertService
    {
        /// <summary>
        /// 判断基本计量单位是否启用浮动换算
        /// </summary>
        bool IsFloadUnitConvert(Context ctx, long materialId, long sourceUnitId, long targetUnitId);
    }
}
