/*
 * Fills and checks the fields of a common-filter form, for use by derived filter plug-ins.
 * InitOrgId loads supply organizations through GetEnumList, keeps only those in the permission
 * list taken from the parent view, puts them into a combo and, on the default scheme, selects the
 * current organization. AppendFilter joins SQL fragments, and CarryValue copies one end of a range
 * into the other when only one end is filled. Validator and DateValidate compare the two ends of a
 * range. ShowMrpBilllist opens a single-select lookup of MRP compute bills and writes the picked
 * row back into two fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.Core.MFG.EntityHelper;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.DynamicReport
{
    /// <summary> 基本控制支持类 </summary>
    public class BaseControlFilter : Kingdee.BOS.Core.CommonFilter.PlugIn.AbstractCommonFilterPlugIn
    {
        /// <summary> 初始化组织 </summary>
        /// <param name="fieldKey">组织字段标识</param>
        /// <param name="isSetDefValue">是否设置默认值</param>
        protected void InitOrgId(string fieldKey, bool isSetDefValue = true)
        {            
            // The forbid-status condition is appended only when the forbid-org query option is
            // off, so with the option on, forbidden organizations are listed too.
            string filter = " FDOCUMENTSTATUS='C' ";
            bool isEnabledForbidOrgQuery = MFGServiceHelper.IsEnabledForbidOrgQuery(this.Context);
            if (!isEnabledForbidOrgQuery)
            {
                filter += "AND FFORBIDSTATUS='A'";
            }

            // Each item's EnumId and Value both hold the organization id as a string, which is
            // what the permission check and the default match below compare against.
            List<EnumItem> supplyOrgList = this.GetEnumList("BD_SupplyOrg", "FORGID", "FNAME", filter);
            // 权限过滤
            if (this.View.ParentFormView != null)
            {
                // The permission check is built from the parent view's form id, its
                // permission-control flag and its subsystem, so it only runs when the filter is
                // opened from a parent view.
                BusinessObject business = new BusinessObject()
                {
                    Id = this.View.ParentFormView.BillBusinessInfo.GetForm().Id,
                    PermissionControl = this.View.ParentFormView.BillBusinessInfo.GetForm().SupportPermissionControl,
                    SubSystemId = this.View.ParentFormView.Model.SubSytemId
                };
                List<long> permissionOrg = MFGServiceHelper.GetPermissionOrg(this.Context, business, "6e44119a58cb4a8e86f6c385e14a17ad");
                // An empty or null permission result leaves the list unfiltered rather than
                // emptying it.
                if (!ListUtils.IsEmpty(permissionOrg))
                {
                    HashSet<string> idHash = new HashSet<string>(permissionOrg.Select(s => s.ToString()));
                    // The loop walks backwards so that RemoveAt does not shift the items still to
                    // be visited. For example, with ids [1,2,3] and permitted {1,3}, index 2 is
                    // kept, index 1 is removed and index 0 is kept.
                    for (int i = supplyOrgList.Count - 1; i >= 0; i--)
                    {
                        if (!idHash.Contains(supplyOrgList[i].EnumId))
                        {
                            supplyOrgList.RemoveAt(i);
                        }
                    }
                }
            }

            var comboboxField = this.View.GetFieldEditor<ComboFieldEditor>(fieldKey, 0);
            comboboxField.SetComboItems(supplyOrgList);

            // A default is set only when the scheme is named "DEFAULT SCHEME" (the test ignores
            // case) and the caller asked for one, so saved schemes keep their stored value.
            if (((Kingdee.BOS.Core.CommonFilter.ICommonFilterModelService)this.Model).SchemeEntity.Name.ToUpperInvariant() != "DEFAULT SCHEME" || !isSetDefValue)
            {
                return;
            }

            foreach (EnumItem item in supplyOrgList)
            {
                // Both sides are trimmed strings, so an organization id of 100 matches the item
                // whose EnumId is "100". The first match wins and the loop stops.
                if (item.EnumId.ToString().Trim() == this.Context.CurrentOrganizationInfo.ID.ToString().Trim())
                {
                    this.View.Model.SetValue(fieldKey, item.Value.ToString());
                    break;
                }
            }
        }

        /// <summary>
        /// 拼接过滤条件
        /// </summary>
        /// <param name="filter1"></param>
        /// <param name="filter2"></param>
        /// <returns></returns>
        protected string AppendFilter(string filter1, string filter2)
        {
            string str = string.Empty;

            // Blank means null, empty or whitespace. Example: ("", "") gives " 1=1 "; ("A=1", " ")
            // gives "A=1"; ("A=1", "B=2") gives "A=1 AND B=2 ". The result is therefore never
            // blank and can be used directly as a WHERE clause.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(filter1) && ObjectUtils.IsNullOrEmptyOrWhiteSpace(filter2))
            {
                str = " 1=1 ";
            }
            else if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(filter1))
            {
                str = filter2;
            }
            else if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(filter2))
            {
                str = filter1;
            }
            else
            {
                str = string.Format("{0} AND {1} ", filter1, filter2);
            }

            return str;
        }


        /// <summary> 按条件取枚举集 </summary>
        /// <param name="formId">表单标识</param>
        /// <param name="idField">基础资料Id名称</param>
        /// <param name="nameField">基础资料名称字段</param>
        /// <param name="filter">基础资料的附加过滤条件</param>
        /// <returns>枚举项集合</returns>
        protected List<EnumItem> GetEnumList(string formId, string idField, string nameField, string filter = "")
        {
            // Rows are read through a query on the given form, sorted by FNUMBER ascending, so the
            // combo order follows the record number. Only the id and name columns are selected.
            List<EnumItem> enumItemList = new List<EnumItem>();
            var selectInfo = new List<SelectorItemInfo>()
            {
                new SelectorItemInfo(idField),
                new SelectorItemInfo(nameField)
            };

            var param = new QueryBuilderParemeter()
            {
                FormId = formId,
                SelectItems = selectInfo,
                FilterClauseWihtKey = filter,
                OrderByClauseWihtKey = " FNUMBER ASC"
            };
            DynamicObjectCollection datas = MFGServiceHelper.GetDynamicObjectCollection(this.Context, param, null);
            foreach (DynamicObject obj in datas)
            {
                EnumItem enumItem = new EnumItem(new DynamicObject(EnumItem.EnumItemType));
                enumItem.EnumId = Convert.ToString(obj[idField]);
                enumItem.Value = Convert.ToString(obj[idField]);
                // The caption is stored under the current user's locale only.
                enumItem.Caption = new LocaleValue(Convert.ToString(obj[nameField]), this.Context.UserLocale.LCID);

                enumItemList.Add(enumItem);
            }

            return enumItemList;
        }

        /// <summary>
        /// 携带值（UI补偿默认值）
        /// </summary>
        /// <param name="SFiledKey"></param>
        /// <param name="EFiledKey"></param>
        protected void CarryValue(string SFiledKey, string EFiledKey)
        {
            // Fills an empty end of a range from the other end. For example, start "A" and end
            // empty makes end "A". If both ends are filled or both are empty, nothing changes.
            string SValue = MFGBillUtil.GetValue<string>(this.View.Model, SFiledKey);
            string EValue = MFGBillUtil.GetValue<string>(this.View.Model, EFiledKey);
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(SValue) && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(EValue))
            {
                this.View.Model.SetValue(SFiledKey, EValue);
            }
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(SValue) && ObjectUtils.IsNullOrEmptyOrWhiteSpace(EValue))
            {
                this.View.Model.SetValue(EFiledKey, SValue);
            }
        }

        /// <summary> 字段赋值前校验 </summary>
        /// <param name="SFiledKey">开始数值字段标识</param>
        /// <param name="EFiledKey">结束数值字段标识</param>
        /// <param name="e">字段赋值事件参数</param>
        /// <returns>校验是否通过</returns>
        protected bool Validator(string SFiledKey, string EFiledKey, BeforeUpdateValueEventArgs e)
        {
            bool pass = true;
            string sValue = string.Empty;
            string eValue = string.Empty;
            // An empty incoming value always passes, so a field can be cleared without a range
            // check.
            if (ObjectUtils.IsNullOrEmpty(e.Value))
            {
                return true;
            }

            // A base-data value arrives as a DynamicObject and is compared by its "Id". Any other
            // value is compared by its string form. The type is matched by simple name only.
            Type typeSource = e.Value.GetType();
            if (SFiledKey == e.Key)
            {
                // 当前要赋值的字段是开始字段
                if (typeSource.Name == "DynamicObject")
                {
                    sValue = Convert.ToString((e.Value as DynamicObject)["Id"]);
                }
                else
                {
                    sValue = Convert.ToString(e.Value);
                }

                eValue = MFGBillUtil.GetValue<string>(this.View.Model, EFiledKey);
            }
            else if (EFiledKey == e.Key)
            {
                // 当前要赋值的字段是结束字段
                if (typeSource.Name == "DynamicObject")
                {
                    eValue = Convert.ToString((e.Value as DynamicObject)["Id"]);
                }
                else
                {
                    eValue = Convert.ToString(e.Value);
                }

                sValue = MFGBillUtil.GetValue<string>(this.View.Model, SFiledKey);
            }
            else
            {
                // Keys other than the two range fields are not checked.
                return pass;
            }

            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(sValue) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(eValue))
            {
                // 如果有一个为空，没必要校验
                return pass;
            }

            // The ends are compared as strings with string.Compare, so the check fails only when
            // the start sorts after the end. For example, "B" against "A" gives false.
            if (string.Compare(sValue, eValue) > 0)
            {
                pass = false;
            }
            return pass;
        }

        /// <summary> 日期范围校验 </summary>
        /// <param name="sField">起始日期值</param>
        /// <param name="eField">结束日期值</param>
        /// <param name="errorMsg">校验错误消息</param>
        /// <returns>校验是否成功</returns>
        protected bool DateValidate(string sField, string eField, out string errorMsg)
        {
            bool pass = true;
            var sb = new StringBuilder();

            // Both dates are read from the model. An equal start and end passes, and only a start
            // later than the end fails with a localized message.
            DateTime dtStart = MFGBillUtil.GetValue<DateTime>(this.View.Model, sField);
            DateTime dtEnd = MFGBillUtil.GetValue<DateTime>(this.View.Model, eField);
            if (DateTime.Compare(dtStart, dtEnd) > 0)
            {
                sb.AppendLine((ResManager.LoadKDString("起始日期必须小于或等于结束日期。", "015098000026976", SubSystemType.MFG)));
                pass = false;
            }
            // errorMsg is always assigned. It is empty when the check passes.
            errorMsg = sb.ToString();
            return pass;
        }

        #region PLN列表数据过滤
        /// <summary>
        /// 弹出MRP计算清单
        /// </summary>
        protected virtual void ShowMrpBilllist(string computeNoKey, string computeIdKey)
        {
            // The list is limited to compute bills matching this fixed status, plan-schema and
            // simulation condition.
            const string ForbidFilter =
                " FStatus='3' AND FPlanSchemaId>0 AND FIsSimCal='0' ";
            var showParameter = new ListShowParameter();
            showParameter.FormId = "PLN_MRPCALCBILL";
            if (!string.IsNullOrWhiteSpace(ForbidFilter))
            {
                showParameter.ListFilterParameter.Filter = ForbidFilter;
            }

            showParameter.ListType = 3;
            showParameter.IsShowApproved = false;
            showParameter.IsShowUsed = false;
            showParameter.MultiSelect = false;
            // The list is shown as a single-select lookup with quick filter only, without
            // organization isolation, and with the approved and used options off.
            showParameter.IsLookUp = true;
            showParameter.IsIsolationOrg = false;
            showParameter.IsShowQuickFilter = true;
            showParameter.IsShowFilter = false;

            showParameter.ParentPageId = this.View.PageId;
            // The callback runs when the list closes. Nothing is written if the list returns no
            // selection collection or the collection has no rows.
            this.View.ShowForm(showParameter, (formResult) =>
            {
                object returnData = formResult.ReturnData;
                if (returnData is ListSelectedRowCollection)
                {
                    ListSelectedRowCollection list = returnData as ListSelectedRowCollection;
                    ListSelectedRow listSelectedRow = list.FirstOrDefault();
                    if (listSelectedRow != null)
                    {
                        // The bill number goes to the first field and the primary key to the
                        // second. Only the first selected row is used.
                        this.Model.SetValue(computeNoKey, listSelectedRow.BillNo);
                        this.Model.SetValue(computeIdKey, listSelectedRow.PrimaryKeyValue);
                    }
                }
            });
        }
        #endregion

    }
}
