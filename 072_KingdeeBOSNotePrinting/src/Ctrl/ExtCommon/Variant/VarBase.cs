/*
 * Base for per-type operation handlers: each of the eight binary operations reads left and right
 * and writes its outcome into result instead of returning it. GetTotolMillSeconds gives
 * milliseconds since the Unix epoch, with no time zone conversion.
 */
using System;

namespace Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.Variant
{
    public abstract class VarBase
    {
        public abstract void add(Variant left, Variant right, Variant result);

        public abstract void subtract(Variant left, Variant right, Variant result);
	
        public abstract void multiply(Variant left, Variant right, Variant result);

        public abstract void divide(Variant left, Variant right, Variant result);

        public abstract void mod(Variant left, Variant right, Variant result);

        public abstract void and(Variant left, Variant right, Variant result);

        public abstract void or(Variant left, Variant right, Variant result);

        public abstract void xor(Variant left, Variant right, Variant result);
        public static long GetTotolMillSeconds(DateTime dateTime)
        {
            var startTime = new DateTime(1970, 1, 1, 0, 0, 0);
            var date = dateTime.Subtract(startTime);
            // Convert.ToInt64 rounds fractional milliseconds to the nearest whole number, ties to
            // even.
            return Convert.ToInt64(date.TotalMilliseconds);
        }
    }
}
