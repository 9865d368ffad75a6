using System.ComponentModel;
using System.Runtime.Serialization;
using Kingdee.BOS.Orm.Metadata.DataEntity.Deployment;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS;

namespace Kingdee.BOS.BusinessEntity.UserManager
{
    /// <summary>
    /// 产品类型
    /// </summary>
    public enum ProductType
    {
        /// <summary>
        /// 标准
        /// </summary>
        [Description("标准")]
        [EnumItem("Standard", "Standard", "SYS")]
        Standard = 0,
        /// <summary>
        /// 统一开发平台
        /// </summary>
        [Description("统一开发平台")]
        [EnumItem("VelvaLia", "VelvaLia", "SYS")]
        VelvaLia = 1,
        /// <summary>
        /// 云之盾
        /// </summary>
        [Description("云之盾")]
        [EnumItem("CloudGuard", "CloudGuard", "SYS")]
        CloudGuard = 2

    }

    /// <summary>
    /// 支持的时间单位
    /// </summary>
    public enum TimeUnit
    {
        /// <summary>
        /// 0, meaning no limit. It is the default, so an unset unit imposes no restriction.
        /// </summary>
        [EnumMember]
        [Description("不限制")]
        None,
        /// <summary>
        /// Attribute order here differs from the other members, which has no effect.
        /// </summary>
        [Description("分钟")]
        [EnumMember]
        Minute,
        [EnumMember]
        [Description("小时")]
        Hour,
        [EnumMember]
        [Description("天")]
        Day
    }

    /// <summary>
    /// 限制类型
    /// </summary>
    public enum LimitType
    {
        /// <summary>
        /// 根据登录时间与当前时间差
        /// </summary>
        [EnumMember]
        LimitByTime,
        /// <summary>
        /// 根据当前日期区间
        /// </summary>
        [EnumMember]
        LimitByDate,
        /// <summary>
        /// 根据当前日期周几
        /// </summary>
        [EnumMember]
        LimitByWeek
    }
    /// <summary>
    /// 协议类型
    /// </summary>
    public enum PlicyType
    {
        /// <summary>
        /// 用户协议
        /// </summary>
        Agree,
        /// <summary>
        /// 隐私条款
        /// </summary>
        Plicy,
    }
    
    /// <summary>
    /// None = 0 is the default and means no character class.
    /// </summary>
    public enum CharacterType
    {
        /// <summary>
        /// 默认，无字符类型
        /// </summary>
        [EnumMember]
        None,
        /// <summary>
        /// 数字
        /// </summary>
        [EnumMember]
        Numbers,
        /// <summary>
        /// 字母
        /// </summary>
        [EnumMember]
        Characters,
        /// <summary>
        /// 特殊字符
        /// </summary>
        [EnumMember]
        SpecialChars,
    }

    //注册用户运营数据上传
    public enum SendUserType
    {
        /// <summary>
        /// 0, so an unset SendUserType reads as BlackUser rather than Null.
        /// </summary>
        BlackUser,
        WhiteUser,
        /// <summary>
        /// 2, not the default value.
        /// </summary>
        Null
    }
    /// <summary>
    /// Non-zero values are all in the 40001 to 40005 range.
    /// </summary>
    public enum RegUserErrorCode
    {
        /// <summary>
        /// Zero means success. Every failure is non-zero.
        /// </summary>
        OK = 0,
        /// <summary>
        /// 没有网络
        /// </summary>
        NoNetwork = 40001,
        /// <summary>
        /// API错误
        /// </summary>
        APIError = 40002,
        /// <summary>
        /// 序列化错误
        /// </summary>
        DeserializeError = 40003,
        /// <summary>
        /// 没有用户数据
        /// </summary>
        NoRegUserData = 40004,
        /// <summary>
        /// 保存用户失败
        /// </summary>
        RegUserSaveError = 40005
    }
}
