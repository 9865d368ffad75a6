using Kingdee.BOS;

namespace Kingdee.BOS.BusinessEntity.BusinessFlow
{
    /// <summary>
    /// 带表定义的链路树节点
    /// </summary>
    public class RouteTreeNodeWithTableDefine
    {
        #region<Properties>

        /// <summary>
        /// 表定义
        /// </summary>
        public TableDefine TableDefine { get; set; }

        /// <summary>
        /// 中间表节点
        /// </summary>
        public RouteTreeNode RouteTreeNode { get; set; }

        #endregion

        #region<Constructor>

        /// <summary>
        /// 初始化一个 <see cref="RouteTreeNodeWithTableDefine" /> 类的新实例
        /// </summary>
        /// <param name="node"></param>
        /// <param name="tableDefine"></param>
        public RouteTreeNodeWithTableDefine(RouteTreeNode node, TableDefine tableDefine)
        {
            // Both values are stored as given, with no null check.
            this.RouteTreeNode = node;
            this.TableDefine = tableDefine;
        }

        #endregion
    }
}
