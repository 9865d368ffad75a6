/*
 * Reads nested containers, their layers and report objects from XML; each method receives an
 * IR1XmlRecursiveReader as its first argument alongside the node read.
 */
using Kingdee.BOS.NotePrinting.Resources;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using System.Xml;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO
{
    /// <summary>
    /// 容器递归读取
    /// </summary>
    public interface IR1XmlRecursiveReader
    {
        void LoadContainer(IR1XmlRecursiveReader reader, XmlElement node, ICompositeContainer compositeContainer, IContainer container);

        void LoadLayers(IR1XmlRecursiveReader reader, XmlElement node, ICompositeContainer compositeContainer, IContainer container);

        /// <summary>
        /// Turns one XML node into an IReportObject using a StyleCache.
        /// </summary>
        IReportObject ParseObject(IR1XmlRecursiveReader reader, XmlElement node, StyleCache styleCache);

		StaticResource GetResCache();
    }
}
