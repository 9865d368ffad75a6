/*
 * Compares the saved initial inventory-accounting data with stock quantities and shows the
 * differing rows in the FEntity grid. When a new form is created, the plug-in first checks that
 * every accounting range used by the saved initial data still exists, is approved and is enabled.
 * If any range fails, it shows a message and clears the grid. Otherwise it runs the server method
 * LoadCompareDataForReflect behind a loading form. In the callback it copies the returned
 * DataTable rows into FEntity and highlights each HS-prefixed quantity cell that differs from its
 * paired quantity. The grid is hidden when the comparison returns no rows.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Log;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.FIN.HS.ServiceHelper;
using IxbeNo.FIN.ServiceHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;

namespace IxbeNo.FIN.HS.Business.PlugIn
{
    /// <summary>
    /// 库存核算初始化-差异对比插件
    /// </summary>
    [Description("库存核算创建-差异插件")]
    public class InitCalculateCompare : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// These keys name both the FEntity fields and most columns of the comparison DataTable.
        /// Each FHS* quantity is paired with the plain quantity of the same name, and
        /// ChangeBackColor compares the two.
        /// </summary>
        const string FACCTGSYSTEMID = "FACCTGSYSTEMID";
        const string FACCTGRANGEID = "FACCTGRANGEID";
        const string FOWNERID = "FOWNERID";
        const string FSTOCKORGID = "FSTOCKORGID";
        const string FSTOCKPLACEID = "FSTOCKPLACEID";
        const string FSTOCKID = "FSTOCKID";
        const string FMATERIALID = "FMATERIALID";
        const string FUNITID = "FUNITID";
        const string FPROPERTYID = "FPROPERTYID";
        const string FLOT = "FLOT";
        const string FHSYTDQTY = "FHSYTDQTY";
        const string FHSYRTOTALQTY = "FHSYRTOTALQTY";
        const string FHSYSTOTALQTY = "FHSYSTOTALQTY";
        const string FHSINITQTY = "FHSINITQTY";
        const string FYTDQTY = "FYTDQTY";
        const string FYRTOTALQTY = "FYRTOTALQTY";
        const string FYSTOTALQTY = "FYSTOTALQTY";
        const string FINITQTY = "FINITQTY";
        const string FEntity = "FEntity";
        /// <summary>
        /// 是否存在差异数据
        /// </summary>
        private bool isHasData = false;

        public override void AfterCreateNewData(EventArgs e)
        {
            base.AfterCreateNewData(e);
            // The grid is made visible on each new data because the no-difference branch hides it.
            this.View.GetControl(FEntity).Visible = true;
            // The ids come from custom open parameters set by the opening form. A missing
            // parameter becomes 0, because Convert.ToInt64 turns null into 0.
            long acctSystemId = Convert.ToInt64(this.View.OpenParameter.GetCustomParameter("acctSystemId"));
            long acctOrgId = Convert.ToInt64(this.View.OpenParameter.GetCustomParameter("acctOrgId"));
            long acctPolicyId = Convert.ToInt64(this.View.OpenParameter.GetCustomParameter("acctPolicyId"));
            long stockOrgId = Convert.ToInt64(this.View.OpenParameter.GetCustomParameter("stockOrgId"));
            long stockId = Convert.ToInt64(this.View.OpenParameter.GetCustomParameter("stockId"));

            // The range check runs before the server comparison, so a failed check never starts
            // the loading task.
            bool hasDelAcctRanger = CheckInitDataAcctRange(Context, acctSystemId, acctOrgId, acctPolicyId);

            if (!hasDelAcctRanger)
            {
                // The message tells the user to refresh and save the initial data. The grid is
                // then emptied so no stale rows stay visible.
                this.View.GetControl("FLabel").Text = ResManager.LoadKDString("初始化核算数据中的核算范围在对应的核算范围基础资料中已删除或未审核或已被禁用，请重新更新初始核算数据并保存！", "003043000000520", SubSystemType.FIN);
                this.Model.DeleteEntryData(FEntity);
                return;
            }
            // The parameters are positional and must match the order of the target method's
            // arguments. The task's own TaskId is passed as the last argument.
            TaskProxyItem subTask = new TaskProxyItem();
            List<object> paramList = new List<object>();
            paramList.Add(this.Context);
            paramList.Add(acctSystemId);
            paramList.Add(acctOrgId);
            paramList.Add(acctPolicyId);
            paramList.Add(false);
            paramList.Add(stockOrgId);
            paramList.Add(stockId);
            paramList.Add(subTask.TaskId);
            subTask.Parameters = paramList.ToArray();
            // The class is given as "type,assembly" and the method by name. Both are found only at
            // run time, so renaming the server method breaks this call without a compile error.
            subTask.ClassName = "IxbeNo.FIN.HS.App.Core.InitCalculateService,IxbeNo.FIN.HS.App.Core";
            subTask.MethodName = "LoadCompareDataForReflect";
            // The lambda runs only after the task finishes, so all binding and labelling happen
            // inside it. A FuncResult that is not a DataTable becomes null and is treated as "no
            // difference".
            FormUtils.ShowLoadingForm(this.View, subTask, null, true, result =>
            {
                DataTable dataSource = result.FuncResult as DataTable;
                if (dataSource != null && dataSource.Rows.Count > 0)
                {
                    this.isHasData = true;
                    this.View.GetControl("FLabel").Text = ResManager.LoadKDString("此次对数差异如下，建议删除原有初始核算数据录入后重新获取库存期初数据!", "003043000023039", SubSystemType.FIN);
                    // BindEntity must run before ChangeBackColor, because the colouring reads the
                    // rows that BindEntity has just written to the model.
                    this.BindEntity(dataSource);//绑定差异数据并显示
                    ChangeBackColor(this.isHasData);
                }
                else
                {
                    this.View.GetControl("FLabel").Text = ResManager.LoadKDString("此次对数无差异。", "003043000000637", SubSystemType.FIN);
                    // With no differences, any old rows are removed and the grid is hidden.
                    Model.DeleteEntryData(FEntity);
                    View.GetControl(FEntity).Visible = false;
                }
            });
        }
        /// <summary>
        /// 检查初始化核算数据中的核算范围是否已删除
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="acctSystemId"></param>
        /// <param name="acctOrgId"></param>
        /// <param name="acctPolicyId"></param>
        /// <returns>true：无被删除的核算范围；false：有被删除的核算范围</returns>
        private bool CheckInitDataAcctRange(Context ctx, long acctSystemId, long acctOrgId, long acctPolicyId)
        {
            // The first query reads the accounting-range ids of the saved initial data for the
            // given system, organisation and policy. It uses parameterised values.
            QueryBuilderParemeter paramenter = new QueryBuilderParemeter()
            {
                FormId = "HS_INITCALCULATE",
                SelectItems = SelectorItemInfo.CreateItems(FACCTGRANGEID),
            };
            paramenter.FilterClauseWihtKey = string.Format(" FACCTGSYSTEMID=@acctSystemID AND FACCTGORGID=@finOrgID AND FACCTPOLICYID=@acctPolicyId");
            List<SqlParam> paramList = new List<SqlParam>();
            paramList.Add(new SqlParam("@acctSystemID", System.Data.DbType.Int64, acctSystemId));
            paramList.Add(new SqlParam("@finOrgID", System.Data.DbType.Int64, acctOrgId));
            paramList.Add(new SqlParam("@acctPolicyId", System.Data.DbType.Int64, acctPolicyId));
            DynamicObjectCollection rangerDataCollection = QueryServiceHelper.GetDynamicObjectCollection(ctx, paramenter, paramList);
            if (rangerDataCollection == null || rangerDataCollection.Count == 0)
            {
                // With no saved initial data there is nothing to validate, so the check passes.
                return true;
            }
            List<long> rangers = rangerDataCollection.Select(r => Convert.ToInt64(r[FACCTGRANGEID])).ToList();
            if (rangers == null || rangers.Count == 0)
            {
                return false;
            }
            // The range ids are written into the IN list as a comma-separated list, for example
            // "5,7".
            string range = string.Join(",", rangers);
            paramenter = new QueryBuilderParemeter()
            {
                FormId = "HS_ACCTGRANGE",
                SelectItems = SelectorItemInfo.CreateItems(FACCTGRANGEID),
            };
            // Matches ranges that are approved (status C) and enabled (forbid status A); a saved
            // range missing from the result is deleted, unapproved or disabled and fails the check.
            paramenter.FilterClauseWihtKey = string.Format(" FACCTGRANGEID in ({0}) AND FDOCUMENTSTATUS = 'C' AND FFORBIDSTATUS = 'A'", range);
            rangerDataCollection = QueryServiceHelper.GetDynamicObjectCollection(ctx, paramenter);
            // Every distinct saved range must be found among the usable ranges.
            if (rangerDataCollection == null || rangerDataCollection.Select(r => Convert.ToInt64(r[FACCTGRANGEID])).Distinct().Count() < rangers.Distinct().Count())
            {
                // Example: saved ranges 5, 5 and 7 give 2 distinct ids. If only 5 is approved and
                // enabled, the query finds 1 distinct id, 1 < 2, and the check fails. A null
                // result also fails.
                return false;
            }
            return true;
        }
        /// <summary>
        /// 给表格绑数据
        /// </summary>
        /// <param name="dt"></param>
        private void BindEntity(DataTable dt)
        {
            // rowIdx is both the insert position of the new row and the row that the SetValue
            // calls that follow write to.
            int rowIdx = 0;
            // Existing rows are cleared first, so a rebind replaces the rows rather than appending
            // to them.
            this.Model.DeleteEntryData(FEntity);
            Entity billEntity = this.View.Model.BusinessInfo.GetEntity(FEntity);
            // All rows are filled between BeginIniti and EndIniti, and the grid is then refreshed
            // once through UpdateView.
            View.Model.BeginIniti();
            foreach (DataRow dr in dt.Rows)
            {
                this.Model.CreateNewEntryRow(billEntity, rowIdx);
                // A DBNull id is stored as 0.
                this.Model.SetValue(FACCTGSYSTEMID, Convert.ToInt64(dr[FACCTGSYSTEMID] is DBNull ? 0 : dr[FACCTGSYSTEMID]), rowIdx);
                this.Model.SetValue(FOWNERID, Convert.ToInt64(dr[FOWNERID] is DBNull ? 0 : dr[FOWNERID]), rowIdx);
                this.Model.SetValue(FSTOCKORGID, Convert.ToInt64(dr[FSTOCKORGID] is DBNull ? 0 : dr[FSTOCKORGID]), rowIdx);
                this.Model.SetValue(FSTOCKID, Convert.ToInt64(dr[FSTOCKID] is DBNull ? 0 : dr[FSTOCKID]), rowIdx);//差异分录，仓库
                this.Model.SetValue(FSTOCKPLACEID, Convert.ToInt64(dr[FSTOCKPLACEID] is DBNull ? 0 : dr[FSTOCKPLACEID]), rowIdx);
                this.Model.SetValue(FMATERIALID, Convert.ToInt64(dr[FMATERIALID] is DBNull ? 0 : dr[FMATERIALID]), rowIdx);
                this.Model.SetValue(FUNITID, Convert.ToInt64(dr[FUNITID] is DBNull ? 0 : dr[FUNITID]), rowIdx);
                // The auxiliary property id goes to FPROPERTYID and the lot number to FLOT.
                this.Model.SetValue(FPROPERTYID, Convert.ToInt64(dr["FAUXPROPID"] is DBNull ? 0 : dr["FAUXPROPID"]), rowIdx);
                // A DBNull lot number is stored as an empty string. The source column here is
                // FLOTNO, not FLOT.
                this.Model.SetValue(FLOT, dr["FLOTNO"] is DBNull ? "" : dr["FLOTNO"], rowIdx);
                this.Model.SetValue(FHSYTDQTY, Convert.ToDecimal(dr[FHSYTDQTY] is DBNull ? 0 : dr[FHSYTDQTY]), rowIdx);
                this.Model.SetValue(FHSYRTOTALQTY, Convert.ToDecimal(dr[FHSYRTOTALQTY] is DBNull ? 0 : dr[FHSYRTOTALQTY]), rowIdx);
                this.Model.SetValue(FHSYSTOTALQTY, Convert.ToDecimal(dr[FHSYSTOTALQTY] is DBNull ? 0 : dr[FHSYSTOTALQTY]), rowIdx);
                this.Model.SetValue(FHSINITQTY, Convert.ToDecimal(dr[FHSINITQTY] is DBNull ? 0 : dr[FHSINITQTY]), rowIdx);
                this.Model.SetValue(FYTDQTY, Convert.ToDecimal(dr[FYTDQTY] is DBNull ? 0 : dr[FYTDQTY]), rowIdx);
                // The received and sent quantities come from the columns FYRECEIVEQTY and
                // FYSENDQTY, whose names differ from the field keys they fill.
                this.Model.SetValue(FYRTOTALQTY, Convert.ToDecimal(dr["FYRECEIVEQTY"] is DBNull ? 0 : dr["FYRECEIVEQTY"]), rowIdx);
                this.Model.SetValue(FYSTOTALQTY, Convert.ToDecimal(dr["FYSENDQTY"] is DBNull ? 0 : dr["FYSENDQTY"]), rowIdx);
                this.Model.SetValue(FINITQTY, Convert.ToDecimal(dr[FINITQTY] is DBNull ? 0 : dr[FINITQTY]), rowIdx);
                rowIdx++;
            }
            // The refresh limited to FEntity runs after initialisation ends, so the grid shows
            // every row bound above.
            View.Model.EndIniti();
            this.View.UpdateView(FEntity);
        }

        /// <summary>
        /// 改变背景颜色
        /// </summary>
        private void ChangeBackColor(bool isHasData)
        {
            // Nothing is coloured when there is no difference data.
            if (isHasData)
            {
                int rowIndex = 0;
                // The grid control is looked up by the upper-cased entity key, FENTITY.
                var grid = this.View.GetControl<EntryGrid>(FEntity.ToUpperInvariant());
                Entity billEntity = this.View.Model.BillBusinessInfo.GetEntity(FEntity);
                // The entity rows are read in grid order, so rowIndex matches the grid row being
                // coloured.
                DynamicObjectCollection collection = this.View.Model.GetEntityDataObject(billEntity);
                foreach (DynamicObject dynamicObject in collection)
                {
                    // The properties are read by names without the F prefix. Only the HS cell is
                    // coloured: for example, HSINITQTY 10 against INITQTY 8 turns that row's
                    // FHSINITQTY cell #FFD700.
                    if (Convert.ToDecimal(dynamicObject["HSYTDQTY"]) != Convert.ToDecimal(dynamicObject["YTDQTY"]))
                    {
                        grid.SetBackcolor(FHSYTDQTY, "#FFD700", rowIndex);
                    }
                    if (Convert.ToDecimal(dynamicObject["HSYRTOTALQTY"]) != Convert.ToDecimal(dynamicObject["YRTOTALQTY"]))
                    {
                        grid.SetBackcolor(FHSYRTOTALQTY, "#FFD700", rowIndex);
                    }
                    if (Convert.ToDecimal(dynamicObject["HSYSTOTALQTY"]) != Convert.ToDecimal(dynamicObject["YSTOTALQTY"]))
                    {
                        grid.SetBackcolor(FHSYSTOTALQTY, "#FFD700", rowIndex);
                    }
                    if (Convert.ToDecimal(dynamicObject["HSINITQTY"]) != Convert.ToDecimal(dynamicObject["INITQTY"]))
                    {
                        grid.SetBackcolor(FHSINITQTY, "#FFD700", rowIndex);
                    }
                    // rowIndex goes up once for every row, whether or not a cell was coloured, so
                    // it stays aligned with the grid.
                    rowIndex++;
                }
            }
        }
    }
}
