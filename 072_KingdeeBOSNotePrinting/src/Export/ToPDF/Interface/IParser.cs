using System.Xml;
using Kingdee.BOS.NotePrinting.Export.ToPDF.Model;

namespace Kingdee.BOS.NotePrinting.Export.ToPDF.Interface
{
    /// <summary>
    /// Reads one XAML element into the page model (ParserManager picks the parser by element name).
    /// </summary>
    internal interface IParser
    {
        void Parser(XmlElement element, PageInfo pageInfo);
    }
}
