using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Text;

namespace Kingdee.BOS.NotePrinting.ZENTEDEX.Style
{
    /// <summary>
    /// Dash pattern of a border line. The system pen styles are known by name; a custom one made
    /// by createPenStyle carries its dash array (in line widths) and is found by name afterwards.
    /// </summary>
    public class PenStyle
    {
        public static PenStyle PS_SOLID = new PenStyle("Solid", null, true);
        public static PenStyle PS_CONTINUOUS = new PenStyle("Continuous", new float[] { 1f, 1f }, true);
        public static PenStyle PS_DASH = new PenStyle("Dash", new float[] { 3f, 1f }, true);
        public static PenStyle PS_DOT = new PenStyle("Dot", new float[] { 1f, 1f }, true);
        public static PenStyle PS_DASHDOT = new PenStyle("DashDot", new float[] { 3f, 1f, 1f, 1f }, true);
        public static PenStyle PS_DASHDOTDOT = new PenStyle("DashDotDot", new float[] { 3f, 1f, 1f, 1f, 1f, 1f }, true);

        private static Hashtable _map = new Hashtable(StringComparer.OrdinalIgnoreCase);
        private String _name;
        private float[] _dash;
        private bool _system;

        static PenStyle()
        {
            foreach (PenStyle ps in new PenStyle[] { PS_SOLID, PS_CONTINUOUS, PS_DASH, PS_DOT, PS_DASHDOT, PS_DASHDOTDOT })
                _map[ps._name] = ps;
        }

        private PenStyle(String name, float[] dash, bool system)
        {
            this._name = name;
            this._dash = dash;
            this._system = system;
        }

        /// <summary>
        /// Makes (and registers under its name) a pen style; a null name is built from the dash,
        /// e.g. {3, 1} gives "Custom_3_1".
        /// </summary>
        public static PenStyle createPenStyle(String name, float[] dash, bool system)
        {
            if (String.IsNullOrEmpty(name))
            {
                StringBuilder sb = new StringBuilder("Custom");
                if (dash != null)
                    foreach (float f in dash) sb.Append('_').Append(f.ToString(CultureInfo.InvariantCulture));
                name = sb.ToString();
            }
            PenStyle ps = new PenStyle(name, dash, system);
            lock (_map) { _map[name] = ps; }
            return ps;
        }

        /// <summary>
        /// By name (case ignored); an unknown or empty name gives PS_SOLID.
        /// </summary>
        public static PenStyle getPenStyle(String name)
        {
            if (String.IsNullOrEmpty(name)) return PS_SOLID;
            PenStyle ps = (PenStyle)_map[name.Trim()];
            return ps ?? PS_SOLID;
        }

        /// <summary>
        /// Sets the pen's dash from the pen style (a null style or no dash gives a solid line).
        /// </summary>
        public static void SetPenStyle(PenStyle ps, Pen pen)
        {
            if (pen == null) return;
            if (ps == null || ps._dash == null || ps._dash.Length == 0)
            {
                pen.DashStyle = DashStyle.Solid;
                return;
            }
            pen.DashStyle = DashStyle.Custom;
            pen.DashPattern = (float[])ps._dash.Clone();
        }

        public Pen GetPen(int width)
        {
            Pen pen = new Pen(Color.Black, width);
            SetPenStyle(this, pen);
            return pen;
        }

        public String getName()
        {
            return this._name;
        }

        public bool isSystem()
        {
            return this._system;
        }

        public float[] getDash()
        {
            return this._dash == null ? new float[0] : (float[])this._dash.Clone();
        }

        /// <summary>
        /// The dash numbers separated by single spaces, e.g. "3 1"; empty for a solid line.
        /// </summary>
        public String getDashString()
        {
            return joinDash(" ");
        }

        /// <summary>
        /// The dash numbers separated by commas, e.g. "3,1" (a XAML stroke dash array); empty for a
        /// solid line.
        /// </summary>
        public String getDashStringWithSplit()
        {
            return joinDash(",");
        }

        private String joinDash(String split)
        {
            if (this._dash == null) return String.Empty;
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < this._dash.Length; i++)
            {
                if (i > 0) sb.Append(split);
                sb.Append(this._dash[i].ToString(CultureInfo.InvariantCulture));
            }
            return sb.ToString();
        }

        public override String ToString()
        {
            return this._name;
        }
    }
}
