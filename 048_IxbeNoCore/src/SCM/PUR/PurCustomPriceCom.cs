/*
 * Reads a bill's custom price-fetching setup and moves values in and out of six custom fields: two
 * base data, two assistant data and two text fields. GetPurCustomPriceCfg finds the price business
 * service on a core field and turns its configured keys into Field metadata and flags. Each of the
 * six Get and Set helpers takes one such Field and finds its value on the bill head, a header
 * sub-entity row (headFin) or the current entry row. The base data and assistant setters also load
 * the referenced record, so the reference object and its id are written together.
 */
using System;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.BusinessService;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;

namespace IxbeNo.Core.SCM.PUR
{
    /// <summary>
    /// 采购自定义取价公共处理
    /// </summary>
    public class PurCustomPriceCom
    {
        /// <summary>
        /// 获取自定义取价配置对象
        /// </summary>
        /// <param name="busInfo">单据元数据</param>
        /// <param name="coreFieldKey">核心属性字段</param>
        /// <returns>自定义取价配置</returns>
        public PurCustomPriceCfg GetPurCustomPriceCfg(BusinessInfo busInfo, string coreFieldKey)
        {
            // Created before any lookup so a config object is always returned; when the core field
            // or the matching service is missing, every Field stays null and every flag, the
            // UnConfig ones included, stays false.
            PurCustomPriceCfg result = new PurCustomPriceCfg();
            Field field = busInfo.GetField(coreFieldKey);
            if (field != null)
            {
                // Only the first update action with ActionId 42 is used; later matches are
                // ignored.
                var businessService = field.UpdateActions.FirstOrDefault(p => p.ActionId == 42L);
                if (businessService != null)
                {
                    // If that action is not a GetPriceBusinessServiceMeta, the cast yields null
                    // and the default config is returned.
                    GetPriceBusinessServiceMeta getPriceBusinessService = businessService as GetPriceBusinessServiceMeta;
                    if (getPriceBusinessService != null)
                    {
                        // Blank keys resolve to null through GetField, so an unconfigured slot
                        // leaves its Field null.
                        result.DefBaseDataOId_Field = GetField(busInfo, getPriceBusinessService.FDefBaseDataOKey);
                        result.DefBaseDataTId_Field = GetField(busInfo, getPriceBusinessService.FDefBaseDataTKey);
                        result.DefAssistantOId_Field = GetField(busInfo, getPriceBusinessService.FDefAssistantOKey);
                        result.DefAssistantTId_Field = GetField(busInfo, getPriceBusinessService.FDefAssistantTKey);
                        result.DefTextO_Field = GetField(busInfo, getPriceBusinessService.FDefTextOKey);
                        result.DefTextT_Field = GetField(busInfo, getPriceBusinessService.FDefTextTKey);
                        result.IsBaseDataOToBill = getPriceBusinessService.FIsBaseDataOToBill;
                        result.IsBaseDataTToBill = getPriceBusinessService.FIsBaseDataTToBill;
                        result.IsAssistantOToBill = getPriceBusinessService.FIsAssistantOToBill;
                        result.IsAssistantTToBill = getPriceBusinessService.FIsAssistantTToBill;
                        result.IsTextOToBill = getPriceBusinessService.FIsTextOToBill;
                        result.IsTextTToBill = getPriceBusinessService.FIsTextTToBill;
                        // These flags depend only on whether each key is blank, not on whether the
                        // Field lookup above produced a field.
                        result.IsBaseDataOUnConfig = string.IsNullOrWhiteSpace(getPriceBusinessService.FDefBaseDataOKey);
                        result.IsBaseDataTUnConfig = string.IsNullOrWhiteSpace(getPriceBusinessService.FDefBaseDataTKey);
                        result.IsAssistantOUnConfig = string.IsNullOrWhiteSpace(getPriceBusinessService.FDefAssistantOKey);
                        result.IsAssistantTUnConfig = string.IsNullOrWhiteSpace(getPriceBusinessService.FDefAssistantTKey);
                        result.IsTextOUnConfig = string.IsNullOrWhiteSpace(getPriceBusinessService.FDefTextOKey);
                        result.IsTextTUnConfig = string.IsNullOrWhiteSpace(getPriceBusinessService.FDefTextTKey);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Skips busInfo.GetField for null, empty or whitespace keys and returns null for them.
        /// </summary>
        private Field GetField(BusinessInfo busInfo, string key)
        {
            if (!string.IsNullOrWhiteSpace(key))
            {
                return busInfo.GetField(key);
            }
            return null;
        }
        /// <summary>
        /// 获取自定义取价字段值:基础资料
        /// </summary>
        /// <returns></returns>
        public long GetCustomGetPriceFieldValues_BaseData(DynamicObject billData, DynamicObject headFin, DynamicObject entryItem, Field field, string headFinEntityKey, string entryEntityKey)
        {
            // Stays 0 when field is null or its entity matches none of the three locations below.
            long result = 0;
            if (field != null)
            {
                var EntryEntity = field.Entity;
                // Locations are tried in order: head, then headFin, then the entry row. Base data
                // values are read from the companion property named PropertyName plus "_id"; for
                // example, a field F_Supplier on the entry is read from
                // entryItem["F_Supplier_id"], and a null there converts to 0.
                if (EntryEntity is HeadEntity)
                {
                    result = Convert.ToInt64(billData[field.PropertyName + "_id"]);
                }
                else if (!string.IsNullOrWhiteSpace(headFinEntityKey) && string.Compare(field.EntityKey, headFinEntityKey, true) == 0)
                {
                    result = Convert.ToInt64(headFin[field.PropertyName + "_id"]);
                }
                else if (string.Compare(field.EntityKey, entryEntityKey, true) == 0)
                {
                    // Only the one entry entity named by entryEntityKey is read; a field on any
                    // other entry entity gives 0.
                    result = Convert.ToInt64(entryItem[field.PropertyName + "_id"]);
                }
            }
            return result;
        }
        /// <summary>
        /// 获取自定义取价字段值:文本
        /// </summary>
        /// <returns></returns>
        public string GetCustomGetPriceFieldValues_Text(DynamicObject billData, DynamicObject headFin, DynamicObject entryItem, Field field, string headFinEntityKey, string entryEntityKey)
        {
            // Text values are read from the property itself, not an "_id" companion; an unmatched
            // field leaves the empty string.
            string result = String.Empty;
            if (field != null)
            {
                var EntryEntity = field.Entity;
                if (EntryEntity is HeadEntity)
                {
                    result = Convert.ToString(billData[field.PropertyName]);
                }
                else if (!string.IsNullOrWhiteSpace(headFinEntityKey) && string.Compare(field.EntityKey, headFinEntityKey, true) == 0)
                {
                    result = Convert.ToString(headFin[field.PropertyName]);
                }
                else if (string.Compare(field.EntityKey, entryEntityKey, true) == 0)
                {
                    result = Convert.ToString(entryItem[field.PropertyName]);
                }
            }
            // Convert.ToString turns a null value into an empty string, so Trim always has a
            // string; for example, " A01 " becomes "A01".
            return result.Trim();
        }
        /// <summary>
        /// 获取自定义取价字段值:辅助资料
        /// </summary>
        /// <returns></returns>
        public string GetCustomGetPriceFieldValues_Assistant(DynamicObject billData, DynamicObject headFin, DynamicObject entryItem, Field field, string headFinEntityKey, string entryEntityKey)
        {
            // Assistant values are the raw "_id" string, returned without trimming, and empty when
            // nothing matches.
            string result = String.Empty;
            if (field != null)
            {
                var EntryEntity = field.Entity;
                if (EntryEntity is HeadEntity)
                {
                    result = Convert.ToString(billData[field.PropertyName + "_id"]);
                }
                else if (!string.IsNullOrWhiteSpace(headFinEntityKey) && string.Compare(field.EntityKey, headFinEntityKey, true) == 0)
                {
                    result = Convert.ToString(headFin[field.PropertyName + "_id"]);
                }
                else if (string.Compare(field.EntityKey, entryEntityKey, true) == 0)
                {
                    result = Convert.ToString(entryItem[field.PropertyName + "_id"]);
                }
            }
            return result;
        }
        /// <summary>
        /// 赋值自定义取价字段值:基础资料
        /// </summary>
        /// <returns></returns>
        public void SetCustomGetPriceFieldValues_BaseData(Context ctx, DynamicObject billData, DynamicObject headFin, DynamicObject entryItem, Field field, string headFinEntityKey, string entryEntityKey, long value)
        {
            // Uses the same head, headFin, entry order and key matching as the getters, and does
            // nothing when field is null or no location matches.
            if (field != null)
            {
                var EntryEntity = field.Entity;
                if (EntryEntity is HeadEntity)
                {
                    // The id is written directly, then SetBaseDataFieldValue writes the reference
                    // object and the id again through the field's own dynamic properties, clearing
                    // both for 0.
                    billData[field.PropertyName + "_id"] = value;
                    SetBaseDataFieldValue(ctx, field as BaseDataField, billData, value);
                }
                else if (!string.IsNullOrWhiteSpace(headFinEntityKey) && string.Compare(field.EntityKey, headFinEntityKey, true) == 0)
                {
                    headFin[field.PropertyName + "_id"] = value;
                    SetBaseDataFieldValue(ctx, field as BaseDataField, headFin, value);
                }
                else if (string.Compare(field.EntityKey, entryEntityKey, true) == 0)
                {
                    entryItem[field.PropertyName + "_id"] = value;
                    SetBaseDataFieldValue(ctx, field as BaseDataField, entryItem, value);
                }
            }
        }
        /// <summary>
        /// 赋值自定义取价字段值:文本
        /// </summary>
        /// <returns></returns>
        public void SetCustomGetPriceFieldValues_Text(DynamicObject billData, DynamicObject headFin, DynamicObject entryItem, Field field, string headFinEntityKey, string entryEntityKey, string value)
        {
            if (field != null)
            {
                var EntryEntity = field.Entity;
                if (EntryEntity is HeadEntity)
                {
                    // Text is stored as given, without trimming or lookup.
                    billData[field.PropertyName] = value;
                }
                else if (!string.IsNullOrWhiteSpace(headFinEntityKey) && string.Compare(field.EntityKey, headFinEntityKey, true) == 0)
                {
                    headFin[field.PropertyName] = value;
                }
                else if (string.Compare(field.EntityKey, entryEntityKey, true) == 0)
                {
                    entryItem[field.PropertyName] = value;
                }
            }
        }
        /// <summary>
        /// 赋值自定义取价字段值:辅助资料
        /// </summary>
        /// <returns></returns>
        public void SetCustomGetPriceFieldValues_Assistant(Context ctx, DynamicObject billData, DynamicObject headFin, DynamicObject entryItem, Field field, string headFinEntityKey, string entryEntityKey, string value)
        {
            if (field != null)
            {
                var EntryEntity = field.Entity;
                if (EntryEntity is HeadEntity)
                {
                    // As with base data, the raw id goes in first, and SetAssistantFieldValue then
                    // loads the referenced object, or clears both when the id is one character or
                    // shorter.
                    billData[field.PropertyName + "_id"] = value;
                    SetAssistantFieldValue(ctx, field as AssistantField, billData, value);
                }
                else if (!string.IsNullOrWhiteSpace(headFinEntityKey) && string.Compare(field.EntityKey, headFinEntityKey, true) == 0)
                {
                    headFin[field.PropertyName + "_id"] = value;
                    SetAssistantFieldValue(ctx, field as AssistantField, headFin, value);
                }
                else if (string.Compare(field.EntityKey, entryEntityKey, true) == 0)
                {
                    entryItem[field.PropertyName + "_id"] = value;
                    SetAssistantFieldValue(ctx, field as AssistantField, entryItem, value);
                }
            }
        }

        /// <summary>
        /// 设置基础资料字段值
        /// </summary>
        /// <param name="field"></param>
        /// <param name="data"></param>
        /// <param name="value"></param>
        private static void SetBaseDataFieldValue(Context ctx, BaseDataField field, DynamicObject data, object value)
        {
            //1、去掉0
            #region 

            long lngValue = 0L;
            // TryParse leaves lngValue at 0 for text that is not a number.
            long.TryParse(Convert.ToString(value), out lngValue);
            // Loads a reference when the text is longer than one character or parses as positive.
            // Traced: 0 gives "0", length 1 and parse 0, so the field is cleared; 7 has length 1
            // but parses to 7, so it loads; 12 loads by length; -5 gives "-5", length 2, so it
            // also loads.
            if (value.ToString().Length > 1 || lngValue > 0)
            {
                // LoadReferenceData may return null for an empty key or a missing record; the id
                // is still written in that case.
                var baseData = LoadReferenceData(ctx, field.RefFormDynamicObjectType, value);
                field.DynamicProperty.SetValue(data, baseData);
                field.RefIDDynamicProperty.SetValue(data, value);
            }
            else
            {
                // Clearing sets the reference object to null and the id to 0.
                field.DynamicProperty.SetValue(data, null);
                field.RefIDDynamicProperty.SetValue(data, 0);
            }
            #endregion
        }
        /// <summary>
        /// 设置辅助资料字段值
        /// </summary>
        /// <param name="field"></param>
        /// <param name="data"></param>
        /// <param name="value"></param>
        public static void SetAssistantFieldValue(Context ctx, AssistantField field, DynamicObject data, object value)
        {
            //1、去掉0
            #region 
            if (Convert.ToString(value).Length > 1)
            {
                // Only ids longer than one character load a reference; null becomes an empty
                // string through Convert.ToString, and any one-character id such as "0" clears the
                // field.
                var baseData = LoadReferenceData(ctx, field.RefFormDynamicObjectType, value);
                field.DynamicProperty.SetValue(data, baseData);
                field.RefIDDynamicProperty.SetValue(data, value);
            }
            else
            {
                field.DynamicProperty.SetValue(data, null);
                // Assistant ids are cleared to null, whereas base data ids are cleared to 0.
                field.RefIDDynamicProperty.SetValue(data, null);
            }
            #endregion
        }
        /// <summary>
        /// Load引用对象对应的动态对象数据
        /// </summary>
        /// <param name="ctx"> 上下文 </param>
        /// <param name="dt"> 动态域动态对象类型 </param>
        /// <param name="pkValue"> 主键值 </param>
        /// <returns> 动态域模型对象 </returns>
        private static DynamicObject LoadReferenceData(Context ctx, DynamicObjectType dt, object pkValue)
        {
            // An empty primary key returns null without a database call.
            if (ObjectUtils.IsEmptyPrimaryKey(pkValue))
            {
                return null;
            }

            var option = OperateOption.Create();
            // The load is configured not to throw when no record matches the key.
            OperateOptionUtils.SetThrowExceptionWhenNotFind(option, false);

            // Loads one object of the given dynamic type by its primary key under the caller's
            // context.
            DynamicObject dObj = BusinessDataServiceHelper.LoadSingle(ctx, pkValue, dt, option);

            return dObj;
        }
    }
}
