using Kingdee.BOS.Core.Metadata.FormValidationElement;
using System;

namespace Kingdee.BOS.Core.Metadata.ElementMetadata
{
    /// <summary>
    /// 表单验证类型对象
    /// </summary>
    [Serializable]
    public class FormValidationType
    {
        /// <summary>
        /// 默认构造函数
        /// </summary>
        public FormValidationType()
        {
            // Locale values start non-null so callers can fill them without a null check.
            Name = new LocaleValue();
            Description = new LocaleValue();
        }

        /// <summary>
        /// 验证类型Id
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// 验证类型名称
        /// </summary>
        public LocaleValue Name { get; set; }
        /// <summary>
        /// 验证类型描述
        /// </summary>
        public LocaleValue Description { get; set; }

        /// <summary>
        /// 验证类型运行时类名称
        /// </summary>
        public string RuntimeClass { get; set; }

        /// <summary>
        /// 验证类型配置类名称
        /// </summary>
        public string DesignerClass { get; set; }

        /// <summary>
        /// 支持保存时机
        /// </summary>
        public string TimingPoint { get; set; }

        /// <summary>
        /// 获取验证规则表单元数据类型
        /// 仅用于插件开发调用
        /// </summary>
        /// <returns></returns>
        internal Type GetElementObjectType()
        {
            // Resolves the type by the RuntimeClass name; that name must resolve for
            // CreateValidation to work.
            return TypesContainer.GetOrRegister(RuntimeClass);
        }

        /// <summary>
        /// 创建验证规则对象
        /// </summary>
        /// <remarks>仅用于插件开发</remarks>
        /// <returns></returns>
        public AbstractValidation CreateValidation()
        {
            // The runtime type needs a public parameterless constructor and must derive from
            // AbstractValidation, or the call or the cast throws.
            return (AbstractValidation)Activator.CreateInstance(this.GetElementObjectType());
        }
    }
}
