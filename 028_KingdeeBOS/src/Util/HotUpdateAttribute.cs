/*
 * Declares an empty marker attribute that carries no data and no behavior of its own.
 */
using System;

namespace Kingdee.BOS.Util
{

    public class HotUpdateAttribute : Attribute
    {
        public HotUpdateAttribute()
        {
        }
    }
}
