/*
 * Exposes a currency record kept in a DynamicObject as a read-only typed view: its key, decimal
 * places for amounts and for prices, a format string, a symbol, and a flag for showing the symbol
 * first. Each member pairs a static DynamicProperty, registered on MaterialView.BD_CURRENCYType in
 * declaration order when the class is first used, with a getter that reads the value from
 * DataEntity and casts it. None of the members has a setter.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Orm;
using DbType = System.Data.DbType;
using Kingdee.BOS.Core.Util;
using System.Data;

namespace IxbeNo.MFG.Common.BusinessEntity.BD
{
    /// <summary>
    /// 属性类
    /// </summary>
    public partial class MaterialView
    {
        /// <summary>
        /// 币别
        /// </summary>
        public class BD_CURRENCY: NameNumberMasterIdView
        {
            #region 属性
            /// <summary>
            /// Null maps to null, so a missing currency reference stays null after conversion
            /// rather than becoming a view over a null entity.
            /// </summary>
            public static implicit operator BD_CURRENCY(DynamicObject obj)
            {
                if (obj != null) return new BD_CURRENCY(obj);
                else return null;
            }

            /// <summary>
            /// Hands the entity to the base constructor; every getter below reads from
            /// this.DataEntity.
            /// </summary>
            public BD_CURRENCY(DynamicObject obj): base(obj){}

            /// <summary>
            /// 金额小数位数
            /// </summary>
            public static readonly DynamicProperty AmountDigitsProperty = MaterialView.BD_CURRENCYType.RegisterSimpleProperty( "AmountDigits", typeof(long), null, false,
                    new object[] {
                        new SimplePropertyAttribute {
                            // Registered as long, so the getter's unboxing cast succeeds only when
                            // the stored value is a boxed long; a null or a boxed int throws.
                            Alias = "FAMOUNTDIGITS"
                        }
                    }
                );
                    
            /// <summary>
            /// 金额小数位数
            /// </summary>
            public long AmountDigits
            {
                get
                {
                    return (long)AmountDigitsProperty.GetValue(this.DataEntity);
                }
            }

            /// <summary>
            /// 格式
            /// </summary>
            public static readonly DynamicProperty FormatOrderProperty = MaterialView.BD_CURRENCYType.RegisterSimpleProperty( "FormatOrder", typeof(string), null, false,
                    new object[] {
                        new SimplePropertyAttribute {
                            // FormatOrder is a string bound to FFORMATORDER; casting null to
                            // string gives null, so an unset value comes back as null instead of
                            // throwing.
                            Alias = "FFORMATORDER"
                        }
                    }
                );
                    
            /// <summary>
            /// 格式
            /// </summary>
            public string FormatOrder
            {
                get
                {
                    return (string)FormatOrderProperty.GetValue(this.DataEntity);
                }
            }

            /// <summary>
            /// 主键
            /// </summary>
            public static readonly DynamicProperty IdProperty = MaterialView.BD_CURRENCYType.RegisterSimpleProperty( "Id", typeof(long), null, false,
                    new object[] {
                        new SimplePropertyAttribute(
                             true
                         ) {
                            // The attribute is built with true only on the Id registrations in
                            // these views; this key is bound to FCURRENCYID rather than FID.
                            Alias = "FCURRENCYID"
                        }
                    }
                );
                    
            /// <summary>
            /// 主键
            /// </summary>
            public long Id
            {
                get
                {
                    return (long)IdProperty.GetValue(this.DataEntity);
                }
            }

            /// <summary>
            /// 是否首部显示标记
            /// </summary>
            public static readonly DynamicProperty IsShowCSymbolProperty = MaterialView.BD_CURRENCYType.RegisterSimpleProperty( "IsShowCSymbol", typeof(bool), null, false,
                    new object[] {
                        new SimplePropertyAttribute {
                            // Declared with DbType.StringFixedLength, so the flag is kept in a
                            // fixed-length string column while the view hands out a bool; the
                            // getter's cast needs GetValue to yield a boxed bool.
                            Alias = "FISSHOWCSYMBOL",
                            DbType = DbType.StringFixedLength
                        }
                    }
                );
                    
            /// <summary>
            /// 是否首部显示标记
            /// </summary>
            public bool IsShowCSymbol
            {
                get
                {
                    return (bool)IsShowCSymbolProperty.GetValue(this.DataEntity);
                }
            }

            /// <summary>
            /// 单价小数位数
            /// </summary>
            public static readonly DynamicProperty PriceDigitsProperty = MaterialView.BD_CURRENCYType.RegisterSimpleProperty( "PriceDigits", typeof(long), null, false,
                    new object[] {
                        new SimplePropertyAttribute {
                            // A separate long bound to FPRICEDIGITS, independent of AmountDigits,
                            // so the two digit counts can differ.
                            Alias = "FPRICEDIGITS"
                        }
                    }
                );
                    
            /// <summary>
            /// 单价小数位数
            /// </summary>
            public long PriceDigits
            {
                get
                {
                    return (long)PriceDigitsProperty.GetValue(this.DataEntity);
                }
            }

            /// <summary>
            /// 符号
            /// </summary>
            public static readonly DynamicProperty SysmbolProperty = MaterialView.BD_CURRENCYType.RegisterSimpleProperty( "Sysmbol", typeof(string), null, false,
                    new object[] {
                        new SimplePropertyAttribute {
                            // Sysmbol and FSYSMBOL are used as spelled; changing either would
                            // change the name the property is registered and bound under.
                            Alias = "FSYSMBOL"
                        }
                    }
                );
                    
            /// <summary>
            /// 符号
            /// </summary>
            public string Sysmbol
            {
                get
                {
                    return (string)SysmbolProperty.GetValue(this.DataEntity);
                }
            }

            #endregion
        }
    }
}
