/*
 * Copies an ANTLR CommonTree into a separate tree of ExpressionTree nodes, each holding token
 * type, text, child index, position within the line and a parent link. Create copies the root,
 * then CreateChildTree walks the children depth-first. Each copy is appended to its parent's
 * Children before its own children are copied. The finished tree holds no references to the ANTLR
 * nodes.
 */
using System;
using System.Collections.Generic;
using Antlr.Runtime.Tree;

namespace Kingdee.BOS.SyveDor.Expressions
{
    public class ExpressionTree
    {
        /// <summary>
        /// Parent of the returned root is never set, so it stays null; only child copies get a
        /// Parent.
        /// </summary>
        internal static ExpressionTree Create(CommonTree tree)
        {
            ExpressionTree expressionTree = new ExpressionTree();
            expressionTree.Type = tree.Type;
            expressionTree.Text = tree.Text;
            expressionTree.ChildIndex = tree.ChildIndex;
            // The start position is the token's column within its line (CharPositionInLine), not
            // an offset into the whole text.
            expressionTree.StartPosition = tree.CharPositionInLine;

            //创建子树
            CreateChildTree(expressionTree, tree);
            return expressionTree;
        }

        /// <summary>
        /// 创建子树
        /// </summary>
        /// <param name="parentTree"></param>
        /// <param name="rootTree"></param>
        private static void CreateChildTree(ExpressionTree parentTree, CommonTree rootTree)
        {
            // ANTLR leaves have a null Children list; returning here leaves the copy's Children
            // empty and ChildCount 0.
            if (rootTree.Children == null)
            {
                return;
            }
            CommonTree childTree;
            ExpressionTree tempTree;
            foreach (CommonTree child in rootTree.Children)
            {
                childTree = (CommonTree)child;                
                tempTree = new ExpressionTree();
                tempTree.Parent = parentTree;
                tempTree.Type = childTree.Type;
                tempTree.Text = childTree.Text;
                tempTree.ChildIndex = childTree.ChildIndex;
                tempTree.StartPosition = childTree.CharPositionInLine;
                // Copies are appended in ANTLR child order, so Children[i] lines up with the
                // source child i. ChildIndex is copied from the source, not counted here.
                parentTree.Children.Add(tempTree);

                if (childTree.ChildCount > 0)
                {
                    CreateChildTree(tempTree, childTree);
                }
            }
        }

        /// <summary>
        /// 类型
        /// </summary>
        public int Type { get;private set; }

        /// <summary>
        /// 内容
        /// </summary>
        public string Text { get;private set; }

        /// <summary>
        /// 父级
        /// </summary>
        public ExpressionTree Parent { get;private set; }

        /// <summary>
        /// 当前索引
        /// </summary>
        public int ChildIndex { get; private set; }

        /// <summary>
        /// 子级表达式总数
        /// </summary>
        public int ChildCount
        {
            get
            {
                return _children.Count;
            }
        }

        /// <summary>
        /// 起始位置
        /// </summary>
        public int StartPosition { get;private set; }

        /// <summary>
        /// 子级表达式集合
        /// </summary>
        public IList<ExpressionTree> Children
        {
            get
            {
                return this._children;
            }
        }

        /// <summary>
        /// Children returns this list itself rather than a copy, so anything added through Children
        /// also changes ChildCount.
        /// </summary>
        private readonly List<ExpressionTree> _children = new List<ExpressionTree>();
    }
}
