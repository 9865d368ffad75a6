/*
 * Default value that can name a function and its parameter instead of a literal. Both string
 * conversions prefer the literal Value; only when it is null do they build "Name(Parameter)", and
 * with neither they give "".
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.Metadata
{
    /// <summary>
    /// 函数默认值定义
    /// </summary>
    [DataEntityType, Serializable, JsonWithInstClassNameAttribute]
    public class FunctionDefaultValue : DefaultValue
    {
        /// <summary>
        /// 函数Id
        /// </summary>
        [SimpleProperty]
        public long FunctionId { get; set; }
        /// <summary>
        /// 函数名称
        /// </summary>
        [SimpleProperty]
        public string FunctionName { get; set; }
        /// <summary>
        /// 参数
        /// </summary>
        [SimpleProperty]
        public string Parameter { get; set; }

        /// <summary>
        /// 对象转换为字符串
        /// </summary>
        /// <param name="val">要转换的对象</param>
        /// <returns>字符串值</returns>
        public static implicit operator string(FunctionDefaultValue val)
        {
            if (val == null)
            {
                return null;
            }
            // For example, Value "10" gives "10"; Value null, FunctionName "F" and Parameter "a,b"
            // gives "F(a,b)"; a null Parameter gives "F()".
            if (val.Value != null)
            {
                return val.Value.ToString();
            }
            else if (val.FunctionName != null)
            {
                return val.FunctionName + "(" + val.Parameter + ")";
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// 转换为字符串
        /// </summary>
        public override string ToString()
        {
            // Same order as the conversion operator; being an override, it also applies when the
            // object is held as a DefaultValue.
            if (this.Value != null)
            {
                return this.Value.ToString();
            }
            else if (this.FunctionName != null)
            {
                return this.FunctionName + "(" + this.Parameter + ")";
            }
            else
            {
                return "";
            }
        }
    }
}
