using System;

namespace Kingdee.BOS.NotePrinting.Globalization.WinForm
{
    /// <summary>
    /// A child window of a common dialog as EnumChildWindowsCallback reports it: handle, text,
    /// window class and control id.
    /// </summary>
    public class WindowInfo
    {
        public IntPtr hWnd;

        public string szWindowName;

        public string szClassName;

        public int ctrlID;
    }
}
