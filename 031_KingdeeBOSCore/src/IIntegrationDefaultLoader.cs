/*
 * Defines a single-method contract through which an implementation supplies a list of integration
 * initialization entries to its caller.
 */
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Util;
namespace Kingdee.BOS.Core
{
    /// <summary>
    /// 内置的一些通用服务接口扩展。都是注入在框架的WebContext，直接是系统的一个插件，直接按照接口实现，并注入在WebContext，就能直接调用。
    /// </summary>
    public interface IIntegrationDefaultLoader
    {
        List<IntegrationInitInfo> LoadIntegrationInitInfos();
    }
}
