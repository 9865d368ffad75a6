/*
 * Hands the form open parameter and the resource service provider to a handler while services are
 * initialized. Both are set once by the constructor and cannot be replaced.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using System;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
	/// <summary>
	/// 初始化服务的事件参数
	/// </summary>
	public class InitializeServiceEventArgs : EventArgs
    {
		public InitializeServiceEventArgs(DynamicFormOpenParameter paramter, IResourceServiceProvider provider)
		{
			this.Paramter = paramter;
			this.ServiceProvider = provider;
		}

		/// <summary>
		/// 获取表单打开参数
		/// </summary>
		public DynamicFormOpenParameter Paramter
		{
			get;
			private set;
		}

		/// <summary>
		/// 资源服务提供者
		/// </summary>
		public IResourceServiceProvider ServiceProvider
		{
			get;
			private set;
		}
	}
}
