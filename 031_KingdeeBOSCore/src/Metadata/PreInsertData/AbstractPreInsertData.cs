/*
 * Base for preset data items. It holds the identity fields Id, PkId and LocaleId along with CDT
 * and Path, and copies Id to and from a DynamicObject. It serializes itself to an XML fragment
 * wrapped in item markers. Two items are equal when Id and PkId match ignoring case and LocaleId
 * matches.
 */
using Kingdee.BOS.Log;
using System.ComponentModel;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using System;
using Kingdee.BOS.Serialization;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.Metadata.PreInsertData
{
    /// <summary>
    /// PreInsertData的抽象类
    /// @特性: Serializable标记该类可序列化
    /// </summary>
    [Serializable, JsonWithInstClassName]
    public abstract class AbstractPreInsertData : IPreInsertData
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public AbstractPreInsertData()
        {
            // These starting values match the DefaultValue attributes; Path stays null.
            this.Id = "";
            this.PkId = "";
            this.LocaleId = 0;
            this.CDT = "";
        }

        /// <summary>
        /// 获取或设置 数据包路径
        /// </summary>
        /// <value>
        /// 类型: String
        /// 数据包路径
        /// </value>
        public String Path { get; set; }

        /// <summary>
        /// 标识
        /// </summary>
        [SimpleProperty, DefaultValue("")]
        public virtual string Id { get; set; }

        /// <summary>
        /// 动态表单配置标识
        /// </summary>
        [SimpleProperty, DefaultValue("")]
        public virtual string CDT { get; set; }

        /// <summary>
        /// 表单数据的主键(id)
        /// </summary>
        [SimpleProperty, DefaultValue("")]
        public virtual string PkId { get; set; }

        /// <summary>
        /// 表单数据的多语言标识
        /// </summary>
        [SimpleProperty, DefaultValue(0)]
        public virtual int LocaleId { get; set; }

        /// <summary>
        /// 根据当前业务数据对象设置值
        /// </summary>
        /// <param name="dynamicObject">当前业务数据对象</param>
        public virtual void SetValue(DynamicObject dynamicObject)
        {
            // The base copies only Id; overrides that add properties extend this.
            this.Id = dynamicObject["Id"].ToString();
        }

        /// <summary>
        /// 根据类型生成一个DynamicObject
        /// </summary>
        /// <param name="dynamicObjectType">类型</param>
        /// <returns>动态类</returns>
        public virtual DynamicObject BuildDynamicObject(DynamicObjectType dynamicObjectType)
        {
            DynamicObject dynamicObject = new DynamicObject(dynamicObjectType);
            dynamicObject["Id"] = this.Id;
            return dynamicObject;
        }

        /// <summary>
        /// 序列化成XML字符串的方法
        /// </summary>
        /// <returns>转换成XML后的结果</returns>
        public virtual String SerializeToString()
        {
            DcxmlBinder binder = new PreInsertDataDcxmlBinder();
            DcxmlSerializer serializer = new DcxmlSerializer(binder);
            var returnValue = serializer.SerializeToString(this);

            // Only for these two type names, escaped entities in the XML are decoded, so "&amp;"
            // becomes "&".
            if (this.GetType().Name.Equals("BillMultiViews") || this.GetType().Name.Equals("BillMultiViews_L")) //单独处理，将&amp;操作符换成&
            {
                returnValue = System.Web.HttpUtility.HtmlDecode(returnValue);   // 采用系统的方法处理，如&amp;&lt;&gt;，而不是硬编码替换
            }

            // The text is wrapped in the item begin and end markers, and the XML declaration is
            // removed so the result is a fragment.
            returnValue = string.Format("{0}{1}{2}", PreInsertDataConst.item_B, returnValue, PreInsertDataConst.item_E);
            return returnValue.Replace(PreInsertDataConst.XMLHead, "");
        }

        /// <summary>
        /// 返回一个新的Guid字符串
        /// </summary>
        /// <returns>Guid的字符串</returns>
        public static string GetGuidId()
        {
            // Gives 32 hexadecimal characters with no hyphens.
            return Guid.NewGuid().ToString().Replace("-", "");
        }

        /// <summary>
        /// 自定义比较
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // For null this falls to object.Equals, which is false.
            if (obj == null)
            {
                return base.Equals(obj);
            }
            IPreInsertData val = obj as IPreInsertData;
            if (val != null)
            {
                // Id "AB" and "ab" with the same LocaleId and PkId count as equal. Path and CDT
                // are not compared.
                if (!StringUtils.EqualsIgnoreCase(val.Id, this.Id) || val.LocaleId != this.LocaleId || !StringUtils.EqualsIgnoreCase(val.PkId, this.PkId))
                {
                    return false;
                }
                return true;
            }
            // Objects that are not IPreInsertData fall back to reference equality.
            return base.Equals(obj);
        }

        /// <summary>
        /// 数据是否完整
        /// </summary>
        /// <returns>是否完整</returns>
        public virtual bool IsCompletedData()
        {
            // The base always reports the data as complete.
            return true;
        }
    }
}
