using Kingdee.BOS.MeldaRo.Enums;

namespace Kingdee.BOS.SyveDor.BusinessClass
{
    /// <summary>
    ///     K3ReportPDF打印基础数据
    /// </summary>
    public class SoldeRelPdfFileInfo
    {
        public string FileFullPath { get; set; }

        public string FileName { get; set; }

        /// <summary>
        /// Holds the report cycle as the enum from MeldaRo.
        /// </summary>
        public GARTEDOREnums.enuCycle ReportCycle { get; set; }

        public string ReportName { get; set; }
    }
}
