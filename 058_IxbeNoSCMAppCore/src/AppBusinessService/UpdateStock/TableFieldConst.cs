namespace IxbeNo.SCM.App.Core.AppBusinessService.UpdateStock
{
    /// <summary>
    /// 本类型，用于定义 库存更新类 操作的 数据表名称 及 表字段名称
    /// </summary>
    internal static class TableFieldConst
    {
        #region 数据表 定义

        /// <summary>
        /// 库存表
        /// </summary>
        public const string TableName_Inventory = "T_STK_INVENTORY";

        /// <summary>
        /// 反结账日志表
        /// </summary>
        public const string TableName_InventoryLog = "T_STK_INVENTORYLOG";

        /// <summary>
        /// 未确认的负结存异常记录表
        /// </summary>
        public const string TableName_InvMinusCheck = "T_STK_INVMINUSCHECK";

        /// <summary>
        /// 采购价表
        /// </summary>
        public const string TableName_MaterialStock = "T_BD_MATERIALSTOCK";

        /// <summary>
        /// 计量单位表
        /// </summary>
        public const string TableName_Unit = "T_BD_UNIT";

        #endregion

        #region 数据表 字段定义

        /// <summary>
        /// 库存表ID/结账日志表/负结余异常记录表/采购价表 共有的字段ID
        /// </summary>
        public const string FieldName_FId = "FID";

        /// <summary>
        /// 库存 表/ 反结账 表 / 未确认的负结存异常记录表 共有的字段: 库存组织
        /// </summary>
        public const string FieldName_FStockOrgId = "FSTOCKORGID";

        /// <summary>
        /// 库存 表/ 反结账 表 / 未确认的负结存异常记录表 共有的字段: 保管 类型
        /// </summary>
        public const string FieldName_FKeeperTypeId = "FKEEPERTYPEID";

        /// <summary>
        /// 库存 表/ 反结账 表 / 未确认的负结存异常记录表 共有的字段: 保管
        /// </summary>
        public const string FieldName_FKeeperId = "FKEEPERID";

        /// <summary>
        /// 库存 表/ 反结账 表 / 未确认的负结存异常记录表 共有的字段: 货主类型
        /// </summary>
        public const string FieldName_FOwnerTypeId = "FOWNERTYPEID";

        /// <summary>
        /// 库存 表/ 反结账 表 / 未确认的负结存异常记录表 共有的字段: 货主
        /// </summary>
        public const string FieldName_FOwnerId = "FOWNERID";

        /// <summary>
        /// 库存 表/ 反结账 表 / 未确认的负结存异常记录表 共有的字段: 仓库
        /// </summary>
        public const string FieldName_FStockId = "FSTOCKID";

        /// <summary>
        /// 库存 表/ 反结账 表 / 未确认的负结存异常记录表 共有的字段: 仓位
        /// </summary>
        public const string FieldName_FStockLocId = "FSTOCKLOCID";

        /// <summary>
        /// 库存 表/ 反结账 表 / 未确认的负结存异常记录表 共有的字段: 物料
        /// </summary>
        public const string FieldName_FMaterialId = "FMATERIALID";

        /// <summary>
        /// 库存 表/ 反结账 表 / 未确认的负结存异常记录表 共有的字段: 辅助属性ID
        /// </summary>
        public const string FieldName_FAuxPropId = "FAUXPROPID";

        /// <summary>
        /// 库存 表/ 反结账 表 / 未确认的负结存异常记录表 共有的字段: 库存状态
        /// </summary>
        public const string FieldName_FStockStatusId = "FSTOCKSTATUSID";

        /// <summary>
        /// 库存 表/ 反结账 表 / 未确认的负结存异常记录表 共有的字段: 批号
        /// </summary>
        public const string FieldName_FLot = "FLOT";

        /// <summary>
        /// 库存 表/ 反结账 表 / 未确认的负结存异常记录表 共有的字段: 配方ID
        /// </summary>
        public const string FieldName_FBomId = "FBOMID";

        /// <summary>
        /// 库存 表/ 反结账 表 / 未确认的负结存异常记录表 共有的字段: 物料计划单号
        /// </summary>
        public const string FieldName_FMtoNo = "FMTONO";

        /// <summary>
        /// 库存 表/ 反结账 表 / 未确认的负结存异常记录表 共有的字段: 项目编号
        /// </summary>
        public const string FieldName_FProjectNo = "FPROJECTNO";

        /// <summary>
        /// 库存 表/ 反结账 表 / 未确认的负结存异常记录表 共有的字段: 生产日期
        /// </summary>
        /// <remarks> 这个列在 反结账表中没有</remarks>
        public const string FieldName_FProduceDate = "FPRODUCEDATE";

        /// <summary>
        /// 库存 表/ 反结账 表 / 未确认的负结存异常记录表 共有的字段: 有效期至
        /// </summary>
        public const string FieldName_FExpiryDate = "FEXPIRYDATE";

        /// <summary>
        /// 库存 表/ 反结账 表 / 未确认的负结存异常记录表 共有的字段: 基本单位
        /// </summary>
        public const string FieldName_FBaseUnitId = "FBASEUNITID";

        /// <summary>
        /// 库存 表/ 反结账 表 / 未确认的负结存异常记录表 共有的字段: 基本数量
        /// </summary>
        public const string FieldName_FBaseQty = "FBASEQTY";

        /// <summary>
        /// 库存 表/ 反结账 表 / 未确认的负结存异常记录表 共有的字段: 第二单位
        /// </summary>
        public const string FieldName_FSecUnitId = "FSECUNITID";

        /// <summary>
        /// 库存 表/ 反结账 表 / 未确认的负结存异常记录表 共有的字段: 第二数量
        /// </summary>
        public const string FieldName_FSecQty = "FSECQTY";

        /// <summary>
        /// 库存 表/反结账 表 共有的字段: 库存单位(旧版)
        /// </summary>
        public const string FieldName_FStockUnitId = "FSTOCKUNITID";

        #endregion
    }
}
