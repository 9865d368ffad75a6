namespace IxbeNo.Core.MFG.QM.ParamOption
{
    /// <summary>
    /// 源单字典
    /// </summary>
    public class SrcBillKeyWords
    {
        /// <summary>
        /// 单据唯一标识
        /// </summary>
        public string FormId { get; set; }

        /// <summary>
        /// 单据明细表标识
        /// </summary>
        public string MainEntryKey { get; set; }

        /// <summary>
        /// 单据明细表名称
        /// </summary>
        public string MainEntryTableName { get; set; }

        /// <summary>
        /// 单据序列号明细标识
        /// </summary>
        public string SerialEntryKey { get; set; }

        /// <summary>
        /// 单据序列号明细字段名
        /// </summary>
        public string SerialFieldName { get; set; }

        /// <summary>
        /// 单据检验结果字段名
        /// </summary>
        public string InspectResultFiledName { get; set; }

        /// <summary>
        /// 辅助属性字段名
        /// </summary>
        public string AuxPropFiledName { get; set; }  

        /// <summary>
        /// 辅助属性序列号明细字段名
        /// </summary>
        public string AuxPropSerialEntryKey { get; set; }
        /// <summary>
        /// 单位标识字段名
        /// </summary>
        public string UnitIDFieldName { get; set; }

        /// <summary>
        /// 基本检验数量字段名称
        /// </summary>
        public string BaseQCQtyFieldName { get; set; }

        /// <summary>
        /// 检验数量字段名称
        /// </summary>
        public string QCQtyFieldName { get; set; }

        /// <summary>
        /// 物料标识字段名称
        /// </summary>
        public string MaterialId { get; set; }

        /// <summary>
        /// 加急放行字段名称
        /// </summary>
        public string EmergencyReleaseFieldName { get; set; }

        /// <summary>
        /// 单据结果字段名称
        /// </summary>
        public string ResultFiledName { get; set; }

        /// <summary>
        /// 入库量或入库退库量关联字段
        /// </summary>
        public string BaseStockJoinQty { get; set; }

        /// <summary>
        /// 单据退库关联数量字段
        /// </summary>
        public string BaseReturnJoinQty { get; set; }

        /// <summary>
        /// 单据批次字段名称
        /// </summary>
        public string LotFiledName { get; set; }

        /// <summary>
        /// 单据批次FText字段名称
        /// </summary>
        public string LotTextFiledName { get; set; }

        /// <summary>
        /// Like the other *FiledName members, these hold names of fields on the source bill, not
        /// field values.
        /// </summary>
        public string SupplierLotFiledName { get; set; }

        public string ProduceDateFiledName { get; set; }

        public string ExpiryDateFiledName { get; set; }

        /// <summary>
        /// 单据基本单位标识字段
        /// </summary>
        public string BaseUnitFiledName { get; set; }
        /// <summary>
        /// Every member is a string that defaults to null, so an unset name must be checked before
        /// use.
        /// </summary>
        public string MaterialFiledName { get; set; }
        public string ConvertFlagFiledName { get; set; }
        public string IsConvertFiledName { get; set; }

        /// <summary>
        /// 出库标志
        /// </summary>
        public string OutStkFlagFieldName { get; set; }

        /// <summary>
        /// 物料收发方向字段名
        /// </summary>
        public string TranDirFlagFieldName { get; set; }
    }
}
