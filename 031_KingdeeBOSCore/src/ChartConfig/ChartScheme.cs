/*
 * Wraps a DynamicObject as a chart scheme record. Each property is typed and reads or writes the
 * wrapped object under a fixed key. An instance comes from the DynamicObject constructor, from the
 * implicit conversion, or from the constructor that builds a fresh object of a given type and
 * stamps the form and user ids. The two tree-node methods turn a scheme, or the built-in default
 * scheme, into a leaf node for a flat scheme list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Xml.Serialization;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Core.ChartConfig
{
    [Serializable()]
    public class ChartScheme : DynamicObjectView
    {
        #region property

        private DynamicObjectViewCollection<ChartSchemeEntry> _SchemeEntryList;

        #endregion

        #region construction Fcuntion

        private static string defualtName
        {
            // The name is looked up through ResManager on every read rather than cached.
            get { return ResManager.LoadKDString("默认方案", "002130000004902", SubSystemType.INNOV); }
        }
        public ChartScheme(DynamicObject obj)
            : base(obj)
        {

        }

        /// <summary>
        /// Lets a DynamicObject be assigned straight to a ChartScheme variable. Each conversion
        /// creates a new wrapper around the given object.
        /// </summary>
        public static implicit operator ChartScheme(DynamicObject obj)
        {
            return new ChartScheme(obj);
        }

        public string SchemeId
        {
            // The cast throws if the stored value is not a string. A null value comes back as
            // null.
            get { return (string)this.DataEntity["Id"]; }
            set { DataEntity["Id"] = value; }
        }

        public LocaleValue SchemeName
        {
            get { return (LocaleValue)this.DataEntity["FName"]; }
            set { DataEntity["FName"] = value; }
        }

        /// <summary>
        /// 表单Id
        /// </summary>
        public string FormId
        {
            get { return (string)this.DataEntity["FFormId"]; }
            set { DataEntity["FFormId"] = value; }
        }

        /// <summary>
        /// 所属用户Id
        /// </summary>
        public long UserId
        {
            // Convert.ToInt64 accepts any numeric stored type, and a null value reads as 0.
            get { return Convert.ToInt64(DataEntity["FUserID"]); }
            set { DataEntity["FUserID"] = value; }
        }

        /// <summary>
        /// 序号
        /// </summary>
        public int Seq
        {
            get
            {
                // Only some scheme object types carry FSeq. Without it, the getter reports 0 and
                // the setter below drops the value, so Seq can be used on either shape.
                if (DataEntity.DynamicObjectType.Properties.ContainsKey("FSeq"))
                    return Convert.ToInt32(DataEntity["FSeq"]);
                else
                    return 0;
            }
            set
            {
                if (DataEntity.DynamicObjectType.Properties.ContainsKey("FSeq"))
                    DataEntity["FSeq"] = value;
            }
        }

        /// <summary>
        /// 方案XML
        /// </summary>
        [SimpleProperty(DbType = DbType.Xml)]
        public string Scheme
        {
            get { return (string)this.DataEntity["Scheme"]; }
            set { DataEntity["Scheme"] = value; }
        }



        /// <summary>
        /// Creates an empty DynamicObject of the given type and sets only FormId and UserId.
        /// SchemeId, SchemeName and Scheme keep the object's defaults until assigned.
        /// </summary>
        public ChartScheme(DynamicObjectType chartSchemeDynamicType, string formID, long userId)
            : base(new DynamicObject(chartSchemeDynamicType))
        {
            this.FormId = formID;
            this.UserId = userId;
           
        }
        #endregion
        #region UI操作相关


        /// <summary>
        /// 创建一个树节点
        /// </summary>
        /// <returns></returns>
        public TreeNode CreateAsaTreeNode()
        {
            // Every scheme node is a leaf under parent "0", so schemes appear as one flat level.
            // Its children list is empty, not null.
            TreeNode schemeNode = new TreeNode
            {
                id = this.SchemeId,
                text = this.SchemeName,
                cls = "leaf",                   //表示列表种最后一级  
                parentid = "0",                 //逻辑上父，列表中必须把同一字段
                children = new List<TreeNode>()
            };

            return schemeNode;
        }

        public static TreeNode CreateNewDefaultSchemeTreeNode()
        {
            // Uses the shared ChartSchemeEntity.DEFAULT_SCHEME_ID so the default node carries a
            // fixed id, unlike stored schemes.
            TreeNode schemeNode = new TreeNode
            {
                id = ChartSchemeEntity.DEFAULT_SCHEME_ID,
                text = defualtName,
                cls = "leaf",                   //表示列表种最后一级  
                parentid = "0",                 //逻辑上父，列表中必须把同一字段
                children = new List<TreeNode>()
            };

            return schemeNode;
        }
        #endregion
    }
}
