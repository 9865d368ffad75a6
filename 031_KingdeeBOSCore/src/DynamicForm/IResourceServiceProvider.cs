using System;

namespace Kingdee.BOS.Core.DynamicForm
{
	/// <summary>
	/// 资源服务提供者
	/// </summary>
	public interface IResourceServiceProvider
	{
		/// <summary>
		/// 按照指定的类型获取对应的服务
		/// </summary>
		/// <param name="serviceType">类型</param>
		/// <param name="typeKey">唯一标志</param>
		/// <returns>指定类型的服务</returns>
		object GetService(Type serviceType, string typeKey);

		/// <summary>
		/// 按照指定的类型获取对应的服务
		/// </summary>
		/// <param name="serviceType">类型</param>
		/// <returns>指定类型的服务</returns>
		object GetService(Type serviceType);

		/// <summary>
		/// 增加指定类型的服务对象
		/// </summary>
		/// <param name="serviceType">类型</param>
		/// <param name="service">服务对象</param>
		void Add(Type serviceType, object service);
	}
}
