/*
 * Declares two shared integer constants for mobile controls: a fill width of 320 and a fill height
 * of 480.
 */
using System;

namespace Kingdee.BOS.WinForm.Ctrl.MobileCtrl
{
    public class KDMobileControlConst
    {
        public const Int32 FILLWIDTH = 320;
        public const Int32 FILLHEIGHT = 480;
        public KDMobileControlConst() { }
    }
}
