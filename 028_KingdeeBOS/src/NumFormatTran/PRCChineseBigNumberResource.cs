/*
 * Supplies the uppercase Chinese numeral characters through INumberResource: digits, unit and
 * group markers, the decimal point and the minus sign. It exposes one lazily created shared
 * instance, and each getter indexes a fixed static array.
 */
using System;

namespace Kingdee.BOS.NumFormatTran
{
    /// <summary>
    /// <P> 中文数字大写,<br>
    /// 如: 壹贰叁肆
    /// </summary>
    public class PRCChineseBigNumberResource : INumberResource
    {
        private static char[] numbers = new char[10] { '零', '壹', '贰', '叁', '肆', '伍', '陆', '柒', '捌', '玖' };
        private static char[] units = new char[4] { ' ', '拾', '佰', '仟' };

        private static char[] groups = new char[4] { ' ', '万', '亿', '兆' };
        private static char point = '点';

        private static char minus = '负'; //负

        private static INumberResource instance;
        private static System.Object syncLock = new System.Object();

        /// <summary>
        /// Double-checked lock: the outer test skips locking once the instance exists, and the
        /// inner test stops two threads that both passed the outer test from each creating an
        /// instance.
        /// </summary>
        public static INumberResource getInstance()
        {
            if (instance == null)
            {
                lock (syncLock)
                {
                    if (instance == null)
                    {
                        instance = new PRCChineseBigNumberResource();
                    }
                }
            }

            return instance;
        }

        private PRCChineseBigNumberResource()
        {
        }

        public char getMinus()
        {
            return minus;
        }
        /// <summary>
        /// i must be 0–9, while getUnit and getGroup accept 0–3; any other index throws
        /// IndexOutOfRangeException. Index 0 of units and groups is a space, not a marker.
        /// </summary>
        public char getNumber(int i)
        {
            return numbers[i];
        }
        public char getUnit(int i)
        {
            return units[i];
        }
        public char getGroup(int i)
        {
            return groups[i];
        }
        public char getPoint()
        {
            return point;
        }

    }
}
