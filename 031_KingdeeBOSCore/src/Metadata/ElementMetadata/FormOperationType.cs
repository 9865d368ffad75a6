/*
 * Wraps a DynamicObject describing a form operation type and gives typed read and write access to
 * its entries. These cover identity, localized name, the operation key, the class names used at
 * run time, in designers and on the web, enable state, element id lists and a workflow flag. Each
 * property maps to one DataEntity key and converts on read with Convert or a cast. Domain holds
 * scenario bit flags that the IsFit methods test against Domain_Client and Domain_Mobile.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Core.Metadata.ElementMetadata
{
    /// <summary>
    /// 表单操作类型对象
    /// </summary>
    public class FormOperationType : DynamicObjectView
    {
        /// <summary>
        /// Bit values for Domain; 3 means both web client and mobile.
        /// </summary>
        public const int Domain_Client = 1;
        public const int Domain_Mobile = 2;

        #region 构造方法
        /// <summary>
        /// 构造并绑定动态集合
        /// </summary>
        /// <param name="obj"></param>
        public FormOperationType(DynamicObject obj)
            : base(obj)
        { }

        /// <summary>
        /// Lets a DynamicObject be assigned where a FormOperationType is expected, building a new
        /// view each time.
        /// </summary>
        public static implicit operator FormOperationType(DynamicObject obj)
        {
            return new FormOperationType(obj);
        }
        #endregion

        /// <summary>
        /// 操作类型Id
        /// </summary>
        public long Id
        {
            get { return Convert.ToInt64(this.DataEntity["Id"]); }
            set
            {
                this.DataEntity["Id"] = value;
            }
        }
        /// <summary>
        /// 操作类型名称
        /// </summary>
        public LocaleValue Name
        {
            // A direct cast from object, so null stays null and an entry of another type throws
            // InvalidCastException.
            get { return (LocaleValue)this.DataEntity["Name"]; }
            set
            {
                this.DataEntity["Name"] = value;
            }
        }

        /// <summary>
        /// 是否内置
        /// </summary>
        public bool IsConfirm
        {
            // Convert.ToBoolean turns a null entry into false and accepts "True" or "False" text
            // in any letter case.
            get { return Convert.ToBoolean(this.DataEntity["IsConfirm"]); }
            set
            {
                this.DataEntity["IsConfirm"] = value;
            }
        }

        /// <summary>
        /// 操作名称
        /// </summary>
        public string Operation
        {
            get { return Convert.ToString(this.DataEntity["Operation"]); }
            set
            {
                this.DataEntity["Operation"] = value;
            }
        }

        /// <summary>
        /// 依附操作类
        /// </summary>
        public string ServiceClass
        {
            get { return Convert.ToString(this.DataEntity["ServiceClass"]); }
            set
            {
                this.DataEntity["ServiceClass"] = value;
            }
        }

        /// <summary>
        /// 服务设计器类
        /// </summary>
        public string ServiceDesignerClass
        {
            get { return Convert.ToString(this.DataEntity["ServiceDesignerClass"]); }
            set
            {
                this.DataEntity["ServiceDesignerClass"] = value;
            }
        }

        /// <summary>
        /// Web 服务类
        /// </summary>
        public string WebServiceClass
        {
            get { return Convert.ToString(this.DataEntity["WebServiceClass"]); }
            set
            {
                this.DataEntity["WebServiceClass"] = value;
            }
        }

        /// <summary>
        /// 服务类扩展
        /// </summary>
        public string ServiceClassExt
        {
            get { return Convert.ToString(this.DataEntity["ServiceClassExt"]); }
            set
            {
                this.DataEntity["ServiceClassExt"] = value;
            }
        }

        /// <summary>
        /// 设计器类
        /// </summary>
        public string DesignerClass
        {
            get { return Convert.ToString(this.DataEntity["DesignerClass"]); }
            set
            {
                this.DataEntity["DesignerClass"] = value;
            }
        }

        /// <summary>
        /// 启用状态
        /// </summary>
        public string EnabledState
        {
            get { return Convert.ToString(this.DataEntity["EnabledState"]); }
            set
            {
                this.DataEntity["EnabledState"] = value;
            }
        }

        /// <summary>
        /// 操作对象标识组
        /// </summary>
        public string OperEleIds
        {
            get { return Convert.ToString(this.DataEntity["OperEleIds"]); }
            set
            {
                this.DataEntity["OperEleIds"] = value;
            }
        }
        /// <summary>
        /// Read and written under the "TopClassIds" key; a null entry reads as an empty string.
        /// </summary>
        public string TopClassIds
        {
            get { return Convert.ToString(this.DataEntity["TopClassIds"]); }
            set
            {
                this.DataEntity["TopClassIds"] = value;
            }
        }

        #region 应用场景
        /// <summary>
        /// 应用场景类型:1：Web场景；2：移动场景。
        /// </summary>
        public int Domain
        {
            // Stored under "AppScenarioType", the same key FormBusinessServiceType uses for
            // FitDomains.
            get { return Convert.ToInt32(this.DataEntity["AppScenarioType"]); }
            set { this.DataEntity["AppScenarioType"] = value; }
        }

        /// <summary>
        /// 验证当前对象是否满足指定的应用场景
        /// </summary>
        /// <param name="type_Domain">Domain_Client/Domain_Mobile</param>
        /// <returns></returns>
        public bool IsFitDomain(int type_Domain)
        {
            // True only when every bit of the argument is set. With Domain 3, IsFitDomain(1), (2)
            // and (3) all hold; with Domain 1, IsFitDomain(3) is false.
            return (Domain & type_Domain) == type_Domain;
        }
        /// <summary>
        /// 验证当前对象是否适用Web场景下的业务服务类型
        /// </summary>
        /// <returns></returns>
        public bool IsFitClient()
        {
            return (Domain & Domain_Client) == Domain_Client;
        }
        /// <summary>
        /// 验证当前对象是否适用移动场景下的业务服务类型
        /// </summary>
        /// <returns></returns>
        public bool IsFitMobile()
        {
            return (Domain & Domain_Mobile) == Domain_Mobile;
        }
        #endregion

        /// <summary>
        /// 调用的最终类名称
        /// </summary>
        public string ServiceInvokeClass
        {
            get { return Convert.ToString(this.DataEntity["ServiceInvokeClass"]); }
            set
            {
                this.DataEntity["ServiceInvokeClass"] = value;
            }
        }

        /// <summary>
        /// 是否支持工作流
        /// </summary>
        public bool IsSupportWF
        {
            // Backed by the "FISSupportWF" key, so the property name and the stored key differ.
            get { return Convert.ToBoolean(this.DataEntity["FISSupportWF"]); }
            set
            {
                this.DataEntity["FISSupportWF"] = value;
            }
        }
    }
}
