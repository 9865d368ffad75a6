using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.SyveDor.OuterFunc
{
    /// <summary>
    /// 自定义函数提供的可取的属性
    /// </summary>
    [Serializable]
    public class FunctionFetchProperty
    {
        /// <summary>
        /// 类型,0为默认，1为SQL
        /// </summary>
        public int FetchType { get; set; }

        /// <summary>
        /// 取值SELECT
        /// </summary>
        public string SelectSQL { get; set; }

        /// <summary>
        /// 取值的KEY
        /// </summary>
        public string SelectKey { get; set; }

        /// <summary>
        /// 显示项数据类型
        /// </summary>
        public string ItemDataTypeName { get; set; }

        /// <summary>
        /// 数据类型列表
        /// </summary>
        public string ItemDataTypeNumber { get; set; }
    }

    /// <summary>
    /// 函数参数的具体描述
    /// </summary>
    [Serializable]
    public class FunctionParameterEntity
    {
        /// <summary>
        /// 控制参数实体的ID
        /// </summary>
        public int ControlParameterId { get; set; }

        /// <summary>
        /// 用于间接调用枚举类型
        /// </summary>
        public List<EnumItem> EnumItems { get; set; }

        /// <summary>
        /// 参数实体主键
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 参数编码
        /// </summary>
        public string Number { get; set; }

        /// <summary>
        /// 基础资料类型专用，取编码值的对应字段
        /// </summary>
        public string NumberFieldName { get; set; }

        /// <summary>
        /// 查询基础资料使用的对象Key
        /// </summary>
        public string ObjectKey { get; set; }

        /// <summary>
        /// 基础资料主键
        /// </summary>
        public string PKFieldName { get; set; }

        /// <summary>
        /// 表名
        /// </summary>
        public string TableName { get; set; }

        /// <summary>
        /// 参数类型
        /// </summary>
        public int Type { get; set; }
    }

    /// <summary>
    /// 配置于取数项上绑定的参数的具体映射
    /// </summary>
    [Serializable]
    public class FunctionParamProperty
    {
        /// <summary>
        /// Null until the setter runs, so SelectType is derived from CompareOperator until a value
        /// is explicitly assigned.
        /// </summary>
        private int? _selectType;

        /// <summary>
        /// Parameter is created here so GetControlParam and the property descriptor factories can
        /// read Parameter fields without a null check.
        /// </summary>
        public FunctionParamProperty()
        {
            Parameter = new FunctionParameterEntity();
        }

        /// <summary>
        /// 取数比较运算符
        /// ==
        /// BETWEEN
        /// IN
        /// </summary>
        public string CompareOperator { get; set; }

        /// <summary>
        /// 取数值类型
        /// 1普通,2范围,3包含范围
        /// </summary>
        public int SelectType {
            // An explicitly set value always wins; otherwise "BETWEEN" maps to 2, "IN" to 3, and
            // empty or any other operator to 1.
            get
            {
                if (this._selectType.HasValue)
                {
                    return _selectType.Value;
                }

                if (string.IsNullOrEmpty(this.CompareOperator))
                {
                    return 1;
                }

                if (this.CompareOperator.SequenceEqual("BETWEEN"))
                {
                    return 2;
                }

                // The comparison is ordinal and case-sensitive, so "in" or "Between" fall through
                // to 1.
                if (this.CompareOperator.SequenceEqual("IN"))
                {
                    return 3;
                }

                return 1;
            }
            set
            {
                this._selectType = value;
            }
        }

        /// <summary>
        /// 默认值
        /// </summary>
        public string DefValue { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string ParamDesc { get; set; }

        /// <summary>
        /// 取数项参数的实体Entry，此Entry为动态构造
        /// </summary>
        public DynamicObject ParamEntry { get; set; }

        /// <summary>
        /// 参数实体真正类型
        /// </summary>
        public FunctionParameterEntity Parameter { get; set; }

        /// <summary>
        /// 参数的Key
        /// </summary>
        public string ParamKey { get; set; }

        /// <summary>
        /// 排序，在后续扩展列表列头时，可进行排序
        /// </summary>
        public int Seq { get; set; }

        /// <summary>
        /// 是否允许为空
        /// </summary>
        public bool AllowNull { get; set; }

        #region 缓存属性的值
        /// <summary>
        /// 对应的取数项字段的主键
        /// </summary>
        public string ParamFieldKey { get; set; }

        /// <summary>
        /// 对应的取数项字段转换过的SQL值
        /// </summary>
        public string ParamFieldSQL { get; set; }
        #endregion

        /// <summary>
        /// 对应于实体参数属性的控件的类
        /// </summary>
        public string PropertyClass { get; set; }
        
        /// <summary>
        /// 对应的属性的类型
        /// </summary>
        public int ReportPropertyRef { get; set; }

        /// <summary>
        /// 属性的数据的对应的类型
        /// 0不取值
        /// 10取值
        /// </summary>
        public int ReportPropertyRefType { get; set; }

        /// <summary>
        /// 复杂规则予指定，比如时间按某规则动态计算
        /// </summary>
        public JSONObject Rules { get; set; }

        /// <summary>
        /// 获取控制此参数值的控制参数
        /// </summary>
        /// <param name="funcElement"></param>
        /// <returns></returns>
        public FunctionParamProperty GetControlParam(FunctionElement funcElement)
        {
            // Zero or a negative id means no control parameter, so the lookup is skipped and null
            // is returned.
            if (this.Parameter.ControlParameterId <= 0)
            {
                return null;
            }

            // When several params share the control id the first in dictionary order is returned;
            // when none match the result is null.
            return funcElement.Params.Values.Where(p => p.Parameter.Id == this.Parameter.ControlParameterId).FirstOrDefault();
        }

    }
}
