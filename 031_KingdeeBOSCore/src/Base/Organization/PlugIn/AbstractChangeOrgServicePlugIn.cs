/*
 * Base class for service plug-ins that run around an organization change. Every hook is an empty
 * virtual method, so a subclass overrides only the events it needs.
 * ChangeOrgServicePlugInProxy.InitProxy sets Context, OrgChangeBusinessInfo and OperationResult
 * through their internal setters on each plug-in it creates, before any of its Fire methods reach
 * the hooks.
 */
using Kingdee.BOS.Core.Base.Organization.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;

namespace Kingdee.BOS.Core.Base.Organization.PlugIn
{
	/// <summary>
	/// 变更组织服务抽象类
	/// </summary>
	public abstract class AbstractChangeOrgServicePlugIn : IChangeOrgServicePlugIn
	{
		public AbstractChangeOrgServicePlugIn()
		{
		}

		/// <summary>
		/// 操作结果
		/// </summary>
		public IOperationResult OperationResult
		{
			get;
			internal set;
		}

		/// <summary>
		/// 变更组织单据的元数据
		/// </summary>
		public BusinessInfo OrgChangeBusinessInfo
		{
			get;
			internal set;
		}

		/// <summary>
		/// 上下文
		/// </summary>
		public Context Context
		{
			get;
			internal set;
		}

		public virtual void AfterServiceOrgChanged(AfterServiceOrgChangedArgs e)
		{
		}

		public virtual void BeforeServiceOrgChanged(BeforeServiceOrgChangedArgs e)
		{
		}

		public virtual void BeforeSingleOrgChanged(BeforeSingleOrgChangedArgs e)
		{
		}

		public virtual void AfterSingleOrgChanged(AfterSingleOrgChangedArgs e)
		{
		}
	}
}
