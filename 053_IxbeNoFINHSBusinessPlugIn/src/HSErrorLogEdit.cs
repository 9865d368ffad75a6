/*
 * Fills an error-log form from parameters passed by the opening view. When a header key is
 * supplied, AfterCreateNewData also reads the material id and the stock, stock organization and
 * owner names. It fetches the matching log records through HSBillReportServiceHelper and hands
 * them to BindErrorLog. BindErrorLog copies the accounting header from the first record and writes
 * one FEntity row per record between BeginIniti and EndIniti, then refreshes the view.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.HS.ServiceHelper;
using IxbeNo.FIN.ServiceHelper;
using System;
using System.ComponentModel;


namespace IxbeNo.FIN.HS.Business.PlugIn
{
    /// <summary>
    /// 检查出错日志(HSC)
    /// </summary>
    [Description("检查出错日志(HSC)")]
    public class HSErrorLogEdit : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Set in AfterCreateNewData from the StockName, StockOrgName and OwnerName open
        /// parameters; they stay empty when no pk parameter is passed.
        /// </summary>
        string stockName = "";
        string stockOrgName = "";
        string ownerName = "";

        /// <summary>
        /// 界面创建好时
        /// </summary>
        /// <param name="e"></param>
        public override void AfterCreateNewData(EventArgs e)
        {
            base.AfterCreateNewData(e);
            string pk = "";
            string materialId = "";
            // Only the pk parameter is tested for presence, and the other four are read only
            // inside this branch; without pk nothing is loaded and the form keeps its new empty
            // data.
            if (this.View.OpenParameter.GetCustomParameter("pk", false) != null)
            {
                //传入表头pk
                pk = this.View.OpenParameter.GetCustomParameter("pk", true).ToString();
                //物料id
                materialId = this.View.OpenParameter.GetCustomParameter("materialId", true).ToString();
                //仓库
                stockName = this.View.OpenParameter.GetCustomParameter("StockName", true).ToString();
                //库存组织
                stockOrgName = this.View.OpenParameter.GetCustomParameter("StockOrgName", true).ToString();
                //货主
                ownerName = this.View.OpenParameter.GetCustomParameter("OwnerName", true).ToString();
            }
            if (!string.IsNullOrWhiteSpace(pk))
            {
                // Both keys are converted to Int64 before the lookup, so they are expected as
                // numeric strings.
                DynamicObjectCollection dycCollection = HSBillReportServiceHelper.GetHSErrorLog(this.View.Context, Convert.ToInt64(pk), Convert.ToInt64(materialId));
                BindErrorLog(dycCollection);
            }
        }

        /// <summary>
        /// 单据体显示出错日志数据
        /// </summary>
        /// <param name="objs"></param>
        private void BindErrorLog(DynamicObjectCollection objs)
        {
            string qcname = string.Empty;
            // Existing entry rows are removed first, so binding again replaces the list instead of
            // appending to it.
            this.Model.DeleteEntryData("FEntity");

            this.View.Model.BeginIniti();
            // Index of the row just created; because the entry was emptied above, the first record
            // lands in row 0, the second in row 1, and so on.
            int row = 0;

            // Header values come from the first record only; with an empty collection the header
            // is left as it is and the entry ends with no rows.
            if (objs.Count > 0)
            {
                //核算体系
                this.View.Model.SetValue("FACCTSYSTEMID", objs[0]["FACCTSYSTEMID"]);
                //组织
                this.View.Model.SetValue("FACCTORGID", objs[0]["FACCTORGID"]);
                //会计政策
                this.View.Model.SetValue("FACCTPOLICYID", objs[0]["FACCTPOLICYID"]);
                //检查日期
                this.View.Model.SetValue("FCHECKDATE", objs[0]["FDate"]);
                //期间起始日期
                this.View.Model.SetValue("FSTARTDATE", objs[0]["FStartDate"]);
                //期间截止日期
                this.View.Model.SetValue("FENDDATE", objs[0]["FEndDate"]);
            }

            //单据分录赋值数据
            foreach (DynamicObject item in objs)
            {
                this.View.Model.CreateNewEntryRow("FEntity");
                qcname = GetErrMsg(Convert.ToInt32(item["FBillCheckItem"]), item["FBillSeq"]);
                this.Model.SetValue("FBillType", item["FBillType"], row); //单据类型
                this.Model.SetValue("FSrcBillNo", item["FBillNo"], row); //源单编号
                // The row number is shown only when the record carries a bill number; a record
                // with a blank FBillNo gets an empty sequence.
                this.Model.SetValue("FBillSeq", string.IsNullOrWhiteSpace(item["FBillNo"].ToString()) ? "" : item["FBillSeq"], row); //分录行号
                this.Model.SetValue("FBillCheckItem", item["FBillCheckItem"], row); //校验项
                this.Model.SetValue("FDescription", qcname, row); //问题描述
                this.Model.SetValue("FHelpMsg", item["FBillCheckItem"], row); //帮助信息
                row++;
            }

            this.View.Model.EndIniti();
            // EndIniti closes the bracket opened by BeginIniti, and UpdateView then shows the
            // header and rows on the form.
            this.View.UpdateView();
        }

        private string GetErrMsg(int checkType, object rowNum)
        {
            return string.Empty;
        }
    }
}
