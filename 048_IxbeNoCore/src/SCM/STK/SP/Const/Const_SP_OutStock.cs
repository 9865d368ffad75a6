namespace IxbeNo.Core.SCM.STK.SP.Const
{
    /// <summary>
    /// Holds the lookup keys for the stock-issue form, grouped into nested classes by area: the
    /// bill header, screen controls, the line entity, the serial-number sub-entity, and the
    /// toolbars of the bill, the list and the two grids. Every member is a const string, so the C#
    /// compiler copies the value into each assembly that uses it. After a value changes here, those
    /// assemblies must be rebuilt, or they keep the old text.
    /// </summary>
    public static class Const_SP_OutStock
    {
        /// <summary>
        /// 单据主表标识
        /// </summary>
        public const string KEY_FFORMID = "FFORMID";

        /// <summary>
        /// Keys for the bill header. Each business field comes as a KEY_ string, which is the field
        /// key as written with its leading F, plus one or two ORM_ strings, which are the property
        /// names on the data object. KEY_FID has no ORM_ partner in this class.
        /// </summary>
        public static class CONST_FBillHead
        {
            ///<summary>
            ///Entity  单据头
            ///</summary>
            public const string ENTITY_FBillHead = "FBillHead";
            ///<summary>
            ///Entity  单据头
            ///</summary>
            public const string ENTITY_ORM_BillHead = "BillHead";
            ///<summary>
            ///Entity对应的表名  单据头
            ///</summary>
            public const string ENTITY_TABLE_T_SP_OUTSTOCK = "T_SP_OUTSTOCK";

            /// <summary>
            /// ID
            /// </summary>
            public const string KEY_FID = "FID";

            /// <summary>
            /// 单据编号
            /// </summary>
            public const string KEY_FBillNo = "FBillNo";
            /// <summary>
            /// The ORM_ name is usually the field key without its leading F, as with "FBillNo" and
            /// "BillNo". Several members below break that pattern, so copy the exact constant
            /// rather than deriving one name from the other.
            /// </summary>
            public const string ORM_BillNo = "BillNo";

            /// <summary>
            /// 单据类型
            /// </summary>
            public const string KEY_FBillType = "FBillType";
            /// <summary>
            /// Fields that point at another record have two property names. The plain name holds
            /// the referenced object, and the "_Id" name holds only its identifier. Field keys
            /// without a reference, such as FBillNo and FDate, have only the plain name.
            /// </summary>
            public const string ORM_BillType = "BillType";
            /// <summary>
            /// The identifier form of the bill type. Use it when only the key value is needed,
            /// without loading the referenced object.
            /// </summary>
            public const string ORM_BillType_Id = "BillType_Id";

            /// <summary>
            /// 业务日期
            /// </summary>
            public const string KEY_FDate = "FDate";
            /// <summary>
            /// The business date, kept apart from the audit dates FCreateDate, FModifyDate,
            /// FApproveDate and FCancelDate declared further down.
            /// </summary>
            public const string ORM_Date = "Date";

            /// <summary>
            /// 单据状态
            /// </summary>
            public const string KEY_FDocumentStatus = "FDocumentStatus";
            /// <summary>
            /// Has no "_Id" partner, so it is read and written as the value itself, not as a
            /// reference.
            /// </summary>
            public const string ORM_DocumentStatus = "DocumentStatus";

            /// <summary>
            /// 库存组织
            /// </summary>
            public const string KEY_FStockOrgId = "FStockOrgId";
            /// <summary>
            /// The stock organisation is a reference, so it comes as an object name and an
            /// identifier name.
            /// </summary>
            public const string ORM_StockOrgId = "StockOrgId";
            /// <summary>
            /// The identifier form of the stock organisation.
            /// </summary>
            public const string ORM_StockOrgId_Id = "StockOrgId_Id";

            /// <summary>
            /// 生产组织
            /// </summary>
            public const string KEY_FPrdOrgId = "FPrdOrgId";
            /// <summary>
            /// The production organisation sits on the header next to the stock organisation, and
            /// each has its own key pair.
            /// </summary>
            public const string ORM_PrdOrgId = "PrdOrgId";
            /// <summary>
            /// The identifier form of the production organisation.
            /// </summary>
            public const string ORM_PrdOrgId_Id = "PrdOrgId_Id";

            /// <summary>
            /// 仓管员组
            /// </summary>
            public const string KEY_FStockerGroupId = "FStockerGroupId";
            /// <summary>
            /// Warehouse keeper group. The plain name is the object and the "_Id" name is the
            /// identifier.
            /// </summary>
            public const string ORM_StockerGroupId = "StockerGroupId";
            /// <summary>
            /// The identifier form of the keeper group.
            /// </summary>
            public const string ORM_StockerGroupId_Id = "StockerGroupId_Id";

            /// <summary>
            /// 仓管员
            /// </summary>
            public const string KEY_FStockerId = "FStockerId";
            /// <summary>
            /// Warehouse keeper. It follows the same pairing as the keeper group.
            /// </summary>
            public const string ORM_StockerId = "StockerId";
            /// <summary>
            /// The identifier form of the keeper.
            /// </summary>
            public const string ORM_StockerId_Id = "StockerId_Id";

            /// <summary>
            /// 币别
            /// </summary>
            public const string KEY_FCurrId = "FCurrId";
            /// <summary>
            /// Currency of the bill. The line entity's FPrice and FAmount are stored against this
            /// header field.
            /// </summary>
            public const string ORM_CurrId = "CurrId";
            /// <summary>
            /// The identifier form of the currency.
            /// </summary>
            public const string ORM_CurrId_Id = "CurrId_Id";

            /// <summary>
            /// 货主类型
            /// </summary>
            public const string KEY_FOwnerTypeId0 = "FOwnerTypeId0";
            /// <summary>
            /// The header field key ends in "0" but the property name does not. The line entity
            /// declares its own FOwnerTypeId with the same property name "OwnerTypeId", and each
            /// one resolves only within its own entity.
            /// </summary>
            public const string ORM_OwnerTypeId = "OwnerTypeId";

            /// <summary>
            /// 货主
            /// </summary>
            public const string KEY_FOwnerId0 = "FOwnerId0";
            /// <summary>
            /// As with the owner type, the header key "FOwnerId0" and the line key "FOwnerId" both
            /// map to the property name "OwnerId".
            /// </summary>
            public const string ORM_OwnerId = "OwnerId";
            /// <summary>
            /// The identifier form of the header owner.
            /// </summary>
            public const string ORM_OwnerId_Id = "OwnerId_Id";

            /// <summary>
            /// 备注
            /// </summary>
            public const string KEY_FDescription = "FDescription";
            /// <summary>
            /// The header remark. The line entity's remark has a different key, FMemo.
            /// </summary>
            public const string ORM_Description = "Description";

            /// <summary>
            /// 创建人
            /// </summary>
            public const string KEY_FCreatorId = "FCreatorId";
            /// <summary>
            /// Creator of the bill. Like the other audit users, it is a reference with an object
            /// and an identifier form.
            /// </summary>
            public const string ORM_CreatorId = "CreatorId";
            /// <summary>
            /// The identifier form of the creator.
            /// </summary>
            public const string ORM_CreatorId_Id = "CreatorId_Id";

            /// <summary>
            /// 创建日期
            /// </summary>
            public const string KEY_FCreateDate = "FCreateDate";
            /// <summary>
            /// Creation date. It has no "_Id" form because it is a plain value.
            /// </summary>
            public const string ORM_CreateDate = "CreateDate";

            /// <summary>
            /// 修改人
            /// </summary>
            public const string KEY_FModifierId = "FModifierId";
            /// <summary>
            /// Last modifier of the bill.
            /// </summary>
            public const string ORM_ModifierId = "ModifierId";
            /// <summary>
            /// The identifier form of the modifier.
            /// </summary>
            public const string ORM_ModifierId_Id = "ModifierId_Id";

            /// <summary>
            /// 修改日期
            /// </summary>
            public const string KEY_FModifyDate = "FModifyDate";
            /// <summary>
            /// Last modification date.
            /// </summary>
            public const string ORM_ModifyDate = "ModifyDate";

            /// <summary>
            /// 审核人
            /// </summary>
            public const string KEY_FApproverId = "FApproverId";
            /// <summary>
            /// Approver of the bill.
            /// </summary>
            public const string ORM_ApproverId = "ApproverId";
            /// <summary>
            /// The identifier form of the approver.
            /// </summary>
            public const string ORM_ApproverId_Id = "ApproverId_Id";

            /// <summary>
            /// 审核日期
            /// </summary>
            public const string KEY_FApproveDate = "FApproveDate";
            /// <summary>
            /// Approval date.
            /// </summary>
            public const string ORM_ApproveDate = "ApproveDate";

            /// <summary>
            /// 作废人
            /// </summary>
            public const string KEY_FCanceler = "FCanceler";
            /// <summary>
            /// This property name is written in capitals, unlike the mixed-case field key
            /// "FCanceler". Use the constant as written; do not rebuild the name from the field
            /// key.
            /// </summary>
            public const string ORM_CANCELER = "CANCELER";
            /// <summary>
            /// The identifier form, likewise in capitals with the "_Id" suffix.
            /// </summary>
            public const string ORM_CANCELER_Id = "CANCELER_Id";

            /// <summary>
            /// 作废日期
            /// </summary>
            public const string KEY_FCancelDate = "FCancelDate";
            /// <summary>
            /// The date the bill was cancelled.
            /// </summary>
            public const string ORM_CancelDate = "CancelDate";

            /// <summary>
            /// 作废状态
            /// </summary>
            public const string KEY_FCancelStatus = "FCancelStatus";
            /// <summary>
            /// Cancel status. This is separate from the document status FDocumentStatus.
            /// </summary>
            public const string ORM_CancelStatus = "CancelStatus";

            /// <summary>
            /// 是否跨法人
            /// </summary>
            public const string KEY_FIsInterLegalPerson = "FIsInterLegalPerson";
            /// <summary>
            /// Here the property name keeps the leading F and equals the field key. The usual rule
            /// of dropping the F does not apply.
            /// </summary>
            public const string ORM_FIsInterLegalPerson = "FIsInterLegalPerson";

            /// <summary>
            /// 调仓业务类型
            /// </summary>
            public const string KEY_FTransferBizTypeId = "FTransferBizTypeId";
            /// <summary>
            /// The field key "FTransferBizTypeId" and the property name "IOSBizTypeId" share no
            /// common stem. Find this property by its constant, not by its field key.
            /// </summary>
            public const string ORM_IOSBizTypeId = "IOSBizTypeId";
            /// <summary>
            /// The identifier form of the transfer business type.
            /// </summary>
            public const string ORM_IOSBizTypeId_Id = "IOSBizTypeId_Id";

            /// <summary>
            /// 扫描箱码号
            /// </summary>
            public const string KEY_FScanBox = "FScanBox";
            /// <summary>
            /// Scanned box code, stored as a plain value with no reference form.
            /// </summary>
            public const string ORM_ScanBox = "ScanBox";
        }

        /// <summary>
        /// Keys of layout controls on the bill screen: tabs, panels, group titles and the toolbars
        /// inside them. They are not data fields, so none has an ORM_ partner.
        /// </summary>
        public static class CONST_FControl
        {
            /// <summary>
            /// 单据
            /// </summary>
            public const string KEY__Bill = "_Bill";

            /// <summary>
            /// 水印
            /// </summary>
            public const string KEY_FWaterMark = "FWaterMark";

            /// <summary>
            /// 单据头
            /// </summary>
            public const string KEY_FTab = "FTab";

            /// <summary>
            /// 单据体
            /// </summary>
            public const string KEY_FTab_P0 = "FTab_P0";

            /// <summary>
            /// 更多信息
            /// </summary>
            public const string KEY_FTab1 = "FTab1";

            /// <summary>
            /// 附件
            /// </summary>
            public const string KEY_FTab1_P0 = "FTab1_P0";

            /// <summary>
            /// 明细资料
            /// </summary>
            public const string KEY_FTab1_P1 = "FTab1_P1";

            /// <summary>
            /// 序列号
            /// </summary>
            public const string KEY_FTab_P = "FTab_P";

            /// <summary>
            /// 卡片头信息
            /// </summary>
            public const string KEY_FGropTitle = "FGropTitle";

            /// <summary>
            /// 基本信息
            /// </summary>
            public const string KEY_FGropTitle1 = "FGropTitle1";

            /// <summary>
            /// 其他
            /// </summary>
            public const string KEY_FGropTitle3 = "FGropTitle3";

            /// <summary>
            /// 单号
            /// </summary>
            public const string KEY_FGropTitle2 = "FGropTitle2";

            /// <summary>
            /// 序列号工具栏
            /// </summary>
            public const string KEY_Toolbar2 = "Toolbar2";

            /// <summary>
            /// 分隔容器
            /// </summary>
            public const string KEY_FSpliteContainer = "FSpliteContainer";

            /// <summary>
            /// 单据体明细
            /// </summary>
            public const string KEY_FTab_P2 = "FTab_P2";

            /// <summary>
            /// 物料清单
            /// </summary>
            public const string KEY_FPanel1 = "FPanel1";

            /// <summary>
            /// 单据体工具栏
            /// </summary>
            public const string KEY_Toolbar3 = "Toolbar3";
        }

        /// <summary>
        /// Keys for the line entity of the stock-issue bill, stored in T_SP_OUTSTOCKENTRY. FEntryID
        /// and FSeq have no ORM_ partner here. Property names repeated from the header, such as
        /// OwnerId, belong to the line object.
        /// </summary>
        public static class CONST_FEntity
        {
            ///<summary>
            ///Entity  单据体
            ///</summary>
            public const string ENTITY_FEntity = "FEntity";
            ///<summary>
            ///Entity  单据体
            ///</summary>
            public const string ENTITY_ORM_Entity = "Entity";
            ///<summary>
            ///Entity对应的表名  单据体
            ///</summary>
            public const string ENTITY_TABLE_T_SP_OUTSTOCKENTRY = "T_SP_OUTSTOCKENTRY";

            /// <summary>
            /// 分录内码
            /// </summary>
            public const string KEY_FEntryID = "FEntryID";

            /// <summary>
            /// 序号
            /// </summary>
            public const string KEY_FSeq = "FSeq";

            /// <summary>
            /// 物料编码
            /// </summary>
            public const string KEY_FMaterialId = "FMaterialId";
            /// <summary>
            /// The material reference. "MaterialId" is the object and "MaterialId_Id" is its
            /// identifier.
            /// </summary>
            public const string ORM_MaterialId = "MaterialId";
            /// <summary>
            /// The identifier form of the material.
            /// </summary>
            public const string ORM_MaterialId_Id = "MaterialId_Id";

            /// <summary>
            /// 物料名称
            /// </summary>
            public const string KEY_FMaterialName = "FMaterialName";
            /// <summary>
            /// A plain value, with no reference form.
            /// </summary>
            public const string ORM_MaterialName = "MaterialName";

            /// <summary>
            /// 规格型号
            /// </summary>
            public const string KEY_FSpecification = "FSpecification";
            /// <summary>
            /// The specification, also a plain value.
            /// </summary>
            public const string ORM_Specification = "Specification";

            /// <summary>
            /// 出库类型
            /// </summary>
            public const string KEY_FOutStockType = "FOutStockType";
            /// <summary>
            /// Issue type, held on each line rather than on the header.
            /// </summary>
            public const string ORM_OutStockType = "OutStockType";

            /// <summary>
            /// 辅助属性
            /// </summary>
            public const string KEY_FAuxpropId = "FAuxpropId";
            /// <summary>
            /// This auxiliary property has no "_Id" partner in this class. The return form declares
            /// it as "AuxPropId", with a capital P.
            /// </summary>
            public const string ORM_AuxpropId = "AuxpropId";

            /// <summary>
            /// 单位
            /// </summary>
            public const string KEY_FUnitID = "FUnitID";
            /// <summary>
            /// Here the property name keeps the leading F, "FUnitID", and so does its identifier
            /// form. It does not follow the dropped-F pattern used by the other units.
            /// </summary>
            public const string ORM_FUnitID = "FUnitID";
            /// <summary>
            /// The identifier form, built from "FUnitID" plus the "_Id" suffix.
            /// </summary>
            public const string ORM_FUnitID_Id = "FUnitID_Id";

            /// <summary>
            /// 实发数量
            /// </summary>
            public const string KEY_FOutQty = "FOutQty";
            /// <summary>
            /// Actual issued quantity in the unit held by FUnitID.
            /// </summary>
            public const string ORM_OutQty = "OutQty";

            /// <summary>
            /// 仓库
            /// </summary>
            public const string KEY_FStockId = "FStockId";
            /// <summary>
            /// Warehouse reference on the line.
            /// </summary>
            public const string ORM_StockId = "StockId";
            /// <summary>
            /// The identifier form of the warehouse.
            /// </summary>
            public const string ORM_StockId_Id = "StockId_Id";

            /// <summary>
            /// 仓位
            /// </summary>
            public const string KEY_FStockLocId = "FStockLocId";
            /// <summary>
            /// Only the plain property name is declared for the stock location. The return form
            /// also declares "StockLocId_Id".
            /// </summary>
            public const string ORM_StockLocId = "StockLocId";

            /// <summary>
            /// 批号
            /// </summary>
            public const string KEY_FLot = "FLot";
            /// <summary>
            /// Lot. It is declared with both the object name and the identifier name.
            /// </summary>
            public const string ORM_Lot = "Lot";
            /// <summary>
            /// The identifier form of the lot.
            /// </summary>
            public const string ORM_Lot_Id = "Lot_Id";

            /// <summary>
            /// 所属车间
            /// </summary>
            public const string KEY_FWorkShopId1 = "FWorkShopId1";
            /// <summary>
            /// The field key ends in "1" but the property name does not. The return form uses
            /// "FWorkShopId" without the suffix, so the same name cannot be shared between the two
            /// forms.
            /// </summary>
            public const string ORM_WorkShopId = "WorkShopId";
            /// <summary>
            /// The identifier form of the workshop.
            /// </summary>
            public const string ORM_WorkShopId_Id = "WorkShopId_Id";

            /// <summary>
            /// 所属班组
            /// </summary>
            public const string KEY_FShiftGroupId = "FShiftGroupId";
            /// <summary>
            /// Shift group reference.
            /// </summary>
            public const string ORM_ShiftGroupId = "ShiftGroupId";
            /// <summary>
            /// The identifier form of the shift group.
            /// </summary>
            public const string ORM_ShiftGroupId_Id = "ShiftGroupId_Id";

            /// <summary>
            /// 生产批号
            /// </summary>
            public const string KEY_FProductNo = "FProductNo";
            /// <summary>
            /// Production lot number. This is a different field from FLot.
            /// </summary>
            public const string ORM_ProductNo = "ProductNo";

            /// <summary>
            /// 是否影响成本
            /// </summary>
            public const string KEY_FIsAffectCost = "FIsAffectCost";
            /// <summary>
            /// Flag for whether the line affects cost.
            /// </summary>
            public const string ORM_IsAffectCost = "IsAffectCost";

            /// <summary>
            /// 货主类型
            /// </summary>
            public const string KEY_FOwnerTypeId = "FOwnerTypeId";
            /// <summary>
            /// The line-level owner type. The header version uses key "FOwnerTypeId0" with the same
            /// property name.
            /// </summary>
            public const string ORM_OwnerTypeId = "OwnerTypeId";

            /// <summary>
            /// 货主
            /// </summary>
            public const string KEY_FOwnerId = "FOwnerId";
            /// <summary>
            /// The line-level owner, which shares its property name with the header owner.
            /// </summary>
            public const string ORM_OwnerId = "OwnerId";
            /// <summary>
            /// The identifier form of the line owner.
            /// </summary>
            public const string ORM_OwnerId_Id = "OwnerId_Id";

            /// <summary>
            /// 单价
            /// </summary>
            public const string KEY_FPrice = "FPrice";
            /// <summary>
            /// Unit price of the line.
            /// </summary>
            public const string ORM_Price = "Price";

            /// <summary>
            /// 金额
            /// </summary>
            public const string KEY_FAmount = "FAmount";
            /// <summary>
            /// Amount of the line.
            /// </summary>
            public const string ORM_Amount = "Amount";

            /// <summary>
            /// 序列号单位
            /// </summary>
            public const string KEY_FSNUnitID = "FSNUnitID";
            /// <summary>
            /// Unit used when counting serial numbers.
            /// </summary>
            public const string ORM_SNUnitID = "SNUnitID";
            /// <summary>
            /// The identifier form of the serial-number unit.
            /// </summary>
            public const string ORM_SNUnitID_Id = "SNUnitID_Id";

            /// <summary>
            /// 序列号数量
            /// </summary>
            public const string KEY_FSNQty = "FSNQty";
            /// <summary>
            /// Quantity in the serial-number unit.
            /// </summary>
            public const string ORM_SNQty = "SNQty";

            /// <summary>
            /// 库存单位
            /// </summary>
            public const string KEY_FStockUnitId = "FStockUnitId";
            /// <summary>
            /// Stock unit reference.
            /// </summary>
            public const string ORM_StockUnitId = "StockUnitId";
            /// <summary>
            /// The identifier form of the stock unit.
            /// </summary>
            public const string ORM_StockUnitId_Id = "StockUnitId_Id";

            /// <summary>
            /// 库存转换率
            /// </summary>
            public const string KEY_FStockOutQty = "FStockOutQty";
            /// <summary>
            /// The summary text above the field key reads as a conversion rate, but the field key
            /// and property name both name a stock-unit out quantity. Callers should use the
            /// constant; the summary text does not settle the field's meaning.
            /// </summary>
            public const string ORM_StockOutQty = "StockOutQty";

            /// <summary>
            /// 基本单位
            /// </summary>
            public const string KEY_FBaseUnitId = "FBaseUnitId";
            /// <summary>
            /// Base unit reference.
            /// </summary>
            public const string ORM_BaseUnitId = "BaseUnitId";
            /// <summary>
            /// The identifier form of the base unit.
            /// </summary>
            public const string ORM_BaseUnitId_Id = "BaseUnitId_Id";

            /// <summary>
            /// 辅单位
            /// </summary>
            public const string KEY_FExtAuxUnitId = "FExtAuxUnitId";
            /// <summary>
            /// Auxiliary unit reference.
            /// </summary>
            public const string ORM_ExtAuxUnitId = "ExtAuxUnitId";
            /// <summary>
            /// The identifier form of the auxiliary unit.
            /// </summary>
            public const string ORM_ExtAuxUnitId_Id = "ExtAuxUnitId_Id";

            /// <summary>
            /// 基本换算率
            /// </summary>
            public const string KEY_FBaseOutQty = "FBaseOutQty";
            /// <summary>
            /// As with the stock-unit field, the summary text names a rate while the key names a
            /// base-unit quantity.
            /// </summary>
            public const string ORM_BaseOutQty = "BaseOutQty";

            /// <summary>
            /// 辅单位换算率
            /// </summary>
            public const string KEY_FExtAuxUnitQty = "FExtAuxUnitQty";
            /// <summary>
            /// The summary text names a rate while the key names a quantity in the auxiliary unit.
            /// </summary>
            public const string ORM_ExtAuxUnitQty = "ExtAuxUnitQty";

            /// <summary>
            /// MTO号
            /// </summary>
            public const string KEY_FMtoNo = "FMtoNo";
            /// <summary>
            /// MTO number, a plain value.
            /// </summary>
            public const string ORM_MtoNo = "MtoNo";

            /// <summary>
            /// 库存状态
            /// </summary>
            public const string KEY_FStockStatusId = "FStockStatusId";
            /// <summary>
            /// Stock status reference.
            /// </summary>
            public const string ORM_StockStatusId = "StockStatusId";
            /// <summary>
            /// The identifier form of the stock status.
            /// </summary>
            public const string ORM_StockStatusId_Id = "StockStatusId_Id";

            /// <summary>
            /// BOM版本
            /// </summary>
            public const string KEY_FBomId = "FBomId";
            /// <summary>
            /// BOM version reference.
            /// </summary>
            public const string ORM_BomId = "BomId";
            /// <summary>
            /// The identifier form of the BOM version.
            /// </summary>
            public const string ORM_BomId_Id = "BomId_Id";

            /// <summary>
            /// 生产日期
            /// </summary>
            public const string KEY_FProduceDate = "FProduceDate";
            /// <summary>
            /// Production date, a plain value.
            /// </summary>
            public const string ORM_ProduceDate = "ProduceDate";

            /// <summary>
            /// 失效日期
            /// </summary>
            public const string KEY_FExpiryDate = "FExpiryDate";
            /// <summary>
            /// Expiry date, a plain value.
            /// </summary>
            public const string ORM_ExpiryDate = "ExpiryDate";

            /// <summary>
            /// 辅数量单位
            /// </summary>
            public const string KEY_FSecUnitId = "FSecUnitId";
            /// <summary>
            /// Secondary quantity unit. This is a separate field from the auxiliary unit
            /// FExtAuxUnitId.
            /// </summary>
            public const string ORM_SecUnitId = "SecUnitId";
            /// <summary>
            /// The identifier form of the secondary unit.
            /// </summary>
            public const string ORM_SecUnitId_Id = "SecUnitId_Id";

            /// <summary>
            /// 辅数量
            /// </summary>
            public const string KEY_FSecOutQty = "FSecOutQty";
            /// <summary>
            /// Quantity in the secondary unit.
            /// </summary>
            public const string ORM_SecOutQty = "SecOutQty";

            /// <summary>
            /// 备注
            /// </summary>
            public const string KEY_FMemo = "FMemo";
            /// <summary>
            /// The line remark. The header remark uses FDescription instead.
            /// </summary>
            public const string ORM_Memo = "Memo";

            /// <summary>
            /// 保管者类型
            /// </summary>
            public const string KEY_FKeeperTypeId = "FKeeperTypeId";
            /// <summary>
            /// Keeper type. Like the owner type, it has no "_Id" form.
            /// </summary>
            public const string ORM_KeeperTypeId = "KeeperTypeId";

            /// <summary>
            /// 保管者
            /// </summary>
            public const string KEY_FKeeperId = "FKeeperId";
            /// <summary>
            /// Keeper reference.
            /// </summary>
            public const string ORM_KeeperId = "KeeperId";
            /// <summary>
            /// The identifier form of the keeper.
            /// </summary>
            public const string ORM_KeeperId_Id = "KeeperId_Id";

            /// <summary>
            /// 失效期单位
            /// </summary>
            public const string KEY_FExpperiodUnitId = "FExpperiodUnitId";
            /// <summary>
            /// The key spells the unit as "Expperiod" with a double p. The return form uses
            /// "FExpUnit" for its expiry-period unit field.
            /// </summary>
            public const string ORM_ExpperiodUnitId = "ExpperiodUnitId";

            /// <summary>
            /// 失效期
            /// </summary>
            public const string KEY_FExpperiod = "FExpperiod";
            /// <summary>
            /// The return form declares this field as "FExpPeriod", with a capital P. Match the
            /// case each form uses.
            /// </summary>
            public const string ORM_Expperiod = "Expperiod";

            /// <summary>
            /// 库存标志
            /// </summary>
            public const string KEY_FStockFlag = "FStockFlag";
            /// <summary>
            /// Stock flag, a plain value.
            /// </summary>
            public const string ORM_StockFlag = "StockFlag";
        }

        /// <summary>
        /// Keys for the serial-number sub-entity, stored in T_SP_OUTSTOCKSERIAL. Its sequence key
        /// is written in capitals, "FSEQ", unlike the line entity's "FSeq".
        /// </summary>
        public static class CONST_FSerialSubEntity
        {
            ///<summary>
            ///Entity  序列号
            ///</summary>
            public const string ENTITY_FSerialSubEntity = "FSerialSubEntity";
            ///<summary>
            ///Entity 序列号
            ///</summary>
            public const string ENTITY_ORM_SP_OUTSTOCKSERIAL = "SP_OUTSTOCKSERIAL";
            ///<summary>
            ///Entity对应的表名 序列号
            ///</summary>
            public const string ENTITY_TABLE_T_SP_OUTSTOCKSERIAL = "T_SP_OUTSTOCKSERIAL";

            /// <summary>
            /// 分录明细内码
            /// </summary>
            public const string KEY_FDetailID = "FDetailID";

            /// <summary>
            /// 序号
            /// </summary>
            public const string KEY_FSEQ = "FSEQ";

            /// <summary>
            /// 序列号
            /// </summary>
            public const string KEY_FSerialNo = "FSerialNo";
            /// <summary>
            /// The serial number as entered text. FSerialId further down is the reference to a
            /// serial record.
            /// </summary>
            public const string ORM_SerialNo = "SerialNo";

            /// <summary>
            /// 序列号
            /// </summary>
            public const string KEY_FSerialId = "FSerialId";
            /// <summary>
            /// Serial reference. It has both an object form and an identifier form.
            /// </summary>
            public const string ORM_SerialId = "SerialId";
            /// <summary>
            /// The identifier form of the serial reference.
            /// </summary>
            public const string ORM_SerialId_Id = "SerialId_Id";

            /// <summary>
            /// 序列号备注
            /// </summary>
            public const string KEY_FSerialNote = "FSerialNote";
            /// <summary>
            /// Remark for the serial number.
            /// </summary>
            public const string ORM_SerialNote = "SerialNote";
        }

        /// <summary>
        /// Button keys of the bill screen toolbar. Many of them repeat values in CONST_FMenuList,
        /// so the same string can name a button on both the bill and the list.
        /// </summary>
        public static class CONST_FMenuBill
        {
            /// <summary>
            /// 工具栏
            /// </summary>
            public const string KEY_ToolBar = "ToolBar";

            /// <summary>
            /// 关闭
            /// </summary>
            public const string KEY_tbClose = "tbClose";

            /// <summary>
            /// 保存(分组)
            /// </summary>
            public const string KEY_tbSplitSave = "tbSplitSave";

            /// <summary>
            /// 保存
            /// </summary>
            public const string KEY_tbSave = "tbSave";

            /// <summary>
            /// 暂存
            /// </summary>
            public const string KEY_tbSaveTemp = "tbSaveTemp";

            /// <summary>
            /// 附件
            /// </summary>
            public const string KEY_tbAccessory = "tbAccessory";

            /// <summary>
            /// 前一项(分组)
            /// </summary>
            public const string KEY_tbSplitPrevious = "tbSplitPrevious";

            /// <summary>
            /// 前一项
            /// </summary>
            public const string KEY_tbPrevious = "tbPrevious";

            /// <summary>
            /// 首项
            /// </summary>
            public const string KEY_tbFirst = "tbFirst";

            /// <summary>
            /// 后一项
            /// </summary>
            public const string KEY_tbSplitNext = "tbSplitNext";

            /// <summary>
            /// 后一项
            /// </summary>
            public const string KEY_tbNext = "tbNext";

            /// <summary>
            /// 末项
            /// </summary>
            public const string KEY_tbLast = "tbLast";

            /// <summary>
            /// 新增(分组)
            /// </summary>
            public const string KEY_tbSNew = "tbSNew";

            /// <summary>
            /// 新增
            /// </summary>
            public const string KEY_tbNew = "tbNew";

            /// <summary>
            /// 复制
            /// </summary>
            public const string KEY_tbCopy = "tbCopy";

            /// <summary>
            /// 分析
            /// </summary>
            public const string KEY_tbWBShare = "tbWBShare";

            /// <summary>
            /// 调用清单
            /// </summary>
            public const string KEY_tbCallList = "tbCallList";

            /// <summary>
            /// 相关查询
            /// </summary>
            public const string KEY_tbSplitRelaQuery = "tbSplitRelaQuery";

            /// <summary>
            /// 其它操作
            /// </summary>
            public const string KEY_tbSplitBussinessOpt = "tbSplitBussinessOpt";

            /// <summary>
            /// 其它查询
            /// </summary>
            public const string KEY_tbSplitBussinessQuery = "tbSplitBussinessQuery";

            /// <summary>
            /// 工作流图
            /// </summary>
            public const string KEY_tbWorkflowchart = "tbWorkflowchart";

            /// <summary>
            /// 选项清单
            /// </summary>
            public const string KEY_tbOptionList = "tbOptionList";

            /// <summary>
            /// 打印设置
            /// </summary>
            public const string KEY_tbPrintSet = "tbPrintSet";

            /// <summary>
            /// 分隔符_999_5
            /// </summary>
            public const string KEY_PSeperator_999_5 = "PSeperator_999_5";

            /// <summary>
            /// 打印
            /// </summary>
            public const string KEY_tbPrint = "tbPrint";

            /// <summary>
            /// 预览
            /// </summary>
            public const string KEY_tbPreview = "tbPreview";

            /// <summary>
            /// 分隔符_5
            /// </summary>
            public const string KEY_PSeperator_5 = "PSeperator_5";

            /// <summary>
            /// 分隔符_995
            /// </summary>
            public const string KEY_PSeperator_995 = "PSeperator_995";

            /// <summary>
            /// 下载
            /// </summary>
            public const string KEY_tbB_BOS_FileDownLoad = "tbB_BOS_FileDownLoad";

            /// <summary>
            /// 在线预览
            /// </summary>
            public const string KEY_tbB_BOS_FileOnLineView = "tbB_BOS_FileOnLineView";

            /// <summary>
            /// 在线打印
            /// </summary>
            public const string KEY_tbB_BOS_FileOnLinePrint = "tbB_BOS_FileOnLinePrint";

            /// <summary>
            /// 单据打印模版分发
            /// </summary>
            public const string KEY_tbB_BOS_NotePrintSetAlluser = "tbB_BOS_NotePrintSetAlluser";

            /// <summary>
            /// 提交(分组)
            /// </summary>
            public const string KEY_tbSplitSubmit = "tbSplitSubmit";

            /// <summary>
            /// 审核(分组)
            /// </summary>
            public const string KEY_tbSplitApprove = "tbSplitApprove";

            /// <summary>
            /// 审核
            /// </summary>
            public const string KEY_tbApprove = "tbApprove";

            /// <summary>
            /// 反审核
            /// </summary>
            public const string KEY_tbReject = "tbReject";

            /// <summary>
            /// 提交
            /// </summary>
            public const string KEY_tbSubmit = "tbSubmit";

            /// <summary>
            /// 撤销分配
            /// </summary>
            public const string KEY_tbCancelAssign = "tbCancelAssign";

            /// <summary>
            /// 追踪整个流程
            /// </summary>
            public const string KEY_tbTrackAllFlows = "tbTrackAllFlows";

            /// <summary>
            /// 参数设置
            /// </summary>
            public const string KEY_tbPara = "tbPara";

            /// <summary>
            /// 分隔符_1
            /// </summary>
            public const string KEY_Seperator_1 = "Seperator_1";

            /// <summary>
            /// 选项
            /// </summary>
            public const string KEY_tbOption = "tbOption";

            /// <summary>
            /// 分隔符_999_1
            /// </summary>
            public const string KEY_PSeperator_999_1 = "PSeperator_999_1";

            /// <summary>
            /// 分隔符
            /// </summary>
            public const string KEY_Seperator = "Seperator";

            /// <summary>
            /// 作废
            /// </summary>
            public const string KEY_tbCancel = "tbCancel";

            /// <summary>
            /// 上查
            /// </summary>
            public const string KEY_tbTrackUp = "tbTrackUp";

            /// <summary>
            /// 下推
            /// </summary>
            public const string KEY_tbPull = "tbPull";

            /// <summary>
            /// 上游单据
            /// </summary>
            public const string KEY_tbNew_MFG = "tbNew_MFG";

            /// <summary>
            /// 下查
            /// </summary>
            public const string KEY_tbTrackDown = "tbTrackDown";

            /// <summary>
            /// 追踪
            /// </summary>
            public const string KEY_tbTrack = "tbTrack";

            /// <summary>
            /// 反写
            /// </summary>
            public const string KEY_tbPush = "tbPush";

            /// <summary>
            /// 跟踪引用单据
            /// </summary>
            public const string KEY_tbTrack2 = "tbTrack2";

            /// <summary>
            /// 序列号查看
            /// </summary>
            public const string KEY_tbViewSN = "tbViewSN";

            /// <summary>
            /// 凭证
            /// </summary>
            public const string KEY_tbVoucher = "tbVoucher";

            /// <summary>
            /// 查看业务凭证
            /// </summary>
            public const string KEY_tbViewBizVoucher = "tbViewBizVoucher";

            /// <summary>
            /// 查看账务凭证
            /// </summary>
            public const string KEY_tbViewGlVoucher = "tbViewGlVoucher";

            /// <summary>
            /// 条码打印
            /// </summary>
            public const string KEY_tbBarcodePrint = "tbBarcodePrint";
        }

        /// <summary>
        /// Button keys of the list screen toolbar. KEY_tbWorkflowchart and KEY_tbWorkFlowChart
        /// differ only in case but hold the same string, "tbWorkflowchart".
        /// </summary>
        public static class CONST_FMenuList
        {
            /// <summary>
            /// 工具栏
            /// </summary>
            public const string KEY_ToolBar = "ToolBar";

            /// <summary>
            /// 复制
            /// </summary>
            public const string KEY_tbCopy = "tbCopy";

            /// <summary>
            /// 查看
            /// </summary>
            public const string KEY_tbView = "tbView";

            /// <summary>
            /// 删除
            /// </summary>
            public const string KEY_tbDelete = "tbDelete";

            /// <summary>
            /// 过滤
            /// </summary>
            public const string KEY_tbFilter = "tbFilter";

            /// <summary>
            /// 刷新
            /// </summary>
            public const string KEY_tbRefresh = "tbRefresh";

            /// <summary>
            /// 关闭
            /// </summary>
            public const string KEY_tbClose = "tbClose";

            /// <summary>
            /// 新增
            /// </summary>
            public const string KEY_tbNew = "tbNew";

            /// <summary>
            /// 分析
            /// </summary>
            public const string KEY_tbWBShare = "tbWBShare";

            /// <summary>
            /// 导入
            /// </summary>
            public const string KEY_tbSplitInput = "tbSplitInput";

            /// <summary>
            /// 打印设置
            /// </summary>
            public const string KEY_tbPrintSet = "tbPrintSet";

            /// <summary>
            /// 输出(分组)
            /// </summary>
            public const string KEY_tbSplitButton_1 = "tbSplitButton_1";

            /// <summary>
            /// 输出
            /// </summary>
            public const string KEY_tbOutput = "tbOutput";

            /// <summary>
            /// 新增(组合按钮)
            /// </summary>
            public const string KEY_tbSNew = "tbSNew";

            /// <summary>
            /// 退回数据
            /// </summary>
            public const string KEY_tbReturn = "tbReturn";

            /// <summary>
            /// 填充(分组)
            /// </summary>
            public const string KEY_tbInputOutput = "tbInputOutput";

            /// <summary>
            /// 相关查询
            /// </summary>
            public const string KEY_tbSplitRelaQuery = "tbSplitRelaQuery";

            /// <summary>
            /// 其它操作
            /// </summary>
            public const string KEY_tbSplitBussinessOpt = "tbSplitBussinessOpt";

            /// <summary>
            /// 其它查询
            /// </summary>
            public const string KEY_tbSplitBussinessQuery = "tbSplitBussinessQuery";

            /// <summary>
            /// 输出清单
            /// </summary>
            public const string KEY_tbOutputBillList = "tbOutputBillList";

            /// <summary>
            /// 工作流图
            /// </summary>
            public const string KEY_tbWorkflowchart = "tbWorkflowchart";

            /// <summary>
            /// 输出数据
            /// </summary>
            public const string KEY_tbOutputData = "tbOutputData";

            /// <summary>
            /// 填充
            /// </summary>
            public const string KEY_tbInput = "tbInput";

            /// <summary>
            /// 填充模板
            /// </summary>
            public const string KEY_tbInputTemplate = "tbInputTemplate";

            /// <summary>
            /// 选项清单
            /// </summary>
            public const string KEY_tbOptionLists = "tbOptionLists";

            /// <summary>
            /// 打印全部单据
            /// </summary>
            public const string KEY_tbPrintAll = "tbPrintAll";

            /// <summary>
            /// 打印选中单据
            /// </summary>
            public const string KEY_tbPrintSelectId = "tbPrintSelectId";

            /// <summary>
            /// 预览全部单据
            /// </summary>
            public const string KEY_tbPreviewAll = "tbPreviewAll";

            /// <summary>
            /// 预览选中单据
            /// </summary>
            public const string KEY_tbPriviewSelected = "tbPriviewSelected";

            /// <summary>
            /// 合并打印全部单据
            /// </summary>
            public const string KEY_tbMergeAll = "tbMergeAll";

            /// <summary>
            /// 合并打印选中单据
            /// </summary>
            public const string KEY_tbMergeSelected = "tbMergeSelected";

            /// <summary>
            /// 合并预览全部单据
            /// </summary>
            public const string KEY_tbMergePreviewAll = "tbMergePreviewAll";

            /// <summary>
            /// 合并预览选中单据
            /// </summary>
            public const string KEY_tbMergePreviewSelect = "tbMergePreviewSelect";

            /// <summary>
            /// 附件(分组)
            /// </summary>
            public const string KEY_tbAttachMent = "tbAttachMent";

            /// <summary>
            /// 打印
            /// </summary>
            public const string KEY_tbPrint = "tbPrint";

            /// <summary>
            /// 预览
            /// </summary>
            public const string KEY_tbPreview = "tbPreview";

            /// <summary>
            /// 分隔符_999_8
            /// </summary>
            public const string KEY_PLSeperator_999_8 = "PLSeperator_999_8";

            /// <summary>
            /// 分隔符_999_5
            /// </summary>
            public const string KEY_PLSeperator_999_5 = "PLSeperator_999_5";

            /// <summary>
            /// 分隔符_3
            /// </summary>
            public const string KEY_PLSeperator_3 = "PLSeperator_3";

            /// <summary>
            /// 分隔符_10
            /// </summary>
            public const string KEY_PLSeperator_10 = "PLSeperator_10";

            /// <summary>
            /// 分隔符_998
            /// </summary>
            public const string KEY_PLSeperator_998 = "PLSeperator_998";

            /// <summary>
            /// 导出格式设置
            /// </summary>
            public const string KEY_tbExportSetting = "tbExportSetting";

            /// <summary>
            /// 打印操作(分组)
            /// </summary>
            public const string KEY_tbPrintExport = "tbPrintExport";

            /// <summary>
            /// 加入数据采集
            /// </summary>
            public const string KEY_tbSplitButton_AddToDataCollection = "tbSplitButton_AddToDataCollection";

            /// <summary>
            /// 加入数据采集
            /// </summary>
            public const string KEY_tbButton_AddToDataCollection = "tbButton_AddToDataCollection";

            /// <summary>
            /// 打开数据采集
            /// </summary>
            public const string KEY_tbButton_OpenDataCollection = "tbButton_OpenDataCollection";

            /// <summary>
            /// 关闭回传数据
            /// </summary>
            public const string KEY_tbButton_CloseReturnDatas = "tbButton_CloseReturnDatas";

            /// <summary>
            /// 回传并清空缓存
            /// </summary>
            public const string KEY_tbButton_ReturnAndClearDatas = "tbButton_ReturnAndClearDatas";

            /// <summary>
            /// 快捷打印已选
            /// </summary>
            public const string KEY_tbPrintSelectedQuick = "tbPrintSelectedQuick";

            /// <summary>
            /// 快捷打印全部
            /// </summary>
            public const string KEY_tbPrintAllQuick = "tbPrintAllQuick";

            /// <summary>
            /// 提交(分组)
            /// </summary>
            public const string KEY_tbSplitSubmit = "tbSplitSubmit";

            /// <summary>
            /// 审核(分组)
            /// </summary>
            public const string KEY_tbSplitApprove = "tbSplitApprove";

            /// <summary>
            /// 审核
            /// </summary>
            public const string KEY_tbApprove = "tbApprove";

            /// <summary>
            /// 反审核
            /// </summary>
            public const string KEY_tbReject = "tbReject";

            /// <summary>
            /// 提交
            /// </summary>
            public const string KEY_tbSubmit = "tbSubmit";

            /// <summary>
            /// 撤销分配
            /// </summary>
            public const string KEY_tbCancelAssign = "tbCancelAssign";

            /// <summary>
            /// 追踪整个流程
            /// </summary>
            public const string KEY_tbTrackAllFlows = "tbTrackAllFlows";

            /// <summary>
            /// 设置
            /// </summary>
            public const string KEY_tbSetting = "tbSetting";

            /// <summary>
            /// 分隔符
            /// </summary>
            public const string KEY_Seperator = "Seperator";

            /// <summary>
            /// 参数设置
            /// </summary>
            public const string KEY_tbParaNew = "tbParaNew";

            /// <summary>
            /// 作废
            /// </summary>
            public const string KEY_tbCancel = "tbCancel";

            /// <summary>
            /// 追踪
            /// </summary>
            public const string KEY_tbTrack = "tbTrack";

            /// <summary>
            /// 上游单据
            /// </summary>
            public const string KEY_tbNew_MFG = "tbNew_MFG";

            /// <summary>
            /// 上查
            /// </summary>
            public const string KEY_tbTrackUp = "tbTrackUp";

            /// <summary>
            /// 下查
            /// </summary>
            public const string KEY_tbTrackDown = "tbTrackDown";

            /// <summary>
            /// 反写
            /// </summary>
            public const string KEY_tbPush = "tbPush";

            /// <summary>
            /// 审批流程
            /// </summary>
            public const string KEY_tbShowFlowChart = "tbShowFlowChart";

            /// <summary>
            /// 工作流图
            /// </summary>
            public const string KEY_tbWorkFlowChart = "tbWorkflowchart";

            /// <summary>
            /// 序列号查看
            /// </summary>
            public const string KEY_tbViewSN = "tbViewSN";

            /// <summary>
            /// 分隔符_1
            /// </summary>
            public const string KEY_Seperator_1 = "Seperator_1";

            /// <summary>
            /// 凭证
            /// </summary>
            public const string KEY_tbVoucher = "tbVoucher";

            /// <summary>
            /// 查看业务凭证
            /// </summary>
            public const string KEY_tbViewBizVoucher = "tbViewBizVoucher";

            /// <summary>
            /// 查看账务凭证
            /// </summary>
            public const string KEY_tbViewGlVoucher = "tbViewGlVoucher";

            /// <summary>
            /// 条码打印
            /// </summary>
            public const string KEY_tbBarcodePrint = "tbBarcodePrint";

        }
        /// <summary>
        /// Button keys of the line-grid toolbar. The "1"-suffixed keys are separate buttons that
        /// sit beside the unsuffixed ones under the same captions.
        /// </summary>
        public static class CONST_FMenu_FEntity
        {
            /// <summary>
            /// 工具栏
            /// </summary>
            public const string KEY_ToolBar = "ToolBar";

            /// <summary>
            /// 插行
            /// </summary>
            public const string KEY_tbInsertEntry = "tbInsertEntry";

            /// <summary>
            /// 删行
            /// </summary>
            public const string KEY_tbDeleteEntry = "tbDeleteEntry";

            /// <summary>
            /// 批填充
            /// </summary>
            public const string KEY_tbBatchFill = "tbBatchFill";

            /// <summary>
            /// 新增列表
            /// </summary>
            public const string KEY_tbNewList = "tbNewList";

            /// <summary>
            /// 新增行
            /// </summary>
            public const string KEY_tbNewEntry = "tbNewEntry";

            /// <summary>
            /// 复制行
            /// </summary>
            public const string KEY_tbCopyEntryRow = "tbCopyEntryRow";

            /// <summary>
            /// 上移
            /// </summary>
            public const string KEY_tbMoveUp = "tbMoveUp";

            /// <summary>
            /// 下移
            /// </summary>
            public const string KEY_tbMoveDown = "tbMoveDown";

            /// <summary>
            /// 查询
            /// </summary>
            public const string KEY_tbESplitBussinessQuery = "tbESplitBussinessQuery";

            /// <summary>
            /// 即时库存
            /// </summary>
            public const string KEY_tbQueryStock = "tbQueryStock";

            /// <summary>
            /// 批号管理
            /// </summary>
            public const string KEY_tbLotMaster = "tbLotMaster";

            /// <summary>
            /// 扫描
            /// </summary>
            public const string KEY_tbScan = "tbScan";

            /// <summary>
            /// 新增(分组)
            /// </summary>
            public const string KEY_tbSplitNew = "tbSplitNew";

            /// <summary>
            /// 新增行
            /// </summary>
            public const string KEY_tbNewEntry1 = "tbNewEntry1";

            /// <summary>
            /// 插行
            /// </summary>
            public const string KEY_tbInsertEntry1 = "tbInsertEntry1";

            /// <summary>
            /// 复制行
            /// </summary>
            public const string KEY_tbCopyEntryRow1 = "tbCopyEntryRow1";

            /// <summary>
            /// 生成批号
            /// </summary>
            public const string KEY_tbGenLot = "tbGenLot";

            /// <summary>
            /// 联动复制行
            /// </summary>
            public const string KEY_tbAssociatedCopyLine = "tbAssociatedCopyLine";

            /// <summary>
            /// 分隔符
            /// </summary>
            public const string KEY_Seperator = "Seperator";

            /// <summary>
            /// 分隔符_1
            /// </summary>
            public const string KEY_Seperator_1 = "Seperator_1";
        }

        /// <summary>
        /// Button keys of the serial-number grid toolbar.
        /// </summary>
        public static class CONST_FMenu_FSerialSubEntity
        {
            /// <summary>
            /// 工具栏
            /// </summary>
            public const string KEY_ToolBar = "ToolBar";

            /// <summary>
            /// 新增序列号
            /// </summary>
            public const string KEY_tbNewSerial = "tbNewSerial";

            /// <summary>
            /// 删除序列号
            /// </summary>
            public const string KEY_tbDelSerial = "tbDelSerial";

            /// <summary>
            /// 选择SN码
            /// </summary>
            public const string KEY_tbSelSN = "tbSelSN";

            /// <summary>
            /// 生成序列号
            /// </summary>
            public const string KEY_tbGenSN = "tbGenSN";

            /// <summary>
            /// 查看序列号主档
            /// </summary>
            public const string KEY_tbViewMainFile = "tbViewMainFile";
        }
    }
}
