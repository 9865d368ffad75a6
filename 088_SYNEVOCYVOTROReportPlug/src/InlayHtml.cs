/*
 * Embeds a rich-text editor page in the bill's FRichTextPanel control and copies what the page
 * stored into the FRichText field when the bill is saved. After data binding it builds the page
 * address from the site's outer URL plus form id, record id and current user id. Before each save
 * it waits one second, then looks for the user's entry in RichText.RihTextKeys: if found, the text
 * is written into the field as UTF-8 bytes; if not, it shows a warning and cancels the save.
 * Closing the bill removes the user's entry.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Util;
using Kingdee.BOS.ServiceHelper;
using System.Web;
using Kingdee.BOS;
using Kingdee.BOS.ServiceHelper.FileServer;
using SYNEVO.RALLETIX.Core;
using System.Threading;


namespace SYNEVO.CYVOTRO.ReportPlug
{
    [HotUpdate]
    [Description("嵌入网页")]
    public class InlayHtml : AbstractBillPlugIn
    {
        /// <summary>
        /// How many times the warning below has been confirmed. Once it is non-zero, a save with no
        /// stored entry is neither warned about nor cancelled.
        /// </summary>
        int count = 0;
        public override void AfterBindData(EventArgs e)
        {
            //调用父类的方法
            base.AfterBindData(e);
            string url = FileServerHelper.GetAppSiteOuterNetUrl(
                     this.Context, HttpContext.Current.Request);
            String formId = View.GetFormId();
            
            string fID = this.View.Model.DataObject["Id"].ToString();
            
            string userId = Context.UserId.ToString();
            //去除alletra
            
            url = url.ToLowerInvariant().Replace("alletra/", "");
            // For form "ABC", record 100 and user 5, this gives url +
            // "#/RichTextEditor?FormId=ABC&FID=100&UserID=5".
            var sSource = string.Format(url + "#/RichTextEditor?FormId=" + formId + "&FID=" + fID + "&UserID=" + userId
               );
            Control FRichTextPanel = this.View.GetControl("FRichTextPanel");
            //设置地址
            FRichTextPanel.SetCustomPropertyValue("Source", sSource);
            //设置是否显示关闭按钮
            FRichTextPanel.SetCustomPropertyValue("IsSetBrowseVisible", true);
            //设置是否显示全屏
            FRichTextPanel.SetCustomPropertyValue("Allowfullscreen", true);

            // Only client types other than these two values get the StartTime call.
            if (this.View.Context.ClientType != (ClientType)2 && this.View.Context.ClientType != (ClientType)16)
            {
                //控件设置启动时间，赋值为1
                FRichTextPanel.InvokeControlMethod("StartTime", 1);
            }
            View.AddAction("notShowMainFormHolder", true);
        }
        public override void BeforeClosed(BeforeClosedEventArgs e)
        {
            String userid = Context.UserId.ToString();
            // Entries are keyed by user id only, so removing it stops a later bill opened by the
            // same user from picking up this content.
            if (RichText.RihTextKeys.ContainsKey(userid))
            {
                RichText.RihTextKeys.Remove(userid);
            }
        }
        public override void BeforeSave(Kingdee.BOS.Core.Bill.PlugIn.Args.BeforeSaveEventArgs e)
        {
            base.BeforeSave(e);
            //等待1s再执行
            Thread.Sleep(1000);
            String userid = Context.UserId.ToString();
            if (!RichText.RihTextKeys.ContainsKey(userid))
            {
                // Only the first save attempt without an entry is stopped.
                if (count == 0)
                {
                    // Confirming bumps count and calls Save again, which re-enters BeforeSave.
                    // With count at 1, that save goes ahead without the editor content.
                    View.ShowWarnningMessage("无法保存富文本内容，服务器异常,请确认", "", MessageBoxOptions.OK, (result) => {
                        count++;
                        base.View.Model.Save();
                    }, (MessageBoxType)1);
                    e.Cancel = true;
                }
            }
            else
            {
                // Writes straight into the data object through the field's property, then
                // refreshes the field on screen. The entry stays in RihTextKeys until the bill
                // closes.
                LargeTextField field = (LargeTextField)((IDynamicFormView)this.View).BillBusinessInfo.GetField("FRichText");
                field.TagDynamicProperty.SetValue(this.View.Model.DataObject, RichText.RihTextKeys[userid].GetUtf8Bytes());
                ((IDynamicFormView)this.View).UpdateView("FRichText");
            }
        }
    }
}
