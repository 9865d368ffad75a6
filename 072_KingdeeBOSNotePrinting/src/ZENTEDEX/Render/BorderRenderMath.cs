/*
 * Packs border drawing state into a single int and unpacks it again. Colour flags for an A side
 * (bits 0–7) and a B side (bits 8–15) are combined by creatBitType and createBityType with a
 * length per side (bits 16–19 and 20–23), a centre flag and a base flag. getWeightA and getWeightB
 * read the two lengths back. A separate factor word holds four 4-bit nibbles built with
 * calPartFactor and calFactor. In each nibble the low three bits carry a value read by
 * getFactor1–4, and bit 3 is a flag read by isRise1–4.
 */
using Kingdee.BOS.NotePrinting.ZENTEDEX;
using System.Windows.Forms;

namespace Kingdee.BOS.NotePrinting.ZENTEDEX.Render
{
    /// <summary>
    /// BorderRender渲染工具类。
    /// 主要功能为编解码状态位。
    /// </summary>
    public sealed class BorderRenderMath
    {
        /// <summary>
        /// The constructor is private and every member is static, so the class is used only through
        /// its static methods.
        /// </summary>
        private BorderRenderMath()
        {

        }

        /// <summary>
        /// One bit per A-side colour, bits 0 to 7; creatBitType keeps only these bits of its aside
        /// argument.
        /// </summary>
        public static int A_SIDE_COLOR_1 = 0x01;
        public static int A_SIDE_COLOR_2 = 0x02;
        public static int A_SIDE_COLOR_3 = 0x04;
        public static int A_SIDE_COLOR_4 = 8;
        public static int A_SIDE_COLOR_5 = 16;
        public static int A_SIDE_COLOR_6 = 32;
        public static int A_SIDE_COLOR_7 = 64;
        public static int A_SIDE_COLOR_8 = 128;

        /// <summary>
        /// One bit per B-side colour, bits 8 to 15; creatBitType keeps only these bits of its bside
        /// argument.
        /// </summary>
        public static int B_SIDE_COLOR_1 = 256;
        public static int B_SIDE_COLOR_2 = 512;
        public static int B_SIDE_COLOR_3 = 1024;
        public static int B_SIDE_COLOR_4 = 2048;
        public static int B_SIDE_COLOR_5 = 4096;
        public static int B_SIDE_COLOR_6 = 8192;
        public static int B_SIDE_COLOR_7 = 16384;
        public static int B_SIDE_COLOR_8 = 32768;

        /// <summary>
        /// Bit 24, passed through unchanged as the center argument.
        /// </summary>
        public static int CENTER_COLOR = 0x01000000;

        /// <summary>
        /// Bit 28, added by createBityType only when both length values are zero.
        /// </summary>
        public static int BASE_TYPE = 0x10000000;

        public static int NO_COLOR = 0x0;

        /// <summary>
        /// Counts 1 to 8 stored in bits 16 to 19, so getWeightA returns the number directly.
        /// </summary>
        public static int A_LENGTH_1 = 0x00010000;
        public static int A_LENGTH_2 = 0x00020000;
        public static int A_LENGTH_3 = 0x00030000;
        public static int A_LENGTH_4 = 0x00040000;
        public static int A_LENGTH_5 = 0x00050000;
        public static int A_LENGTH_6 = 0x00060000;
        public static int A_LENGTH_7 = 0x00070000;
        public static int A_LENGTH_8 = 0x00080000;

        /// <summary>
        /// Counts 1 to 8 stored in bits 20 to 23, read back by getWeightB.
        /// </summary>
        public static int B_LENGTH_1 = 0x00100000;
        public static int B_LENGTH_2 = 0x00200000;
        public static int B_LENGTH_3 = 0x00300000;
        public static int B_LENGTH_4 = 0x00400000;
        public static int B_LENGTH_5 = 0x00500000;
        public static int B_LENGTH_6 = 0x00600000;
        public static int B_LENGTH_7 = 0x00700000;
        public static int B_LENGTH_8 = 0x00800000;

        /// <summary>
        /// ORs the parts together as given, so callers must pass each value already shifted into
        /// its own bit range, as creatBitType does.
        /// </summary>
        public static int createBityType(int aside, int alen, int bside, int blen, int center)
        {
            int base_type_value = 0;
            if (alen == 0 && blen == 0)
                base_type_value = BASE_TYPE;
            return aside | bside | alen | blen | center | base_type_value;
        }

        /// <summary>
        /// Derives each side's length from the position of its highest set colour bit. Example:
        /// aside 0x06 gives alen 6, and the loop shifts 6→3→1→0 counting 3, so the A length is
        /// 3&lt;&lt;16, the same as A_LENGTH_3. A bside of 0x0100 gives blen 1 and a B length of
        /// 1&lt;&lt;20.
        /// </summary>
        public static int creatBitType(int aside, int bside, int center)
        {
            aside = aside & 0x00ff;
            int alen = aside;
            int a_len_value = 0;
            if (alen == 0)
                a_len_value = 0;
            else
            {
                a_len_value = 1;
                while ((alen = alen >> 1) != 0)
                    a_len_value++;
                a_len_value = a_len_value << 16;
            }
            bside = bside & 0xff00;
            // Shifted down to the range 0–255 so the counting loop below works the same way as the
            // A side's.
            int blen = bside >> 8;
            int b_len_value = 0;
            if (blen == 0)
                b_len_value = 0;
            else
            {
                b_len_value = 1;
                while ((blen = blen >> 1) != 0)
                    b_len_value++;
                b_len_value = b_len_value << 20;
            }
            return createBityType(aside, a_len_value, bside, b_len_value, center);
        }

        /// <summary>
        /// Reads bits 16–19, the A length written by creatBitType.
        /// </summary>
        public static int getWeightA(int bitType)
        {
            return bitType >> 16 & 0x0f;
        }

        public static int getWeightB(int bitType)
        {
            return bitType >> 20 & 0x0f;
        }

        /// <summary>
        /// Picks one value by priority: diagonal first, then near, then far. Only the far case adds
        /// bit 3, the flag tested by isRise1–4. Example: diagonal 0, near 0 and far 3 give 0x0B;
        /// all zero gives 0.
        /// </summary>
        public static int calPartFactor(int diagonal, int near, int far)
        {
            if (diagonal != 0)
                return diagonal;
            if (near != 0)
                return near;
            if (far != 0)
                return far | 0x08;
            return 0;
        }

        /// <summary>
        /// Keeps the low nibble of each argument and places f1 to f4 in bits 0–3, 4–7, 8–11 and
        /// 12–15.
        /// </summary>
        public static int calFactor(int f1, int f2, int f3, int f4)
        {
            return f1 & 0x0f | f2 << 4 & 0x0f0 | f3 << 8 & 0x0f00 | f4 << 12 & 0xf000;
        }

        /// <summary>
        /// Returns the low three bits of the first nibble, leaving out the flag bit that
        /// calPartFactor sets for a far value.
        /// </summary>
        public static int getFactor1(int factor)
        {
            return factor & 0x07;
        }

        public static int getFactor2(int factor)
        {
            return (factor & 0x70) >> 4;
        }

        public static int getFactor3(int factor)
        {
            return (factor & 0x700) >> 8;
        }

        public static int getFactor4(int factor)
        {
            return (factor & 0x7000) >> 12;
        }

        /// <summary>
        /// True when bit 3 of the first nibble is set, as calPartFactor does when it falls back to
        /// the far value.
        /// </summary>
        public static bool isRise1(int factor)
        {
            return (factor & 0x08) > 0;
        }

        public static bool isRise2(int factor)
        {
            return (factor & 0x80) > 0;
        }

        public static bool isRise3(int factor)
        {
            return (factor & 0x800) > 0;
        }

        public static bool isRise4(int factor)
        {
            return (factor & 0x8000) > 0;
        }
    }
}
