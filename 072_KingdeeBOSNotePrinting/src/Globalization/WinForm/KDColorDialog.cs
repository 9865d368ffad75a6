/*
 * Localizes the native Windows color dialog. On WM_INITDIALOG, HookProc records the dialog handle.
 * Only when the thread culture differs from the installed UI culture does it set the title from
 * Text and walk the child controls that have non-blank text. Each child whose control ID is a key
 * of ResourceWindowText gets the mapped resource string, unless PreSetWindowText handles it first.
 * WM_CLOSE clears the handle, so Text falls back to its cached value.
 */
using Kingdee.BOS.Resource;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Permissions;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace Kingdee.BOS.NotePrinting.Globalization.WinForm
{
    public class KDColorDialog : ColorDialog
    {
        #region MultiLanguage

        /// <summary>
        /// 句柄
        /// </summary>
        private IntPtr _hWnd = IntPtr.Zero;

        /// <summary>
        /// 窗口文本
        /// </summary>
        private string _text = null;

        /// <summary>
        /// 资源
        /// </summary>
        private Dictionary<int, string> _resourceWindowText;

        /// <summary>
        /// 缓存资源的调整
        /// </summary>
        public string Text
        {
            get
            {
                // Reads the native title once while the dialog is open and caches it, so later
                // reads return the cache. Titles longer than 255 characters are cut to fit the
                // 256-character buffer.
                if (_text == null && _hWnd != IntPtr.Zero)
                {
                    StringBuilder sb = new StringBuilder(256);
                    CommonDialogUtils.GetWindowText(this, _hWnd, sb, sb.Capacity);

                    _text = sb != null ? sb.ToString() : "";
                }

                return _text;
            }
            set
            {
                // Before the dialog opens, only the cache is set; HookProc applies it during
                // WM_INITDIALOG when the cultures differ.
                _text = value;
                if (_hWnd != IntPtr.Zero)
                {
                    CommonDialogUtils.SetWindowText(this, _hWnd, _text);
                }
            }
        }

        /// <summary>
        /// 消息处理
        /// </summary>
        /// <param name="hWnd"></param>
        /// <param name="msg"></param>
        /// <param name="wParam"></param>
        /// <param name="lParam"></param>
        /// <returns></returns>
        [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
        protected override IntPtr HookProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
        {
            switch (msg)
            {
                // WM_INITDIALOG 272 (0x0110)
                case 272:
                    {
                        // Stored before the culture check so that Text works with the live window
                        // even when no relabeling happens.
                        _hWnd = hWnd;
                        // When both LCIDs match, the title and all controls keep their native
                        // text.
                        if (CultureInfo.InstalledUICulture.LCID == Thread.CurrentThread.CurrentCulture.LCID)
                        {
                            break;
                        }

                        // 自身
                        CommonDialogUtils.SetWindowText(this, hWnd, this._text);

                        // 设置子句柄
                        List<WindowInfo> containWndList = CommonDialogUtils.EnumChildWindowsCallback(this, hWnd, w =>
                        {
                            // Controls whose text is blank are not collected and keep that text.
                            return !string.IsNullOrWhiteSpace(w.szWindowName);
                        });
                        if (containWndList == null || containWndList.Count == 0)
                        {
                            break;
                        }

                        // 是否有控件
                        StringBuilder sb = new StringBuilder();
                        foreach (WindowInfo w in containWndList)
                        {
                            InitSingleChildWindow(w);
                            sb.AppendLine(string.Format("{0} {1} , \"{2}\" {3}, ", "{", w.ctrlID, w.szWindowName, "}"));
                        }
                        break;
                    }
                case 16: //WM_CLOSE	16 (0x10)
                    {
                        // Cleared so that later Text access uses only the cache instead of calling
                        // into a closed window.
                        _hWnd = IntPtr.Zero;
                        break;
                    }
            }

            // The base hook runs for every message, after any relabeling done above.
            return base.HookProc(hWnd, msg, wParam, lParam);
        }

        /// <summary>
        /// 初始化文本
        /// </summary>
        /// <param name="winInfo"></param>
        protected virtual void InitSingleChildWindow(WindowInfo winInfo)
        {
            // With an empty or null map nothing changes. A control is relabeled only when its ID
            // is a key and PreSetWindowText returns true.
            if (this.ResourceWindowText == null || this.ResourceWindowText.Count == 0)
                return;

            if (this.ResourceWindowText.ContainsKey(winInfo.ctrlID) && PreSetWindowText(winInfo))
            {
                CommonDialogUtils.SetWindowText(this, winInfo.hWnd, this.ResourceWindowText[winInfo.ctrlID]);
            }
        }

        /// <summary>
        /// 预先设置窗口文本
        /// </summary>
        /// <param name="winInfo"></param>
        /// <returns></returns>
        protected virtual bool PreSetWindowText(WindowInfo winInfo)
        {
            // Among controls with ID 65535, one whose text ends with "(&C):" gets the custom-color
            // text here. Returning false keeps the 65535 map entry off it, while any other control
            // with that ID gets the map's text.
            if (winInfo.ctrlID == 65535 && winInfo.szWindowName.EndsWith("(&C):"))
            {
                CommonDialogUtils.SetWindowText(this, winInfo.hWnd, ResManager.LoadKDString("自定义颜色(&C):", "002427030028283", SubSystemType.MFGWINDOWS));
                // 当前资源项调整
                return false;
            }

            return true;
        }

        /// <summary>
        /// 子控件文本的配置资源
        /// </summary>
        protected virtual Dictionary<int, string> ResourceWindowText
        {
            // Built on first access and cached for the life of this dialog, so ResManager supplies
            // the strings in the language current at that moment. Derived classes can override the
            // property to supply another map.
            get
            {
                // 默认具有缓存操作
                if (_resourceWindowText == null)
                {
                    // 特殊处理 对应的 大小写字母  65535  动态加载

                    // 需要注意，实际运行中可能因为操作系统语言的配置将其他的语言变更为简体中文。
                    _resourceWindowText = new Dictionary<int, string>
                    {
                            // 难以翻译的文本，需要有配套规范
                        {65535, ResManager.LoadKDString("基本颜色(&B):", "002427030028284", SubSystemType.MFGWINDOWS) },
                        {719, ResManager.LoadKDString("规定自定义颜色(&D) >>", "002427030028285", SubSystemType.MFGWINDOWS) },
                        {1, ResManager.LoadKDString("确定", "002427030024222", SubSystemType.MFGWINDOWS)},
                        {2, ResManager.LoadKDString("取消", "002427030024223", SubSystemType.MFGWINDOWS)},
                        {1038, ResManager.LoadKDString("帮助(&H)", "002427030028286", SubSystemType.MFGWINDOWS)},
                        {730, ResManager.LoadKDString("颜色", "002427030028287", SubSystemType.MFGWINDOWS)},
                        {731, ResManager.LoadKDString("|纯色(&O)", "002427030028288", SubSystemType.MFGWINDOWS) },
                        {723, ResManager.LoadKDString("色调(&E):", "002427030028289", SubSystemType.MFGWINDOWS)},
                        {724, ResManager.LoadKDString("饱和度(&S):", "002427030028290", SubSystemType.MFGWINDOWS)},
                        {725, ResManager.LoadKDString("亮度(&L):", "002427030028291", SubSystemType.MFGWINDOWS)},
                        {726, ResManager.LoadKDString("红(&R):", "002427030028292", SubSystemType.MFGWINDOWS)},
                        {727, ResManager.LoadKDString("绿(&G):", "002427030028293", SubSystemType.MFGWINDOWS)},
                        {728, ResManager.LoadKDString("蓝(&U):", "002427030028294", SubSystemType.MFGWINDOWS) },
                        {712, ResManager.LoadKDString("添加到自定义颜色(&A)", "002427030028295", SubSystemType.MFGWINDOWS)},
                    };
                }

                return _resourceWindowText;
            }
        }
        #endregion


        public KDColorDialog()
        {

        }
    }
}
