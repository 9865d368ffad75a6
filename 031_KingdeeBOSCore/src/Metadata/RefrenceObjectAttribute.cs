using System;

namespace Kingdee.BOS.Core.Metadata
{
    /// <summary>
    /// 标明数据包中的复杂属性是引用对象（基础资料等），其值由内码加载，不随本单保存
    /// </summary>
    [Serializable]
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Class, AllowMultiple = false)]
    public sealed class RefrenceObjectAttribute : Attribute
    {
    }
}
