using Kingdee.BOS.Orm.DataEntity;
using System.Collections.Generic;

namespace IxbeNo.FIN.Core.Expressions.Data
{
    /// <summary>
    /// 基础计算公式
    /// </summary>
    public interface IBaseExpressions
    {
        /// <summary>
        /// 依据数据获取比对结果
        /// </summary>
        /// <param name="data">数据</param>
        /// <param name="row">行索引</param>
        /// <returns></returns>
        object GetData(DynamicObject data, int row);
        /// <summary>
        /// 获取广义的分录唯一标识
        /// </summary>
        List<string> GetPropertyKey();
        /// <summary>
        /// 获取分录标识
        /// </summary>
        string GetEntryName();
    }
    /// <summary>
    /// 计算的类型
    /// </summary>
    public enum DataExpressionsType
    {
        /// <summary>
        /// Explicit values from 0 to 3 fix each operation's number independent of member order.
        /// </summary>
        Plus=0,
        Minus=1,
        Multiply=2,
        Divide=3
    }
}
