// Part 099: the small workbook dialogs ReportCtl opens — zoom, rename sheet, paste special, move or copy
// sheet. Plain Windows Forms dialogs acting on the workbook. Written from 046's calls (ReportCtl.cs).
using System;
using System.Linq;
using System.Windows.Forms;
using Kingdee.BOS.MeldaRo.Enums;

namespace Kingdee.BOS.WinForm.GARTEDOR20Lib
{
    public partial class GARTEDORWorkBook
    {
        /// <summary>Display zoom of the sheets (1 = 100%).</summary>
        public float ZoomFactor { get; set; } = 1f;
    }

    /// <summary>Base of the dialogs: a value row and OK/Cancel.</summary>
    public class frmWorkBookDialog : Form
    {
        protected readonly GARTEDORWorkBook WorkBook;
        /// <summary>
        /// Each derived dialog adds its own controls to this top-down panel, which fills whatever
        /// space the bottom button row leaves.
        /// </summary>
        protected readonly FlowLayoutPanel Body = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, Padding = new Padding(8) };
        public frmWorkBookDialog(GARTEDORWorkBook workBook, string caption)
        {
            WorkBook = workBook;
            Text = caption;
            FormBorderStyle = FormBorderStyle.FixedDialog; MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            Width = 320; Height = 220;
            // Because each button carries a DialogResult, a click closes the modal dialog with
            // that result without needing a handler.
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            // With right-to-left flow the first control added sits at the right edge, so Cancel
            // ends up to the right of OK.
            buttons.Controls.Add(cancel); buttons.Controls.Add(ok);
            // Body is added before the bottom-docked button row, so docking gives the buttons
            // their strip first and Body fills the remaining space.
            Controls.Add(Body); Controls.Add(buttons);
            AcceptButton = ok; CancelButton = cancel;
            // The OK button sets the form's DialogResult to OK before Click handlers run.
            // Resetting it to None here cancels the close whenever Apply reports failure.
            ok.Click += (s, e) => { if (!Apply()) DialogResult = DialogResult.None; };
        }
        /// <summary>Does the dialog's work; false keeps it open.</summary>
        protected virtual bool Apply() { return true; }
    }

    public class frmZoom : frmWorkBookDialog
    {
        /// <summary>
        /// NumericUpDown rejects values outside 10..400, which is why the constructor clamps the
        /// starting value.
        /// </summary>
        private readonly NumericUpDown _percent = new NumericUpDown { Minimum = 10, Maximum = 400, Increment = 10 };
        public frmZoom(GARTEDORWorkBook workBook) : base(workBook, "Zoom")
        {
            // For example, a ZoomFactor of 5 gives 500 and is shown as 400, while 0.05 gives 5 and
            // is shown as 10.
            _percent.Value = (decimal)Math.Max(10, Math.Min(400, workBook.ZoomFactor * 100));
            Body.Controls.Add(new Label { Text = "%", AutoSize = true }); Body.Controls.Add(_percent);
        }
        public decimal Percent { get { return _percent.Value; } set { _percent.Value = value; } }
        /// <summary>
        /// A value of 150 percent is stored as a ZoomFactor of 1.5.
        /// </summary>
        protected override bool Apply() { WorkBook.ZoomFactor = (float)_percent.Value / 100f; return true; }
    }

    public class frmRenameSheet : frmWorkBookDialog
    {
        private readonly TextBox _name = new TextBox { Width = 260 };
        public frmRenameSheet(GARTEDORWorkBook workBook) : base(workBook, "Rename sheet")
        {
            _name.Text = workBook.ActiveSheet == null ? "" : workBook.ActiveSheet.Name;
            Body.Controls.Add(_name);
        }
        public string NewName { get { return _name.Text; } set { _name.Text = value; } }
        protected override bool Apply()
        {
            // When there is no active sheet, or the name is unchanged, the dialog closes without
            // calling the rename.
            if (WorkBook.ActiveSheet == null || _name.Text == WorkBook.ActiveSheet.Name) return true;
            // The trimmed text is passed on. A false result keeps the dialog open so another name
            // can be entered.
            return WorkBook.ReNameSheetByGartedor(WorkBook.ActiveSheet.Name, _name.Text.Trim());
        }
    }

    public class frmPasteSpecail : frmWorkBookDialog
    {
        private readonly ComboBox _type = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 260 };
        public frmPasteSpecail(GARTEDORWorkBook workBook) : base(workBook, "Paste special")
        {
            // Every value of the enum except None is offered.
            foreach (GARTEDOREnums.enuPasteType t in Enum.GetValues(typeof(GARTEDOREnums.enuPasteType)))
                if (t != GARTEDOREnums.enuPasteType.None) _type.Items.Add(t);
            _type.SelectedItem = GARTEDOREnums.enuPasteType.enuPasteAll;
            Body.Controls.Add(_type);
        }
        public GARTEDOREnums.enuPasteType PasteType { get { return (GARTEDOREnums.enuPasteType)_type.SelectedItem; } set { _type.SelectedItem = value; } }
        /// <summary>
        /// The dialog stays open when there is no active sheet or when Paste returns false.
        /// </summary>
        protected override bool Apply() { return WorkBook.ActiveSheet != null && WorkBook.ActiveSheet.Paste(PasteType, false); }
    }

    public class frmMoveOrCopySheet : frmWorkBookDialog
    {
        private readonly ListBox _before = new ListBox { Width = 260, Height = 90 };
        private readonly CheckBox _copy = new CheckBox { Text = "Copy", AutoSize = true };
        public frmMoveOrCopySheet(GARTEDORWorkBook workBook) : base(workBook, "Move or copy sheet")
        {
            // The list shows the current sheet names followed by "(end)", and the first sheet is
            // preselected.
            foreach (var s in workBook.Sheets) _before.Items.Add(s.Name);
            _before.Items.Add("(end)");
            _before.SelectedIndex = 0;
            Body.Controls.Add(_before); Body.Controls.Add(_copy);
        }
        /// <summary>The sheet the active sheet goes before ("(end)": after the last).</summary>
        public string BeforeSheet { get { return (string)_before.SelectedItem; } set { _before.SelectedItem = value; } }
        public bool CreateCopy { get { return _copy.Checked; } set { _copy.Checked = value; } }
        protected override bool Apply()
        {
            var sheet = WorkBook.ActiveSheet; if (sheet == null) return true;
            // Copying creates a new sheet and leaves the original in place, while moving reuses
            // the active sheet object.
            var moved = CreateCopy ? sheet.CopySheet() : sheet;
            // The copy gets the source name with the lowest free suffix from 2 upward. Copying
            // "Data" when "Data(2)" exists gives "Data(3)".
            if (CreateCopy) { string n = sheet.Name; int i = 2; while (WorkBook.Sheets[n + "(" + i + ")"] != null) i++; moved.Name = n + "(" + i + ")"; }
            else WorkBook.Sheets.Remove(sheet.Name);
            // In a move the sheet is removed first, so the target index is looked up in the list
            // without it.
            int index = WorkBook.Sheets.IndexOf(BeforeSheet);
            // The sheet at index - 1 is passed as the one the new sheet follows. With A, B, C and
            // C moved before B, C is removed, B is found at index 1, and C is added after A,
            // giving A, C, B.
            WorkBook.Sheets.Add(index <= 0 ? null : WorkBook.Sheets[index - 1], moved);
            // The first position has no preceding sheet, so the sheet is added and then moved to
            // the front.
            if (index == 0) WorkBook.Sheets.MoveFirst(moved);
            // The moved or copied sheet becomes active, and the workbook is marked changed.
            WorkBook.ActiveSheet = moved;
            WorkBook.IsWorkBookChanged = true;
            return true;
        }
    }
}
