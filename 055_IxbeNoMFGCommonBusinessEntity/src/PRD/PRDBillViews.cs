// Views of the production bills 080 reads (PRD_PickMtrl, PRD_PrepareMtrl, PRD_MOChange) — written in the
// style of 055's PRD/MoBillView.cs: name-based accessors over the bill's data object (the ORM names are the view's
// property names, as the callers write them); they convert from and back to DynamicObject. Member types follow the callers.
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.MFG.Common.BusinessEntity.PRD
{

    /// <summary>
    /// Wraps a pick bill's data object. No header fields are defined here and there is no row list,
    /// so the class carries only the two conversions and the nested row view. Both implicit
    /// operators turn null into null. A caller can therefore assign a possibly-null DynamicObject
    /// to a PickBillView variable, and back, without a check, but must test the view for null
    /// before touching DataEntity.
    /// </summary>
    public class PickBillView : DynamicObjectView4Model
    {
        /// <summary>
        /// The object goes to DynamicObjectView4Model. Every accessor below reads and writes
        /// through the DataEntity that the base exposes, so the view holds no field values of its
        /// own.
        /// </summary>
        public PickBillView(DynamicObject obj) : base(obj) { }

        /// <summary>
        /// This constructor also passes a form model to the base. No accessor in this file reads
        /// the model, so the choice of constructor matters only to the base class.
        /// </summary>
        public PickBillView(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

        /// <summary>
        /// Each conversion builds a new view instance. Converting the same object twice gives two
        /// distinct views, so compare their DataEntity rather than the views themselves when
        /// checking identity.
        /// </summary>
        public static implicit operator PickBillView(DynamicObject obj)
        {
            return obj == null ? null : new PickBillView(obj);
        }

        /// <summary>
        /// Converting back returns DataEntity. A null view yields null instead of throwing a
        /// NullReferenceException.
        /// </summary>
        public static implicit operator DynamicObject(PickBillView view)
        {
            return view == null ? null : view.DataEntity;
        }

        /// <summary>
        /// Row view for a pick bill row. PickBillView has no list property, so callers get the row
        /// DynamicObjects some other way and convert each one through the implicit operator below.
        /// </summary>
        public class Entity : DynamicObjectView4Model
        {
            public Entity(DynamicObject obj) : base(obj) { }

            public Entity(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

            public static implicit operator Entity(DynamicObject obj)
            {
                return obj == null ? null : new Entity(obj);
            }

            public static implicit operator DynamicObject(Entity view)
            {
                return view == null ? null : view.DataEntity;
            }

                /// <summary>
                /// Every numeric getter follows one rule: null or DBNull reads as the type's
                /// default, and anything else goes through Convert. For example, DBNull gives 0, a
                /// boxed int 42 gives 42L, and a non-numeric string throws FormatException. A 0
                /// result therefore cannot tell an empty field from a real zero.
                /// </summary>
                public long MaterialId_Id
                {
                    get { return this.DataEntity["MaterialId_Id"] == null || this.DataEntity["MaterialId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["MaterialId_Id"]); }
                    set { this.DataEntity["MaterialId_Id"] = value; }
                }

                /// <summary>
                /// Returns null when the value is absent or is not a DynamicObject, because the
                /// as-cast yields null for any other type. Otherwise it returns a fresh
                /// MoBillSplitRowView.MATERIAL over that object. The setter writes only the
                /// MaterialId key. MaterialId_Id is a separate key and keeps its old value unless
                /// it is set through its own property.
                /// </summary>
                public MoBillSplitRowView.MATERIAL MaterialId
                {
                    get { DynamicObject o = this.DataEntity["MaterialId"] as DynamicObject; return o == null ? null : new MoBillSplitRowView.MATERIAL(o); }
                    set { this.DataEntity["MaterialId"] = value == null ? null : value.DataEntity; }
                }

                /// <summary>
                /// The setter stores a boxed long. After a write, the raw key holds an Int64
                /// whatever type it held before.
                /// </summary>
                public long UnitId_Id
                {
                    get { return this.DataEntity["UnitId_Id"] == null || this.DataEntity["UnitId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["UnitId_Id"]); }
                    set { this.DataEntity["UnitId_Id"] = value; }
                }

                /// <summary>
                /// A result of 0 carries no unit: it means either the value was empty or it really
                /// was 0. The view does no lookup to tell these apart.
                /// </summary>
                public long BaseUnitId_Id
                {
                    get { return this.DataEntity["BaseUnitId_Id"] == null || this.DataEntity["BaseUnitId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["BaseUnitId_Id"]); }
                    set { this.DataEntity["BaseUnitId_Id"] = value; }
                }

                /// <summary>
                /// StockUnitId_Id and StockActualQty are separate keys. The view does not keep them
                /// in step, and each setter writes only its own key.
                /// </summary>
                public long StockUnitId_Id
                {
                    get { return this.DataEntity["StockUnitId_Id"] == null || this.DataEntity["StockUnitId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["StockUnitId_Id"]); }
                    set { this.DataEntity["StockUnitId_Id"] = value; }
                }

                /// <summary>
                /// Reads 0 when the row has no value. This getter alone cannot show whether a
                /// secondary unit is absent or just unset.
                /// </summary>
                public long SecUnitId_Id
                {
                    get { return this.DataEntity["SecUnitId_Id"] == null || this.DataEntity["SecUnitId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SecUnitId_Id"]); }
                    set { this.DataEntity["SecUnitId_Id"] = value; }
                }

                /// <summary>
                /// Convert.ToDecimal accepts any IConvertible. A boxed double 1.5 becomes 1.5m and
                /// DBNull becomes 0m. A double outside decimal's range throws OverflowException.
                /// </summary>
                public decimal ActualQty
                {
                    get { return this.DataEntity["ActualQty"] == null || this.DataEntity["ActualQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["ActualQty"]); }
                    set { this.DataEntity["ActualQty"] = value; }
                }

                /// <summary>
                /// Setting ActualQty does not recompute StockActualQty or SecActualQty. A caller
                /// that changes one quantity must write the others itself if they have to agree.
                /// </summary>
                public decimal StockActualQty
                {
                    get { return this.DataEntity["StockActualQty"] == null || this.DataEntity["StockActualQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["StockActualQty"]); }
                    set { this.DataEntity["StockActualQty"] = value; }
                }

                /// <summary>
                /// Empty cells read as 0m, so summing this property across rows counts them as
                /// zero.
                /// </summary>
                public decimal SecActualQty
                {
                    get { return this.DataEntity["SecActualQty"] == null || this.DataEntity["SecActualQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["SecActualQty"]); }
                    set { this.DataEntity["SecActualQty"] = value; }
                }
        }
    }

    /// <summary>
    /// View over the prepare-material bill, with text and id fields on the header and four entry
    /// collections, each with its own nested row view. Unlike the pick view, it exposes the rows
    /// directly through the List properties, which wrap the DynamicObjectCollection stored under a
    /// fixed key.
    /// </summary>
    public class PrepareMtrlBillView : DynamicObjectView4Model
    {
        public PrepareMtrlBillView(DynamicObject obj) : base(obj) { }

        public PrepareMtrlBillView(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

        /// <summary>
        /// Same null-preserving conversion as the other views: a null DynamicObject gives a null
        /// view, not an empty one.
        /// </summary>
        public static implicit operator PrepareMtrlBillView(DynamicObject obj)
        {
            return obj == null ? null : new PrepareMtrlBillView(obj);
        }

        public static implicit operator DynamicObject(PrepareMtrlBillView view)
        {
            return view == null ? null : view.DataEntity;
        }

            /// <summary>
            /// String getters return null, not an empty string, when the value is missing. A
            /// non-string value passes through Convert.ToString, so a boxed 7 reads as "7".
            /// </summary>
            public string BillNo
            {
                get { return this.DataEntity["BillNo"] == null || this.DataEntity["BillNo"] is DBNull ? null : Convert.ToString(this.DataEntity["BillNo"]); }
                set { this.DataEntity["BillNo"] = value; }
            }

            /// <summary>
            /// The organisation id follows the default rule and reads 0 when missing.
            /// </summary>
            public long PrdOrgId_Id
            {
                get { return this.DataEntity["PrdOrgId_Id"] == null || this.DataEntity["PrdOrgId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["PrdOrgId_Id"]); }
                set { this.DataEntity["PrdOrgId_Id"] = value; }
            }

            /// <summary>
            /// Reads as text whatever type is stored. The setter stores the string as given, null
            /// included.
            /// </summary>
            public string BusinessType
            {
                get { return this.DataEntity["BusinessType"] == null || this.DataEntity["BusinessType"] is DBNull ? null : Convert.ToString(this.DataEntity["BusinessType"]); }
                set { this.DataEntity["BusinessType"] = value; }
            }

            /// <summary>
            /// The key is spelled MaterialScopy and is used exactly as written. Renaming the
            /// property leaves the key alone, and editing the key string would read a different
            /// field.
            /// </summary>
            public string MaterialScopy
            {
                get { return this.DataEntity["MaterialScopy"] == null || this.DataEntity["MaterialScopy"] is DBNull ? null : Convert.ToString(this.DataEntity["MaterialScopy"]); }
                set { this.DataEntity["MaterialScopy"] = value; }
            }

            /// <summary>
            /// PriorityType is a string on the header, separate from the int Priority on each row.
            /// Nothing here links the two.
            /// </summary>
            public string PriorityType
            {
                get { return this.DataEntity["PriorityType"] == null || this.DataEntity["PriorityType"] is DBNull ? null : Convert.ToString(this.DataEntity["PriorityType"]); }
                set { this.DataEntity["PriorityType"] = value; }
            }

            /// <summary>
            /// Boolean getters return false for null and DBNull, and the &amp;&amp; chain stops
            /// before Convert, so Convert.ToBoolean never sees DBNull. A stored 1 reads true and 0
            /// reads false. A string is accepted only if it is "True" or "False" in any letter
            /// case; any other string throws FormatException. The key Analysised is used as
            /// written.
            /// </summary>
            public bool Analysised
            {
                get { return this.DataEntity["Analysised"] != null && !(this.DataEntity["Analysised"] is DBNull) && Convert.ToBoolean(this.DataEntity["Analysised"]); }
                set { this.DataEntity["Analysised"] = value; }
            }

            /// <summary>
            /// Each read builds a new DynamicObjectViewCollection, so a loop should read the
            /// property once and keep the result. When the "Entity" key is missing or does not hold
            /// a DynamicObjectCollection, the getter wraps a new empty collection whose parent is
            /// this bill. It does not store that collection under "Entity".
            /// </summary>
            public DynamicObjectViewCollection<Entity> EntityList
            {
                get { return new DynamicObjectViewCollection<Entity>((this.DataEntity["Entity"] as DynamicObjectCollection) ?? new DynamicObjectCollection(null, this.DataEntity)); }
            }

            /// <summary>
            /// Same pattern for the PrepareMatrlPPbomlEntity rows. With the key missing the list is
            /// empty, and a foreach over it does nothing.
            /// </summary>
            public DynamicObjectViewCollection<PrepareMatrlPPbomlEntity> PrepareMatrlPPbomlEntityList
            {
                get { return new DynamicObjectViewCollection<PrepareMatrlPPbomlEntity>((this.DataEntity["PrepareMatrlPPbomlEntity"] as DynamicObjectCollection) ?? new DynamicObjectCollection(null, this.DataEntity)); }
            }

            /// <summary>
            /// The rows are wrapped in a view class with no fields. This list gives typed iteration
            /// and conversions only, and values must be read through each row's DataEntity.
            /// </summary>
            public DynamicObjectViewCollection<PrepareMatrlLackEntity> PrepareMatrlLackEntityList
            {
                get { return new DynamicObjectViewCollection<PrepareMatrlLackEntity>((this.DataEntity["PrepareMatrlLackEntity"] as DynamicObjectCollection) ?? new DynamicObjectCollection(null, this.DataEntity)); }
            }

            /// <summary>
            /// The key and class name spell "Preparemtrl" with a lower-case m. The string must
            /// match the stored key exactly as written.
            /// </summary>
            public DynamicObjectViewCollection<PreparemtrlStockEntity> PreparemtrlStockEntityList
            {
                get { return new DynamicObjectViewCollection<PreparemtrlStockEntity>((this.DataEntity["PreparemtrlStockEntity"] as DynamicObjectCollection) ?? new DynamicObjectCollection(null, this.DataEntity)); }
            }

        /// <summary>
        /// Row view of the prepare bill's main entry, obtained through EntityList.
        /// </summary>
        public class Entity : DynamicObjectView4Model
        {
            public Entity(DynamicObject obj) : base(obj) { }

            public Entity(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

            public static implicit operator Entity(DynamicObject obj)
            {
                return obj == null ? null : new Entity(obj);
            }

            public static implicit operator DynamicObject(Entity view)
            {
                return view == null ? null : view.DataEntity;
            }

                /// <summary>
                /// Seq is read as int. Convert.ToInt32 throws OverflowException for a stored value
                /// beyond Int32 range, such as a long of 3000000000.
                /// </summary>
                public int Seq
                {
                    get { return this.DataEntity["Seq"] == null || this.DataEntity["Seq"] is DBNull ? default(int) : Convert.ToInt32(this.DataEntity["Seq"]); }
                    set { this.DataEntity["Seq"] = value; }
                }

                /// <summary>
                /// Reads 0 when empty. The PrepareMatrlPPbomlEntity rows expose a key with the same
                /// name, and each view reads only its own row's value.
                /// </summary>
                public long MoEntryId
                {
                    get { return this.DataEntity["MoEntryId"] == null || this.DataEntity["MoEntryId"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["MoEntryId"]); }
                    set { this.DataEntity["MoEntryId"] = value; }
                }

                /// <summary>
                /// The key here is UnitID_Id with a capital D, unlike UnitId_Id on the pick and
                /// feed rows. The string is passed to the indexer exactly as written.
                /// </summary>
                public long UnitID_Id
                {
                    get { return this.DataEntity["UnitID_Id"] == null || this.DataEntity["UnitID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["UnitID_Id"]); }
                    set { this.DataEntity["UnitID_Id"] = value; }
                }

                /// <summary>
                /// The view does no unit conversion. BaseUnitId_Id and BaseUnitQty are stored and
                /// read independently.
                /// </summary>
                public long BaseUnitId_Id
                {
                    get { return this.DataEntity["BaseUnitId_Id"] == null || this.DataEntity["BaseUnitId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["BaseUnitId_Id"]); }
                    set { this.DataEntity["BaseUnitId_Id"] = value; }
                }

                /// <summary>
                /// Setting Qty leaves BaseUnitQty unchanged, because the two are separate keys with
                /// no link in this view.
                /// </summary>
                public decimal Qty
                {
                    get { return this.DataEntity["Qty"] == null || this.DataEntity["Qty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["Qty"]); }
                    set { this.DataEntity["Qty"] = value; }
                }

                /// <summary>
                /// Reads 0m when the value is null or DBNull.
                /// </summary>
                public decimal BaseUnitQty
                {
                    get { return this.DataEntity["BaseUnitQty"] == null || this.DataEntity["BaseUnitQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseUnitQty"]); }
                    set { this.DataEntity["BaseUnitQty"] = value; }
                }

                /// <summary>
                /// Date getters return null, not DateTime.MinValue, when the value is missing, so
                /// an unset date can be detected. A string value is parsed by Convert.ToDateTime
                /// using the current culture. The setter stores null for a null argument, not
                /// DBNull.
                /// </summary>
                public DateTime? PlanStartDate
                {
                    get { return this.DataEntity["PlanStartDate"] == null || this.DataEntity["PlanStartDate"] is DBNull ? (DateTime?)null : Convert.ToDateTime(this.DataEntity["PlanStartDate"]); }
                    set { this.DataEntity["PlanStartDate"] = value; }
                }

                /// <summary>
                /// Same nullable rule as PlanStartDate. A lifted comparison with a null operand
                /// yields false, so comparing the two dates needs a HasValue check on both.
                /// </summary>
                public DateTime? PlanFinishDate
                {
                    get { return this.DataEntity["PlanFinishDate"] == null || this.DataEntity["PlanFinishDate"] is DBNull ? (DateTime?)null : Convert.ToDateTime(this.DataEntity["PlanFinishDate"]); }
                    set { this.DataEntity["PlanFinishDate"] = value; }
                }

                /// <summary>
                /// An empty value reads as 0, so a sort on Priority puts empty rows together with
                /// rows that really hold 0.
                /// </summary>
                public int Priority
                {
                    get { return this.DataEntity["Priority"] == null || this.DataEntity["Priority"] is DBNull ? default(int) : Convert.ToInt32(this.DataEntity["Priority"]); }
                    set { this.DataEntity["Priority"] = value; }
                }

                /// <summary>
                /// Null when empty. The PPBom rows carry ManualRowIdS, which is a different key.
                /// </summary>
                public string ManualRowId
                {
                    get { return this.DataEntity["ManualRowId"] == null || this.DataEntity["ManualRowId"] is DBNull ? null : Convert.ToString(this.DataEntity["ManualRowId"]); }
                    set { this.DataEntity["ManualRowId"] = value; }
                }

                /// <summary>
                /// No trimming or case folding is done, so comparisons must match the stored text
                /// exactly.
                /// </summary>
                public string RowType
                {
                    get { return this.DataEntity["RowType"] == null || this.DataEntity["RowType"] is DBNull ? null : Convert.ToString(this.DataEntity["RowType"]); }
                    set { this.DataEntity["RowType"] = value; }
                }
        }

        /// <summary>
        /// Row view of the PrepareMatrlPPbomlEntity list. Besides its own fields it carries a
        /// MoEntryId key with the same name as the main entry's, plus a PPBomEntryId.
        /// </summary>
        public class PrepareMatrlPPbomlEntity : DynamicObjectView4Model
        {
            public PrepareMatrlPPbomlEntity(DynamicObject obj) : base(obj) { }

            public PrepareMatrlPPbomlEntity(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

            public static implicit operator PrepareMatrlPPbomlEntity(DynamicObject obj)
            {
                return obj == null ? null : new PrepareMatrlPPbomlEntity(obj);
            }

            public static implicit operator DynamicObject(PrepareMatrlPPbomlEntity view)
            {
                return view == null ? null : view.DataEntity;
            }

                /// <summary>
                /// A row that was never written reads as not selected, because null and DBNull give
                /// false.
                /// </summary>
                public bool Selected
                {
                    get { return this.DataEntity["Selected"] != null && !(this.DataEntity["Selected"] is DBNull) && Convert.ToBoolean(this.DataEntity["Selected"]); }
                    set { this.DataEntity["Selected"] = value; }
                }

                /// <summary>
                /// A null result means the value is missing. The getter never turns it into an
                /// empty string.
                /// </summary>
                public string RowId
                {
                    get { return this.DataEntity["RowId"] == null || this.DataEntity["RowId"] is DBNull ? null : Convert.ToString(this.DataEntity["RowId"]); }
                    set { this.DataEntity["RowId"] = value; }
                }

                /// <summary>
                /// Same string rule as RowId. Null and an empty string remain distinct results.
                /// </summary>
                public string ParentRowId
                {
                    get { return this.DataEntity["ParentRowId"] == null || this.DataEntity["ParentRowId"] is DBNull ? null : Convert.ToString(this.DataEntity["ParentRowId"]); }
                    set { this.DataEntity["ParentRowId"] = value; }
                }

                /// <summary>
                /// The key ManualRowIdS ends in a capital S and differs from ManualRowId on the
                /// main entry.
                /// </summary>
                public string ManualRowIdS
                {
                    get { return this.DataEntity["ManualRowIdS"] == null || this.DataEntity["ManualRowIdS"] is DBNull ? null : Convert.ToString(this.DataEntity["ManualRowIdS"]); }
                    set { this.DataEntity["ManualRowIdS"] = value; }
                }

                /// <summary>
                /// Read as a long, not as an enum, and 0 comes back when the value is empty.
                /// </summary>
                public long RowExpandType
                {
                    get { return this.DataEntity["RowExpandType"] == null || this.DataEntity["RowExpandType"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["RowExpandType"]); }
                    set { this.DataEntity["RowExpandType"] = value; }
                }

                /// <summary>
                /// Only the id lives under MaterialId_Id on this row. The referenced object is
                /// under MaterialIdSub, not MaterialId.
                /// </summary>
                public long MaterialId_Id
                {
                    get { return this.DataEntity["MaterialId_Id"] == null || this.DataEntity["MaterialId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["MaterialId_Id"]); }
                    set { this.DataEntity["MaterialId_Id"] = value; }
                }

                /// <summary>
                /// Reads the MaterialIdSub key. Its setter does not touch MaterialId_Id, so a write
                /// through only one of the two properties can leave the id and the wrapped object
                /// disagreeing.
                /// </summary>
                public MoBillSplitRowView.MATERIAL MaterialIdSub
                {
                    get { DynamicObject o = this.DataEntity["MaterialIdSub"] as DynamicObject; return o == null ? null : new MoBillSplitRowView.MATERIAL(o); }
                    set { this.DataEntity["MaterialIdSub"] = value == null ? null : value.DataEntity; }
                }

                /// <summary>
                /// Reads 0 when the row has no value, using the same default rule as the other id
                /// keys.
                /// </summary>
                public long AuxPropId_Id
                {
                    get { return this.DataEntity["AuxPropId_Id"] == null || this.DataEntity["AuxPropId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["AuxPropId_Id"]); }
                    set { this.DataEntity["AuxPropId_Id"] = value; }
                }

                /// <summary>
                /// The key uses the capitals MOUnitID_Id exactly as written, which differs from the
                /// UnitID_Id spelling on the main entry.
                /// </summary>
                public long MOUnitID_Id
                {
                    get { return this.DataEntity["MOUnitID_Id"] == null || this.DataEntity["MOUnitID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["MOUnitID_Id"]); }
                    set { this.DataEntity["MOUnitID_Id"] = value; }
                }

                /// <summary>
                /// Stored and read as text. Null comes back when the value is empty.
                /// </summary>
                public string IssueType
                {
                    get { return this.DataEntity["IssueType"] == null || this.DataEntity["IssueType"] is DBNull ? null : Convert.ToString(this.DataEntity["IssueType"]); }
                    set { this.DataEntity["IssueType"] = value; }
                }

                /// <summary>
                /// Read through Convert.ToString, so a numeric stored value would come back as its
                /// digit string.
                /// </summary>
                public string MaterialType
                {
                    get { return this.DataEntity["MaterialType"] == null || this.DataEntity["MaterialType"] is DBNull ? null : Convert.ToString(this.DataEntity["MaterialType"]); }
                    set { this.DataEntity["MaterialType"] = value; }
                }

                /// <summary>
                /// Reads false when empty, so a missing value and an explicit false look the same
                /// to callers.
                /// </summary>
                public bool IsKeyItem
                {
                    get { return this.DataEntity["IsKeyItem"] != null && !(this.DataEntity["IsKeyItem"] is DBNull) && Convert.ToBoolean(this.DataEntity["IsKeyItem"]); }
                    set { this.DataEntity["IsKeyItem"] = value; }
                }

                /// <summary>
                /// All rows with an empty value report 0. A caller grouping rows on ReplaceGroup
                /// therefore puts them together in one group.
                /// </summary>
                public long ReplaceGroup
                {
                    get { return this.DataEntity["ReplaceGroup"] == null || this.DataEntity["ReplaceGroup"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["ReplaceGroup"]); }
                    set { this.DataEntity["ReplaceGroup"] = value; }
                }

                /// <summary>
                /// Text value. Null when missing, never an empty string substituted by the getter.
                /// </summary>
                public string ReplacePolicy
                {
                    get { return this.DataEntity["ReplacePolicy"] == null || this.DataEntity["ReplacePolicy"] is DBNull ? null : Convert.ToString(this.DataEntity["ReplacePolicy"]); }
                    set { this.DataEntity["ReplacePolicy"] = value; }
                }

                /// <summary>
                /// PickedQty and BasePickedQty are independent keys. Setting one does not recompute
                /// the other.
                /// </summary>
                public decimal PickedQty
                {
                    get { return this.DataEntity["PickedQty"] == null || this.DataEntity["PickedQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["PickedQty"]); }
                    set { this.DataEntity["PickedQty"] = value; }
                }

                /// <summary>
                /// Reads 0m when empty, like the other decimal fields.
                /// </summary>
                public decimal BasePickedQty
                {
                    get { return this.DataEntity["BasePickedQty"] == null || this.DataEntity["BasePickedQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BasePickedQty"]); }
                    set { this.DataEntity["BasePickedQty"] = value; }
                }

                /// <summary>
                /// Reads 0 when empty. The setter stores a boxed long.
                /// </summary>
                public long PPBomEntryId
                {
                    get { return this.DataEntity["PPBomEntryId"] == null || this.DataEntity["PPBomEntryId"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["PPBomEntryId"]); }
                    set { this.DataEntity["PPBomEntryId"] = value; }
                }

                /// <summary>
                /// Same key name as MoEntryId on the main entry, but it reads this PPBom row's own
                /// value.
                /// </summary>
                public long MoEntryId
                {
                    get { return this.DataEntity["MoEntryId"] == null || this.DataEntity["MoEntryId"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["MoEntryId"]); }
                    set { this.DataEntity["MoEntryId"] = value; }
                }
        }

        /// <summary>
        /// Lack-entry rows have no typed fields. The class exists so that
        /// PrepareMatrlLackEntityList can be typed and rows can be converted both ways.
        /// </summary>
        public class PrepareMatrlLackEntity : DynamicObjectView4Model
        {
            public PrepareMatrlLackEntity(DynamicObject obj) : base(obj) { }

            public PrepareMatrlLackEntity(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

            public static implicit operator PrepareMatrlLackEntity(DynamicObject obj)
            {
                return obj == null ? null : new PrepareMatrlLackEntity(obj);
            }

            public static implicit operator DynamicObject(PrepareMatrlLackEntity view)
            {
                return view == null ? null : view.DataEntity;
            }
        }

        /// <summary>
        /// Stock-entry row view, which exposes a single id field.
        /// </summary>
        public class PreparemtrlStockEntity : DynamicObjectView4Model
        {
            public PreparemtrlStockEntity(DynamicObject obj) : base(obj) { }

            public PreparemtrlStockEntity(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

            public static implicit operator PreparemtrlStockEntity(DynamicObject obj)
            {
                return obj == null ? null : new PreparemtrlStockEntity(obj);
            }

            public static implicit operator DynamicObject(PreparemtrlStockEntity view)
            {
                return view == null ? null : view.DataEntity;
            }

                /// <summary>
                /// Reads 0 when the stock id is missing.
                /// </summary>
                public long StockId_Id
                {
                    get { return this.DataEntity["StockId_Id"] == null || this.DataEntity["StockId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["StockId_Id"]); }
                    set { this.DataEntity["StockId_Id"] = value; }
                }
        }
    }

    /// <summary>
    /// View over the MOCH bill. The header has two ids, and a nested Entity exists but there is no
    /// list property, so callers convert row DynamicObjects themselves.
    /// </summary>
    public class MOCHView : DynamicObjectView4Model
    {
        public MOCHView(DynamicObject obj) : base(obj) { }

        public MOCHView(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

        public static implicit operator MOCHView(DynamicObject obj)
        {
            return obj == null ? null : new MOCHView(obj);
        }

        public static implicit operator DynamicObject(MOCHView view)
        {
            return view == null ? null : view.DataEntity;
        }

            /// <summary>
            /// Reads 0 when empty. The same key name is read by PrepareMtrlBillView on its own
            /// object.
            /// </summary>
            public long PrdOrgId_Id
            {
                get { return this.DataEntity["PrdOrgId_Id"] == null || this.DataEntity["PrdOrgId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["PrdOrgId_Id"]); }
                set { this.DataEntity["PrdOrgId_Id"] = value; }
            }

            /// <summary>
            /// The key is WorkShopID_Id with these capitals. It reads 0 when empty.
            /// </summary>
            public long WorkShopID_Id
            {
                get { return this.DataEntity["WorkShopID_Id"] == null || this.DataEntity["WorkShopID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["WorkShopID_Id"]); }
                set { this.DataEntity["WorkShopID_Id"] = value; }
            }

        /// <summary>
        /// Row view for MOCH entries, built with the same conversion pair as the other row views.
        /// </summary>
        public class Entity : DynamicObjectView4Model
        {
            public Entity(DynamicObject obj) : base(obj) { }

            public Entity(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

            public static implicit operator Entity(DynamicObject obj)
            {
                return obj == null ? null : new Entity(obj);
            }

            public static implicit operator DynamicObject(Entity view)
            {
                return view == null ? null : view.DataEntity;
            }

                /// <summary>
                /// Int conversion that throws OverflowException for values beyond Int32 range.
                /// </summary>
                public int Seq
                {
                    get { return this.DataEntity["Seq"] == null || this.DataEntity["Seq"] is DBNull ? default(int) : Convert.ToInt32(this.DataEntity["Seq"]); }
                    set { this.DataEntity["Seq"] = value; }
                }

                /// <summary>
                /// ProductType is text, and nothing here maps it to any fixed set of values.
                /// </summary>
                public string ProductType
                {
                    get { return this.DataEntity["ProductType"] == null || this.DataEntity["ProductType"] is DBNull ? null : Convert.ToString(this.DataEntity["ProductType"]); }
                    set { this.DataEntity["ProductType"] = value; }
                }

                /// <summary>
                /// The id half of the material pair. It is written independently of the MaterialId
                /// object below.
                /// </summary>
                public long MaterialId_Id
                {
                    get { return this.DataEntity["MaterialId_Id"] == null || this.DataEntity["MaterialId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["MaterialId_Id"]); }
                    set { this.DataEntity["MaterialId_Id"] = value; }
                }

                /// <summary>
                /// The getter returns null when the stored value is not a DynamicObject. The setter
                /// leaves MaterialId_Id untouched.
                /// </summary>
                public MoBillSplitRowView.MATERIAL MaterialId
                {
                    get { DynamicObject o = this.DataEntity["MaterialId"] as DynamicObject; return o == null ? null : new MoBillSplitRowView.MATERIAL(o); }
                    set { this.DataEntity["MaterialId"] = value == null ? null : value.DataEntity; }
                }
        }
    }

    /// <summary>
    /// Feed bill view with the same conversions as the others and only a nested row view. Its rows
    /// match the pick rows except that they lack BaseUnitId_Id.
    /// </summary>
    public class FeedBillView : DynamicObjectView4Model
    {
        public FeedBillView(DynamicObject obj) : base(obj) { }

        public FeedBillView(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

        public static implicit operator FeedBillView(DynamicObject obj)
        {
            return obj == null ? null : new FeedBillView(obj);
        }

        public static implicit operator DynamicObject(FeedBillView view)
        {
            return view == null ? null : view.DataEntity;
        }

        /// <summary>
        /// Feed row view. Callers convert each row DynamicObject through the implicit operator,
        /// since the parent has no list property.
        /// </summary>
        public class Entity : DynamicObjectView4Model
        {
            public Entity(DynamicObject obj) : base(obj) { }

            public Entity(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

            public static implicit operator Entity(DynamicObject obj)
            {
                return obj == null ? null : new Entity(obj);
            }

            public static implicit operator DynamicObject(Entity view)
            {
                return view == null ? null : view.DataEntity;
            }

                /// <summary>
                /// Reads 0 when empty, the same rule as on the pick row.
                /// </summary>
                public long MaterialId_Id
                {
                    get { return this.DataEntity["MaterialId_Id"] == null || this.DataEntity["MaterialId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["MaterialId_Id"]); }
                    set { this.DataEntity["MaterialId_Id"] = value; }
                }

                /// <summary>
                /// Same as the pick row: the setter writes only MaterialId, not MaterialId_Id.
                /// </summary>
                public MoBillSplitRowView.MATERIAL MaterialId
                {
                    get { DynamicObject o = this.DataEntity["MaterialId"] as DynamicObject; return o == null ? null : new MoBillSplitRowView.MATERIAL(o); }
                    set { this.DataEntity["MaterialId"] = value == null ? null : value.DataEntity; }
                }

                /// <summary>
                /// The key is UnitId_Id in this casing, matching the pick row.
                /// </summary>
                public long UnitId_Id
                {
                    get { return this.DataEntity["UnitId_Id"] == null || this.DataEntity["UnitId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["UnitId_Id"]); }
                    set { this.DataEntity["UnitId_Id"] = value; }
                }

                /// <summary>
                /// Independent of StockActualQty. Neither setter updates the other key.
                /// </summary>
                public long StockUnitId_Id
                {
                    get { return this.DataEntity["StockUnitId_Id"] == null || this.DataEntity["StockUnitId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["StockUnitId_Id"]); }
                    set { this.DataEntity["StockUnitId_Id"] = value; }
                }

                public long SecUnitId_Id
                {
                    get { return this.DataEntity["SecUnitId_Id"] == null || this.DataEntity["SecUnitId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SecUnitId_Id"]); }
                    set { this.DataEntity["SecUnitId_Id"] = value; }
                }

                /// <summary>
                /// Reads 0m for null or DBNull. Other values go through Convert.ToDecimal.
                /// </summary>
                public decimal ActualQty
                {
                    get { return this.DataEntity["ActualQty"] == null || this.DataEntity["ActualQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["ActualQty"]); }
                    set { this.DataEntity["ActualQty"] = value; }
                }

                public decimal StockActualQty
                {
                    get { return this.DataEntity["StockActualQty"] == null || this.DataEntity["StockActualQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["StockActualQty"]); }
                    set { this.DataEntity["StockActualQty"] = value; }
                }

                /// <summary>
                /// No recomputation from ActualQty takes place. The value comes straight from its
                /// own key.
                /// </summary>
                public decimal SecActualQty
                {
                    get { return this.DataEntity["SecActualQty"] == null || this.DataEntity["SecActualQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["SecActualQty"]); }
                    set { this.DataEntity["SecActualQty"] = value; }
                }
        }
    }

    /// <summary>
    /// Return bill view, which only provides the conversions and a row view with one field.
    /// </summary>
    public class ReturnBillView : DynamicObjectView4Model
    {
        public ReturnBillView(DynamicObject obj) : base(obj) { }

        public ReturnBillView(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

        public static implicit operator ReturnBillView(DynamicObject obj)
        {
            return obj == null ? null : new ReturnBillView(obj);
        }

        public static implicit operator DynamicObject(ReturnBillView view)
        {
            return view == null ? null : view.DataEntity;
        }

        /// <summary>
        /// Return bill row view, reached by converting each row DynamicObject.
        /// </summary>
        public class Entity : DynamicObjectView4Model
        {
            public Entity(DynamicObject obj) : base(obj) { }

            public Entity(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

            public static implicit operator Entity(DynamicObject obj)
            {
                return obj == null ? null : new Entity(obj);
            }

            public static implicit operator DynamicObject(Entity view)
            {
                return view == null ? null : view.DataEntity;
            }

                /// <summary>
                /// Returns null when empty and the stored text otherwise. No comparison or mapping
                /// is done here.
                /// </summary>
                public string SrcBillType
                {
                    get { return this.DataEntity["SrcBillType"] == null || this.DataEntity["SrcBillType"] is DBNull ? null : Convert.ToString(this.DataEntity["SrcBillType"]); }
                    set { this.DataEntity["SrcBillType"] = value; }
                }
        }
    }

    /// <summary>
    /// CVA bill view, exposing three row lists whose row views declare no fields. The lists give
    /// typed iteration, and values are read through each row's DataEntity.
    /// </summary>
    public class CVABillView : DynamicObjectView4Model
    {
        public CVABillView(DynamicObject obj) : base(obj) { }

        public CVABillView(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

        public static implicit operator CVABillView(DynamicObject obj)
        {
            return obj == null ? null : new CVABillView(obj);
        }

        public static implicit operator DynamicObject(CVABillView view)
        {
            return view == null ? null : view.DataEntity;
        }

            /// <summary>
            /// Each read wraps the collection under "Entity" anew. If the key is missing, an empty
            /// collection parented to this bill is wrapped and not stored back.
            /// </summary>
            public DynamicObjectViewCollection<Entity> EntityList
            {
                get { return new DynamicObjectViewCollection<Entity>((this.DataEntity["Entity"] as DynamicObjectCollection) ?? new DynamicObjectCollection(null, this.DataEntity)); }
            }

            /// <summary>
            /// Same rule for the StockEntity key: a new wrapper on every read and an empty list
            /// when the key is missing.
            /// </summary>
            public DynamicObjectViewCollection<StockEntity> StockEntityList
            {
                get { return new DynamicObjectViewCollection<StockEntity>((this.DataEntity["StockEntity"] as DynamicObjectCollection) ?? new DynamicObjectCollection(null, this.DataEntity)); }
            }

            /// <summary>
            /// Same rule for the MOEntity key.
            /// </summary>
            public DynamicObjectViewCollection<MOEntity> MOEntityList
            {
                get { return new DynamicObjectViewCollection<MOEntity>((this.DataEntity["MOEntity"] as DynamicObjectCollection) ?? new DynamicObjectCollection(null, this.DataEntity)); }
            }

        /// <summary>
        /// Field-less row view, used only to type EntityList and convert rows.
        /// </summary>
        public class Entity : DynamicObjectView4Model
        {
            public Entity(DynamicObject obj) : base(obj) { }

            public Entity(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

            public static implicit operator Entity(DynamicObject obj)
            {
                return obj == null ? null : new Entity(obj);
            }

            public static implicit operator DynamicObject(Entity view)
            {
                return view == null ? null : view.DataEntity;
            }
        }

        /// <summary>
        /// Field-less row view behind StockEntityList.
        /// </summary>
        public class StockEntity : DynamicObjectView4Model
        {
            public StockEntity(DynamicObject obj) : base(obj) { }

            public StockEntity(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

            public static implicit operator StockEntity(DynamicObject obj)
            {
                return obj == null ? null : new StockEntity(obj);
            }

            public static implicit operator DynamicObject(StockEntity view)
            {
                return view == null ? null : view.DataEntity;
            }
        }

        /// <summary>
        /// Field-less row view behind MOEntityList. Reads go through DataEntity.
        /// </summary>
        public class MOEntity : DynamicObjectView4Model
        {
            public MOEntity(DynamicObject obj) : base(obj) { }

            public MOEntity(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

            public static implicit operator MOEntity(DynamicObject obj)
            {
                return obj == null ? null : new MOEntity(obj);
            }

            public static implicit operator DynamicObject(MOEntity view)
            {
                return view == null ? null : view.DataEntity;
            }
        }
    }

}
