/*
 * Groups a window handle with its names and control ID in one mutable struct.
 */
using System;

namespace Kingdee.BOS.WinForm.Globalization
{
    public struct WindowInfo
    {

        public IntPtr hWnd;

        public string szWindowName;

        public string szClassName;

        public int ctrlID;
    }
}
