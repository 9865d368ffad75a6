/*
 * Defines a menu tree node type with Add, which takes a child node, and Remove, which takes an id.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.MainConsole.MenuTree
{
    //设置菜单数的节点
    public class MeunTreeNode
    {
        public void Add(MeunTreeNode chilNode)
        {
        }
        public void Remove(string id) { }

    }
}
