using Kingdee.BOS;
using System.Numerics;

namespace Kingdee.BOS.NumFormatTran
{
    /// <summary>
    /// 阿拉伯数字和其他文字大写转换的资源抽象
    /// </summary>
    public interface INumberResource
    {
        /// <summary>
        /// 获取group的描述
        /// </summary>
        /// <param name="group">
        /// 组序，越大越靠左
        /// </param>
        string getGroup(int group);

        /// <summary>
        /// 获取数字的描述
        /// </summary>
        /// <param name="number">
        /// 数字则为要转换的数字
        /// </param>
        char getNumber(int number);

        /// <summary>
        /// 获取小数点的描述
        /// </summary>
        char getPoint();

        /// <summary>
        /// 获取单位的描述
        /// </summary>
        /// <param name="unit">
        /// 单位排序，从右往左依次加一
        /// </param>
        string getUnit(int unit);
    }
}
