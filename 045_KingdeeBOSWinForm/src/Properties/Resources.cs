// Stand-in for the part's image resources (Properties/Resources.resx and its image files are not in
// the tree): each named image is a small plain bitmap drawn once and cached, so the controls that
// show them can be built and laid out.
using System.Collections.Generic;
using System.Drawing;

namespace Kingdee.BOS.WinForm.Properties
{
    internal class Resources
    {
        /// <summary>
        /// Cache keyed by resource name. Each name gets exactly one bitmap for the life of the
        /// process, so repeated reads of a property return the same instance. The dictionary is
        /// also the lock object in GetBitmap.
        /// </summary>
        private static readonly Dictionary<string, Bitmap> images = new Dictionary<string, Bitmap>();

        /// <summary>
        /// Holds the k3_log icon once its property has been read the first time; null until then.
        /// </summary>
        private static Icon icon;

        /// <summary>
        /// Returns the cached bitmap for name and creates it on the first request. The lock covers
        /// both the lookup and the insert, so two threads asking for the same new name cannot each
        /// draw and store a separate bitmap.
        /// </summary>
        private static Bitmap GetBitmap(string name)
        {
            lock (images)
            {
                Bitmap bitmap;
                if (!images.TryGetValue(name, out bitmap))
                {
                    // Every name gets the same 16x16 image. It is cleared to transparent, then a
                    // gray outline is drawn from (1,1) with width and height 13, so the square
                    // covers pixels 1 through 14 on each axis.
                    bitmap = new Bitmap(16, 16);
                    using (Graphics g = Graphics.FromImage(bitmap))
                    {
                        g.Clear(Color.Transparent);
                        g.DrawRectangle(Pens.Gray, 1, 1, 13, 13);
                    }
                    // Stored before returning, so later reads of this name skip the drawing.
                    images[name] = bitmap;
                }
                return bitmap;
            }
        }

        /// <summary>
        /// Each property passes its own name as the key. Distinct properties therefore get distinct
        /// cached bitmaps, while repeated reads of one property share a single bitmap.
        /// </summary>
        internal static Bitmap article_origin { get { return GetBitmap("article_origin"); } }

        internal static Bitmap colpager { get { return GetBitmap("colpager"); } }

        internal static Bitmap course_origin { get { return GetBitmap("course_origin"); } }

        internal static Bitmap esignature_1033 { get { return GetBitmap("esignature_1033"); } }

        internal static Bitmap esignature_2052 { get { return GetBitmap("esignature_2052"); } }

        internal static Bitmap esignature_3076 { get { return GetBitmap("esignature_3076"); } }

        internal static Bitmap help_origin { get { return GetBitmap("help_origin"); } }

        internal static Bitmap histogram { get { return GetBitmap("histogram"); } }

        internal static Bitmap map { get { return GetBitmap("map"); } }

        internal static Bitmap mobtopmenu { get { return GetBitmap("mobtopmenu"); } }

        internal static Bitmap mobtopmenu_normal { get { return GetBitmap("mobtopmenu_normal"); } }

        internal static Bitmap propertyvaluebar { get { return GetBitmap("propertyvaluebar"); } }

        internal static Bitmap question_origin { get { return GetBitmap("question_origin"); } }

        internal static Bitmap spe_defaultfunc { get { return GetBitmap("spe_defaultfunc"); } }

        internal static Bitmap stamp_1033 { get { return GetBitmap("stamp_1033"); } }

        internal static Bitmap stamp_2052 { get { return GetBitmap("stamp_2052"); } }

        internal static Bitmap stamp_3076 { get { return GetBitmap("stamp_3076"); } }

        internal static Bitmap statustracker { get { return GetBitmap("statustracker"); } }

        internal static Bitmap tbtn_Saveas { get { return GetBitmap("tbtn_Saveas"); } }

        internal static Bitmap tbtn_clear { get { return GetBitmap("tbtn_clear"); } }

        internal static Bitmap tbtn_delete { get { return GetBitmap("tbtn_delete"); } }

        internal static Bitmap tbtn_deleteline { get { return GetBitmap("tbtn_deleteline"); } }

        internal static Bitmap tbtn_downview { get { return GetBitmap("tbtn_downview"); } }

        internal static Bitmap tbtn_insert { get { return GetBitmap("tbtn_insert"); } }

        internal static Bitmap tbtn_listfile { get { return GetBitmap("tbtn_listfile"); } }

        internal static Bitmap tbtn_save { get { return GetBitmap("tbtn_save"); } }

        internal static Bitmap tbtn_selectAll { get { return GetBitmap("tbtn_selectAll"); } }

        internal static Bitmap tbtn_stipenddot { get { return GetBitmap("tbtn_stipenddot"); } }

        internal static Bitmap tbtn_topview { get { return GetBitmap("tbtn_topview"); } }

        internal static Bitmap tbtn_upenumdel { get { return GetBitmap("tbtn_upenumdel"); } }

        internal static Bitmap tbtn_upenumnew { get { return GetBitmap("tbtn_upenumnew"); } }

        internal static Icon k3_log
        {
            get
            {
                if (icon == null)
                {
                    // GetHicon makes a native icon handle from the cached k3_log bitmap, and
                    // Icon.FromHandle wraps it. The result is kept in the field, so later reads
                    // reuse the same Icon instead of creating another handle.
                    icon = Icon.FromHandle(GetBitmap("k3_log").GetHicon());
                }
                return icon;
            }
        }
    }
}
