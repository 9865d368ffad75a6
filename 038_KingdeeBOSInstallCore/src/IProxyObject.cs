using System.Reflection;
using Kingdee.BOS.Install.Core.WebApi;

namespace Kingdee.BOS.Install.Core
{
    /// <summary>
    /// 标识代理对象的接口，基于此接口实现远方对象调用。
    /// </summary>
    public interface IProxyObject
    {

        /// <summary>
        /// Receives a type name as text. Invoke locates its target by full class name, method name
        /// and BindingFlags.
        /// </summary>
        void LoadAssembly(string type);


        /// <summary>   
        /// 远程调用，调用参数类型，结果类型均要支持数据合同。
        /// </summary>
        /// <param name="fullClassName"></param>
        /// <param name="methodName"></param>
        /// <param name="flags"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        RemoteInvokeResult Invoke(string fullClassName, string methodName, BindingFlags flags, params object[] args);

    }
   
}
