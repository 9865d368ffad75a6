using System;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Workflow.Elements
{
    /// <summary>
    /// 流程变量
    /// </summary>
    [Serializable]
    [DataEntityType]
    public abstract class Variable : WorkflowElement
    {
        public Variable()
        {
            DisplayName = new LocaleValue();
            Description = new LocaleValue();
            ControlLevel = VarCtlLevel.Full;
        }

        /// <summary>
        /// 变量名
        /// </summary>
        [SimpleProperty(true)]
        public string Name { get; set; }

        /// <summary>
        /// 显示名
        /// </summary>
        [SimpleProperty]
        public LocaleValue DisplayName { get; set; }

        /// <summary>
        /// 描述信息
        /// </summary>
        [SimpleProperty]
        public LocaleValue Description { get; set; }

        /// <summary>
        /// 控制级别
        /// </summary>
        [SimpleProperty]
        public VarCtlLevel ControlLevel { get; set; }

        /// <summary>
        /// 变量默认值（序列化文本）
        /// </summary>
        [SimpleProperty]
        public string DefaultValue { get; set; }

        /// <summary>
        /// 变量值的类型
        /// </summary>
        public abstract Type VariableType { get; }

        /// <summary>
        /// 获取默认值：空白表示没有值
        /// </summary>
        public object GetDefaultValue()
        {
            if (this.DefaultValue.IsNullOrEmptyOrWhiteSpace())
            {
                return null;
            }
            return KDObjectConverter.DeserializeObject(this.DefaultValue, this.VariableType);
        }

        /// <summary>
        /// 设置默认值：the value is kept serialised (GetDefaultValue reads it back as VariableType); null clears it
        /// </summary>
        public void SetDefaultValue(object value)
        {
            this.DefaultValue = value == null ? null : KDObjectConverter.SerializeObject(value);
        }
    }

    /// <summary>
    /// 文本变量
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class TextVariable : Variable
    {
        public override Type VariableType
        {
            get { return typeof(string); }
        }
    }
}
