using Kingdee.BOS.Orm.DataEntity;
using System.Collections.Generic;

namespace IxbeNo.FIN.Core.Expressions.Filter
{
    /// <summary>
    /// 基础过滤条件
    /// </summary>
    public interface IFilterBaseExpressions
    {
        /// <summary>
        /// 依据数据获取比对结果
        /// </summary>
        /// <param name="data">数据</param>
        /// <param name="row">行索引</param>
        /// <returns></returns>
        bool Result(DynamicObject data, int row);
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
    /// None is 0 and means the value is assigned, not compared, so a default-initialised type
    /// performs no comparison.
    /// </summary>
    public enum FilterExpressionsType
    {
        None = 0,//不做比对，将值指定为第三个变量
        Equal = 1,//比对相等：两个属性值相等
        NotEqual = 2,//比对不相等：两个属性值不相等
        GreaterThan = 3,//比对大于：属性1值大于属性2值，仅在比对number时可选
        LessThan = 4,//比对小于：属性1值小于属性2值，仅在比对number时可选
        GreaterThanOrEqual = 5,//比对大于等于：属性1值大于等于属性2值，仅在比对number时可选
        LessThanOrEqual = 6,//比对小于等于：属性1值小于等于属性2值，仅在比对number时可选
        /// <summary>
        /// In and NotIn have no inline note of their own; their range limits are not shown here.
        /// </summary>
        In = 7,
        NotIn = 8
    }
    /// <summary>
    /// And is 0, so an unset relation joins conditions with And.
    /// </summary>
    public enum FilterExpressionsRelation
    {
        /// <summary>
        /// 并
        /// </summary>
        And,
        /// <summary>
        /// 或
        /// </summary>
        Or
    }
}
