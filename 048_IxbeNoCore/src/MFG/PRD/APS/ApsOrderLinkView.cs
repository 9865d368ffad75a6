/*
 * Wraps a demand-supply link DynamicObject in a typed, read-oriented view. A static constructor
 * builds one DynamicObjectType named OrderLink with IdView.IdViewType as its base and registers
 * eleven simple properties on it, each tied to an upper-case alias. The instance getters use those
 * static property handles to read values from the wrapped DataEntity and cast them. Demand, Src
 * and Supply each get an entry ID, a form ID and an inter ID, plus a base quantity and its unit.
 * An implicit conversion lets a DynamicObject be used wherever the view is expected.
 */
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using IxbeNo.Core.MFG.ENG.ParamOption;
using IxbeNo.Core.MFG.Common;

namespace IxbeNo.Core.MFG.PRD.APS
{
    /// <summary>
    /// 需求供给链接表DynamicObjectView实现
    /// </summary>
    public class ApsOrderLinkView : DynamicObjectView
    {
        /// <summary>
        /// 需求供给动态对象类型
        /// </summary>
        public static readonly DynamicObjectType ApsOrderLinkType;
        /// <summary>
        /// 需求单据ID，对应FDemandEntryID
        /// </summary>
        public static readonly DynamicProperty DemandEntryIDProperty;
        /// <summary>
        /// 需求单据体类型，对应FDemandFormID
        /// </summary>
        public static readonly DynamicProperty DemandFormIDProperty;
        /// <summary>
        /// 需求单据行ID，对应FDemandInterID
        /// </summary>
        public static readonly DynamicProperty DemandInterIDProperty;
        /// <summary>
        /// 供给单据ID，对应FSrcEntryID
        /// </summary>
        public static readonly DynamicProperty SrcEntryIDProperty;
        /// <summary>
        /// 供给单据体类型，对应FSrcFormID
        /// </summary>
        public static readonly DynamicProperty SrcFormIDProperty;
        /// <summary>
        /// 供给单据行ID，对应FSrcInterID
        /// </summary>
        public static readonly DynamicProperty SrcInterIDProperty;
        /// <summary>
        /// 供给单据ID，对应FSupplyEntryID
        /// </summary>
        public static readonly DynamicProperty SupplyEntryIDProperty;
        /// <summary>
        /// 供给单据体类型，对应FSupplyFormID
        /// </summary>
        public static readonly DynamicProperty SupplyFormIDProperty;
        /// <summary>
        /// 供给单据行ID，对应FSupplyInterID
        /// </summary>
        public static readonly DynamicProperty SupplyInterIDProperty;
        /// <summary>
        /// 供给数量，对应FBaseQty
        /// </summary>
        public static readonly DynamicProperty BaseSupplyQtyProperty;
        /// <summary>
        /// 供给数量单位ID，对应FBaseUnitID
        /// </summary>
        public static readonly DynamicProperty BaseSupplyUnitIDProperty;


        /// <summary>
        /// 隐式转换构造函数
        /// </summary>
        /// <param name="obj">需求供给链接表动态对象</param>
        /// <returns>需求供给链接表动态视图</returns>
        public static implicit operator ApsOrderLinkView(DynamicObject obj)
        {
            // Each conversion allocates a new view around the given object, so converting the same
            // object twice yields two view instances over the same data.
            return new ApsOrderLinkView(obj);
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="obj">需求供给链接表动态对象</param>
        public ApsOrderLinkView(DynamicObject obj)
            : base(obj)
        {
        }

        /// <summary>
        /// Runs once, before the first instance is made or any static member is used, so the type
        /// and every property handle exist before any getter runs; the readonly fields can be
        /// assigned only here.
        /// </summary>
        static ApsOrderLinkView()
        {
            ApsOrderLinkType = new DynamicObjectType("OrderLink", IdView.IdViewType, null, DataEntityTypeFlag.Class, new DataEntityTypeAttribute());

            // Each registration passes the property name, its CLR type, null, false, and an
            // attribute whose Alias holds the column name; for example DemandEntryID is a long
            // aliased FDEMANDENTRYID. The type chosen here must match the cast in the matching
            // getter.
            DemandEntryIDProperty = ApsOrderLinkType.RegisterSimpleProperty("DemandEntryID", typeof(long), null, false, new SimplePropertyAttribute() { Alias = "FDEMANDENTRYID" });
            // Form ID properties are registered with an _Id suffix and typed as string, while the
            // view exposes them as DemandFormID, SrcFormID and SupplyFormID.
            DemandFormIDProperty = ApsOrderLinkType.RegisterSimpleProperty("DemandFormID_Id", typeof(string), null, false, new SimplePropertyAttribute() { Alias = "FDEMANDFORMID" });
            // Inter IDs are registered as string, unlike the long entry IDs, and their getters
            // cast to string.
            DemandInterIDProperty = ApsOrderLinkType.RegisterSimpleProperty("DemandInterID", typeof(string), null, false, new SimplePropertyAttribute() { Alias = "FDEMANDINTERID" });
            SrcEntryIDProperty = ApsOrderLinkType.RegisterSimpleProperty("SrcEntryID", typeof(long), null, false, new SimplePropertyAttribute() { Alias = "FSRCENTRYID" });
            SrcFormIDProperty = ApsOrderLinkType.RegisterSimpleProperty("SrcFormID_Id", typeof(string), null, false, new SimplePropertyAttribute() { Alias = "FSRCFORMID" });
            SrcInterIDProperty = ApsOrderLinkType.RegisterSimpleProperty("SrcInterID", typeof(string), null, false, new SimplePropertyAttribute() { Alias = "FSRCINTERID" });
            SupplyEntryIDProperty = ApsOrderLinkType.RegisterSimpleProperty("SupplyEntryID", typeof(long), null, false, new SimplePropertyAttribute() { Alias = "FSUPPLYENTRYID" });
            SupplyFormIDProperty = ApsOrderLinkType.RegisterSimpleProperty("SupplyFormID_Id", typeof(string), null, false, new SimplePropertyAttribute() { Alias = "FSUPPLYFORMID" });
            SupplyInterIDProperty = ApsOrderLinkType.RegisterSimpleProperty("SupplyInterID", typeof(string), null, false, new SimplePropertyAttribute() { Alias = "FSUPPLYINTERID" });
            // The registered name BaseSupplyQty differs from its alias FBASEQTY; the value is held
            // as a decimal.
            BaseSupplyQtyProperty = ApsOrderLinkType.RegisterSimpleProperty("BaseSupplyQty", typeof(decimal), null, false, new SimplePropertyAttribute() { Alias = "FBASEQTY" });
            // Adding a property means registering it here and adding a static field and getter in
            // the same pattern.
            BaseSupplyUnitIDProperty = ApsOrderLinkType.RegisterSimpleProperty("BaseSupplyUnitID_Id", typeof(long), null, false, new SimplePropertyAttribute() { Alias = "FBASEUNITID" });
        }

        /// <summary>
        /// 需求单据ID，对应FDemandEntryID
        /// </summary>
        public long DemandEntryID
        {
            get
            {
                // The unboxing cast needs a boxed long; a null value or a boxed int throws instead
                // of converting.
                return (long)DemandEntryIDProperty.GetValue(this.DataEntity);
            }

            set
            {

            }
        }

        /// <summary>
        /// 需求单据体类型，对应FDemandFormID
        /// </summary>
        public string DemandFormID
        {
            get
            {
                // A string cast lets null through, so if the stored value is null this getter
                // returns null rather than throwing.
                return (string)DemandFormIDProperty.GetValue(this.DataEntity);
            }

            set
            {

            }
        }

        /// <summary>
        /// 需求单据行ID，对应FDemandInterID
        /// </summary>
        public string DemandInterID
        {
            get
            {
                return (string)DemandInterIDProperty.GetValue(this.DataEntity);
            }

            set
            {

            }
        }

        /// <summary>
        /// 供给单据ID，对应FSrcEntryID
        /// </summary>
        public long SrcEntryID
        {
            get
            {
                return (long)SrcEntryIDProperty.GetValue(this.DataEntity);
            }

            set
            {

            }
        }

        /// <summary>
        /// 供给单据体类型，对应FSrcFormID
        /// </summary>
        public string SrcFormID
        {
            get
            {
                return (string)SrcFormIDProperty.GetValue(this.DataEntity);
            }

            set
            {

            }
        }

        /// <summary>
        /// 供给单据行ID，对应FSrcInterID
        /// </summary>
        public string SrcInterID
        {
            get
            {
                return (string)SrcInterIDProperty.GetValue(this.DataEntity);
            }

            set
            {

            }
        }

        /// <summary>
        /// 供给单据ID，对应FSupplyEntryID
        /// </summary>
        public long SupplyEntryID
        {
            get
            {
                return (long)SupplyEntryIDProperty.GetValue(this.DataEntity);
            }

            set
            {

            }
        }

        /// <summary>
        /// 供给单据体类型，对应FSupplyFormID
        /// </summary>
        public string SupplyFormID
        {
            get
            {
                return (string)SupplyFormIDProperty.GetValue(this.DataEntity);
            }

            set
            {

            }
        }

        /// <summary>
        /// 供给单据行ID，对应FSupplyInterID
        /// </summary>
        public string SupplyInterID
        {
            get
            {
                return (string)SupplyInterIDProperty.GetValue(this.DataEntity);
            }

            set
            {

            }
        }

        /// <summary>
        /// 供给数量，对应FBaseQty
        /// </summary>
        public decimal BaseSupplyQty
        {
            get
            {
                // Unboxing needs a boxed decimal; a boxed double or int throws
                // InvalidCastException.
                return (decimal)BaseSupplyQtyProperty.GetValue(this.DataEntity);
            }

            set
            {

            }
        }

        /// <summary>
        /// 供给数量单位ID，对应FBaseUnitID
        /// </summary>
        public long BaseSupplyUnitID
        {
            get
            {
                // Like the other long getters, the stored value must be a boxed long for this cast
                // to succeed.
                return (long)BaseSupplyUnitIDProperty.GetValue(this.DataEntity);
            }

            set
            {

            }
        }
    }
}
