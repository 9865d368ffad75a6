/*
 * Holds a time zone as plain serializable fields, with the offset as ticks and the name as text,
 * and converts to and from KDTimeZone. For example UTC+8 is stored as 288,000,000,000 ticks.
 */
using System;
using Kingdee.BOS;

namespace Kingdee.BOS
{
    [Serializable]
    public class KDTimeZoneEx
    {
        public long OffsetTicks { get; set; }

        public string StandardName { get; set; }

        public long Id { get; set; }

        public string Number { get; set; }

        public bool CanBeUsed { get; set; }

        /// <summary>
        /// 将KDTimeZone 类型转成KDTimeZoneEx
        /// </summary>
        public static KDTimeZoneEx Parse(KDTimeZone timezone)
        {
            // A null time zone yields an object with default fields: zero offset, Id 0 and null
            // text.
            KDTimeZoneEx tzx = new KDTimeZoneEx();
            if (timezone != null)
            {
                tzx.OffsetTicks = timezone.UtcOffset.Ticks;
                // The localized name is flattened to a string, empty when absent.
                tzx.StandardName = timezone.StandardName != null ? timezone.StandardName.ToString() : "";
                tzx.Id = timezone.Id;
                tzx.Number = timezone.Number;
                tzx.CanBeUsed = timezone.CanBeUsed;
            }
            return tzx;
        }

        /// <summary>
        /// 将KDTimeZoneEx 类型转成KDTimeZone
        /// </summary>
        public static KDTimeZone ParseToKDTimeZone(KDTimeZoneEx ex)
        {
            LocaleValue standName = new LocaleValue(ex.StandardName);
            TimeSpan offsetTime = new TimeSpan();
            // A zero tick count leaves offsetTime at TimeSpan zero, the same value new TimeSpan(0)
            // would give.
            if (ex.OffsetTicks != 0)
            {
                offsetTime = new TimeSpan(ex.OffsetTicks);
            }

            KDTimeZone timezone = new KDTimeZone(ex.Id, ex.Number, standName, offsetTime, ex.CanBeUsed);
            return timezone;
        }
    }
}
