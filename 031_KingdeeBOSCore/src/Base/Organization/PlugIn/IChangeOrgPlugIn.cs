using Kingdee.BOS.Core.Base.Organization.PlugIn.Args;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Base.Organization.PlugIn
{
    /// <summary>
    /// Organisation change check plug-in. Read Orgs rather than OrgList, because other plug-ins may
    /// change OrgList.
    /// </summary>
    public interface IChangeOrgPlugIn
    {   

        /// <summary>
        /// 业务层使用这个属性，必须要读写隔离。
        /// </summary>
        [Obsolete("这里面的数据可能被别人改掉，之后这个要被删除")]
        List<long> OrgList { get; }

        /// <summary>
        /// 这个属性的值可以保证不会被其他插件改掉。
        /// </summary>
        IEnumerable<long> Orgs { get; }

        /// <summary>
        /// 上下文
        /// </summary>
        Context Context { get; }
        
        /// <summary>
        /// 校验方法
        /// </summary>
        /// <param name="e"></param>
        void OnValidate(OnCheckArgs e);
    }
}
