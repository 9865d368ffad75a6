using System.Collections.Generic;
using Kingdee.BOS.NotePrinting.Export.ToPDF.Model;

namespace Kingdee.BOS.NotePrinting.Export.ToPDF.Interface
{
    /// <summary>
    /// Writes the parsed pages to a PDF file.
    /// </summary>
    internal interface IPDF
    {
        PDFParam PDFParam { get; set; }

        void ToFile(List<PageInfo> pageInfoList, string filePath);
    }

    /// <summary>
    /// PDF implementation behind PDFManager.
    /// </summary>
    internal enum ImplementationType
    {
        PDFSharp
    }
}
