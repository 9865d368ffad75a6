using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Orm.DataEntity;
using static IxbeNo.Core.MFG.EnumConst.Enums;

namespace IxbeNo.Core.MFG.PLN.MrpEntity
{
    /// <summary>
    /// 需求数据信息对象
    /// </summary>
    [Serializable]
    public class MrpDemandContext
    {
        #region 构造方法
        /// <summary>
        /// 构造需求数据信息对象
        /// </summary>
        /// <param name="llc">当前物料低阶码</param>
        public MrpDemandContext(long llc)
        {
            //初始化低阶码
            this.LLC = llc;

            //默认的报废率类型
            this.ScrapRateType = Enu_ScrapRateType.kdDefault;

            //初始化其他级需求数据集
            this.OtherDemandDataEntities = new ObservableRangeCollection<MrpDemandContext>();

            //初始化提前替代供给数据集
            this.SupplyAheadDataEntities = new List<DynamicObject>();

            //初始化提前替代供给数据集
            this.SubsSupplyAheadDataEntities = new List<DynamicObject>();

            //初始化延后替代供给数据集
            this.SupplyDelayDataEntities = new List<DynamicObject>();

            //初始化延后替代供给数据集
            this.SubsSupplyDelayDataEntities = new List<DynamicObject>();

            //初始化调整上下文行集
            this.MrpAdjustContextRows = new Dictionary<string, MrpAdjustContext>();

            //初始化冲抵单据集合
            this.GrapIndDemandInfo = new List<OriBillInfo>();

            //净需求上下文集合
            this.MrpNetDemandContextList = new List<MrpNetDemandContext>();

            //供给集合
            this.SupplyDataEntities = new List<DynamicObject>();

            //初始化关系数据列表
            this.MrpRelationLinkDataList = new MrpRelationLinkDataList(this);

            //初始化净需求未计算
            this.IsNetCaled = false;

            //初始化剩余的预留关系
            this.SurplusReservelink = new List<DynamicObject>();
        }
        #endregion

        #region 属性定义
        /// <summary>
        /// 保存宿主对象
        /// </summary>
        /// <remarks>用于避免动态对象引用而导致动态对象层层嵌套克隆而影响性能</remarks>
        public Object OwnerDataContext { get; set; }

        /// <summary>
        /// 当前需求对应的物料低阶码
        /// </summary>
        public long LLC { get; set; }

        /// <summary>
        /// 需求数据对象
        /// </summary>
        public DynamicObject DemandDataEntity { get; set; }                 

        /// <summary>
        /// 当前需求的报废率类型
        /// </summary>
        public Enu_ScrapRateType ScrapRateType { get; set; }

        /// <summary>
        /// 其他级需求集合
        /// </summary>
        public ObservableRangeCollection<MrpDemandContext> OtherDemandDataEntities { get; private set;}

        /// <summary>
        /// 物料完整数据包
        /// </summary>
        public DynamicObject MaterialDataEntity { get; set; }

        /// <summary>
        /// 主项必需替代料的扩展信息
        /// </summary>
        public MrpBomEntryExtInfo MainMtrlSubsDataInfo { get; set; }

        /// <summary>
        /// 批量替代料的计划号
        /// </summary>
        public String BatchSubsSupplyMaterialPlanKey { get; set; }

        /// <summary>
        /// 替代料处理的对象集合(仅预留方替代使用)
        /// </summary>
        /// <remarks>将需求替代料对象与供应替代料对象放在一起批次处理，避免多次加载密集数据</remarks>
        public Dictionary<String, 
                            Dictionary<String, DynamicObject>> SubstitutionDataObjects { get; set; }

        /// <summary>
        /// 需求供给关系
        /// </summary>
        public MrpRelationLinkDataList MrpRelationLinkDataList { get; set; }

        /// <summary>
        /// 供给集合
        /// </summary>
        public List<DynamicObject> SupplyDataEntities { get; private set; }

        /// <summary>
        /// 提前替代供给的集合
        /// </summary>
        public List<DynamicObject> SupplyAheadDataEntities { get; private set; }

        /// <summary>
        /// 提前替代仅物料的替代供给集合
        /// </summary>
        public List<DynamicObject> SubsSupplyAheadDataEntities { get; private set; }

        /// <summary>
        /// 供给延后的集合
        /// </summary>
        public List<DynamicObject> SupplyDelayDataEntities { get; private set; }

        /// <summary>
        /// 延后替代供给的集合
        /// </summary>
        public List<DynamicObject> SubsSupplyDelayDataEntities { get; private set; }

        /// <summary>
        /// 当前需求冲抵单据信息
        /// </summary>
        public List<OriBillInfo> GrapIndDemandInfo { get; set; }

        /// <summary>
        /// 剩余的预留库
        /// </summary>
        public List<DynamicObject> SurplusReservelink { get; set; }

        /// <summary>
        /// 净需求是否已计算
        /// </summary>
        public bool IsNetCaled { get; set; }

        /// <summary>
        /// 记录需求提前调整日期和调整供给日期
        /// </summary>
        public Dictionary<String, MrpAdjustContext> MrpAdjustContextRows { get; set; }

        /// <summary>
        /// 净需求上下文集合
        /// </summary>
        public List<MrpNetDemandContext> MrpNetDemandContextList { get; set; }
        #endregion
        /// <summary>
        /// 不需要搜索父项需求
        /// </summary>
        public bool NotNeedSearchParentNeedQty { get; set; }
    }
}
