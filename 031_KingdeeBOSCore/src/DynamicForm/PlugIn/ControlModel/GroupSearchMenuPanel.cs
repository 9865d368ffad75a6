/*
 * Server-side handle for a group search menu panel control. A caller builds a tree of
 * GroupSearchMenuItemEntity nodes with the static factory methods and attaches children through
 * each node's children list. SetData then sends the whole tree, storing it as the control's data
 * property. Later, UpdateEntity pushes one changed node by id through a control method call. The
 * factories differ mainly in the cls string they assign.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.JSON;


namespace Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel
{
    public class GroupSearchMenuPanel : Control
    {
        /// <summary>
        /// 设置整个树的数据
        /// </summary>
        /// <param name="data">每个节点数据结构由GroupSearchMenuItemEntity组成</param>
        public void SetData(JSONObject data)
        {
            // Both SetData overloads write the same data property, so whichever runs last replaces
            // the tree.
            this.FormState.SetControlProperty(this.ControlAppearance.Key, "data", data);
        }

        /// <summary>
        /// 设置整个树的数据
        /// </summary>
        /// <param name="root">根节点</param>
        public void SetData(GroupSearchMenuItemEntity root)
        {
            this.FormState.SetControlProperty(this.ControlAppearance.Key, "data", root);
        }

        public void UpdateEntity(string id,GroupSearchMenuItemEntity item)
        {
            // Sends the id and the node as two positional arguments to the control's UpdateEntity
            // method rather than rewriting the data property.
            InvokeControlMethod("UpdateEntity", new object[] { id, item });
        }

        /// <summary>
        /// 创建组标签
        /// </summary>
        public static GroupSearchMenuItemEntity CreateDetailNode(string id, string text, string forecolor,bool isShowSplit = true)
        {
            // Object initializer values are applied after the constructor, so the forecolor given
            // here replaces the default. Passing null leaves the node with no forecolor.
            var node = new GroupSearchMenuItemEntity
            {
                id = id,
                text = text,
                cls = "Detail",
                IsShowSplit = isShowSplit,
                Forecolor = forecolor
            };
            return node;
        }
        /// <summary>
        /// 创建组标签
        /// </summary>
        public static GroupSearchMenuItemEntity CreateDetailGroupNode(string id, string text, string forecolor, bool isShowSplit = true)
        {
            var node = new GroupSearchMenuItemEntity
            {
                id = id,
                text = text,
                cls = "DetailGroup",
                IsShowSplit = isShowSplit,
                Forecolor = forecolor
            };
            return node;
        }
        /// <summary>
        /// 创建图片子节点(一般为统计分析和待办等)
        /// </summary>
        public static GroupSearchMenuItemEntity CreateImageContainerNode(string id, string text, string forecolor,string icon)
        {
            // IsShowSplit is not set here, so image container nodes keep the constructor default
            // of true.
            var node = new GroupSearchMenuItemEntity
            {
                id = id,
                text = text,
                icon = icon,
                cls = "ImageContainer",
                Forecolor = forecolor
            };
            return node;
        }
        /// <summary>
        /// 创建自定义展示节点
        /// </summary>
        public static GroupSearchMenuItemEntity CreateLabelContainerNode(string id, string text, string forecolor, double containerHeight = 160, double containerWidth = 300)
        {
            // The size defaults to 160 high and 300 wide when the caller omits it.
            var node = new GroupSearchMenuItemEntity
            {
                id = id,
                text = text,
                cls = "LabelContainer",
                Forecolor = forecolor,
                ContainerHeight = containerHeight,
                ContainerWidth = containerWidth
            };
            return node;
        }

        /// <summary>
        /// 创建容器节点,用户自定义容器内容
        /// </summary>
        public static GroupSearchMenuItemEntity CreateContainerOnlyNode(string id)
        {
            // Text is set to empty, and Forecolor and IsShowSplit keep their constructor defaults.
            var node = new GroupSearchMenuItemEntity
            {
                id = id,
                text = "",
                cls = "ContainerOnly",
            };
            return node;
        }
        /// <summary>
        /// 创建根节点
        /// </summary>
        public static GroupSearchMenuItemEntity CreateRootNode(string id)
        {
            // Only the id is set; cls stays null. Children start as the empty list from the base
            // constructor, ready for child nodes to be added.
            var node = new GroupSearchMenuItemEntity
            {
                id = id,
            };
            return node;
        }
    }
}
