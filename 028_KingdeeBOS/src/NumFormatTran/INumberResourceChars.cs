namespace Kingdee.BOS.NumFormatTran
{
    /// <summary>
    /// 数值资源接口
    /// </summary>
    public interface INumberResource
    {
        /// <summary>
        /// 获取数字基础值
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        char getNumber(int i);

        /// <summary>
        /// 获取单位基础值
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        char getUnit(int i);

        /// <summary>
        /// 获取分组设置值
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        char getGroup(int i);

        /// <summary>
        /// 获取点设置值
        /// </summary>
        /// <returns></returns>
        char getPoint();
    }
}
