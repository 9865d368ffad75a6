/*
 * Handles the forecast list's toolbar, operations and data import. The plan-calculation button
 * checks a function permission, then turns the selected forecast entries that pass a status filter
 * into bill infos and opens the MRP calculation wizard with them in the view session. The reserve
 * button drops selected rows that fail the reserve filter before the Reserve operation runs and
 * keeps them in removeRowTemp; AfterDoOperation adds them back once Reserve finishes. Before an
 * import whose first table has an FMapId column, it looks up customer-material mappings for the
 * target organization and caches them per database and user. FilterSelected is the query both
 * buttons share.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;

namespace IxbeNo.MFG.PLN.Business.PlugIn.Bill
{
    /// <summary>
    /// 预测单列表插件
    /// </summary>
    [Description("预测单列表插件")]
    public class ForecastList : AbstractMFGListPlugIn
    {
        /// <summary>
        /// Selected rows taken out of the list selection by ReserveCreateCheck because they failed
        /// the reserve filter. It is null when nothing is waiting to be restored, and it carries
        /// state from the button click to AfterDoOperation.
        /// </summary>
        ListSelectedRowCollection removeRowTemp;

        /// <summary>
        /// 监听工具栏各个菜单项的点击事件
        /// </summary>
        /// <param name="e"></param>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            switch (e.BarItemKey.ToUpperInvariant())
            {
                case "TBMRPCALCULATE":
                    {
                        // The function permission on the wizard's business object is checked
                        // before any query, so a user without it gets a message and the click is
                        // cancelled without any selection checks.
                        if (!PermissionServiceHelper.FuncPermissionAuth(this.Context, new BusinessObject() { Id = "PLN_MRPCALCWIZARD" }, "6e44119a58cb4a8e86f6c385e14a17ad").Passed)
                        {
                            e.Cancel = true;
                            this.View.ShowMessage(ResManager.LoadKDString("没有计划运算向导查询权限！", "015098000013207", SubSystemType.MFG));
                            return;
                        }
                        ShowMrpCalGuid(ref e);
                    }
                    break;
                case "TBRESERVE":
                    {
                        // When IsViewOnlyUser returns true the method returns at once, so
                        // ReserveCreateCheck does not run and the selection is left untouched.
                        if (MFGBillUtil.IsViewOnlyUser(this.View, e))
                        {
                            return;
                        }
                        ReserveCreateCheck(ref e);
                    }
                    break;
            }
        }

        public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
        {
            base.BeforeDoOperation(e);
            switch (e.Operation.FormOperation.Operation.ToUpperInvariant())
            {
                case "RESERVE":
                case "MANUALRELEASERESERVE":
                case "RESERVEEDIT": MFGBillUtil.IsViewOnlyUser(this.View, e); break;
            }
        }

        /// <summary>
        /// 预留操作后恢复被剔除的选中行
        /// </summary>
        /// <param name="e"></param>
        public override void AfterDoOperation(AfterDoOperationEventArgs e)
        {
            base.AfterDoOperation(e);
            if (StringUtils.EqualsIgnoreCase(e.Operation.Operation, "Reserve") && removeRowTemp != null)
            {
                // removeRowTemp is only set by ReserveCreateCheck, so rows are put back only when
                // the Reserve button path ran first; the field is cleared once they are restored.
                foreach (ListSelectedRow rowitem in removeRowTemp)
                {
                    this.ListView.SelectedRowsInfo.Add(rowitem);
                }
                removeRowTemp = null;
            }
        }

        public override void BeforeImportData(BeforeImportDataArgs e)
        {
            base.BeforeImportData(e);
            // Only the first table of the data source is examined; a null or empty source skips
            // the mapping step.
            if (e.DataSource != null && e.DataSource.Tables.Count > 0)
            {
                DataTable dataTable = e.DataSource.Tables[0];
                //存在FMapId表明是销售系统的导入，需要对客户物料进行转换处理，否则不需要处理
                if (dataTable.Columns.Contains("FMapId"))
                {
                    // key：导入物料代码，Value：Key：内码，Value：编码
                    Dictionary<string, Dictionary<string, string>> revertCustmtrlMaps =
                        new Dictionary<string, Dictionary<string, string>>();
                    // 获取导入物料代码集合
                    List<string> exportCustMtrlNumbers = dataTable.AsEnumerable().Select(d => d.Field<string>("FMapId")).ToList();
                    //获取目标组织编码
                    string orgNumber = string.Empty;
                    // On the standard edition the target organization's number comes from loading
                    // the current organization. Otherwise it is read from FForeOrgId of the first
                    // row only, so all rows are taken to share that organization.
                    if (this.Context.IsStandardEdition())
                    {
                        var orgFormMeta = (FormMetadata)MetaDataServiceHelper.Load(this.Context, "ORG_Organizations", true);
                        var orgObj = Kingdee.BOS.ServiceHelper.BusinessDataServiceHelper.Load(this.Context, new object[] { this.Context.CurrentOrganizationInfo.ID }, orgFormMeta.BusinessInfo.GetDynamicObjectType()).FirstOrDefault();
                        orgNumber = Convert.ToString(orgObj["Number"]);
                    }
                    else
                    {
                        orgNumber = Convert.ToString(dataTable.Rows[0]["FForeOrgId"]);
                    }
                    // 获取导入物料映射关系
                    if (!ListUtils.IsEmpty(exportCustMtrlNumbers))
                    {
                        //通过源组织和目标组织获取导入物料内码对应编码（调用基础资料中的接口以减少性能消耗）
                        //这里物料的编码可以作为另外一个单位的物料的辅助属性的编码
                        revertCustmtrlMaps = PlanForecastServiceHelper.GetCustmtrlIdsByCustmtrlNOs(this.Context, exportCustMtrlNumbers, orgNumber);
                        // The cache key combines database id, a fixed text and user id, so for
                        // database D and user 100 it is "D_MFG_PLN_FOImprot_100" and imports by
                        // different users keep separate maps. Clearing before setting replaces any
                        // map left by an earlier import of the same user.
                        string key1 = string.Format("{0}_{1}_{2}", this.Context.DBId, "MFG_PLN_FOImprot", this.Context.UserId);
                        string key2 = "MFG_PLN_FOImprot_DICCUSTMAPID";
                        CacheUtil.ClearCache(this.Context.GetAreaCacheKey(), key1, key2);
                        CacheUtil.SetCache(this.Context.GetAreaCacheKey(), key1, key2, revertCustmtrlMaps);
                    }
                }
            }
        }

        /// <summary>
        ///获取是否启用预留
        /// </summary>
        /// <returns></returns>
        private bool IsEnableReserve()
        {
            //获取系统配置
            long orgId = this.Context.CurrentOrganizationInfo.ID;
            // Reads the boolean IsEnableReserve setting of MFG_PLNParam for the current
            // organization, with false as the default.
            return MFGServiceHelper.GetSystemProfile<bool>(this.Context, orgId, "MFG_PLNParam", "IsEnableReserve", false);
        }

        /// <summary>
        /// 预测单列表点击计划运算打开计划运算向导
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private void ShowMrpCalGuid(ref BarItemClickEventArgs e)
        {
            if (this.ListView.SelectedRowsInfo.Count == 0)
            {
                e.Cancel = true;
                this.View.ShowErrMessage(ResManager.LoadKDString("请至少选择一条数据进行计划运算操作！", "015098000013208", SubSystemType.MFG));
                return;
            }
            IxbeNo.Core.MFG.PLN.ParamOption.ShowMRPWizardOption option = new IxbeNo.Core.MFG.PLN.ParamOption.ShowMRPWizardOption();
            // The filter matches the four conditions the error message below lists; only selected
            // entries that satisfy it go to the wizard.
            string whereSql = " FDocumentStatus = 'C' AND FCloseStatus = 'A' AND FCancelStatus = 'A' AND FProductType<>'1' ";
            DynamicObjectCollection dyObjs = FilterSelected(whereSql);
            if (dyObjs.Count <= 0)
            {
                e.Cancel = true;
                string msg = ResManager.LoadKDString("请选择满足以下条件的预测单分录进行计划运算：\r\n1、单据是审核状态。\r\n2、单据没有作废。\r\n3、单据分录未关闭。", "015098000013209", SubSystemType.MFG);
                msg += "\r\n4、";
                msg += ResManager.LoadKDString("产品类型不为套件父项。", "015098000014060", SubSystemType.MFG);
                this.View.ShowErrMessage(msg, "", MessageBoxType.Notice);
                return;
            }
            // One OriBillInfo is added per returned entry row, so a bill with three qualifying
            // entries gives three infos that share the same InterID.
            option.BillInfos = new List<Kingdee.BOS.Core.BusinessFlow.ReserveLogic.OriBillInfo>();
            foreach (var dy in dyObjs)
            {
                string entryId = Convert.ToString(dy["FEntryID"]);
                var oribillinfo = new Kingdee.BOS.Core.BusinessFlow.ReserveLogic.OriBillInfo
                {
                    FormID = "PLN_FORECAST",
                    InterID = Convert.ToString(dy["FId"]),
                    EntryID = entryId
                };
                option.BillInfos.Add(oribillinfo);
            }
            option.SceneKey = "PLN_FORECAST";
            // 显示动态表单
            DynamicFormShowParameter showParam = new DynamicFormShowParameter();
            showParam.ParentPageId = this.View.PageId;
            showParam.FormId = "PLN_MRPCALCWIZARD";
            // The option is put into the session under FormInputParam before ShowForm, so it is
            // already there when the wizard opens as a child of this list page.
            this.View.Session["FormInputParam"] = option;
            this.View.ShowForm(showParam);
        }

        /// <summary>
        /// 预测单创建预留检查
        /// </summary>
        /// <param name="e"></param>
        private void ReserveCreateCheck(ref BarItemClickEventArgs e)
        {
            // An empty selection cancels the click with no message, unlike the plan-calculation
            // path, which shows one.
            if (this.ListView.SelectedRowsInfo.Count == 0)
            {
                e.Cancel = true;
                return;
            }
            // Server time sets the cutoff: entries whose FEndDate lies before it count as overdue
            // and are excluded.
            DateTime sysTime = TimeServiceHelper.GetSystemDateTime(this.View.Context);
            string whereSql = string.Format(" FDocumentStatus = 'C' AND FCloseStatus = 'A' AND FCancelStatus = 'A' AND FEndDate >= {0}",
                DateTimeFormatUtils.ToKSQlFormat(sysTime));
            DynamicObjectCollection dyObjs = FilterSelected(whereSql);
            if (dyObjs.Count <= 0)
            {
                e.Cancel = true;
                this.View.ShowErrMessage(ResManager.LoadKDString("请选择满足以下条件的预测单分录创建预留：\r\n1、预测单已审核。\r\n2、预测单未作废。\r\n3、单据分录未关闭。\r\n4、预测单分录未拖期。", "015098000013152", SubSystemType.MFG),
                    "", MessageBoxType.Notice);

                return;
            }
            // From here on the click goes ahead, and removeRowTemp is created anew so only rows
            // dropped by this click are restored later.
            removeRowTemp = new ListSelectedRowCollection();
            #region 判断是否存在不满足条件的预测单，把不满足条件的预测单剔除掉
            bool exist = false;
            // A selected row stays selected when some returned row matches both its bill id and
            // its entry id. For example, with three selected entries of which one is closed, two
            // stay selected and one goes into removeRowTemp.
            foreach (var item in this.ListView.SelectedRowsInfo)
            {
                exist = false;
                for (int i = 0; i < dyObjs.Count; i++)
                {
                    if (item.PrimaryKeyValue ==
                        Convert.ToString(dyObjs[i]["FId"]) &&
                        item.EntryPrimaryKeyValue ==
                        Convert.ToString(dyObjs[i]["FEntryID"]))
                    {
                        exist = true;
                        break;
                    }
                }
                if (!exist)
                {
                    removeRowTemp.Add(item);
                }
            }
            // Removal happens in a second loop because removing from SelectedRowsInfo while the
            // first loop enumerates it would change the collection being iterated.
            foreach (var item in removeRowTemp)
            {
                this.ListView.SelectedRowsInfo.Remove(item);
            }
            #endregion
        }

        /// <summary>
        /// 已选单据
        /// </summary>
        /// <param name="whereSql"></param>
        /// <returns></returns>
        private DynamicObjectCollection FilterSelected(string whereSql)
        {
            var qbp = new QueryBuilderParemeter
            {
                FormId = "PLN_FORECAST",
                SelectItems = SelectorItemInfo.CreateItems("FId", "FEntity_FEntryID As FEntryID"),
                FilterClauseWihtKey = whereSql
            };
            // The branch is chosen from the first selected row alone: if it is not an FEntity
            // entry row or has no entry key, whole bills are filtered by header id; otherwise
            // single entries are filtered by entry id.
            if (ListView.SelectedRowsInfo[0].EntryEntityKey != "FEntity" || ObjectUtils.IsNullOrEmptyOrWhiteSpace(ListView.SelectedRowsInfo[0].EntryPrimaryKeyValue))
            {
                var selectBillHIdArr = this.ListView.SelectedRowsInfo.GetPrimaryKeyValues().Select(s => Convert.ToInt64(s)).Distinct().ToArray();
                // Ids are made distinct first, so three selected entries of bills 5 and 7 give {5,
                // 7}. Fewer than 10 ids are written inline as " AND FID IN (5,7) ", while 10 or
                // more are passed as a table-valued parameter joined on FID instead of a growing
                // IN list.
                if (selectBillHIdArr.Length < 10)
                {
                    qbp.FilterClauseWihtKey += string.Format(" AND FID IN ({0}) ", string.Join(",", selectBillHIdArr));
                }
                else
                {
                    ExtJoinTableDescription joinTable = new ExtJoinTableDescription
                    {
                        TableName = StringUtils.GetSqlWithCardinality(selectBillHIdArr.Length, "@PkIds", 1, true),
                        TableNameAs = "spHTbl",
                        FieldName = "FID",
                        ScourceKey = "FID"
                    };
                    qbp.ExtJoinTables.Add(joinTable);
                    qbp.SqlParams.Add(new SqlParam("@PkIds", KDDbType.udt_inttable, selectBillHIdArr));
                }
            }
            else
            {
                var selectBillIdArr = this.ListView.SelectedRowsInfo.GetEntryPrimaryKeyValues().Select(s => Convert.ToInt64(s)).Distinct().ToArray();
                if (selectBillIdArr.Length < 10)
                {
                    qbp.FilterClauseWihtKey += string.Format(" AND FEntity_FEntryId IN ({0}) ", string.Join(",", selectBillIdArr));
                }
                else
                {
                    // Same threshold for entry ids; here the joined table is matched against
                    // FEntity_FEntryId rather than the header id.
                    ExtJoinTableDescription joinTable = new ExtJoinTableDescription
                    {
                        TableName = StringUtils.GetSqlWithCardinality(selectBillIdArr.Length, "@EntryIds", 1, true),
                        TableNameAs = "spETbl",
                        FieldName = "FID",
                        ScourceKey = "FEntity_FEntryId"
                    };
                    qbp.ExtJoinTables.Add(joinTable);
                    qbp.SqlParams.Add(new SqlParam("@EntryIds", KDDbType.udt_inttable, selectBillIdArr));
                }
            }
            // Each returned row carries FId and FEntryID, which the callers compare with or copy
            // from the selected rows.
            return QueryServiceHelper.GetDynamicObjectCollection(this.Context, qbp, null);
        }
    }
}
