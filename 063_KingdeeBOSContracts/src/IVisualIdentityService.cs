/*
 * Declares a one-method contract that, given a request Context, returns a service host URL as a
 * string.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Objects;
using Kingdee.BOS.Core.Objects.UserManager;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System.ServiceModel;

namespace Kingdee.BOS.Contracts
{
    public interface IVisualIdentityService
    {
        string GetServiceHostUrl(Context ctx);
    }
}
