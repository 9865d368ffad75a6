/*
 * Registers the stock fields of the material's MaterialStock entry on the shared MaterialStockType
 * metadata, and exposes the subcontract entry MaterialSubcon as a typed wrapper over a
 * DynamicObject. MaterialStock's static constructor runs once, before the class is first used.
 * Each reference field gets two registrations: a complex property that the database mapping
 * ignores, and a long _Id property mapped to its column alias. Plain values get one simple
 * property with their own alias. MaterialSubcon reads values from the wrapped DataEntity through
 * static DynamicProperty handles and writes them back through SetValue with a field key.
 */
using System.Data;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace IxbeNo.MFG.Common.BusinessEntity.BD
{
    // 声明BD_MATERIAL的物料视图类
    public partial class MaterialView : NameNumberMasterIdView
    {
        public partial class MaterialStock : IdView
        {
            /// <summary>
            /// Registers each property on MaterialView.MaterialStockType, so that type must already
            /// exist when this runs. Each Register call returns a DynamicProperty handle, which is
            /// kept in a static field for later GetValue and SetValue calls. Every simple property
            /// here passes null and false in the same positions; only the name, the CLR type and
            /// the attributes vary.
            /// </summary>
            static MaterialStock()
            {
                // The unit reference is a complex property of UNITType marked DbIgnoreAttribute,
                // so it is not mapped to a column itself. Its key is stored in AuxUnitID_Id,
                // registered next under FAUXUNITID.
                AuxUnitIDProperty = MaterialView.MaterialStockType.RegisterComplexProperty("AuxUnitID", MaterialView.UNITType, false, new DbIgnoreAttribute());
                // The Alias names the database column this long key is read from and written to.
                // The same complex-plus-_Id pairing repeats for BatchRuleID, CurrencyId,
                // SNCodeRule, SNUnit, StockId, StockPlaceId and StoreUnitID.
                AuxUnitID_IdProperty = MaterialView.MaterialStockType.RegisterSimpleProperty("AuxUnitID_Id", typeof(long), null, false, new object[1]
                {
                new SimplePropertyAttribute
                {
                    Alias = "FAUXUNITID"
                }
                });
                // BatchRuleID points at records of BD_LOTCODERULEType, the same metadata type that
                // SNCodeRule uses further down.
                BatchRuleIDProperty = MaterialView.MaterialStockType.RegisterComplexProperty("BatchRuleID", MaterialView.BD_LOTCODERULEType, false, new DbIgnoreAttribute());
                BatchRuleID_IdProperty = MaterialView.MaterialStockType.RegisterSimpleProperty("BatchRuleID_Id", typeof(long), null, false, new object[1]
                {
                new SimplePropertyAttribute
                {
                    Alias = "FBATCHRULEID"
                }
                });
                // CountCycle is kept as a string in FCOUNTCYCLE. CountDay next to it is a long, so
                // the two values are typed differently even though they are registered side by
                // side.
                CountCycleProperty = MaterialView.MaterialStockType.RegisterSimpleProperty("CountCycle", typeof(string), null, false, new object[1]
                {
                new SimplePropertyAttribute
                {
                    Alias = "FCOUNTCYCLE"
                }
                });
                CountDayProperty = MaterialView.MaterialStockType.RegisterSimpleProperty("CountDay", typeof(long), null, false, new object[1]
                {
                new SimplePropertyAttribute
                {
                    Alias = "FCOUNTDAY"
                }
                });
                // CurrencyId references BD_CURRENCYType and follows the usual pairing. Only
                // CurrencyId_Id, under FCURRENCYID, reaches the database.
                CurrencyIdProperty = MaterialView.MaterialStockType.RegisterComplexProperty("CurrencyId", MaterialView.BD_CURRENCYType, false, new DbIgnoreAttribute());
                CurrencyId_IdProperty = MaterialView.MaterialStockType.RegisterSimpleProperty("CurrencyId_Id", typeof(long), null, false, new object[1]
                {
                new SimplePropertyAttribute
                {
                    Alias = "FCURRENCYID"
                }
                });
                // Quantities and amounts such as EconReOrderQty are registered as decimal. The
                // data entity must therefore hold a decimal for the property, not a double or an
                // int.
                EconReOrderQtyProperty = MaterialView.MaterialStockType.RegisterSimpleProperty("EconReOrderQty", typeof(decimal), null, false, new object[1]
                {
                new SimplePropertyAttribute
                {
                    Alias = "FECONREORDERQTY"
                }
                });
                // ExpPeriod is a long and ExpUnit below is a string. They sit in separate columns,
                // FEXPPERIOD and FEXPUNIT.
                ExpPeriodProperty = MaterialView.MaterialStockType.RegisterSimpleProperty("ExpPeriod", typeof(long), null, false, new object[1]
                {
                new SimplePropertyAttribute
                {
                    Alias = "FEXPPERIOD"
                }
                });
                ExpUnitProperty = MaterialView.MaterialStockType.RegisterSimpleProperty("ExpUnit", typeof(string), null, false, new object[1]
                {
                new SimplePropertyAttribute
                {
                    Alias = "FEXPUNIT"
                }
                });
                // FRadio and FRadio1 get a SimplePropertyAttribute with no Alias plus
                // DbIgnoreAttribute. Their string values exist only on the in-memory object and
                // are not mapped to any column.
                FRadioProperty = MaterialView.MaterialStockType.RegisterSimpleProperty("FRadio", typeof(string), null, false, new SimplePropertyAttribute(), new DbIgnoreAttribute());
                FRadio1Property = MaterialView.MaterialStockType.RegisterSimpleProperty("FRadio1", typeof(string), null, false, new SimplePropertyAttribute(), new DbIgnoreAttribute());
                // Each boolean flag from IsBatchManage through IsSNManage declares
                // DbType.StringFixedLength. The bool is mapped to a fixed-length string column
                // rather than a numeric one, and the type conversion is left to the ORM layer.
                IsBatchManageProperty = MaterialView.MaterialStockType.RegisterSimpleProperty("IsBatchManage", typeof(bool), null, false, new object[1]
                {
                new SimplePropertyAttribute
                {
                    Alias = "FISBATCHMANAGE",
                    DbType = DbType.StringFixedLength
                }
                });
                IsCycleCountingProperty = MaterialView.MaterialStockType.RegisterSimpleProperty("IsCycleCounting", typeof(bool), null, false, new object[1]
                {
                new SimplePropertyAttribute
                {
                    Alias = "FISCYCLECOUNTING",
                    DbType = DbType.StringFixedLength
                }
                });
                // IsEnableMaxStock, IsEnableMinStock, IsEnableReOrder and IsEnableSafeStock are
                // separate bool properties. They do not depend on the decimal MaxStock, MinStock,
                // ReOrderGood and SafeStock values registered later.
                IsEnableMaxStockProperty = MaterialView.MaterialStockType.RegisterSimpleProperty("IsEnableMaxStock", typeof(bool), null, false, new object[1]
                {
                new SimplePropertyAttribute
                {
                    Alias = "FISENABLEMAXSTOCK",
                    DbType = DbType.StringFixedLength
                }
                });
                IsEnableMinStockProperty = MaterialView.MaterialStockType.RegisterSimpleProperty("IsEnableMinStock", typeof(bool), null, false, new object[1]
                {
                new SimplePropertyAttribute
                {
                    Alias = "FISENABLEMINSTOCK",
                    DbType = DbType.StringFixedLength
                }
                });
                IsEnableReOrderProperty = MaterialView.MaterialStockType.RegisterSimpleProperty("IsEnableReOrder", typeof(bool), null, false, new object[1]
                {
                new SimplePropertyAttribute
                {
                    Alias = "FISENABLEREORDER",
                    DbType = DbType.StringFixedLength
                }
                });
                IsEnableSafeStockProperty = MaterialView.MaterialStockType.RegisterSimpleProperty("IsEnableSafeStock", typeof(bool), null, false, new object[1]
                {
                new SimplePropertyAttribute
                {
                    Alias = "FISENABLESAFESTOCK",
                    DbType = DbType.StringFixedLength
                }
                });
                IsExpParToFlotProperty = MaterialView.MaterialStockType.RegisterSimpleProperty("IsExpParToFlot", typeof(bool), null, false, new object[1]
                {
                new SimplePropertyAttribute
                {
                    Alias = "FISEXPPARTOFLOT",
                    DbType = DbType.StringFixedLength
                }
                });
                // IsKFPeriod follows the same string-stored boolean pattern as the other flags, in
                // column FISKFPERIOD.
                IsKFPeriodProperty = MaterialView.MaterialStockType.RegisterSimpleProperty("IsKFPeriod", typeof(bool), null, false, new object[1]
                {
                new SimplePropertyAttribute
                {
                    Alias = "FISKFPERIOD",
                    DbType = DbType.StringFixedLength
                }
                });
                IsLockStockProperty = MaterialView.MaterialStockType.RegisterSimpleProperty("IsLockStock", typeof(bool), null, false, new object[1]
                {
                new SimplePropertyAttribute
                {
                    Alias = "FISLOCKSTOCK",
                    DbType = DbType.StringFixedLength
                }
                });
                IsMustCountingProperty = MaterialView.MaterialStockType.RegisterSimpleProperty("IsMustCounting", typeof(bool), null, false, new object[1]
                {
                new SimplePropertyAttribute
                {
                    Alias = "FISMUSTCOUNTING",
                    DbType = DbType.StringFixedLength
                }
                });
                IsSNManageProperty = MaterialView.MaterialStockType.RegisterSimpleProperty("IsSNManage", typeof(bool), null, false, new object[1]
                {
                new SimplePropertyAttribute
                {
                    Alias = "FISSNMANAGE",
                    DbType = DbType.StringFixedLength
                }
                });
                // MaxStock and MinStock are decimal values in FMAXSTOCK and FMINSTOCK. No relation
                // between them is enforced in this registration.
                MaxStockProperty = MaterialView.MaterialStockType.RegisterSimpleProperty("MaxStock", typeof(decimal), null, false, new object[1]
                {
                new SimplePropertyAttribute
                {
                    Alias = "FMAXSTOCK"
                }
                });
                MinStockProperty = MaterialView.MaterialStockType.RegisterSimpleProperty("MinStock", typeof(decimal), null, false, new object[1]
                {
                new SimplePropertyAttribute
                {
                    Alias = "FMINSTOCK"
                }
                });
                // OnlineLife is registered as a long in FONLINELIFE, alongside the decimal stock
                // figures.
                OnlineLifeProperty = MaterialView.MaterialStockType.RegisterSimpleProperty("OnlineLife", typeof(long), null, false, new object[1]
                {
                new SimplePropertyAttribute
                {
                    Alias = "FONLINELIFE"
                }
                });
                // RefCost is a decimal column. It is a plain value, not tied to CurrencyId in this
                // registration.
                RefCostProperty = MaterialView.MaterialStockType.RegisterSimpleProperty("RefCost", typeof(decimal), null, false, new object[1]
                {
                new SimplePropertyAttribute
                {
                    Alias = "FREFCOST"
                }
                });
                ReOrderGoodProperty = MaterialView.MaterialStockType.RegisterSimpleProperty("ReOrderGood", typeof(decimal), null, false, new object[1]
                {
                new SimplePropertyAttribute
                {
                    Alias = "FREORDERGOOD"
                }
                });
                SafeStockProperty = MaterialView.MaterialStockType.RegisterSimpleProperty("SafeStock", typeof(decimal), null, false, new object[1]
                {
                new SimplePropertyAttribute
                {
                    Alias = "FSAFESTOCK"
                }
                });
                // SNCodeRule reuses BD_LOTCODERULEType, so batch and serial-number rules reference
                // records of one metadata type. Only the _Id columns, FBATCHRULEID and
                // FSNCODERULE, tell them apart.
                SNCodeRuleProperty = MaterialView.MaterialStockType.RegisterComplexProperty("SNCodeRule", MaterialView.BD_LOTCODERULEType, false, new DbIgnoreAttribute());
                SNCodeRule_IdProperty = MaterialView.MaterialStockType.RegisterSimpleProperty("SNCodeRule_Id", typeof(long), null, false, new object[1]
                {
                new SimplePropertyAttribute
                {
                    Alias = "FSNCODERULE"
                }
                });
                // The property name SNGenerateTime differs from its column alias FSNCREATETIME.
                // Code that works with columns must use the alias, not the property name.
                SNGenerateTimeProperty = MaterialView.MaterialStockType.RegisterSimpleProperty("SNGenerateTime", typeof(string), null, false, new object[1]
                {
                new SimplePropertyAttribute
                {
                    Alias = "FSNCREATETIME"
                }
                });
                SNManageTypeProperty = MaterialView.MaterialStockType.RegisterSimpleProperty("SNManageType", typeof(string), null, false, new object[1]
                {
                new SimplePropertyAttribute
                {
                    Alias = "FSNMANAGETYPE"
                }
                });
                // SNUnit, like AuxUnitID and StoreUnitID, references UNITType. Three separate unit
                // keys are therefore stored per stock entry row.
                SNUnitProperty = MaterialView.MaterialStockType.RegisterComplexProperty("SNUnit", MaterialView.UNITType, false, new DbIgnoreAttribute());
                SNUnit_IdProperty = MaterialView.MaterialStockType.RegisterSimpleProperty("SNUnit_Id", typeof(long), null, false, new object[1]
                {
                new SimplePropertyAttribute
                {
                    Alias = "FSNUNIT"
                }
                });
                StockIdProperty = MaterialView.MaterialStockType.RegisterComplexProperty("StockId", MaterialView.BD_StockType, false, new DbIgnoreAttribute());
                StockId_IdProperty = MaterialView.MaterialStockType.RegisterSimpleProperty("StockId_Id", typeof(long), null, false, new object[1]
                {
                new SimplePropertyAttribute
                {
                    Alias = "FSTOCKID"
                }
                });
                // StockPlaceId references BD_FLEXVALUESDETAILType, not a stock type. Its key is
                // kept in FSTOCKPLACEID next to FSTOCKID.
                StockPlaceIdProperty = MaterialView.MaterialStockType.RegisterComplexProperty("StockPlaceId", MaterialView.BD_FLEXVALUESDETAILType, false, new DbIgnoreAttribute());
                StockPlaceId_IdProperty = MaterialView.MaterialStockType.RegisterSimpleProperty("StockPlaceId_Id", typeof(long), null, false, new object[1]
                {
                new SimplePropertyAttribute
                {
                    Alias = "FSTOCKPLACEID"
                }
                });
                StoreUnitIDProperty = MaterialView.MaterialStockType.RegisterComplexProperty("StoreUnitID", MaterialView.UNITType, false, new DbIgnoreAttribute());
                StoreUnitID_IdProperty = MaterialView.MaterialStockType.RegisterSimpleProperty("StoreUnitID_Id", typeof(long), null, false, new object[1]
                {
                new SimplePropertyAttribute
                {
                    Alias = "FSTOREUNITID"
                }
                });
                // StoreURNom and StoreURNum are two decimal columns registered next to
                // StoreUnitID. Both are plain values with no conversion logic here.
                StoreURNomProperty = MaterialView.MaterialStockType.RegisterSimpleProperty("StoreURNom", typeof(decimal), null, false, new object[1]
                {
                new SimplePropertyAttribute
                {
                    Alias = "FSTOREURNOM"
                }
                });
                StoreURNumProperty = MaterialView.MaterialStockType.RegisterSimpleProperty("StoreURNum", typeof(decimal), null, false, new object[1]
                {
                new SimplePropertyAttribute
                {
                    Alias = "FSTOREURNUM"
                }
                });
                // UnitConvertDir is the last registration. It is stored as a string in
                // FUNITCONVERTDIR.
                UnitConvertDirProperty = MaterialView.MaterialStockType.RegisterSimpleProperty("UnitConvertDir", typeof(string), null, false, new object[1]
                {
                new SimplePropertyAttribute
                {
                    Alias = "FUNITCONVERTDIR"
                }
                });
            }
        }

        public partial class MaterialSubcon : IdView
        {
            /// <summary>
            /// Handles for the subcontract entry's properties. SubconPriceUnitId,
            /// SubconPriceUnitId_Id and SUBCONPRICEURNOM are read and written through their handles
            /// in the accessors below.
            /// </summary>
            public static readonly DynamicProperty SubconPriceUnitIdProperty;

            public static readonly DynamicProperty SubconPriceUnitId_IdProperty;

            public static readonly DynamicProperty SUBCONPRICEURNOMProperty;

            public static readonly DynamicProperty SUBCONPRICEURNUMProperty;

            public static readonly DynamicProperty SubconUnitIdProperty;

            public static readonly DynamicProperty SubconUnitId_IdProperty;

            public static readonly DynamicProperty SUBCONURNOMProperty;

            public static readonly DynamicProperty SUBCONURNUMProperty;

            /// <summary>
            /// Wraps an existing DynamicObject through the IdView base, so the accessors below read
            /// from that object as DataEntity.
            /// </summary>
            public MaterialSubcon(DynamicObject obj)
                : base(obj)
            {
                
            }

            /// <summary>
            /// Variant that also passes a form model to the IdView base along with the data entity.
            /// </summary>
            public MaterialSubcon(IDynamicFormModel model, DynamicObject dataEntity)
                : base(model, dataEntity)
            {
                
            }

            /// <summary>
            /// Lets a DynamicObject be assigned where a MaterialSubcon is expected.
            /// </summary>
            public static implicit operator MaterialSubcon(DynamicObject obj)
            {
                // A null row converts to null rather than to a wrapper around null. For example,
                // assigning a missing entry yields a null MaterialSubcon that callers can test
                // directly.
                if (obj != null)
                {
                    return new MaterialSubcon(obj);
                }
                return null;
            }

            /// <summary>
            /// 委外计价单位
            /// </summary>
            public MaterialView.UNIT SubconPriceUnitId
            {
                // Read-only. The stored value is cast to DynamicObject, and the return then relies
                // on a conversion from DynamicObject to MaterialView.UNIT. Only the _Id property
                // below has a setter.
                get
                {
                    return (DynamicObject)SubconPriceUnitIdProperty.GetValue(DataEntity);
                }
            }
            /// <summary>
            /// 委外计价单位(Id)
            /// </summary>
            public long SubconPriceUnitId_Id
            {
                get
                {
                    // This is an unboxing cast, so the stored value must be a boxed long. A boxed
                    // int would throw InvalidCastException, and null would throw
                    // NullReferenceException.
                    return (long)SubconPriceUnitId_IdProperty.GetValue(DataEntity);
                }
                set
                {
                    // Passes the handle, the field key FSubconPriceUnitId, the wrapped entity and
                    // the new key to SetValue, rather than writing the property directly.
                    this.SetValue(SubconPriceUnitId_IdProperty, "FSubconPriceUnitId", this.DataEntity, value);
                }
            }

            /// <summary>
            /// 委外计价单位换算
            /// </summary>
            public decimal SUBCONPRICEURNOM
            {
                get
                {
                    // Unboxes to decimal, so the entity must hold a boxed decimal. A boxed double
                    // or int would throw on the cast.
                    return (decimal)SUBCONPRICEURNOMProperty.GetValue(DataEntity);
                }
                set
                {
                    // Writes through SetValue with field key FSUBCONPRICEURNOM, following the same
                    // path as the unit key setter above.
                    this.SetValue(SUBCONPRICEURNOMProperty, "FSUBCONPRICEURNOM", this.DataEntity, value);
                }
            }
        }
    }
}
