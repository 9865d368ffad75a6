/*
 * Declares a context attribute usable on classes and methods. It keeps the name it is given and
 * also passes that name to the ContextAttribute base. A ContextBoundObject type in the same
 * namespace is marked with it, using the name KCache, on both the class and a method.
 */
namespace Kingdee.BOS.Cache
{
	using System;
	using System.Runtime.Remoting.Activation;
	using System.Runtime.Remoting.Contexts;

	[KCacheListen("KCache")]
	public class KA : ContextBoundObject
	{
		[KCacheListen("KCache")]
		public void GetProduct(string IDs, string oper)
		{
		}
	}

	/// <summary>
	/// 缓存器上下文特性
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
	public class KCacheListen : ContextAttribute
	{
		private string pointName;

		/// <summary>
		/// 构造方法
		/// </summary>
		/// <param name="pName">用于挂接代理存储方法的进程池名称</param>
		public KCacheListen(string pName)
			: base(pName)
		{

			// The same name is kept here and given to the base as the context attribute's name.
			pointName = pName;
		}

		/// <summary>
		/// 配置缓存上下文
		/// </summary>
		/// <param name="ccm">IConstructionCallMessage 请求构造委托</param>
		public override void GetPropertiesForNewContext(IConstructionCallMessage ccm)
		{
		}
	}
}
