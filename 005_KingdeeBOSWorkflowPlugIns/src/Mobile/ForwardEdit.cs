/*
 * Mobile workflow forward screen. OnInitialize reads the assignment id, list form id and bill name
 * from the caller's custom parameters and captures list filter data, and AfterCreateNewData shows
 * the bill name on the form. Clicking FFORWARD reads the comment and chosen receiver and sends the
 * single assignment to MobileWFProvider.Forward. The receiver picker is narrowed by a fixed filter
 * before it opens. On success the screen closes; on failure the provider's message is shown and
 * the screen stays open.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Mobile;
using Kingdee.BOS.Mobile.PlugIn;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;

namespace Kingdee.BOS.Workflow.PlugIns.Mobile
{ 
      /// <summary>
      /// 移动端工作流-转发界面插件
      /// </summary>
      [Description("工作流移动转发界面插件")]
      public class ForwardEdit : AbstractMobilePlugin
      {
            /// <summary>
            /// Assignment to forward; it stays empty unless the caller passes AssignId, and
            /// DoForward sends whatever value it holds.
            /// </summary>
            string _assignId = "";
            string _listFormId="MOB_WFTodoList";
            string _billName = "";
            /// <summary>
            /// Filter state filled from the opening parameters in OnInitialize and copied onto the
            /// list parameters in GoToList.
            /// </summary>
            FilterData _filterData = new FilterData();
           /// <summary>
           ///  注册有关插件初始化时，应用列表数据过滤列表参数
           /// </summary>
           /// <param name="e"></param>
            public override void OnInitialize(InitializeEventArgs e)
            {
                  // Each custom parameter is optional; a missing one leaves the field at its
                  // default value.
                  if (e.Paramter.GetCustomParameter("AssignId") != null)
                  {
                        _assignId = e.Paramter.GetCustomParameter("AssignId").ToString();
                  }
                  if (e.Paramter.GetCustomParameter("ListFormId") != null)
                  {
                        _listFormId = e.Paramter.GetCustomParameter("ListFormId").ToString();
                  }
                if (e.Paramter.GetCustomParameter("BillName") != null)
                {
                    _billName = e.Paramter.GetCustomParameter("BillName").ToString();
                }
                MobileHelper.GetFilterParameter(ref _filterData, e);
            }
            /// <summary>
            /// 创建新数据后
            /// </summary>
            /// <param name="e"></param>
            public override void AfterCreateNewData(System.EventArgs e)
            {
                  this.Model.SetValue("FBillName", _billName);
            }
            /// <summary>
            /// F7字段选择前
            /// </summary>
            /// <param name="e"></param>
            public override void BeforeF7Select(BeforeF7SelectEventArgs e)
            {
                   // Replaces any filter on the receiver picker with a fixed condition on user id,
                   // forbid status and user type, so only matching users can be chosen.
                   e.ListFilterParameter.Filter = "FUserID <> 16394  AND FFORBIDSTATUS = 'A'  AND FUserType = '1'";
            }
            /// <summary>
            /// 按钮点击后
            /// </summary>
            /// <param name="e"></param>
            public override void AfterButtonClick(AfterButtonClickEventArgs e)
            {
                  // The key is compared after ToUpper, so fforward or FForward also start the
                  // forward.
                  if (e.Key.ToUpper() == "FFORWARD")
                  {
                        DoForward();
                  }
            }
            /// <summary>
            /// 审批-转发保存
            /// </summary>
            void DoForward()
            {
                  string strComment = "";

                  // The comment is optional and is sent as an empty string when left blank.
                  if (this.Model.GetValue("FComment") != null)
                  {
                        strComment = this.Model.GetValue("FComment").ToString();
                  }

                  long intReceiverId = 0;

                  // A receiver is required: with no value an error is shown and nothing is sent,
                  // while a value that is not a DynamicObject leaves the id at 0.
                  if (this.Model.GetValue("FReceiverId") != null)
                  {
                        DynamicObject receiver = this.Model.GetValue("FReceiverId") as DynamicObject;
                        if (receiver != null)
                        {
                              intReceiverId = Convert.ToInt64(receiver["Id"]);
                        }
                  }
                  else
                  {
                        View.ShowErrMessage(ResManager.LoadKDString("请选择接收人。", "002406000001685", SubSystemType.BOS, new object[0]));
                        return;
                  }

                  var wfProvider = new MobileWFProvider(Context);
                  // The provider takes a list of assignment ids; this screen always sends exactly
                  // one.
                  List<string> assign = new List<string>();
                  assign.Add(_assignId);

                  var ret = wfProvider.Forward(assign, intReceiverId, strComment);

                  // Closing only on success keeps the entered receiver and comment on screen, so
                  // the user can retry after reading the message.
                  if (ret.SuccessStatus)
                  {
                        View.Close();
                  }
                  else
                  {
                        View.ShowErrMessage(ret.Message);
                  }
            }

           /// <summary>
           /// //关卡列表
           /// </summary>
           void GoToList()
           {
                 MobileListShowParameter parameter = new MobileListShowParameter();
                 parameter.FormId = _listFormId;
                 //新增时，当前过滤参数，加入到列表中去
                 MobileHelper.SetFilterParameter(_filterData, parameter); // 设置过滤参数
                 this.View.ShowForm(parameter);
           }
      }
}
