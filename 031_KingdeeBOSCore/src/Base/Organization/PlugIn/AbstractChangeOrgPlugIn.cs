using Kingdee.BOS.Core.Base.Organization.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Base.Organization.PlugIn
{
	/// <summary>
	/// 变更组织插件  
	/// </summary>
	public abstract class AbstractChangeOrgPlugIn : IChangeOrgPlugIn
	{

		/// <summary>
		/// 变更组织时进行校验
		/// </summary>
		/// <param name="e"></param>
		public virtual void OnValidate(OnCheckArgs e)
		{

		}

		/// <summary>
		/// The setter is internal, so only this assembly fills these lists; plug-ins can only read
		/// them.
		/// </summary>
		[Obsolete("这里面的数据可能被别人改掉，之后这个要被删除")]
		public List<long> OrgList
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

		/// <summary>
		/// 变更组织的组织列表
		/// </summary>
		public IEnumerable<long> Orgs
		{
			get;
			internal set;
		}
	}
}
