using System;

namespace Kingdee.BOS.JSON
{
    /// <summary>
    /// 标记类型自己负责反序列化（由SelfDeserializeConverter调用类型的Deserialize方法）
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, Inherited = true)]
    public sealed class JsonSelfDeserializeAttribute : Attribute
    {
    }
}
