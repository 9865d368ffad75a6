/*
 * Wraps a DynamicObject that describes a business service component and gives its entries typed
 * properties; each getter reads and each setter writes one DataEntity key, sometimes under another
 * name, such as "RunComponent" for ClassName. Two bit-flag values drive the checks: FitEvents
 * holds the event kinds the service supports and FitDomains the application scenarios. The IsFit
 * methods test bits in these against the constants. The implicit conversion lets a DynamicObject
 * be used wherever this view is expected.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.ElementMetadata
{
    /// <summary>
    /// 表单业务服务类型对象
    /// </summary>
    [Serializable]
    public class FormBusinessServiceType : DynamicObjectView
    {
        #region 构造方法
        /// <summary>
        /// 构造并绑定动态集合
        /// </summary>
        /// <param name="obj"></param>
        public FormBusinessServiceType(DynamicObject obj)
            : base(obj)
        { }

        /// <summary>
        /// Builds a new view on each conversion.
        /// </summary>
        public static implicit operator FormBusinessServiceType(DynamicObject obj)
        {
            return new FormBusinessServiceType(obj);
        }
        #endregion

        /// <summary>
        /// 服务组件Id
        /// </summary>
        public long Id
        {
            // Convert.ToInt64 turns a null entry into 0.
            get { return Convert.ToInt64(this.DataEntity["Id"]); }
            set
            {
                this.DataEntity["Id"] = value;
            }
        }
        /// <summary>
        /// 服务组件名称
        /// </summary>
        public string Name
        {
            get { return Convert.ToString(this.DataEntity["Name"]); }
            set
            {
                this.DataEntity["Name"] = value;
            }
        }
        /// <summary>
        /// 服务组件描述
        /// </summary>
        public LocaleValue Description
        {
            // A direct cast from object, so a null entry gives null and an entry of another type
            // throws InvalidCastException.
            get { return (LocaleValue)this.DataEntity["Description"]; }
            set
            {
                this.DataEntity["Description"] = value;
            }
        }

        /// <summary>
        /// 支持的事件类型：字段修改、实体规则、按钮点击、操作、单据转换。
        /// </summary>
        public int FitEvents
        {
            // Returns -1 when the object's type has no "Type" property. Since -1 has every bit
            // set, every event check then returns true.
            get
            {
                String propName = "Type";
                if (this.DataEntity.DynamicObjectType.Properties.ContainsKey(propName))
                    return Convert.ToInt32(this.DataEntity[propName]);
                else return -1;
            }
            set { this.DataEntity["Type"] = value; }
        }

        #region 字段常量值
        /// <summary>
        /// Powers of two, so one FitEvents value can combine kinds; 5 means field changed plus
        /// button click.
        /// </summary>
        public const int Type_FieldChanged = 1;
        public const int Type_EntityRule = 2;
        public const int Type_ButtonClick = 4;
        public const int Type_Operation = 8;
        public const int Type_ConvertBill = 16;
        #endregion

        /// <summary>
        /// 验证当前对象是否满足指定的事件类型
        /// </summary>
        /// <param name="type_event">事件类型</param>
        /// <returns></returns>
        public bool IsFitEvent(int type_event)
        {
            // Every bit of the argument must be set. With FitEvents 5, IsFitEvent(1) and
            // IsFitEvent(5) are true, IsFitEvent(3) is false, and IsFitEvent(0) is always true.
            return (FitEvents & type_event) == type_event;
        }
        /// <summary>
        /// 验证当前对象是否满足字段修改事件
        /// </summary>
        /// <returns></returns>
        public bool IsFitFieldChanged()
        {
            return (FitEvents & Type_FieldChanged) == Type_FieldChanged;
        }
        /// <summary>
        /// 验证当前对象是否满足实体规则事件
        /// </summary>
        /// <returns></returns>
        public bool IsFitEntityRule()
        {
            return (FitEvents & Type_EntityRule) == Type_EntityRule;
        }
        /// <summary>
        /// 验证当前对象是否满足按钮事件
        /// </summary>
        /// <returns></returns>
        public bool IsFitButtonClick()
        {
            return (FitEvents & Type_ButtonClick) == Type_ButtonClick;
        }
        /// <summary>
        /// 验证当前对象是否满足操作事件
        /// </summary>
        /// <returns></returns>
        public bool IsFitOperation()
        {
            return (FitEvents & Type_Operation) == Type_Operation;
        }
        /// <summary>
        /// 验证当前对象是否满足单据转换事件
        /// </summary>
        /// <returns></returns>
        public bool IsFitConvertBill()
        {
            return (FitEvents & Type_ConvertBill) == Type_ConvertBill;
        }

        #region 应用场景
        /// <summary>
        /// 获取或者设置应用场景
        /// </summary>
        public int FitDomains
        {
            get { return Convert.ToInt32(this.DataEntity["AppScenarioType"]); }
            set { this.DataEntity["AppScenarioType"] = value; }
        }

        #region 常量值
        /// <summary>
        /// Bit flags for FitDomains; 3 sets both, so IsFitClient and IsFitMobile both return true.
        /// </summary>
        public const int Domain_Client = 1;
        public const int Domain_Mobile = 2;
        #endregion

        /// <summary>
        /// 验证当前对象是否满足指定的应用场景
        /// </summary>
        /// <param name="type_Domain">Domain_Client/Domain_Mobile</param>
        /// <returns></returns>
        public bool IsFitDomain(int type_Domain)
        {
            // Uses the same all-bits rule as IsFitEvent, applied to FitDomains.
            return (FitDomains & type_Domain) == type_Domain;
        }
        /// <summary>
        /// 验证当前对象是否适用Web场景下的业务服务类型
        /// </summary>
        /// <returns></returns>
        public bool IsFitClient()
        {
            return (FitDomains & Domain_Client) == Domain_Client;
        }
        /// <summary>
        /// 验证当前对象是否适用移动场景下的业务服务类型
        /// </summary>
        /// <returns></returns>
        public bool IsFitMobile()
        {
            return (FitDomains & Domain_Mobile) == Domain_Mobile;
        }
        #endregion

        /// <summary>
        /// 服务执行类名称
        /// </summary>
        public string ClassName
        {
            // Stored under "RunComponent"; Convert.ToString gives an empty string for a null
            // entry.
            get { return Convert.ToString(this.DataEntity["RunComponent"]); }
            set
            {
                this.DataEntity["RunComponent"] = value;
            }
        }
        /// <summary>
        /// 推送类
        /// </summary>
        public string PushClassName
        {
            // Backed by the "PushComponent" key, not by the property name.
            get { return Convert.ToString(this.DataEntity["PushComponent"]); }
            set
            {
                this.DataEntity["PushComponent"] = value;
            }
        }
        /// <summary>
        /// 获取或者设置组件配置类
        /// </summary>
        public string SetComponent
        {
            get { return Convert.ToString(this.DataEntity["SetComponent"]); }
            set
            {
                this.DataEntity["SetComponent"] = value;
            }
        }
        /// <summary>
        /// 获取或者设置访问点ID
        /// </summary>
        public string RefactClass
        {
            get { return Convert.ToString(this.DataEntity["RefactClass"]); }
            set
            {
                this.DataEntity["RefactClass"] = value;
            }
        }
        /// <summary>
        /// 默认操作时机
        /// </summary>
        public int DefaultRaiseType
        {
            // Convert.ToInt32 yields 0 for a null entry.
            get { return Convert.ToInt32(this.DataEntity["DefaultRaiseType"]); }
            set
            {
                this.DataEntity["DefaultRaiseType"] = value;
            }
        }
    }
}
