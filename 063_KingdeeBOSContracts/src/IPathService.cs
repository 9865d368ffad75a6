using System.ServiceModel;

namespace Kingdee.BOS.Contracts
{
  /// <summary>
  /// 路径服务的WCF接口定义
  /// </summary>
  [ServiceContract]
  public interface IPathService
  {
    /// <summary>
    /// <para>获取应用服务器的程序集路径</para>
    /// <para>用于加载某些程序集文件，提供给AssemblyResolve调用</para>
    /// </summary>
    /// <returns>
    /// <para>几个不同程序集路径间用分号隔开；</para>
    /// <para>如C:\Kingdee\AppServer\bin\;
    /// C:\Kingdee\AppServer\bin2\;
    /// C:\Kingdee\AppServer\Web\bin\</para>
    /// </returns>
    string GetAppServerAssemblyPath();

    /// <summary>
    /// 获取应用服务器的主机名
    /// </summary>
    /// <returns></returns>
    string GetAppServerHostName();
  }
}
