/*
 * Lays out text inside a fixed width and height as positioned blocks, using a caller-supplied
 * MeasureString handler for every width. The setters store options, and GetBlocks then runs three
 * stages in order. CreateBlocksWithDifferentFont splits the text into font runs and fills rows.
 * AfterCreateBlocks ends the last row with a break, and CreateLayout positions rows vertically and
 * hands each to TextRow for horizontal alignment. Row filling relies on shared state that the
 * handlers and WordCut all mutate: _row is the row being built, _curX is its used width, and
 * _textRows holds the finished rows.
 */
using Kingdee.BOS.NotePrinting.Model;
using Kingdee.BOS.NotePrinting.Util.Fonts;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;

namespace Kingdee.BOS.NotePrinting.Util
{
    /// <summary>
    /// Builds text layout by calling MeasureString handler.
    /// </summary>
    class TextAlignmentUtil
    {
        /// <summary>
        /// Measure string handler.
        /// </summary>
        internal event MeasureStringDelegate MeasureString;

        private string _text = String.Empty;
        private string[] _fontFamilies = null;
        private bool _isBold = false;
        private double _layoutWidth = 0;
        private double _layoutHeight = 0;
        /// <summary>
        /// Base line height before the multiple; CreateLayout multiplies it by _lineHeightMultiple
        /// and centres this original height inside the taller slot.
        /// </summary>
        private double _lineHeight = 0;
        private KDTextAlignment _textAlignment = KDTextAlignment.Center;
        private KDVerticalAlignment _verticalAlignment = KDVerticalAlignment.Center;
        private bool _isWrap = false;
        /// <summary>
        /// Line height multiple.
        /// </summary>
        private float _lineHeightMultiple = 1f;
        /// <summary>
        /// Char pitch multiple which is to control character spacing.
        /// This field can not be less than 1.
        /// </summary>
        private float _charPitchMultiple = 1f;
        /// <summary>
        /// When true, AfterCreateBlocks ends a final text row with LineBreak instead of
        /// OriginalLineBreak.
        /// </summary>
        private bool _isTextCutOff = false;


        /// <summary>
        /// Row currently being filled; handlers append to it and replace it with a new TextRow
        /// after pushing it onto _textRows.
        /// </summary>
        private TextRow _row = null;

        /// <summary>
        /// Width already used on _row; every fit test compares _curX plus the measured width
        /// against _layoutWidth, and with wrapping off it keeps growing past the edge.
        /// </summary>
        private double _curX = 0;

        /// <summary>
        /// Splits on word boundaries, so runs of word characters and runs of other characters
        /// alternate, with empty strings at the ends; for example "ab cd" yields "", "ab", " ",
        /// "cd", "".
        /// </summary>
        protected Regex Regex = new Regex(@"\b");

        /// <summary>
        /// Matches only strings made entirely of ASCII letters, digits and dots; such segments go
        /// to EnHandler, every other segment to the other handler.
        /// </summary>
        protected Regex EnRegex = new Regex(@"^[A-Za-z0-9\.]+$");

        /// <summary>
        /// Matches strings made only of characters in the Unicode range U+4E00 to U+9FA5.
        /// </summary>
        protected Regex CnRegex = new Regex(@"^[\u4e00-\u9fa5]+$");

        /// <summary>
        /// Text is never wrapped between two words until a single 
        /// word goes beyond the right side of textbox, 
        /// and begin to wrapping text while next single word will go beyond the right side of textbox.
        /// </summary>
        private bool _warpNeedWordCut = true;

        /// <summary>
        /// If current word is the last word.
        /// </summary>
        private bool _isLastWord = false;

        /// <summary>
        /// Output of GetBlocks, filled row by row by CreateLayout through TextRow.AddToBlocks.
        /// </summary>
        private List<Block> _blocks = new List<Block>();
        /// <summary>
        /// Finished rows in display order, built by the row-filling stage and read by
        /// AfterCreateBlocks and CreateLayout.
        /// </summary>
        private List<TextRow> _textRows = new List<TextRow>(64);

        /// <summary>
        /// Calls FontLoader.Load only when FontLoader reports it is not yet initialized.
        /// </summary>
        internal TextAlignmentUtil()
        {
            if (!FontLoader.IsInitialized)
            {
                FontLoader.Load();
            }
        }

        internal void SetText(string text)
        {
            _text = text;
        }

        internal void SetFontFamily(string fontFamily)
        {
            // The caller's family comes first and three fixed fallback families follow.
            // CreateCharBlocks uses element 0 as the main family and passes the whole ordered list
            // to FontLoader.GetCharFontFamily. This must therefore be called before GetBlocks, or
            // indexing the null array throws.
            _fontFamilies = new string[]{fontFamily, "SimSun", "Arial", "MS Serif"};
        }

        internal void SetIsBold(bool isBold)
        {
            _isBold = isBold;
        }

        internal void SetWidth(double width)
        {
            _layoutWidth = width;
        }

        internal void SetHeight(double height)
        {
            _layoutHeight = height;
        }

        internal void SetLineHeight(double lineHeight)
        {
            _lineHeight = lineHeight;
        }

        internal void SetTextAlignment(KDTextAlignment textAlignment)
        {
            _textAlignment = textAlignment;
        }

        internal void SetVerticalAlignment(KDVerticalAlignment verticalAlignment)
        {
            _verticalAlignment = verticalAlignment;
        }

        internal void SetIsWarp(bool isWrap)
        {
            _isWrap = isWrap;
        }

        internal void SetLineHeightMultiple(float lineHeightMultiple)
        {
            // Values below 1 are raised to 1, so lines are never packed tighter than _lineHeight;
            // 0.8 becomes 1, while 1.5 stays 1.5.
            float value = lineHeightMultiple < 1.0f ? 1.0f : lineHeightMultiple;
            _lineHeightMultiple = value;
        }

        internal void SetCharPitchMultiple(float charPitchMultiple)
        {
            float value = charPitchMultiple < 1.0f ? 1.0f : charPitchMultiple;
            // Same clamp as the line multiple; any value other than exactly 1 later switches row
            // filling and alignment to the per-character path.
            _charPitchMultiple = value;
        }

        internal void SetIsTextCutOff(bool isTextCutOff)
        {
            _isTextCutOff = isTextCutOff;
        }

        /// <summary>
        /// The stages run in this order because AfterCreateBlocks needs the finished rows and
        /// CreateLayout needs their closing break blocks. A MeasureString handler must be
        /// subscribed first, since raising a null event throws NullReferenceException.
        /// </summary>
        internal IList<Block> GetBlocks()
        {
            CreateBlocksWithDifferentFont();
            AfterCreateBlocks();
            CreateLayout();

            return _blocks;
        }

        /// <summary>
        /// Create blocks with different font.
        /// </summary>
        private void CreateBlocksWithDifferentFont()
        {
            if (String.IsNullOrWhiteSpace(_text)) return;
            IList<CharBlock> charBlocks = CreateCharBlocks();
            // Resets the row-filling state, so each pass starts on an empty first row at the left
            // edge with word cutting re-armed.
            _textRows.Clear();
            _row = new TextRow();
            _warpNeedWordCut = true;
            _curX = 0;

            foreach (CharBlock charBlock in charBlocks)
            {
                // An explicit newline closes the current row with an OriginalLineBreak block and
                // restarts filling at x = 0.
                if (charBlock.CharType == CharType.OriginalLineBreak)
                {
                    _row.AddBlock(new Block(BlockType.OriginalLineBreak));
                    _textRows.Add(_row);
                    _row = new TextRow();
                    _curX = 0;
                    _warpNeedWordCut = true;
                }
                else if (_textAlignment == KDTextAlignment.Justify || _textAlignment == KDTextAlignment.Distributed || _charPitchMultiple != 1.0f)
                {
                    // Justify, Distributed or a non-default character pitch need every non-Latin
                    // character as its own block, so those cases take the special path; all other
                    // cases try to place whole runs first.
                    CreateSpecialTextAlignmentBlocks(charBlock);
                }
                else
                {
                    CreateCommonBlocks(charBlock);
                }
            }

            // Keeps a trailing row that has content but no closing break; AfterCreateBlocks then
            // gives it one.
            if (_row != null && _row.BlockCount > 0)
            {
                _textRows.Add(_row);
            }
        }

        /// <summary>
        /// Turns the text into runs that share one font, with OriginalLineBreak markers where
        /// newlines were, using one of two strategies depending on the main family.
        /// </summary>
        private List<CharBlock> CreateCharBlocks()
        {
            List<CharBlock> charBlocks = new List<CharBlock>(64);
            CharBlock charBlock = null;
            // Records whether the text ends with a newline, so the empty segment after it is not
            // turned into a run.
            bool lastSymbolIsEnter = _text.LastIndexOf('\n') == _text.Length - 1;
            string mainFontFamily = _fontFamilies[0];
            bool isSupportCN = FontLoader.IsSupportCN(mainFontFamily); //判断SP主字体是否支持CN
            // When FontLoader reports that the main family supports CN, each line is kept whole in
            // that family with no per-character font lookup.
            if (isSupportCN)
            {
                string str = string.Empty;
                if (_text.IndexOf('\r') > -1)
                {
                    str = _text.Replace("\r", "");
                }
                else
                {
                    str = _text;
                }
                // Carriage returns are removed first, so "\r\n" and "\n" split the same way. For
                // "a\nb\n" the parts are "a", "b" and "", giving runs a, break, b, break; the
                // final empty part is skipped below.
                string[] texts = str.Split(new char[] { '\n' }); //这里去掉换行服
                for (int i = 0; i < texts.Length; i++)
                {
                    string text = texts[i];
                    if (lastSymbolIsEnter && (i == texts.Length - 1) && String.IsNullOrWhiteSpace(text))
                    {
                        continue;
                    }

                    charBlock = new CharBlock(text, mainFontFamily);
                    charBlocks.Add(charBlock);

                    // A break goes between consecutive parts only, never after the last part.
                    if (i + 1 < texts.Length)
                    {
                        charBlocks.Add(new CharBlock(CharType.OriginalLineBreak));
                    }
                }
            }
            else
        {
                // Otherwise each character gets its family from FontLoader.GetCharFontFamily, and
                // adjacent characters with the same family (compared case-insensitively) share one
                // run. For "ab中", if the last character maps to another family, the runs are "ab"
                // and "中".
                char[] chars = _text.ToCharArray();
                int length = chars.Length;
                for (int i = 0; i < length; i++)
                {
                    char c = chars[i];
                    if (c == '\n')
                    {
                        // Clearing the current run makes the text after a newline start a new run,
                        // even when its family matches the one before.
                        charBlock = null;
                        charBlocks.Add(new CharBlock(CharType.OriginalLineBreak));
                        continue;
                    }
                    else if (c == '\r')
                    {
                        continue;
                    }
                    string fontFamily = FontLoader.GetCharFontFamily(_fontFamilies, c);
                    if (null != charBlock)
                    {
                        if (charBlock.FontFamily.Equals(fontFamily, StringComparison.OrdinalIgnoreCase))
                        {
                            charBlock.AddChar(c);
                        }
                        else
                        {
                            charBlock = new CharBlock(c, fontFamily);
                            charBlocks.Add(charBlock);
                        }
                    }
                    else
                    {
                        charBlock = new CharBlock(c, fontFamily);
                        charBlocks.Add(charBlock);
                    }
                }
            }
            return charBlocks;
        }

        /// <summary>
        /// Create common blocks.
        /// </summary>
        /// <param name="charBlock"></param>
        private void CreateCommonBlocks(CharBlock charBlock)
        {
            // Whitespace-only runs are skipped entirely, so they add neither blocks nor width.
            if (null == charBlock || String.IsNullOrWhiteSpace(charBlock.Text)) return;

            // First tries to place the whole run as one block; only when it does not fit is it
            // broken into words.
            SizeF textSize = MeasureString(new MeasureStringArgs(charBlock.Text, charBlock.FontFamily, _charPitchMultiple));

            if (_curX + textSize.Width <= _layoutWidth)
            {
                _row.AddBlock(new Block(charBlock.Text, BlockType.Text, textSize.Width, charBlock.FontFamily));
                _curX += textSize.Width;
            }
            else
            {
                // An overflowing run is split into segments so that wrapping can happen at word
                // boundaries: Latin words go through EnHandler and all other segments through
                // CnHandler.
                CommonHandler(charBlock, EnHandler, CnHandler);
            }
        }

        /// <summary>
        /// Create special blocks, including the text alignment of Justify 
        /// and char pitch is not equals 1.0(normal char pitch).
        /// </summary>
        /// <param name="charBlock"></param>
        private void CreateSpecialTextAlignmentBlocks(CharBlock charBlock)
        {
            // Latin words are still placed whole, but every other segment is broken into single
            // characters, each placed by CnHandler as its own block.
            CommonHandler(charBlock, EnHandler, (word, fontFamily) =>
            {
                string str = word;
                // Trailing whitespace of the final split element is trimmed, so it adds no width
                // at the end of the run.
                if (_isLastWord)
                {
                    str = str.TrimEnd();
                }
                char[] charArray = str.ToCharArray();
                if (charArray != null && charArray.Length > 0)
                {
                    for (int i = 0; i < charArray.Length; i++)
                    {
                        CnHandler(charArray[i].ToString(), charBlock.FontFamily);
                    }
                }
            });
        }

        /// <summary>
        /// Common handler.
        /// </summary>
        /// <param name="charBlock">char block</param>
        /// <param name="enHandler">english handler</param>
        /// <param name="cnHandler">chinese handler</param>
        private void CommonHandler(CharBlock charBlock, EnHandlerDelegate enHandler, CnHandlerDelegate cnHandler)
        {
            if (null == charBlock || String.IsNullOrWhiteSpace(charBlock.Text)) return;

            string[] words = Regex.Split(charBlock.Text);

            if (null == words || words.Length == 0) return;

            int wordsLength = words.Length;
            // _isLastWord is shared state read by the special-path lambda; it is reset for each
            // run and becomes true only for the last element of the split.
            _isLastWord = false;
            for (int i = 0; i < wordsLength; i++)
            {
                string word = words[i];
                if (i == wordsLength - 1)
                {
                    _isLastWord = true;
                }
                // Empty strings from the split, such as the leading and trailing ones, are
                // ignored.
                if (word == null || word == "" || word.Length == 0)
                {
                }
                else if (word.IndexOf('\n') > -1)
                {
                    // In a segment containing newlines, only the newline characters act: each one
                    // closes the row with OriginalLineBreak, and the other characters of that
                    // segment are not placed.
                    char[] charArray = word.ToCharArray();
                    for (int j = 0; j < charArray.Length; j++)
                    {
                        char cha = charArray[j];
                        if (cha == '\n')
                        {
                            _row.AddBlock(new Block(BlockType.OriginalLineBreak));
                            _textRows.Add(_row);
                            _row = new TextRow();
                            _curX = 0;
                            _warpNeedWordCut = true;
                        }
                    }
                }
                else if (EnRegex.Match(word).Success)
                {
                    // A null handler simply skips the segment.
                    if (null != enHandler)
                    {
                        enHandler(word, charBlock.FontFamily);
                    }
                }
                else
                {
                    if (null != cnHandler)
                    {
                        cnHandler(word, charBlock.FontFamily);
                    }
                }
            }
        }

        /// <summary>
        /// Signature shared by EnHandler, CnHandler and the special-path lambda; each receives one
        /// split segment and the run's font family.
        /// </summary>
        private delegate void EnHandlerDelegate(string word, string fontFamily);

        private delegate void CnHandlerDelegate(string word, string fontFamily);

        /// <summary>
        /// Handle english word.
        /// </summary>
        private void EnHandler(string word, string fontFamily)
        {
            // A Latin word is kept whole when possible. It goes on the current row if it fits,
            // moves whole to a new row if it does not, and is cut into characters only when the
            // word alone is wider than the layout.
            SizeF textSize = MeasureString(new MeasureStringArgs(word, fontFamily, _charPitchMultiple));

            if (_curX + textSize.Width <= _layoutWidth)
            {
                _row.AddBlock(new Block(word, BlockType.Text, textSize.Width, fontFamily));
                _curX += textSize.Width;
            }
            else if (!_isWrap)
            {
                // With wrapping off, nothing moves to a new row; overflow stays on the current row
                // past the right edge.
                if (_warpNeedWordCut) //If true, then cut current word.
                {
                    WordCut(word, fontFamily);
                }
                else //Display one more exceeds
                {
                    // The word is not added as a block here; only _curX advances, so later text on
                    // this row also measures as overflowing.
                    _curX += textSize.Width;
                    _warpNeedWordCut = false;
                }
            }
            else if (textSize.Width <= _layoutWidth)
            {
                // Wrapping is on and the word fits an empty row, so the current row is closed with
                // a LineBreak and the next row starts with the word. Example: width 100, _curX 80
                // and word width 30 give a new row with _curX 30.
                _row.AddBlock(new Block(BlockType.LineBreak));
                _textRows.Add(_row);
                _row = new TextRow();
                _row.AddBlock(new Block(word, BlockType.Text, textSize.Width, fontFamily));
                _curX = textSize.Width;
            }
            else //English String size large than layout bounds, must be cut off.
            {
                // The word is wider than the whole layout, so WordCut fills the rest of the
                // current row character by character and wraps the remainder.
                WordCut(word, fontFamily);
            }
        }

        /// <summary>
        /// Handle chinese word.
        /// </summary>
        private void CnHandler(string word, string fontFamily)
        {
            // Segments that are not Latin words are placed whole if they fit. Otherwise the
            // overflow rules below choose between dropping whitespace, keeping end symbols
            // attached, moving one character, or cutting.
            SizeF textSize = MeasureString(new MeasureStringArgs(word, fontFamily, _charPitchMultiple));

            if (_curX + textSize.Width <= _layoutWidth)
            {
                _row.AddBlock(new Block(word, BlockType.Text, textSize.Width, fontFamily));
                _curX += textSize.Width;
            }
            else
            {
                if (!_isWrap)
                {
                    if (_warpNeedWordCut) //If true, then cut current word.
                    {
                        WordCut(word, fontFamily);
                    }
                    else //Display one more exceeds
                    {
                        _curX += textSize.Width;
                        _warpNeedWordCut = false;
                    }
                }
                else if (string.IsNullOrWhiteSpace(word))
                {
                    // An overflowing whitespace segment becomes the row break itself and is not
                    // carried over, so the next row does not start with it.
                    _row.AddBlock(new Block(BlockType.LineBreak));
                    _textRows.Add(_row);
                    _row = new TextRow();
                    _curX = 0;
                }
                else if (word.IsEndSymbol())
                {
                    // The current row may be empty. An overflowing end symbol on an empty row
                    // leaves block as null and is cut like any other word.
                    Block block = _row.GetLastBlock();

                    // If the previous block is a Latin word, the symbol is cut normally rather
                    // than splitting that word.
                    if (block == null || EnRegex.Match(block.Text).Success)
                    {
                        WordCut(word, fontFamily);
                    }
                    else if (BlockType.Text == block.Type && block.Text != null)
                    {
                        // To avoid starting a row with an end symbol, the preceding character
                        // moves down with it. A one-character block is copied whole to the new
                        // row; for example, a previous block of width 12 and a symbol of width 12
                        // give a new two-block row with _curX 24.
                        if (block.Text.Length == 1)
                        {
                            _curX = 0;
                            TextRow row = new TextRow();
                            row.AddBlock(new Block(block.Text, BlockType.Text, block.Width, fontFamily));
                            row.AddBlock(new Block(word, BlockType.Text, textSize.Width, fontFamily));
                            _curX = block.Width + textSize.Width;
                            
                            // The original block stays as the old row's last entry but is retyped
                            // as LineBreak, so it serves as that row's break; no separate
                            // LineBreak is added on this path.
                            block.SetType(BlockType.LineBreak);
                            _textRows.Add(_row);
                            _row = row;
                        }
                        else
                        {
                            // lastCharOfBlock holds every character except the final one, and
                            // secondLastCharOfBlock holds only the final character. For block "你好"
                            // and symbol "。", the old row keeps "你" with its width re-measured,
                            // and the new row gets "好" followed by "。".
                            string lastCharOfBlock = block.Text.Substring(0, block.Text.Length - 1);
                            string secondLastCharOfBlock = block.Text.Substring(block.Text.Length - 1);

                            SizeF lastCharBlockSize = MeasureString(new MeasureStringArgs(lastCharOfBlock, fontFamily, _charPitchMultiple));
                            SizeF secondLastCharBlockSize = MeasureString(new MeasureStringArgs(secondLastCharOfBlock, fontFamily, _charPitchMultiple));

                            block.SetText(lastCharOfBlock);//把block原本后面的一起内容去掉
                            block.SetWidth(lastCharBlockSize.Width);

                            // Unlike the one-character case, a separate LineBreak block ends the
                            // old row here.
                            _row.AddBlock(new Block(BlockType.LineBreak));

                            _textRows.Add(_row);
                            _row = new TextRow();
                            _curX = 0;
                            _row.AddBlock(new Block(secondLastCharOfBlock, BlockType.Text, secondLastCharBlockSize.Width, fontFamily));
                            _row.AddBlock(new Block(word, BlockType.Text, textSize.Width, fontFamily));
                            _curX = _curX + secondLastCharBlockSize.Width + textSize.Width;
                        }
                    }
                    else
                    {
                        // Any other previous block, such as a break block, gets no special
                        // treatment, and the symbol is cut.
                        WordCut(word, fontFamily);
                    }
                }
                else if (word.Length == 1)
                {
                    // A single overflowing character moves whole to a new row, with _curX set to
                    // its width.
                    _row.AddBlock(new Block(BlockType.LineBreak));
                    _textRows.Add(_row);
                    _row = new TextRow();
                    _row.AddBlock(new Block(word, BlockType.Text, textSize.Width, fontFamily));
                    _curX = textSize.Width;
                }
                else
                    WordCut(word, fontFamily);
            }
        }

        /// <summary>
        /// Cut string begin from the position of _curX.
        /// </summary>
        private void WordCut(string text, string fontFamily)
        {
            // Each character is measured alone. With wrapping on, width 30, _curX 20 and
            // characters of width 12: the first overflows (32) and opens a new row with _curX 12,
            // the second fits (24), and the third wraps again.
            int strLength = text.Length;
            char[] chars = text.ToCharArray();
            for (int j = 0; j < strLength; j++)
            {
                char cha = chars[j];
                SizeF textSize = MeasureString(new MeasureStringArgs(cha.ToString(), fontFamily, _charPitchMultiple));
                if (_curX + textSize.Width <= _layoutWidth)
                {
                    _row.AddBlock(new Block(cha.ToString(), BlockType.Text, textSize.Width, fontFamily));
                    _curX += textSize.Width;
                }
                else
                {
                    // With wrapping off, an overflowing character is not added, but _curX still
                    // advances, so every later character also overflows.
                    if (!_isWrap)
                    {
                        _curX += textSize.Width;
                    }
                    else
                    {
                        // A single character wider than the layout still goes onto its own new
                        // row, since it cannot be split further.
                        _row.AddBlock(new Block(BlockType.LineBreak));
                        _textRows.Add(_row);
                        _row = new TextRow();
                        _row.AddBlock(new Block(cha.ToString(), BlockType.Text, textSize.Width, fontFamily));
                        _curX = textSize.Width;
                    }
                }
            }
        }

        /// <summary>
        /// After creating blocks by the above methods.
        /// </summary>
        private void AfterCreateBlocks()
        {
            // Gives the final row an explicit terminator when it ends with text; rows that already
            // end in either break type are left alone.
            if (_textRows.Count > 0)
            {
                TextRow lastRow = _textRows.LastOrDefault();
                if (lastRow != null)
                {
                    Block lastBlock = lastRow.GetLastBlock();
                    if (lastBlock != null)
                    {
                        if (lastBlock.Type != BlockType.LineBreak && lastBlock.Type != BlockType.OriginalLineBreak)
                        {
                            if (_isTextCutOff) //if last line must cutoff, add LineBreak as last Block
                            {
                                lastRow.AddBlock(new Block(BlockType.LineBreak));
                            }
                            else
                            {
                                lastRow.AddBlock(new Block(BlockType.OriginalLineBreak));
                            }
                        }
                    }
                }
            }
        }

        private void CreateLayout()
        {
            // Each row occupies realLineHeight, and halfOffsetY centres the base line height
            // within it: lineHeight 10 with multiple 1.5 gives rows 15 apart and halfOffsetY 2.5.
            double realLineHeight = _lineHeight * _lineHeightMultiple;
            double halfOffsetY = (realLineHeight - _lineHeight) / 2;

            double x = 0;
            // Rows always start at x = 0; horizontal placement is left to TextAlignmentHandler for
            // each row.
            double y = CalcYByVerticalAlignment(halfOffsetY, realLineHeight);

            for (int i = 0, length = _textRows.Count; i < length; i++)
            {
                TextRow row = _textRows[i];
                TextAlignmentHandler(row, x, y);
                // Row blocks are appended to _blocks after alignment, so the output follows row
                // order.
                row.AddToBlocks(_blocks);

                x = 0;
                y += realLineHeight;

                // Stops before a row whose slot would stick out of the layout by more than half a
                // row height, so the first row is always output. Example: with layout height 40,
                // realLineHeight 15, halfOffsetY 2.5 and y starting at 2.5, y is 32.5 after the
                // second row. Since 32.5 + 15 + 2.5 - 40 = 10 exceeds 7.5, only two rows are
                // output.
                bool isNextLineCanNotShow = y + realLineHeight + halfOffsetY - _layoutHeight > realLineHeight / 2;

                if (isNextLineCanNotShow)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Returns the y of the first row. Text at least as tall as the layout starts at
        /// halfOffsetY whatever the alignment; otherwise the spare height is distributed according
        /// to _verticalAlignment, and any alignment not listed in the switch keeps halfOffsetY.
        /// </summary>
        private double CalcYByVerticalAlignment(double halfOffsetY, double realLineHeight)
        {
            double y = halfOffsetY;
            // Counts every row, including rows that CreateLayout may later stop before.
            double textHeight = _textRows.Count * realLineHeight;
            if (textHeight >= _layoutHeight)
            {
                y = halfOffsetY;
            }
            else
            {
                // Example: layout height 50 and three rows of 15 leave extraHeight 5, so Center
                // adds 2.5 and Bottom adds 4.5.
                double extraHeight = _layoutHeight - textHeight;
                switch (_verticalAlignment)
                {
                    case KDVerticalAlignment.Top:
                        // Top and Bottom keep a half-unit margin from the edge only when more than
                        // one unit is spare.
                        if (extraHeight > 1)
                        {
                            y = halfOffsetY + 0.5;
                        }
                        break;
                    case KDVerticalAlignment.Center:
                        y = halfOffsetY + extraHeight / 2;
                        break;
                    case KDVerticalAlignment.Bottom:
                        if (extraHeight > 1)
                        {
                            y = halfOffsetY + extraHeight - 0.5;
                        }
                        else
                        {
                            y = halfOffsetY + extraHeight;
                        }
                        break;
                }
            }
            return y;
        }

        private void TextAlignmentHandler(TextRow row, double x, double y)
        {
            if (null == row || 0 == row.BlockCount) return;

            // Under Justify with normal pitch, a row whose LineType is OriginalLineBreak is merged
            // like ordinary text instead of split.
            if (_textAlignment == KDTextAlignment.Justify &&
                row.LineType == BlockType.OriginalLineBreak && _charPitchMultiple == 1.0f)
            {
                row.MergeBlocks(x, y, _layoutWidth, _textAlignment);
            }
            else if (_textAlignment == KDTextAlignment.Justify || _textAlignment == KDTextAlignment.Distributed || _charPitchMultiple != 1.0f)
            {
                // Rows built per character go to SplitBlocks, which receives the pitch, the
                // alignment and a callback to the same MeasureString handler.
                row.SplitBlocks(x, y, _layoutWidth, _charPitchMultiple,
                    _textAlignment, args => MeasureString.Invoke(args));
            }
            else
            {
                row.MergeBlocks(x, y, _layoutWidth, _textAlignment);
            }
        }

        /// <summary>
        /// Handler signature for measuring a run; this class reads only the Width of the returned
        /// size.
        /// </summary>
        internal delegate SizeF MeasureStringDelegate(MeasureStringArgs args);
    }
}
