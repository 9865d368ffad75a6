/*
 * Drives the MRP log filter dialog. It restores an earlier filter object when one is passed in,
 * and it replaces the standard F7 pickers for FD_ and FS_ document fields with a multi-select
 * document list. On OK it opens the PLN_MRPLOG list filtered by the chosen criteria. OnInitialize
 * and CreateNewData read the master-data switch and any prior filter object from the open
 * parameters, and OKClick passes both to the list under the same keys. Document picks flow from
 * BeforeF7Select through ShowDSListForSelect to SetDSBillInfos, which writes display text and a
 * companion row-key field.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.CommonFilter.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 运算日志过滤界面插件
    /// </summary>
    [Description("运算日志过滤界面插件")]
    public class MRPLOGFilter : AbstractCommonFilterPlugIn
    {
        /// <summary>
        /// 筛选条件历史值存储
        /// </summary>
        protected DynamicObject MrpLogFilterData { get; set; }

        /// <summary>
        /// 主数据开关
        /// </summary>
        private string MasterDataFilter { get; set; }

        /// <summary>
        /// Stores the BD_MasterDataFilter custom parameter when the opener supplied one, so OKClick
        /// can forward it to the log list. Otherwise the value stays null.
        /// </summary>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            object obj;
            Dictionary<string, object> customParameters = this.View.OpenParameter.GetCustomParameters();
            if (!customParameters.IsEmpty() && customParameters.TryGetValue("BD_MasterDataFilter", out obj))
            {
                MasterDataFilter = Convert.ToString(obj);
            }
        }

        /// <summary>
        /// 初始化新建数据
        /// </summary>
        /// <param name="e"></param>
        public override void CreateNewData(BizDataEventArgs e)
        {
            base.CreateNewData(e);

            // A filter object passed under this key becomes the form's data, so the dialog reopens
            // with the earlier criteria. Otherwise the base class's new object is kept and the
            // cached value is cleared.
            object obj = this.View.Model.OpenParameter.GetCustomParameter("MFG_PLN_MrpLogFilterData", true);
            if (obj != null && obj is DynamicObject)
            {
                e.BizDataObject = obj as DynamicObject;
                this.MrpLogFilterData = obj as DynamicObject;
                return;
            }

            this.MrpLogFilterData = null;
        }

        /// <summary>
        /// 数据绑定后
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);

            // This runs after binding, so InitOrgId sees the MrpLogFilterData value set in
            // CreateNewData.
            this.InitOrgId();
        }

        /// <summary>
        /// F7字段选单过程激发该事件
        /// </summary>
        /// <param name="e">事件参数</param>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            // Queried once per F7 event. The result decides whether IsShowUsed is turned off for
            // the two organization fields below.
            bool isEnabled = MFGServiceHelper.IsEnabledForbidOrgQuery(this.Context);
            // 添加对需求单据、供应单据带出超链接的支持，支持标准的需求单据、供应单据
            if (e.FieldKey.StartsWith("FD_") || e.FieldKey.StartsWith("FS_"))
            {
                // For FD_ and FS_ fields, the document picker opens in place of the standard F7.
                this.ShowDSListForSelect(e.FieldKey);
                // Cancelling suppresses the standard F7 dialog. The switch below still runs for
                // the same field key.
                e.Cancel = true;
            }

            #region 需求、供应单据含有组织权限
            // Both organization fields get IsShowUsed set to false only when
            // IsEnabledForbidOrgQuery returned true. Otherwise the flag is left as the base class
            // set it.
            switch (e.FieldKey.ToUpperInvariant())
            {
                case "FDEMANDORGIDS":
                    if (!isEnabled)
                    {
                        break;
                    }
                    e.IsShowUsed = false;
                    return;
                
                case "FSUPPLYORGIDS":
                    if (isEnabled)
                    {
                        e.IsShowUsed = false;
                    }
                    break;
            }
            #endregion
        }

        /// <summary>
        /// 单击事件
        /// </summary>       
        /// <param name="e"></param>
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);

            switch (e.Key.ToUpperInvariant())
            {
                case "FBTNOK":
                    // The default OK behaviour is cancelled, so OKClick alone decides what opens
                    // and whether this dialog closes.
                    e.Cancel = true;
                    this.OKClick();
                    break;
            }
        }

        protected void InitOrgId()
        {
            // Returns at once when a restored filter object exists.
            if (!ObjectUtils.IsNullOrEmpty(this.MrpLogFilterData))
            {
                return;
            }

            SchemeEntity schemeEntity = ((ICommonFilterModelService)this.View.Model).SchemeEntity;
            // With no scheme, or a blank scheme name, there is nothing to compare, so it returns.
            if (schemeEntity == null || ObjectUtils.IsNullOrEmptyOrWhiteSpace(schemeEntity.Name))
            {
                return;
            }
            bool flag = schemeEntity.Name.ToUpperInvariant() != "DEFAULT SCHEME";
        }

        /// <summary>
        /// 显示需求、供应单据列表。根据指定的字段名
        /// </summary>
        /// <param name="fieldKey"></param>
        private void ShowDSListForSelect(string fieldKey)
        {
            Field field = this.View.BusinessInfo.GetField(fieldKey);
            if (ObjectUtils.IsNullOrEmpty(field))
            {
                return;
            }
            // The form id is whatever follows the first underscore in the field's property name,
            // so a property named D_PRD_MO yields PRD_MO. With no underscore, IndexOf returns -1
            // and the whole name is used.
            int num = field.PropertyName.IndexOf('_');
            string formId = field.PropertyName.Substring(num + 1);
            // The user must pass the function permission check on that form under the fixed
            // permission item. If the check fails, a warning ending with the form id is shown and
            // no list opens.
            if (!PermissionServiceHelper.FuncPermissionAuth(base.Context, new BusinessObject
            {
                Id = formId
            }, "6e44119a58cb4a8e86f6c385e14a17ad").Passed)
            {
                this.View.ShowWarnningMessage(ResManager.LoadKDString("当前用户没有此单据的查看权限！", "015098000002859", SubSystemType.MFG, new object[0]) + formId, "", MessageBoxOptions.OK, null, MessageBoxType.Advise);
                return;
            }
            // The list opens as a multi-select lookup with organization isolation, the
            // approved-only view, the used-state view and quick filter all turned off. A new
            // sequential page id identifies it, and this view is set as its parent.
            ListShowParameter listShowParameter = new ListShowParameter();
            listShowParameter.FormId = formId;
            listShowParameter.PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad";
            listShowParameter.PageId = SequentialGuid.NewGuid().ToString();
            listShowParameter.ParentPageId = this.View.PageId;
            listShowParameter.ListType = 1;
            listShowParameter.ListFilterParameter.SelectFields.Add("FBillNo");
            listShowParameter.ListFilterParameter.SelectFields.Add("FMaterilId");
            listShowParameter.IsShowApproved = false;
            listShowParameter.IsLookUp = true;
            listShowParameter.MultiSelect = true;
            listShowParameter.IsShowUsed = false;
            listShowParameter.IsIsolationOrg = false;
            listShowParameter.IsShowQuickFilter = false;
            this.View.ShowForm(listShowParameter, delegate (FormResult result)
            {
                // The callback runs when the list closes. A null result or an empty selection
                // leaves both field values untouched.
                if (result != null && result.ReturnData != null && !(result.ReturnData as ListSelectedRowCollection).IsEmpty<ListSelectedRow>())
                {
                    ListSelectedRowCollection selectedRows = (ListSelectedRowCollection)result.ReturnData;
                    this.SetDSBillInfos(formId, fieldKey, selectedRows);
                }
            });
        }

        /// <summary>
        /// 根据选中的单据列表，设置需求、供应单据字段值。
        /// </summary>
        /// <param name="formId"></param>
        /// <param name="fieldKey"></param>
        /// <param name="selectedRows"></param>
        private void SetDSBillInfos(string formId, string fieldKey, ListSelectedRowCollection selectedRows)
        {
            List<string> list = new List<string>();
            List<string> rowKeys = new List<string>();
            // Row keys go into a companion field named after the display field plus 0, or plus 1
            // when no such 0 field exists. For FD_MO that is FD_MO0, otherwise FD_MO1.
            string text = $"{fieldKey}0";
            Field field = this.View.BusinessInfo.GetField(text);
            if (field == null)
            {
                text = $"{fieldKey}1";
                field = this.View.BusinessInfo.GetField(text);
            }
            // The source form's metadata is loaded so that, for each selected row, the entry
            // entity and its sequence column can be found.
            FormMetadata obj = MetaDataServiceHelper.Load(base.Context, formId, true) as FormMetadata;
            foreach (ListSelectedRow selectedRow in selectedRows)
            {
                string seqSuffix = string.Empty;
                Entity entity = obj.BusinessInfo.GetEntity(selectedRow.EntryEntityKey);
                if (entity != null)
                {
                    // The sequence column is the entity's table alias followed by _FSeq. When the
                    // row's data contains it, the display text is the bill number, a dash and the
                    // sequence, such as MO0001-3; otherwise it is just the bill number.
                    string key = $"{entity.TableAlias}_FSeq";
                    DynamicObject dynamicObject = (selectedRow.DataRow as DynamicObjectDataRow).DynamicObject;
                    if (dynamicObject.DynamicObjectType.Properties.Contains(key))
                    {
                        seqSuffix = $"-{Convert.ToString(dynamicObject[key])}";
                    }
                }
                string item = $"{selectedRow.BillNo}{seqSuffix}";
                list.Add(item);
                // Each row key joins the form id, the header primary key and the entry primary key
                // with pipes, which pins down the exact entry line picked.
                string rowKey = $"{selectedRow.FormID}|{selectedRow.PrimaryKeyValue}|{selectedRow.EntryPrimaryKeyValue}";
                rowKeys.Add(rowKey);
            }
            // Duplicates are dropped before joining with semicolons. Two entry lines of one bill
            // without a sequence column therefore show that bill number once, while both row keys
            // are kept because their entry keys differ.
            string billNosText = string.Join(";", list.Distinct());
            this.View.Model.SetValue(fieldKey, billNosText);
            string rowKeysText = string.Join(";", rowKeys.Distinct());
            this.View.Model.SetValue(text, rowKeysText);
        }

        /// <summary>
        /// 确认按钮点击事件
        /// </summary>
        private void OKClick()
        {
            // The whole current filter data object is passed to the list and to both service
            // helpers, which derive the scheme id and compute id lists from it.
            DynamicObject mrpLogFilterData = this.View.Model.DataObject;
            object obj = this.View.Model.OpenParameter.GetCustomParameter("MFG_PLN_FromMrpLogList", true);
            ListShowParameter listShowParameter = new ListShowParameter();
            // When the MFG_PLN_FromMrpLogList parameter reads True (in any case), the list opens
            // floating; otherwise it opens modal.
            if (obj != null && StringUtils.EqualsIgnoreCase(Convert.ToString(obj), "True"))
            {
                listShowParameter.OpenStyle.ShowType = ShowType.Floating;
            }
            else
            {
                listShowParameter.OpenStyle.ShowType = ShowType.Modal;
            }
            listShowParameter.FormId = "PLN_MRPLOG";
            listShowParameter.IsShowQuickFilter = true;
            // 需要使用默认筛选方案。
            listShowParameter.IsUseDefaultScheme = true;
            listShowParameter.CustomComplexParams.Add("MFG_PLN_MrpLogFilterData", mrpLogFilterData);
            listShowParameter.CustomParams.Add("BD_MasterDataFilter", this.MasterDataFilter);
            var calSchemeIds = MRPLogServiceHelper.GetCalSchemeIdsByFilter(this.Context, mrpLogFilterData);
            if (!calSchemeIds.IsEmpty())
            {
                // A single scheme id becomes a plain equality filter ANDed into any existing
                // filter. Several ids are instead matched by an inner join of FSchemeId to a table
                // split from the @FSchemeIds integer table parameter, with duplicates removed.
                if (calSchemeIds.Count == 1)
                {
                    //如果只有一个，那么直接拼接过滤条件，效率最快
                    string idFilter = $" FSchemeId={calSchemeIds.First()} ";
                    listShowParameter.ListFilterParameter.Filter = StringUtils.JoinFilterString(listShowParameter.ListFilterParameter.Filter, idFilter, "AND");
                }
                else
                {
                    listShowParameter.ExtJoinTables.Add(new ExtJoinTableDescription()
                    {
                        FieldName = "FID",
                        JoinOption = QueryBuilderParemeter.JoinOption.InnerJoin,
                        ScourceKey = "FSchemeId",
                        TableName = $"table(fn_StrSplit(@FSchemeIds,',',1))",
                        TableNameAs = "TT1"
                    });

                    SqlParam param = new SqlParam("@FSchemeIds", KDDbType.udt_inttable, calSchemeIds.Distinct().ToArray());
                    listShowParameter.SqlParams.Add(param);
                }
            }

            // Compute ids are always matched by an inner join, through a varchar table parameter,
            // so the list keeps only rows whose FComputeId is among them. An empty result adds no
            // restriction.
            var computeIds = MRPLogServiceHelper.GetComputeIdsByFilter(this.Context, mrpLogFilterData);
            if (!computeIds.IsEmpty())
            {
                listShowParameter.ExtJoinTables.Add(new ExtJoinTableDescription()
                {
                    FieldName = "FID",
                    JoinOption = QueryBuilderParemeter.JoinOption.InnerJoin,
                    ScourceKey = "FComputeId",
                    TableName = $"table(fn_StrSplit(@FComputeIds,',',2))",
                    TableNameAs = "TT2"
                });

                SqlParam param = new SqlParam("@FComputeIds", KDDbType.udt_varchartable, computeIds.Distinct().ToArray());
                listShowParameter.SqlParams.Add(param);
            }
            // The list is shown from the parent view, the pending action is sent to that parent,
            // and then this dialog closes. Without a parent view nothing opens and the dialog
            // stays open.
            if(this.View.ParentFormView != null)
            {
                this.View.ParentFormView.ShowForm(listShowParameter);
                this.View.SendAynDynamicFormAction(this.View.ParentFormView);
                this.View.Close();
            }
        }
    }

}
