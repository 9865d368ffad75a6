/*
 * Exposes one assistant-data entry row as a typed view on DynamicObjectView4Model with three
 * members: a localized data value, a number string and a string key. Each member reads its value
 * from DataEntity through a static DynamicProperty registered on
 * MaterialView.ASSISTANTDATAENTRYSELECTType during class initialization. None of the members can
 * be set through the view.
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
        /// 辅助资料值
        /// </summary>
        public class ASSISTANTDATAENTRYSELECT: DynamicObjectView4Model
        {
            #region 属性
            /// <summary>
            /// Null yields null, so a missing assistant-data reference stays null after conversion.
            /// </summary>
            public static implicit operator ASSISTANTDATAENTRYSELECT(DynamicObject obj)
            {
                if (obj != null) return new ASSISTANTDATAENTRYSELECT(obj);
                else return null;
            }

            public ASSISTANTDATAENTRYSELECT(DynamicObject obj): base(obj){}

            /// <summary>
            /// 辅助属性值
            /// </summary>
            public static readonly DynamicProperty FDataValueProperty = MaterialView.ASSISTANTDATAENTRYSELECTType.RegisterSimpleProperty( "FDataValue", typeof(LocaleValue), null, false,
                    new object[] {
                        new SimplePropertyAttribute {
                            // Registered as a LocaleValue and given DbIgnoreAttribute next to its
                            // FDATAVALUE alias; it is the only simple property in these views with
                            // both.
                            Alias = "FDATAVALUE"
                        },
                        new DbIgnoreAttribute()
                    }
                );
                    
            /// <summary>
            /// 辅助属性值
            /// </summary>
            public LocaleValue FDataValue
            {
                get
                {
                    // Returns the LocaleValue object held by the entity; the cast yields null when
                    // none is stored.
                    return (LocaleValue)FDataValueProperty.GetValue(this.DataEntity);
                }
            }

            /// <summary>
            /// 编码
            /// </summary>
            public static readonly DynamicProperty FNumberProperty = MaterialView.ASSISTANTDATAENTRYSELECTType.RegisterSimpleProperty( "FNumber", typeof(string), null, false,
                    new object[] {
                        new SimplePropertyAttribute {
                            Alias = "FNUMBER"
                        }
                    }
                );
                    
            /// <summary>
            /// 编码
            /// </summary>
            public string FNumber
            {
                get
                {
                    return (string)FNumberProperty.GetValue(this.DataEntity);
                }
            }

            /// <summary>
            /// 主键
            /// </summary>
            public static readonly DynamicProperty IdProperty = MaterialView.ASSISTANTDATAENTRYSELECTType.RegisterSimpleProperty( "Id", typeof(string), null, false,
                    new object[] {
                        new SimplePropertyAttribute(
                             true
                         ) {
                            // Unlike the long keys of the other views, this key is a string,
                            // stored with DbType.AnsiString under FEntryID.
                            Alias = "FEntryID",
                            DbType = DbType.AnsiString
                        }
                    }
                );
                    
            /// <summary>
            /// 主键
            /// </summary>
            public string Id
            {
                get
                {
                    // Because Id is a string, an unset key comes back as null rather than throwing
                    // as the long keys do.
                    return (string)IdProperty.GetValue(this.DataEntity);
                }
            }

            #endregion
        }
    }
}
