using System.Runtime.Serialization;
namespace Kingdee.BOS.Install.Core
{
    /// <summary>
    /// 枚举，部署类型
    /// </summary>
    [DataContract]
    public enum DepType
    {
        /// <summary>
        /// 安装业务站点独有文件，移除时删除所有文件。
        /// </summary>
        [EnumMember]
        Business = 1,
        /// <summary>
        /// 安装管理中心独有文件，移除时删除所有文件。
        /// </summary>
        [EnumMember]
        Management = 2,
        /// <summary>
        /// 安装业务站点与管理中心共同使用的文件，移除时只删除bin目录中的共同文件，不删除业务站点目录与管理中心目录。
        /// </summary>
        [EnumMember]
        BizAndMgt = 3,
        /// <summary>
        /// 安装动态控件站点的文件到虚拟目录，保留子目录的文件。 
        /// </summary>
        [EnumMember]
        ClickOnce = 4,
        /// <summary>
        /// 类似于管理中心。
        /// </summary>
        [EnumMember]
        AlleTra=8,
        /// <summary>
        /// 只安装文件到磁盘上，不做虚拟目录与Socket绑定处理。
        /// </summary>
        [EnumMember]
        Client=16,
        //Web文件路径
        [EnumMember]
        FileServer=32,
        /// <summary>
        /// BizAndMgt (3) equals Business | Management, and the other values double. Still, the enum
        /// has no Flags attribute.
        /// </summary>
        [EnumMember]
        LogCenter=64,
        /// <summary>
        /// 组合包（其启动包信息不记版本）
        /// </summary>
        [EnumMember]
        Composite=128
    }
}
