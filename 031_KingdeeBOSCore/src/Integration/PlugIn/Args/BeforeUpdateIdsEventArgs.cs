/*
 * Declares no members, so this argument passes no data to the BeforeUpdateIds hook.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Core.Integration.PlugIn.Args
{
    public class BeforeUpdateIdsEventArgs
    {

    }
}
