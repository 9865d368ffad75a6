/*
 * Declares a batch call that takes a Hashtable of methods and returns a bool.
 */
using Kingdee.BOS.SyveDor.OuterFunc;
using System.Collections;

namespace Kingdee.BOS.SyveDor.Model
{
    public interface IBatchMethodQuery2
    {
        bool BatchMethodQuery(Hashtable methods);
    }
}
