/*
 * Registers the UNIT row's properties on MaterialView.UNITType and binds each typed property to
 * its column alias: the unit Id, the base-unit flag, precision, the rounding rule, the
 * conversion-rate child collection, and the unit group as both a reference and a key. The static
 * constructor runs once, before the type is first used, so every descriptor is in place before any
 * UNIT property is read.
 */
using System;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System.Data;

namespace IxbeNo.MFG.Common.BusinessEntity.BD
{
    public partial class MaterialView
    {
        public partial class UNIT : NameNumberMasterIdView
        {
            #region DynamicProperty Static Accessor
            
            /// <summary>
            /// The unit group is registered twice: once as a complex reference marked
            /// DbIgnoreAttribute, and once as UnitGroupId_Id bound to FUNITGROUPID. IsBaseUnit is a
            /// Boolean that is kept in a fixed-length string column.
            /// </summary>
            static UNIT()
            {
                // Id
                IdProperty = MaterialView.UNITType.RegisterSimpleProperty("Id", typeof(Int64), null, false, new SimplePropertyAttribute(true){Alias = "FUNITID"});
                
                // 基本单位
                IsBaseUnitProperty = MaterialView.UNITType.RegisterSimpleProperty("IsBaseUnit", typeof(Boolean), null, false, new SimplePropertyAttribute{Alias = "FISBASEUNIT", DbType = DbType.StringFixedLength});
                
                // 精度
                PrecisionProperty = MaterialView.UNITType.RegisterSimpleProperty("Precision", typeof(Int64), null, false, new SimplePropertyAttribute{Alias = "FPRECISION"});
                
                // 舍入规则
                RoundTypeProperty = MaterialView.UNITType.RegisterSimpleProperty("RoundType", typeof(String), null, false, new SimplePropertyAttribute{Alias = "FROUNDTYPE"});
                
                // 单位转换率
                UNITCONVERTRATEListProperty = MaterialView.UNITType.RegisterCollectionProperty("UNITCONVERTRATE", MaterialView.UNITCONVERTRATEType);
                
                // 单位组
                UnitGroupIdProperty = MaterialView.UNITType.RegisterComplexProperty("UnitGroupId", MaterialView.BD_UNITGROUPType, false, new DbIgnoreAttribute());
                
                // 单位组_Id
                UnitGroupId_IdProperty = MaterialView.UNITType.RegisterSimpleProperty("UnitGroupId_Id", typeof(Int64), null, false, new SimplePropertyAttribute{Alias = "FUNITGROUPID"});
            }
            
            #endregion
        }
	}
}
