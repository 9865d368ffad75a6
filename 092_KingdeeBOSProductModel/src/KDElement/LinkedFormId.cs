/*
 * Describes the form a license check targets and carries two caller-supplied delegates. One maps
 * an identifier to a form identifier, and the other fetches a form's node information for a
 * context; all values are fixed at construction.
 */
using System;

namespace Kingdee.BOS.ProductModel.KDElement
{
    /// <summary>
    /// 许可检查所针对的表单：表单标识、所属子系统（及页面），以及由标识取表单标识、取表单节点信息的方法
    /// </summary>
    public class LinkedFormId
    {
        /// <summary>
        /// Same as the five-argument constructor, with the page identifier left null.
        /// </summary>
        public LinkedFormId(string formId, string subSystemId, Func<string, string> getFormIdById, Func<Context, string, FormInfo> getFormInfo)
            : this(formId, subSystemId, getFormIdById, getFormInfo, null)
        {
        }

        public LinkedFormId(string formId, string subSystemId, Func<string, string> getFormIdById, Func<Context, string, FormInfo> getFormInfo, string pageId)
        {
            this.FormId = formId;
            this.SubSystemId = subSystemId;
            this.GetFormIdById = getFormIdById;
            this.GetFormInfo = getFormInfo;
            this.PageId = pageId;
        }

        public string FormId { get; private set; }

        public string SubSystemId { get; private set; }

        public string PageId { get; private set; }

        public Func<string, string> GetFormIdById { get; private set; }

        public Func<Context, string, FormInfo> GetFormInfo { get; private set; }

        /// <summary>
        /// 产品模型中表单节点的标识即表单标识
        /// </summary>
        public static string GetFromIdById(string id)
        {
            // Returns its argument unchanged, so passing this method as getFormIdById makes that
            // mapping an identity; null stays null.
            return id;
        }
    }
}
