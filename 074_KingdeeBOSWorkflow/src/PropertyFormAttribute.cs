using System;

namespace Kingdee.BOS.Workflow
{
    /// <summary>
    /// 为自定义元件指定属性页面
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple=false)]
    public class PropertyFormAttribute : System.Attribute
    {
        /// <summary>
        /// 属性页面的元数据标识
        /// </summary>
        public string FormId { get; private set; }

        /// <summary>
        /// 构造自定义元件属性页面的描述对象
        /// </summary>
        /// <param name="formId">属性页面的元数据标识</param>
        public PropertyFormAttribute(string formId)
        {
            // AllowMultiple is false, so a class names at most one property page; the id is stored
            // unchecked and may be null.
            this.FormId = formId;
        }
    }
}
