/*
 * Maps a warehouse record onto a typed view: its key, a location flag, the default stock status,
 * and a collection of StockFlexItem rows. The default stock status is exposed twice, as a
 * referenced BD_StockStatus and as a raw long key. Scalar and reference members read DataEntity on
 * every call, while the collection wrapper is built on first access and then reused. Static
 * registration on MaterialView.BD_StockType runs in declaration order when the class is first
 * used, and the reference property is described by MaterialView.BD_StockStatusType.
 */
using System;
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
        /// 仓库
        /// </summary>
        public class BD_Stock: NameNumberMasterIdView
        {
            #region 属性
            public static implicit operator BD_Stock(DynamicObject obj)
            {
                if (obj != null) return new BD_Stock(obj);
                else return null;
            }

            public BD_Stock(DynamicObject obj): base(obj){}

            /// <summary>
            /// 默认库存状态
            /// </summary>
            public static readonly DynamicProperty DefStockStatusIdProperty = MaterialView.BD_StockType.RegisterComplexProperty( "DefStockStatusId", MaterialView.BD_StockStatusType, false, new object[] { new DbIgnoreAttribute() });
                
            /// <summary>
            /// 默认库存状态
            /// </summary>
            public MaterialView.BD_StockStatus DefStockStatusId { get {
                // Reads the referenced record, whose registration carries DbIgnoreAttribute, and
                // the cast to BD_StockStatus goes through that class's implicit operator, so an
                // absent reference yields null. The stored key is the separate
                // DefStockStatusId_Id.
                return (MaterialView.BD_StockStatus)(DynamicObject)DefStockStatusIdProperty.GetValue(this.DataEntity); }
            }

            /// <summary>
            /// DefStockStatusId_Id
            /// </summary>
            public static readonly DynamicProperty DefStockStatusId_IdProperty = MaterialView.BD_StockType.RegisterSimpleProperty( "DefStockStatusId_Id", typeof(long), null, false,
                    new object[] {
                        new SimplePropertyAttribute {
                            // Exposes the same default status as a plain long key bound to
                            // FDEFSTOCKSTATUSID.
                            Alias = "FDEFSTOCKSTATUSID"
                        }
                    }
                );
                    
            /// <summary>
            /// DefStockStatusId_Id
            /// </summary>
            public long DefStockStatusId_Id
            {
                get
                {
                    return (long)DefStockStatusId_IdProperty.GetValue(this.DataEntity);
                }
            }

            /// <summary>
            /// 主键
            /// </summary>
            public static readonly DynamicProperty IdProperty = MaterialView.BD_StockType.RegisterSimpleProperty( "Id", typeof(long), null, false,
                    new object[] {
                        new SimplePropertyAttribute(
                             true
                         ) {
                            Alias = "FStockId"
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
            /// 启用库位
            /// </summary>
            public static readonly DynamicProperty IsOpenLocationProperty = MaterialView.BD_StockType.RegisterSimpleProperty( "IsOpenLocation", typeof(bool), null, false,
                    new object[] {
                        new SimplePropertyAttribute {
                            // Kept as a fixed-length string per DbType.StringFixedLength but
                            // exposed as bool; the getter needs GetValue to return a boxed bool.
                            Alias = "FISOPENLOCATION",
                            DbType = DbType.StringFixedLength
                        }
                    }
                );
                    
            /// <summary>
            /// 启用库位
            /// </summary>
            public bool IsOpenLocation
            {
                get
                {
                    return (bool)IsOpenLocationProperty.GetValue(this.DataEntity);
                }
            }

            /// <summary>
            /// 仓库辅助属性
            /// </summary>
            public static readonly DynamicProperty StockFlexItemListProperty = MaterialView.BD_StockType.RegisterCollectionProperty( "StockFlexItem", MaterialView.StockFlexItemType, (Type)null, new object[0]);
            /// <summary>
            /// Caches the wrapper built by StockFlexItemList; stays null until that getter first
            /// runs.
            /// </summary>
            DynamicObjectViewCollection<StockFlexItem> _StockFlexItemList;

            public DynamicObjectViewCollection<StockFlexItem> StockFlexItemList
            {
                get
                {
                    // Builds the wrapper only on the first read and returns the same one
                    // afterward. The view therefore stays tied to the DynamicObjectCollection held
                    // by DataEntity at that moment. If the entity later gets a different
                    // collection object, this cached wrapper does not follow it.
                    _StockFlexItemList = _StockFlexItemList ?? new DynamicObjectViewCollection<StockFlexItem>((DynamicObjectCollection)StockFlexItemListProperty.GetValue(this.DataEntity));
                    return _StockFlexItemList;
                }
            }

            #endregion
        }
    }
}
