/*
 * Presents a link between two BillNode states of a bill track as a typed view over a
 * DynamicObject, whose schema is the static BillLinkType with its registered properties. The
 * constructor, Create and InitData make sure each link has a string Id. The SourceNode and
 * TargetNode setters store the node's own DynamicObject, so the link and the node share data.
 * LinkData exposes the link's StateRouteData entries: AddStateRouteData finds or adds one entry
 * per diagram and state key, and LinkIds and SourceLinkIds flatten the details of all entries into
 * distinct id lists.
 */
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Kingdee.BOS.BusinessEntity.BillTrack
{
    /// <summary>
    /// 链接
    /// </summary>
    [Serializable]
    public class BillLink : DynamicObjectView
    {
        /// <summary>
        /// Cached wrapper over the LinkData collection, built on first access by the LinkData
        /// getter.
        /// </summary>
        private DynamicObjectViewCollection<StateRouteData> _linkData;

        #region 属性
        public BillLink(Kingdee.BOS.Orm.DataEntity.DynamicObject obj) : base(obj)
        {
            // An Id that is null or empty is replaced by a new Guid string. The write goes into
            // the passed object itself, so wrapping a DynamicObject can change it.
            if (obj["Id"] == null || obj["Id"].ToString().Length <= 0)
            {
                obj["Id"] = Guid.NewGuid().ToString();
            }
        }

        /// <summary>
        /// Each conversion builds a new view and runs the constructor, so casting an object that
        /// has no Id gives it one.
        /// </summary>
        public static implicit operator BillLink(Kingdee.BOS.Orm.DataEntity.DynamicObject obj)
        {
            return new BillLink(obj);
        }

        public static BillLink Create(BillNode sourceNode, BillNode targetNode)
        {
            // The cast runs the constructor, which assigns a Guid Id before InitData runs.
            BillLink link = (BillLink)new Kingdee.BOS.Orm.DataEntity.DynamicObject(BillLink.BillLinkType);
            link.InitData(sourceNode, targetNode);

            return link;
        }

        /// <summary>
        /// Null nodes are skipped, so passing null keeps any node already stored rather than
        /// clearing it.
        /// </summary>
        public void InitData(BillNode sourceNode, BillNode targetNode)
        {
            // The Id is checked again, so a link whose Id was cleared after construction still
            // gets one.
            if (this.Id == null || this.Id.ToString().Length <= 0)
            {
                this.Id = Guid.NewGuid().ToString();
            }
            if (sourceNode != null)
            {
                this.SourceNode = sourceNode;
            }
            if (targetNode != null)
            {
                this.TargetNode = targetNode;
            }
        }

        public string Id
        {
            get
            {
                return (string)IdProperty.GetValue(this.DataEntity);
            }
            set
            {
                IdProperty.SetValue(this.DataEntity, value);
            }
        }

        /// <summary>
        /// 是否锁定
        /// </summary>
        public bool IsLock
        {
            get
            {
                return (bool)IsLockProperty.GetValue(this.DataEntity);
            }
            set
            {
                IsLockProperty.SetValue(this.DataEntity, value);
            }
        }

        /// <summary>
        /// 是否显示标题
        /// </summary>
        public bool ShowTitle
        {
            get
            {
                return (bool)ShowTitleProperty.GetValue(this.DataEntity);
            }
            set
            {
                ShowTitleProperty.SetValue(this.DataEntity, value);
            }
        }

        /// <summary>
        /// 原单据状态
        /// </summary>
        public BillNode SourceNode
        {
            get
            {
                // A new BillNode view is built on every read; a link whose node is not set gives null.
                var obj = (Kingdee.BOS.Orm.DataEntity.DynamicObject)SourceNodeProperty.GetValue(this.DataEntity);
                return obj == null ? null : new BillNode(obj);
            }
            set
            {
                // Only the node's DataEntity is stored; later reads wrap that same object in a new
                // BillNode.
                SourceNodeProperty.SetValue(this.DataEntity, value == null ? null : value.DataEntity);
            }
        }

        public string SourceNodeId
        {
            get
            {
                // The SourceNode getter runs twice here, building two separate views over the same
                // stored node; the result is null when no node is set.
                if (SourceNode != null)
                {
                    return SourceNode.Id;
                }
                return null;
            }
        }

        /// <summary>
        /// 目标单据状态
        /// </summary>
        public BillNode TargetNode
        {
            get
            {
                var obj = (Kingdee.BOS.Orm.DataEntity.DynamicObject)TargetNodeProperty.GetValue(this.DataEntity);
                return obj == null ? null : new BillNode(obj);
            }
            set
            {
                TargetNodeProperty.SetValue(this.DataEntity, value == null ? null : value.DataEntity);
            }
        }

        public string TargetNodeId
        {
            get
            {
                if (TargetNode != null)
                {
                    return TargetNode.Id;
                }
                return null;
            }
        }

        public string Title
        {
            get
            {
                return (string)TitleProperty.GetValue(this.DataEntity);
            }
            set
            {
                TitleProperty.SetValue(this.DataEntity, value);
            }
        }

        public string Description
        {
            get
            {
                return (string)DescriptionProperty.GetValue(this.DataEntity);
            }
            set
            {
                DescriptionProperty.SetValue(this.DataEntity, value);
            }
        }

        /// <summary>
        /// 状态链接守卫的数据
        /// </summary>
        public DynamicObjectViewCollection<StateRouteData> LinkData
        {
            get
            {
                // The wrapper is built once and then reused, so every caller works on the same
                // wrapper around the stored collection.
                if (this._linkData == null)
                {
                    this._linkData = new DynamicObjectViewCollection<StateRouteData>(
                    (Kingdee.BOS.Orm.DataEntity.DynamicObjectCollection)LinkDataProperty.GetValue(this.DataEntity)
                    );
                }
                return _linkData;
            }
        }

        #endregion

        #region 方法
        /// <summary>
        /// 需要拷贝的数据
        /// </summary>
        /// <param name="linkIds"></param>
        public void AddLinkCopyData(List<string> linkIds)
        {
            // Each call appends a new entry, even when the same ids were added before.
            StateRouteData data = LinkData.AddNew();
            data.AddDetails(linkIds);
           }

        public StateRouteData AddStateRouteData(string tableId, string stateKey, string stateTrackDiagramKey)
        {
            // For diagram key "D1" and state key "S2" the id is "D1_S2". An existing entry whose
            // StateId equals it is returned; otherwise a new one is appended and initialised from
            // the three arguments.
            string stateId = string.Format("{0}_{1}", stateTrackDiagramKey, stateKey);
            StateRouteData data = null;
            // The count check only skips the search; on an empty collection FirstOrDefault would
            // also give null.
            if (LinkData.Count() > 0)
            {
                data = LinkData.Where(o => o.StateId == stateId).FirstOrDefault();
            }
            if (data == null)
            {
                data = LinkData.AddNew();
                data.InitData(tableId, stateKey, stateTrackDiagramKey);
            }

            return data;
        }

        public List<string> LinkIds
        {
            get
            {
                // The list stays null, not empty, when there is no route data, so callers must
                // test for null.
                List<string> linkIds = null;
                if (LinkData != null && LinkData.Count() > 0)
                {
                    linkIds = new List<string>();
                    LinkData.ToList().ForEach(o => 
                    {
                        // Gathers the LinkId of every detail in every entry. For example, entries
                        // with details a, b and b, c give a, b, c after Distinct.
                        linkIds.AddRange(o.DataDetails.Select(data => data.LinkId).ToList());
                    });

                    linkIds = linkIds.Distinct().ToList();
                }
                return linkIds;
            }
        }

        public List<string> SourceLinkIds {
            get
            {
                List<string> sourceLinkIds = null;
                if (LinkData != null && LinkData.Count() > 0)
                {
                    sourceLinkIds = new List<string>();
                    LinkData.ToList().ForEach(o =>
                    {
                        // Same flattening as LinkIds, but over each detail's SourceId.
                        sourceLinkIds.AddRange(o.DataDetails.Select(data => data.SourceId).ToList());
                    });

                    sourceLinkIds = sourceLinkIds.Distinct().ToList();
                }
                return sourceLinkIds;
            }
        }

        public List<string> TargetLinkIds {
            get
            {
                // Returns the same values as LinkIds, rebuilt on each read.
                return LinkIds;
            }
        }

        public BillTrackData Parent
        {
            get
            {
                // The result is null when the link's DynamicObject has no parent; otherwise the
                // parent is converted to a BillTrackData view.
                if (this.DataEntity.Parent != null)
                {
                    return (BillTrackData)(this.DataEntity.Parent as Kingdee.BOS.Orm.DataEntity.DynamicObject);
                }
                return null;
            }

        }

        private BillNode GetNodeById(string NodeId)
        {
            if (string.IsNullOrEmpty(NodeId))
            {
                return null;
            }
            BillTrackData trackdata = this.Parent;
            if (trackdata != null)
            {
                trackdata.FindNodeById(NodeId);
            }
            return null;
        }       
        #endregion
        
        #region 静态
        /// <summary>
        /// Declared before the property fields because static initialisers run in text order, and
        /// each Register call below needs this type to exist.
        /// </summary>
        public static readonly DynamicObjectType BillLinkType = new DynamicObjectType("BillLink", null, null, DataEntityTypeFlag.Base, new object[]
        {
            new DataEntityTypeAttribute()
        });

        /// <summary>
        /// Id is registered with a null default, which is why the constructor and InitData fill it
        /// in.
        /// </summary>
        public static readonly DynamicProperty IdProperty = BillLinkType.RegisterSimpleProperty("Id", typeof(string), null, false, new object[]
        {
            new SimplePropertyAttribute(true)
        });

        public static readonly DynamicProperty IsLockProperty = BillLinkType.RegisterSimpleProperty("IsLock", typeof(bool), false, false, new object[]
        {
            new SimplePropertyAttribute()
        });

        public static readonly DynamicProperty ShowTitleProperty = BillLinkType.RegisterSimpleProperty("ShowTitle", typeof(bool), false, false, new object[]
        {
            new SimplePropertyAttribute()
        });

        /// <summary>
        /// A complex property holding one DynamicObject of BillNode.BillNodeType; the SourceNode
        /// setter writes it, and TargetNodeProperty does the same for the target.
        /// </summary>
        public static readonly DynamicProperty SourceNodeProperty = BillLinkType.RegisterComplexProperty("SourceNode", BillNode.BillNodeType, false, new object[0]);

        public static readonly DynamicProperty TargetNodeProperty = BillLinkType.RegisterComplexProperty("TargetNode", BillNode.BillNodeType, false, new object[0]);

        public static readonly DynamicProperty TitleProperty = BillLinkType.RegisterSimpleProperty("Title", typeof(string), "", false, new object[]
        {
            new SimplePropertyAttribute()
        });

        public static readonly DynamicProperty DescriptionProperty = BillLinkType.RegisterSimpleProperty("Description", typeof(string), "", false, new object[]
        {
            new SimplePropertyAttribute()
        });
        
        /// <summary>
        /// Collection property of StateRouteData objects that the LinkData getter wraps.
        /// </summary>
        public static readonly DynamicProperty LinkDataProperty = BillLinkType.RegisterCollectionProperty("LinkData", StateRouteData.StateRouteDataType, null, new object[0]);

        public override bool Equals(object obj)
        {
            // Equality depends only on Id, so two views over different objects with the same Id
            // compare equal.
            BillLink link = (BillLink)obj;
                return Id == link.Id;
        }
        #endregion
    }
}
