/*
 * Wraps user32 window functions for a common dialog's native window: reading and setting window
 * text, and listing child windows with their text, class name and control id. The public methods
 * take the dialog but use only the window handle.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace Kingdee.BOS.WinForm.Globalization
{
    /// <summary>
    /// 通用对话框窗口文字的读写与子窗口枚举（Win32 窗口函数）
    /// </summary>
    internal static class CommonDialogUtils
    {
        private delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern int GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern bool SetWindowText(IntPtr hWnd, string lpString);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern int GetClassName(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);

        [DllImport("user32.dll")]
        private static extern int GetDlgCtrlID(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern bool EnumChildWindows(IntPtr hWndParent, EnumWindowsProc lpEnumFunc, IntPtr lParam);

        public static int GetWindowText(CommonDialog dialog, IntPtr hWnd, StringBuilder text, int maxCount)
        {
            return GetWindowText(hWnd, text, maxCount);
        }

        public static bool SetWindowText(CommonDialog dialog, IntPtr hWnd, string text)
        {
            return SetWindowText(hWnd, text);
        }

        /// <summary>
        /// 枚举对话框的子窗口，返回满足条件的子窗口信息
        /// </summary>
        public static List<WindowInfo> EnumChildWindowsCallback(CommonDialog dialog, IntPtr hWnd, Func<WindowInfo, bool> match)
        {
            List<WindowInfo> result = new List<WindowInfo>();
            // The callback runs for every descendant window before EnumChildWindows returns, so
            // result is complete when returned; returning true keeps the enumeration going.
            EnumChildWindows(hWnd, (child, lParam) =>
            {
                // Text and class name are read into 256-character buffers, so longer values are
                // cut short.
                StringBuilder name = new StringBuilder(256);
                GetWindowText(child, name, name.Capacity);
                StringBuilder className = new StringBuilder(256);
                GetClassName(child, className, className.Capacity);
                WindowInfo info = new WindowInfo
                {
                    hWnd = child,
                    szWindowName = name.ToString(),
                    szClassName = className.ToString(),
                    ctrlID = GetDlgCtrlID(child)
                };
                // A null match keeps every child window.
                if (match == null || match(info))
                {
                    result.Add(info);
                }
                return true;
            }, IntPtr.Zero);
            return result;
        }
    }
}
