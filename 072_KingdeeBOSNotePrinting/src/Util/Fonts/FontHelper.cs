/*
 * Splits a TrueType Collection held in memory into standalone TTF byte arrays. A constructor
 * stores the whole file in _data. AnalysisTTC then reads the collection header, the per-font
 * offset list and each font's table directory, sorting table records by offset. GetTTFByte builds
 * each font from the 12-byte header copied from its directory, a rewritten table directory and the
 * table bodies packed one after another. One AnalysisTTC overload reads through the shared _pos
 * cursor, the other through a local index over a passed array, and AnalysisTTF reads from wherever
 * _pos stands. Every multi-byte value is read and written big-endian.
 */
namespace Kingdee.BOS.NotePrinting.Util.Fonts
{
    using Kingdee.BOS.NotePrinting.Model;
    using System;
	using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;

	/// <summary>
	/// 字体辅助类
	/// </summary>
    public class FontHelper
    {
        #region Field

        /// <summary>
        /// Tag the first four bytes must equal for either AnalysisTTC overload to continue.
        /// </summary>
        private const uint TTCF = 0x74746366;
        /// <summary>
        /// If this tag appears right after the offset list, the array-based parser reads the
        /// signature fields even when the major version is not 2.
        /// </summary>
        private const uint DSIG = 0x44534947;

        /// <summary>
        /// 读取偏移
        /// </summary>
        private int _pos = 0;

        /// <summary>
        /// 文件数据
        /// </summary>
        private byte[] _data = null;

        /// <summary>
        /// 文件路径
        /// </summary>
        private string _ttcPath= string.Empty;

        #endregion Field

        #region Ctor

        /// <summary>
        /// ttc文字数据
        /// </summary>
        /// <param name="data">ttc文字数据</param>
        public FontHelper(byte[] data)
        {
            // The array reference is stored as given, so later changes to that array affect
            // parsing. _ttcPath stays empty here, so SaveTTCToTTF would name its files from an
            // empty base, such as _0.ttf.
            _pos = 0;
            _data = data;
        }

        /// <summary>
        /// 初始化对象
        /// </summary>
        /// <param name="fontPath">ttc文字路径</param>
        public FontHelper(string fontPath)
        {
            // A missing path throws before any field is set. The whole file is then read into
            // _data in one buffer the size of the file.
            if (!File.Exists(fontPath)) throw new ArgumentException("fontPath not Exists!");
            _pos = 0;
            _ttcPath = fontPath;
            using (FileStream fs = new FileStream(fontPath, FileMode.Open, FileAccess.Read,FileShare.Read))
            {
            	int len = (int)fs.Length;
                _data = new byte[len];
                fs.Read(_data, 0, len);
            }
        }

        #endregion Ctor

        #region ImportMethod

        /// <summary>
        /// 转换ttc字体集合到ttf字体
        /// </summary>
        /// <returns>ttf字体集合</returns>
        public List<byte[]> TTCToTTF()
        {
            // Uses the cursor-based parser, which first rewinds _pos to 0, then extracts every
            // font in the collection.
            TTCStruct ttc = AnalysisTTC();

            var ttfList = GetTTFByte(ttc);

            return ttfList;
        }

        /// <summary>
        /// 转换ttc中指定索引的字体为ttf字体
        /// </summary>
        /// <param name="fontIndex">ttc字体索引</param>
        public byte[] TTCToTTF(int fontIndex)
        {
            // Uses the array-based parser, which leaves _pos alone and also honours a signature
            // tag after the offset list. An index past the last font returns null; for example,
            // index 2 in a two-font file.
            TTCStruct ttc = AnalysisTTC(_data);

            if (fontIndex > ttc.NumFonts - 1) return null;

            return GetTTFByte(ttc, fontIndex);
        }

        /// <summary>
        /// 字体集合保存为ttf
        /// </summary>
        /// <param name="savePath">保存路径</param>
        public void SaveTTCToTTF(string savePath)
        {
            // Same extraction as TTCToTTF(), then one file is written per font.
            TTCStruct ttc = AnalysisTTC();

            var ttfList = GetTTFByte(ttc);

            SaveTTF(ttfList, savePath);
        }

        #endregion ImportMethod

        #region TTC

        /// <summary>
        /// 解析TTC
        /// </summary>
        private TTCStruct AnalysisTTC()
        {
            // Rewinds the shared cursor so each call parses from the start of _data.
            _pos = 0;
            TTCStruct result = new TTCStruct();
            result.TTCTag = ByteToUInt();
            // Input that is not a collection stops here with an ArgumentException.
            if (result.TTCTag != TTCF)
                throw new ArgumentException("only support TrueType Collection file!");
            result.MajorVersion = ByteToUShort();
            result.MinorVersion = ByteToUShort();
            result.NumFonts = ByteToUInt();
            // One 32-bit offset per font, each pointing at that font's table directory inside the
            // collection.
            result.TableDirectoryOffsets = new List<uint>((int)result.NumFonts);
            for (int i = 0; i < result.NumFonts; i++)
            {
                result.TableDirectoryOffsets.Add(ByteToUInt());
            }
            //按文档注释，1=TTC有digital signature，否则没有,但实际上有的，这里当作2处理
            if (result.MajorVersion == 2)
            {
                result.DsigTag = ByteToUInt();
                result.DsigLength = ByteToUInt();
                result.DsigOffset = ByteToUInt();
            }

            result.TTFStructs = new List<TTFStruct>((int)result.NumFonts);
            for (int i = 0; i < result.NumFonts; i++)
            {
                TTFStruct ttf = new TTFStruct();
                // The cursor jumps to each font's own directory, so the fonts' physical order in
                // the file does not matter.
                _pos = (int)result.TableDirectoryOffsets[i];
                ttf.SfntVersion = ByteToUInt();
                ttf.NumTables = ByteToUShort();
                ttf.SearchRange = ByteToUShort();
                ttf.EntrySelector = ByteToUShort();
                ttf.RangeShift = ByteToUShort();
                ttf.TableRecords = new List<TableRecordStruct>((int)ttf.NumTables);
                // Each table record takes 16 bytes: tag, checksum, offset and length.
                for (int j = 0; j < ttf.NumTables; j++)
                {
                    TableRecordStruct trs = new TableRecordStruct();
                    trs.tableTag = ByteToUInt();
                    trs.Checksum = ByteToUInt();
                    trs.Offset = ByteToUInt();
                    trs.Length = ByteToUInt();
                    ttf.TableRecords.Add(trs);
                }
                // After sorting, the rebuilt font writes both its directory and its table bodies
                // in source-offset order.
                ttf.TableRecords = ttf.TableRecords.OrderBy(x => x.Offset).ToList();
                result.TTFStructs.Add(ttf);
            }
            return result;
        }

        /// <summary>
        /// 解析TTC
        /// </summary>
        private TTCStruct AnalysisTTC(byte[] data)
        {
            // Works like the cursor version, but advances a local index by each field's size. For
            // example, after the tag, both version fields and the font count, start is 12.
            int start = 0;
            TTCStruct result = new TTCStruct();
            result.TTCTag = ByteToUInt(data, start);
            start += 4;

            if (result.TTCTag != TTCF)
                throw new ArgumentException("only support TrueType Collection file!");

            result.MajorVersion = ByteToUShort(data, start);
            start += 2;

            result.MinorVersion = ByteToUShort(data, start);
            start += 2;

            result.NumFonts = ByteToUInt(data, start);
            start += 4;

            result.TableDirectoryOffsets = new List<uint>((int)result.NumFonts);
            for (int i = 0; i < result.NumFonts; i++)
            {
                result.TableDirectoryOffsets.Add(ByteToUInt(data, start));
                start += 4;
            }

            // Peeks at the next word without advancing start. If it equals DSIG, the signature
            // fields are read even when the major version is 1.
            uint tag = ByteToUInt(data, start);

            //按文档注释，1=TTC有digital signature，否则没有,但实际上有的，这里当作2处理
            if (result.MajorVersion == 2 || tag == DSIG)
            {
                result.DsigTag = ByteToUInt(data, start);
                start += 4;

                result.DsigLength = ByteToUInt(data, start);
                start += 4;

                result.DsigOffset = ByteToUInt(data, start);
                start += 4;
            }

            result.TTFStructs = new List<TTFStruct>((int)result.NumFonts);
            for (int i = 0; i < result.NumFonts; i++)
            {
                TTFStruct ttf = new TTFStruct();
                // Each font's directory is read from its listed offset, whatever the index was
                // after the header.
                start = (int)result.TableDirectoryOffsets[i];
                ttf.SfntVersion = ByteToUInt(data, start);
                start += 4;

                ttf.NumTables = ByteToUShort(data, start);
                start += 2;

                ttf.SearchRange = ByteToUShort(data, start);
                start += 2;

                ttf.EntrySelector = ByteToUShort(data, start);
                start += 2;

                ttf.RangeShift = ByteToUShort(data, start);
                start += 2;
                ttf.TableRecords = new List<TableRecordStruct>((int)ttf.NumTables);
                for (int j = 0; j < ttf.NumTables; j++)
                {
                    TableRecordStruct trs = new TableRecordStruct();
                    trs.tableTag = ByteToUInt(data, start);
                    start += 4;
                    trs.Checksum = ByteToUInt(data, start);
                    start += 4;
                    trs.Offset = ByteToUInt(data, start);
                    start += 4;
                    trs.Length = ByteToUInt(data, start);
                    start += 4;
                    ttf.TableRecords.Add(trs);
                }

                //按offset排序顺序加入，避免文件解压持续提升和降低磁头大量查询
                ttf.TableRecords = ttf.TableRecords.OrderBy(x => x.Offset).ToList();

                result.TTFStructs.Add(ttf);
            }
            return result;
        }

        /// <summary>
        /// TTF解析
        /// 只能解析第一个TTF
        /// </summary>
        /// <returns>ttf</returns>
        public TTFStruct AnalysisTTF()
        {
            // Reads one table directory from the current _pos without rewinding it. On a new
            // instance holding a plain TTF, that position is the start of the file.
            TTFStruct ttf = new TTFStruct();
            ttf.SfntVersion = ByteToUInt();
            ttf.NumTables = ByteToUShort();
            ttf.SearchRange = ByteToUShort();
            ttf.EntrySelector = ByteToUShort();
            ttf.RangeShift = ByteToUShort();

            ttf.TableRecords = new List<TableRecordStruct>((int)ttf.NumTables);
            for (int j = 0; j < ttf.NumTables; j++)
            {
                TableRecordStruct trs = new TableRecordStruct();
                trs.tableTag = ByteToUInt();
                trs.Checksum = ByteToUInt();
                trs.Offset = ByteToUInt();
                trs.Length = ByteToUInt();
                ttf.TableRecords.Add(trs);
            }

            //按offset排序顺序加入，避免文件解压持续提升和降低磁头大量查询
            ttf.TableRecords = ttf.TableRecords.OrderBy(x => x.Offset).ToList();

            return ttf;
        }

        #endregion TTC

        #region TTF

        /// <summary>
        /// 获取ttf字体
        /// </summary>
        /// <param name="ttc">字体对象</param>
        /// <returns>ttf字体</returns>
        private List<byte[]> GetTTFByte(TTCStruct ttc)
        {
            // Each output font is 12 + 16 × NumTables + the sum of table lengths bytes. For
            // example, 10 tables totalling 50000 bytes give 12 + 160 + 50000 = 50172.
            List<byte[]> ttfList = new List<byte[]>((int)ttc.NumFonts);
            for (int i = 0; i < ttc.NumFonts; i++)
            {
                TTFStruct ttf = ttc.TTFStructs[i];

                uint headerLen = 12;//必须所有的字体都遵循此版本
                uint tableDirecLen = (uint)(16 * ttf.NumTables);//每一个tableRecord字节长度为16
                uint tableLen = (uint)(ttf.TableRecords.Sum(x => x.Length));

                uint ttfLen = headerLen + tableDirecLen + tableLen;
                byte[] ttfByte = new byte[ttfLen];

                int start = (int)ttc.TableDirectoryOffsets[i];
                // The version and search fields are copied unchanged, since the table count they
                // describe stays the same.
                Buffer.BlockCopy(_data, start, ttfByte, 0, 12);//复制文件头

                uint holder = headerLen;
                uint realTablePos = headerLen + tableDirecLen;
                for (int j = 0; j < ttf.NumTables; j++)
                {
                    // Each table body goes to the next free spot after the directory. Its record
                    // is written with that new offset, while tag, checksum and length stay as
                    // read.
                    TableRecordStruct table = ttf.TableRecords[j];//静态结构体为值类型的，故能如此赋值

                    // With 10 tables, the first body lands at 172, and a 300-byte first table
                    // moves the next one to 472.
                    Buffer.BlockCopy(_data, (int)table.Offset, ttfByte, (int)realTablePos, (int)table.Length);//复制表格
                    table.Offset = realTablePos;//更新表中数据偏移
                    realTablePos += table.Length;//重新计算表偏移

                    // holder walks the new directory 16 bytes per record, starting at 12, in
                    // sorted order.
                    UIntToBytes(ttfByte, holder, table.tableTag);
                    holder += 4;
                    UIntToBytes(ttfByte, holder, table.Checksum);
                    holder += 4;
                    UIntToBytes(ttfByte, holder, table.Offset);
                    holder += 4;
                    UIntToBytes(ttfByte, holder, table.Length);
                    holder += 4;
                }
                ttfList.Add(ttfByte);
            }
            return ttfList;
        }

        /// <summary>
        /// 获取ttf字体
        /// </summary>
        /// <param name="ttc">字体对象</param>
        /// <returns>ttf字体</returns>
        private byte[] GetTTFByte(TTCStruct ttc, int fontIndex)
        {
            byte[] ttfByte = null;
            // Builds one font with the same layout as the list overload. The caller has already
            // returned null for an index past the last font.
            TTFStruct ttf = ttc.TTFStructs[fontIndex];

            uint headerLen = 12;//必须所有的字体都遵循此版本
            uint tableDirecLen = (uint)(16 * ttf.NumTables);//每一个tableRecord字节长度为16
            uint tableLen = (uint)(ttf.TableRecords.Sum(x => x.Length));

            uint ttfLen = headerLen + tableDirecLen + tableLen;
            ttfByte = new byte[ttfLen];
            int start = (int)ttc.TableDirectoryOffsets[fontIndex];
            Buffer.BlockCopy(_data, start, ttfByte, 0, 12);//复制文件头

            uint holder = headerLen;
            uint realTablePos = headerLen + tableDirecLen;
            for (int j = 0; j < ttf.NumTables; j++)
            {
                TableRecordStruct table = ttf.TableRecords[j];//静态结构体为值类型的，故能如此赋值

                Buffer.BlockCopy(_data, (int)table.Offset, ttfByte, (int)realTablePos, (int)table.Length);//复制表格
                table.Offset = realTablePos;//更新表中数据偏移
                realTablePos += table.Length;//重新计算表偏移

                UIntToBytes(ttfByte, holder, table.tableTag);
                holder += 4;
                UIntToBytes(ttfByte, holder, table.Checksum);
                holder += 4;
                UIntToBytes(ttfByte, holder, table.Offset);
                holder += 4;
                UIntToBytes(ttfByte, holder, table.Length);
                holder += 4;
            }

            return ttfByte;
        }

        /// <summary>
        /// 保存ttfList
        /// </summary>
        /// <param name="ttfList">byte集合</param>
        /// <param name="savePath">路径</param>
        private void SaveTTF(List<byte[]> ttfList, string savePath)
        {
            // Output files go into the directory of savePath and are named from the source file
            // name plus the font index. For example, a source named fonts.ttc gives fonts_0.ttf
            // and fonts_1.ttf; the file name part of savePath is not used.
            string fontName = Path.GetFileNameWithoutExtension(_ttcPath);
            string dirPath = Path.GetDirectoryName(savePath);

            for (int i = 0; i < ttfList.Count; i++)
            {
                //每个ttf的保存目录
                var bytes = ttfList[i];
                string realPath = Path.Combine(dirPath,string.Format("{0}_{1}.ttf",fontName,i.ToString()));
                //把TTF保存到流对象中
                using (FileStream fs = new FileStream(realPath, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite))
                {
                    using (BinaryWriter w = new BinaryWriter(fs))
                    {
                        w.Write(bytes);
                    }
                }
            }
        }

        #endregion TTF

        #region 辅助

        /// <summary>
        /// 读取为整数
        /// </summary>
        /// <returns>大于0 32bits整数</returns>
        private uint ByteToUInt()
        {
            // Reads four bytes big-endian at _pos and advances _pos by 4. For example, bytes 00 01
            // 00 00 give 65536.
            int start = _pos;
            _pos += 4;
            return ((uint)this._data[start] << 24) | ((uint)this._data[start + 1] << 16) | ((uint)this._data[start + 2] << 8) | (uint)this._data[start + 3];
        }

        /// <summary>
        /// 从数据读取为整数
        /// </summary>
        /// <returns>大于0 32bits整数</returns>
        private uint ByteToUInt(byte[] data, int idx)
        {
            // Same big-endian read at a given index, without moving _pos.
            return ((uint)data[idx] << 24) | ((uint)data[idx + 1] << 16) | ((uint)data[idx + 2] << 8) | (uint)data[idx + 3];
        }

        /// <summary>
        /// 读取为整数
        /// </summary>
        /// <return>大于0 16bits整数</return>
        private ushort ByteToUShort()
        {
            // Two-byte big-endian read that advances _pos by 2. For example, 01 02 gives 258.
            int start = _pos;
            _pos += 2;
            return (ushort)((this._data[start] << 8) | this._data[start + 1]);
        }

        /// <summary>
        /// 读取为整数
        /// </summary>
        /// <return>大于0 16bits整数</return>
        private ushort ByteToUShort(byte[] data, int idx)
        {
            return (ushort)(data[idx] << 8 | data[idx + 1]);
        }

        /// <summary>
        /// 整数转换为字节数组
        /// </summary>
        /// <param name="val">非负数</param>
        /// <returns>Byte</returns>
        private byte[] UIntToBytes(uint val)
        {
            // BitConverter uses the machine's byte order, unlike the big-endian writer below.
            return BitConverter.GetBytes(val);
        }

        /// <summary>
        /// UInt转字节赋值
        /// 不考虑data长度须符合设定
        /// </summary>
        /// <param name="data">目标数据</param>
        /// <param name="idx">从目标何处开始写入</param>
        /// <param name="value">源32位非负数</param>
        private void UIntToBytes(byte[] data, uint idx, uint value)
        {
            // Writes the value big-endian, most significant byte first, as the inverse of
            // ByteToUInt. For example, 172 becomes 00 00 00 AC.
            data[idx] = (byte)(value >> 24);
            data[idx + 1] = (byte)(value >> 16);
            data[idx + 2] = (byte)(value >> 8);
            data[idx + 3] = (byte)value;
        }

        #endregion
    }
}
