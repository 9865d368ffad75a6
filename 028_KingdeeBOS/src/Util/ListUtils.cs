/*
 * Static helpers for collections. The DataTable converters copy data between typed objects and
 * DataTables by reflection, matching public properties to columns of the same name. The other
 * helpers check for emptiness, join strings, merge and convert SQL parameters, and reorder items.
 * The Move overloads work either on list positions or on an order number stored on each item,
 * which they read and write through delegates the caller supplies. MoveTwoDimension reuses the
 * order-number Move when the parent index stays the same, and otherwise renumbers the sibling
 * orders of both lists itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

namespace Kingdee.BOS.Util
{
    /// <summary>
    /// List工具类
    /// 1.ConvertToDataTable：将List转换为DataTable
    /// 2.ConvertFromDataTable：将DataTable转换为List
    /// </summary>
    public static class ListUtils
    {
        /// <summary>
        /// 将T类型的List集合转成DataTable
        /// </summary>
        /// <typeparam name="T">数据类型</typeparam>
        /// <param name="elementList">需要转换的集合</param>
        /// <returns></returns>
        public static DataTable ConvertToDataTable<T>(ICollection<T> elementList)
        {
            DataTable dtReturn = new DataTable();
            // One column is created per public property of T, with the property's type as the
            // column type, so the table's schema comes from T and not from the items.
            PropertyInfo[] oProps = typeof(T).GetProperties();
            foreach (var pi in oProps)
            {
                dtReturn.Columns.Add(pi.Name, pi.PropertyType);
            }
            foreach (T rec in elementList)
            {
                var dr = dtReturn.NewRow();
                foreach (var pi in oProps)
                {
                    // Each row is filled by reading every property of the item through reflection,
                    // so the column set is the same for every row.
                    dr[pi.Name] = pi.GetValue(rec, null);
                }
                dtReturn.Rows.Add(dr);
            }
            return dtReturn;
        }

        /// <summary>
        /// DataTable转List
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dtDataSource"></param>
        /// <returns></returns>
        public static ICollection<T> ConvertFromDataTable<T>(DataTable dtDataSource) where T : new()
        {
            ICollection<T> reVal = new List<T>();
            PropertyInfo[] oProps = typeof(T).GetProperties();
            foreach (DataRow dr in dtDataSource.Rows)
            {
                T t = new T();
                foreach (var pi in oProps)
                {
                    // Every public property of T must have a column with the same name, and the
                    // cell value must be assignable to the property type. Otherwise the indexer or
                    // SetValue throws.
                    pi.SetValue(t, dr[pi.Name], null);
                }
                reVal.Add(t);
            }
            return reVal;
        }

        /// <summary>
        /// 判断集合是否不为空（非null且有元素）
        /// </summary>
        public static bool IsNotEmpty<T>(this IEnumerable<T> col)
        {
            return !IsEmpty(col);
        }

        /// <summary>
        /// 判断集合是否为空或null
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="col">需要判断的集合</param>
        /// <returns></returns>
        public static bool IsEmpty<T>(this IEnumerable<T> col)
        {
            // A null collection counts as empty, so IsNotEmpty returns false for null.
            if (col == null)
                return true;

            // The Count of ICollection<T> is checked before the non-generic ICollection. Only when
            // neither is implemented does Any() begin an enumeration, and it reads at most one
            // element.
            var source = col as ICollection<T>;
            if (source != null)
            {
                return source.Count == 0;
            }
            var source2 = col as ICollection;
            if (source2 != null)
            {
                return source2.Count == 0;
            }
            return (col.Any() == false);
        }

        /// <summary>
        /// 串连泛型集合
        /// </summary>
        /// <param name="list"></param>
        /// <param name="seporator"></param>
        /// <param name="addquot">是否加单引号</param>
        /// <returns></returns>
        public static string JoinEx(this IEnumerable<string> list, string seporator, bool addquot = false)
        {
            string result = "";
            // Items that ObjectUtils.IsNullOrEmptyOrWhiteSpace rejects are skipped. Each kept item
            // is appended with a trailing separator, optionally wrapped in single quotes.
            foreach (string item in list)
            {
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(item))
                {
                    if (addquot)
                    {
                        result = string.Format("{0}'{1}'{2}", result, item, seporator);
                    }
                    else
                    {
                        result = string.Format("{0}{1}{2}", result, item, seporator);
                    }
                }
            }
            // The trailing separator is cut off here. For example, ["a","b"] with "," and addquot
            // gives "'a','b',", which becomes "'a','b'". If no item was kept and addquot is true,
            // the result is "' '". Without quotes the result is "".
            if (result.Length > 1)
            {
                result = result.Substring(0, result.Length - seporator.Length);
            }
            else if (addquot)
            {
                result = "' '";
            }
            return result;
        }

        /// <summary>
        /// 向给定查询参数集合中插入新的查询参数
        /// </summary>
        /// <param name="list"></param>
        /// <param name="sqlParams"></param>
        public static void AddSqlParams(this List<SqlParam> list, List<SqlParam> sqlParams)
        {
            if (sqlParams == null)
                return;
            if (list == null)
                list = new List<SqlParam>();
            foreach (var p in sqlParams)
            {
                // A parameter is added only if no parameter with the same Name is already in the
                // list. Because added items are checked as well, the first occurrence of a name
                // wins, even for duplicates inside sqlParams.
                if (!list.Exists((SqlParam param) => { return param.Name == p.Name; }))
                    list.Add(p);
            }
        }

        /// <summary>
        /// 转换查询参数值类型（解决SQL TVP结构中设置IN过滤条件）
        /// </summary>
        /// <param name="paramValues"></param>
        /// <returns></returns>
        public static object ConvertQueryParameters(KDDbType dbType, string[] dbParamValues)
        {
            // A null array, or any dbType other than udt_inttable, passes through unchanged as the
            // original string array.
            object paramValues = dbParamValues;
            if (dbParamValues != null)
            {
                if (dbType == KDDbType.udt_inttable)
                {
                    // Int table
                    List<long> dbParamIntValues = new List<long>();
                    foreach (var item in dbParamValues)
                    {
                        long intParam = 0;
                        // Each string must parse as a long, so "12" becomes 12L while "1.5" or ""
                        // throws a KDException naming the bad value. The result is a long[]
                        // returned as object.
                        if (!long.TryParse(item, out intParam))
                        {
                            throw new KDException("BF", string.Format(Kingdee.BOS.Resource.ResManager.LoadKDString("参数值{0}非法，应该传入整型值。调用堆栈：ListUtils.ConvertQueryParameters", "002013000006012", Resource.SubSystemType.DYNAMICFORM), item));
                        }
                        dbParamIntValues.Add(intParam);
                    }
                    paramValues = dbParamIntValues.ToArray();
                }
            }
            return paramValues;
        }

        public static void Move<T>(this IList list, T currentItem, T targetItem)
        {
            if (list != null)
            {
                int currentIndex = list.IndexOf(currentItem);
                int targetIndex = list.IndexOf(targetItem);

                if (currentIndex != targetIndex)
                {
                    // The item is removed first and then inserted at the target's original index.
                    // For [A,B,C,D], moving A to C gives [B,C,A,D] (after C), while moving D to B
                    // gives [A,D,B,C] (before B).
                    list.Remove(currentItem);
                    list.Insert(targetIndex, currentItem);
                }
            }
        }

        public static void Move<T>(this IList list, T currentItem, T targetItem, bool isInsertBefore)
        {
            if (list != null)
            {
                int currentIndex = list.IndexOf(currentItem);
                int targetIndex = list.IndexOf(targetItem);

                if (currentIndex != targetIndex)
                {
                    list.Remove(currentItem);
                    // Removing an item that comes before the target shifts the target down by one,
                    // and this step corrects for that. For [A,B,C,D], moving A with isInsertBefore
                    // gives index 1 and [B,A,C,D]; without it, index 2 and [B,C,A,D].
                    if (currentIndex < targetIndex)
                        targetIndex--;

                    if (!isInsertBefore)
                        targetIndex++;

                    list.Insert(targetIndex, currentItem);
                }
            }
        }

        public static void Move<T>(List<T> list, T currentItem, int targetIndex, Func<T, int> getIndex, Action<T, int> setIndex) where T : class
        {
            int currentIndex = getIndex(currentItem);

            if (list != null && currentIndex != targetIndex)
            {
                // The moved item takes the target order. Only siblings whose order lies between
                // the old and new positions, both ends included, are shifted by one to close the
                // gap and open the new slot.
                setIndex(currentItem, targetIndex);

                int higherOrder = targetIndex;//连带修改的上界（包含)
                int lowerOrder = currentIndex;//连带修改的下界（不包含）
                bool isIncrease = false;//是否增加模式（兄弟节点原先在移入节点之后）
                if (targetIndex < currentIndex)
                {
                    higherOrder = currentIndex;
                    lowerOrder = targetIndex;
                    isIncrease = true;
                }

                // Widening both bounds by one lets the strict comparisons below include both
                // endpoints. Moving from 2 to 5 gives the range 1 to 6, so siblings at 3, 4 and 5
                // become 2, 3 and 4. Moving from 5 to 2 shifts siblings at 2, 3 and 4 up to 3, 4
                // and 5.
                higherOrder = higherOrder + 1;
                lowerOrder = lowerOrder - 1;

                list.ForEach(item =>
                {
                    // The moved item is skipped by reference. The shift assumes each sibling's
                    // order is distinct; any other item sharing an order in the range is shifted
                    // too.
                    if (item != null && item != currentItem)
                    {
                        int order = getIndex(item);
                        if (order > lowerOrder && order < higherOrder)
                        {
                            if (isIncrease)
                            {
                                setIndex(item, ++order);
                            }
                            else
                            {
                                setIndex(item, --order);
                            }
                        }
                    }
                });
            }
        }

        /// <summary>
        /// 新增移序方法，兼容层次结构的父子关系
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="currentList"></param>
        /// <param name="targetList"></param>
        /// <param name="currentItem"></param>
        /// <param name="targetIndex"></param>
        /// <param name="targetIndex2"></param>
        /// <param name="changeDimensionAction">Action，由于父子关系改变需要执行的方法，参数是当前节点</param>
        public static void MoveTwoDimension<T>(List<T> currentList, List<T> targetList,
            T currentItem, int targetIndex, int targetIndex2, Func<T, int, int> getIndex, Action<T, int, int> setIndex, Action<T> changeDimensionAction = null) where T : class
        {
            if (currentList != null && targetList != null)
            {
                // Dimension 0 of getIndex and setIndex is the parent index, and dimension 1 is the
                // order among siblings.
                var currentIndex = getIndex(currentItem, 0);//当前树形父级索引
                var currentIndex2 = getIndex(currentItem, 1);//当前树形兄弟节点级索引
                if (targetIndex == currentIndex)//等于当前节点的父节点，则调整兄弟级索引即可
                {
                    // When the parent does not change, this is a plain sibling reorder within
                    // currentList, using the order-based Move bound to dimension 1.
                    Move(currentList, currentItem, targetIndex2, item => getIndex(item, 1), (item, order) => setIndex(item, 1, order));
                }
                else if (targetList != null)
                {
                    //切换了父节点
                    if (changeDimensionAction != null)
                        changeDimensionAction(currentItem);

                    // changeDimensionAction runs before the indexes are rewritten, so it still
                    // sees the item's old parent and sibling order.
                    setIndex(currentItem, 0, targetIndex);//调整当前父级级索引
                    setIndex(currentItem, 1, targetIndex2);//兄弟索引设置为目标级别值

                    // Siblings left behind in the old list that were ordered after the item move
                    // down by one to close the gap it leaves.
                    currentList.ForEach(item =>
                    {
                        if (item != null)
                        {
                            int orderQ = getIndex(item, 1);
                            if (orderQ > currentIndex2)
                                setIndex(item, 1, orderQ - 1);
                        }
                    });

                    // Starting just below the target order makes every sibling in targetList at or
                    // after that order move up by one. For a target order of 3, siblings at 3 and
                    // 4 become 4 and 5, and the moved item takes 3.
                    var lowerOrder = targetIndex2 = targetIndex2 - 1;//兄弟索引开始起始位置为减去1
                    targetList.ForEach(item =>
                    {
                        if (item != null && item != currentItem)
                        {
                            int orderP = getIndex(item, 1);
                            if (orderP > lowerOrder)
                                setIndex(item, 1, orderP + 1);
                        }
                    });
                }
            }
        }
    }
}
