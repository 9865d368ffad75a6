/*
 * Carries the settings for opening a bill form and turns them into the JSON parameters sent to the
 * web client, with CreateWebParams starting from the base form's JSON and adding the bill-specific
 * keys. The primary key, group, parent and default bill type are written only when present, while
 * status, creation source, layout, input mode and the navigation flag are always written.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Bill
{
    public class BillShowParameter : DynamicFormShowParameter
    {
        /// <summary>
        /// Starts true, so a parameter that never sets AllowNavigation still sends
        /// allowNavigation=true.
        /// </summary>
        private bool _allowNavigation = true;  // 默认允许跳转

        public string PKey { get; set; }

        public OperationStatus Status { get; set; }

        public CreateFrom CreateFrom { get; set; }

        public string GroupId { get; set; }

        public FormInputMode CurrentFormInputMode { get; set; }

        public object ParentId { get; set; }

        public BackDataMode BackDataMode { get; set; }

        /// <summary>
        /// 允许跳转到其他单据
        /// </summary>
        public bool AllowNavigation
        {
            get
            {
                return _allowNavigation;
            }
            set
            {
                _allowNavigation = value;
            }
        }

        /// <summary>
        /// RPT单据类型ID
        /// </summary>
        public string DefaultBillTypeId { get; set; }

        /// <summary>
        /// Removing any existing entry first lets a repeated key replace the earlier value instead
        /// of meeting it again on Add; adding key K with 1 and then with 2 leaves only 2.
        /// </summary>
        public void AddBillOptionParameter(string billOptionKeyConst, object value)
        {
            if (this.CustomComplexParams.ContainsKey(billOptionKeyConst))
            {
                this.CustomComplexParams.Remove(billOptionKeyConst);
            }
            this.CustomComplexParams.Add(billOptionKeyConst, value);
        }

        public override JSONObject CreateWebParams()
        {
            var json = base.CreateWebParams();

            if (!string.IsNullOrEmpty(PKey))
            {
                json.Put("pk", PKey);
            }

            json.Put("status", Status);

            json.Put("createfrom", CreateFrom);

            json.Put("layoutid", LayoutId);

            // Cast to int so the input mode goes out as its numeric value rather than the enum
            // itself.
            json.Put("currentforminputmode", (int)CurrentFormInputMode);

            if (!string.IsNullOrEmpty(this.GroupId))
            {
                json.Put("groupid", this.GroupId);
            }

            if (this.ParentId != null)
            {
                json.Put("parentid", this.ParentId);
            }

            json.Put("allowNavigation", this.AllowNavigation);

            if (!ObjectUtils.IsNullOrEmpty(this.DefaultBillTypeId))
            {
                json.Put("billType", this.DefaultBillTypeId);
            }
            return json;
        }
    }
}
