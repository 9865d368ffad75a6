/*
 * Writes a string from XAML into a property found by reflection, converting it to the property's
 * type. Only string, float and double properties are handled; any other type, a null property or a
 * read-only one leaves the object unchanged.
 */
using System;
using System.Globalization;
using System.Reflection;

namespace Kingdee.BOS.NotePrinting.Export.ToPDF.Utils
{
    internal static class PropertyInfoExtension
    {
        /// <summary>
        /// 设置目标Property值
        /// </summary>
        /// <param name="property">PropertyInfo</param>
        /// <param name="obj">目标对象</param>
        /// <param name="val">目标值</param>
        public static void SetValue(this PropertyInfo property, object obj, string val)
        {
            // Null arrives when a parser looks up a name the model has no property for.
            if (property != null)
            {
                if (property.CanWrite)
                {
                    // Strings are stored exactly as given, including empty ones.
                    if (property.PropertyType == typeof(string))
                    {
                        property.SetValue(obj, val, null);
                    }
                    else if (property.PropertyType == typeof(float))
                    {
                        // Empty or whitespace text becomes 0 rather than an error, so Width=""
                        // sets 0.
                        if (string.IsNullOrWhiteSpace(val))
                        {
                            property.SetValue(obj, 0f, null);
                        }
                        else
                        {
                            // Convert.ToSingle uses the invariant culture and throws on text that is
                            // not a number.
                            property.SetValue(obj, Convert.ToSingle(val, CultureInfo.InvariantCulture), null);
                        }
                    }
                    else if (property.PropertyType == typeof(double))
                    {
                        // Same rules as float: "12.5" parses as 12.5 whatever the machine's
                        // culture, blank gives 0, and non-numeric text throws.
                        if (string.IsNullOrWhiteSpace(val))
                        {
                            property.SetValue(obj, 0d, null);
                        }
                        else
                        {
                            property.SetValue(obj, Convert.ToDouble(val, CultureInfo.InvariantCulture), null);
                        }
                    }
                }
            }
        }
    }
}
