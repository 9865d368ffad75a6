/*
 * Event data that carries one integer: the width a control had before it changed. The value is set
 * once in the constructor and can only be read afterwards.
 */
using System;

namespace Kingdee.BOS.WinForm.Ctrl
{
    public class Control2WidthChangedArgs : EventArgs
    {
        private int oldWidth;

        public int OldWidth
        {
            get
            {
                return oldWidth;
            }
        }

        public Control2WidthChangedArgs(int oldWidth)
        {
            this.oldWidth = oldWidth;
        }
    }
}
