using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

namespace Kingdee.BOS.NotePrinting.XamlExport
{
    /// <summary>
    /// Writes the XAML of exported bricks, into a StringBuilder or a stream (UTF-8; removeBom
    /// leaves out the byte order mark). Numbers are written with the invariant culture; an array
    /// as its items separated by commas.
    /// </summary>
    public class XamlWriter : IDisposable
    {
        private readonly XmlWriter _writer;

        public XamlWriter(StringBuilder output, bool removeBom)
        {
            this._writer = XmlWriter.Create(output, CreateSettings(removeBom));
        }

        public XamlWriter(Stream output, bool removeBom)
        {
            this._writer = XmlWriter.Create(output, CreateSettings(removeBom));
        }

        private static XmlWriterSettings CreateSettings(bool removeBom)
        {
            return new XmlWriterSettings
            {
                Encoding = new UTF8Encoding(!removeBom),
                OmitXmlDeclaration = true,
                ConformanceLevel = ConformanceLevel.Fragment,
                Indent = false
            };
        }

        public void WriteStartElement(string name)
        {
            this._writer.WriteStartElement(name);
        }

        public void WriteEndElement()
        {
            this._writer.WriteEndElement();
        }

        public void WriteAttribute(string name, string value)
        {
            this._writer.WriteAttributeString(name, value ?? string.Empty);
        }

        public void WriteAttribute(string name, float value)
        {
            this._writer.WriteAttributeString(name, value.ToString(CultureInfo.InvariantCulture));
        }

        public void WriteAttribute(string name, double value)
        {
            this._writer.WriteAttributeString(name, value.ToString(CultureInfo.InvariantCulture));
        }

        public void WriteAttribute(string name, float[] values)
        {
            StringBuilder sb = new StringBuilder();
            if (values != null)
            {
                for (int i = 0; i < values.Length; i++)
                {
                    if (i > 0) sb.Append(',');
                    sb.Append(values[i].ToString(CultureInfo.InvariantCulture));
                }
            }
            this._writer.WriteAttributeString(name, sb.ToString());
        }

        public void Flush()
        {
            this._writer.Flush();
        }

        public void Dispose()
        {
            this._writer.Flush();
            ((IDisposable)this._writer).Dispose();
        }
    }

    /// <summary>
    /// Element names of the exported XAML (the names the PDF parsers read).
    /// </summary>
    public static class XamlTag
    {
        public const string Canvas = "Canvas";
        public const string CanvasClip = "Canvas.Clip";
        public const string RectangleGeometry = "RectangleGeometry";
        public const string Border = "Border";
        public const string TextBlock = "TextBlock";
        public const string Line = "Line";
        public const string Image = "Image";
    }

    /// <summary>
    /// Attribute names of the exported XAML.
    /// </summary>
    public static class XamlAttribute
    {
        public const string CanvasLeft = "Canvas.Left";
        public const string CanvasTop = "Canvas.Top";
        public const string Width = "Width";
        public const string Height = "Height";
        public const string Rect = "Rect";
        public const string Style = "Style";
        public const string Text = "Text";
        public const string Source = "Source";
        public const string Background = "Background";
        public const string StrokeDashArray = "StrokeDashArray";
        public const string X = "X";
        public const string Y = "Y";
        public const string X1 = "X1";
        public const string Y1 = "Y1";
        public const string X2 = "X2";
        public const string Y2 = "Y2";
    }
}
