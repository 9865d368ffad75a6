/*
 * Holds the parsed header of a TrueType collection: its tag, version, font count, table directory
 * offsets, the optional DSIG signature fields and a list of parsed TTFStruct entries.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.NotePrinting.Model
{
    public struct TTCStruct
    {
        public UInt32 TTCTag { get; set; }
        public UInt16 MajorVersion { get; set; }
        public UInt16 MinorVersion { get; set; }
        /// <summary>
        /// 字体数目
        /// </summary>
        public UInt32 NumFonts { get; set; }
        public List<UInt32> TableDirectoryOffsets { get; set; }
        public UInt32 DsigTag { get; set; }
        public UInt32 DsigLength { get; set; }
        public UInt32 DsigOffset { get; set; }
        public List<TTFStruct> TTFStructs { get; set; }
    }
}
