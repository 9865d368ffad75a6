/*
 * Exposes one row of the BomExpand result entry as typed C# properties over a dynamic data entity.
 * The nested BomExpandResult view keeps no values of its own: each getter reads its field from
 * this.DataEntity through a matching property descriptor and casts the result. Each setter passes
 * that descriptor, a field key string, the entity and the new value to the inherited SetValue.
 * Referenced records such as units, organizations, stock, process and work calendar come in pairs:
 * a read-only record property and a writable _Id property holding its key. STOCKLOCID is the one
 * record property that can also be assigned.
 */
using System;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand
{
    /// <summary>
    /// BomExpand 视图
    /// </summary>
    public partial class BomExpandView : IdView
    {
        /// <summary>
        /// BomExpand.FTEST_ENTRYENTITY 视图对象
        /// </summary>
        public partial class BomExpandResult : IdView
        {
            /// <summary>
            /// 属性定义：父项单位
            /// </summary>
            public UNIT ParentUnitId
            {
                // Only a getter: the parent unit record cannot be assigned here, so callers change
                // it by writing ParentUnitId_Id, and this property returns whatever record the
                // entity holds for that field.
                get
                {
                    return (UNIT)ParentUnitIdProperty.GetValue(this.DataEntity);
                }
            }
            
            /// <summary>
            /// 属性定义：父项单位标识
            /// </summary>
            public Int64 ParentUnitId_Id
            {
                get
                {
                    // Unboxing to Int64 succeeds only when the stored value is a boxed long; a
                    // null or a boxed int throws instead, so an empty reference field still needs
                    // a numeric key such as 0 for this getter to work.
                    return (Int64)ParentUnitId_IdProperty.GetValue(this.DataEntity);
                }
                set
                {
                    // The descriptor and the key "FParentUnitId" are passed together and must keep
                    // naming the same field when either is renamed; the C# property name itself is
                    // not passed at all.
                    this.SetValue(ParentUnitId_IdProperty, "FParentUnitId", this.DataEntity, value);
                }
            }

            /// <summary>
            /// 属性定义：路线内码
            /// </summary>
            public string PathEntryId
            {
                get
                {
                    // The path entry value is kept as a string, not a numeric key, so a null
                    // stored value returns null here rather than throwing as the Int64 getters
                    // would.
                    return (string)PathEntryIdProperty.GetValue(this.DataEntity);
                }
                set
                {
                    this.SetValue(PathEntryIdProperty, "FPathEntryId", this.DataEntity, value);
                }
            }

            /// <summary>
            /// 属性定义：领料组织
            /// </summary>
            public Organization PickOrgId
            {
                get
                {
                    // Read-only like the other record properties; the pick organization is changed
                    // through PickOrgId_Id, which writes "FPickOrgId".
                    return (Organization)PickOrgIdProperty.GetValue(this.DataEntity);
                }
            }
            
            /// <summary>
            /// 属性定义：领料组织标识
            /// </summary>
            public Int64 PickOrgId_Id
            {
                get
                {
                    return (Int64)PickOrgId_IdProperty.GetValue(this.DataEntity);
                }
                set
                {
                    this.SetValue(PickOrgId_IdProperty, "FPickOrgId", this.DataEntity, value);
                }
            }

            // 属性定义：PositionArea
            /// <summary>
            /// 属性定义：PositionArea
            /// </summary>
            public string PositionNo
            {
                get
                {
                    // Getter and setter use the PositionNo descriptor and the key "FPositionNo",
                    // whatever the summary text above calls the field.
                    return (string)PositionNoProperty.GetValue(this.DataEntity);
                }
                set
                {
                    this.SetValue(PositionNoProperty, "FPositionNo", this.DataEntity, value);
                }
            }

            /// <summary>
            /// 属性定义：工序
            /// </summary>
            public ENG_PROCESS ProcessId
            {
                get
                {
                    // Returns the process record the entity holds for this row; with no setter,
                    // point the row at another process by assigning ProcessId_Id.
                    return (ENG_PROCESS)ProcessIdProperty.GetValue(this.DataEntity);
                }
            }
            
            /// <summary>
            /// 属性定义：工序标识
            /// </summary>
            public Int64 ProcessId_Id
            {
                get
                {
                    return (Int64)ProcessId_IdProperty.GetValue(this.DataEntity);
                }
                set
                {
                    this.SetValue(ProcessId_IdProperty, "FProcessId", this.DataEntity, value);
                }
            }

            /// <summary>
            /// 属性定义：用量
            /// </summary>
            public decimal Qty
            {
                get
                {
                    // Unboxed as decimal, so the field must store a decimal: a boxed double or int
                    // here throws InvalidCastException.
                    return (decimal)QtyProperty.GetValue(this.DataEntity);
                }
                set
                {
                    // No range check happens before SetValue, so zero or negative quantities are
                    // passed through unchanged.
                    this.SetValue(QtyProperty, "FQty", this.DataEntity, value);
                }
            }

            /// <summary>
            /// 属性定义：替代组
            /// </summary>
            public Int64 ReplaceGroup
            {
                get
                {
                    // The replacement group is read as a plain Int64 number; this view pairs no
                    // record property with it.
                    return (Int64)ReplaceGroupProperty.GetValue(this.DataEntity);
                }
                set
                {
                    this.SetValue(ReplaceGroupProperty, "FReplaceGroup", this.DataEntity, value);
                }
            }

            // 属性定义：ReplacePolicy
            /// <summary>
            /// 属性定义：ReplacePolicy
            /// </summary>
            public string ReplacePolicy
            {
                get
                {
                    return (string)ReplacePolicyProperty.GetValue(this.DataEntity);
                }
                set
                {
                    // ReplacePolicy and ReplaceType are free strings here; nothing in this view
                    // restricts them to a set of codes, so any text, including null, is handed to
                    // SetValue.
                    this.SetValue(ReplacePolicyProperty, "FReplacePolicy", this.DataEntity, value);
                }
            }

            /// <summary>
            /// 属性定义：替代优先级
            /// </summary>
            public Int64 ReplacePriority
            {
                get
                {
                    return (Int64)ReplacePriorityProperty.GetValue(this.DataEntity);
                }
                set
                {
                    // Priority is written as given; this property checks neither order nor
                    // uniqueness among rows that share a ReplaceGroup.
                    this.SetValue(ReplacePriorityProperty, "FReplacePriority", this.DataEntity, value);
                }
            }

            // 属性定义：ReplaceType
            /// <summary>
            /// 属性定义：ReplaceType
            /// </summary>
            public string ReplaceType
            {
                get
                {
                    return (string)ReplaceTypeProperty.GetValue(this.DataEntity);
                }
                set
                {
                    this.SetValue(ReplaceTypeProperty, "FReplaceType", this.DataEntity, value);
                }
            }

            /// <summary>
            /// 属性定义：物料清单ID
            /// </summary>
            public string RowId
            {
                get
                {
                    return (string)RowIdProperty.GetValue(this.DataEntity);
                }
                set
                {
                    // The key carries a trailing 2 ("FRowId2") that the property name lacks, as do
                    // several source, unit and calendar keys below; trace this field by its key,
                    // not by the property name.
                    this.SetValue(RowIdProperty, "FRowId2", this.DataEntity, value);
                }
            }

            /// <summary>
            /// 属性定义：损耗率(%)
            /// </summary>
            public decimal ScrapRate
            {
                get
                {
                    return (decimal)ScrapRateProperty.GetValue(this.DataEntity);
                }
                set
                {
                    // Stored exactly as passed with no percent conversion: writing 5 keeps 5, not
                    // 0.05, so writer and reader must agree on the scale.
                    this.SetValue(ScrapRateProperty, "FScrapRate", this.DataEntity, value);
                }
            }

            /// <summary>
            /// 属性定义：源单编号
            /// </summary>
            public string SrcBillNo
            {
                get
                {
                    return (string)SrcBillNoProperty.GetValue(this.DataEntity);
                }
                set
                {
                    // Writes under "FSrcBillNo2"; the source bill number, SrcEntryId, SrcInterId,
                    // SrcSeqNo and SrcFormId_Id are separate fields, and nothing here keeps them
                    // consistent with one another.
                    this.SetValue(SrcBillNoProperty, "FSrcBillNo2", this.DataEntity, value);
                }
            }

            // 属性定义：SrcEntryId
            /// <summary>
            /// 属性定义：SrcEntryId
            /// </summary>
            public Int64 SrcEntryId
            {
                get
                {
                    return (Int64)SrcEntryIdProperty.GetValue(this.DataEntity);
                }
                set
                {
                    this.SetValue(SrcEntryIdProperty, "FSrcEntryId2", this.DataEntity, value);
                }
            }

            /// <summary>
            /// 属性定义：源单类型
            /// </summary>
            public NeedTypeBill SrcFormId
            {
                get
                {
                    // The source form type record is read-only; its key is set through
                    // SrcFormId_Id.
                    return (NeedTypeBill)SrcFormIdProperty.GetValue(this.DataEntity);
                }
            }
            
            /// <summary>
            /// 属性定义：源单类型
            /// </summary>
            public string SrcFormId_Id
            {
                get
                {
                    // This key is a string rather than Int64, so an empty source form returns null
                    // instead of throwing on unboxing.
                    return (string)SrcFormId_IdProperty.GetValue(this.DataEntity);
                }
                set
                {
                    this.SetValue(SrcFormId_IdProperty, "FSrcFormId2", this.DataEntity, value);
                }
            }

            // 属性定义：SrcInterId
            /// <summary>
            /// 属性定义：SrcInterId
            /// </summary>
            public Int64 SrcInterId
            {
                get
                {
                    // Read as Int64 like SrcEntryId; a null stored value throws on unboxing, so an
                    // unset source still needs a numeric value.
                    return (Int64)SrcInterIdProperty.GetValue(this.DataEntity);
                }
                set
                {
                    this.SetValue(SrcInterIdProperty, "FSrcInterId2", this.DataEntity, value);
                }
            }

            // 属性定义：SrcSeqNo
            /// <summary>
            /// 属性定义：SrcSeqNo
            /// </summary>
            public Int64 SrcSeqNo
            {
                get
                {
                    return (Int64)SrcSeqNoProperty.GetValue(this.DataEntity);
                }
                set
                {
                    this.SetValue(SrcSeqNoProperty, "FSrcSeqNo2", this.DataEntity, value);
                }
            }

            /// <summary>
            /// 属性定义：生效日期
            /// </summary>
            public DateTime? StartDate
            {
                get
                {
                    // Nullable cast: an empty date comes back as null instead of throwing, unlike
                    // the Int64 and decimal getters.
                    return (DateTime?)StartDateProperty.GetValue(this.DataEntity);
                }
                set
                {
                    // Null is accepted and handed to SetValue; no check here keeps StartDate
                    // before SupplyDate.
                    this.SetValue(StartDateProperty, "FStartDate", this.DataEntity, value);
                }
            }

            /// <summary>
            /// 属性定义：仓库
            /// </summary>
            public BD_Stock STOCKID
            {
                get
                {
                    // The warehouse record is read-only; assign STOCKID_Id, which writes
                    // "FSTOCKID", to change it.
                    return (BD_Stock)STOCKIDProperty.GetValue(this.DataEntity);
                }
            }
            
            /// <summary>
            /// 属性定义：仓库
            /// </summary>
            public Int64 STOCKID_Id
            {
                get
                {
                    return (Int64)STOCKID_IdProperty.GetValue(this.DataEntity);
                }
                set
                {
                    this.SetValue(STOCKID_IdProperty, "FSTOCKID", this.DataEntity, value);
                }
            }

            /// <summary>
            /// 属性定义：仓位
            /// </summary>
            public BD_FLEXVALUESDETAIL STOCKLOCID
            {
                get
                {
                    // Unlike the other record properties, the bin location also has a setter,
                    // which writes the record object rather than its key.
                    return (BD_FLEXVALUESDETAIL)STOCKLOCIDProperty.GetValue(this.DataEntity);
                }
                set
                {
                    // Stores the wrapped DataEntity of the given view straight through the
                    // descriptor, bypassing SetValue, and null clears the reference; a non-null
                    // value that is not a DynamicObjectView makes the as-cast yield null and the
                    // DataEntity access throw NullReferenceException.
                    STOCKLOCIDProperty.SetValue(this.DataEntity, value == null ? null : (value as DynamicObjectView).DataEntity);
                }
            }
            
            /// <summary>
            /// 属性定义：仓位
            /// </summary>
            public Int64 STOCKLOCID_Id
            {
                get
                {
                    return (Int64)STOCKLOCID_IdProperty.GetValue(this.DataEntity);
                }
                set
                {
                    // Writes the bin location key through SetValue, the route the other _Id
                    // setters take, while the record setter above writes through the descriptor
                    // directly.
                    this.SetValue(STOCKLOCID_IdProperty, "FSTOCKLOCID", this.DataEntity, value);
                }
            }

            /// <summary>
            /// 属性定义：失效日期
            /// </summary>
            public DateTime? SupplyDate
            {
                get
                {
                    return (DateTime?)SupplyDateProperty.GetValue(this.DataEntity);
                }
                set
                {
                    // Nullable like StartDate: null is stored and is later read back as null.
                    this.SetValue(SupplyDateProperty, "FSupplyDate", this.DataEntity, value);
                }
            }

            // 属性定义：SupplyGroup
            /// <summary>
            /// 属性定义：SupplyGroup
            /// </summary>
            public Int64 SupplyGroup
            {
                get
                {
                    return (Int64)SupplyGroupProperty.GetValue(this.DataEntity);
                }
                set
                {
                    // The supply group is a plain Int64; this view pairs no record property with
                    // it.
                    this.SetValue(SupplyGroupProperty, "FSupplyGroup", this.DataEntity, value);
                }
            }

            // 属性定义：SupplyManagerEntryId
            /// <summary>
            /// 属性定义：SupplyManagerEntryId
            /// </summary>
            public Int64 SupplyManagerEntryId
            {
                get
                {
                    return (Int64)SupplyManagerEntryIdProperty.GetValue(this.DataEntity);
                }
                set
                {
                    // The supply manager entry id is written on its own; it is not checked against
                    // SupplyManagerId_Id here.
                    this.SetValue(SupplyManagerEntryIdProperty, "FSupplyManagerEntryId", this.DataEntity, value);
                }
            }

            /// <summary>
            /// 属性定义：保供方式
            /// </summary>
            public SUPPLYMANAGE SupplyManagerId
            {
                get
                {
                    // The supply manage record is read-only; change it through SupplyManagerId_Id,
                    // which writes "FSupplyManagerId".
                    return (SUPPLYMANAGE)SupplyManagerIdProperty.GetValue(this.DataEntity);
                }
            }
            
            /// <summary>
            /// 属性定义：保供方式
            /// </summary>
            public Int64 SupplyManagerId_Id
            {
                get
                {
                    return (Int64)SupplyManagerId_IdProperty.GetValue(this.DataEntity);
                }
                set
                {
                    this.SetValue(SupplyManagerId_IdProperty, "FSupplyManagerId", this.DataEntity, value);
                }
            }

            // 属性定义：SUPPLYMODE
            /// <summary>
            /// 属性定义：SUPPLYMODE
            /// </summary>
            public string SUPPLYMODE
            {
                get
                {
                    return (string)SUPPLYMODEProperty.GetValue(this.DataEntity);
                }
                set
                {
                    // Written as a free string under "FSUPPLYMODE"; no set of codes is enforced
                    // here.
                    this.SetValue(SUPPLYMODEProperty, "FSUPPLYMODE", this.DataEntity, value);
                }
            }

            /// <summary>
            /// 属性定义：发料组织
            /// </summary>
            public Organization SupplyOrgId
            {
                get
                {
                    // The supply organization record is read-only; SupplyOrgId_Id writes its key.
                    return (Organization)SupplyOrgIdProperty.GetValue(this.DataEntity);
                }
            }
            
            /// <summary>
            /// 属性定义：发料组织标识
            /// </summary>
            public Int64 SupplyOrgId_Id
            {
                get
                {
                    return (Int64)SupplyOrgId_IdProperty.GetValue(this.DataEntity);
                }
                set
                {
                    this.SetValue(SupplyOrgId_IdProperty, "FSupplyOrgId", this.DataEntity, value);
                }
            }

            /// <summary>
            /// 属性定义：替代比例(%)
            /// </summary>
            public decimal SupRate
            {
                get
                {
                    return (decimal)SupRateProperty.GetValue(this.DataEntity);
                }
                set
                {
                    // The same scale rule as ScrapRate applies: the value is stored as passed with
                    // no percent conversion.
                    this.SetValue(SupRateProperty, "FSupRate", this.DataEntity, value);
                }
            }

            // 属性定义：TimeUnit
            /// <summary>
            /// 属性定义：TimeUnit
            /// </summary>
            public string TimeUnit
            {
                get
                {
                    return (string)TimeUnitProperty.GetValue(this.DataEntity);
                }
                set
                {
                    // The time unit is a string field with key "FTimeUnit2", separate from the
                    // UNIT record exposed by UnitId.
                    this.SetValue(TimeUnitProperty, "FTimeUnit2", this.DataEntity, value);
                }
            }

            // 属性定义：TopEntryId
            /// <summary>
            /// 属性定义：TopEntryId
            /// </summary>
            public string TopEntryId
            {
                get
                {
                    return (string)TopEntryIdProperty.GetValue(this.DataEntity);
                }
                set
                {
                    // TopEntryId and TotalGroup are strings, so a null stored value reads back as
                    // null rather than throwing.
                    this.SetValue(TopEntryIdProperty, "FTopEntryId", this.DataEntity, value);
                }
            }

            // 属性定义：TotalGroup
            /// <summary>
            /// 属性定义：TotalGroup
            /// </summary>
            public string TotalGroup
            {
                get
                {
                    return (string)TotalGroupProperty.GetValue(this.DataEntity);
                }
                set
                {
                    this.SetValue(TotalGroupProperty, "FTotalGroup", this.DataEntity, value);
                }
            }

            /// <summary>
            /// 属性定义：单位标识
            /// </summary>
            public UNIT UnitId
            {
                get
                {
                    // The unit record is read-only; its key is written through UnitId_Id.
                    return (UNIT)UnitIdProperty.GetValue(this.DataEntity);
                }
            }
            
            /// <summary>
            /// 属性定义：单位标识
            /// </summary>
            public Int64 UnitId_Id
            {
                get
                {
                    return (Int64)UnitId_IdProperty.GetValue(this.DataEntity);
                }
                set
                {
                    // The key "FUnitID2" differs from the property name both in its suffix and in
                    // the capitalised ID, so it must be copied exactly wherever it is referenced.
                    this.SetValue(UnitId_IdProperty, "FUnitID2", this.DataEntity, value);
                }
            }

            /// <summary>
            /// 属性定义：工作日历
            /// </summary>
            public WorkCal WorkCalId
            {
                get
                {
                    // The work calendar record is read-only; assign WorkCalId_Id to change it.
                    return (WorkCal)WorkCalIdProperty.GetValue(this.DataEntity);
                }
            }
            
            /// <summary>
            /// 属性定义：工作日历
            /// </summary>
            public Int64 WorkCalId_Id
            {
                get
                {
                    return (Int64)WorkCalId_IdProperty.GetValue(this.DataEntity);
                }
                set
                {
                    // Writes the calendar key under "FWorkCalId2"; a null stored value would make
                    // the matching getter throw on unboxing.
                    this.SetValue(WorkCalId_IdProperty, "FWorkCalId2", this.DataEntity, value);
                }
            }
        }
    }
}
