/*
 * Serializable data contract describing one printer: its name, whether it is the default, colour
 * and validity flags, hard margins, orientation, paper kind, name and size, and the four page
 * margins. KDPrinterQueryInfoResult returns one of these as Printer and a list of them as
 * AllPrinters. It has only auto-properties with no checks, so each value is whatever the producer
 * filled in.
 */
using System;
using System.Runtime.Serialization;

namespace Kingdee.BOS.DataEntity.KDPrint
{
    [Serializable]
    [DataContract]
    public class KDPrinterQueryInfo
    {
        [DataMember]
        public string PrinterName { get; set; }

        [DataMember]
        public bool IsDefaultPrinter { get; set; }

        [DataMember]
        public bool Color { get; set; }

        [DataMember]
        public bool SupportsColor { get; set; }

        [DataMember]
        public bool IsValid { get; set; }

        [DataMember]
        public bool IsPlotter { get; set; }

        [DataMember]
        public float HardMarginX { get; set; }

        [DataMember]
        public float HardMarginY { get; set; }

        [DataMember]
        public bool Landscape { get; set; }

        [DataMember]
        public string PaperKindName { get; set; }

        [DataMember]
        public string PaperName { get; set; }

        [DataMember]
        public int PaperHeight { get; set; }

        [DataMember]
        public int PaperWidth { get; set; }

        [DataMember]
        public int MarginBottom { get; set; }

        [DataMember]
        public int MarginLeft { get; set; }

        [DataMember]
        public int MarginRight { get; set; }

        [DataMember]
        public int MarginTop { get; set; }
    }
}
