/*
 * Metadata helpers for forms built from BusinessInfo, LayoutInfo and Field objects. One group
 * copies field appearances, turning base-data and multi-language ones into plain text fields that
 * are unlocked and visible. A second group hides organisation fields, and fields that point at
 * them, when ctx.IsStandardEdition() is true. A third group looks up entities and fields by table,
 * column or property name and returns null on any miss. The permission group decides field
 * visibility by checking, in order, the control's visibility for the status, whether the form
 * enables field permission control, and the per-organisation results. GetOrgValue supplies the
 * organisation id used by that last step.
 */
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Org;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Kingdee.BOS.Core.Util
{
    public static class MetadataUtil
    {
        /// <summary>
        /// 克隆一份外观类 
        /// </summary>
        /// <param name="ap"></param>
        /// <returns></returns>
        public static FieldAppearance CreateQkFieldAppearance(this FieldAppearance ap)
        {
            // A null appearance is rejected with ArgumentNullException rather than returning null.
            if (ap == null)
            {
                throw new ArgumentNullException("ap");
            }

            FieldAppearance newAp = null;

            // Base-data appearances are checked first and become a TextFieldAppearance with a
            // TextField. Only properties that exist with compatible types on both sides are
            // carried over by CloneObjectProperty.
            if (ap is BaseDataFieldAppearance)
            {
                newAp = new TextFieldAppearance();
                CloneObjectProperty(ap, newAp);
                newAp.Field = new TextField();
                CloneObjectProperty(ap.Field, newAp.Field);

                //强制启用修改按钮                  
                newAp.ShowEditButton = true;
            }
            else if (ap is MultiLangTextFieldAppearance)
            {
                // 当界面覆盖后,使用多语言丢失了长文本类型，强行设置回长文本类型
                newAp = new TextFieldAppearance();
                CloneObjectProperty(ap, newAp);
                newAp.Field = new TextField();
                CloneObjectProperty(ap.Field, newAp.Field);
            }
            else
            {
                // Any other appearance type keeps its own type through ObjectUtils.CreateCopy, and
                // its Field is copied separately.
                newAp = ObjectUtils.CreateCopy(ap) as FieldAppearance;
                newAp.Field = ObjectUtils.CreateCopy(ap.Field) as Field;
            }

            if (newAp != null)
            {
                // Every copy is fully unlocked and visible in all states regardless of the source
                // settings. FireUpdateEvent is set to 1 on its field.
                newAp.Locked = (int)LockedResults.AllAllow;
                newAp.Visible = (int)VisibleResults.All;
                if (newAp.Field != null)
                {
                    newAp.Field.FireUpdateEvent = 1;
                }
            }

            return newAp;
        }

        /// <summary>
        /// 将两个类型相同的对象，一个的值赋值到另一个里面
        /// </summary>
        /// <param name="srcAP"></param>
        /// <param name="dstAP"></param>
        /// <param name="bSupportCloneable"></param>
        public static void CloneObjectProperty(object srcAP, object dstAP, bool bSupportCloneable = false)
        {
            // A null source or destination leaves the destination untouched.
            if (srcAP == null || dstAP == null)
            {
                return;
            }
            //如果对象支持克隆
            if (srcAP is ICloneable)
            {
                if (bSupportCloneable)
                {
                    dstAP = (srcAP as ICloneable).Clone();
                    return;
                }
            }
            PropertyInfo[] dstProps = dstAP.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.GetProperty);
            PropertyInfo[] srcProps = srcAP.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.GetProperty);

            foreach (PropertyInfo propItem in dstProps)
            {
                // Properties match by exact, case-sensitive name; destination properties missing
                // from the source, read-only, indexed or of another type keep their values.
                PropertyInfo prop = srcProps.FirstOrDefault(o => o.Name.Equals(propItem.Name));
                if (prop != default(PropertyInfo) && prop.CanRead && propItem.CanWrite && propItem.GetIndexParameters().Length == 0
                    && propItem.PropertyType.IsAssignableFrom(prop.PropertyType))
                {
                    propItem.SetValue(dstAP, prop.GetValue(srcAP, null), null);
                }
            }
        }
        #region 轻简版的特殊处理-签名相关

        /// <summary>
        /// 判断当前字段是否可见
        /// </summary>
        /// <param name="fld"></param>
        /// <returns></returns>
        public static bool IsVisible4StandardEdition(this Field fld, Context ctx)
        {
            // Outside the standard edition every field is visible.
            if (!ctx.IsStandardEdition())
            {
                return true;
            }

            //如果是组织基础资料类型，则不显示
            if (IsBaseDataField4Org(fld))
            {
                return false;
            }

            // Property and proxy fields are hidden when the field they depend on (ControlField) is
            // an organisation field.
            var pp = fld as BasePropertyField;
            if (pp != null)
            {
                var bpf = pp.ControlField;
                if (bpf != null && IsBaseDataField4Org(bpf))
                {
                    return false;
                }
            }

            var pp2 = fld as ProxyField;
            if (pp2 != null)
            {
                var bpf = pp2.ControlField;
                if (bpf != null && IsBaseDataField4Org(bpf))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 过滤轻简版要求不显示的控件
        /// </summary>
        /// <param name="fields"></param>
        /// <returns></returns>
        public static List<Field> FilterOrgFields4StandardEdition(Context ctx, List<Field> fields)
        {
            // Outside the standard edition the same list instance is returned. Otherwise a new
            // list is built.
            if (!ctx.IsStandardEdition())
            {
                return fields;
            }
            //第一步：找到组织字段
            var orgFlds = new HashSet<string>(fields.Where(fld =>
            {
                return IsBaseDataField4Org(fld);
            }).Select(fld => fld.Key), StringComparer.OrdinalIgnoreCase);

            //排除组织字段及所有与OrgFlds 有关系的属性
            var tmpResult = new List<Field>();
            // Drops organisation fields and any property or proxy field whose ControlFieldKey is
            // in the set. For example, from [FOrgId (OrgField), FOrgId_Name (BasePropertyField
            // with control key "forgid"), FQty] only FQty remains. A dependent field whose control
            // field is not in the list is kept.
            foreach (var fld in fields)
            {
                if (orgFlds.Contains(fld.Key))
                {
                    continue;
                }
                var pp = fld as BasePropertyField;
                if (pp != null)
                {
                    var refKey = pp.ControlFieldKey;
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(refKey) && orgFlds.Contains(refKey))
                    {
                        continue;
                    }
                }

                var pp2 = fld as ProxyField;
                if (pp2 != null)
                {
                    var refKey = pp2.ControlFieldKey;
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(refKey) && orgFlds.Contains(refKey))
                    {
                        continue;
                    }
                }
                tmpResult.Add(fld);
            }

            return tmpResult;
        }

        /// <summary>
        /// 判断是否为组织基础资料字段
        /// </summary>
        /// <param name="fld"></param>
        /// <returns></returns>
        public static bool IsBaseDataField4Org(this Field fld)
        {
            //如果是组织控件
            if (fld is OrgField)
            {
                return true;
            }

            BaseDataField bdf = fld as BaseDataField;
            // Besides OrgField, a base-data field counts as an organisation field when its
            // LookUpObjectID equals this fixed ID, compared ignoring case.
            if (bdf != null && bdf.LookUpObjectID.EqualsIgnoreCase("3f8da3f4-fe84-4456-9548-7c2c38b7c57f"))
            {
                return true;
            }
            return false;
        }

        #endregion

        /// <summary>
        /// 通过属性名取字段,如果没有找到返回null
        /// </summary>
        /// <param name="info"></param>
        /// <param name="propertName"></param>
        /// <param name="entityKey"></param>
        /// <returns></returns>
        public static Field GetFieldByPropertyName(this BusinessInfo info, string propertName, string entityKey = "")
        {
            if (info == null)
            {
                return null;
            }
            Entity entity = null;
            if (string.IsNullOrWhiteSpace(entityKey))
            {
                // With no entity key the entity at index 0 is searched.
                entity = info.GetEntity(0);
            }
            else
            {
                entity = info.GetEntity(entityKey);
            }

            if (entity == null)
            {
                return null;
            }
            // The property must exist on the entity's DynamicObjectType before the fields are
            // scanned. Matching against PropertyName is exact and case-sensitive.
            if (!entity.DynamicObjectType.Properties.Contains(propertName))
            {
                return null;
            }

            foreach (Field field in entity.Fields)
            {
                if (field.PropertyName == propertName)
                {
                    return field;
                }
            }
            return null;
        }

        /// <summary>
        /// 通过数据库表名取实体，如果没有返回null
        /// </summary>
        /// <param name="info"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public static Entity GetEntityByTableName(this BusinessInfo info, string tableName)
        {
            if (info == null)
            {
                return null;
            }
            if (string.IsNullOrWhiteSpace(tableName))
            {
                return null;
            }
            Entity findItem = null;
            // The first entity whose TableName matches ignoring case is returned.
            foreach (Entity entity in info.Entrys)
            {
                if (StringUtils.EqualsIgnoreCase(entity.TableName, tableName))
                {
                    findItem = entity;
                    break;
                }
            }

            return findItem;
        }

        /// <summary>
        /// 通过列名取得字段，如果没有找到返回null
        /// </summary>
        /// <param name="info"></param>
        /// <param name="fieldName"></param>
        /// <param name="entity"></param>
        /// <returns></returns>
        public static Field GetFieldByFieldName(this BusinessInfo info, string fieldName, Entity entity)
        {
            if (info == null)
            {
                return null;
            }
            if (entity == null)
            {
                return null;
            }
            // Only the given entity is searched, and FieldName is compared exactly and
            // case-sensitively. info is only checked for null.
            foreach (Field field in entity.Fields)
            {
                if (field.FieldName == fieldName)
                {
                    return field;
                }
            }
            return null;
        }

        #region 控制权限相关
        /// <summary>
        /// 判断当前界面状态下，某个字段在指定组织权限下是否可见
        /// </summary>
        /// <param name="formMetadata">窗口元数据</param>
        /// <param name="authResults">组织权限结果</param>
        /// <param name="dynObj">来源动态对象</param>
        /// <param name="fieldKey">要判断的字段key</param>
        /// <returns></returns>
        public static bool IsFieldAllow(FormMetadata formMetadata, List<FieldAuthResult> authResults, DynamicObject dynObj, string fieldKey, OperationStatus status)
        {
            BusinessInfo businessInfo = formMetadata.BusinessInfo;
            LayoutInfo li = formMetadata.GetLayoutInfo();
            FormAppearance form = li.GetFormAppearance();
            ControlAppearance ctlAp = li.GetControlAppearance(fieldKey);

            // A missing control appearance, or one hidden in this status, yields false before any
            // permission check.
            var result = ctlAp != null && ctlAp.IsVisible(status);
            //如果字段本身不可见，则不作处理
            if (!result)
            {
                return result;
            }

            //不需要字段权限控制的无需处理
            if (!IsPermissionControl(form, ctlAp))
            {
                return result;
            }
            //用户没有对应的权限结果时无需处理
            if (ListUtils.IsEmpty(authResults))
            {
                // When permission control is off, or no results exist for the user, a visible
                // field stays allowed.
                return result;
            }
            //如果是代理字段，则使用关联字段
            var propertyKey = ctlAp.Key;
            // Proxy fields are judged by the key of the appearance they proxy.
            var proxyAp = ctlAp as ProxyFieldAppearance;
            if (proxyAp != null && proxyAp.ControlFieldAppearance != null)
            {
                propertyKey = proxyAp.ControlFieldAppearance.Key;
            }
            var orgEnable = false;
            var orgValue = GetOrgValue(formMetadata.BusinessInfo, dynObj, out orgEnable);


            var form1 = businessInfo.GetForm();
            // With organisation filtering off, a BOS_BizBill form with StrategyType 1 is decided
            // by FieldAuthResult.FieldIsAllowAndDenyFirst.
            if (!orgEnable && form1.ElementType == (int)BOSEnums.Enu_BOSElementType.BOS_BizBill && form1.StrategyType == 1)
            {
                return FieldAuthResult.FieldIsAllowAndDenyFirst(authResults, propertyKey);
            }

            // With an organisation value, only the result for that organisation decides. For
            // example, with orgValue 100 and results for organisations 1 and 100, only
            // organisation 100's FieldAllow answer counts. Without one, the field is allowed if
            // any result allows it. No matching result gives false.
            foreach (var item in authResults)
            {
                if (orgValue > 0)
                {
                    //当传入组织值时，判断是否为单据关联的业务单元组织
                    if (orgValue != item.Org.Id)
                    {
                        continue;
                    }
                    return item.FieldAllow(propertyKey);
                }
                //如果有字段权限，直接返回
                if (item.FieldAllow(propertyKey))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 判断当前字段是否需要进行字段级权限控制
        /// </summary>
        /// <param name="formAppearance">窗体界面外观</param>
        /// <param name="ctl">当前控件界面外观</param>
        /// <returns></returns>
        public static bool IsPermissionControl(FormAppearance formAppearance, ControlAppearance ctl)
        {
            // Both conditions are required: the form's field permission setting must be Control,
            // and the control must be a field appearance. Buttons and layout controls never
            // qualify.
            return formAppearance.FieldPermissionControl == (int)FieldPermissionResults.Control && ctl is FieldAppearance;
        }

        /// <summary>
        /// 获取当前DynamicObject中的组织值
        /// </summary>
        /// <param name="businessInfo">业务对象</param>
        /// <param name="dynObj"></param>
        /// <param name="isOrgFilter">是否启用组织过滤</param>
        /// <returns></returns>
        public static long GetOrgValue(BusinessInfo businessInfo, DynamicObject dynObj, out bool isOrgFilter)
        {
            long orgValue = 0;
            isOrgFilter = false;

            //增加组织过滤的值,如果启用组织过滤，则一定会过滤值。
            String useOrgField;
            bool isUseOrgFilter = Permission.Utils.IsUseOrgFilter(out useOrgField, businessInfo, null);
            if (!isUseOrgFilter)
            {
                return orgValue;
            }
            // isOrgFilter becomes true as soon as the business object uses organisation filtering,
            // even if no organisation value is found below.
            isOrgFilter = true;
            if (StringUtils.IsEmpty(useOrgField))
            {
                return orgValue;
            }
            object orgObj;
            dynObj.TryGetValue(useOrgField, out orgObj);
            if (ObjectUtils.IsNullOrEmpty(orgObj))
            {
                return orgValue;
            }

            var orgDyObj = orgObj as DynamicObject;
            // A DynamicObject value contributes its "Id", and any other value is converted
            // directly. A non-numeric value makes Convert.ToInt64 throw. A result of 0 means no
            // organisation.
            orgValue = Convert.ToInt64(orgDyObj != null ? orgDyObj["Id"] : orgObj);
            return orgValue;
        }
        #endregion
        /// <summary>
        /// 获取实体元数据中维护的参数业务对象的主键,如存在,则不会依据FormType动态获取
        /// 这里用于动态服务端返回当前界面对应的参数业务对象主键
        /// </summary>
        /// <param name="businessInfo"></param>
        /// <returns></returns>
        public static string GetParameterObjectId(BusinessInfo businessInfo)
        {
            string parameterObjectId = businessInfo.GetForm().ParameterObjectId;
            // A parameter object ID stored on the form takes precedence over the element-type
            // defaults below.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(parameterObjectId))
            {
                return parameterObjectId;
            }
            int iEleType = businessInfo.GetForm().ElementType;
            switch (iEleType)
            {
                case (int)BOSEnums.Enu_BOSElementType.BOS_BillForm:
                case (int)BOSEnums.Enu_BOSElementType.BOS_BizBill:
                    return "BOS_BillUserParameter";
                case (int)BOSEnums.Enu_BOSElementType.BOS_Report:
                    return "BOS_ReportUserParameter";
                default:
                    // Element types other than bill, business bill and report have no default
                    // parameter object, so null is returned.
                    return null;
            }
        }
    }

}
