/*
 * Holds the blocks of one laid-out text line and positions them horizontally for the requested
 * alignment. Blocks are appended with AddBlock, and a line-break block also records the row's
 * LineType. SplitBlocks breaks multi-character blocks into per-character blocks when distributed
 * alignment or a non-unit character pitch needs it, measuring each through the supplied delegate,
 * then shifts or widens blocks to fill layoutWidth. MergeBlocks works the other way, joining runs
 * of the same font family into single blocks before applying Right or Center offsets. Both replace
 * the row's block list in place, and AddToBlocks copies the result out.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine;

namespace Kingdee.BOS.NotePrinting.Model
{
    [System.Diagnostics.DebuggerDisplay("{ShowDebugInfo()}")]
    internal sealed class TextRow
    {
        private List<Block> _blocks = null;
        /// <summary>
        /// Defaults to LineBreak and is overwritten by each line-break block added; in SplitBlocks,
        /// Justify skips repositioning when this is OriginalLineBreak.
        /// </summary>
        private BlockType _blockType = BlockType.LineBreak;
        internal int BlockCount
        {
            get
            {
                if (_blocks == null) return 0;
                return _blocks.Count;
            }
        }
        internal BlockType LineType { get { return this._blockType; } }
        internal TextRow()
        {
            _blocks = new List<Block>(32);
        }

        internal void AddBlock(Block block)
        {
            _blocks.Add(block);
            // Only line-break blocks change LineType, so the row keeps the type of the last break
            // added.
            if (block.Type == BlockType.LineBreak ||
                block.Type == BlockType.OriginalLineBreak)
            {
                _blockType = block.Type;
            }
        }

        /// <summary>
        /// Returns null for an empty row through LastOrDefault.
        /// </summary>
        internal Block GetLastBlock()
        {
            if (_blocks == null) return null;
            return _blocks.LastOrDefault();
        }
        /// <summary>
        /// 细化文本行的每个字符
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="charPitchMultiple"></param>
        /// <param name="textAlignment"></param>
        internal void SplitBlocks(double x, double y, double layoutWidth,
            float charPitchMultiple, KDTextAlignment textAlignment, MeasureStringDelegate MeasureString)
        {
            // An empty row is left untouched; x and y seed the location of the first block, and x
            // then advances by each placed block's width.
            if (_blocks == null || _blocks.Count == 0) return;
            List<Block> finalBlocks = new List<Block>(this._blocks.Count);
            int i = 0;
            while (i < _blocks.Count)
            {
                Block block = _blocks[i];
                if (block.Type == BlockType.LineBreak ||
                    block.Type == BlockType.OriginalLineBreak)
                {
                    finalBlocks.Add(block);
                }
                else
                {
                    // A single-character block is kept whole and placed at the running x.
                    if (block.Text.Length == 1)
                    {
                        block.Location = new System.Drawing.PointF((float)x, (float)y);
                        x += block.Width;
                        finalBlocks.Add(block);
                    }
                    else
                    {
                        // Justify at normal pitch keeps multi-character blocks whole; the free
                        // space is spread between blocks further down.
                        if (textAlignment == KDTextAlignment.Justify && charPitchMultiple == 1f)
                        {
                            block.Location = new System.Drawing.PointF((float)x, (float)y);
                            x += block.Width;
                            finalBlocks.Add(block);
                        }
                        else
                        {
                            if ((block.Text.Length > 1 && textAlignment == KDTextAlignment.Distributed) || charPitchMultiple != 1f)
                            {
                                // Each char becomes its own Text block, measured through
                                // MeasureString with the block's font and pitch; with no delegate
                                // its width stays 0.
                                char[] chars = block.Text.ToCharArray();

                                for (int k = 0; k < chars.Length; k++)
                                {
                                    char c = chars[k];
                                    string charText = c.ToString();
                                    SizeF charSize = SizeF.Empty;
                                    if (MeasureString != null)
                                    {
                                        charSize = MeasureString(new MeasureStringArgs(charText, block.FontFamily, charPitchMultiple));
                                    }
                                    Block blk = new Block(charText, BlockType.Text, charSize.Width, block.FontFamily);
                                    blk.Location = new PointF((float)x, (float)y);
                                    x += blk.Width;
                                    finalBlocks.Add(blk);
                                }
                            }
                        }
                    }
                }
                i++;
            }
            // sw sums the widths of all kept blocks, bw counts the Text blocks, and ow ends up as
            // the number of blocks that share the leftover width.
            double sw = finalBlocks.Sum(z => z.Width);
            int bw = finalBlocks.Count(z => z.Type == BlockType.Text);
            int ow = bw;
            // Scanning back from index bw-1, trailing whitespace blocks are set to width 0 so they
            // take no space and drop out of ow; the scan stops at the first visible character.
            for (i = bw - 1; i >= 0; i--)
            {
                Block block = finalBlocks[i];
                if (string.IsNullOrWhiteSpace(block.Text))
                {
                    sw -= block.Width;
                    block.SetWidth(0);
                    ow--;
                }
                else break;
            }
            if (textAlignment == KDTextAlignment.Justify || textAlignment == KDTextAlignment.Distributed)
            {
                ow--;//自动对齐的，最后一个Block不纳入计算
            }
            if (ow < 1) ow = 1;//保证除数不为零
            // blockWidth is the free space on the line. For example, layoutWidth 100 with sw 70
            // leaves 30, and Distributed over 4 text blocks gives ow 3, so each of the first three
            // blocks grows by 10.
            double blockWidth = layoutWidth - sw;
            double perBlockWidth = blockWidth / ow;

            // startX restarts from 0, so justified blocks are placed from the line's left edge
            // rather than from the incoming x.
            double startX = 0;
            i = 0;
            while (i < bw)
            {
                Block block = finalBlocks[i];
                if (block.Type == BlockType.OriginalLineBreak || block.Type == BlockType.LineBreak)
                {
                }
                else
                {
                    switch (textAlignment)
                    {
                        case KDTextAlignment.Left:
                            break;
                        case KDTextAlignment.Right:
                            // Right and Center shift each block by all or half of the free space
                            // and keep its width.
                            block.Location.X += (float)(blockWidth);
                            break;
                        case KDTextAlignment.Center:
                            block.Location.X += (float)(blockWidth / 2);
                            break;
                        case KDTextAlignment.Justify:
                        case KDTextAlignment.Distributed:
                            // A Justify line whose type is OriginalLineBreak keeps its natural
                            // positions.
                            if (textAlignment == KDTextAlignment.Justify && LineType == BlockType.OriginalLineBreak) { }
                            else
                            {
                                // Each block moves to startX, and all but the last are widened by
                                // perBlockWidth before startX advances.
                                block.Location.X = (float)startX;
                                // 最后一个Block的元素分布
                                if (i == bw - 1)
                                {
                                    startX += block.Width;
                                }
                                else
                                {
                                    block.SetWidth(block.Width + perBlockWidth);
                                    startX += block.Width;
                                }
                            }
                            break;
                        default:
                            break;
                    }
                }
                i++;
            }
            // The processed list replaces the original, so a second call works on blocks that are
            // already split and widened.
            _blocks.Clear();
            _blocks.AddRange(finalBlocks);
        }
        /// <summary>
        /// 合并文本行的Block
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        internal void MergeBlocks(double x, double y, double layoutWidth, KDTextAlignment textAlignment)
        {
            // An empty row is left untouched; otherwise consecutive blocks whose font families
            // match, ignoring case, are joined into one Text block whose width is the sum of
            // theirs.
            if (_blocks == null || _blocks.Count == 0) return;

            double _x = x;
            double blockWidth = 0;
            double totalWidth = 0;
            string tmpFontFamily = string.Empty;
            StringBuilder sb = new StringBuilder(256);
            List<Block> finalBlocks = new List<Block>(4);

            for (int i = 0; i < _blocks.Count; i++)
            {
                Block block = _blocks[i];
                // totalWidth sums every block, line breaks included, and later gives the free
                // space for Right and Center.
                totalWidth += block.Width;
                if (i == 0)
                {
                    tmpFontFamily = block.FontFamily;
                    blockWidth += block.Width;
                    sb.Append(block.Text);
                }
                else
                {
                    // A line break flushes the pending run at _x and is followed by a new break
                    // block of the same type.
                    if (block.Type == BlockType.LineBreak || block.Type == BlockType.OriginalLineBreak)
                    {
                        var blk = new Block(BlockType.Text);
                        blk.SetText(sb.ToString());
                        blk.SetWidth(blockWidth);
                        blk.FontFamily = tmpFontFamily;
                        blk.Location = new PointF((float)_x, (float)y);
                        finalBlocks.Add(blk);

                        finalBlocks.Add(new Block(block.Type));
                        _x += blockWidth;
                    }
                    else
                    {
                        if (tmpFontFamily.Equals(block.FontFamily, StringComparison.OrdinalIgnoreCase))
                        {
                            blockWidth += block.Width;
                            sb.Append(block.Text);
                        }
                        else
                        {
                            // A font change flushes the run at _x, advances _x by its width and
                            // starts a new run from this block.
                            var blk = new Block(BlockType.Text);
                            blk.SetText(sb.ToString());
                            blk.SetWidth(blockWidth);
                            blk.FontFamily = tmpFontFamily;
                            blk.Location = new PointF((float)_x, (float)y);
                            finalBlocks.Add(blk);
                            _x += blockWidth;

                            tmpFontFamily = block.FontFamily;
                            blockWidth = 0;
                            sb.Clear();

                            blockWidth += block.Width;
                            sb.Append(block.Text);
                        }
                    }
                }
            }
            // When no line break or font change was met, the single pending run becomes the row's
            // only block.
            if (finalBlocks.Count == 0)
            {
                var blk = new Block(BlockType.Text);
                blk.SetText(sb.ToString());
                blk.SetWidth(blockWidth);
                blk.FontFamily = tmpFontFamily;
                blk.Location = new PointF((float)0f, (float)y);
                finalBlocks.Add(blk);
            }
            // A lone block is stretched to the full layoutWidth and moved to X 0 before the
            // alignment offset below is applied.
            if (finalBlocks.Count == 1)
            {
                finalBlocks[0].SetWidth(layoutWidth);
                finalBlocks[0].Location = new PointF((float)0, (float)y);
            }
            // blockEndX is the free space: layoutWidth 200 with blocks totalling 150 gives 50, so
            // Right adds 50 and Center 25 to each block's X, while Justify leaves positions alone.
            double blockEndX = layoutWidth - totalWidth;
            for (int i = 0; i < finalBlocks.Count; i++)
            {
                Block block = finalBlocks[i];
                switch (textAlignment)
                {
                    case KDTextAlignment.Left:
                        break;
                    case KDTextAlignment.Right:
                        block.Location.X += (float)(blockEndX);
                        break;
                    case KDTextAlignment.Center:
                        block.Location.X += (float)(blockEndX / 2);
                        break;
                    case KDTextAlignment.Justify:
                        break;
                    default:
                        break;
                }
            }
            _blocks.Clear();
            _blocks.AddRange(finalBlocks);
        }

        /// <summary>
        /// Appends this row's current blocks to the caller's list; a null list is ignored.
        /// </summary>
        internal void AddToBlocks(List<Block> blocks)
        {
            if (blocks == null) return;
            blocks.AddRange(_blocks);
        }

        private string ShowDebugInfo()
        {
            return string.Format("BlockCount:{0},LineType:{1}", BlockCount, LineType);
        }

        /// <summary>
        /// Supplied by the caller to measure one character for a font family and pitch multiple;
        /// SplitBlocks uses only the returned width.
        /// </summary>
        internal delegate SizeF MeasureStringDelegate(MeasureStringArgs args);
    }
}
