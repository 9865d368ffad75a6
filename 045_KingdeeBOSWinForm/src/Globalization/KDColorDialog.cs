/*
 * Extends the standard color dialog so its title and control labels can be localized. HookProc
 * records the native window handle on WM_INITDIALOG. When the installed UI culture differs from
 * the current thread culture, it applies the stored title and relabels every named child window
 * from a table of ResManager strings keyed by control ID. WM_CLOSE clears the handle, so the Text
 * property only touches the live window while the dialog is open.
 */
using Kingdee.BOS.Resource;
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Security.Permissions;
using System.Threading;
using System.Globalization;

namespace Kingdee.BOS.WinForm.Globalization
{
    public class KDColorDialog : ColorDialog
    {
        private const int WM_INITDIALOG = 0x0110;
        private const int WM_CLOSE = 0x0010;

        string _text;
        Dictionary<int, string> _resourceWindowText;
        private IntPtr _hWnd = IntPtr.Zero;

        public string Text
        {
            get
            {
                // Read from the window only when no title has been set or cached and the dialog is
                // open; the result is then cached.
                if ((_text == null) && (_hWnd != IntPtr.Zero))
                {
                    var title = new StringBuilder(256);
                    CommonDialogUtils.GetWindowText(this, _hWnd, title, title.Capacity);
                    _text = (title != null) ? title.ToString() : "";
                }
                return _text;
            }
            set
            {
                _text = value;
                // With no open window the value is only stored, and it is applied at the next
                // WM_INITDIALOG.
                if (_hWnd != IntPtr.Zero)
                {
                    CommonDialogUtils.SetWindowText(this, _hWnd, _text);
                }
            }
        }

        [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
        protected override IntPtr HookProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
        {
            switch (msg)
            {
                case WM_INITDIALOG:
                    _hWnd = hWnd;
                    // Relabeling happens only when the thread culture differs from the installed
                    // UI culture; otherwise the system text is left as is.
                    if (CultureInfo.InstalledUICulture.LCID != Thread.CurrentThread.CurrentCulture.LCID)
                    {
                        CommonDialogUtils.SetWindowText(this, hWnd, _text);
                        // Only child windows with a non-blank name are passed on for relabeling.
                        var childWindows = CommonDialogUtils.EnumChildWindowsCallback(this, hWnd, (w) =>
                             {
                                 return !string.IsNullOrWhiteSpace(w.szWindowName);
                             });
                        if (childWindows != null && childWindows.Count != 0)
                        {
                            foreach (WindowInfo winInfo in childWindows)
                            {
                                InitSingleChildWindow(winInfo);
                            }
                        }
                    }
                    break;
                case WM_CLOSE:
                    _hWnd = IntPtr.Zero;
                    break;
            }
            // Always delegates afterwards so the base dialog keeps its default message handling.
            return base.HookProc(hWnd, msg, wParam, lParam);
        }

        protected virtual void InitSingleChildWindow(WindowInfo winInfo)
        {
            // An empty or null table leaves every label unchanged, which lets subclasses switch
            // relabeling off.
            if (ResourceWindowText == null || ResourceWindowText.Count == 0)
            {
                return;
            }
            // A label is replaced only when its control ID is in the table and PreSetWindowText
            // does not veto it.
            if (ResourceWindowText.ContainsKey(winInfo.ctrlID)
                && PreSetWindowText(winInfo))
            {
                CommonDialogUtils.SetWindowText(this, winInfo.hWnd, ResourceWindowText[winInfo.ctrlID]);
            }
        }

        protected virtual bool PreSetWindowText(WindowInfo winInfo)
        {
            // Several windows can report ID 65535. The one whose text ends with "(&C):" gets its
            // own string and returns false, so the table's 65535 entry goes only to the others.
            if (winInfo.ctrlID == 65535 && winInfo.szWindowName.EndsWith("(&C):"))
            {
                CommonDialogUtils.SetWindowText(this, winInfo.hWnd, ResManager.LoadKDString("自定义颜色(&C):", "002427030028283", SubSystemType.BOS));
                return false;
            }
            return true;
        }

        protected virtual Dictionary<int, string> ResourceWindowText
        {
            get
            {
                // Built lazily on first use and then reused for every later dialog; it is virtual
                // so subclasses can supply other IDs or texts.
                if (_resourceWindowText == null)
                {
                    _resourceWindowText = new Dictionary<int, string>() 
                    {
                        
                        {65535, ResManager.LoadKDString("基本颜色(&B):", "002427030028284", SubSystemType.BOS)},
                        {719, ResManager.LoadKDString("规定自定义颜色(&D) >>", "002427030028285", SubSystemType.BOS)},
                        {1, ResManager.LoadKDString("确定", "002427030024222", SubSystemType.BOS)},
                        {2, ResManager.LoadKDString("取消", "002427030024223", SubSystemType.BOS)},
                        {1038, ResManager.LoadKDString("帮助(&H)", "002427030028286", SubSystemType.BOS)},
                        {730, ResManager.LoadKDString("颜色", "002427030028287", SubSystemType.BOS)},
                        {731, ResManager.LoadKDString("|纯色(&O)", "002427030028288", SubSystemType.BOS)},

                        {723, ResManager.LoadKDString("色调(&E):", "002427030028289", SubSystemType.BOS)},
                        {724, ResManager.LoadKDString("饱和度(&S):", "002427030028290", SubSystemType.BOS)},
                        {725, ResManager.LoadKDString("亮度(&L):", "002427030028291", SubSystemType.BOS)},
                        {726, ResManager.LoadKDString("红(&R):", "002427030028292", SubSystemType.BOS)},
                        {727, ResManager.LoadKDString("绿(&G):", "002427030028293", SubSystemType.BOS)},

                        {728, ResManager.LoadKDString("蓝(&U):", "002427030028294", SubSystemType.BOS)},
                        {712, ResManager.LoadKDString("添加到自定义颜色(&A)", "002427030028295", SubSystemType.BOS)}
                    };
                }
                return _resourceWindowText;
            }
        }
    }
}
