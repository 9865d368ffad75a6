/*
 * Loads the base unit of every collected row, restricted to its precision and rounding-type
 * fields, and publishes the units in DctUnitData keyed by unit id. When the collected data is null
 * or empty nothing is loaded and DctUnitData is not assigned here.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessPolicyModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.PLN.WriteOff;
using IxbeNo.Core.MFG.PLN.WriteOff.PlugIn;
using IxbeNo.MFG.App;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.WriteOff.SplitBillPolicy
{
    /// <summary>
    /// 加载单位
    /// </summary>
    public class LoadUnitAction : WriteOffLogicalUnit<WriteOffDefaultPolicyElement>
    {
        /// <summary>
        /// 核销插件代理
        /// </summary>
        [InputProperty]
        public WriteOffPlugInProxy EventProxy { get; set; }
        /// <summary>
        /// 上下文
        /// </summary>
        [InputProperty]
        public Context Context { get; set; }
        /// <summary>
        /// 操作选项
        /// </summary>
        [InputProperty]
        public OperateOption Option { get; set; }
        /// <summary>
        /// 转换的源数据
        /// </summary>
        [InputProperty]
        public IEnumerable<DynamicObject> CollectDataEntities { get; set; }
        /// <summary>
        /// 单位数据
        /// </summary>
        [OutputProperty]
        public Dictionary<long, DynamicObject> DctUnitData { get; set; }
        /// <summary>
        /// 逻辑单元名称
        /// </summary>
        public override string Name
        {
            get { return "LoadUnitAction"; }
        }
        /// <summary>
        /// 具体处理逻辑
        /// </summary>
        public override void Do()
        {
            // The null check comes first so Count() is never called on a null sequence.
            if ((CollectDataEntities != null) && (CollectDataEntities.Count() > 0))
            {
                // Ids are taken from every row, including repeats; they are made distinct in the
                // load call below.
                var ids = CollectDataEntities.Select(d => d["BaseUnitID_Id"]).ToArray();
                FormMetadata meta = AppServiceContext.MetadataService.Load(this.Context, "BD_UNIT", true) as FormMetadata;
                List<string> selectProperty = new List<string> { "FPrecision", "FRoundType" };
                // The sub business info limits the loaded objects to FPrecision and FRoundType
                // (plus the id), so readers of DctUnitData can rely only on those fields.
                BusinessInfo businessInfo = meta.BusinessInfo.GetSubBusinessInfo(selectProperty);
                DynamicObject[] units = AppServiceContext.ViewService.LoadWithCache(this.Context, ids.Distinct().ToArray(), businessInfo.GetDynamicObjectType(), false, null);
                // Keys are the unit Id as a long, so a row looks up its unit with Convert.ToInt64
                // of BaseUnitID_Id; a unit the load does not return has no entry.
                this.DctUnitData = units.ToDictionary(p => Convert.ToInt64(p["Id"]));
            }
        }
    }
}
