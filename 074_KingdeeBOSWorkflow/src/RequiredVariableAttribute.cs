using System;

namespace Kingdee.BOS.Workflow
{
    /// <summary>
    /// 类型必需的变量
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited=true)]
    public class RequiredVariableAttribute : System.Attribute
    {
        /// <summary>
        /// 变量名称
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// 变量显示名称
        /// </summary>
        public LocaleValue DisplayName { get; private set; }

        /// <summary>
        /// 变量类型
        /// 如果不是自定义类型，则必需是<see cref="Kingdee.BOS.Workflow.Kernel.AllowVariableTypes"/>类定义的允许变量类型之一，否则将控制台将不会显示该类型的变量值
        /// </summary>
        public Type VariableType { get; private set; }

        /// <summary>
        /// 变量描述
        /// </summary>
        public LocaleValue Description { get; private set; }

        /// <summary>
        /// 变量缺省值
        /// </summary>
        public Object DefaultValue { get; private set; }

        /// <summary>
        /// 控制级别
        /// 如果变量为动态附加变量，请设置为不可编辑
        /// </summary>
        public Workflow.Elements.VarCtlLevel ControlLevel { get; private set; }

        /// <summary>
        /// 构造必需的变量
        /// </summary>
        /// <param name="name">变量名称</param>
        /// <param name="displayName">变量显示名称</param>
        /// <param name="variableType">
        /// 变量类型
        /// 如果不是自定义类型，则必需是<see cref="Kingdee.BOS.Workflow.Kernel.AllowVariableTypes"/>类定义的允许变量类型之一，否则将控制台将不会显示该类型的变量值
        /// </param>
        /// <param name="description">变量描述</param>
        /// <param name="defaultValue">变量的缺省值</param>
        /// <param name="controlLevel">控制极别</param>
        public RequiredVariableAttribute(string name, LocaleValue displayName, Type variableType, LocaleValue description, Object defaultValue, Elements.VarCtlLevel controlLevel)
        {
            // Values are stored exactly as passed; null display name, description or default value
            // is accepted and nothing here checks that the name is non-empty or that the type is
            // one of the allowed variable types.
            this.Name = name;
            this.DisplayName = displayName;
            this.VariableType = variableType;
            this.Description = description;
            this.DefaultValue = defaultValue;

            // AllowMultiple is true and Inherited is true, so a class collects one instance per
            // declared variable plus those declared on its base classes; duplicate names are not
            // filtered here.
            this.ControlLevel = controlLevel;
        }
    }

    /// <summary>
    /// 依赖变量(不可编辑并且会在控制台处显示该值)
    /// </summary>
    public class DependentVariableAttribute : RequiredVariableAttribute
    {
        /// <summary>
        /// 构造依赖变量
        /// 依赖变量(不可编辑并且会在控制台处显示该值)
        /// </summary>
        /// <param name="name">变量名称</param>
        /// <param name="variableType">变量类型</param>
        public DependentVariableAttribute(string name, Type variableType)
            : base(name, null, variableType, null, null, Workflow.Elements.VarCtlLevel.Full)
        {
        }

        /// <summary>
        /// 构造依赖变量
        /// 依赖变量(不可编辑并且会在控制台处显示该值)
        /// </summary>
        /// <param name="name">变量名称</param>
        /// <param name="displayName">变量显示名称</param>
        /// <param name="variableType">变量类型</param>
        /// <param name="description">变量描述</param>
        /// <param name="defaultValue">变量的缺省值</param>
        /// <param name="controlLevel">控制级别</param>
        public DependentVariableAttribute(string name, LocaleValue displayName, Type variableType, LocaleValue description, Object defaultValue, Elements.VarCtlLevel controlLevel)
            : base(name, displayName, variableType, description, defaultValue, controlLevel)
        {
        }
    }

    /// <summary>
    /// 附属变量(不可编辑并且会在控制台处不显示该值)
    /// </summary>
    public class AppendantVariableAttribute : RequiredVariableAttribute
    {
        /// <summary>
        /// 构造附属变量
        /// 附属变量(不可编辑并且会在控制台处不显示该值)
        /// </summary>
        /// <param name="name">变量名称</param>
        /// <param name="variableType">变量类型</param>
        public AppendantVariableAttribute(string name, Type variableType)
            : base(name, null, variableType, null, null, Workflow.Elements.VarCtlLevel.Full)
        {
        }

        /// <summary>
        /// 构造附属变量
        /// 附属变量(不可编辑并且会在控制台处不显示该值)
        /// </summary>
        /// <param name="name">变量名称</param>
        /// <param name="displayName">变量显示名称</param>
        /// <param name="variableType">变量类型</param>
        /// <param name="description">变量描述</param>
        /// <param name="defaultValue">变量缺省值</param>
        /// <param name="controlLevel">控制级别</param>
        public AppendantVariableAttribute(string name, LocaleValue displayName, Type variableType, LocaleValue description, Object defaultValue, Elements.VarCtlLevel controlLevel)
            : base(name, displayName, variableType, description, defaultValue, controlLevel)
        {
        }
    }
}
