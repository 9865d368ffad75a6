/*
 * Static helpers for the style designer. copyAttr copies one attribute index between two
 * StyleAttributes. A single shared sa4Paint and style4Paint pair is also kept, and style4Paint is
 * rebuilt only when refreshStyle4Paint is called after sa4Paint changes.
 */
namespace Kingdee.BOS.NotePrinting.ZENTEDEX.Style.StyleDesigner
{
    public class StyleDesignerUtil
    {
        private static StyleAttributes sa4Paint = Styles.getDefaultSA();
        private static Style style4Paint = Styles.getStyle(sa4Paint);

        public static void copyAttr(StyleAttributes fromSA, StyleAttributes toSA, int attr)
        {
            toSA.put(attr, fromSA.get(attr));
        }

        public static StyleAttributes getSa4Paint()
        {
            return sa4Paint;
        }

        /**
         * 刷新Style4Paint，将sa4Paint的内容放到Style4Paint中去
         */
        public static void refreshStyle4Paint()
        {
            style4Paint = Styles.getStyle(sa4Paint);
        }

        public static Style getStyle4Paint()
        {
            return style4Paint;
        }
    }
}
