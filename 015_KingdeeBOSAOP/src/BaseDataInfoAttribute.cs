/*
 * Marks a method parameter as carrying keys of one base data form. The caching interceptor pairs
 * this FormId with the argument's text to build cache tags such as formId_value.
 */
using System;

namespace Kingdee.BOS.AOP
{
    /// <summary>
    /// 标记接口的实现类方法参数是否会引用到基础资料，必须要显示标记该特性在参数上
    /// 当且仅当标记的参数是自定义基础资料表单的主键，并且参数主键为long，不可为空，例如（UdoBasedata01_id,UdoBasedata02_id）
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false, Inherited = false)]
    public class BaseDataInfoAttribute : Attribute
    {
        public string FormId { get; private set; }

        /// <summary>
        /// 指定参数引用的基础资料表单
        /// </summary>
        /// <param name="formId">标识时，名称一律小写</param>
        public BaseDataInfoAttribute(string formId)
        {
            // A null, empty or whitespace id throws, so FormId is never blank once constructed.
            if (string.IsNullOrWhiteSpace(formId))
            {
                throw new ArgumentNullException("FormId");
            }
            this.FormId = formId;
        }
    }
}
