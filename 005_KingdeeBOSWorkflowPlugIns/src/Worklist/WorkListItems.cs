/*
 * Builds the static two-level tree for the work list navigator. WorkListFactory hard-codes the
 * top-level groups and the leaf entries, and ties each entry to a group through its group id.
 * WorkListGroup.GetGroupTreeNodes turns those lists into TreeNode objects. The isGroupByBillType
 * flag switches both factory lists between two layouts at once, so entries only find their groups
 * when both lists are built with the same flag value. Display texts come from ResManager resource
 * keys.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Workflow.Model;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.Resource;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Workflow.PlugIns.Worklist
{
    /// <summary>
    /// One top-level node. It holds a numeric id that entries point at through their group id, a
    /// localized name, and whether the node is kept when the tree is built for the index view.
    /// </summary>
    internal class WorkListGroup
    {
        internal WorkListGroup(int id, string name, bool indexVisible = false)
        {
            Id = id;
            Name = name;
            IndexVisible = indexVisible;
        }

        internal int Id { get; private set; }
        internal string Name { get; private set; }
        internal bool IndexVisible { get; private set; }

        /// <summary>
        /// Returns one TreeNode per group, in the factory's list order, with children built from
        /// that group's entries. When isIndex is true, groups whose IndexVisible is false are
        /// dropped, and isIndex is also passed on to the child builder.
        /// </summary>
        internal static List<TreeNode> GetGroupTreeNodes(bool isIndex, bool isGroupByBillType)
        {
            List<TreeNode> listFirstLevelNodes = new List<TreeNode>();

            IEnumerable<WorkListGroup> workListGroups;
            if (isIndex)
            {
                // With the factory's current data, only group 50 has IndexVisible false, so the
                // index tree lacks just that node.
                workListGroups = WorkListFactory.GetWorkListGroups(isGroupByBillType).Where(t => t.IndexVisible).ToList();
            }
            else
            {
                workListGroups = WorkListFactory.GetWorkListGroups(isGroupByBillType);
            }

            Dictionary<int, IGrouping<int, WorkListInfo>> dicWorkListByGroupId = new Dictionary<int, IGrouping<int, WorkListInfo>>();

            // Entries are bucketed once by GroupId, so each group's lookup is a dictionary key
            // rather than a rescan. Example with isGroupByBillType true: key 11 holds entry 101,
            // key 12 holds 102, and key 10 holds 13, 14 and 15. A group with no entries gets no
            // key here.
            dicWorkListByGroupId = WorkListFactory.GetWorkListInfos(isGroupByBillType).GroupBy(p => p.GroupId).ToDictionary(p => p.Key);

            foreach (var group in workListGroups)
            {
                // The node id is the group id as text, e.g. "10", so tree node ids are the numbers
                // the factory assigns.
                var firstLevelNode = new TreeNode()
                {
                    id = group.Id.ToString(),
                    text = group.Name,
                    children = WorkListInfo.GetTreeNodesByGroupIdEx(group.Id, isIndex, dicWorkListByGroupId)
                };
                listFirstLevelNodes.Add(firstLevelNode);
            }

            return listFirstLevelNodes;
        }
    }

    /// <summary>
    /// Fixed catalog of groups and entries. Most entry ids start with their group's leading digit
    /// (23 and 24 sit in group 20), but 127 in group 20 and 101/102 in groups 11/12 break that
    /// pattern. The parent is therefore given only by the group id argument, not by the id prefix.
    /// </summary>
    internal class WorkListFactory
    {
        internal static List<WorkListGroup> GetWorkListGroups(bool isGroupByBillType)
        {
            List<WorkListGroup> listGroups = new List<WorkListGroup>();

            // In bill-type mode, groups 11 and 12 come before group 10 and receive the entries 101
            // and 102. Otherwise the single group 10 holds entries 11 and 12 directly, so ids 11
            // and 12 are groups in one mode and entries in the other.
            if (isGroupByBillType)
            {
                listGroups.Add(new WorkListGroup(11, ResManager.LoadKDString("待处理任务", "002406030033389", SubSystemType.WF), true));
                listGroups.Add(new WorkListGroup(12, ResManager.LoadKDString("已处理任务", "002406030033390", SubSystemType.WF), true));
                listGroups.Add(new WorkListGroup(10, ResManager.LoadKDString("任务", "002406030003022", SubSystemType.WF), true));
            }
            else
            {
                listGroups.Add(new WorkListGroup(10, ResManager.LoadKDString("任务", "002406030003022", SubSystemType.WF), true));
            }

            // List order is display order: 60 is placed before 20 although its id is larger, and
            // 40 comes after 50.
            listGroups.Add(new WorkListGroup(60, ResManager.LoadKDString("监控消息", "002406030024365", SubSystemType.WF), true));
            listGroups.Add(new WorkListGroup(20, ResManager.LoadKDString("消息", "002406030003031", SubSystemType.WF), true));
            listGroups.Add(new WorkListGroup(30, ResManager.LoadKDString("工作流", "002406030003040", SubSystemType.WF), true));
            listGroups.Add(new WorkListGroup(50, ResManager.LoadKDString("业务流程", "002406030003064", SubSystemType.WF), false));
            listGroups.Add(new WorkListGroup(40, ResManager.LoadKDString("设置", "002406030003058", SubSystemType.WF), true));
            return listGroups;
        }

        /// <summary>
        /// Each entry takes an id, a display text, the id of its parent group and, for some
        /// entries, a trailing bool. The group id must match one returned by GetWorkListGroups with
        /// the same flag, or the entry has no group node to sit under.
        /// </summary>
        internal static List<WorkListInfo> GetWorkListInfos(bool isGroupByBillType)
        {
            List<WorkListInfo> listInfos = new List<WorkListInfo>();
            if (isGroupByBillType)
            {
                listInfos.Add(new WorkListInfo(101, ResManager.LoadKDString("加载中...", "002406030033391", SubSystemType.WF), 11, true));
                listInfos.Add(new WorkListInfo(102, ResManager.LoadKDString("加载中...", "002406030033391", SubSystemType.WF), 12, true));
            }
            else
            {
                listInfos.Add(new WorkListInfo(11, ResManager.LoadKDString("待处理任务({0})", "002406030003025", SubSystemType.WF), 10));
                listInfos.Add(new WorkListInfo(12, ResManager.LoadKDString("已处理任务({0})", "002406030003028", SubSystemType.WF), 10));
            }
            // Texts with a {0} slot are format patterns. Here the slot is appended to the resource
            // text rather than stored in it, and it is left unfilled in this file.
            listInfos.Add(new WorkListInfo(13, ResManager.LoadKDString("我的转发", "002406030035076", SubSystemType.WF) + "({0})", 10));
            listInfos.Add(new WorkListInfo(14, ResManager.LoadKDString("我的加签", "002406030035077", SubSystemType.WF) + "({0})", 10));
            listInfos.Add(new WorkListInfo(15, ResManager.LoadKDString("我的委托", "002406030042418", SubSystemType.WF) + "({0})", 10));

            listInfos.Add(new WorkListInfo(61, ResManager.LoadKDString("监控消息({0})", "002406030024366", SubSystemType.WF), 60));
            listInfos.Add(new WorkListInfo(62, ResManager.LoadKDString("执行计划消息({0})", "002406000005851", SubSystemType.WF), 60));
            listInfos.Add(new WorkListInfo(23, ResManager.LoadKDString("普通消息({0})", "002406030017998", SubSystemType.WF), 20));
            listInfos.Add(new WorkListInfo(24, ResManager.LoadKDString("流程消息({0})", "002406030018001", SubSystemType.WF), 20));
            listInfos.Add(new WorkListInfo(27, ResManager.LoadKDString("普通消息发件箱({0})", "002406000008969", SubSystemType.WF), 20));
            listInfos.Add(new WorkListInfo(127, ResManager.LoadKDString("流程消息发件箱({0})", "002406000010849", SubSystemType.WF), 20));
            listInfos.Add(new WorkListInfo(22, ResManager.LoadKDString("废件箱({0})", "002406030003037", SubSystemType.WF), 20, false));

            listInfos.Add(new WorkListInfo(32, ResManager.LoadKDString("我的收藏", "002406030003046", SubSystemType.WF), 30));
            listInfos.Add(new WorkListInfo(33, ResManager.LoadKDString("流程列表", "002406030003049", SubSystemType.WF), 30));
            listInfos.Add(new WorkListInfo(31, ResManager.LoadKDString("草稿箱", "002406030003043", SubSystemType.WF), 30));
            listInfos.Add(new WorkListInfo(35, ResManager.LoadKDString("我的流程({0})", "002406030039980", SubSystemType.WF), 30));
            listInfos.Add(new WorkListInfo(34, ResManager.LoadKDString("流程查询", "002406030003052", SubSystemType.WF), 30));
            // Entries 51 and 52 reuse the resource keys of 32 and 33, so the same texts appear
            // under both group 30 and group 50; only their ids tell them apart.
            listInfos.Add(new WorkListInfo(51, ResManager.LoadKDString("我的收藏", "002406030003046", SubSystemType.WF), 50, false));
            listInfos.Add(new WorkListInfo(52, ResManager.LoadKDString("流程列表", "002406030003049", SubSystemType.WF), 50, false));

            listInfos.Add(new WorkListInfo(41, ResManager.LoadKDString("信息中心设置", "002406030003061", SubSystemType.WF), 40, false));
            listInfos.Add(new WorkListInfo(42, ResManager.LoadKDString("委托设置", "002406030028538", SubSystemType.WF), 40));
            return listInfos;
        }
    }
}
