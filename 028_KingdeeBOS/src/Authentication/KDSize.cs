/*
 * A serializable pair of integer width and height values, both zero until set.
 */
using System;

namespace Kingdee.BOS.Authentication
{
    [Serializable]
    public class KDSize
    {
        public int Width { get; set; }

        public int Height { get; set; }
    }
}
