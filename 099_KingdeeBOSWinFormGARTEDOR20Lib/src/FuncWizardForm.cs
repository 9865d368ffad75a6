// Part 099: the function wizard dialog ReportCtl opens: lists the functions the client knows
// (ModPublic.AllFuncs) and puts the chosen one, as a formula, into the active cell of the sheet.
using System;
using System.Linq;
using System.Windows.Forms;
using Kingdee.BOS.WinForm.GARTEDOR20Lib;
using Kingdee.BOS.WinForm.GARTEDORFunc.FuncWizard.ClassModule;

namespace Kingdee.BOS.WinForm.GARTEDORFunc.FuncWizard.Forms
{
    public class frmOtherFunc : Form
    {
        private readonly Context _ctx;
        private readonly GARTEDORWorkSheet _sheet;
        private readonly ListBox _functions = new ListBox { Dock = DockStyle.Fill };

        public frmOtherFunc(Context ctx) : this(ctx, null) { }
        public frmOtherFunc(Context ctx, GARTEDORWorkSheet sheet)
        {
            _ctx = ctx; _sheet = sheet;
            Text = "Functions";
            Width = 320; Height = 360;
            new FuncInfo(true);
            foreach (var f in ModPublic.AllFuncs.OrderBy(f => f.Number)) _functions.Items.Add(f.Number);
            var ok = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            Controls.Add(_functions); Controls.Add(ok);
            AcceptButton = ok;
            ok.Click += (s, e) => InsertSelected();
            _functions.DoubleClick += (s, e) => { InsertSelected(); DialogResult = DialogResult.OK; };
        }

        /// <summary>The function chosen.</summary>
        public string SelectedFunction { get { return _functions.SelectedItem as string; } set { _functions.SelectedItem = value; } }

        /// <summary>Writes "NAME()" as the formula of the active cell of the sheet (the current workbook's active sheet when none was given).</summary>
        public void InsertSelected()
        {
            var sheet = _sheet ?? (ModPublic.CurrentWorkBook == null ? null : ModPublic.CurrentWorkBook.ActiveSheet);
            if (sheet == null || string.IsNullOrEmpty(SelectedFunction)) return;
            var cell = sheet.ActiveCell;
            sheet.SetFormula(cell.RowIndex, cell.ColumnIndex, SelectedFunction + "()");
        }
    }
}
