/*
 * Two static entry points order allocation records, one for string primary keys and one for long
 * keys. Each wraps the list in a CommonAllocateOrder of that key type, calls Order() through
 * IAllocateOrder and returns its object array.
 */
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;

namespace Kingdee.BOS.Core.Allocate
{
    public class AllocateOrderHelper
    {
        public static object[] OrderByStringPk(List<AllocateModel<string>> data)
        {
            IAllocateOrder server = new CommonAllocateOrder<string>(data);
            return server.Order();
        }

        public static object[] OrderByIntPk(List<AllocateModel<long>> data)
        {
            IAllocateOrder server = new CommonAllocateOrder<long>(data);
            return server.Order();
        }

    }

}
