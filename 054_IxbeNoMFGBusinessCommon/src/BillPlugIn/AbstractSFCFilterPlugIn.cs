/*
 * Fills shop-floor filter forms with combo items and default values: production organizations the
 * user may access, production order bill types, and workshops. Each query helper builds a field
 * list and a SQL filter string and runs them through MFGServiceHelper.GetDynamicObjectCollection.
 * It then maps each row to an EnumItem whose id and value are the key column as text and whose
 * caption is the name in the user's locale. Default values are written only when the active filter
 * scheme is named "Default Scheme". The F7 helpers open a bill lookup list and copy the chosen
 * bill numbers back into a field.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.CommonFilter.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.ServiceHelper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.BusinessCommon.BillPlugIn
{
    public abstract class AbstractSFCFilterPlugIn : AbstractCommonFilterPlugIn
    {
        /// <summary>
        /// Replaced by InitMoBillType or InitMoBillTypeIds and read by getBillTypeIds. It starts
        /// empty, so getBillTypeIds returns an empty string until one of those methods runs.
        /// </summary>
        protected List<EnumItem> listBillType = new List<EnumItem>();
        /// <summary>
        /// A shared static type for organization rows that uses the name/number/master-id view
        /// layout and is aliased to T_ORG_Organizations.
        /// </summary>
        protected readonly static DynamicObjectType OrganizationType = new DynamicObjectType("Organization",
            NameNumberMasterIdView.NameNumberMasterIdViewType, null, DataEntityTypeFlag.None,
            new DataEntityTypeAttribute { Alias = "T_ORG_Organizations" });

        /// <summary>
        /// 获取生产组织
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        protected List<EnumItem> GetPrdOrg(Context ctx)
        {
            List<EnumItem> result = new List<EnumItem>();
            List<SelectorItemInfo> listField = new List<SelectorItemInfo>();
            listField.Add(new SelectorItemInfo("FORGID"));
            listField.Add(new SelectorItemInfo("FNUMBER"));
            listField.Add(new SelectorItemInfo("FNAME"));

            // Permissions are checked against the parent form, not this filter form. An empty or
            // null list makes GetInFilter return "FORGID = -1 ", which limits the query to id -1.
            List<long> permissionOrgList = GetPermissionOrg(this.View.ParentFormView.BillBusinessInfo.GetForm().Id);

            string orgIdFilter = GetInFilter("FORGID", permissionOrgList);
            // With permitted orgs 1 and 2, the final filter reads "FORGID IN (1,2) AND
            // FORGFUNCTIONS LIKE '%104%' ".
            orgIdFilter += string.Format(" AND FORGFUNCTIONS LIKE '%{0}%' ", 104L);

            var queryBuilderParemeter = new QueryBuilderParemeter()
            {
                FormId = "ORG_Organizations",
                SelectItems = listField,
                FilterClauseWihtKey = orgIdFilter
            };
            var ret = MFGServiceHelper.GetDynamicObjectCollection(this.Context, queryBuilderParemeter, null);
            foreach (var data in ret)
            {
                EnumItem item = new EnumItem(new DynamicObject(EnumItem.EnumItemType));
                // The organization id is stored as text in both EnumId and Value. The caption
                // comes from FNAME.
                item.EnumId = Convert.ToString(data["FORGID"]);
                item.Value = Convert.ToString(data["FORGID"]);
                item.Caption = new LocaleValue(Convert.ToString(data["FNAME"]), base.Context.UserLocale.LCID);
                result.Add(item);
            }
            return result;
        }

        protected List<long> GetPermissionOrg(string formId)
        {

            // The permission control flag and subsystem are taken from the parent form view,
            // whatever formId is passed.
            BusinessObject bizObject = new BusinessObject
            {
                Id = formId,
                PermissionControl = this.View.ParentFormView.BillBusinessInfo.GetForm().SupportPermissionControl,
                SubSystemId = this.View.ParentFormView.Model.SubSytemId
            };

            // Returns the organizations where the user holds this permission item on the business
            // object. Callers here test the result for null or empty.
            var lstOrg = MFGServiceHelper.GetPermissionOrg(this.Context, bizObject, "6e44119a58cb4a8e86f6c385e14a17ad");
            return lstOrg;
        }

        protected List<EnumItem> GetEnumList(string formId, string idField, string nameField, string filter = "")
        {
            List<EnumItem> result = new List<EnumItem>();

            List<SelectorItemInfo> listField = new List<SelectorItemInfo>();
            listField.Add(new SelectorItemInfo(idField));
            listField.Add(new SelectorItemInfo(nameField));
            var queryBuilderParemeter = new QueryBuilderParemeter()
            {
                FormId = formId,
                SelectItems = listField,
                FilterClauseWihtKey = filter
            };
            // Rows map to EnumItems the same way as in GetPrdOrg, with idField as EnumId and Value
            // and nameField as the caption.
            var ret = MFGServiceHelper.GetDynamicObjectCollection(this.Context, queryBuilderParemeter, null);
            foreach (var data in ret)
            {
                EnumItem item = new EnumItem(new DynamicObject(EnumItem.EnumItemType));
                item.EnumId = Convert.ToString(data[idField]);
                item.Value = Convert.ToString(data[idField]);
                item.Caption = new LocaleValue(Convert.ToString(data[nameField]), base.Context.UserLocale.LCID);
                result.Add(item);
            }
            return result;
        }

        protected string GetInFilter(string key, List<long> valList)
        {
            // A null or empty list yields "key = -1 " instead of an IN list with nothing in it.
            // Otherwise [1,2] with key FORGID gives "FORGID IN (1,2)".
            if (valList == null || valList.Count() == 0)
            {
                return string.Format("{0} = -1 ", key);
            }

            return string.Format("{0} IN ({1})", key, string.Join<long>(",", valList));
        }

        protected string GetInFilter(string key, List<string> valList)
        {
            if (valList == null || valList.Count() == 0)
            {
                return string.Format("{0} = -1 ", key);
            }

            // The string values are joined as given, so any quoting must already be in the
            // strings.
            return string.Format("{0} IN ({1})", key, string.Join(",", valList));
        }

        /// <summary>
        /// 初使生产组织过滤条件
        /// </summary>
        /// <param name="fieldKey"></param>
        /// <param name="isMulti"></param>
        protected void InitPrdOrgId(string fieldKey, bool isMulti)
        {
            // 如果不是默认方案，则不默认值
            if (this.CommonFilterModel.SchemeEntity.Name.ToUpperInvariant() != "DEFAULT SCHEME")
            {
                return;
            }

            // Defaults apply only when the current organization's function ids contain 104.
            // Otherwise the field is left unchanged.
            if (this.Context.CurrentOrganizationInfo.FunctionIds.Contains(104L))
            {
                long orgId = this.Context.CurrentOrganizationInfo.ID;
                if (isMulti)
                {
                    // A multi-select field gets the current org, as a one-element string array,
                    // only if the parent form's permission list includes it.
                    var permissionOrgList = GetPermissionOrg(this.View.ParentFormView.BillBusinessInfo.GetForm().Id);
                    if (permissionOrgList != null && permissionOrgList.Count > 0)
                    {
                        foreach (var iOrgId in permissionOrgList)
                        {
                            if (orgId == iOrgId)
                            {
                                string[] myStrings = new string[] { orgId.ToString() };
                                this.View.Model.SetValue(fieldKey, myStrings);
                            }
                        }
                    }
                }
                else
                {
                    // A single-select field takes the current org id without a permission check.
                    this.View.Model.SetValue(fieldKey, orgId);
                }
            }
        }


        /// <summary>
        /// 获取指定单据的单据编码输入框，默认检索该指定的单据编码数据
        /// </summary>
        /// <param name="e"></param>
        /// <param name="formId"></param>
        /// <param name="selectColumn"></param>
        /// <param name="prdOrgIds"></param>
        protected void GetBillNoByF7(BeforeF7SelectEventArgs e, string formId, string selectColumn, string prdOrgIds, string filter = "")
        {
            if (formId.Length == 0)
            {
                return;
            }

            // The lookup shows single-select bills with FCancelStatus not 'B', FIsSuspend '0' and
            // FPrdOrgId in prdOrgIds, ordered by bill number ascending. prdOrgIds is inserted
            // verbatim into the IN clause. An extra filter is appended after AND, e.g.
            // "FStatus='4'" gives "... in (1,2) AND FStatus='4' ".
            ListSelBillShowParameter listShowParameter = new ListSelBillShowParameter
            {
                FormId = formId,
                ParentPageId = this.View.PageId,
                IsShowApproved = e.IsShowApproved,
                IsLookUp = true,
                MultiSelect = false,
                ListFilterParameter = new ListRegularFilterParameter
                {
                    Filter = string.Format(" FCancelStatus != '{0}' AND FIsSuspend='0' AND FPrdOrgId in ({1}) {2} ", 'B', prdOrgIds, string.IsNullOrWhiteSpace(filter) ? string.Empty : "AND " + filter),
                    OrderBy = " FBILLNO ASC "
                }
            };
            // The callback runs when the lookup closes. It writes the first selected bill number
            // into selectColumn. A null result or an empty selection leaves the field unchanged.
            this.View.ShowForm(listShowParameter, delegate (FormResult result)
            {
                if (result != null && result.ReturnData != null && (result.ReturnData as ListSelectedRowCollection).Count > 0)
                {
                    ListSelectedRowCollection lsSelectRows = (ListSelectedRowCollection)result.ReturnData;
                    View.Model.SetValue(selectColumn, lsSelectRows[0].BillNo);
                }


            });
        }

        /// <summary>
        /// 获取指定单据的单据编码输入框，默认检索该指定的单据编码数据
        /// </summary>
        /// <param name="e"></param>
        /// <param name="formId"></param>
        /// <param name="selectColumn"></param>
        /// <param name="prdOrgIds"></param>
        protected void GetBillNoByF7(BeforeF7SelectEventArgs e, string formId, string selectColumn, string prdOrgIds, bool MultiSelect, string filter = "")
        {
            if (formId.Length == 0)
            {
                return;
            }

            // This overload uses the same filter, but selection mode comes from MultiSelect and
            // bill numbers sort descending.
            ListSelBillShowParameter listShowParameter = new ListSelBillShowParameter
            {
                FormId = formId,
                ParentPageId = this.View.PageId,
                IsShowApproved = e.IsShowApproved,
                IsLookUp = true,
                MultiSelect = MultiSelect,
                ListFilterParameter = new ListRegularFilterParameter
                {
                    Filter = string.Format(" FCancelStatus != '{0}' AND FIsSuspend='0' AND FPrdOrgId in ({1}) {2} ", 'B', prdOrgIds, string.IsNullOrWhiteSpace(filter) ? string.Empty : "AND " + filter),
                    OrderBy = " FBILLNO DESC "
                }
            };
            this.View.ShowForm(listShowParameter, delegate (FormResult result)
            {
                if (result != null && result.ReturnData != null && (result.ReturnData as ListSelectedRowCollection).Count > 0)
                {
                    ListSelectedRowCollection lsSelectRows = (ListSelectedRowCollection)result.ReturnData;
                    // Selected bill numbers are joined with semicolons, e.g. MO001 and MO002 give
                    // "MO001;MO002".
                    string strBillNo = string.Join(";", lsSelectRows.Select(o => o.BillNo).ToArray());

                    View.Model.SetValue(selectColumn, strBillNo);
                }

            });
        }

        /// <summary>
        /// 初始化生产订单类型下拉
        /// </summary>
        protected void InitMoBillType(string fieldKey, bool checkedAll = true)
        {
            // Fetches PRD_MO bill types with document status 'C' and forbid status 'A'.
            string filter = string.Format(" FBILLFORMID='{0}' AND FDOCUMENTSTATUS='C' AND FFORBIDSTATUS='A' ", "PRD_MO");

            var billTypes = GetEnumList("BOS_BillType", "FBILLTYPEID", "FNAME", filter);
            listBillType = new List<EnumItem>();
            foreach (var item in billTypes)
            {
                var billTypeId = item.EnumId;

                // The MoBillTypeParaSetting parameters are loaded once per bill type inside the
                // loop.
                var billTypePara = BusinessDataServiceHelper.LoadBillTypePara(Context, "MoBillTypeParaSetting", billTypeId);

                // 得到生产订单工艺路由的高级选项
                bool processTrack = billTypePara.GetDynamicObjectItemValue("IsProcessTrack", false);

                // Only types whose IsProcessTrack is true are kept, with false as the fallback
                // when the item is absent. The kept types fill listBillType and the combo.
                if (processTrack)
                {
                    listBillType.Add(item);
                }
            }
            {
                // The combo items are set for every scheme. The scheme check below gates only the
                // default value.
                var cbx = this.View.GetFieldEditor<ComboFieldEditor>(fieldKey, 0);
                cbx.SetComboItems(listBillType);

                // 如果不是默认方案，则不默认值
                if (this.CommonFilterModel.SchemeEntity.Name.ToUpperInvariant() != "DEFAULT SCHEME")
                {
                    return;
                }

                // When checkedAll is true, the field gets every fetched bill type's Value joined
                // with commas. Otherwise it is cleared with an empty string.
                if (checkedAll)
                {
                    var billTypeIds = new List<string>();
                    foreach (var item in billTypes)
                    {
                        billTypeIds.Add(item.Value.ToString());
                    }
                    this.View.Model.SetValue(fieldKey, string.Join(",", billTypeIds));
                }
                else
                {
                    this.View.Model.SetValue(fieldKey, "");
                }
            }
        }

        /// <summary>
        /// 初始化车间过滤条件
        /// </summary>
        /// <param name="fieldKey"></param>
        protected void InitWorkShopId(string fieldKey, string orgIds)
        {
            // The two-argument form selects every workshop by default.
            InitWorkShopId(fieldKey, orgIds, true);
        }

        /// <summary>
        /// 初始化车间过滤条件
        /// </summary>
        /// <param name="fieldKey"></param>
        protected void InitWorkShopId(string fieldKey, string orgIds, bool checkedAll)
        {
            string filter = string.Format(" FIsStock='1' AND FDOCUMENTSTATUS='C' AND FFORBIDSTATUS='A' ");
            // An empty orgIds returns before the combo is touched, so its items stay as they were.
            // A non-empty value such as "'100','101'" from GetOrgIds goes verbatim into the IN
            // clause.
            if (orgIds == string.Empty)
            {
                return;
            }
            filter += string.Format(" AND {0} in({1}) ", "FUSEORGID", orgIds);
            // Departments with FIsStock '1' used by those organizations become the combo items,
            // keyed by FDEPTID with FNAME as the caption.
            var billTypes = GetEnumList("BD_Department", "FDEPTID", "FNAME", filter);
            var cbx = this.View.GetFieldEditor<ComboFieldEditor>(fieldKey, 0);
            cbx.SetComboItems(billTypes);

            // 如果不是默认方案，则不默认值
            if (this.CommonFilterModel.SchemeEntity.Name.ToUpperInvariant() != "DEFAULT SCHEME")
            {
                return;
            }

            // When checkedAll is true, every listed department's id is joined with commas as the
            // default. Otherwise the field is cleared.
            if (checkedAll)
            {
                var billTypeIds = new List<string>();
                foreach (var item in billTypes)
                {
                    billTypeIds.Add(item.Value.ToString());
                }
                this.View.Model.SetValue(fieldKey, string.Join(",", billTypeIds));
            }
            else
            {
                this.View.Model.SetValue(fieldKey, "");
            }
        }

        /// <summary>
        /// 取出传入字段的值 多个用,拼接
        /// </summary>
        /// <param name="dynamicObjecColl"></param>
        /// <param name="field"></param>
        protected string GetFilterKeyByField(DynamicObjectCollection dynamicObjecColl, string field)
        {
            // Builds quoted, comma-separated values for an IN clause. For example, rows with 100
            // and 101 give "'100','101'", and an empty collection gives an empty string.
            var filter = string.Empty;
            var i = 0;
            foreach (var dy in dynamicObjecColl)
            {
                if (i != 0)
                {
                    filter += ",";
                }
                if (this.GetDataByKey(dy, field).Length > 0)
                {
                    filter += string.Format("'{0}'", dy[field].ToString());
                }

                i++;
            }
            return filter;
        }

        protected string GetDataByKey(DynamicObject dy, string key)
        {
            // Returns the value as text, or an empty string when the row, the value, or its text
            // is null or whitespace.
            if (dy != null && dy[key] != null && !string.IsNullOrWhiteSpace(dy[key].ToString()))
            {
                return dy[key].ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// 获取组织
        /// </summary>
        /// <returns></returns>
        protected string GetOrgIds(string key)
        {
            // The field's value is cast to a row collection, as a multi-select base-data field
            // holds. Each row's "<key>_Id" column is read, so key FPrdOrgId reads FPrdOrgId_Id.
            var orgs = (DynamicObjectCollection)this.View.Model.GetValue(key);
            var orgIds = GetFilterKeyByField(orgs, string.Format("{0}_Id", key));
            return orgIds;
        }


        /// <summary>
        /// 初始化生产订单类型下拉, 带条件
        /// </summary>
        protected void InitMoBillTypeIds(bool pIsProcessTrack, bool pIsFlexibleProduce)
        {
            // Runs the same bill type query as InitMoBillType but touches no combo and sets no
            // default.
            string filter = string.Format(" FBILLFORMID='{0}' AND FDOCUMENTSTATUS='C' AND FFORBIDSTATUS='A' ", "PRD_MO");

            var billTypes = GetEnumList("BOS_BillType", "FBILLTYPEID", "FNAME", filter);
            listBillType = new List<EnumItem>();
            foreach (var item in billTypes)
            {
                var billTypeId = item.EnumId;

                var billTypePara = BusinessDataServiceHelper.LoadBillTypePara(Context, "MoBillTypeParaSetting", billTypeId);

                bool processTrack = billTypePara.GetDynamicObjectItemValue("IsProcessTrack", false);
                bool flexibleProduce = billTypePara.GetDynamicObjectItemValue("FlexibleProduce", false);
                // A type is kept only when both IsProcessTrack and FlexibleProduce equal the
                // requested flags. For example, (true, false) keeps process-tracked types that are
                // not flexible.
                if (processTrack == pIsProcessTrack && flexibleProduce == pIsFlexibleProduce)
                {
                    listBillType.Add(item);
                }
            }
        }

        /// <summary>
        /// 初始化生产订单类型
        /// </summary>
        /// <returns></returns>
        protected string getBillTypeIds()
        {
            // Quotes each EnumId and adds a comma after every item except the last. For example,
            // ids A and B give "'A','B'", and an empty listBillType gives an empty string.
            int i = 0;
            System.Text.StringBuilder tmp = new System.Text.StringBuilder();
            foreach (var item in listBillType)
            {
                tmp.Append("'");
                var billTypeId = item.EnumId;
                tmp.Append(billTypeId);
                tmp.Append("'");

                if (i != listBillType.Count - 1)
                {
                    tmp.Append(",");
                }
                i++;
            }
            return tmp.ToString();
        }
    }
}
