/*
 * Holds the settings of a serial number entry control as plain properties marked for the data
 * entity mapper. Most checks come as a triple: a bool that turns the check on, a string exception
 * condition and a LocaleValue description of that condition; around them sit the field mappings,
 * source bill settings, a filter class name and a status-edit switch. The constructor is the only
 * logic and sets the starting values; the DefaultValue attributes record the same defaults but
 * assign nothing themselves.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using Kingdee.BOS.Core.Metadata.BusinessService;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Core.Metadata.FormValidationElement.EntryEntity
{
    /// <summary>
    /// 序列号录入控件数据包对象
    /// </summary> 
    [Serializable]
    [DataEntityType]
    public class SerialInputSet
    {
        /// <summary>
        /// Reference-type members not set here, the FieldMaps and SourceBillInfoSet lists, the two
        /// bill type set strings and every LocaleValue description, start as null, so code reading
        /// them must allow for null.
        /// </summary>
        public SerialInputSet()
        {
            // True here matches the DefaultValue(true) on IsStockBill; the same pairing holds for
            // IsInvFiltrate, IsBlankUse and IsCheckQty, so change the attribute and this
            // assignment together.
            this.IsStockBill = true;
            // Empty rather than null, matching DefaultValue(""), so a condition string can be read
            // without a null check even when no exception condition is set.
            this.StockBillExcCondition = "";

            // IsOutStock is not set and keeps the bool default false, as do IsInInvUse,
            // IsOutInvUse and IsUseGen, none of which carries a DefaultValue attribute.
            this.OutStockExcCondition = "";

            // Second of the checks enabled by default, starting with no exception condition.
            this.IsInvFiltrate = true;
            this.InvFiltrateExcCondition = "";

            // Both serial status checks start off, yet their condition strings still start empty.
            this.InInvUseExcCondition = "";

            this.OutInvUseExcCondition = "";

            this.IsBlankUse = true;
            this.BlankUseExcCondition = "";

            this.UseGenExcCondition = "";

            // Quantity control is the fourth check enabled by default, giving four true switches
            // in all.
            this.IsCheckQty = true;
            this.CheckQtyExcCondition = "";

            // The source form field key, entry key and filter class name start empty, matching
            // their DefaultValue("") attributes.
            this.SourceFormFieldKey = "";

            this.LKEntityKey = "";

            this.BillSerialFilterClassName = "";

            // Explicitly false, the same as the bool default and its DefaultValue(false)
            // attribute.
            this.CanBStatusEdit = false;
        }
        /// <summary>
        /// 序列号录入控件字段映射-单据上字段与子单据(序列号子单据）上字段映射关系,需与序列号管理-录入控件字段映射一致，可动态修改;
        /// </summary>
        [CollectionProperty]
        public List<SerialInputFieldStruct> FieldMaps { get; set; }
        /// <summary>
        /// 启用单据库存检查
        /// </summary>
        [DefaultValue(true)]
        [SimpleProperty]
        public bool IsStockBill { get; set; }
        /// <summary>
        /// 单据库存例外条件
        /// </summary>
        [DefaultValue("")]
        [SimpleProperty]
        public string StockBillExcCondition { get; set; }
        /// <summary>
        /// 单据库存例外条件文本描述
        /// </summary>
        [SimpleProperty]
        public LocaleValue StockBillExcConditionDesc { get; set; }
        /// <summary>
        /// 启用出库业务字段
        /// </summary>
        [SimpleProperty]
        public bool IsOutStock { get; set; }
        /// <summary>
        /// 单据出库例外条件
        /// </summary>
        [DefaultValue("")]
        [SimpleProperty]
        public string OutStockExcCondition { get; set; }
        /// <summary>
        /// 单据出库例外条件文本描述
        /// </summary>
        [SimpleProperty]
        public LocaleValue OutStockExcConditionDesc { get; set; }
        /// <summary>
        /// 启用库存属性检查
        /// </summary>
        [DefaultValue(true)]
        [SimpleProperty]
        public bool IsInvFiltrate { get; set; }
        /// <summary>
        /// 序号-库存属性检查例外条件
        /// </summary>
        [DefaultValue("")]
        [SimpleProperty]
        public string InvFiltrateExcCondition { get; set; }
        /// <summary>
        /// 序号-库存属性检查例外条件文本描述
        /// </summary>
        [SimpleProperty]
        public LocaleValue InvFiltrateExcConditionDesc { get; set; }
        /// <summary>
        /// 启用序列号入库状态检查
        /// </summary>
        [SimpleProperty]
        public bool IsInInvUse { get; set; }
        /// <summary>
        /// 序列号入库状态检查例外条件
        /// </summary>
        [DefaultValue("")]
        [SimpleProperty]
        public string InInvUseExcCondition { get; set; }
        /// <summary>
        /// 序列号入库状态检查例外条件文本描述
        /// </summary>
        [SimpleProperty]
        public LocaleValue InInvUseExcConditionDesc { get; set; }

        /// <summary>
        /// 需检查SN入库状态的单据类型
        /// </summary>
        [SimpleProperty]
        public string InInvSNBillTypeSet { get; set; }

        /// <summary>
        /// 启用序列号出库状态检查
        /// </summary>
        [SimpleProperty]
        public bool IsOutInvUse { get; set; }
        /// <summary>
        /// 序列号出库状态检查例外条件
        /// </summary>
        [DefaultValue("")]
        [SimpleProperty]
        public string OutInvUseExcCondition { get; set; }
        /// <summary>
        /// 序列号出库状态检查例外条件文本描述
        /// </summary>
        [SimpleProperty]
        public LocaleValue OutInvUseExcConditionDesc { get; set; }

        /// <summary>
        /// 需检查SN出库状态的单据类型
        /// </summary>
        [SimpleProperty]
        public string OutInvSNBillTypeSet { get; set; }

        /// <summary>
        /// 启用空白序列号使用状态检查
        /// </summary>
        [DefaultValue(true)]
        [SimpleProperty]
        public bool IsBlankUse { get; set; }
        /// <summary>
        /// 空白序列号使用状态检查例外条件
        /// </summary>
        [DefaultValue("")]
        [SimpleProperty]
        public string BlankUseExcCondition { get; set; }
        /// <summary>
        /// 空白序列号使用状态检查例外条件文本描述
        /// </summary>
        [SimpleProperty]
        public LocaleValue BlankUseExcConditionDesc { get; set; }
        /// <summary>
        /// 序列号归集启用状态
        /// </summary>
        [SimpleProperty]
        public bool IsUseGen { get; set; }
        /// <summary>
        /// 序列号归集检查例外条件
        /// </summary>
        [DefaultValue("")]
        [SimpleProperty]
        public string UseGenExcCondition { get; set; }
        /// <summary>
        /// 序列号归集检查例外条件文本描述
        /// </summary>
        [SimpleProperty]
        public LocaleValue UseGenExcConditionDesc { get; set; }

        /// <summary>
        /// 输入序列号超出待录入数量控制
        /// </summary>
        [DefaultValue(true)]
        [SimpleProperty]
        public bool IsCheckQty { get; set; }
        /// <summary>
        /// 输入序列号超出待录入数量控制例外条件
        /// </summary>
        [DefaultValue("")]
        [SimpleProperty]
        public string CheckQtyExcCondition { get; set; }
        /// <summary>
        /// 输入序列号超出待录入数量控制例外条件文本描述
        /// </summary>
        [SimpleProperty]
        public LocaleValue CheckQtyExcConditionDesc { get; set; }

        /// <summary>
        /// 录入界面上的源单单据类型字段标识
        /// </summary>
        [DefaultValue("")]
        [SimpleProperty]
        public string SourceFormFieldKey { get; set; }
        /// <summary>
        /// 录入界面上的源单单据分录字段标识
        /// </summary>
        [DefaultValue("")]
        [SimpleProperty]
        public string LKEntityKey { get; set; }
        /// <summary>
        /// 上游单据类型集合
        /// </summary>
        [CollectionProperty]
        public List<Kingdee.BOS.Core.Metadata.BusinessService.KeyValue> SourceBillInfoSet { get; set; }
        /// <summary>
        /// 序列号数据包过滤插件完全限定类名
        /// </summary>
        [DefaultValue("")]
        [SimpleProperty]
        public string BillSerialFilterClassName { get; set; }

        /// <summary>
        /// 允许序列号录入单据后台允许修改单据状态
        /// </summary>
        [DefaultValue(false)]
        [SimpleProperty]
        public bool CanBStatusEdit { get; set; }
    }
}
