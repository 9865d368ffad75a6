/*
 * A plain series entry holding an id, the owning scheme id, a localized name, X and Y field keys
 * and a sequence. SimpleProperty marks each of these as a data member. CreateAsaTreeNode turns an
 * entry into a leaf node for a flat series list.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.ChartConfig
{
    /// <summary>
    /// 配置项
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class ChartSchemeEntryEntity
    {
        private LocaleValue serieName;

        /// <summary>
        /// ID
        /// </summary>
        [SimpleProperty]
        public string Id
        {
            get;
            set;
        }

        /// <summary>
        /// 方案ID
        /// </summary>
        [SimpleProperty]
        public string SchemeId
        {
            // ChartEntity.AddSchemeEntryEntity does not fill this; it sets only Id, Seq and
            // SerieName.
            get;
            set;
        }
        /// <summary>
        /// 列名
        /// </summary>
        [SimpleProperty]
        public LocaleValue SerieName
        {
            get { return serieName; }
            set { serieName = value; }
        }

        /// <summary>
        /// X指标key
        /// </summary>
        [SimpleProperty]
        public string XFieldKey
        {
            get;
            set;
        }

        /// <summary>
        /// Y指标key
        /// </summary>
        [SimpleProperty]
        public string YFieldKey
        {
            get;
            set;
        }

        /// <summary>
        /// 序号
        /// </summary>
        [SimpleProperty]
        public int Seq
        {
            get;
            set;
        }

        /// <summary>
        /// 构造树节点
        /// </summary>
        /// <returns></returns>
        public TreeNode CreateAsaTreeNode()
        {
            // The node id is the entry Id. Every entry sits under parent "0" as a leaf with an
            // empty children list, so series appear as one flat level.
            TreeNode schemeNode = new TreeNode
            {
                id = this.Id,
                text = this.SerieName,
                cls = "leaf",                   //表示列表种最后一级
                parentid = "0",                 //逻辑上父，列表中必须把同一字段
                children = new List<TreeNode>()
            };

            return schemeNode;
        }
    }//end class
}
