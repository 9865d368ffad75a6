/*
 * Holds the names of commands that the server sends directly to the browser client, as string
 * constants so every caller shares one spelling. The value is the text that is sent, not the
 * member name. Several members differ from their values in case or wording, so code must use the
 * constant rather than retype its name.
 */
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.Const
{
    /// <summary>
    /// 在后台直接下发的客户端指令常量定义
    /// </summary>
    public class JSAction
    {
        public const string setFocus = "setFocus";

        public const string SetMestipMargin = "SetMestipMargin";

        public const string showConfirm = "showConfirm";

        public const string openUrlWindow = "openUrlWindow";

        public const string popupWindow = "popupWindow";

        public const string print = "print";

        public const string printPreview = "printPreview";

        public const string selectPrinter = "selectPrinter";

        public const string export = "export";

        public const string refresh = "refresh";

        public const string setBarItemProperty = "setBarItemProperty";

        public const string closeWebTabItem = "closeWebTabItem";

        public const string lockWebTabItem = "lockWebTabItem";

        public const string unlockWebTabItem = "unlockWebTabItem";

        public const string setContentUrl = "setContentUrl";

        public const string showDynamicForm = "showDynamicForm";

        public const string showFilter = "showFilter";

        public const string showMessage = "showMessage";

        /// <summary>
        /// The value sent is ShowErrMsg, which is shorter than the member name and starts with a
        /// capital.
        /// </summary>
        public const string showErrMessage = "ShowErrMsg";

        /// <summary>
        /// Sent as ShowWarnningMsg, so the member and its value differ in the Message and Msg
        /// ending and in case.
        /// </summary>
        public const string showWarnningMessage = "ShowWarnningMsg";

        public const string showNotificationMessage = "ShowNotificationMsg";

        /// <summary>
        /// The member name and its value are spelled differently; the value sent is setFormTitle.
        /// </summary>
        public const string setFormIitle = "setFormTitle";

        public const string setInnerTitle = "setInnerTitle";

        public const string setAttachContent = "setAttachContent";

        public const string clearAttachContent = "clearAttachContent";

        public const string lockBillPanel = "lockBillPanel";

        public const string lockCell = "lockCell";

        public const string showUpload = "showUpload";

        public const string closeUpload = "closeUpload";

        public const string changeLanguage = "changeLanguage";

        public const string updateDefaultLanguage = "updateDefaultLanguage";

        /// <summary>
        /// The member starts with a capital letter but the value sent starts in lower case:
        /// closeWindow.
        /// </summary>
        public const string CloseWindow = "closeWindow";

        public const string SetMainMenubarProperty = "setMainMenubarProperty";

        public const string FireCustomRequest = "fireCustomRequest";

        public const string AppendRows = "appendRows";

        public const string AppendRowsNoFocus = "appendRowsNoFocus";

        public const string InsertRow = "insertRow";

        public const string DeleteRow = "deleteRow";

        public const string setRowFontColor = "setRowFontColor";

        public const string reloadListForColumn = "reloadListForColumn";

        /// <summary>
        ///  内核向客户端发出的命令
        /// </summary>
        public const string SendDynamicFormAction = "sendDynamicFormAction";

        /// <summary>
        /// This is a separate value from SendDynamicFormAction, so the client can tell the two
        /// commands apart.
        /// </summary>
        public const string SendAynDynamicFormAction = "sendAynDynamicFormAction";

        public const string SendBroadcast = "sendBroadcast";

        public const string AddControls = "addControls";

        public const string ChangeSkinSln = "changeSkinSln";

        /// <summary>
        /// Sent as setDialogResult, without the Client part of the member name.
        /// </summary>
        public const string SetClientDialogResult = "setDialogResult";

        /// <summary>
        /// Sent as setReturnData, without the Client part of the member name.
        /// </summary>
        public const string SetClientReturnData = "setReturnData";

        /// <summary>
        /// The value keeps the capitalised spelling of the member name, unlike most of the
        /// camel-case values here; SetLanguages below does the same.
        /// </summary>
        public const string UpdateControlFlexStates = "UpdateControlFlexStates";

        public const string SetLanguages = "SetLanguages";

        /// <summary>
        ///  自定义Command的处理
        /// </summary>
        public const string OuterHandleCommand = "outerHandleCommand";

        /// <summary>
        ///  微博
        /// </summary>
        public const string ShowMicroBlog = "ShowMicroBlog";

        /// <summary>
        ///  即时聊天
        /// </summary>
        public const string ChatWithXT = "ChatWithXT";

        /// <summary>
        ///  用户详细信息
        /// </summary>
        public const string PersonInfo = "PersonInfo";

        public const string ExtPersonInfo = "ExtPersonInfo";

        public const string SendSMS = "SendSMS";

        public const string SendCall = "SendCall";

        public const string SendMail = "SendMail";

        public const string ShowMCloudMoreSetting = "ShowMCloudMoreSetting";

        /// <summary>
        /// The value is all lower case, unlike the mixed-case member name; OnLineViewFile below is
        /// the same.
        /// </summary>
        public const string ShowListSummaryInfo = "showlistsummaryinfo";

        public const string OnLineViewFile = "onlineviewfile";

        public const string DownLoadFile = "DownLoadFile";

        public const string SetAllowUpLoadFileType = "SetAllowUpLoadFileType";
        public const string SetClipboard = "SetClipboard";
    }
}
