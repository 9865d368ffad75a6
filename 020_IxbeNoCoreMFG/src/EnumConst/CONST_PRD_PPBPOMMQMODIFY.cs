/*
 * Holds the string names for one form's head, one control, its entry grid and its toolbar, grouped
 * into nested static classes so callers write names like CONST_FEntity.KEY_FQty instead of raw
 * literals. No type here has logic or state, and every member is a public const String. C# copies
 * const values into each calling assembly at compile time, so changing a value here means
 * rebuilding every project that uses it. Most grid fields come as a pair: a KEY_ value starting
 * with F, and an ORM_ value that is the same text without that F.
 */
using System;

namespace IxbeNo.Core.MFG.EnumConst
{
    public static class CONST_PRD_PPBPOMMQMODIFY
    {
        /// <summary>
        /// Head-level names. ENTITY_FBillHead holds the key "FBillHead", and the second constant is
        /// a separate identifier that must be used exactly as written.
        /// </summary>
        public static class CONST_FBillHead
        {
            /// <summary>
            /// 基础资料动态对象标识
            /// </summary>
            public const String ENTITY_FBillHead = "FBillHead";
            /// <summary>
            /// Unlike the grid constants below, this value has no KEY_ partner, so there is no
            /// matching F-prefixed form to derive it from.
            /// </summary>
            public const String ENTITY_ORM_Kd5067104b56ad6a2 = "Kd5067104b56ad6a2";
        }

        /// <summary>
        /// Holds the only control key. The constant name has a double underscore, but the value
        /// "_Bill" has just one.
        /// </summary>
        public static class CONST_FControl
        {
            /// <summary>
            /// 来源单据体标识
            /// </summary>
            public const String KEY__Bill = "_Bill";
        }

        /// <summary>
        /// Follows the same F-prefix rule as the field pairs: ENTITY_FEntity is "FEntity" and
        /// ENTITY_ORM_Entity is "Entity".
        /// </summary>
        public static class CONST_FEntity
        {
            /// <summary>
            /// 单据体动态集合属性
            /// </summary>
            public const String ENTITY_FEntity = "FEntity";
            public const String ENTITY_ORM_Entity = "Entity";
            /// <summary>
            /// The row identity fields sit together here: ROWID, PARENTROWID and ROWEXPANDTYPE each
            /// have a KEY_ form and an ORM_ form.
            /// </summary>
            public const String KEY_FROWID = "FROWID";
            public const String KEY_FSeq = "FSeq";
            /// <summary>
            /// The selection flag follows the pair rule too: KEY_FIsSelect is "FIsSelect" and
            /// ORM_IsSelect is "IsSelect".
            /// </summary>
            public const String KEY_FIsSelect = "FIsSelect";
            public const String ORM_IsSelect = "IsSelect";
            public const String ORM_ROWID = "ROWID";
            /// <summary>
            /// 父级行ID
            /// </summary>
            public const String KEY_FPARENTROWID = "FPARENTROWID";
            public const String ORM_PARENTROWID = "PARENTROWID";
            public const String KEY_FROWEXPANDTYPE = "FROWEXPANDTYPE";
            public const String ORM_ROWEXPANDTYPE = "ROWEXPANDTYPE";
            /// <summary>
            /// Keeps the all-capital spelling in both forms, "FBILLNO" and "BILLNO", unlike the
            /// mixed-case names around it.
            /// </summary>
            public const String KEY_FBILLNO = "FBILLNO";
            public const String ORM_BILLNO = "BILLNO";
            /// <summary>
            /// 替代组
            /// </summary>
            public const String KEY_FReplaceGroup = "FReplaceGroup";
            public const String ORM_ReplaceGroup = "ReplaceGroup";
            public const String KEY_FChildMaterialID = "FChildMaterialID";
            public const String ORM_ChildMaterialID = "ChildMaterialID";
            /// <summary>
            /// Reference fields get a third constant with an _Id suffix, for example
            /// ORM_ChildMaterialID_Id = "ChildMaterialID_Id". MaterialID, UnitID, BaseUnitID,
            /// ChildUnitID and ChildBaseUnitID follow the same three-constant pattern.
            /// </summary>
            public const String ORM_ChildMaterialID_Id = "ChildMaterialID_Id";
            /// <summary>
            /// 物料名称
            /// </summary>
            public const String KEY_FMaterialName = "FMaterialName";
            public const String ORM_MaterialName = "MaterialName";
            /// <summary>
            /// 规格型号
            /// </summary>
            public const String KEY_FMaterialModel = "FMaterialModel";
            public const String ORM_MaterialModel = "MaterialModel";
            /// <summary>
            /// 用量类型
            /// </summary>
            public const String KEY_FMaterialType = "FMaterialType";
            public const String ORM_MaterialType = "MaterialType";
            /// <summary>
            /// 配料类型
            /// </summary>
            public const String KEY_FDosageType = "FDosageType";
            public const String ORM_DosageType = "DosageType";
            public const String KEY_FMaterialID = "FMaterialID";
            public const String ORM_MaterialID = "MaterialID";
            public const String ORM_MaterialID_Id = "MaterialID_Id";
            /// <summary>
            /// 分子单位名称
            /// </summary>
            public const String KEY_FUnitID = "FUnitID";
            public const String ORM_UnitID = "UnitID";
            public const String ORM_UnitID_Id = "UnitID_Id";
            /// <summary>
            /// 基本分子单位
            /// </summary>
            public const String KEY_FBaseUnitID = "FBaseUnitID";
            public const String ORM_BaseUnitID = "BaseUnitID";
            public const String ORM_BaseUnitID_Id = "BaseUnitID_Id";
            /// <summary>
            /// 分子用量
            /// </summary>
            public const String KEY_FUseRate = "FUseRate";
            public const String ORM_UseRate = "UseRate";
            /// <summary>
            /// 分子（父）
            /// </summary>
            public const String KEY_FNumerator = "FNumerator";
            /// <summary>
            /// The Numerator and Denominator pairs make one ratio. BaseNumerator and
            /// BASEDENOMINATOR repeat that ratio in base terms further down.
            /// </summary>
            public const String ORM_Numerator = "Numerator";
            /// <summary>
            /// 分母（子）
            /// </summary>
            public const String KEY_FDenominator = "FDenominator";
            public const String ORM_Denominator = "Denominator";
            /// <summary>
            /// 分母单位名称
            /// </summary>
            public const String KEY_FChildUnitID = "FChildUnitID";
            public const String ORM_ChildUnitID = "ChildUnitID";
            public const String ORM_ChildUnitID_Id = "ChildUnitID_Id";
            /// <summary>
            /// 基本分母单位
            /// </summary>
            public const String KEY_FChildBaseUnitID = "FChildBaseUnitID";
            public const String ORM_ChildBaseUnitID = "ChildBaseUnitID";
            public const String ORM_ChildBaseUnitID_Id = "ChildBaseUnitID_Id";
            /// <summary>
            /// 基本分子（父）
            /// </summary>
            public const String KEY_FBaseNumerator = "FBaseNumerator";
            public const String ORM_BaseNumerator = "BaseNumerator";
            /// <summary>
            /// 基本分母（子）
            /// </summary>
            public const String KEY_FBASEDENOMINATOR = "FBASEDENOMINATOR";
            /// <summary>
            /// The value "BASEDENOMINATOR" is all capitals, while its counterpart "BaseNumerator"
            /// is mixed case. Copy these values as written rather than building them from a
            /// neighbour's pattern.
            /// </summary>
            public const String ORM_BASEDENOMINATOR = "BASEDENOMINATOR";
            /// <summary>
            /// 定额固定损耗量
            /// </summary>
            public const String KEY_FFixScrapQty = "FFixScrapQty";
            public const String ORM_FixScrapQty = "FixScrapQty";
            /// <summary>
            /// The value ends in upper-case "QTY", while the non-base "FFixScrapQty" ends in "Qty".
            /// Both spellings must be kept as they are.
            /// </summary>
            public const String KEY_FBaseFixScrapQTY = "FBaseFixScrapQTY";
            public const String ORM_BaseFixScrapQTY = "BaseFixScrapQTY";
            /// <summary>
            /// 定额损耗率
            /// </summary>
            public const String KEY_FScrapRate = "FScrapRate";
            /// <summary>
            /// ScrapRate has just the KEY_ and ORM_ pair and no Base variant, unlike the quantities
            /// next to it.
            /// </summary>
            public const String ORM_ScrapRate = "ScrapRate";
            /// <summary>
            /// 定额必要耗用量=定额用量
            /// </summary>
            public const String KEY_FMustQty = "FMustQty";
            public const String ORM_MustQty = "MustQty";
            /// <summary>
            /// From FixScrapQty through Qty, each quantity has four constants: KEY_F&lt;Name&gt;,
            /// ORM_&lt;Name&gt;, KEY_FBase&lt;Name&gt; and ORM_Base&lt;Name&gt;. For example,
            /// StdQty yields "FStdQty", "StdQty", "FBaseStdQty" and "BaseStdQty".
            /// </summary>
            public const String KEY_FBaseMustQty = "FBaseMustQty";
            public const String ORM_BaseMustQty = "BaseMustQty";
            /// <summary>
            /// 标准耗用
            /// </summary>
            public const String KEY_FStdQty = "FStdQty";
            public const String ORM_StdQty = "StdQty";
            public const String KEY_FBaseStdQty = "FBaseStdQty";
            public const String ORM_BaseStdQty = "BaseStdQty";
            /// <summary>
            /// 需求量（标准耗用+未领数）
            /// </summary>
            public const String KEY_FNeedQty = "FNeedQty";
            public const String ORM_NeedQty = "NeedQty";
            public const String KEY_FBaseNeedQty = "FBaseNeedQty";
            public const String ORM_BaseNeedQty = "BaseNeedQty";
            /// <summary>
            /// 实际消耗量
            /// </summary>
            public const String KEY_FConsumeQty = "FConsumeQty";
            public const String ORM_ConsumeQty = "ConsumeQty";
            public const String KEY_FBaseConsumeQty = "FBaseConsumeQty";
            public const String ORM_BaseConsumeQty = "BaseConsumeQty";
            /// <summary>
            /// WipQty follows the same four-constant pattern even though it has no descriptive
            /// comment.
            /// </summary>
            public const String KEY_FWipQty = "FWipQty";
            public const String ORM_WipQty = "WipQty";
            public const String KEY_FBaseWipQty = "FBaseWipQty";
            public const String ORM_BaseWipQty = "BaseWipQty";
            public const String KEY_FQty = "FQty";
            public const String ORM_Qty = "Qty";
            public const String KEY_FBaseQty = "FBaseQty";
            public const String ORM_BaseQty = "BaseQty";
            /// <summary>
            /// The last fields, IsGetScrap, PPBOMID, PPBOMEntryId, Group and IsLock, each have only
            /// a KEY_ and an ORM_ constant, with no Base or _Id form.
            /// </summary>
            public const String KEY_FIsGetScrap = "FIsGetScrap";
            public const String ORM_IsGetScrap = "IsGetScrap";
            /// <summary>
            /// Both constants keep the upper-case "PPBOMID", while the entry-level pair uses
            /// "PPBOMEntryId", so the two are spelled differently and are not interchangeable.
            /// </summary>
            public const String KEY_FPPBOMID = "FPPBOMID";
            public const String ORM_PPBOMID = "PPBOMID";
            public const String KEY_FPPBOMEntryId = "FPPBOMEntryId";
            public const String ORM_PPBOMEntryId = "PPBOMEntryId";
            public const String KEY_FGroup = "FGroup";
            public const String ORM_Group = "Group";
            public const String KEY_FIsLock = "FIsLock";
            public const String ORM_IsLock = "IsLock";
        }

        /// <summary>
        /// Toolbar and button keys. Unlike the grid fields, these values have no F prefix and no
        /// ORM_ counterpart, and each name after KEY_ is exactly its value, for example
        /// KEY_tbDelEntryRow = "tbDelEntryRow".
        /// </summary>
        public static class CONST_FMenuBill
        {
            /// <summary>
            /// 快捷菜单
            /// </summary>
            public const String KEY_ToolBar = "ToolBar";
            /// <summary>
            /// 返回数据
            /// </summary>
            public const String KEY_tbReturnData = "tbReturnData";
            /// <summary>
            /// 冻结事件
            /// </summary>
            public const String KEY_tbFreezeColumn = "tbFreezeColumn";
            /// <summary>
            /// 删除当前行
            /// </summary>
            public const String KEY_tbDelEntryRow = "tbDelEntryRow";
        }

    }
}
