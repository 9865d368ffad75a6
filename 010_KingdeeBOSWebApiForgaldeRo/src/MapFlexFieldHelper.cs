/*
 * Fills a row's flex group field from a web request value. An int or long value is taken as the
 * group's id and loaded directly. A dictionary is written item by item through the model and view,
 * and the group id is then resolved. SetFlexValue is the entry point: SetFlexItemValue writes each
 * item under a "$$" prefixed key, then SetFlexObjectId uses CheckFlexFieldIsNull to decide whether
 * to clear the group, reuse an existing id, or save a copy to get a new one. Each instance caches
 * in-use item lists by group field key and controlling base-data id, so one helper reuses those
 * lookups across rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.OperationWebService;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.WebApi.ForgaldeRo
{
    /// <summary>
    /// 映射核算项目组辅助类
    /// </summary>
    internal class MapFlexFieldHelper
    {
        /// <summary>
        /// Supplies the View that runs field update services and the Context used for lookups and
        /// saves.
        /// </summary>
        public WebServiceContext ServiceContext { get; set; }
        public IDynamicFormModel Model { get; set; }
        public BusinessInfo BillBusinessInfo { get; set; }

        /// <summary>
        /// 缓存的所有核算获取核算要使用的核算项目
        /// </summary>
        private List<UseFlexItemInfo> _cacheUseFlexItemInfoList = new List<UseFlexItemInfo>();

        /// <summary>
        /// Stores the three collaborators as given and does no checks, so a null argument fails
        /// only when a later call uses it.
        /// </summary>
        public MapFlexFieldHelper(WebServiceContext serviceContext, IDynamicFormModel model, BusinessInfo billBusinessInfo)
        {
            this.ServiceContext = serviceContext;
            this.Model = model;
            this.BillBusinessInfo = billBusinessInfo;
        }

        /// <summary>
        /// 设置核算项目组
        /// </summary>
        /// <param name="flexField">仓库核算项目 或 仓位核算项目</param>
        /// <param name="rowObj">行数据包</param>
        /// <param name="value">要给核算项目组赋的值</param>
        /// <param name="rowIndex"></param>
        public void SetFlexValue(RelatedFlexGroupField flexField, DynamicObject rowObj, object value, int rowIndex)
        {
            // A null value leaves the row untouched.
            if (value == null)
            {
                return;
            }

            // 核算项目组字段值可能是核算项目组的内码值（仓库核算项目组、仓位核算项目组、物料核算项目组字段值）
            if (value is long || value is int)
            {
                // An integer is treated as the group's own id: the object is loaded by that id,
                // the "_Id" property gets the same value, and the update service runs for the row,
                // skipping the dictionary path.
                rowObj[flexField.PropertyName] = BusinessDataServiceHelper.LoadSingle(Model.Context, value, flexField.RefFormDynamicObjectType);
                rowObj[flexField.PropertyName + "_Id"] = value;
                ServiceContext.View.InvokeFieldUpdateService(flexField.Key, rowIndex);
                return;
            }

            var flexGroupBusinessInfo = flexField.RelateFlexBusinessInfo;

            // 核算项目组字段值可能是核算项目组的数据包 Dictionary
            string relatedField = flexField.RelatedBaseDataFlexGroupField;
            // Without a related base-data field key there is no controlling object, so the
            // dictionary form is ignored.
            if (string.IsNullOrWhiteSpace(relatedField))
            {
                return;
            }

            // 设置核算项目组之前，必须先给核算项目组关联的核算资料字段赋值
            var entityKey = ((Field)flexField).EntityKey;
            // Wraps the row so the related field can be read by key within the field's entity.
            var rowObject = new BOSDynamicRow(rowObj, entityKey, BillBusinessInfo);
            // If the row has no member under that key, nothing is set.
            if (!rowObject.TryGetMember(relatedField, out object flex))
            {
                return;
            }

            // 设置核算项目组
            var bdObj = ((dynamic)flex).ActiveObject as DynamicObject;
            // The related field's active object is required because its first property keys the
            // item cache. Items are written before the id is resolved because SetFlexObjectId
            // reads the group object that those writes fill.
            if (bdObj == null)
            {
                return;
            }

            // 设置核算项目组的字段
            SetFlexItemValue(flexField, rowObj, value, rowIndex);

            // 设置 核算项目组的ID属性值
            SetFlexObjectId(flexField, rowObj, bdObj);
        }

        /// <summary>
        /// 设置核算项目组的值
        /// </summary>
        /// <param name="flexField">核算项目组字段</param>
        /// <param name="rowObj">行数据包</param>
        /// <param name="value">字段值</param>
        private void SetFlexItemValue(RelatedFlexGroupField flexField, DynamicObject rowObj, object value, int rowIndex)
        {
            // Any value that is not int or long must be a Dictionary<string, object>; any other
            // type throws InvalidCastException here.
            Dictionary<string, object> dictionaryValue = (Dictionary<string, object>)value;

            foreach (var item in dictionaryValue)
            {
                var itemKey = item.Key;
                // Blank keys and empty values are skipped, so they never clear an item that is
                // already set.
                if (string.IsNullOrWhiteSpace(itemKey))
                {
                    continue;
                }

                var itemValue = item.Value;
                if (ObjectUtils.IsNullOrEmpty(itemValue))
                {
                    continue;
                }

                // The item field is found by the part of the key after the first "__", so "FX__FY"
                // gives "FY". A key without "__" makes IndexOf return -1, and Substring(1) then
                // drops only the first character.
                var itemField = flexField.RelateFlexBusinessInfo.GetField(itemKey.Substring(itemKey.IndexOf("__") + 2));
                // Keys with no matching field in the group's business info are ignored.
                if (itemField == null)
                {
                    continue;
                }

                // 核算项目是基础资料类型
                if (itemField is BaseDataField)
                {
                    // A base-data item must itself be a dictionary, or this cast throws. Only its
                    // "FNumber" entry is used, matched exactly or case-insensitively by
                    // GetDicValue.
                    var dicValue = (Dictionary<string, object>)item.Value;

                    // 根据编码获取头部基础资料对象
                    // 基础资料编码
                    var flexNumber = GetDicValue(dicValue, "FNumber");
                    // An item without a number is skipped rather than cleared.
                    if (ObjectUtils.IsNullOrEmpty(flexNumber))
                    {
                        continue;
                    }

                    // The model resolves the base data by number under the "$$" key for this row,
                    // and the update service then runs for that key so dependent field rules fire.
                    Model.SetItemValueByNumber("$$" + itemKey, flexNumber.ToString(), rowIndex);
                    ServiceContext.View.InvokeFieldUpdateService("$$" + itemKey, rowIndex);
                    // Skips the plain SetValue path below, which handles text-like items.
                    continue;
                }

                // 基础核算项目值例如'摘要'是字符串类型
                Model.SetValue("$$" + itemKey, itemValue, rowIndex);

                // 设置核算项目的值
                ServiceContext.View.InvokeFieldUpdateService("$$" + itemKey, rowIndex);
            }
        }

        /// <summary>
        /// 设置仓位核算项目ID的值
        /// </summary>
        /// <param name="flexField"></param>
        /// <param name="rowObj">父实体数据包</param>
        /// <param name="bdObj">仓位基础资料数据包</param>
        private void SetFlexObjectId(RelatedFlexGroupField flexField, DynamicObject rowObj, DynamicObject bdObj)
        {
            // 先取核算项目的值
            // 启用仓位的物料，只在第一次选择的时候走该逻辑，转换后就会是保存后的ID了。
            var flexObj = ((Field)flexField).DynamicProperty.GetValue(rowObj) as DynamicObject;

            // 替换仓位核算项目的内码ID
            bool isNull = CheckFlexFieldIsNull(flexField, bdObj, flexObj);

            // When no in-use item holds a value, the group is cleared: the object's Id is nulled,
            // and both the field and its reference id property are set to null.
            if (isNull)
            {
                if (flexObj != null)
                {
                    flexObj["Id"] = null;
                }

                ((Field)flexField).DynamicProperty.SetValue(rowObj, null);
                flexField.RefIDDynamicProperty.SetValue(rowObj, null);
                return;
            }

            // 获取核算项目（限制新录入核算项目）
            long flexDataId = 0;

            // flexObj is non-null here because CheckFlexFieldIsNull returns true for a null
            // object. The result is read three ways: negative leaves the row as is, positive is
            // taken as an existing group id, and zero leads to saving a new group.
            flexDataId = FlexServiceHelper.GetFlexDataId(ServiceContext.View.Context, flexObj, flexField.RelatedBDFlexItemLinkField);

            if (flexDataId < 0)
            {
                return;
            }

            // 如果找到对应的已有的核算项目
            if (flexDataId > 0)
            {
                // The group object's Id and the row's reference id both take the found id, so they
                // stay in step.
                flexObj["Id"] = flexDataId;
                flexField.RefIDDynamicProperty.SetValue(rowObj, flexDataId);
                return;
            }

            // 在没有启用事务的情况下，先保存数据库，替换核算项目内码
            var copyObj = OrmUtils.Clone(flexObj, false, true) as DynamicObject;
            // A copy is saved through the service. The saved object's first property is then
            // written into the group object's first property and into the row's reference id.
            var dynamicObj = BusinessDataServiceHelper.Save(ServiceContext.View.Context, copyObj);

            // 设置核算项目内码ID
            flexObj[0] = dynamicObj[0];

            // 物料上的核算项目组没有 ID,但是设置了 REF_PROP_ID
            flexField.RefIDDynamicProperty.SetValue(rowObj, dynamicObj[0]);
        }

        /// <summary>
        /// 取的Dictionary指定Key的值
        /// </summary>
        /// <param name="dic">Dictionary</param>
        /// <param name="key">要检索的字符串键</param>
        /// <returns></returns>
        private object GetDicValue(Dictionary<string, object> dic, string key)
        {
            // Tries the exact key first, then the first case-insensitive match. With no match,
            // FirstOrDefault returns a default pair, so the result is null.
            if (dic.TryGetValue(key, out var value))
            {
                return value;
            }

            var pair = dic.FirstOrDefault(p => p.Key.EqualsIgnoreCase(key));

            return pair.Value;
        }

        /// <summary>
        /// 检查是否需要保存核算项目
        /// </summary>
        /// <param name="flexField">仓位核算项目组</param>
        /// <param name="bdObj">基础资料对象</param>
        /// <param name="flexObj">核算项目对象</param>
        /// <returns></returns>
        private bool CheckFlexFieldIsNull(RelatedFlexGroupField flexField, DynamicObject bdObj, DynamicObject flexObj)
        {
            // 以下情况都表示核算项目不需要保存
            bool isAllNull = true;
            // isAllNull starts true and is ANDed with each item's isNull, so one filled item makes
            // the result false and the group is kept.
            bool isNull = false;

            // The in-use list comes from the per-instance cache. A null or empty list counts as
            // all empty.
            var flexItemList = GetInUseFlexItemInfo(flexField, bdObj, out int flexItemId, out int flexItemMasterId);
            if (flexItemList == null || flexItemList.Count == 0)
            {
                return isAllNull;
            }

            // 核算项目组的核算项目为空（更改库存组织）
            if (flexObj == null)
            {
                // With no group object there is nothing to keep, so it counts as empty.
                return isAllNull;
            }

            // 验证 所有启用核算项目组字段都为空, 因为之前已经验证了, 启用核算项目至少有一个, 所以这里不需考虑 没有任何启用核算项目组字段的情况.
            foreach (var dynamicObj in flexItemList)
            {
                // 核算项目组中的每个核算项目组的字段
                string flexItemFieldName = dynamicObj["FFlexNumber"].ToString().Substring(1);

                // The item name is FFlexNumber without its first character, for example "XABC"
                // gives "ABC". isNull is reset for each item so one item's result does not carry
                // into the next.
                isNull = false;

                // continue skips the AND below, so a blank name leaves isAllNull unchanged and the
                // item counts as neither filled nor empty.
                if (string.IsNullOrWhiteSpace(flexItemFieldName))
                {
                    // 如果是单据体上的核算项目字段没有启用, 则认为该字段为空.
                    continue;
                }

                // 判断当前核算项目组字段是否在 核算项目数据包 中
                if (!flexObj.DynamicObjectType.Properties.ContainsKey(flexItemFieldName))
                {
                    // An item whose property is missing from the group object counts as empty.
                    isNull = true;
                    isAllNull &= isNull;
                    continue;
                }

                var idFieldName = "";

                // 判断具体核算项目中是否已经存在 核算项目组的字段
                if (Convert.ToInt32(dynamicObj["FValueType"]) == 0 || Convert.ToInt32(dynamicObj["FValueType"]) == 3)
                {
                    // 基础资料
                    idFieldName = flexItemFieldName + "_Id";
                    // For value types 0 and 3, the "_Id" property is empty when it is null, empty
                    // text or zero. Convert.ToInt32 throws OverflowException for a long beyond int
                    // range.
                    if (flexObj[idFieldName] == null 
                        || flexObj[idFieldName].ToString() == "" 
                        || Convert.ToInt32(flexObj[idFieldName]) == 0)
                    {
                        isNull = true;
                    }
                }
                else if (Convert.ToInt32(dynamicObj["FValueType"]) == 1)
                {
                    // 辅助资料
                    idFieldName = flexItemFieldName + "_Id";
                    // For value type 1, only null or empty text counts as empty, so zero counts as
                    // a value.
                    if (flexObj[idFieldName] == null 
                        || flexObj[idFieldName].ToString() == "")
                    {
                        isNull = true;
                    }
                }
                else
                {
                    // 常规字段
                    idFieldName = flexItemFieldName;

                    // Other value types check the property itself by FCustomDataType. Codes 1 and
                    // 5 are empty when null or zero. Codes 2, 3 and 6 are empty when null or empty
                    // text. Code 4 is empty only when null, so false counts as filled. Any other
                    // code counts as empty.
                    switch (dynamicObj["FCustomDataType"].ToString())
                    {
                        case "1": // int
                        case "5": // long
                            {
                                // 数值类型
                                if (flexObj[idFieldName] == null || Convert.ToInt32(flexObj[idFieldName]) == 0)
                                {
                                    isNull = true;
                                }

                                break;
                            }

                        case "2": // DateTime
                        case "3": // string
                        case "6": // decimail
                            {
                                // Object类型
                                if (flexObj[idFieldName] == null || flexObj[idFieldName].ToString() == "")
                                {
                                    isNull = true;
                                }

                                break;
                            }

                        case "4": // bool
                            {
                                // bool类型
                                if (flexObj[idFieldName] == null)
                                {
                                    isNull = true;
                                }

                                break;
                            }

                        default:
                            {
                                isNull = true;
                                break;
                            }
                    }
                }

                isAllNull &= isNull;
            }

            return isAllNull;
        }

        /// <summary>
        /// 缓存 物料-使用的核算项目信息（非动态属性）
        /// </summary>
        private class UseFlexItemInfo
        {
            /// <summary>
            /// 核算项目组字段
            /// </summary>
            public string FlexGroupFieldKey { get; set; }

            /// <summary>
            /// 继续控制核算项目组的基础资料字段
            /// </summary>
            public string ControlBaseDataId { get; set; }

            /// <summary>
            /// 是否是当前 核算项目组字段 物料 关联的 核算项目组
            /// </summary>
            /// <returns>是则返回true,否则返回false</returns>
            public bool IsThisFlexGroup(string flexGroupFieldKey, string controlBaseDataId)
            {
                // Both sides are joined as "key,id" and compared case-insensitively, so key "FX"
                // with id "100" matches "fx,100".
                string thisFlexGroup = JoinKeyAndId(flexGroupFieldKey, controlBaseDataId);
                string thisUseFlexGroup = JoinKeyAndId(FlexGroupFieldKey, ControlBaseDataId);
                return string.Equals(thisFlexGroup, thisUseFlexGroup, StringComparison.OrdinalIgnoreCase);
            }

            /// <summary>
            /// 拼接
            /// </summary>
            /// <param name="flexGroupFieldKey">核算项目组字段</param>
            /// <param name="controlBaseDataId">继续控制核算项目组的 基础资料 字段</param>
            /// <returns></returns>
            private string JoinKeyAndId(string flexGroupFieldKey, string controlBaseDataId)
            {
                string result = string.Format("{0},{1}", flexGroupFieldKey, controlBaseDataId);
                return result;
            }

            /// <summary>
            /// 此核算项目使用的核算项目集合
            /// </summary>
            public List<DynamicObject> FlexList { get; set; }

            /// <summary>
            /// 此核算项目类别的内码
            /// </summary>
            public int FlexItemId { get; set; }

            /// <summary>
            /// 此核算项目类别的母板内码
            /// </summary>
            public int FlexItemMasterId { get; set; }
        }

        /// <summary>
        /// 获取核算项目组使用的核算项目（注：此方法会根据控制字段缓存数据，注意应用场合）
        /// </summary>
        /// <param name="flexField">核算项目组字段</param>
        /// <param name="bdObj">基础资料对象</param>
        /// <param name="flexItemId">此核算项目类别的内码</param>
        /// <param name="flexItemMasterId">此核算项目类别的母板内码</param>
        /// <returns></returns>
        private List<DynamicObject> GetInUseFlexItemInfo(RelatedFlexGroupField flexField, DynamicObject bdObj, out int flexItemId, out int flexItemMasterId)
        {
            // 判断有没有缓存
            UseFlexItemInfo useFlexItem = _cacheUseFlexItemInfoList.FirstOrDefault(p => p.IsThisFlexGroup(flexField.Key, Convert.ToString(bdObj[0])));

            // 如果没有缓存
            if (useFlexItem == null)
            {
                // On a cache miss, the related field must be a BaseDataField in the bill's
                // business info, or bdField is null and the next call throws. The controller is
                // called with an empty string argument, and its list and both out ids are stored
                // together.
                var bdField = BillBusinessInfo.GetField(flexField.RelatedBaseDataFlexGroupField) as BaseDataField;

                // 传入编码，解决停用核算项目获取问题
                var list = bdField.Controller.GetInUseFlexItemInfo(ServiceContext.View.Context, BillBusinessInfo, flexField, bdObj, "", out flexItemId, out flexItemMasterId);

                useFlexItem = new UseFlexItemInfo()
                {
                    FlexGroupFieldKey = flexField.Key,
                    ControlBaseDataId = Convert.ToString(bdObj[0]),
                    FlexItemId = flexItemId,
                    FlexItemMasterId = flexItemMasterId,
                    FlexList = list
                };

                // Entries are only ever added, so later calls with the same key and id reuse the
                // first result for this instance's lifetime.
                _cacheUseFlexItemInfoList.Add(useFlexItem);
            }

            // 取缓存
            flexItemId = useFlexItem.FlexItemId;
            // The out values come from the cache entry on both the hit and miss paths.
            flexItemMasterId = useFlexItem.FlexItemMasterId;
            return useFlexItem.FlexList;
        }
    }
}
