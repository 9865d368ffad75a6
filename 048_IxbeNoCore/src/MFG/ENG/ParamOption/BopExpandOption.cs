/*
 * Carries the settings for one BOP expansion run: depth and its cap, whether virtual or expired
 * material rows are expanded or deleted first, the run mode, an operation option bag and the
 * service plug-ins. The constructor sets the defaults and stamps a fresh id that links the unsaved
 * result to this run. Plug-ins are attached afterwards through SetBopExpandPlugIn, and Clone gives
 * a shallow copy that shares them.
 */
using Kingdee.BOS.Orm;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.ENG.BopExpand.PlugIn;
using IxbeNo.Core.MFG.EnumConst;
using Enu_BopExpandMode = IxbeNo.Core.MFG.EnumConst.Enums.Enu_BopExpandMode;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace IxbeNo.Core.MFG.ENG.ParamOption
{
    /// <summary>
    /// BOP单展开参数 
    /// <remarks>
    /// 携带参数：
    /// 数据包Option、递归展开层级等
    /// </remarks>
    /// </summary>   
    [Serializable]
    public class BopExpandOption : ICloneable
    {
        /// <summary>
        /// 最大默认展开层级
        /// </summary>
        public const int CST_BOPMAXLEVEL = 30;

        /// <summary>
        /// Reads the BomMaxLevel app setting and never returns less than CST_BOPMAXLEVEL: a blank
        /// or unparsable value leaves 0, which becomes 30; "50" gives 50; "10" is raised to 30.
        /// </summary>
        public static int GetMaxBopExpandLevel()
        {
            int bomMaxLevel = 0;
            string configValue = System.Configuration.ConfigurationManager.AppSettings["BomMaxLevel"];
            if (!string.IsNullOrWhiteSpace(configValue))
                int.TryParse(configValue, out bomMaxLevel);
            bomMaxLevel = (bomMaxLevel < CST_BOPMAXLEVEL) ? CST_BOPMAXLEVEL  : bomMaxLevel;
            return bomMaxLevel;
        }

        public BopExpandOption()
        {
            this.BopMaxLevel = GetMaxBopExpandLevel();
            this.ExpandLevelTo = 1;
            this.ExpandVirtualMaterial = true;
            this.DeleteExpireMaterial = true; //默认展开时先删除失效物料行
            this.DeleteVirtualMaterial = false; //是否先删除虚拟物料
            this.DeleteBomIdAffectPlan = true; // 默认展开更新BOM时，影响计划           

            this.Mode = Enu_BopExpandMode.KdMemoryOnly;
            // Each new instance gets its own sequential GUID string, and clones keep that same id.
            this.BopExpandId = SequentialGuid.NewGuid().ToString();
            this.Option = OperateOption.Create();
        }

        /// <summary>
        /// BOP展开模式
        /// </summary>
        public Enu_BopExpandMode Mode { get; set; }        

        /// <summary>
        /// 包装传参
        /// </summary>
        public OperateOption Option { get; set; }

        /// <summary>
        /// The attribute only documents 30; the constructor stores the configured cap, which may be
        /// higher.
        /// </summary>
        [DefaultValue(CST_BOPMAXLEVEL)]
        public int BopMaxLevel { get; set; }

        /// <summary>
        /// 展开ID:由于展开不做真实保存，需要一个唯一ID与展开结果进行关联
        /// </summary>
        public string BopExpandId { get; set; }
        
        /// <summary>
        /// 展开层级
        /// </summary>
        [DefaultValue(1)]
        public int ExpandLevelTo { get; set; }

        /// <summary>
        /// 是否展开虚拟物料
        /// </summary>
        [DefaultValue(true)]
        public bool ExpandVirtualMaterial { get; set; }

        /// <summary>
        /// 是否展开前删除虚拟物料
        /// </summary>
         [DefaultValue(true)]
        public bool DeleteVirtualMaterial { get; set; }

        /// <summary>
        /// 是否删除失效物料
        /// </summary>         
        [DefaultValue(true)]
        public bool DeleteExpireMaterial { get; set; }

        /// <summary>
        /// Not set by the constructor, so it starts false.
        /// </summary>
        public bool CsdSubstitution { set; get; }

        /// <summary>
        /// 展开是时BOM状态变更是否影响投料计划
        /// </summary>
        [DefaultValue(true)]
        public bool DeleteBomIdAffectPlan { get; set; }

		public virtual object Clone()
        {
            // MemberwiseClone is shallow, so the copy shares Option, BopExpandServicePlugIns and
            // BopExpandId with the original.
            BopExpandOption clone = MemberwiseClone() as BopExpandOption;            
            return clone;
        }

        public IEnumerable<AbstractBopExpandServicePlugIn> BopExpandServicePlugIns { get; private set; }

        /// <summary>
        /// Keeps the given sequence reference without copying it, so later changes to a backing
        /// list show through. Because the property setter is private, this is the only way to set
        /// the plug-ins from outside.
        /// </summary>
        public void SetBopExpandPlugIn(IEnumerable<AbstractBopExpandServicePlugIn> plugIns)
        {
            this.BopExpandServicePlugIns = plugIns;
        }

    }
}
