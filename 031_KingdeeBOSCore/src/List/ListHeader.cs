/*
 * A column header that is also a node in a header tree: each node holds display settings such as
 * caption, field name, width, precision, storage type and visibility, plus an optional list of
 * child headers. The AddChild overloads and AddRange attach children one level deeper than the
 * parent and number them with a 1-based SubColIndex, while GetMaxLevel, GetMostLeftChild and the
 * Mergeable setter walk the tree recursively. Setting Key splits it on dots into Keys and keeps
 * the first part as RealKey. The three handle delegates are NonSerialized, so a deserialized
 * header has them null.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.List
{
    /// <summary>
    /// 清单表头
    /// </summary>
    [Serializable]
    public class ListHeader
    {
        /// <summary>
        /// 内存表行数值获取异常处理以后在Modify过滤，将用该字段值替换数据表里的相应值
        /// </summary>
        [NonSerialized]
        private Func<Orm.DataEntity.DynamicObject, Object> _getValueHandle = null;
        [NonSerialized]
        private Func<IDataRow, Object, Object> _formatCellHandle = null;
        [NonSerialized]
        private Func<IDataRow, IListModel, Object, Object> _exportFormatHandle = null;
        /// <summary>
        /// 表头层次
        /// </summary>
        protected int level;
        /// <summary>
        /// 子表头集合
        /// </summary>
        protected List<ListHeader> childs;
        /// <summary>
        /// Backing field for Key; write it only through the property, whose setter also rebuilds
        /// Keys and strRealKey.
        /// </summary>
        private string key;
        #region 属性

        /// <summary>
        /// 是否显示
        /// </summary>
        /// <remarks>默认为:不显示</remarks>
        public bool Visible { get; set; }
        /// <summary>
		/// 是否超链接
		/// </summary>
		/// <remarks>默认不是超链接</remarks>
		public bool IsHyperlink { get; set; }		
		/// <summary>
        /// 列名
        /// </summary>
        /// <remarks>根据当前语言环境获取对应列名</remarks>
        public LocaleValue Caption { get; set; }
        /// <summary>
        /// 字段名
        /// </summary>
        public string FieldName { get; set; }
        /// <summary>
        /// 决定精度的字段
        /// </summary>
        public string DecimalField { get; set; }
        /// <summary>
        /// 精度
        /// </summary>
        public int Decimal { get; set; }
        /// <summary>
        /// 数据类型
        /// </summary>
        public SqlStorageType ColType { get; set; }
        /// <summary>
        /// 当列表显示下拉列表,需要指定下拉项时应用
        /// </summary>
        public EnumObject EnumObject { get; set; }		
		/// <summary>
        /// Child序号.
        /// </summary>
        /// <remarks>用来确认子表头编号</remarks>
        public int Index { get; set; }
        /// <summary>
        /// 列宽
        /// </summary>
        public int Width { get; set; }
        /// <summary>
        /// 单元格对齐方式
        /// </summary>
        private ListHeader_AlignEnum Align { get; set; }

        public Func<Orm.DataEntity.DynamicObject, Object> GetValueHandle
        {
            get { return _getValueHandle; }
            set { _getValueHandle = value; }
        }

        public Func<IDataRow, Object, Object> FormatCellHandle
        {
            get { return _formatCellHandle; }
            set { _formatCellHandle = value; }
        }
        /// <summary>
        /// 在备注列导出excel unicode编码前对单元格的值进行格式化。备注列保存的是html格式的富文本
        /// </summary>
        public Func<IDataRow, IListModel, Object, Object> ExportFormatHandle
        {
            get { return _exportFormatHandle; }
            set { _exportFormatHandle = value; }
        }
        /// <summary>
		/// 当前表头列是否可以合并（默认值为false）
		/// </summary>
		public bool Mergeable
        {
            get { return _mergeable; }
            set
            {
                _mergeable = value;
                // Pushes the flag down to the leaves through SetChildHeaderMergeable. This
                // header's own field was set just above, but child headers that have children of
                // their own are passed over, and only leaves receive the value.
                SetChildHeaderMergeable(this, value);
            }
        }
        /// <summary>
        /// 小计行表头项目是否显示小计值
        /// </summary>
        public bool SubTotalShow { get; set; }
        /// <summary>
        /// 小计值计算类型
        /// </summary>
        /// <remarks>1为求和;2为求平均值</remarks>
        public int SubTotalShowType { get; set; }
		private int _textAlign = 1;
        public int TextAlign { get { return _textAlign; } set { _textAlign = value; } }
		private bool _mergeable = false;
		/// <summary>
		/// Depth-first walk: a node with children recurses into each of them, and a node without
		/// children gets the flag. Example: for a root with leaf A and with B holding B1 and B2,
		/// the walk sets A, B1 and B2, and B keeps its old value.
		/// </summary>
		private void SetChildHeaderMergeable(ListHeader lh, bool mergeable)
		{
			if (lh.GetChildCount() > 0)
			{
				List<ListHeader> cname = lh.GetChilds();
				foreach (ListHeader l in cname)
				{
					SetChildHeaderMergeable(l, mergeable);
				}
			}
			else
			{
				lh._mergeable = mergeable;
			}
		}
        /// <summary>
        /// 是否表示层次结构
        /// </summary>
        /// <remarks>层次结构起始节点位置对应的表头单元格背景色有差异</remarks>
        public bool Ishiberarchy { get; set; }
        protected string fullParentCaption = "";
        public string Key
        {
            get { return key; }
            set
            {
                key = value;
                // Split on '.' with no limit: "FMaterialId.FNumber" gives Keys {"FMaterialId",
                // "FNumber"} and RealKey "FMaterialId", and a key with no dot gives a one-element
                // Keys equal to the key. A null value throws here, since Split is called on it
                // directly.
                Keys = key.Split(new char[] { '.' });
                strRealKey = Keys[0];
            }
        }

        public string[] Keys { get; private set; }

		public Metadata.FieldElement.FieldAppearance FieldAppearance { get; set; }
        private string strRealKey = string.Empty;
        public string RealKey { get { return strRealKey; } }

        public bool IsLeaf { get; set; }

        public bool IsHeadField { get; set; }

        public bool IsEntryEntityField { get; set; }

        public bool IsPrint { get; set; }
        #endregion

        /// <summary>
        /// 清单表头
        /// </summary>
        /// <param name="fieldName">字段名</param>
        /// <param name="caption">列名</param>
        /// <param name="visible">是否是可用列</param>
        /// <remarks>调用该方法创建清单表头</remarks>
        public ListHeader(string fieldName, LocaleValue caption, bool visible = false)
            : this()
        {
            // The parameterless constructor has already run, so width 100, Left alignment and
            // ColType SqlInt are in place. Key is derived from FieldName, so RealKey becomes the
            // field name up to its first dot.
            FieldName = fieldName;
            Caption = caption;
            Key = FieldName;
            Visible = visible;
        }
        /// <summary>
		/// 清单表头列
		/// </summary>
		/// <remarks>调用该方法样式清单表头</remarks>
		public ListHeader()
        {
            FieldName = "";
            Caption = new LocaleValue();
            fullParentCaption = "";
            Align = ListHeader_AlignEnum.Left;
            Width = 100;
            Ishiberarchy = false;
            // Goes through the Key setter, so Keys becomes a one-element array holding "" instead
            // of null.
            Key = "";
            strRealKey = string.Empty;
            Visible = false;
            ColType = SqlStorageType.SqlInt;
			IsHyperlink = false;
        }
        #region 方法
        /// <summary>
        /// 添加子表头
        /// </summary>
        /// <remarks>添加自表头在父表头下面,用于构建表头列树</remarks>
        public virtual ListHeader AddChild()
        {
            // Resolves to the two-argument overload, since C# prefers the candidate that needs no
            // default arguments. The child is therefore invisible with ColType SqlInt.
            return AddChild("", new LocaleValue());
        }

        /// <summary>
        /// 添加子表头
        /// <param name="fieldName">字段名</param>
        /// <param name="caption">列名</param>
        /// <remarks>添加自表头在父表头下面,用于构建表头列树</remarks>
        /// </summary>
        public virtual ListHeader AddChild(string fieldName, LocaleValue caption)
        {
            ListHeader newHeader = new ListHeader(fieldName, caption, false);
            newHeader.level = this.level + 1;
            if (this.childs == null)
            {
                this.childs = new List<ListHeader>();
            }
            this.childs.Add(newHeader);
            // SubColIndex is the count after adding, so it is 1-based: the first child gets 1 and
            // the third gets 3. The new header's level is the parent's level plus one.
            newHeader.SubColIndex = this.childs.Count;
            return newHeader;
        }

        /// <summary>
        /// 添加子表头
        /// <param name="fieldName">字段名</param>
        /// <param name="caption">列名</param>
        /// <param name="dataType">字段类型</param>
        /// <param name="visible">是否显示</param>
        /// <remarks>添加自表头在父表头下面,用于构建表头列树</remarks>
        /// </summary>       
        public virtual ListHeader AddChild(string fieldName, LocaleValue caption, SqlStorageType dataType = SqlStorageType.SqlNVarchar, bool visible = true)
        {
            ListHeader newHeader = new ListHeader(fieldName, caption, false);
            newHeader.level = this.level + 1;
            // Unlike the two-argument overload, this one applies the caller's storage type and
            // visibility, which default to SqlNVarchar and visible. Overload resolution reaches it
            // only when a storage type or visibility argument is given.
            newHeader.ColType = dataType;
            newHeader.Visible = visible;
            if (this.childs == null)
            {
                this.childs = new List<ListHeader>();
            }
            this.childs.Add(newHeader);
            newHeader.SubColIndex = this.childs.Count;
            return newHeader;
        }

        /// <summary>
        /// 添加子表头
        /// </summary>
        /// <param name="index">位置索引</param>
        /// <remarks>添加自表头在父表头下面,用于构建表头列树</remarks>
        public virtual ListHeader AddChild(int index)
        {
            // Delegates to the positional overload with an empty field name and caption.
            return AddChild("", new LocaleValue(), index);
        }

        /// <summary>
        /// 添加子表头
        /// <param name="fieldName">字段名</param>
        /// <param name="caption">列名</param>
        /// <param name="index">位置索引</param>
        /// <remarks>添加自表头在父表头下面,用于构建表头列树</remarks>
        /// </summary>
        public virtual ListHeader AddChild(string fieldName, LocaleValue caption, int index)
        {
            ListHeader newHeader = new ListHeader(fieldName, caption, false);
            newHeader.level = this.level + 1;
            if (this.childs == null)
            {
                this.childs = new List<ListHeader>();
            }
            // index must lie between 0 and the current count, or List.Insert throws
            // ArgumentOutOfRangeException. Only the new header's SubColIndex is set, to index + 1,
            // and later siblings keep their earlier numbers; inserting at 0 into children numbered
            // 1 and 2 leaves two children numbered 1.
            this.childs.Insert(index, newHeader);
            newHeader.SubColIndex = index + 1;
            return newHeader;
        }
        /// <summary>
        /// 批量添加子表头
        /// </summary>
        /// <param name="headerRange">表头集合</param>
        /// <remarks>将集合中的表头列添加自表头在父表头下面</remarks>
        public void AddRange(IEnumerable<ListHeader> headerRange)
        {
            if (this.childs == null)
            {
                this.childs = new List<ListHeader>();
            }

            // Numbering restarts at 1 on every call instead of continuing from the current count:
            // two headers added to a parent that already has three children get SubColIndex 1 and
            // 2. Headers are added as given, and only their own level is updated, not the levels
            // of their descendants.
            int i = 0;
            foreach (ListHeader header in headerRange)
            {
                header.level = this.level + 1;
                this.childs.Add(header);
                header.SubColIndex = ++i;
            }
        }
        /// <summary>
        /// 获取表头层次
        /// </summary>
        /// <returns>整数,表示表头层次</returns>
        public int GetMaxLevel()
        {
            // Returns the deepest stored level in this subtree, not a depth relative to this node.
            // A root at level 0 with a grandchild returns 2, and a childless node returns its own
            // level.
            int l = this.level;
            int childLevel = 0;				
            if (childs != null)
            {
                foreach (ListHeader c in this.childs)
                {
                    childLevel = c.GetMaxLevel();
                    if (l < childLevel)
                    {
                        l = childLevel;
                    }		
                }			
            }
            return l;
        }
        /// <summary>
        /// 获取子表头集合
        /// </summary>
        /// <returns>列表</returns>
        public List<ListHeader> GetChilds()
        {
            if (childs != null)
            {
                return childs;
            }
            // A fresh list that is not stored, so adding to it attaches nothing. When children
            // exist, the live internal list is returned instead, and changes to that list alter
            // the tree.
            return new List<ListHeader>();
        }
        /// <summary>
        /// 获取子表头集合数量
        /// </summary>
        /// <returns>整数</returns>
        public int GetChildCount()
        {
            if (childs != null)
            {
                return childs.Count;
            }
            return 0;
        }

        /// <summary>
        /// 通过递归遍历的方式获取第一个叶节点表头
        /// </summary>
        public ListHeader GetMostLeftChild()
        {
            // IsLeaf is a flag set from outside, not derived from having no children. The walk
            // follows first children until it finds one with IsLeaf true, and it returns null if
            // it first reaches a node with no children.
            if (this.childs == null || this.childs.Count == 0)
            {
                return null;
            }
            ListHeader child = this.childs[0];
            if (child.IsLeaf)
            {
                return child;
            }
            else
            {
                return child.GetMostLeftChild();
            }
        }
        #endregion

        /// <summary>
		/// 表的列在子表头中的序号
		/// </summary>
		public int SubColIndex { get; set; }
		/// <summary>
		/// 表的列在父表中的序号
		/// </summary>
		public int ColIndex { get; set; }

        /// <summary>
        /// 获取对象描述
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}-{1}", Caption, FieldName);
        }

        /// <summary>
        /// 是否是单据体的序时簿子段，即当前列是不是逐行显示值，行的顺序基于界面行顺序
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is subentity seq; otherwise, <c>false</c>.
        /// </value>
        public bool IsEntitySeq { get; set; }

        /// <summary>
        /// 列数据对齐方式，用于对齐存储数据和表头内容是否一致的场景 
        /// 列数据对齐方式（0 左 1 居中 2 右）
        /// </summary>
        public int? ColAlignType { get; set; }
    }
}
