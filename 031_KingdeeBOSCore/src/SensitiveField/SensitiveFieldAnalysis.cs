/*
 * Finds the sensitive-field configuration entry that applies to a form field.
 * SensitiveFieldFactory.GetFieldInfo picks an analysis class from the field's ElementType. Each
 * subclass's GetSensitiveInfo then searches a supplied list of SensitiveFieldInfo for the first
 * entry with the same element type. For element type 13, a match also needs FieldId to equal the
 * name of the referenced form's object type, ignoring case. SensitiveFieldInfo and
 * EmpowerFieldInfo only carry configuration and per-role permission values. A lookup returns null
 * when nothing matches, when an input is null, or after a logged exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Log;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.SensitiveField
{
    /// <summary>
    /// 敏感字段数据对象
    /// </summary>
    public class SensitiveFieldInfo
    {
        /// <summary>
        /// 配置id
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 字段类型
        /// </summary>
        public string FieldType { get; set; }
        
        /// <summary>
        /// 字段编码
        /// </summary>
        public string FieldId { get; set; }
        
        /// <summary>
        /// 字段名称
        /// </summary>
        public LocaleValue FieldName { get; set; }
        
        /// <summary>
        /// 字段Element类型
        /// </summary>
        public int FieldelementType { get; set; }
        
        /// <summary>
        /// 查看权限
        /// </summary>
        public string FView { get; set; }
        
        /// <summary>
        /// 编辑权限
        /// </summary>
        public string FEdit { get; set; }
    }

    /// <summary>
    /// 指定角色敏感字段权限数据对象
    /// </summary>
    public class EmpowerFieldInfo
    {
        /// <summary>
        /// 敏感字段基础信息id
        /// </summary>
        public string SensiveId { get; set; }
        
        /// <summary>
        /// 对象类型
        /// </summary>
        public string ObjectTypeID { get; set; }
        
        /// <summary>
        /// 字段类型
        /// </summary>
        public string Key { get; set; }
        
        /// <summary>
        /// 字段编码
        /// </summary>
        public string EntityKey { get; set; }
        
        /// <summary>
        /// 查看权限
        /// </summary>
        public string FView { get; set; }
        
        /// <summary>
        /// 编辑权限
        /// </summary>
        public string FEdit { get; set; }
    }

    /// <summary>
    /// 敏感字段工厂类
    /// </summary>
    public class SensitiveFieldFactory
    {
       /// <summary>
       /// 获取对应的敏感字段处理类实例
       /// </summary>
       /// <param name="field">字段元数据对象</param>
       /// <returns>对应敏感字段处理类实例</returns>
        public static SensitiveFieldAnalysis GetFieldInfo(Field field)
        {
            // Every branch of the switch assigns analysis, so a non-null field never yields null;
            // a null field throws on field.ElementType before the switch runs.
            SensitiveFieldAnalysis analysis = null;
            switch (field.ElementType)
            {
                // Element types 20, 21, 22, 54 and 55 share the plain match on element type alone.
                case 20:
                case 21:
                case 22:
                case 54:
                case 55:
                    analysis = new CommonSensitiveField(field);
                    break;
                // BaseDataSensitiveField casts the field to BaseDataField, so it is created only
                // for this element type.
                case 13:
                    analysis = new BaseDataSensitiveField(field);
                    break;
                // Any other element type falls back to DefaultSensitiveField, whose lookup is the
                // same type-only match as CommonSensitiveField.
                default:
                    analysis = new DefaultSensitiveField(field);
                    break;
            }
            return analysis;
        }
    }

    /// <summary>
    /// 敏感字段处理抽象类
    /// </summary>
    public abstract class SensitiveFieldAnalysis
    {
        /// <summary>
        /// 字段元数据对象
        /// </summary>
        protected Field _field { get; private set; }
        
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="field">字段元数据对象</param>
        public SensitiveFieldAnalysis(Field field)
        {
            // The field is stored once: subclasses read it through the protected getter, and only
            // this base class can set it.
            _field = field;
        }

        /// <summary>
        /// 获取指定字段的敏感字段基础信息
        /// </summary>
        /// <param name="SensitiveConfig">当前表单元数据对象中所有是其他表单元数据对象的敏感字段基础信息</param>
        /// <returns>指定字段的敏感字段基础信息</returns>
        public abstract SensitiveFieldInfo GetSensitiveInfo(List<SensitiveFieldInfo> SensitiveConfig);
    }

    /// <summary>
    /// 常规类型字段敏感字段处理类
    /// </summary>
    public class CommonSensitiveField : SensitiveFieldAnalysis
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="field">字段元数据对象</param>
        public CommonSensitiveField(Field field) : base(field)
        {
        }

        /// <summary>
        /// 获取指定字段的敏感字段基础信息
        /// </summary>
        /// <param name="SensitiveConfig">当前表单元数据对象中所有是其他表单元数据对象的敏感字段基础信息</param>
        /// <returns>指定字段的敏感字段基础信息</returns>
        public override SensitiveFieldInfo GetSensitiveInfo(List<SensitiveFieldInfo> SensitiveConfig)
        {
            SensitiveFieldInfo result = null;
            try
            {
                // With a null list or a null field the result stays null and nothing is logged;
                // otherwise FirstOrDefault returns the first match in list order, so among entries
                // with the same element type the earliest one wins.
                if (SensitiveConfig != null && _field != null)
                {
                    //对于常规类型直接根据字段类型进行过滤即可
                    result = SensitiveConfig.FirstOrDefault(a => a.FieldelementType == _field.ElementType);
                }
            }
            catch (Exception er)
            {
                // The exception is logged and swallowed, so callers see null just as when no entry
                // matches.
                Logger.Error("BOS CommonSensitiveField.GetSensitiveInfo Error:", er.Message, er);
            }
            return result;
        }
    }


    /// <summary>
    /// 引用类型字段敏感字段处理类
    /// </summary>
    public class BaseDataSensitiveField : SensitiveFieldAnalysis
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="field">字段元数据对象</param>
        public BaseDataSensitiveField(Field field) : base(field)
        {
        }

        /// <summary>
        /// 获取指定字段的敏感字段基础信息
        /// </summary>
        /// <param name="SensitiveConfig">当前表单元数据对象中所有是其他表单元数据对象的敏感字段基础信息</param>
        /// <returns>指定字段的敏感字段基础信息</returns>
        public override SensitiveFieldInfo GetSensitiveInfo(List<SensitiveFieldInfo> SensitiveConfig)
        {
            SensitiveFieldInfo result = null;
            try
            {
                // Same null guard as the common case: a null list or null field gives null without
                // logging.
                if (SensitiveConfig != null && _field != null)
                {
                    //首先必须得是引用类型，同时其引用的必须得是字段所在的元数据对象，而不是和当前字段关联字段所在对象，所以不能根据字段名称，应该是引用元数据对象名称
                    DynamicObjectType objType = ((BaseDataField)_field).RefFormDynamicObjectType;
                    // A field with no referenced object type gets no match, even if an entry with
                    // its element type exists.
                    if (objType != null)
                    {
                        //最后是该字段所在的表单元数据对象
                        string refName = ((DynamicMetadata)((BaseDataField)_field).RefFormDynamicObjectType).Name;
                        // Both element type and FieldId must match. For example, an entry with
                        // FieldelementType 13 and FieldId "bd_x" matches a type-13 field whose
                        // referenced object type is named "BD_X", because the comparison ignores
                        // case.
                        result = SensitiveConfig.FirstOrDefault(a => a.FieldelementType == _field.ElementType && StringUtils.EqualsIgnoreCase(a.FieldId, refName));
                    }
                }
            }
            catch (Exception er)
            {
                // A failed cast above, either to BaseDataField or to DynamicMetadata, throws
                // InvalidCastException, which is logged here and leaves the result null.
                Logger.Error("BOS BaseDataSensitiveField.GetSensitiveInfo Error:", er.Message, er);
            }
            return result;
        }
    }

    /// <summary>
    /// 默认处理类，即未进行处理的字段类型
    /// </summary>
    public class DefaultSensitiveField : SensitiveFieldAnalysis
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="field">字段元数据对象</param>
        public DefaultSensitiveField(Field field) : base(field)
        {
        }

        /// <summary>
        /// 获取指定字段的敏感字段基础信息
        /// </summary>
        /// <param name="SensitiveConfig">当前表单元数据对象中所有是其他表单元数据对象的敏感字段基础信息</param>
        /// <returns>指定字段的敏感字段基础信息</returns>
        public override SensitiveFieldInfo GetSensitiveInfo(List<SensitiveFieldInfo> SensitiveConfig)
        {
            SensitiveFieldInfo result = null;
            try
            {
                if (SensitiveConfig != null && _field != null)
                {
                    // First entry in list order whose element type equals the field's, the same
                    // rule as CommonSensitiveField.
                    result = SensitiveConfig.FirstOrDefault(a => a.FieldelementType == _field.ElementType);
                }
            }
            catch (Exception er)
            {
                // Exceptions are logged and swallowed, and the method returns null.
                Logger.Error("BOS DefaultSensitiveField.GetSensitiveInfo Error:", er.Message, er);
            }
            return result;
        }
    }
}
