/*
 * Opening parameters for a bill form, filled from a JSON request by SetDynamicFormOpenParams after
 * the base class reads its own part. It derives the operation status from "status", or failing
 * that from whether a primary key was given. It also fills navigation, group, parent, default bill
 * type, business flow and source type, each with its own fallback. GetLayoutIDByBillType picks a
 * layout: an explicit LayoutId first, otherwise the layout solution of the chosen bill type.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Core.Bill
{
	/// <summary>
	/// 单据打开界面参数类
	/// </summary>
	public class BillOpenParameter: DynamicFormOpenParameter
    {
        public BillOpenParameter(string formID, string layoutID) : base(formID, layoutID)
        {
        }

        /// <summary>
        /// 获取 getBillOptionParameter 传入的参数值
        /// </summary>
        /// <param name="billOptionConstKey"></param>
        /// <returns></returns>
        public object GetBillOptionParameter(string billOptionConstKey)
        {
            // Reads the same store as GetCustomParameter under a bill-specific name.
            return base.GetCustomParameter(billOptionConstKey);
        }

        /// <summary>
        /// 主键值
        /// </summary>
        public object PkValue
		{
			get;
			set;
		}

        /// <summary>
        /// 源单类型
        /// </summary>
        public CreateFrom CreateFrom
        {
            get;
            set;
        }

		/// <summary>
		/// 默认单据类型
		/// </summary>
		public string DefaultBillTypeId
        {
			get;
			set;
        }

		/// <summary>
		/// 默认业务流程
		/// </summary>
		public string DefaultBusinessFlowId
		{
			get;
			set;
		}

		/// <summary>
		/// 字段值列表(例如单据转换的业务操作列表)
		/// </summary>
		public IDList IdList
		{
			get;
			set;
		}

		/// <summary>
		/// 是否支持上下单据导航
		/// </summary>
		public bool AllowNavigation
		{
			get;
			set;
		}

		public string GroupId
		{
			get;
			set;
		}

		/// <summary>
		/// 上级ID
		/// </summary>
		public object ParentId
		{
			get;
			set;
		}

        public override void SetDynamicFormOpenParams(JSONObject paramObject, FormMetadata formMetadata)
        {
            base.SetDynamicFormOpenParams(paramObject, formMetadata);
            // status may arrive as any object. It is turned into a string only when present, so
            // null keeps meaning "not given".
            object objStatus = paramObject.Get("status");
            string status = null;
            if (objStatus != null)
            {
                status = objStatus.ToString();
            }

            // 单据主键值
            this.PkValue = paramObject.GetString("pk");

            // 如果状态为空，则按主键是否为空设置为新增或查看
            if (status == null)
            {
                // With no status given, a missing pk means a new bill and a present one means
                // viewing it. For example, pk "1001" with no status gives VIEW, and no pk gives
                // ADDNEW.
                if (this.PkValue == null)
                {
                    status = OperationStatus.ADDNEW.ToString();
                }
                else
                {
                    status = OperationStatus.VIEW.ToString();
                }
            }

			// Navigation is on unless the request names allowNavigation explicitly, in which case
			// its value is used.
			if (paramObject.ContainsKey("allowNavigation"))
			{
				this.AllowNavigation = paramObject.GetBool("allowNavigation");
			}
			else
			{
				this.AllowNavigation = true;
			}

			// A missing groupid becomes an empty string rather than null.
			object objGroupId = paramObject.Get("groupid");
			if (objGroupId == null)
			{
				this.GroupId = "";
			}
            else
            {
				this.GroupId = objGroupId.ToString();
			}

			object objParentId = paramObject.Get("parentid");
			if (objParentId == null)
			{
				// A missing parentid becomes the boxed int 0. A given one is stored as the raw
				// object, with no conversion.
				this.ParentId = 0;
			}
			else
			{
				this.ParentId = objParentId;
			}

			// Bill type and business flow come from the custom parameters, not from paramObject.
			// They are only assigned when present, so a value set earlier survives a missing key.
			object objBillType = GetCustomParameter("billType");
			if(objBillType != null)
            {
				this.DefaultBillTypeId = objBillType.ToString();
			}

			object objBizFlowId = GetCustomParameter("bflowId");
			if (objBizFlowId != null)
			{
				this.DefaultBusinessFlowId = objBizFlowId.ToString();
			}

			// status is upper-cased first, so "view" parses as VIEW. Enum.Parse throws
			// ArgumentException for any name OperationStatus does not define.
			this.Status = (OperationStatus)Enum.Parse(typeof(OperationStatus), status.ToUpperInvariant());
            object createFromObj = paramObject.Get("createfrom");
            if (createFromObj != null)
            {
                // Unlike status, createfrom is parsed as given, so it must match a CreateFrom
                // member exactly, case included, or Enum.Parse throws.
                this.CreateFrom = (CreateFrom)Enum.Parse(typeof(CreateFrom), paramObject.Get("createfrom").ToString());
            }

        }

        /// <summary>
        /// 获取打开单据界面的布局
        /// </summary>
        /// <param name="formMetadata"></param>
        /// <returns></returns>
        private string GetLayoutIDByBillType(FormMetadata formMetadata)
        {
            // A LayoutId that is already set wins over anything derived from the bill type.
            if (!string.IsNullOrWhiteSpace(this.LayoutId))
            {
                return this.LayoutId;
            }

            string str = string.Empty;
            // Only the first BillTypeField of the form is considered. When there is none, the
            // method returns the empty string.
            BillTypeField field = formMetadata.BusinessInfo.GetFieldList().FirstOrDefault<Field>(p => p is BillTypeField) as BillTypeField;

            if (field != null)
            {
                // 获取当前单据类型
                DynamicObject item = null;
                if (field.BillTypeInfo.Count > 0)
                {
                    // With no default bill type requested, the field's own default is used.
                    // Otherwise it takes the entry whose first value equals DefaultBillTypeId,
                    // ignoring case.
                    if (string.IsNullOrWhiteSpace(this.DefaultBillTypeId))
                        item = field.GetDefaultBillTypeInfo();
                    else
                        item = field.BillTypeInfo.FirstOrDefault(t => StringUtils.EqualsIgnoreCase(this.DefaultBillTypeId, Convert.ToString(t[0])));

                    if (item == null)
                    {
                        // If neither lookup finds an entry, it falls back to the first item of the
                        // field's enum list, matched to BillTypeInfo by Id.
                        List<EnumItem> eItems = field.BuildEnumList(false);
                        if (eItems != null && eItems.Count > 0)
                        {
                            item = field.BillTypeInfo.Find(p => p["Id"].Equals(eItems[0].EnumId));
                        }
                    }

                    if (item != null)
                    {
                        // An entry without a LayoutSolution object leaves the result as the empty
                        // string.
                        DynamicObject layoutSolution = item["LayoutSolution"] as DynamicObject;
                        if (layoutSolution != null)
                        {
                            str = layoutSolution["Id"].ToString();
                        }
                    }
                }
            }
            return str;
        }
    }
}
