/*
 * Shows a selectable grid of MTO inventory rows and hands back to the opening form the rows the
 * user ticks. An MTOINVOption is taken from the opener's "ParentMTOINVOption" parameter or built
 * fresh, then kept in MtoInvOption and passed to MTOINVAdjustServiceHelper. The rows the service
 * returns are appended to the "FEntity" grid with running sequence numbers. Loading happens in
 * BeforeBindData and again on refresh, which first empties the grid. The return button keeps only
 * rows whose IsSelected flag is true and closes the form.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
      /// <summary>
      /// MTO库存选择
      /// </summary>
      [Description("MTO库存选择表体 - 表单")]
     public class MTOINVSelEntityEdit : AbstractMFGDynamicFormPlugIn
     {
          /// <summary>
          /// Query options sent to the service on each load. OnInitialize and BeforeBindData both
          /// assign it, so the metadata set in BeforeBindData is the one in place for every load.
          /// </summary>
          protected MTOINVOption MtoInvOption { get; set; }
          /// <summary>
          /// 生命周期插件初始化
          /// </summary>
          /// <param name="e"></param>
          public override void OnInitialize(InitializeEventArgs e)
          {
               base.OnInitialize(e);
               object paramValue = this.View.Model.OpenParameter.GetCustomParameter("ParentMTOINVOption");
               if (!ObjectUtils.IsNullOrEmpty(paramValue))
                    this.MtoInvOption = paramValue as MTOINVOption;
               else
               {
                    // With no option from the opener, a new one is built carrying the release
                    // form's metadata.
                    this.MtoInvOption = new MTOINVOption();
                    this.MtoInvOption.MtoInvFormMetaData = MetaDataServiceHelper.Load(this.Context, "PLN_MTOINVRelease", true) as FormMetadata;
               }

               // Set whichever way the option was obtained.
               this.MtoInvOption.IsSelInvEntry = true;
          }

          /// <summary>
          /// 工具栏点击
          /// </summary>
          /// <param name="e"></param>
          public override void BarItemClick(BarItemClickEventArgs e)
          {
               base.BarItemClick(e);

               switch (e.BarItemKey)
               {
                    case "tbReturn":
                         this.ReturnDataToParentView();
                         break;
                    case "tbRefresh":
                         // Rows are cleared first so that a refresh replaces the list instead of
                         // appending duplicates, and numbering restarts at 1.
                         this.View.Model.DeleteEntryData("FEntity");
                         GetFeelMtoInvInfos();
                         break;
               }
          }

          /// <summary>
          /// 绑定数据前
          /// </summary>
          /// <param name="e"></param>
          public override void BeforeBindData(EventArgs e)
          {
               base.BeforeBindData(e);

               var paramValue = this.View.Model.OpenParameter.GetCustomParameter("ParentMTOINVOption");
               if (!ObjectUtils.IsNullOrEmpty(paramValue))
                    this.MtoInvOption = paramValue as MTOINVOption;
               else
               {
                    this.MtoInvOption = new MTOINVOption();
                    this.MtoInvOption.IsSelInvEntry = true;
               }

               // Runs in both branches, so this form's own metadata replaces the one loaded in
               // OnInitialize before the first load.
               this.MtoInvOption.MtoInvFormMetaData = MetaDataServiceHelper.Load(this.Context, "PLN_MTOINVSelEntity", true) as FormMetadata;
               this.GetFeelMtoInvInfos();
          }

          #region 私有方法

          /// <summary>
          /// 获取关联MTO库存更新信息
          /// </summary>
          private void GetFeelMtoInvInfos()
          {
               var result = MTOINVAdjustServiceHelper.GetFeelMtoInvInfos(this.Context, this.MtoInvOption);
               var list = result.FuncResult as IEnumerable<DynamicObject>;
               // An empty result leaves the grid unchanged.
               if (ListUtils.IsEmpty(list))
                    return;
               this.AppendInvEntrys(list);
          }

          /// <summary>
          /// 返回数据到父页面
          /// </summary>
          private void ReturnDataToParentView()
          {
               var invDetails = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("Entity", default(DynamicObjectCollection));
               // Only rows with IsSelected true are returned; with none ticked, an empty list is
               // still sent before the form closes.
               var needInv = invDetails.Where(w => w.GetDynamicValue<bool>("IsSelected", false)).ToList();
               this.View.ReturnToParentWindow(needInv);
               this.View.Close();
          }

          /// <summary>
          /// 追加库存明细行
          /// </summary>
          /// <param name="mtoInvInfos"></param>
          private void AppendInvEntrys(IEnumerable<DynamicObject> mtoInvInfos)
          {
               var formField = this.View.BusinessInfo.GetEntity("FEntity");
               var invDetails = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("Entity", default(DynamicObjectCollection));
               // New rows continue numbering after the existing ones: with 3 rows present, two new
               // items get Seq 4 and 5.
               var maxSeq = invDetails.Count;

               foreach (var item in mtoInvInfos)
               {
                    item["Seq"] = ++maxSeq; //序号
                    invDetails.Add(item);
               }

               //加载数据行
               this.View.UpdateView("FEntity");
          }
          #endregion
     }
}
