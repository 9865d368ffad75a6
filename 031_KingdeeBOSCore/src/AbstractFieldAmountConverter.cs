/*
 * Gives an overridable hook for turning a formatted value string read from the UI into a plain
 * value; the base version returns it unchanged.
 */
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using System;
namespace Kingdee.BOS.Core
{
	public abstract class AbstractFieldAmountConverter
	{
        /// <summary>
        /// 对界面获取的值进行转换
        /// 比如，原值是1,000,000.00，此方法将原值转换为1000000.00
        /// </summary>
        /// <param name="source">传入格式化后的值</param>
        /// <returns>处理后的值</returns>
        public virtual string Convert(string source)
        {
            return source;
        }
    }
}
