/*
 * Empty list filter plug-in; all its behavior comes from its base class.
 */
using Kingdee.BOS.Core.ListFilter;
namespace IxbeNo.FIN.Business.PlugIn.Filter
{
   public class IOSFilterPlugIN : AbstractListFilterPlugIn
    {
    }
}
