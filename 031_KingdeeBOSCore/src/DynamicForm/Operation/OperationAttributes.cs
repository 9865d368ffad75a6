using System;

namespace Kingdee.BOS.Core.DynamicForm.Operation
{
    /// <summary>
    /// 标在操作服务类上：平台（金蝶）提供的操作
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class KingdeeOperationAttribute : Attribute
    {
    }

    /// <summary>
    /// 标在操作服务类上：执行时间长的操作
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class LongRunOperationAttribute : Attribute
    {
    }
}
