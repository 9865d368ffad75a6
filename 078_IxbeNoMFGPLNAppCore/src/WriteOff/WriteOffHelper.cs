/*
 * Flattens a loosely typed source into one list of WriteOffObject items, recursing into nested
 * sequences so that groupings and lists of groupings come out in encounter order.
 */
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.MFG.PLN.App.Core.WriteOff
{
    public class WriteOffHelper
    {

        /// <summary>
        /// Returns an empty list for null or for anything that is not a WriteOffObject or a
        /// sequence of references; for example, a list of two groupings with 2 and 3 objects gives
        /// 5 items.
        /// </summary>
        internal static List<WriteOffObject> GetDataObjList(object sourceObj)
        {
            List<WriteOffObject> objList = new List<WriteOffObject>();
            if (sourceObj is WriteOffObject)
            {
                objList.Add(sourceObj as WriteOffObject);
            }
            else if (sourceObj is IGrouping<object, WriteOffObject>)
            {
                objList.AddRange((sourceObj as IGrouping<object, WriteOffObject>).ToList());
            }
            else if (sourceObj is IEnumerable<object>)
            {
                foreach (var obj in sourceObj as IEnumerable<object>)
                {
                    // Recursion handles any nesting depth; items that are neither WriteOffObject
                    // nor sequences add nothing.
                    objList.AddRange(GetDataObjList(obj));
                }
            }
            return objList;
        }
    }
}
