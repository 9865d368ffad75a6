/*
 * Carries the search inputs of a trace query and gives the object value semantics for comparing
 * and copying. Equals and GetHashCode use the same seven members: the material, lot and serial
 * number texts, the trace type and direction, the scheme id and the show-without-lot flag. Two
 * options that differ only in their id lists, master ids, rework flag or trace level therefore
 * count as equal. Clone gives the copy new id lists, so changing one copy's lists leaves the
 * other's untouched.
 */
using System;
using System.Collections.Generic;

namespace IxbeNo.Core.MFG.QM.ParamOption
{
    /// <summary>
    /// 追溯参数
    /// </summary>
    [Serializable]
    public class QTOption : ICloneable
    {
        /// <summary>
        /// 追溯类型
        /// </summary>
        public EnumConst.Enums.Enu_QT_TraceType TraceType { get; set; }

        /// <summary>
        /// 追溯方向
        /// </summary>
        public EnumConst.Enums.Enu_QT_TraceWay TraceWay { get; set; }

        /// <summary>
        /// 物料代码搜索条件
        /// </summary>
        public string MaterialNumber { get; set; }

        /// <summary>
        /// 批次号搜索条件
        /// </summary>
        public string LotNumber { get; set; }

        /// <summary>
        /// 序列号搜索条件
        /// </summary>
        public string SerialNumber { get; set; }

        /// <summary>
        /// 物料ID列表
        /// </summary>
        public List<long> MaterialIds { get; set; }

        /// <summary>
        /// 批次ID列表
        /// </summary>
        public List<long> LotIds { get; set; }

        /// <summary>
        /// 序列号ID列表
        /// </summary>
        public List<long> SerialIds { get; set; }

        /// <summary>
        /// 物料主ID
        /// </summary>
        public long MaterialMId { get; set; }

        /// <summary>
        /// 批次主ID
        /// </summary>
        public long LotMId { get; set; }

        /// <summary>
        /// 序列号主ID
        /// </summary>
        public long SerialMId { get; set; }

        /// <summary>
        /// 追溯方案ID
        /// </summary>
        public long TreeSchemeId { get; set; }

        /// <summary>
        /// 是否显示无批次号的批次
        /// </summary>
        public bool IsShowNoLotOrSerial { get; set; }

        /// <summary>
        /// 是否追溯返工单
        /// </summary>
        public bool isTraceReWorkBill { set; get; }

        /// <summary>
        /// 追溯层级，最底层层级为0
        /// </summary>
        public int TraceLevel { get; set; }

        /// <summary>
        /// 克隆
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // MemberwiseClone copies every member shallowly, so without the lines below the three
            // id lists would be shared between both objects. A null list stays null.
            QTOption obj = (QTOption)this.MemberwiseClone();
            obj.MaterialIds = this.MaterialIds == null ? null : new List<long>(this.MaterialIds);
            obj.LotIds = this.LotIds == null ? null : new List<long>(this.LotIds);
            obj.SerialIds = this.SerialIds == null ? null : new List<long>(this.SerialIds);
            return obj;
        }

        public override bool Equals(object obj)
        {
            QTOption option = obj as QTOption;
            if (option == null)
            {
                return false;
            }
            // Compares the strings with ==, so two null material numbers are equal, while null
            // never equals an empty string.
            return option.MaterialNumber == this.MaterialNumber
                && option.LotNumber == this.LotNumber
                && option.SerialNumber == this.SerialNumber
                && option.TraceType == this.TraceType
                && option.TraceWay == this.TraceWay
                && option.TreeSchemeId == this.TreeSchemeId
                && option.IsShowNoLotOrSerial == this.IsShowNoLotOrSerial;
        }

        public override int GetHashCode()
        {
            // Joins the same seven members that Equals compares, which keeps equal options on
            // equal hashes. A null string formats as empty, so null and empty texts hash alike,
            // and that still keeps the rule.
            return string.Format("{0},{1},{2},{3},{4},{5},{6}", this.MaterialNumber, this.LotNumber,
                this.SerialNumber, this.TraceType, this.TraceWay, this.TreeSchemeId, this.IsShowNoLotOrSerial).GetHashCode();
        }
    }

}
