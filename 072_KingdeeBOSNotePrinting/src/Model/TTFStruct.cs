/*
 * Holds the offset table of one sfnt font: its version, table count, the binary-search fields
 * SearchRange, EntrySelector and RangeShift, and its table records.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.NotePrinting.Model
{
    public struct TTFStruct
    {
        public UInt32 SfntVersion { get; set; }
        /// <summary>
        /// 表数目
        /// </summary>
        public UInt16 NumTables { get; set; }
        public UInt16 SearchRange { get; set; }
        public UInt16 EntrySelector { get; set; }
        public UInt16 RangeShift { get; set; }
        public List<TableRecordStruct> TableRecords { get; set; }
    }
}
