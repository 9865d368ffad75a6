/*
 * Defines read-only typed views, nested in BomExpandView, over ORM DynamicObject rows for material
 * purchase, quality, sale and stock data, demand type, organizations, manufacture policy, stock
 * flex items and supply management entries. Each class registers static DynamicProperty
 * descriptors on its metadata type. Scalar fields carry a column alias, and each reference is
 * registered twice: as a DbIgnore complex property and as a long _Id property bound to the column.
 * Views are obtained through implicit conversions from DynamicObject that turn null into null.
 * Every getter passes DataEntity to its descriptor's GetValue and casts the boxed result, and the
 * only cached value is one lazily built entry collection.
 */
using System;
using System.Data;

using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand
{
    /// <summary>
    /// 视图：BOM模拟展开视图
    /// </summary>
    public partial class BomExpandView : IdView
    {
        /// <summary>
        /// 采购间接视图
        /// </summary>
        public partial class MaterialPurchase : IdView
        {
            /// <summary>
            /// Runs once before MaterialPurchase is first used and fills its descriptors in three
            /// pairs: default vendor, purchaser and purchase unit. In each pair, the complex
            /// property is typed by BD_SupplierType, BD_BUYERType or BD_UNITType and is marked
            /// DbIgnore, so it has no column. The following long _Id property carries the column
            /// alias (FDEFAULTVENDORID, FPURCHASERID, FPURCHASEUNITID). The runtime finishes this
            /// constructor before any of these static fields can be read through the type.
            /// </summary>
            static MaterialPurchase()
            {
                // 默认供应商, 属性对象
                DefaultVendorProperty = MaterialPurchaseType.RegisterComplexProperty("DefaultVendor", BD_SupplierType, false,
                    new DbIgnoreAttribute());

                // 默认供应商, 数据库属性
                DefaultVendor_IdProperty = MaterialPurchaseType.RegisterSimpleProperty("DefaultVendor_Id", typeof(long), null, false,
                    new SimplePropertyAttribute
                    {
                        Alias = "FDEFAULTVENDORID"
                    });

                // 采购员, 属性对象
                PurchaserIdProperty = MaterialPurchaseType.RegisterComplexProperty("PurchaserId", BD_BUYERType, false,
                    new DbIgnoreAttribute());

                // 采购员, 数据库属性
                PurchaserId_IdProperty = MaterialPurchaseType.RegisterSimpleProperty("PurchaserId_Id", typeof(long), null, false,
                    new SimplePropertyAttribute
                    {
                        Alias = "FPURCHASERID"
                    });

                // 采购单位, 属性对象
                PurchaseUnitIDProperty = MaterialPurchaseType.RegisterComplexProperty("PurchaseUnitID", BD_UNITType, false,
                    new DbIgnoreAttribute());

                // 采购单位, 数据库属性
                PurchaseUnitID_IdProperty = MaterialPurchaseType.RegisterSimpleProperty("PurchaseUnitID_Id", typeof(long), null, false,
                    new SimplePropertyAttribute
                    {
                        Alias = "FPURCHASEUNITID"
                    });
            }
        }

        /// <summary>
        /// 质量部分视图
        /// </summary>
        public class MaterialQM : IdView
        {
            /// <summary>
            /// 是否进行来货检验, 属性对象
            /// </summary>
            public static readonly DynamicProperty CheckIncomingProperty = MaterialQMType.RegisterSimpleProperty("CheckIncoming", typeof(bool), null, false,
                new SimplePropertyAttribute
                {
                    Alias = "FCHECKINCOMING",
                    DbType = DbType.StringFixedLength
                });

            /// <summary>
            /// 是否进行成品检验, 属性对象
            /// </summary>
            public static readonly DynamicProperty CheckProductProperty = MaterialQMType.RegisterSimpleProperty("CheckProduct", typeof(bool), null, false,
                new SimplePropertyAttribute
                {
                    Alias = "FCHECKPRODUCT",
                    DbType = DbType.StringFixedLength
                });

            /// <summary>
            /// 强制转换, 如输入值为空, 则返回空
            /// </summary>
            public static implicit operator MaterialQM(DynamicObject obj)
            {
                // Null maps to null instead of to a wrapper around null, so a caller can test the
                // converted view directly. A non-null row is wrapped without checking which
                // metadata type it was built from.
                return (obj != null) ? new MaterialQM(obj) : null;
            }

            /// <summary>
            /// 构造
            /// </summary>
            public MaterialQM(DynamicObject obj) : base(obj)
            {
            }

            /// <summary>
            /// 是否进行来货检验
            /// </summary>
            public bool CheckIncoming
            {
                get
                {
                    // CheckIncoming is registered as bool but bound to a fixed-length string
                    // column (DbType.StringFixedLength), and converting between text and bool is
                    // left to the ORM. This unboxing cast throws if GetValue returns null or
                    // anything other than a bool.
                    return (bool)CheckIncomingProperty.GetValue(DataEntity);
                }
            }

            /// <summary>
            /// 是否进行成品检验
            /// </summary>
            public bool CheckProduct
            {
                get
                {
                    // Same storage rule as CheckIncoming: FCHECKPRODUCT is a fixed-length string
                    // column exposed as bool, and a null value makes the unboxing throw rather
                    // than read as false.
                    return (bool)CheckProductProperty.GetValue(DataEntity);
                }
            }
        }

        /// <summary>
        /// 销售部分视图
        /// </summary>
        public class MaterialSale : IdView
        {
            /// <summary>
            /// 销售默认单位, 属性对象
            /// </summary>
            public static readonly DynamicProperty SaleUnitIdProperty = MaterialSaleType.RegisterComplexProperty("SaleUnitId", BD_UNITType, false,
                new DbIgnoreAttribute());

            /// <summary>
            /// 销售默认单位, 数据库属性
            /// </summary>
            public static readonly DynamicProperty SaleUnitId_IdProperty = MaterialSaleType.RegisterSimpleProperty("SaleUnitId_Id", typeof(long), null, false,
                new SimplePropertyAttribute
                {
                    Alias = "FSALEUNITID"
                });

            /// <summary>
            /// 强制转换, 如输入值为空, 则返回空
            /// </summary>
            public static implicit operator MaterialSale(DynamicObject obj)
            {
                // Returns null for a null row, so a null input stays null for the caller instead
                // of becoming an empty view.
                return (obj != null) ? new MaterialSale(obj) : null;
            }

            /// <summary>
            /// 构造
            /// </summary>
            public MaterialSale(DynamicObject obj) : base(obj)
            {
            }

            /// <summary>
            /// 销售默认单位
            /// </summary>
            public BD_UNIT SaleUnitId
            {
                get
                {
                    // Reads the complex unit object, types it as DynamicObject, then converts it
                    // to the BD_UNIT view. This value comes from the referenced row held in
                    // DataEntity, while SaleUnitId_Id reads only the FSALEUNITID key, so the key
                    // can be read without the unit view.
                    return (BD_UNIT)(DynamicObject)SaleUnitIdProperty.GetValue(DataEntity);
                }
            }

            /// <summary>
            /// 销售默认单位
            /// </summary>
            public long SaleUnitId_Id
            {
                get
                {
                    // Unboxing to long needs a boxed long, so an absent key throws instead of
                    // yielding zero; a stored zero key is returned as zero.
                    return (long)SaleUnitId_IdProperty.GetValue(DataEntity);
                }
            }
        }

        /// <summary>
        /// 库存部分视图
        /// </summary>
        public class MaterialStock : IdView
        {
            /// <summary>
            /// 库存单位, 属性对象
            /// </summary>
            public static readonly DynamicProperty AuxUnitIDProperty = MaterialStockType.RegisterComplexProperty("AuxUnitID", BD_UNITType, false,
                new DbIgnoreAttribute());

            /// <summary>
            /// 库存单位, 数据库属性
            /// </summary>
            public static readonly DynamicProperty AuxUnitID_IdProperty = MaterialStockType.RegisterSimpleProperty("AuxUnitID_Id", typeof(long), null, false,
                new SimplePropertyAttribute
                {
                    Alias = "FAUXUNITID"
                });

            /// <summary>
            /// 是否为配比件, 属性对象
            /// </summary>
            public static readonly DynamicProperty IsExpParToFlotProperty = MaterialStockType.RegisterSimpleProperty("IsExpParToFlot", typeof(bool), null, false,
                new SimplePropertyAttribute
                {
                    Alias = "FISEXPPARTOFLOT",
                    DbType = DbType.StringFixedLength
                });

            /// <summary>
            /// 仓库默认单位, 属性对象
            /// </summary>
            public static readonly DynamicProperty StoreUnitIDProperty = MaterialStockType.RegisterComplexProperty("StoreUnitID", BD_UNITType, false,
                new DbIgnoreAttribute());

            /// <summary>
            /// 仓库默认单位, 数据库属性
            /// </summary>
            public static readonly DynamicProperty StoreUnitID_IdProperty = MaterialStockType.RegisterSimpleProperty("StoreUnitID_Id", typeof(long), null, false,
                new SimplePropertyAttribute
                {
                    Alias = "FSTOREUNITID"
                });

            /// <summary>
            /// 强制转换, 如输入值为空, 则返回空
            /// </summary>
            public static implicit operator MaterialStock(DynamicObject obj)
            {
                // Wraps a non-null row; null passes through as null.
                return (obj != null) ? new MaterialStock(obj) : null;
            }

            /// <summary>
            /// 构造
            /// </summary>
            public MaterialStock(DynamicObject obj) : base(obj)
            {
            }

            /// <summary>
            /// 库存单位
            /// </summary>
            public BD_UNIT AuxUnitID
            {
                get
                {
                    // AuxUnitID and StoreUnitID both resolve to BD_UNIT views but come from
                    // different descriptors and columns (FAUXUNITID and FSTOREUNITID), so the two
                    // units of one material can differ.
                    return (BD_UNIT)(DynamicObject)AuxUnitIDProperty.GetValue(DataEntity);
                }
            }

            /// <summary>
            /// 库存单位
            /// </summary>
            public long AuxUnitID_Id
            {
                get
                {
                    // Raw key from FAUXUNITID, read without touching the referenced unit row.
                    return (long)AuxUnitID_IdProperty.GetValue(DataEntity);
                }
            }

            /// <summary>
            /// 是否为配比件
            /// </summary>
            public bool IsExpParToFlot
            {
                get
                {
                    // Like the quality flags, FISEXPPARTOFLOT is a fixed-length string column
                    // presented as bool, and the unboxing cast throws on a null value.
                    return (bool)IsExpParToFlotProperty.GetValue(DataEntity);
                }
            }

            /// <summary>
            /// 仓库默认单位
            /// </summary>
            public BD_UNIT StoreUnitID
            {
                get
                {
                    // Same double cast as AuxUnitID, applied to the StoreUnitID complex property.
                    return (BD_UNIT)(DynamicObject)StoreUnitIDProperty.GetValue(DataEntity);
                }
            }

            /// <summary>
            /// 仓库默认单位
            /// </summary>
            public long StoreUnitID_Id
            {
                get
                {
                    // Raw key from FSTOREUNITID, unboxed as long.
                    return (long)StoreUnitID_IdProperty.GetValue(DataEntity);
                }
            }
        }

        /// <summary>
        /// 需求类型
        /// </summary>
        public class NeedTypeBill : NameNumberView
        {
            /// <summary>
            /// 属性对象
            /// </summary>
            public static readonly DynamicProperty IdProperty = NeedTypeBillType.RegisterSimpleProperty("Id", typeof(string), null, false,
                new SimplePropertyAttribute(true)
                {
                    Alias = "FBILLFORMID",
                    DbType = DbType.AnsiString
                });

            /// <summary>
            /// 强制转换, 如输入值为空, 则返回空
            /// </summary>
            public static implicit operator NeedTypeBill(DynamicObject obj)
            {
                // Null in, null out, as with the other conversions.
                return (obj != null) ? new NeedTypeBill(obj) : null;
            }

            /// <summary>
            /// 构造
            /// </summary>
            public NeedTypeBill(DynamicObject obj) : base(obj)
            {
            }

            /// <summary>
            /// ID
            /// </summary>
            public string Id
            {
                get
                {
                    // Unlike the other keyed views here, this key is a string, because FBILLFORMID
                    // is declared with DbType.AnsiString. The cast to string returns null for a
                    // null value instead of throwing.
                    return (string)IdProperty.GetValue(DataEntity);
                }
            }
        }

        /// <summary>
        /// 组织
        /// </summary>
        public class ORG_Organizations : NameNumberView
        {
            /// <summary>
            /// 属性对象
            /// </summary>
            public static readonly DynamicProperty IdProperty = ORG_OrganizationsType.RegisterSimpleProperty("Id", typeof(long), null, false,
                new SimplePropertyAttribute(true)
                {
                    Alias = "FOrgID"
                });

            /// <summary>
            /// 强制转换, 如输入值为空, 则返回空
            /// </summary>
            public static implicit operator ORG_Organizations(DynamicObject obj)
            {
                // Lets DemandOrgId and SupplyOrgId return their referenced row as an
                // ORG_Organizations view; a null row becomes null.
                return (obj != null) ? new ORG_Organizations(obj) : null;
            }

            /// <summary>
            /// 构造
            /// </summary>
            public ORG_Organizations(DynamicObject obj) : base(obj)
            {
            }

            /// <summary>
            /// ID
            /// </summary>
            public long Id
            {
                get
                {
                    // Key read from FOrgID, registered with SimplePropertyAttribute(true) like the
                    // other Id descriptors, and unboxed as long.
                    return (long)IdProperty.GetValue(DataEntity);
                }
            }
        }

        /// <summary>
        /// 组织
        /// </summary>
        public class Organization : NameNumberView
        {
            /// <summary>
            /// 属性对象
            /// </summary>
            public static readonly DynamicProperty IdProperty = OrganizationType.RegisterSimpleProperty("Id", typeof(long), null, false,
                new SimplePropertyAttribute(true)
                {
                    Alias = "FOrgID"
                });

            /// <summary>
            /// 强制转换, 如输入值为空, 则返回空
            /// </summary>
            public static implicit operator Organization(DynamicObject obj)
            {
                // Organization has the same shape and column alias as ORG_Organizations, but it
                // registers its key on OrganizationType, so each class reads through its own
                // descriptor.
                return (obj != null) ? new Organization(obj) : null;
            }

            /// <summary>
            /// 构造
            /// </summary>
            public Organization(DynamicObject obj) : base(obj)
            {
            }

            /// <summary>
            /// ID
            /// </summary>
            public long Id
            {
                get
                {
                    // Unboxes the FOrgID key as long; a null value throws.
                    return (long)IdProperty.GetValue(DataEntity);
                }
            }
        }

        /// <summary>
        /// 生产制造策略
        /// </summary>
        public class PLN_MANUFACTUREPOLICY : NameNumberView
        {
            /// <summary>
            /// 属性对象
            /// </summary>
            public static readonly DynamicProperty IdProperty = PLN_MANUFACTUREPOLICYType.RegisterSimpleProperty("Id", typeof(long), null, false,
                new SimplePropertyAttribute(true)
                {
                    Alias = "FID"
                });

            /// <summary>
            /// 强制转换, 如输入值为空, 则返回空
            /// </summary>
            public static implicit operator PLN_MANUFACTUREPOLICY(DynamicObject obj)
            {
                // Null stays null; any other row is wrapped as a manufacture policy view.
                return (obj != null) ? new PLN_MANUFACTUREPOLICY(obj) : null;
            }

            /// <summary>
            /// 构造
            /// </summary>
            public PLN_MANUFACTUREPOLICY(DynamicObject obj) : base(obj)
            {
            }

            /// <summary>
            /// ID
            /// </summary>
            public long Id
            {
                get
                {
                    // Key from FID, unboxed as long.
                    return (long)IdProperty.GetValue(DataEntity);
                }
            }
        }

        /// <summary>
        /// 库存辅助属性
        /// </summary>
        public class StockFlexItem : IdView
        {
            /// <summary>
            /// 辅助属性类别, 属性对象
            /// </summary>
            public static readonly DynamicProperty FlexIdProperty = StockFlexItemType.RegisterComplexProperty("FlexId", BOS_FLEXVALUEType, false,
                new DbIgnoreAttribute());

            /// <summary>
            /// 辅助属性类别, 数据库属性
            /// </summary>
            public static readonly DynamicProperty FlexId_IdProperty = StockFlexItemType.RegisterSimpleProperty("FlexId_Id", typeof(long), null, false,
                new SimplePropertyAttribute
                {
                    Alias = "FFLEXID"
                });

            /// <summary>
            /// 序号, 属性对象
            /// </summary>
            public static readonly DynamicProperty SeqProperty = StockFlexItemType.RegisterSimpleProperty("Seq", typeof(int), null, false,
                new SimplePropertyAttribute
                {
                    Alias = "FSeq"
                });

            /// <summary>
            /// 强制转换, 如输入值为空, 则返回空
            /// </summary>
            public static implicit operator StockFlexItem(DynamicObject obj)
            {
                // A null flex item row converts to null.
                return (obj != null) ? new StockFlexItem(obj) : null;
            }

            /// <summary>
            /// 构造
            /// </summary>
            public StockFlexItem(DynamicObject obj) : base(obj)
            {
            }

            /// <summary>
            /// 辅助属性类别
            /// </summary>
            public BOS_FLEXVALUE FlexId
            {
                get
                {
                    // Resolves the referenced flex value through the complex property registered
                    // with BOS_FLEXVALUEType, cast first to DynamicObject and then to the
                    // BOS_FLEXVALUE view.
                    return (BOS_FLEXVALUE)(DynamicObject)FlexIdProperty.GetValue(DataEntity);
                }
            }

            /// <summary>
            /// 辅助属性类别
            /// </summary>
            public long FlexId_Id
            {
                get
                {
                    // Raw FFLEXID key, read separately from the referenced flex value row.
                    return (long)FlexId_IdProperty.GetValue(DataEntity);
                }
            }

            /// <summary>
            /// 序号
            /// </summary>
            public int Seq
            {
                get
                {
                    // Seq is registered as int under FSeq, so the cast unboxes an int; a boxed
                    // long or null would throw.
                    return (int)SeqProperty.GetValue(DataEntity);
                }
            }
        }

        /// <summary>
        /// 供应管理
        /// </summary>
        public class SUPPLYMANAGE : NameNumberView
        {
            /// <summary>
            /// 需求组织, 属性对象
            /// </summary>
            public static readonly DynamicProperty DemandOrgIdProperty = SUPPLYMANAGEType.RegisterComplexProperty("DemandOrgId", ORG_OrganizationsType, false,
                new DbIgnoreAttribute());

            /// <summary>
            /// 需求组织, 数据库属性
            /// </summary>
            public static readonly DynamicProperty DemandOrgId_IdProperty = SUPPLYMANAGEType.RegisterSimpleProperty("DemandOrgId_Id", typeof(long), null, false,
                new SimplePropertyAttribute
                {
                    Alias = "FDEMANDORGID"
                });

            /// <summary>
            /// ID, 属性对象
            /// </summary>
            public static readonly DynamicProperty IdProperty = SUPPLYMANAGEType.RegisterSimpleProperty("Id", typeof(long), null, false,
                new SimplePropertyAttribute(true)
                {
                    Alias = "FID"
                });

            /// <summary>
            /// 供应组织行, 属性对象
            /// </summary>
            public static readonly DynamicProperty SUPPLYMANAGEENTRYListProperty = SUPPLYMANAGEType.RegisterCollectionProperty("SUPPLYMANAGEENTRY", SUPPLYMANAGEENTRYType, (Type)null, new object[0]);

            /// <summary>
            /// Cache for the entry collection wrapper: null until SUPPLYMANAGEENTRYList is first
            /// read, then reused for the life of this view.
            /// </summary>
            private DynamicObjectViewCollection<SUPPLYMANAGEENTRY> _SUPPLYMANAGEENTRYList;

            /// <summary>
            /// 强制转换, 如输入值为空, 则返回空
            /// </summary>
            public static implicit operator SUPPLYMANAGE(DynamicObject obj)
            {
                // Returns null for a null row, so an entry list can only be requested from a view
                // that wraps a real row.
                return (obj != null) ? new SUPPLYMANAGE(obj) : null;
            }

            /// <summary>
            /// 构造
            /// </summary>
            public SUPPLYMANAGE(DynamicObject obj) : base(obj)
            {
            }

            /// <summary>
            /// 需求组织
            /// </summary>
            public ORG_Organizations DemandOrgId
            {
                get
                {
                    // When no demand organization object is present, the cast hands null to
                    // ORG_Organizations' implicit operator, which returns null. DemandOrgId_Id,
                    // read from FDEMANDORGID, is a separate value and can still hold a key.
                    return (ORG_Organizations)(DynamicObject)DemandOrgIdProperty.GetValue(DataEntity);
                }
            }

            /// <summary>
            /// 需求组织
            /// </summary>
            public long DemandOrgId_Id
            {
                get
                {
                    // Raw demand organization key, unboxed as long, so a null value throws.
                    return (long)DemandOrgId_IdProperty.GetValue(DataEntity);
                }
            }

            /// <summary>
            /// ID
            /// </summary>
            public long Id
            {
                get
                {
                    // Header key FID, registered with SimplePropertyAttribute(true); entry rows
                    // are reached through SUPPLYMANAGEENTRYList, not looked up by this value.
                    return (long)IdProperty.GetValue(DataEntity);
                }
            }

            /// <summary>
            /// 供应组织行
            /// </summary>
            public DynamicObjectViewCollection<SUPPLYMANAGEENTRY> SUPPLYMANAGEENTRYList
            {
                get
                {
                    // The first read wraps the DynamicObjectCollection held by DataEntity, and
                    // later reads return the same wrapper, so it keeps pointing at the collection
                    // present at first access. Two reads on one view give the same object, while
                    // two views over the same row build two wrappers.
                    _SUPPLYMANAGEENTRYList = _SUPPLYMANAGEENTRYList ?? new DynamicObjectViewCollection<SUPPLYMANAGEENTRY>((DynamicObjectCollection)SUPPLYMANAGEENTRYListProperty.GetValue(DataEntity));
                    return _SUPPLYMANAGEENTRYList;
                }
            }
        }

        /// <summary>
        /// 供应组织行
        /// </summary>
        public partial class SUPPLYMANAGEENTRY : IdView
        {
            /// <summary>
            /// 转料比例, 属性对象
            /// </summary>
            public static readonly DynamicProperty FSUPRateProperty;

            /// <summary>
            /// 转产比例, 属性对象
            /// </summary>
            public static readonly DynamicProperty PRDRateProperty;

            /// <summary>
            /// 转采比例, 属性对象
            /// </summary>
            public static readonly DynamicProperty PurRateProperty;

            /// <summary>
            /// 序号, 属性对象
            /// </summary>
            public static readonly DynamicProperty SeqProperty;

            /// <summary>
            /// 转委外比例, 属性对象
            /// </summary>
            public static readonly DynamicProperty SubRateProperty;

            /// <summary>
            /// 供应组织, 属性对象
            /// </summary>
            public static readonly DynamicProperty SupplyOrgIdProperty;

            /// <summary>
            /// 供应组织, 数据库属性
            /// </summary>
            public static readonly DynamicProperty SupplyOrgId_IdProperty;

            /// <summary>
            /// 供应类型, 属性对象
            /// </summary>
            public static readonly DynamicProperty SupplyTypeProperty;

            /// <summary>
            /// 强制转换, 如输入值为空, 则返回空
            /// </summary>
            public static implicit operator SUPPLYMANAGEENTRY(DynamicObject obj)
            {
                // Null stays null; a non-null entry row is wrapped as an entry view.
                return (obj != null) ? new SUPPLYMANAGEENTRY(obj) : null;
            }

            /// <summary>
            /// 构造
            /// </summary>
            public SUPPLYMANAGEENTRY(DynamicObject obj) : base(obj)
            {
            }

            /// <summary>
            /// 转料比例
            /// </summary>
            public decimal FSUPRate
            {
                get
                {
                    // The four rate getters (material transfer, production, purchase and
                    // subcontract) each unbox a decimal from their own descriptor. No range or
                    // total across them is checked here, and a null value throws.
                    return (decimal)FSUPRateProperty.GetValue(DataEntity);
                }
            }

            /// <summary>
            /// 转产比例
            /// </summary>
            public decimal PRDRate
            {
                get
                {
                    // Production rate, unboxed as decimal.
                    return (decimal)PRDRateProperty.GetValue(DataEntity);
                }
            }

            /// <summary>
            /// 转采比例
            /// </summary>
            public decimal PurRate
            {
                get
                {
                    // Purchase rate, unboxed as decimal.
                    return (decimal)PurRateProperty.GetValue(DataEntity);
                }
            }

            /// <summary>
            /// 序号
            /// </summary>
            public int Seq
            {
                get
                {
                    // Entry sequence number, unboxed as int like the flex item Seq.
                    return (int)SeqProperty.GetValue(DataEntity);
                }
            }

            /// <summary>
            /// 转委外比例
            /// </summary>
            public decimal SubRate
            {
                get
                {
                    // Subcontract rate, unboxed as decimal.
                    return (decimal)SubRateProperty.GetValue(DataEntity);
                }
            }

            /// <summary>
            /// 供应组织
            /// </summary>
            public ORG_Organizations SupplyOrgId
            {
                get
                {
                    // Converted through ORG_Organizations' implicit operator, so a missing supply
                    // organization object yields null rather than an empty view.
                    return (ORG_Organizations)(DynamicObject)SupplyOrgIdProperty.GetValue(DataEntity);
                }
            }

            /// <summary>
            /// 供应组织
            /// </summary>
            public long SupplyOrgId_Id
            {
                get
                {
                    // Raw supply organization key, read separately from the referenced
                    // organization row.
                    return (long)SupplyOrgId_IdProperty.GetValue(DataEntity);
                }
            }

            /// <summary>
            /// 供应类型
            /// </summary>
            public string SupplyType
            {
                get
                {
                    // SupplyType is a string, so unlike the value-type getters, a null value is
                    // returned as null rather than throwing.
                    return (string)SupplyTypeProperty.GetValue(DataEntity);
                }
            }
        }
    }
}
