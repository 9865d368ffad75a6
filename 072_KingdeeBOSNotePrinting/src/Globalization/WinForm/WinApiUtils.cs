/*
 * Wraps the user32 calls that localizing the color dialog needs. EnumChildWindowsCallback runs
 * EnumChildWindows and reads each reported window's text, class name and control ID into a
 * WindowInfo, keeping those the predicate accepts. CommonDialogUtils exposes the same calls as
 * extension methods on CommonDialog, each forwarding to WinApiUtils.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace Kingdee.BOS.NotePrinting.Globalization.WinForm
{
    public class WinApiUtils
    {
        //value of message
        public const Int32 WM_INITDIALOG = 272;
        public const Int32 WM_CLOSE = 16;

        /// <summary>
        /// Callback signature for EnumChildWindows; returning true continues the enumeration.
        /// </summary>
        public delegate Boolean WNDENUMPROC(IntPtr hWnd, Int32 lParam);

        /// <summary>
        /// Also visits the children of child windows, and returns only after the last callback.
        /// </summary>
        [DllImport("user32.dll", ExactSpelling = true, CharSet = CharSet.Auto)]
        public static extern bool EnumChildWindows(IntPtr hwndParent, WNDENUMPROC lpEnumFunc, Int32 lParam);

        /// <summary>
        /// Copies at most nMaxCount-1 characters plus a terminating null into lpString.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode, BestFitMapping = false,
            ThrowOnUnmappableChar = true)]
        public static extern int GetWindowTextW(IntPtr hWnd, [MarshalAs(UnmanagedType.LPWStr)]StringBuilder lpString, int nMaxCount);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern int GetClassNameW(IntPtr hWnd, [MarshalAs(UnmanagedType.LPWStr)]StringBuilder lpString, int nMaxCount);


        [DllImport("user32.dll")]
        public static extern int GetDlgCtrlID(IntPtr hWnd);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern bool SetWindowText(IntPtr hwnd, String lPstring);

        /// <summary>
        ///  回调方法中查找
        /// </summary>
        /// <param name="handle"></param>
        /// <param name="conditionFunc"></param>
        /// <returns></returns>
        public static List<WindowInfo> EnumChildWindowsCallback(IntPtr handle, Func<WindowInfo, bool> conditionFunc)
        {
            // Filled inside the callback. The enumeration is synchronous, so the list is complete
            // when EnumChildWindows returns.
            List<WindowInfo> wndList = new List<WindowInfo>();
            EnumChildWindows(handle, (hWnd, lParam) =>
            {
                WindowInfo wnd = new WindowInfo();
                // One 256-character buffer serves both reads; calling ToString right after each
                // call captures that value before the next call overwrites it.
                StringBuilder ss = new StringBuilder(256);
                wnd.hWnd = hWnd;

                GetWindowTextW(hWnd, ss, ss.Capacity);
                wnd.szWindowName = ss.ToString();

                GetClassNameW(hWnd, ss, ss.Capacity);
                wnd.szClassName = ss.ToString();

                wnd.ctrlID = GetDlgCtrlID(hWnd);

                // A null predicate keeps every window. Both branches return true, so every child
                // is visited.
                if (conditionFunc != null && !conditionFunc(wnd))
                {
                    return true;
                }
                wndList.Add(wnd);

                return true;
            }, 0);

            return wndList;
        }
    }

    public static class CommonDialogUtils
    {
        /// <summary>
        /// 获取窗口文本
        /// </summary>
        /// <param name="comDialog"></param>
        /// <param name="hWnd"></param>
        /// <param name="lpString"></param>
        /// <param name="nMaxCount"></param>
        /// <returns></returns>
        public static int GetWindowText(this System.Windows.Forms.CommonDialog comDialog, IntPtr hWnd, [MarshalAs(UnmanagedType.LPWStr)]StringBuilder lpString, Int32 nMaxCount)
        {
            return WinApiUtils.GetWindowTextW(hWnd, lpString, nMaxCount);
        }

        /// <summary>
        /// 设置窗口文本
        /// </summary>
        /// <param name="comDialog"></param>
        /// <param name="hwnd"></param>
        /// <param name="lPstring"></param>
        /// <returns></returns>
        public static bool SetWindowText(this System.Windows.Forms.CommonDialog comDialog, IntPtr hwnd, String lPstring)
        {
            return WinApiUtils.SetWindowText(hwnd, lPstring);
        }

        /// <summary>
        /// 查找子窗口
        /// </summary>
        /// <param name="handle"></param>
        /// <param name="conditionFunc"></param>
        /// <returns></returns>
        public static List<WindowInfo> EnumChildWindowsCallback(this System.Windows.Forms.CommonDialog comDialog, IntPtr handle, Func<WindowInfo, bool> conditionFunc)
        {
            // Returns the same list WinApiUtils builds, empty when no child matches.
            return WinApiUtils.EnumChildWindowsCallback(handle, conditionFunc);
        }
    }

}
