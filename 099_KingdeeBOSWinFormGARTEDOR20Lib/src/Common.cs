// Part 099: the report client's common helpers — message boxes, error handling, F1 help, and the look-ups
// of base data (currency, account book, organisation...) that ReportCtl fills formula parameters and captions
// with. Look-ups go to the server's query service (041 QueryServiceProxy). Written from 046's calls.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.MeldaRo.Enums;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceFacade.PelvaRa.BusinessData;

namespace Kingdee.BOS.WinForm.GARTEDORCommon.ShowMsg
{
    public static class ShowMsgHelper
    {
        private const string Caption = "GARTEDOR";
        public static DialogResult ShowMessage(string message) { return MessageBox.Show(message, Caption, MessageBoxButtons.OK, MessageBoxIcon.Information); }
        public static DialogResult ShowMessage(string message, MessageBoxButtons buttons) { return MessageBox.Show(message, Caption, buttons, MessageBoxIcon.Question); }
        public static DialogResult ShowErrMessage(string message) { return MessageBox.Show(message, Caption, MessageBoxButtons.OK, MessageBoxIcon.Error); }
        public static DialogResult ShowMessageWithResult(string message) { return MessageBox.Show(message, Caption, MessageBoxButtons.OKCancel, MessageBoxIcon.Question); }
        /// <summary>Shows a table of messages (the given columns of the rows) under a title.</summary>
        public static DialogResult ShowMessageListWithTitle(string title, List<KDMsgColumn> columns, DataTable rows, bool multiView)
        {
            var lines = new List<string> { string.Join("\t", columns.Select(c => c.Caption)) };
            foreach (DataRow row in rows.Rows) lines.Add(string.Join("\t", columns.Select(c => Convert.ToString(row[c.FieldName]))));
            return MessageBox.Show(string.Join(Environment.NewLine, lines), title, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }

    /// <summary>A column of a message table: the row field it shows, its caption and width.</summary>
    public class KDMsgColumn
    {
        public KDMsgColumn(string fieldName, string caption, int width) { FieldName = fieldName; Caption = caption; Width = width; }
        public string FieldName { get; private set; }
        public string Caption { get; private set; }
        public int Width { get; private set; }
    }
}

namespace Kingdee.BOS.WinForm.GARTEDORCommon.ShowMsg
{
    public static class ExceptionHandler
    {
        /// <summary>Tells the user of an error (its innermost message).</summary>
        public static void HandlerErr(Exception ex)
        {
            while (ex.InnerException != null) ex = ex.InnerException;
            ShowMsgHelper.ShowErrMessage(ex.Message);
        }
    }
}

namespace Kingdee.BOS.WinForm.GARTEDORCommon.ShowHelp
{
    public static class GARTEDORHtmlHelp
    {
        /// <summary>Help pages are looked up under this address (setting "GARTEDORHelpUrl").</summary>
        public static string HelpRoot { get { return System.Configuration.ConfigurationManager.AppSettings["GARTEDORHelpUrl"] ?? "http://127.0.0.1/help/"; } }
        /// <summary>F1 on the form (or the control) opens its help page.</summary>
        public static void InitF1Help(Control form, Control control, string page)
        {
            Control target = (Control)control ?? form;
            target.HelpRequested += (s, e) => { Help.ShowHelp(target, HelpRoot + page); e.Handled = true; };
        }
    }
}

namespace Kingdee.BOS.WinForm.GARTEDORCommon.Helper
{
    /// <summary>Queries of the server's query service.</summary>
    public static class CommonHelper
    {
        public static DynamicObjectCollection GetDyCollectionWithQueryService(string formId, string fieldKeys, string filter, string orderBy = "")
        {
            var para = new QueryBuilderParemeter { FormId = formId, FilterClauseWihtKey = filter ?? "", OrderByClauseWihtKey = orderBy ?? "" };
            para.SelectItems = fieldKeys.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(k => new Kingdee.BOS.Core.Metadata.SelectorItemInfo(k.Trim())).ToList();
            return new QueryServiceProxy().GetDynamicObjectCollection(para);
        }
        /// <summary>The same query as a table whose columns are the field keys.</summary>
        public static DataTable GetInfoWithQueryService(string formId, string fieldKeys, string filter, string orderBy)
        {
            var table = new DataTable(formId);
            string[] keys = fieldKeys.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(k => k.Trim()).ToArray();
            foreach (string k in keys) table.Columns.Add(k, typeof(object));
            var rows = GetDyCollectionWithQueryService(formId, fieldKeys, filter, orderBy);
            if (rows != null)
                foreach (DynamicObject row in rows) table.Rows.Add(keys.Select(k => row[k] ?? DBNull.Value).ToArray());
            return table;
        }
        public static string GetCycleNameByID(GARTEDOREnums.enuCycle cycle) { return Kingdee.BOS.MeldaRo.CommonHelper.GetCycleName((int)cycle); }
        /// <summary>The formula text of a function expression.</summary>
        public static string GetFormulaString(Kingdee.BOS.SyveDor.Expressions.FunctionExpression expression) { return expression == null ? "" : expression.ToString(); }
        /// <summary>The wizard schemes (CR_WizardScheme) of the ids, by id.</summary>
        public static Dictionary<long, DynamicObject> GetWizardSchemeData(List<long> schemeIds)
        {
            var result = new Dictionary<long, DynamicObject>();
            if (schemeIds == null || schemeIds.Count == 0) return result;
            var rows = new BusinessDataServiceProxy().Load("CR_WizardScheme", null,
                Kingdee.BOS.Core.Metadata.OQLFilter.CreateHeadEntityFilter("FID in (" + string.Join(",", schemeIds) + ")"));
            if (rows != null)
                foreach (DynamicObject row in rows) result[System.Convert.ToInt64(row["Id"])] = row;
            return result;
        }
        /// <summary>Lets the user pick one row of the form's list (through the client form host); null when none is picked.</summary>
        public static DynamicObject GetF7SelectedRow(string formId, string filter)
        {
            DynamicObject selected = null;
            new Kingdee.BOS.Client.Core.XPFClientAppProxy(null).ShowClientDynamicForm(
                new Kingdee.BOS.Client.Core.ShowFormParameter(formId, "") { CustomParams = filter, IsShowModel = true },
                r => { if (r.DialogResult == Kingdee.BOS.Client.Core.KDMessageBoxResult.OK) selected = r.ReturnValue as DynamicObject; });
            return selected;
        }
        /// <summary>A double click on an F8 box does what its button does (the handler gets the box's first button).</summary>
        public static void F8MouseDoubleClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventHandler buttonClick)
        {
            var edit = sender as DevExpress.XtraEditors.ButtonEdit;
            var button = edit != null && edit.Properties.Buttons.Count > 0 ? edit.Properties.Buttons[0] : null;
            if (buttonClick != null) buttonClick(sender, new DevExpress.XtraEditors.Controls.ButtonPressedEventArgs(button));
        }
        public static object FirstValue(string formId, string field, string filter)
        {
            var rows = GetDyCollectionWithQueryService(formId, field, filter);
            return rows == null || rows.Count == 0 ? null : rows[0][field];
        }
    }

    internal static class Lookup
    {
        public static string Text(string formId, string field, string filter) { return Convert.ToString(CommonHelper.FirstValue(formId, field, filter)) ?? ""; }
    }

    public static class CurrencyHelper
    {
        public static DataTable GetCurrencyInfoById(long id) { return CommonHelper.GetInfoWithQueryService("BD_Currency", "FCurrencyId,FNumber,FName,FPriceDigits,FAmountDigits", "FCurrencyId=" + id, ""); }
        public static DataTable GetCurrencyInfoByNumber(string number) { return CommonHelper.GetInfoWithQueryService("BD_Currency", "FCurrencyId,FNumber,FName,FPriceDigits,FAmountDigits", "FNumber='" + (number ?? "").Replace("'", "''") + "'", ""); }
        public static string GetCurrencyNumberById(long id) { return Lookup.Text("BD_Currency", "FNumber", "FCurrencyId=" + id); }
    }
    public static class CurrUnitHelper
    {
        public static string GetCurrUnitNameById(long id) { return Lookup.Text("GARTEDOR_AmountUnit", "FName", "FId=" + id); }
        public static string GetCurrUnitNumberById(long id) { return Lookup.Text("GARTEDOR_AmountUnit", "FNumber", "FId=" + id); }
    }
    public static class OrganizationHelper
    {
        public static string GetOrganizationNameById(long id) { return Lookup.Text("ORG_Organizations", "FName", "FOrgId=" + id); }
        public static string GetOrganizationNumberById(long id) { return Lookup.Text("ORG_Organizations", "FNumber", "FOrgId=" + id); }
    }
    public static class AcctSystemHelper
    {
        public static string GetAcctSystemNameByID(long id) { return Lookup.Text("Org_AccountSystem", "FName", "FAcctSystemId=" + id); }
        public static string GetAcctSystemNumberByID(long id) { return Lookup.Text("Org_AccountSystem", "FNumber", "FAcctSystemId=" + id); }
    }
    public static class ProfitCenterHelper
    {
        public static string GetProfitCenterNameByID(long id) { return Lookup.Text("BD_ProfitCenter", "FName", "FId=" + id); }
        public static string GetProfitCenterNumberByID(long id) { return Lookup.Text("BD_ProfitCenter", "FNumber", "FId=" + id); }
    }
    public static class ScopeTypeHelper
    {
        public static string GetScopeTypeNumberById(long id) { return Lookup.Text("CR_ScopeType", "FNumber", "FId=" + id); }
    }
    public static class AccountTableHelper
    {
        public static DataTable GetAccountInfoByNumber(string number) { return CommonHelper.GetInfoWithQueryService("BD_Account", "FAcctId,FNumber,FName", "FNumber='" + (number ?? "").Replace("'", "''") + "'", ""); }
    }
    public static class UserHelper
    {
        /// <summary>The names of the users with these ids.</summary>
        public static string[] GetUserNamesByIDs<T>(List<T> ids)
        {
            if (ids == null || ids.Count == 0) return new string[0];
            var rows = CommonHelper.GetDyCollectionWithQueryService("SEC_User", "FUserId,FName", "FUserId in (" + string.Join(",", ids) + ")");
            return rows == null ? new string[0] : rows.Select(r => Convert.ToString(r["FName"])).ToArray();
        }
    }
    public static class AcctBookHelper
    {
        private const string Book = "BD_AccountBook";
        public static DataTable GetAcctBookInfoByNumber(string number) { return CommonHelper.GetInfoWithQueryService(Book, "FBookId,FNumber,FName,FAcctPolicyId,FCurrencyId", "FNumber='" + (number ?? "").Replace("'", "''") + "'", ""); }
        public static string GetAcctBookNumberById(long id) { return Lookup.Text(Book, "FNumber", "FBookId=" + id); }
        /// <summary>The last period of the book's year (adjustment periods left out when asked), from the report service.</summary>
        public static int GetBookMaxPeriod(string number, bool excludeAdjustVch, int year)
        {
            return Kingdee.BOS.GARTEDORServiceHelper.GARTEDORServiceHelper.GetBookMaxPeriod(Kingdee.BOS.Client.Core.XPFClientAppProxy.CurrentContext, number, excludeAdjustVch, year);
        }
        /// <summary>Value source (the form of its values) and value type ("1" = assistant data) of the flex item with this number;
        /// null when there is none.</summary>
        public static Tuple<string, string> GetFlexValueSourceType(string flexNumber)
        {
            var rows = CommonHelper.GetDyCollectionWithQueryService("BD_FLEXITEMPROPERTY", "FValueSource,FValueType", "FNumber='" + (flexNumber ?? "").Replace("'", "''") + "'");
            if (rows == null || rows.Count == 0) return null;
            return new Tuple<string, string>(Convert.ToString(rows[0]["FValueSource"]) ?? "", Convert.ToString(rows[0]["FValueType"]) ?? "");
        }
        /// <summary>The form the flex item's values come from ("" when the item is unknown).</summary>
        public static string GetDetailSource(string flexNumber)
        {
            var type = GetFlexValueSourceType(flexNumber);
            return type == null ? string.Empty : type.Item1;
        }
        /// <summary>The book's current year and period.</summary>
        public static Tuple<int, int> GetCurrentYearAndPeriod(string number)
        {
            var rows = CommonHelper.GetDyCollectionWithQueryService(Book, "FCurrentYear,FCurrentPeriod", "FNumber='" + (number ?? "").Replace("'", "''") + "'");
            if (rows == null || rows.Count == 0) return new Tuple<int, int>(0, 0);
            return new Tuple<int, int>(Convert.ToInt32(rows[0]["FCurrentYear"]), Convert.ToInt32(rows[0]["FCurrentPeriod"]));
        }
    }
    public static class PermissionAuthHelper
    {
        /// <summary>Whether the user may open the F8 look-up of the form (its view right).</summary>
        public static bool F8FunFunPermissionAuth(string formId)
        {
            string msg; return Check(formId, Kingdee.BOS.Core.Permission.PermissionConst.View, out msg);
        }
        /// <summary>Whether the user holds the permission item ("Edit", "View"... or an item id) of the form, through the server's permission check.</summary>
        public static bool FunPermissionAuth(string formId, string permissionItem, out string errorMessage)
        {
            string item = permissionItem == "Edit" ? Kingdee.BOS.Core.Permission.PermissionConst.Edit
                : permissionItem == "View" ? Kingdee.BOS.Core.Permission.PermissionConst.View : permissionItem;
            return Check(formId, item, out errorMessage);
        }
        private static bool Check(string formId, string itemId, out string errorMessage)
        {
            var result = new BusinessDataServiceProxy().FuncPermissionAuth(new Kingdee.BOS.Core.Permission.BusinessObject { Id = formId }, itemId);
            bool ok = result != null && result.Passed;
            errorMessage = ok ? "" : string.Format("No permission on {0}", formId);
            return ok;
        }
    }
}

namespace Kingdee.BOS.WinForm.GARTEDORCommon.Helper
{
    public static class GARTEDORCommConst
    {
        private static ICollection<string> _ctrFuncNames;

        /// <summary>The upper-case names of the report's own functions: the function infos the calculation model
        /// (Kingdee.BOS.SyveDor) evaluates itself, read once from its assembly.</summary>
        public static ICollection<string> Report_CtrFuncNames
        {
            get
            {
                if (_ctrFuncNames == null)
                {
                    var names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                    foreach (Type t in typeof(Kingdee.BOS.SyveDor.OuterFunc.KDBaseFunctionInfo).Assembly.GetTypes())
                    {
                        if (t.IsAbstract || !typeof(Kingdee.BOS.SyveDor.OuterFunc.KDBaseFunctionInfo).IsAssignableFrom(t) || t.GetConstructor(Type.EmptyTypes) == null) continue;
                        try
                        {
                            string name = ((Kingdee.BOS.SyveDor.OuterFunc.KDBaseFunctionInfo)Activator.CreateInstance(t)).Name;
                            if (!string.IsNullOrEmpty(name)) names.Add(name.ToUpperInvariant());
                        }
                        catch (Exception) { }
                    }
                    _ctrFuncNames = names;
                }
                return _ctrFuncNames;
            }
        }
    }
}
