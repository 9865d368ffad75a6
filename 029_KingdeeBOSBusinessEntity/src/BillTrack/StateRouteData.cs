/*
 * Wraps a DynamicObject as one route record of a bill node. It holds a state key, a diagram key
 * and a table id, the StateId built from them, an IsCrossStateDiagram flag, and a collection of
 * DataDetail entries keyed by link id. BillNode.AddStateRouteData finds records by StateId, and
 * BillNode.LinkIds reads LinkId from their details. A private dictionary indexes details by LinkId
 * so AddDetail and AddDetails skip link ids already present. The dictionary is built from
 * DataDetails and updated as details are added.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Collections.Generic;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.BusinessEntity.BillTrack
{
    /// <summary>
    /// 路线数据
    /// </summary>
    [Serializable]
    public class StateRouteData : DynamicObjectView
    {
        /// <summary>
        /// 路线数据类型
        /// </summary>
        public static readonly DynamicObjectType StateRouteDataType = new DynamicObjectType(typeof(StateRouteData).Name, null, null, (DataEntityTypeFlag)0, new object[] { new DataEntityTypeAttribute() });

        /// <summary>
        /// ID
        /// </summary>
        public static readonly DynamicProperty IdProperty = StateRouteDataType.RegisterSimpleProperty("Id", typeof(string), null, false, new object[] { new SimplePropertyAttribute(true) });

        /// <summary>
        /// StateId
        /// </summary>
        public static readonly DynamicProperty StateIdProperty = StateRouteDataType.RegisterSimpleProperty("StateId", typeof(string), null, false, new object[] { new SimplePropertyAttribute() });

        /// <summary>
        /// 节点状态；流程节点record_status
        /// </summary>
        public static readonly DynamicProperty StateKeyProperty = StateRouteDataType.RegisterSimpleProperty("StateKey", typeof(string), null, false, new object[0]);

        /// <summary>
        /// TableId
        /// </summary>
        public static readonly DynamicProperty TableIdProperty = StateRouteDataType.RegisterSimpleProperty("TableId", typeof(string), null, false, new object[] { new SimplePropertyAttribute() });

        /// <summary>
        /// 状态追踪ID
        /// </summary>
        public static readonly DynamicProperty StateTrackDiagramKeyProperty = StateRouteDataType.RegisterSimpleProperty("StateTrackDiagramKey", typeof(string), null, false, new object[0]);

        /// <summary>
        /// True-跳转到无绘图的单据中；False-当前单据
        /// </summary>
        public static readonly DynamicProperty IsCrossStateDiagramProperty = StateRouteDataType.RegisterSimpleProperty("IsCrossStateDiagram", typeof(bool), true, false, new object[0]);

        /// <summary>
        /// 数据明细；连线明细
        /// </summary>
        public static readonly DynamicProperty DataDetailsProperty = StateRouteDataType.RegisterCollectionProperty("DataDetails", DataDetail.DataDetailType, null, new object[0]);

        /// <summary>
        /// 构造函数
        /// </summary>
        public StateRouteData(DynamicObject obj) : base(obj)
        {
            // Uses the same Id rule as BillNode: a wrapped object without a non-empty Id gets a
            // new GUID written into it.
            if (obj["Id"] == null || obj["Id"].ToString().Length <= 0)
            {
                obj["Id"] = Guid.NewGuid().ToString();
            }
        }

        /// <summary>
        /// 隐式转换
        /// </summary>
        public static implicit operator StateRouteData(DynamicObject obj)
        {
            return new StateRouteData(obj);
        }

        /// <summary>
        /// 构建节点
        /// </summary>
        /// <param name="tableId">表名</param>
        /// <param name="stateKey">节点状态</param>
        /// <param name="stateTrackDiagramKey">状态追踪ID</param>
        public static StateRouteData Create(string tableId, string stateKey = null, string stateTrackDiagramKey = null)
        {
            // The DynamicObject goes through the implicit conversion, so the constructor assigns
            // the Id before InitData runs.
            StateRouteData node = new DynamicObject(StateRouteDataType);
            node.InitData(tableId, stateKey, stateTrackDiagramKey);

            return node;
        }

        /// <param name="tableId">表名</param>
        /// <param name="stateKey">节点状态</param>
        /// <param name="stateTrackDiagramKey">状态追踪ID</param>
        public void InitData(string tableId, string stateKey, string stateTrackDiagramKey)
        {
            if (this.Id == null || this.Id.ToString().Length <= 0)
            {
                this.Id = Guid.NewGuid().ToString();
            }

            // Unlike BillNode.InitData, all three keys are overwritten, even with null.
            TableId = tableId;
            StateKey = stateKey;
            StateTrackDiagramKey = stateTrackDiagramKey;

            // Stores StateId in the pattern that BillNode.AddStateRouteData searches with. Null
            // keys format as empty text, so a null diagram key with state key S gives _S.
            var stateId = $"{stateTrackDiagramKey}_{stateKey}";
            StateId = stateId;
        }

        public string Id
        {
            get => (string)IdProperty.GetValue(DataEntity);
            set => IdProperty.SetValue(DataEntity, value);
        }

        public string StateId
        {
            get
            {
                var val = (string)StateIdProperty.GetValue(DataEntity);

                // A missing StateId is rebuilt from the current keys and written back, so a record
                // loaded without one still matches in AddStateRouteData. A stored value is
                // returned as it is, even if the keys changed later.
                if (val == null || val.Length <= 0)
                {
                    val = $"{StateTrackDiagramKey}_{StateKey}";
                    StateIdProperty.SetValue(DataEntity, val);
                }

                return val;
            }
            set => StateIdProperty.SetValue(DataEntity, value);
        }

        public string StateKey
        {
            get => (string)StateKeyProperty.GetValue(DataEntity);
            set => StateKeyProperty.SetValue(DataEntity, value);
        }

        public string TableId
        {
            get => (string)TableIdProperty.GetValue(DataEntity);
            set => TableIdProperty.SetValue(DataEntity, value);
        }

        public string StateTrackDiagramKey
        {
            get => (string)StateTrackDiagramKeyProperty.GetValue(DataEntity);
            set => StateTrackDiagramKeyProperty.SetValue(DataEntity, value);
        }

        public bool IsCrossStateDiagram
        {
            get => (bool)IsCrossStateDiagramProperty.GetValue(DataEntity);
            set => IsCrossStateDiagramProperty.SetValue(DataEntity, value);
        }

        private DynamicObjectViewCollection<DataDetail> _dataDetails = null;
        public DynamicObjectViewCollection<DataDetail> DataDetails
        {
            get
            {
                if (_dataDetails == null)
                {
                    _dataDetails = new DynamicObjectViewCollection<DataDetail>((DynamicObjectCollection)DataDetailsProperty.GetValue(DataEntity));
                }

                return _dataDetails;
            }
        }

        // 字典，按照连线关系分组保存明细数据
        private Dictionary<string, DataDetail> _dctDataDetail = null;

        /// <summary>
        /// 重建字典
        /// </summary>
        public void RebuildDetailDictionary()
        {
            // Always starts fresh from DataDetails. Blank LinkIds are left out, and when two
            // details share a LinkId the later one wins.
            _dctDataDetail = new Dictionary<string, DataDetail>();
            foreach (var item in this.DataDetails)
            {
                if (!string.IsNullOrWhiteSpace(item.LinkId))
                {
                    _dctDataDetail[item.LinkId] = item;
                }
            }
        }

        public DataDetail AddDetail(string linkId, decimal amount = 0, string linkCId = null, string sourceId = null)
        {
            // The index is built only on first use. After that, AddDetail relies on it staying in
            // step with DataDetails.
            if (_dctDataDetail == null)
            {
                RebuildDetailDictionary();
            }

            // 如果已经存在则直接返回，避免重复
            DataDetail detail = null;
            // A non-blank linkId that is already indexed returns the existing detail unchanged,
            // ignoring amount, linkCId and sourceId. A blank linkId is never indexed, so each such
            // call adds a new detail.
            if (!string.IsNullOrWhiteSpace(linkId) && _dctDataDetail.TryGetValue(linkId, out detail))
            {
                return detail;
            }

            detail = DataDetails.AddNew();
            detail.InitData(linkId, amount, linkCId, sourceId);

            if (!string.IsNullOrWhiteSpace(linkId))
            {
                _dctDataDetail[linkId] = detail;
            }

            return detail;
        }

        /// <summary>
        /// Rebuilds the index before adding, so details added since the last build are counted.
        /// Null or empty input does nothing, not even the rebuild.
        /// </summary>
        public void AddDetails(List<string> linkIds)
        {
            if (linkIds != null && linkIds.Count > 0)
            {
                RebuildDetailDictionary();

                DataDetail item;
                foreach (var id in linkIds)
                {
                    // Blank ids are skipped, and an id repeated within linkIds is added once
                    // because the first add indexes it. For example, [a, a, " "] adds one detail,
                    // a.
                    if (string.IsNullOrWhiteSpace(id))
                        continue;

                    item = null;
                    if (!_dctDataDetail.TryGetValue(id, out item))
                    {
                        // New details get amount 0 and no linkCId or sourceId, so only the link id
                        // is recorded.
                        item = DataDetails.AddNew();
                        item.InitData(id, 0, null, null);
                        _dctDataDetail[item.LinkId] = item;
                    }
                }
            }
        }
    }
}
