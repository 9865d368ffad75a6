/*
 * One entry of a font's table directory: a four-byte tag packed into a UInt32, plus checksum,
 * offset and length; FontInfo matches tableTag to find the cmap table.
 */
using System;

namespace Kingdee.BOS.NotePrinting.Model
{
    public struct TableRecordStruct
    {
        public UInt32 tableTag { get; set; }
        public UInt32 Checksum { get; set; }
        /// <summary>
        /// 该字体在ttf文件中的偏移
        /// </summary>
        public UInt32 Offset { get; set; }
        public UInt32 Length { get; set; }
    }
}
