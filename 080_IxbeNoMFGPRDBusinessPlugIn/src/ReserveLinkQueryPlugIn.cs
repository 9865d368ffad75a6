/*
 * Collects the bill and entry ids selected in a bill or list view and opens the
 * PLN_RESERVELINKQUERY form with them. The constructor receives the view and the field keys it
 * will read. ShowForm builds a ReserveQueryOption from the current selection and then calls
 * ShowReserveLinkQuery, which checks function permission first. The option reaches the child form
 * through View.Session["FormInputParam"], which is removed in the close callback. When the
 * selection yields no ids, an error message is shown and a null option is passed on.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.MFG.PLN.Reserved;

namespace IxbeNo.MFG.PRD.Business.PlugIn
{
    public class ReserveLinkQueryPlugIn
    {
        /// <summary>
        /// materialId is a field key, looked up with GetField. billPkKey and entryIdKey are keys
        /// read from each data row to fill InterID and EntryID.
        /// </summary>
        public ReserveLinkQueryPlugIn(IDynamicFormView View, string materialId, string formId, string entityKey, string billPkKey, string entryIdKey)
        {
            this.View = View;
            this.materialId = materialId;
            this.formId = formId;
            this.entityKey = entityKey;
            this.billPkKey = billPkKey;
            this.entryIdKey = entryIdKey;
        }

        private IDynamicFormView View;

        private string materialId;

        private string entityKey; // 界面入口参数：实体key

        private string billPkKey; // 界面入口方法：单据主键值字段key；

        private string entryIdKey; // 界面入口方法：传过来的分录主键值字段key；

        private string formId;

        public void ShowForm()
        {
            this.ShowReserveLinkQuery(this.GetReserveQueryOption());
        }

        private ReserveQueryOption GetReserveQueryOption()
        {
            ReserveQueryOption inputParam = new ReserveQueryOption();

            inputParam = this.GetReserveLinkQueryOption();

            return inputParam;
        }

        private ReserveQueryOption GetReserveLinkQueryOption()
        {
            List<ReserveQueryBillInfo> billInfos = new List<ReserveQueryBillInfo>();
            ReserveQueryOption inputParam = new ReserveQueryOption();

            BaseDataField materialFld = this.View.BillBusinessInfo.GetField(this.materialId) as BaseDataField;
            // The comparison ignores case, so "fbillhead" also selects header mode.
            bool isHeadEntity = this.entityKey.Equals("FBillHead", StringComparison.OrdinalIgnoreCase);
            if (this.View is IBillView)
            {
                // Header mode in a bill view yields exactly one item, with the bill key value and
                // an empty EntryID. It does not set DstControlEntity.
                if (isHeadEntity)
                {
                    ReserveQueryBillInfo row = new ReserveQueryBillInfo()
                    {
                        BillInfo = new OriBillInfo()
                        {
                            FormID = this.formId,
                            InterID = this.View.Model.DataObject[this.billPkKey].ToString(),
                            EntryID = ""
                        }
                    };

                    billInfos.Add(row);
                }
                else
                {
                    // Row indexes come from the entityKey grid, while the row data below comes
                    // from the material field's entity, so the two are expected to be the same
                    // entity.
                    int[] rows = this.View.GetControl<EntryGrid>(this.entityKey).GetSelectedRows();

                    foreach (int row in rows)
                    {
                        DynamicObject itemData = this.View.Model.GetEntityDataObject(materialFld.Entity, row);
                        // Rows with no data object or a null Id are skipped, and produce no query
                        // item.
                        if (itemData == null || itemData["Id"] == null)
                        {
                            continue;
                        }
                        ReserveQueryBillInfo reserveItem = new ReserveQueryBillInfo()
                        {
                            BillInfo = new OriBillInfo()
                            {
                                FormID = this.formId,
                                InterID = itemData[this.billPkKey].ToString(),
                                EntryID = itemData[this.entryIdKey].ToString()
                            },
                            DstControlEntity = materialFld.EntityKey
                        };

                        billInfos.Add(reserveItem);
                    }
                }
            }
            else if (this.View is IListView)
            {
                IListView listView = this.View as IListView;
                // 如果选中数据为空，直接返回
                if (null != listView.SelectedRowsInfo
                    && listView.SelectedRowsInfo.Count > 0)
                {
                    var rows = listView.SelectedRowsInfo;
                    // 获取主键值
                    QueryBuilderParemeter queryBuilder = new QueryBuilderParemeter();
                    // In list views the selection only carries row key values, so bill and entry
                    // ids are queried again through a join on the split key list.
                    queryBuilder.FormId = this.View.BillBusinessInfo.GetForm().Id;
                    // Picks the form primary key in header mode and the entry primary key
                    // otherwise. ScourceKey then joins them with the entity key, for example
                    // "FEntity_FEntryID" for entity "FEntity" and entry key "FEntryID".
                    string pk_entryPk = isHeadEntity ? this.View.BillBusinessInfo.GetForm().PkFieldName : this.View.BillBusinessInfo.GetEntryEntity(this.entityKey).EntryPkFieldName;

                    queryBuilder.SelectItems = SelectorItemInfo.CreateItems(this.billPkKey, this.entryIdKey);

                    ExtJoinTableDescription rowIdInfo = new ExtJoinTableDescription()
                    {
                        TableName = "TABLE(fn_StrSplit(@spFId,',',3))",
                        TableNameAs = "sp",
                        FieldName = "FId",
                        ScourceKey = string.Format("{0}_{1}", this.entityKey, pk_entryPk)
                    };

                    queryBuilder.ExtJoinTables.Add(rowIdInfo);
                    // The selected key values go in as one table parameter after Distinct. In
                    // header mode, several selected entries of the same bill therefore match that
                    // bill only once in the join.
                    queryBuilder.SqlParams.Add(new SqlParam("@spFId", KDDbType.udt_nvarchartable, rows.Select(x => isHeadEntity ? x.PrimaryKeyValue : x.EntryPrimaryKeyValue).Distinct()));

                    // Each returned row becomes one query item; entryIdKey is selected and read in
                    // both header and entry mode.
                    var queryResult = QueryServiceHelper.GetDynamicObjectCollection(this.View.Context, queryBuilder, null);
                    foreach (DynamicObject item in queryResult)
                    {
                        ReserveQueryBillInfo reserveItem = new ReserveQueryBillInfo()
                        {
                            BillInfo = new OriBillInfo()
                            {
                                FormID = this.formId,
                                InterID = item[this.billPkKey].ToString(),
                                EntryID = item[this.entryIdKey].ToString()
                            },
                            DstControlEntity = materialFld.EntityKey
                        };
                        billInfos.Add(reserveItem);
                    }
                }
            }

            // An empty list comes from no selection, all rows skipped, or a query with no rows;
            // the error is shown and null is returned.
            if (billInfos.Count <= 0)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("请选择有效单据分录进行查询！", "015078000003397", SubSystemType.MFG));

                return null;
            }

            inputParam.BillInfos = billInfos;

            return inputParam;
        }

        private void ShowReserveLinkQuery(object inputParam)
        {
            // 检查当前用户的权限(综合查询权限)
            PermissionAuthResult result = null;
            BusinessObject bo = new BusinessObject
            {
                Id = "PLN_RESERVELINKQUERY"
            };

            // The user must pass the function permission check on PLN_RESERVELINKQUERY for the
            // given permission item; otherwise a warning is shown and no form opens.
            result = PermissionServiceHelper.FuncPermissionAuth(this.View.Context, bo, "6e44119a58cb4a8e86f6c385e14a17ad");
            if (!result.Passed)
            {
                this.View.ShowWarnningMessage(ResManager.LoadKDString("当前用户没有预留综合查询的查看权限！", "015078000003235", SubSystemType.MFG), "", MessageBoxOptions.OK, msgResult => { });
                return;
            }

            // 执行界面显示
            DynamicFormShowParameter showParam = new DynamicFormShowParameter();
            showParam.ParentPageId = this.View.PageId;
            showParam.FormId = "PLN_RESERVELINKQUERY";
            // The session slot is written only for a non-null option, and the close callback
            // removes it under the same condition.
            if (null != inputParam)
            {
                this.View.Session["FormInputParam"] = inputParam;
            }

            this.View.ShowForm(showParam, results =>
            {
                if (null != inputParam)
                {
                    this.View.Session.Remove("FormInputParam");
                }
            });
        }
    }
}
