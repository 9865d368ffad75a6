using System;
using System.Runtime.Serialization;
namespace Kingdee.BOS.Install.Core
{
    /// <summary>
    /// 标识运行应用程序池的用户标识
    /// </summary>
    [Serializable]
    [DataContract]
    public enum AppPoolIdentityType
    {
       
        //
        // 摘要:
        //     标识应用程序池（子进程）在本地系统设置下运行，为本地计算机上的所有资源授予子进程完全访问权限。用于同时访问网络资源和本地资源。
        [EnumMember]
        LocalSystem = 0,
        //
        // 摘要:
        //     标识应用程序池（子进程）使用本地计算机上受限制特权的公共用户配置文件运行，该配置文件授予子进程有限的局部访问权限，并授予子进程对网络对象提供匿名访问的权限。用于运行受局部特权保护但不访问网络资源的工作进程。
        [EnumMember]
        LocalService = 1,
        //
        // 摘要:
        //     标识应用程序池（子进程）使用本地计算机上具有受限制特权的公共用户配置文件运行，该配置文件授予子进程有限的局部访问权限，并授予子进程对网络对象提供证书访问的权限。用于运行受局部特权保护且能够代表客户端向远程服务器提供证书的工作进程。
        [EnumMember]
        NetworkService = 2,
        //
        // 摘要:
        //     标识应用程序池（子进程）在特定用户标识下运行。用于在特定用户标识下但使用随机进程标识运行工作进程。
        [EnumMember]
        SpecificUser = 3,
        //
        // 摘要:
        //     标识由 W3SVC 供应应用程序池（子进程）。
        [EnumMember]
        ApplicationPoolIdentity = 4
    }
}
