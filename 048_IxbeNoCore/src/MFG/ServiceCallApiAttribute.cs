/*
 * Defines three parameterless marker attributes for properties or fields; they carry no data, so
 * they only tag members with a role of message-executor parameter, API parameter or API result.
 */
using System;

namespace IxbeNo.Core.MFG
{
    /// <summary>
    /// 三方服务API接口参数特性
    /// </summary>
    [Serializable]
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class MsgExecutorParamAttribute : Attribute
    {
        public MsgExecutorParamAttribute()
        {
        }
    }

    /// <summary>
    /// 三方服务API接口参数特性
    /// </summary>
    [Serializable]
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class SFSApiParamAttribute : Attribute
    {
        public SFSApiParamAttribute()
        {
        }
    }

    /// <summary>
    /// 三方服务API接口结果特性
    /// </summary>
    [Serializable]
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class SFSApiResultAttribute : Attribute
    {
        public SFSApiResultAttribute()
        {
        }
    }
}
