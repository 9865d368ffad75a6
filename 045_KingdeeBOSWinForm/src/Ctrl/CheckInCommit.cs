/*
 * Collects a check-in remark in a dialog and shows the files being checked in. Callers fill
 * FileList before the form loads, because OnLoad writes it into the file box one entry per line.
 * OK accepts the remark only when it has non-whitespace text. It then stores the trimmed text in
 * checkCommint and closes with DialogResult.OK.
 */
using Kingdee.BOS.Resource;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.WinForm.Ctrl
{
    public class CheckInCommit : KDDynamicForm
    {
        private KDTextArea commit;
        private KDTextArea fileListText;
        public string checkCommint { get; set; }
        public List<string> FileList = new List<string>();
        public CheckInCommit()
            : base("BOS_CheckInCommit")
        {
            InitComponeont();
        }
        private void InitComponeont()
        {
            this.GetControl<KDWorkButton>("FbtnOK").Click += CheckInCommit_Click;
            commit = this.GetControl<KDItemContainer>("FRemarks").Control as KDTextArea;
            fileListText = this.GetControl<KDItemContainer>("FCheckInFile").Control as KDTextArea;
        }

        void CheckInCommit_Click(object sender, EventArgs e)
        {
            // Whitespace-only text counts as empty, so it shows a localized prompt and leaves the
            // dialog open.
            if (commit.Text.Trim().Length > 0)
            {
                checkCommint = commit.Text.Trim();
                DialogResult = System.Windows.Forms.DialogResult.OK;
                this.Close();
            }
            else
            {
                KDMessageBox.Show(ResManager.LoadKDString("请填写签入描述", "002427000001603", SubSystemType.BOS, new object[0]));
            }
        }
        protected override void OnLoad(EventArgs e)
        {   
            base.OnLoad(e);
            // An empty FileList leaves the file box untouched.
            if (FileList.Count > 0)
            {
                fileListText.Text = string.Join("\r\n", FileList);
            }
        }
    }
}
