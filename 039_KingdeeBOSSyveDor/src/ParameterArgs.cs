/*
 * Event arguments carrying a settable Result of any type.
 */
using System;

namespace Kingdee.BOS.SyveDor
{
    public class ParameterArgs : EventArgs
    {
        public object Result { get; set; }
        public ParameterArgs()
        {

        }
    }
}
