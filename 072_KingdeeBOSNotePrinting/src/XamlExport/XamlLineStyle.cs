/*
 * Describes a line's stroke colour, thickness and dash pattern as a XAML resource with value
 * equality, so line styles with the same values compare equal and hash alike.
 */
using System;
using System.Drawing;
using DevExpress.Utils;

namespace Kingdee.BOS.NotePrinting.XamlExport
{
    class XamlLineStyle : XamlResourceBase
    {
        Color stroke;
        float[] strokeDashArray;
        float strokeThickness;
        
        /// <summary>
        /// Dash values are truncated to int only for hashing; equal arrays truncate alike, so
        /// Equals and GetHashCode agree, while {2.5, 1} and {2.9, 1} hash the same yet are not
        /// equal.
        /// </summary>
        static Converter<float, int> ToIntConverter = value => (int)value;

        public XamlLineStyle(Color stroke, float strokeThickness, float[] strokeDashArray)
        {
            this.stroke = stroke;
            this.strokeThickness = strokeThickness;
            this.strokeDashArray = strokeDashArray;
        }

        public override bool Equals(object obj)
        {
            var style = obj as XamlLineStyle;
            if(style == null)
                return false;

            // Equal means the same colour, the same thickness and dash arrays of equal length
            // whose elements match one by one.
            return style.Stroke == this.stroke && style.StrokeThickness == this.strokeThickness && FloatArrayEquals(style.StrokeDashArray, this.strokeDashArray);
        }
        
        static bool FloatArrayEquals(float[] array1, float[] array2)
        {
            if(!(array1.Length == array2.Length))
                return false;

            for(int i = 0; i < array1.Length; i++)
            {
                if(!(array1[i] == array2[i]))
                    return false;
            }
            return true;
        }

        public override int GetHashCode()
        {
            int[] hashSet = new int[] { Stroke.GetHashCode(), StrokeThickness.GetHashCode(), HashCodeHelper.CalcHashCode(Array.ConvertAll(StrokeDashArray, ToIntConverter))};
            return HashCodeHelper.CalcHashCode(hashSet);
        }

        public Color Stroke { get { return stroke; } }
        public float[] StrokeDashArray { get { return strokeDashArray; } }
        public float StrokeThickness { get { return strokeThickness; } }
    }
}
