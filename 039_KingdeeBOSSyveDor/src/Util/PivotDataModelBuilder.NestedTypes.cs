/*
 * Parses and rebuilds function-call formula text, and models a budget calendar's periods as
 * per-year parent/child trees so that a cell's period can be mapped to the matching period of
 * another cycle type. Formula splits text such as NAME("a","b") into a name and an unquoted
 * parameter array, lets parameters be read or filled by position, and writes them back in the same
 * shape through ToString. BMCanlandarTemp.GetInstance turns each calendar entry into a
 * BMPeriodTemp, groups the entries by year, links each group with Tree.BuildTree, and caches the
 * result per calendar Id in a static dictionary that every caller shares. ConvertCycleType then
 * uses Tree.SearchWay to get the path from the root to the target period and picks the node on it
 * that has the wanted period type.
 */
using Kingdee.BOS;
using Kingdee.BOS.MeldaRo.Business;
using Kingdee.BOS.MeldaRo.Exceptions;
using Kingdee.BOS.MeldaRo.MultipleOrg;
using Kingdee.BOS.MeldaRo.Util;
using Kingdee.BOS.SyveDor.Pivot;
using Kingdee.BOS.SyveDor.Pivot.Fetch;
using Kingdee.BOS.SyveDor.Rpt.ReportBook;
using Kingdee.BOS.SyveDor.Util;
using Kingdee.BOS.SyveDor.Validation;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.SyveDor.Util
{
    public partial class PivotDataModelBuilder : AbstractDataModelBuilder
    {

        /// <summary>
        /// 表格数据构建器内部使用的公式
        /// </summary>
        public partial class Formula
        {
            /// <summary>
            /// Example: ACCT("1001","Y") gives the name ACCT and the parameters 1001 and Y. A
            /// parameter of two characters or fewer, such as "", becomes an empty string.
            /// </summary>
            public Formula(string formula)
            {
                if (string.IsNullOrWhiteSpace(formula))
                    throw new ArgumentException("formula is Null Or WhiteSpace");

                // Any failure while slicing is replaced by one ArgumentException with a localized
                // format message. For example, text without '(' makes IndexOf return -1, and
                // Substring then throws.
                try
                {
                    var s = formula.IndexOf('(');
                    var e = formula.LastIndexOf(')');
                    this.name = formula.Substring(0, s).Trim();
                    var infs = formula.Substring(s + 1, e - s - 1);
                    // Each piece is trimmed and then loses its first and last characters, which
                    // are the quote marks in the form that ToString writes.
                    this.parameters = infs.Split(',').Select(h => h.Trim()).Select(p => p.Length > 2 ? p.Substring(1, p.Length - 2) : string.Empty).ToArray();
                }
                catch
                {
                    throw new ArgumentException(ResManager.LoadKDString("公式格式有误", "00215203030035431", SubSystemType.BOS));
                }
            }

            /// <summary>
            /// 带负数支持，如果是负数，则认为是正方向上累计的
            /// </summary>
            /// <param name="index"></param>
            /// <returns></returns>
            public string this[int index]
            {
                get
                {
                    // Negative indexes count from the end: with three parameters, -1 reads index
                    // 2.
                    if (index < 0)
                        return this.parameters[this.parameters.Length + index];
                    return this.parameters[index];
                }
                set
                {
                    // A negative index always overwrites. A non-negative index only fills a blank
                    // slot unless _isReset is set, so by default values already parsed from the
                    // formula text are kept.
                    if (index < 0)
                        this.parameters[this.parameters.Length + index] = value;
                    else if (string.IsNullOrWhiteSpace(this.parameters[index]) || this._isReset)
                        this.parameters[index] = value;
                }
            }

            public override string ToString()
            {
                // Reverses the constructor: each parameter is wrapped in double quotes and the
                // results are joined with commas. A blank name or a null parameter array throws
                // instead.
                if (!string.IsNullOrWhiteSpace(name) && parameters != null)
                {
                    return string.Format("{0}({1})", this.name, string.Join(",", this.parameters.Select(p => string.Format("\"{0}\"", p))));
                }
                else
                {
                    throw new ArgumentException();
                }
            }
        }

        /// <summary>
        /// Holds one row of a calendar's period entries as integers. rowId and parentRowId give the
        /// row's place in the year tree.
        /// </summary>
        internal class BMPeriodTemp
        {
            public int year;
            public int period;
            public int periodType;
            public int rowId;
            public int parentRowId;

            public BMPeriodTemp(DynamicObject entry)
            {
                rowId = Convert.ToInt32(Convert.ToString(entry["RowID"]));
                year = Convert.ToInt32(Convert.ToString(entry["PeriodYear"]));
                period = Convert.ToInt32(Convert.ToString(entry["Period"]));
                periodType = Convert.ToInt32(Convert.ToString(entry["PeriodType"]));
                // A blank RowParentId becomes 0, which is the value BuildTree is given as the root
                // marker, so such rows become roots of their year tree.
                parentRowId = string.IsNullOrWhiteSpace(Convert.ToString(entry["RowParentId"])) ? 0 : Convert.ToInt32(Convert.ToString(entry["RowParentId"]));
            }

            public override string ToString()
            {
                // ConvertCycleType returns this text, so a conversion yields only the period
                // number, without the year or the type.
                return period.ToString();
            }
        }

        internal class BMCanlandarTemp
        {
            /// <summary>
            /// Static and keyed by calendar Id, so once an entry is stored, later calls with the
            /// same Id reuse it without re-reading the calendar's entries.
            /// </summary>
            public static Dictionary<int, BMCanlandarTemp> buffer = new Dictionary<int, BMCanlandarTemp>();
            /// <summary>
            /// Maps each period year to the tree built from that year's entries.
            /// </summary>
            private readonly Dictionary<int, Tree<BMPeriodTemp>> TreeLsInfo = new Dictionary<int, Tree<BMPeriodTemp>>();
            /// <summary>
            /// 期间类型
            /// </summary>
            private readonly List<int> cycleTypes = new List<int>();

            private BMCanlandarTemp(Dictionary<int, Tree<BMPeriodTemp>> treeLsInfo, List<int> cycleTypes)
            {
                this.TreeLsInfo = treeLsInfo;
                this.cycleTypes = cycleTypes;
            }
            /// <summary>
            /// The BudgetPeriodEntity collection is read only on a cache miss.
            /// </summary>
            public static BMCanlandarTemp GetInstance(DynamicObject calander)
            {
                int canlandarId = Convert.ToInt32(Convert.ToString(calander["Id"]));
                if (buffer.ContainsKey(canlandarId) && buffer[canlandarId] != null)
                    return buffer[canlandarId];

                var entityEntries = calander["BudgetPeriodEntity"] as DynamicObjectCollection;
                var dataTmp = entityEntries.Select(p => new BMPeriodTemp(p)).ToList();
                var DicPeriod = new Dictionary<int, Tree<BMPeriodTemp>>();
                // Builds one tree per year. BuildTree links rows by rowId and parentRowId, with 0
                // as the root parent, and a rowId repeated within one year makes it throw.
                dataTmp.GroupBy(p => p.year).ToList().ForEach(p =>
                {
                    DicPeriod.Add(p.Key, Tree<BMPeriodTemp>.BuildTree(p.ToList(), pp => pp.rowId, pp => pp.parentRowId, 0));
                });

                List<int> cycleTypes = new List<int>();
                // Each enabled flag adds its 1-based position in this list: with MONTH and DAYS
                // set, cycleTypes is [4, 7].
                List<string> propNameLs = new List<string>() { "Year", "HALFOFYEAR", "SEASON", "MONTH", "TENDAYS", "WEEKS", "DAYS" };
                for (int i = 0; i < propNameLs.Count; i++)
                {
                    if ((bool)calander[propNameLs[i]])
                        cycleTypes.Add(i + 1);
                }
                var val = new BMCanlandarTemp(DicPeriod, cycleTypes);
                buffer[canlandarId] = val;
                return buffer[canlandarId];
            }

            /// <summary>
            /// Takes a cycle-type code of the kind built in GetInstance, not a period number.
            /// </summary>
            public bool IsContainPeriod(int period)
            {
                return this.cycleTypes.Contains(period);
            }

            /// <summary>
            /// Example: a cell in month 5 of a year whose tree runs year, half, season, month makes
            /// SearchWay return that chain from the root. If userFill's value equals the season
            /// node's periodType, that node is chosen and its period number is returned.
            /// </summary>
            public string ConvertCycleType(ReportCycleType userFill, ReportCycleType reportMin, PivotCell cell, int year)
            {
                if (TreeLsInfo.ContainsKey(year))
                {
                    var tree = TreeLsInfo[year];
                    var treeLs = tree.SearchWay(hh => hh.year == year && hh.periodType == Convert.ToInt32(cell.Property.PeriodType) && hh.period == cell.Property.Period);

                    // When no node on the path has the wanted type, periodChange is null and
                    // Convert.ToString gives an empty string. A year missing from TreeLsInfo also
                    // gives an empty string.
                    var periodChange = treeLs.Where(pp => pp.periodType == (int)userFill).FirstOrDefault();
                    return Convert.ToString(periodChange);
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// 多维查询中用于构造多级树节点的数据结构的接口
        /// 可通过泛型T来配置任意结构的树
        /// </summary>
        /// <typeparam name="T"></typeparam>
        internal class Tree<T>
        {
            public T Self;
            public Tree<T> parent;
            public IList<Tree<T>> Children;

            public Tree(T self)
            {
                this.Self = self;
                this.Children = new List<Tree<T>>();
            }

            /// <summary>
            /// 对树中所有的节点执行action操作
            /// </summary>
            /// <param name="action"></param>
            public void Each(Action<T> action) => Each(this, action);
            /// <summary>
            /// 在树中所有的节点寻找符合condition条件的节点，并执行action操作
            /// </summary>
            /// <param name="condition"></param>
            /// <param name="action"></param>
            public void ConditionAction(Func<T, bool> condition, Action<Tree<T>> action)
            {
                // Visits nodes in pre-order, parent before children, and passes the whole tree
                // node so that action can read parent or Children.
                if (condition == null || action == null)
                {
                    throw new ArgumentNullException();
                }

                if (condition(this.Self))
                {
                    action(this);
                }
                for (int i = 0; i < this.Children.Count; i++)
                {
                    Children[i].ConditionAction(condition, action);
                }
            }

            private static void Each(Tree<T> node, Action<T> action)
            {
                // Pre-order walk. A null node or action ends the walk silently rather than
                // throwing, unlike ConditionAction.
                if (node == null || action == null)
                {
                    return;
                }
                action(node.Self);

                if (node.Children == null)
                {
                    return;
                }

                for (int i = 0; i < node.Children.Count; i++)
                {
                    Each(node.Children[i], action);
                }
            }

            /// <summary>
            /// 通用的树创建方法 
            /// 将平面的集合（如数据库表，或者按特定格式的实体类）根据树结构化处理后，创建和其父子结构的多级树
            /// 在多维查询中，主要用于创建代表期间表条目的树
            /// </summary>
            /// <param name="data"></param>
            /// <param name="getSelfId">获得当前实体的ID的方法</param>
            /// <param name="getParentId">获取当前实体父ID的方法</param>
            /// <param name="rootNodeId">无父节点的元素的父ID的常量</param>
            /// <returns></returns>
            public static Tree<T> BuildTree(
                                                    IList<T> data,
                                                    Func<T, long> getSelfId,
                                                    Func<T, long> getParentId,
                                                    long rootNodeId,
                                                    long parentNodeId = 0)
            {
                if (data == null || getSelfId == null || getParentId == null)
                {
                    throw new ArgumentException();
                }

                Tree<T> Head = null;
                // Maps each self Id to its parent Id and a new node. A duplicate self Id makes Add
                // throw.
                Dictionary<long, KeyValuePair<long, Tree<T>>> treeDic = new Dictionary<long, KeyValuePair<long, Tree<T>>>();

                data.ToList().ForEach(p =>
                {
                    treeDic.Add(getSelfId(p), new KeyValuePair<long, Tree<T>>(getParentId(p), new Tree<T>(p)));
                });

                var nodeLs = treeDic.Select(o => o.Key).ToList();
                nodeLs.ForEach(selfId =>
                {
                    var nodeDic = treeDic[selfId];
                    // A node whose parent Id is not rootNodeId is added to its parent's Children
                    // and given its parent link. A parent Id absent from the data makes the
                    // dictionary lookup throw KeyNotFoundException.
                    if (nodeDic.Key != rootNodeId)
                    {
                        treeDic[treeDic[selfId].Key].Value.Children.Add(treeDic[selfId].Value);
                        treeDic[selfId].Value.parent = treeDic[treeDic[selfId].Key].Value;

                        // With parentNodeId set, Head is the node with that Id, so the returned
                        // tree is the subtree under that node.
                        if (parentNodeId == selfId)
                        {
                            Head = treeDic[selfId].Value;
                        }
                    }
                    else
                    {
                        // With parentNodeId 0, Head is reassigned at each root in turn. When the
                        // data holds several roots, the last one visited is returned and the
                        // others cannot be reached from it.
                        if (parentNodeId == 0 || parentNodeId == selfId)
                        {
                            Head = treeDic[selfId].Value;
                        }
                    }
                });
                // Null when data is empty or when no node matched parentNodeId.
                return Head;
            }

            /// <summary>
            /// 查找符合条件的节点，返回值包含了符合节点的自身
            /// </summary>
            /// <param name="func"></param>
            /// <returns></returns>
            public List<T> Find(Func<T, bool> func) => Find(this, func);
            /// <summary>
            /// Pre-order search that collects every match, including the start node. It returns
            /// null only for a null node or func, and the loop below skips such results.
            /// </summary>
            private static List<T> Find(Tree<T> node, Func<T, bool> func)
            {
                List<T> res = new List<T>();
                if (node == null || func == null)
                {
                    return null;
                }
                if (func(node.Self))
                {
                    res.Add(node.Self);
                }
                if (node.Children == null)
                {
                    return res;
                }

                for (int i = 0; i < node.Children.Count; i++)
                {
                    List<T> subFind = Find(node.Children[i], func);
                    if (subFind != null)
                    {
                        res.AddRange(subFind);
                    }
                }
                return res;
            }

            public List<T> SearchWay(Func<T, bool> func)
            {
                return SearchWay(this, func);
            }

            /// <summary>
            /// 获取符合条件的所有路径
            /// </summary>
            /// <param name="func"></param>
            /// <returns></returns>
            public List<List<T>> SearchAllWays(Func<T, bool> func)
            {
                return SearchAllWays(this, func);
            }

            private static List<List<T>> SearchAllWays(Tree<T> node, Func<T, bool> func)
            {
                List<List<T>> res = new List<List<T>>();
                if (node == null || func == null)
                {
                    return res;
                }

                List<T> exWay = new List<T>();
                // Each2 keeps the current path from the root in exWay and passes a copy of it to
                // the callback for every matching node.
                Each2(node, func, ref exWay, (List<T> p) =>
                {
                    var wayFind = new List<T>();
                    p.ForEach(x => wayFind.Add(x));
                    res.Add(wayFind);
                });
                return res;
            }

            private static void Each2(Tree<T> node, Func<T, bool> func, ref List<T> way, Action<List<T>> wayFind)
            {
                if (node == null || func == null)
                {
                    return;
                }
                // The current node stays on way while its subtree is walked and is removed on the
                // way out. So way holds the path from the start node to the node being visited.
                way.Add(node.Self);
                if (func(node.Self))
                {
                    wayFind(way);
                }
                if (node.Children == null)
                {
                    way.RemoveAt(way.Count - 1);
                    return;
                }
                for (int i = 0; i < node.Children.Count; i++)
                {
                    Each2(node.Children[i], func, ref way, wayFind);
                }
                way.RemoveAt(way.Count - 1);
            }

            /// <summary>
            /// 根据方法（如比较ID），寻找符合对应条件的节点
            /// 返回值是路径列表，表达顺序为，根节点，……，符合条件的节点
            /// </summary>
            /// <param name="node"></param>
            /// <param name="func"></param>
            /// <returns></returns>
            private static List<T> SearchWay(Tree<T> node, Func<T, bool> func)
            {
                // Search pushes each matched child after that child's own recursive call returns,
                // so the deepest node is pushed first, and the root is pushed last here. Example:
                // with root Y, child H and matching grandchild Q, Search pushes Q, then H, then Y
                // is pushed here, and ToList gives Y, H, Q.
                if (node == null || func == null)
                {
                    return null;
                }

                Stack<T> stk = new Stack<T>();

                if (Search(node, func, ref stk))
                {
                    stk.Push(node.Self);
                }

                // With no match the stack stays empty and an empty list is returned. If the start
                // node itself matches, the list holds only that node.
                List<T> res = stk.ToList();

                return res;
            }

            private static bool Search(Tree<T> node, Func<T, bool> func, ref Stack<T> way)
            {
                // A matching node ends the descent, so its own children are not searched and the
                // path stops at the first match on each branch.
                if (node != null && func.Invoke(node.Self))
                {
                    return true;
                }

                bool foundTarget = false;
                if (node != null && node.Children != null)
                {
                    // The loop continues after a hit, so matches in more than one child branch
                    // push nodes from each of those branches onto the same stack.
                    for (int i = 0; i < node.Children.Count; i++)
                    {
                        if (Search(node.Children[i], func, ref way))
                        {
                            foundTarget = true;
                            way.Push(node.Children[i].Self);
                        }
                    }
                }

                return foundTarget;
            }
        }
    }
}
