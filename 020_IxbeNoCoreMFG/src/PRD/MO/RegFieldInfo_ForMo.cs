/*
 * Holds the shared, process-wide table of production order fields to register, with the fallback
 * value for each. Each RegFieldInfo entry pairs a source field (ValueName) with the registered key
 * and property names built from it, a value type and a default. Defaults follow the type: an empty
 * string for string fields and 0 for long fields. That 0 is stored boxed as an int, so a reader
 * must convert it rather than unbox it straight to long. The trust entry is a string whose default
 * is the text "0".
 */
namespace IxbeNo.Core.MFG.PRD.MO
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// 生产订单设置默认值信息
    /// </summary>
    public class RegFieldInfo_ForMo
    {
        /// <summary>
        /// 生产订单注册字段常量
        /// </summary>
        public const string CONST_REGFIELD = "_RegKeyForMo";

        /// <summary>
        /// 生产订单注册字段信息
        /// </summary>
        public static List<RegFieldInfo> lstRegField = new List<RegFieldInfo>()
        {
            new RegFieldInfo()
                       {
                // Key and property names follow one pattern: KeyName is ValueName plus the
                // CONST_REGFIELD suffix ("FBillType" gives "FBillType_RegKeyForMo"), and
                // ProperyName is the same text without the leading F. The workshop entry departs
                // from this: its KeyName keeps the "0" from "FWorkShopID0", but its ProperyName is
                // "WorkShopID_RegKeyForMo", so code that builds one name from the other by the
                // pattern would miss that field.
                KeyName = "FBillType_RegKeyForMo",
                ProperyName = "BillType_RegKeyForMo",
                ValueName = "FBillType",
                ProperyType = typeof(string),
                DefaultValue = string.Empty
            },
            new RegFieldInfo()
                       {
                KeyName = "FPrdOrgId_RegKeyForMo",
                ProperyName = "PrdOrgId_RegKeyForMo",
                ValueName = "FPrdOrgId",
                ProperyType = typeof(long),
                DefaultValue = 0
            },
            new RegFieldInfo()
                       {
                KeyName = "FWorkShopID0_RegKeyForMo",
                ProperyName = "WorkShopID_RegKeyForMo",
                ValueName = "FWorkShopID0",
                ProperyType = typeof(long),
                DefaultValue = 0
            },
            new RegFieldInfo()
                       {
                KeyName = "FOwnerTypeId_RegKeyForMo",
                ProperyName = "OwnerTypeId_RegKeyForMo",
                ValueName = "FOwnerTypeId",
                ProperyType = typeof(string),
                DefaultValue = string.Empty
            },
            new RegFieldInfo()
                       {
                KeyName = "FOwnerId_RegKeyForMo",
                ProperyName = "OwnerId_RegKeyForMo",
                ValueName = "FOwnerId",
                ProperyType = typeof(long),
                DefaultValue = 0
            },
            new RegFieldInfo()
                       {
                KeyName = "FWorkGroupId_RegKeyForMo",
                ProperyName = "WorkGroupId_RegKeyForMo",
                ValueName = "FWorkGroupId",
                ProperyType = typeof(long),
                DefaultValue = 0
            },
            new RegFieldInfo()
                       {
                KeyName = "FPlannerID_RegKeyForMo",
                ProperyName = "PlannerID_RegKeyForMo",
                ValueName = "FPlannerID",
                ProperyType = typeof(long),
                DefaultValue = 0
            },
            new RegFieldInfo()
                       {
                KeyName = "FTrustteed_RegKeyForMo",
                ProperyName = "Trustteed_RegKeyForMo",
                ValueName = "FTrustteed",
                ProperyType = typeof(string),
                DefaultValue = "0"
            }
        };

        /// <summary>
        /// 注册字段信息
        /// </summary>
        public class RegFieldInfo
        {
            /// <summary>
            /// 注册Key
            /// </summary>
            public string KeyName;

            /// <summary>
            /// 属性名
            /// </summary>
            public string ProperyName;

            /// <summary>
            /// 属性值类型
            /// </summary>
            public Type ProperyType;

            /// <summary>
            /// 值名
            /// </summary>
            public string ValueName;

            /// <summary>
            /// 默认值
            /// </summary>
            public object DefaultValue;
        }
    }
}
