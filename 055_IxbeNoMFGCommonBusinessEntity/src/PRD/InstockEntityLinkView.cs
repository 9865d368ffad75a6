/*
 * Typed view over a link row of a stock-in entry, built on EntityLinkView, exposing the linked
 * production report quantity in BOM unit as a current value and an old value. Each getter reads
 * its DataEntity key, turns null into 0 and converts to decimal, and the implicit conversion wraps
 * any DynamicObject in a new view.
 */
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.MFG.Common.BusinessEntity.Base;

namespace IxbeNo.MFG.Common.BusinessEntity.PRD
{
    public class InstockEntityLinkView : EntityLinkView
    {
        public InstockEntityLinkView(DynamicObject obj) : base(obj) { }

        public static implicit operator InstockEntityLinkView(DynamicObject obj)
        {
            return new InstockEntityLinkView(obj);
        }

        /// <summary>
        /// 入库工作时机汇报-关联的生产汇报BOM单位数量（旧） 
        /// </summary>
        public decimal FBasePrdRealQtyOld
        {
            get { return System.Convert.ToDecimal(DataEntity["BasePrdRealQtyOld"] == null ? 0 : DataEntity["BasePrdRealQtyOld"]); }
            set { DataEntity["BasePrdRealQtyOld"] = value; }
        }

        /// <summary>
        /// 入库工作时机汇报-关联的生产汇报BOM单位数量
        /// </summary>
        public decimal FBasePrdRealQty
        {
            get { return System.Convert.ToDecimal(DataEntity["BasePrdRealQty"] == null ? 0 : DataEntity["BasePrdRealQty"]); }
            set { DataEntity["BasePrdRealQty"] = value; }
        }
    }
}
