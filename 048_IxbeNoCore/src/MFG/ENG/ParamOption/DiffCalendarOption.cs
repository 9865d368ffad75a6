using Kingdee.BOS.Orm.DataEntity;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.Core.MFG.ENG.ParamOption
{
    /// <summary>
    /// 日历差异比较参数
    /// </summary>
    [Serializable]
    public class DiffCalendarOption
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public DiffCalendarOption()
        {
            // DiffCalDataList starts empty so callers can add rows straight away; CurNodeInfo
            // defaults to a zeroed struct with a null FullNodeId.
            this.DiffCalDataList = new List<DiffCalData>();
        }

        /// <summary>
        /// 当前日历ID
        /// </summary>
        public long CurCalId { get; set; }

        /// <summary>
        /// 查询开始日期
        /// </summary>
        public DateTime BeginDate { get; set; }

        /// <summary>
        /// 查询截至日期
        /// </summary>
        public DateTime EndDate { get; set; }

        /// <summary>
        /// 当前组织/工作中心信息
        /// </summary>
        public NodeInfo CurNodeInfo { get; set; }

        /// <summary>
        /// 请求时整个日历数据,包含1条表头数据，多行表身数据，注意此处的数据可能与底层存储在查询日历可能存在差异，差异部分通过以下方式重新取数：1、通过查询[当前组织/工作中心]+[组织日/生产日]类型的所有日历，循环使用此方法取每个日历数据
        /// ，但可能存在多个相同的生产日情况，需以当前日历为准。2、不考虑同一组织下多[组织日/生产日]的情况，取不到值时，取[基线日历]类型的日历。3、组织日和生产日的情况，如果不设置日历，上级组织取下级的。4、如果
        /// 存在上级组织/工作中心，那么查询时取消的值截取到合理范围内。
        /// </summary>
        public List<DiffCalData> DiffCalDataList { get; set; }

        /// <summary>
        /// 当前组织/工作中心下的资源总数
        /// </summary>
        public long CurResourceCount { get; set; }

        /// <summary>
        /// 组织/工作中心帮助结构
        /// </summary>
        public struct NodeInfo
        {
            /// <summary>
            /// 全局节点标识
            /// </summary>
            public string FullNodeId;

            /// <summary>
            /// 节点ID
            /// 1:ORG_ID
            /// 2:工作中心ID
            /// </summary>
            public long NodeId;

            /// <summary>
            /// 节点类型
            /// 节点类型
            /// 0:计划组织-组织 
            /// 1:计划组织-工作中心,
            /// 2:总装核算组织,
            /// 3:发货核算组织,
            /// 4:维修网点,
            /// 5:委外加工厂,
            /// 6:采购工作组
            /// </summary>
            public Enu_CalendarOwnerLayerType NodeType;

            /// <summary>
            /// 当前节点信息
            /// </summary>
            public NodeInfo(string curNodeId)
            {
                // FullNodeId keeps the raw input even when it cannot be parsed.
                this.FullNodeId = curNodeId;
                // Expected form is "type-id", e.g. "1-100045" gives NodeType 1 and NodeId 100045;
                // without a dash the node defaults to organisation with id 0.
                if (!string.IsNullOrWhiteSpace(curNodeId) && curNodeId.Contains("-"))
                {
                    // Only the first two parts are read, so extra segments are ignored; a
                    // non-numeric part throws FormatException.
                    string[] fourNode = curNodeId.Split('-');
                    this.NodeType = (Enu_CalendarOwnerLayerType)Convert.ToInt32(fourNode[0]);
                    this.NodeId = Convert.ToInt64(fourNode[1]);
                }
                else
                {
                    this.NodeId = 0;
                    this.NodeType = Enu_CalendarOwnerLayerType.KdOrgan;
                }
            }
            /// <summary>
            /// 当前节点信息
            /// </summary>
            public NodeInfo(Enu_CalendarOwnerLayerType nodeType, long nodeId)
            {
                this.NodeId = nodeId;
                this.NodeType = nodeType;
                // Builds the same "type-id" text the string constructor parses, so the two
                // constructors round-trip.
                this.FullNodeId = (int)nodeType + "-" + nodeId;
            }
        }

        /// <summary>
        /// One calendar day for an organisation or work centre, used to compare requested data with
        /// stored calendars.
        /// </summary>
        public struct DiffCalData
        {
            /// <summary>
            /// 设置日期
            /// </summary>
            public DateTime FDay;

            /// <summary>
            /// 组织ID/工作中心ID
            /// </summary>
            public long FDeviceId;

            /// <summary>
            /// 可用资源数
            /// </summary>
            public long FResCount;

            /// <summary>
            /// 是否工作日
            /// </summary>
            public bool FIsWorkTime;

            /// <summary>
            /// 是否继承最基础日历
            /// </summary>
            public bool FIsFromBase;

            /// <summary>
            /// 班次
            /// </summary>
            public DynamicObject FShiftId;
            /// <summary>
            /// Raw id of the shift, held next to the loaded shift object.
            /// </summary>
            public long FShiftId_Id;
        }
    }
}
