/*
 * Typed view over a production report link row, built on EntityLinkView, exposing qualified and
 * failed quantities in base unit, each as a current value and an old value. Every getter reads its
 * DataEntity key, turns null into 0 and converts to decimal; the implicit conversion wraps any
 * DynamicObject in a new view.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.MFG.Common.BusinessEntity.Base;

namespace IxbeNo.MFG.Common.BusinessEntity.PRD
{
    public class MoRptEntityLinkView : EntityLinkView
    {
        public MoRptEntityLinkView(DynamicObject obj) : base(obj) { }

        public static implicit operator MoRptEntityLinkView(DynamicObject obj)
        {
            return new MoRptEntityLinkView(obj);
        }

        /// <summary>
        /// 合格品数量（基本单位）(旧)
        /// </summary>
        public decimal FBASEQUAQTYOLD
        {
            get { return Convert.ToDecimal(DataEntity["BASEQUAQTYOLD"] == null ? 0 : DataEntity["BASEQUAQTYOLD"]); }
            set { DataEntity["BASEQUAQTYOLD"] = value; }
        }
        /// <summary>
        /// 合格品数量（基本单位）
        /// </summary>
        public decimal FBASEQUAQTY
        {
            // Current and old values live under separate keys, so setting FBASEQUAQTY to 10 leaves
            // FBASEQUAQTYOLD as it was until it is written on its own.
            get { return Convert.ToDecimal(DataEntity["BASEQUAQTY"] == null ? 0 : DataEntity["BASEQUAQTY"]); }
            set { DataEntity["BASEQUAQTY"] = value; }
        }
        /// <summary>
        /// 不合格品数量（基本单位）(旧)
        /// </summary>
        public decimal FBASEFAILQTYOLD
        {
            get { return Convert.ToDecimal(DataEntity["BASEFAILQTYOLD"] == null ? 0 : DataEntity["BASEFAILQTYOLD"]); }
            set { DataEntity["BASEFAILQTYOLD"] = value; }
        }
        /// <summary>
        /// 不合格品数量（基本单位）
        /// </summary>
        public decimal FBASEFAILQTY
        {
            get { return Convert.ToDecimal(DataEntity["BASEFAILQTY"] == null ? 0 : DataEntity["BASEFAILQTY"]); }
            set { DataEntity["BASEFAILQTY"] = value; }
        }
    }
}
