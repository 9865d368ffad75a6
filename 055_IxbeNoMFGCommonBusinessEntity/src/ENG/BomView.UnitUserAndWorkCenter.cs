/*
 * Typed read-only views over DynamicObject rows, nested in BomView, for a unit with its conversion
 * rates and unit group, a user and a work center. Each class registers its DynamicProperty
 * descriptors in static field initializers against a type object held on BomView, pairing a
 * property name and CLR type with a column alias. Getters read the value from base.DataEntity and
 * cast it, and implicit operators let a raw DynamicObject be used wherever a view is expected. The
 * registrations rely on the BomView type objects already being set when a nested class is first
 * touched.
 */
#region
using System;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Metadata;

#endregion



// ReSharper disable UseNullPropagation
// ReSharper disable PossibleNullReferenceException
namespace IxbeNo.MFG.Common.BusinessEntity.ENG
{
    public partial class BomView : Kingdee.BOS.Core.Util.NameNumberMasterIdView
    {
        /// <summary>
        /// View of a unit row exposing its key, quantity precision, rounding mode, conversion rates
        /// and unit group.
        /// </summary>
        public class UNIT : Kingdee.BOS.Core.Util.NameNumberMasterIdView
        {

            #region Constructor
            public UNIT(DynamicObject obj) : base(obj)
            {
            }
            #endregion
            #region Fields

            /// <summary>
            /// Id is registered with a true constructor argument to SimplePropertyAttribute, unlike
            /// the other simple fields here; WORKCENTER's Id is registered the same way.
            /// </summary>
            public static readonly DynamicProperty IdProperty = BomView.UNITType.RegisterSimpleProperty("Id", typeof(System.Int64), null, false, new SimplePropertyAttribute(true){Alias = "FUNITID"});
            public static readonly DynamicProperty PrecisionProperty = BomView.UNITType.RegisterSimpleProperty("Precision", typeof(System.Int64), null, false, new SimplePropertyAttribute(){Alias = "FPRECISION"});
            public static readonly DynamicProperty RoundTypeProperty = BomView.UNITType.RegisterSimpleProperty("RoundType", typeof(System.String), null, false, new SimplePropertyAttribute(){Alias = "FROUNDTYPE"});
            /// <summary>
            /// Collection property whose elements are typed by UNITCONVERTRATEType; the private
            /// field below caches the typed wrapper built over it.
            /// </summary>
            public static readonly DynamicProperty UNITCONVERTRATEListProperty = BomView.UNITType.RegisterCollectionProperty("UNITCONVERTRATE", BomView.UNITCONVERTRATEType);
            private DynamicObjectViewCollection<BomView.UNITCONVERTRATE> _UNITCONVERTRATEList;
            /// <summary>
            /// The DbIgnoreAttribute marks the complex unit-group object itself, while the stored
            /// group key is read through UnitGroupId_Id, which has its own column alias.
            /// </summary>
            public static readonly DynamicProperty UnitGroupIdProperty = BomView.UNITType.RegisterComplexProperty("UnitGroupId", BomView.BD_UNITGROUPType, false, new DbIgnoreAttribute());
            public static readonly DynamicProperty UnitGroupId_IdProperty = BomView.UNITType.RegisterSimpleProperty("UnitGroupId_Id", typeof(System.Int64), null, false, new SimplePropertyAttribute(){Alias = "FUNITGROUPID"});
            #endregion
            #region Properties
            /// <summary>
            /// ID
            /// </summary>
            public System.Int64 Id
            {
                get
                {
                    // Unboxing cast, so the stored value must be a boxed Int64; a null value
                    // throws instead of giving zero.
                    return (System.Int64)(IdProperty.GetValue(base.DataEntity));
                }
            }
            /// <summary>
            /// 数量精度
            /// </summary>
            public System.Int64 Precision
            {
                get
                {
                    // Same unboxing rule as Id: a missing precision value throws rather than
                    // reading as zero.
                    return (System.Int64)(PrecisionProperty.GetValue(base.DataEntity));
                }
            }
            /// <summary>
            /// 取整方式
            /// </summary>
            public System.String RoundType
            {
                get
                {
                    // A reference cast, so a null rounding mode comes back as null without an
                    // exception.
                    return (System.String)(RoundTypeProperty.GetValue(base.DataEntity));
                }
            }
            /// <summary>
            /// 换算率
            /// </summary>
            public DynamicObjectViewCollection<BomView.UNITCONVERTRATE> UNITCONVERTRATEList
            {
                get
                {
                    // The wrapper is built on the first call and returned on every later call
                    // without reading the property again, so all callers share one wrapper
                    // instance.
                    this._UNITCONVERTRATEList = this._UNITCONVERTRATEList ?? new DynamicObjectViewCollection<BomView.UNITCONVERTRATE>((DynamicObjectCollection)UNITCONVERTRATEListProperty.GetValue(base.DataEntity));
                    return this._UNITCONVERTRATEList;
                }
            }
            /// <summary>
            /// 计量单位组
            /// </summary>
            public BomView.BD_UNITGROUP UnitGroupId
            {
                get
                {
                    // The value is first cast to DynamicObject so that BD_UNITGROUP's conversion
                    // from DynamicObject applies. The result is not cached, unlike
                    // UNITCONVERTRATEList.
                    return (BomView.BD_UNITGROUP)(DynamicObject)(UnitGroupIdProperty.GetValue(base.DataEntity));
                }
            }
            /// <summary>
            /// 计量单位组
            /// </summary>
            public System.Int64 UnitGroupId_Id
            {
                get
                {
                    // Reads the group key directly, so a caller does not have to resolve the
                    // complex UnitGroupId object.
                    return (System.Int64)(UnitGroupId_IdProperty.GetValue(base.DataEntity));
                }
            }
            #endregion
            #region Operators
            /// <summary>
            /// Null maps to null so a missing reference stays null instead of becoming a view over
            /// nothing; any other object is wrapped without its type being checked.
            /// </summary>
            public static implicit operator UNIT(DynamicObject obj)
            {
                if (obj == null)
                    return null;
                return new UNIT(obj);
            }
            #endregion

        }
        /// <summary>
        /// Conversion-rate row view deriving from IdView rather than NameNumberMasterIdView, and
        /// exposing only the conversion type on top of its base.
        /// </summary>
        public class UNITCONVERTRATE : Kingdee.BOS.Core.Util.IdView
        {

            #region Constructor
            public UNITCONVERTRATE(DynamicObject obj) : base(obj)
            {
            }
            #endregion
            #region Fields

            /// <summary>
            /// 折算方式
            /// </summary>
            public static readonly DynamicProperty ConvertTypeProperty = BomView.UNITCONVERTRATEType.RegisterSimpleProperty("ConvertType", typeof(System.String), null, false, new SimplePropertyAttribute(){Alias = "FCONVERTTYPE"});
            #endregion
            #region Properties
            /// <summary>
            /// 折算方式
            /// </summary>
            public System.String ConvertType
            {
                get
                {
                    // A null conversion type is returned as null.
                    return (System.String)(ConvertTypeProperty.GetValue(base.DataEntity));
                }
            }
            #endregion
            #region Operators
            /// <summary>
            /// Same null-preserving wrap as UNIT's operator, used when rows of the rate collection
            /// are read as UNITCONVERTRATE.
            /// </summary>
            public static implicit operator UNITCONVERTRATE(DynamicObject obj)
            {
                if (obj == null)
                    return null;
                return new UNITCONVERTRATE(obj);
            }
            #endregion

        }
        /// <summary>
        /// User view adding the display name and the account string to its IdView base.
        /// </summary>
        public class User : Kingdee.BOS.Core.Util.IdView
        {

            #region Constructor
            public User(DynamicObject obj) : base(obj)
            {
            }
            #endregion
            #region Fields

            public static readonly DynamicProperty NameProperty = BomView.UserType.RegisterSimpleProperty("Name", typeof(System.String), null, false, new SimplePropertyAttribute(){Alias = "FNAME"});
            public static readonly DynamicProperty UserAccountProperty = BomView.UserType.RegisterSimpleProperty("UserAccount", typeof(System.String), null, false, new SimplePropertyAttribute(){Alias = "FUSERACCOUNT"});
            #endregion
            #region Properties
            /// <summary>
            /// 姓名
            /// </summary>
            public System.String Name
            {
                get
                {
                    // Both string getters return null, not an empty string, when the underlying
                    // value is null.
                    return (System.String)(NameProperty.GetValue(base.DataEntity));
                }
            }
            /// <summary>
            /// 用户账号
            /// </summary>
            public System.String UserAccount
            {
                get
                {
                    return (System.String)(UserAccountProperty.GetValue(base.DataEntity));
                }
            }
            #endregion
            #region Operators
            public static implicit operator User(DynamicObject obj)
            {
                if (obj == null)
                    return null;
                return new User(obj);
            }
            #endregion

        }
        /// <summary>
        /// Work-center view whose Id maps to the FID column, whereas UNIT's Id maps to FUNITID.
        /// </summary>
        public class WORKCENTER : Kingdee.BOS.Core.Util.NameNumberMasterIdView
        {

            #region Constructor
            public WORKCENTER(DynamicObject obj) : base(obj)
            {
            }
            #endregion
            #region Fields

            /// <summary>
            /// FFormId is registered as a plain string column aliased FFORMID.
            /// </summary>
            public static readonly DynamicProperty FFormIdProperty = BomView.WORKCENTERType.RegisterSimpleProperty("FFormId", typeof(System.String), null, false, new SimplePropertyAttribute(){Alias = "FFORMID"});
            public static readonly DynamicProperty IdProperty = BomView.WORKCENTERType.RegisterSimpleProperty("Id", typeof(System.Int64), null, false, new SimplePropertyAttribute(true){Alias = "FID"});
            #endregion
            #region Properties
            /// <summary>
            /// FFormId
            /// </summary>
            public System.String FFormId
            {
                get
                {
                    return (System.String)(FFormIdProperty.GetValue(base.DataEntity));
                }
            }
            /// <summary>
            /// ID
            /// </summary>
            public System.Int64 Id
            {
                get
                {
                    // Unboxing cast, so a work center without a stored Id throws on read.
                    return (System.Int64)(IdProperty.GetValue(base.DataEntity));
                }
            }
            #endregion
            #region Operators
            /// <summary>
            /// Wraps without checking the object's type, so a row of another entity type becomes a
            /// WORKCENTER view, and its getters fail only when a property is read.
            /// </summary>
            public static implicit operator WORKCENTER(DynamicObject obj)
            {
                if (obj == null)
                    return null;
                return new WORKCENTER(obj);
            }
            #endregion

        }
    }
}
