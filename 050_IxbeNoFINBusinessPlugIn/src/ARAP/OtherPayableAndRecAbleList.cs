/*
 * List plug-in for the other payable and other receivable lists that opens the matching bill
 * settlement list for one selected bill. AfterBarItemClick accepts the tbRecSettleBill button only
 * when exactly one row is selected. ShowRecOrPaySettleBill then loads that bill and opens a
 * filtered settlement list in a new main tab. Bills whose SOURCESYSTEM is one of the listed values
 * get a filter on the related bill ID; all other bills get a filter that matches no rows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Resource;

namespace IxbeNo.FIN.Business.PlugIn.ARAP
{
    /// <summary>
    /// 其他应付单、其他应收单联查票据结算单列表插件
    /// </summary>
    [Description("其他应付单、其他应收单联查票据结算单列表插件")]
    public class OtherPayableAndRecAbleList : AbstractListPlugIn
    {
        /// <summary>
        /// 单击工具栏后
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBarItemClick(AfterBarItemClickEventArgs e)
        {
            base.AfterBarItemClick(e);

            // The key is upper-cased so the case label matches however the button key is cased.
            switch (e.BarItemKey.ToUpperInvariant())
            {
                // 联查票据结算单
                case "TBRECSETTLEBILL":
                    // 如果选择行为空，不进行操作
                    if (this.ListView.SelectedRowsInfo == null || this.ListView.SelectedRowsInfo.Count <= 0 ||
                         this.ListView.SelectedRowsInfo.Count > 1)
                    {
                        View.ShowWarnningMessage(
                            ResManager.LoadKDString(
                                "请选择一条数据再进行联查票据结算单！",
                               "0032904030037245",
                               SubSystemType.GL));
                        return;
                    }
                    // Only the single selected row's primary key is passed on.
                    string strPrimaryKey = this.ListView.SelectedRowsInfo[0].PrimaryKeyValue;
                    ShowRecOrPaySettleBill(strPrimaryKey);
                    break;
            }
        }

        /// <summary>
        /// 显示票据结算单界面
        /// </summary>
        /// <param name="strPrimaryKey">其他应付单或其他应收单的ID</param>
        protected void ShowRecOrPaySettleBill(string strPrimaryKey)
        {
            // Loads the full bill so its SOURCESYSTEM value can be read.
            DynamicObject dObject =
                BusinessDataServiceHelper.LoadSingle(
                    Context,
                    strPrimaryKey,
                    View.BillBusinessInfo.GetDynamicObjectType());

            string strSourceSystem = Convert.ToString(dObject["SOURCESYSTEM"]);

            //是否是来源于税务的单据
            List<string> lstTaxCollection = new List<string>
            {
                "1",
                "2",
                "3",
                "4"
            };

            // 显示结算界面的参数
            ListShowParameter listParam = new ListShowParameter();
            // A new GUID gives each opened settlement list its own page ID.
            listParam.PageId = Guid.NewGuid().ToString();
            // The other receivable form opens the receivable settlement list. Any other form,
            // including the other payable, opens the payable one.
            listParam.FormId = View.BillBusinessInfo.GetForm().Id.EqualsIgnoreCase("AR_OtherRecAble") ? "CN_BILLRECSETTLE" : "CN_BILLPAYSETTLE";
            //任何情况都不需要过滤
            listParam.IsIsolationOrg = false;
            listParam.OpenStyle.ShowType = ShowType.MainNewTabPage;

            //单据为来源于税务的调差单则联查所有应收票据结算单据
            //来源于其他系统则不显示任何数据
            if (lstTaxCollection.Contains(strSourceSystem))
            {
                //显示票据结算单
                //显示出所有未结算的和已全部结算的
                //显示出结算类型不为应收转应付结算的
                if (listParam.FormId.EqualsIgnoreCase("CN_BILLRECSETTLE"))
                {
                    // Settlement rows are tied to the bill through FRELATEDBILLID. The key is
                    // converted with Convert.ToInt64, so a non-numeric key throws before the list
                    // opens.
                    listParam.ListFilterParameter.Filter = string.Format(
                        " FRELATEDBILLID={0} and ((FSETTLESTATUS in ('3','4') and  FENDORSETYPE='3') or  (FSETTLESTATUS='5' and  FENDORSETYPE!='8'))",
                        Convert.ToInt64(strPrimaryKey));
                }
                else
                {
                    listParam.ListFilterParameter.Filter = string.Format(
                       " FRELATEDBILLID={0} and  FSOURCERETURN in ('A','C') ",
                       Convert.ToInt64(strPrimaryKey));
                }
            }
            else
            {
                // "1=2" never holds, so the list opens with no rows.
                listParam.ListFilterParameter.Filter = "1=2";
            }

            this.View.ShowForm(listParam);
        }
    }
}
