/*
 * Declares no members, so this argument passes no data to the BeforeSynToBill hook.
 */
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Integration.PlugIn.Args
{
    public class BeforeSynToBillEventArgs
    {
       
    }
}
