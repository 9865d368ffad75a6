/*
 * Checks that a property has a non-blank value, with a special path for the TableName property of
 * form metadata. For TableName, sub-entities are exempt, and a blank value only raises a Warning,
 * and only when the form's ElementType is 400 or 100. Every other property gets an Error when it
 * is null, empty or whitespace.
 */
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.PropertyCheck;
using Kingdee.BOS.Resource;
using System;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using System.Web.Compilation;

namespace Kingdee.BOS.Core.Metadata.PropertyCheck
{
    /// <summary>
    /// 属性必须输入
    /// </summary>
    [Serializable]
    public class MustInput : AbstractPropCheckRule
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="checkRuleName"></param>
        /// <param name="parameter"></param>
        public MustInput(string checkRuleName, string parameter) : base(checkRuleName, parameter) { }

        /// <summary>
        /// 检查
        /// </summary>
        /// <param name="metadata"></param>
        /// <param name="obj"></param>
        /// <param name="property"></param>
        /// <param name="propertyvalue"></param>
        /// <param name="isv"></param>
        /// <returns></returns>
        public override PropertyCheckResultRow Check(AbstractBusinessMetadata metadata, AbstractElement obj, ElementProperty property, object propertyvalue, ISV isv)
        {
            PropertyCheckResultRow result = null;

            // Once this branch is taken, the general Error branch below is not reached, so a blank
            // TableName on form metadata never becomes an Error.
            if (metadata is FormMetadata && StringUtils.EqualsIgnoreCase(property.PropertyName, "TableName"))
            {
                //处理子单据集合
                if (obj is SubEntryEntity || obj is SubHeadEntity)
                {
                    // SubEntryEntity and SubHeadEntity elements return null here, whatever their
                    // TableName.
                    return result;
                }

                var formentity = (metadata as FormMetadata).BusinessInfo.GetForm();
                // For any other form ElementType a blank TableName is accepted with no row.
                if ((formentity.ElementType == 400
                    || formentity.ElementType == 100)
                    && (propertyvalue == null || propertyvalue.ToString().Trim().Length == 0))
                {
                    string errMsg = string.Format(ResManager.LoadKDString("标识为“{0}”-属性名为“{1}”的元素值为空 ，可能导致该业务对象运行时取数错误。", "002022030011950", SubSystemType.BOS),
                        obj.Key, property.Name);
                    result = new PropertyCheckResultRow(PropertyCheckResultRow.CheckResultType.Warning, errMsg);
                }
            }
            else if (propertyvalue == null || propertyvalue.ToString().Trim().Length == 0)
            {
                //{0}必须输入
                string errMsg = string.Format(ResManager.LoadKDString("元素{0}-{1} 必须设置", "002022030011953", SubSystemType.BOS),
                    obj.Key, property.Name);
                // Whitespace-only values count as blank because the string form is trimmed before
                // its length is tested; for example "  " fails.
                result = new PropertyCheckResultRow(PropertyCheckResultRow.CheckResultType.Error, errMsg);
            }


            return result;
        }
    }
}
