/*
 * Carries the page-style context of a form and turns it into query arguments or JSON. The JSON
 * constructor reads the same keys that GetFormData writes, so the two round-trip. GetArgument
 * builds a FluidSettingArgs for the user and picks list or bill identifiers from BizType.
 * IsBizTypeLock works out the lock from BizType and FormListId rather than reading the BizTypeLock
 * property.
 */
using System;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.Metadata
{
    /// <summary>
    /// 页面样式参数
    /// </summary>
    [Serializable]
    public class FluidSetingFormData
    {
        /// <summary>
        /// Starts as a single space, and the setter turns blank input into a space, so the layout
        /// id is never null or empty.
        /// </summary>
        private string _FormLayoutId = " ";
        /// <summary>
        /// constructer
        /// </summary>
        public FluidSetingFormData()
        {

        }
        /// <summary>
        /// constructer with formdata
        /// </summary>
        /// <param name="data">jsonobject</param>
        public FluidSetingFormData(JSONObject data) : this()
        {
            // BizType defaults to the bill type even when data is null; missing keys fall back to
            // the defaults given here.
            BizType = FormConst.FORMTYPE_BILL;
            if (data != null)
            {
                FormId = data.GetValue<string>("formId", "");
                // A missing layout id defaults to a single space, and the setter turns a blank one
                // into a space as well.
                FormLayoutId = data.GetValue<string>("formLayoutId", " ");
                FormListId = data.GetValue<string>("formListId", "");
                BizType = data.GetValue<string>("bizType", FormConst.FORMTYPE_BILL);//这里来确定列表还是单据
                BizTypeLock = data.GetValue<bool>("bizTypeLock", false);
                OpenByFormId = data.GetValue<string>("openByFormId", "");
            }
        }

        /// <summary>
        /// 参照类型Id
        /// </summary>
        public string FormId { get; set; }

        /// <summary>
        /// 布局Id（列表情景下，忽略该属性）
        /// </summary>
        public string FormLayoutId
        {
            get
            {
                return this._FormLayoutId;
            }
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    this._FormLayoutId = " ";
                    return;
                }
                this._FormLayoutId = value;
            }
        }
        /// <summary>
        /// 列表情景列表Id（布局场景下，忽略该属性）
        /// </summary>
        public string FormListId { get; set; }

        /// <summary>
        /// 获取实际业务类型
        /// </summary>
        public string TargetObjectTypeId
        {
            get
            {
                // Case is ignored when BizType is matched to the list type; any other type, null
                // included, selects FormId.
                bool isList = FormConst.FORMTYPE_LIST.Equals(this.BizType, StringComparison.OrdinalIgnoreCase);
                return isList ? this.FormListId : this.FormId;
            }
        }
        /// <summary>
        /// 场景是否锁定
        /// </summary>
        public bool BizTypeLock { get; set; }

        /// <summary>
        /// 业务功能Id
        /// </summary>
        public string OpenByFormId { get; set; }

        /// <summary>
        /// 业务类型
        /// </summary>
        public string BizType { get; set; }
    }

    /// <summary>
    /// 页面样式方案扩展
    /// </summary>
    public static class FluidSetingFormDataExtend
    {
        /// <summary>
        /// 返回页面样式查询参数
        /// </summary>
        /// <param name="obj">cus data</param>
        /// <param name="currentUser">其他参数</param>
        /// <returns> FluidSettingArgs</returns>
        public static FluidSettingArgs GetArgument(this FluidSetingFormData obj, bool currentUser = true)
        {
            // BizType is compared with the literal "list", ignoring case. Example: bizType "List",
            // formId "A" and formListId "B" give TargetFormId "B", RefrenceFormId "A" and
            // TargetLayoutId " ". A bill context gives TargetFormId "A", RefrenceFormId " " and
            // passes the layout id on.
            bool isList = "list".Equals(obj.BizType, StringComparison.OrdinalIgnoreCase);
            FluidSettingArgs args = new FluidSettingArgs
            {
                TargetFormId = isList ? obj.FormListId : obj.FormId,
                RefrenceFormId = isList ? obj.FormId : " ",
                BizType = obj.BizType,
                ApplyTo = FluidSettingApplyTo.User,
                TargetLayoutId = isList ? " " : obj.FormLayoutId,
                CurrentUserOnly = currentUser
            };
            return args;
        }

        /// <summary>
        ///返回页面样式参数/查询参数
        /// </summary>
        /// <param name="obj">cts</param>
        /// <returns>string</returns>
        public static string GetFormData(this FluidSetingFormData obj)
        {
            // Writes the six keys the JSON constructor reads, so that constructor can read the
            // string back.
            JSONObject data = new JSONObject();
            data.Put("formId", obj.FormId);
            data.Put("formLayoutId", obj.FormLayoutId);
            data.Put("formListId", obj.FormListId);
            data.Put("bizType", obj.BizType);
            data.Put("bizTypeLock", obj.BizTypeLock);
            data.Put("openByFormId", obj.OpenByFormId);
            return data.ToJSONString();
        }

        /// <summary>
        /// 判断当前数据的场景是否锁定在单据场景
        /// </summary>
        /// <param name="obj">ct</param>
        /// <returns>bool</returns>
        public static bool IsBizTypeLock(this FluidSetingFormData obj)
        {
            //单据业务类型下 且 没有传入列表Id则场景锁死
            return "bill".Equals(obj.BizType, StringComparison.OrdinalIgnoreCase) && string.IsNullOrWhiteSpace(obj.FormListId);
        }
    }
}
