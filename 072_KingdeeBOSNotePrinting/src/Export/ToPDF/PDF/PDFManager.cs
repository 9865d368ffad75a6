/*
 * Thin front for PDF export that holds one IPDF implementation, hands it the export parameters and
 * forwards the save call. SetPDFParam is the only way shown to give the implementation its
 * parameters, so it belongs before ToFile.
 */
using Kingdee.BOS.NotePrinting.Export.ToPDF.Interface;
using Kingdee.BOS.NotePrinting.Export.ToPDF.Model;
using Kingdee.BOS.NotePrinting.Export.ToPDF.Utils;
using System.Collections.Generic;

namespace Kingdee.BOS.NotePrinting.Export.ToPDF.PDF
{
    /// <summary>
    /// PDF管理器
    /// </summary>
    internal class PDFManager
    {
        /// <summary>
        /// 实际PDF实现
        /// </summary>
        private IPDF _pdfImpl;

        /// <summary>
        /// 实现类型
        /// </summary>
        protected ImplementationType ImplementationType { get; private set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public PDFManager()
        {
            ImplementationType = ImplementationType.PDFSharp;
            // Records PDFSharp as the type and builds the PdfSharp-based implementation.
            _pdfImpl = new PDFSharpImplementation();
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="implementationType">实现类型</param>
        public PDFManager(ImplementationType implementationType)
        {
            ImplementationType = implementationType;
            // The given type is only recorded in ImplementationType; the object built is the same
            // PDFSharpImplementation as in the default constructor.
            _pdfImpl = new PDFSharpImplementation();
        }

        /// <summary>
        /// 设置PDF参数信息
        /// </summary>
        /// <param name="pdfParam">PDFParam</param>
        internal void SetPDFParam(PDFParam pdfParam)
        {
            // Replaces the implementation's parameters; every later ToFile call draws with the new
            // value.
            _pdfImpl.PDFParam = pdfParam;
        }

        /// <summary>
        /// 另存PDF文件 
        /// </summary>
        /// <param name="pageInfoList">过渡模型页</param>
        /// <param name="filePath">路径</param>
        public void ToFile(List<PageInfo> pageInfoList, string filePath)
        {
            // Delegates entirely; with a null or empty page list the implementation writes
            // nothing.
            _pdfImpl.ToFile(pageInfoList, filePath);
        }
    }
}
