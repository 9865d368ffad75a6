/*
 * Turns a number format string, with sections separated by ';', into a Format object. parse
 * lower-cases the string first. A global pass then marks, one bit per character in GlobalCache,
 * the escape, underscore and asterisk pairs, the section separators and the quoted text, and
 * counts the sections. Each section is then parsed into a fresh PartialCache in turn: bracketed
 * conditions, general and AM/PM markers, and then runs of like characters become a node list and a
 * pattern. From these, createFormat builds a SimpleFormat, which is wrapped in a
 * DigitDecorateFormat in most sections. The section formats are collected in order into a
 * CompositeFormat, and any failing step yields the error or default format instead.
 */
using System;
using System.Text;
using System.Collections;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.DigitalStyle
{

    /// <summary>
    /// Parsing state lives in instance fields and reset renews it at the start of every parse, so
    /// an instance can be reused but handles one parse at a time.
    /// </summary>
    public class FormatParser
    {

        /// <summary>
        /// Up to FORMAT_LIMIT + 1 sections, that is four, are accepted; parseGlobalCount fails on a
        /// fifth.
        /// </summary>
        private static readonly int FORMAT_LIMIT = 3;
       
        /// <summary>
        /// 通用
        /// </summary>
        private const string General2052 = "g/通用格式";
        /// <summary>
        /// general format
        /// </summary>
        private const string General1033 = "g/general format";
        /// <summary>
        /// Character classification for the whole lower-cased format, rebuilt by reset for each
        /// parse and shared by all of its sections.
        /// </summary>
        private GlobalCache globalCache;
        /// <summary>
        /// State of the section being parsed; parseFormat replaces it for each section.
        /// </summary>
        private PartialCache partialCache;
        /// <summary>
        /// Created once the first section succeeds; collects each section's SimpleFormat in order.
        /// </summary>
        private CompositeFormat compositeFormat;
        /// <summary>
        /// Length of the general keyword found in the current section, used by appendGeneral to
        /// skip past it.
        /// </summary>
        private int generalLength;

        /// <summary>
        /// Marker for a JSON-described number format; it is kept lower case because parse
        /// lower-cases the format before any search.
        /// </summary>
        private static readonly string kdNumberFormat = "[numberformat]";

        /// <summary>
        /// Sample call parsing a three-section format; the result is discarded.
        /// </summary>
        public static void main(string[] args)
        {
            FormatParser fp = new FormatParser();
            fp.parse("[>100]#;[red]#.##;0", false);
        }

        /// <summary>
        /// The new GlobalCache has no ConditionBits, so the first parseFormatConditions call of
        /// this parse allocates them.
        /// </summary>
        private void reset()
        {
            globalCache = new GlobalCache();
            partialCache = null;
            compositeFormat = null;
        }
        /// <summary>
        /// Returns ERROR_FORMAT on null, empty or invalid input, or DEFAULT_FORMAT instead when
        /// ignoreError is set; otherwise returns a CompositeFormat with one entry per section.
        /// </summary>
        public Format parse(string format, bool ignoreError)
        {
            reset();
            if (string.IsNullOrEmpty(format)) return (ignoreError ? Formats.DEFAULT_FORMAT : Formats.ERROR_FORMAT);
            // Lower-casing happens before any matching, so every keyword compared later must be
            // lower case, and the JSON after [numberformat] is parsed in lower case too.
            format = format.ToLowerInvariant();
            if (!parseGlobal(format)) return (ignoreError ? Formats.DEFAULT_FORMAT : Formats.ERROR_FORMAT);
            int formatIndex = 0;
            int startIndex = 0;
            while (true)
            {
                // A section ends just before the next separator bit, or at the last character.
                // Example: "0;;@" has separators at 1 and 2, giving sections 0..0, 2..1 and 3..3;
                // the middle one has its start past its end and becomes an empty ConstantFormat.
                int sepIndex = BitArrayHelper.NextSetBit(globalCache.SeparatorBits, startIndex);
                if (!parseFormat(format, formatIndex, startIndex, (sepIndex < 0 ? format.Length - 1 : sepIndex - 1))) return (ignoreError ? Formats.DEFAULT_FORMAT : Formats.ERROR_FORMAT);
                if (compositeFormat == null) compositeFormat = new CompositeFormat();
                // partialCache here is the one parseFormat just filled for this section.
                compositeFormat.AddFormat(partialCache.SimpleFormat);
                if (sepIndex < 0) break;
                // formatIndex is the section's position, which createFormat and
                // ensureNumberCondition use to decide sign handling and default number conditions.
                ++formatIndex;
                startIndex = sepIndex + 1;
            }
            return compositeFormat;
        }
        /// <summary>
        /// The order matters: quote pairing needs the simple-character bits to know which quotes
        /// are escaped, and it clears those bits inside quotes before parseGlobalCount reads the
        /// separators.
        /// </summary>
        private bool parseGlobal(string format)
        {
            return parseGlobalSimpleChar(format) && parseGlobalCompositeChars(format) && parseGlobalCount();
        }
        /// <summary>
        /// Counts sections as separators plus one. Example: "a;b;c;d;e" has four separators, so the
        /// count reaches 5, exceeds FORMAT_LIMIT + 1 and the parse fails.
        /// </summary>
        private bool parseGlobalCount()
        {
            int p = 0;
            globalCache.FormatCount = 0;
            while (p >= 0)
            {
                globalCache.FormatCount += 1;
                if (globalCache.FormatCount > FORMAT_LIMIT + 1)
                    return false;
                // A negative result from NextSetBit ends the loop.
                p = BitArrayHelper.NextSetBit(globalCache.SeparatorBits, (p + 1));
            }
            return true;
        }
        /// <summary>
        /// Marks two-character pairs: '_' with the next character in BlankBits, '*' with the next
        /// in RepeatBits, and '!' or '\' with the next in TransBits; ';' alone goes to
        /// SeparatorBits. The second character of a pair is skipped and never classified, so "\;"
        /// is a literal ';' and not a separator. A pair-starting character in the last position
        /// fails the parse.
        /// </summary>
        private bool parseGlobalSimpleChar(string format)
        {
            int len = format.Length;
            // Every array is as long as the format, so bit positions equal string positions.
            globalCache.TransBits = new BitArray(len);
            globalCache.RepeatBits = new BitArray(len);
            globalCache.BlankBits = new BitArray(len);
            globalCache.SeparatorBits = new BitArray(len);
            for (int i = 0; i < len; i++)
            {
                char c = format[i];
                switch (c)
                {
                    case '_':
                        if (globalCache.RepeatBits.Get(i)
                            || globalCache.TransBits.Get(i)
                            || globalCache.SeparatorBits.Get(i))
                            break;
                        if (i + 1 > len - 1)
                            return false;
                        globalCache.BlankBits.Set(i, true);
                        globalCache.BlankBits.Set((i + 1), true);
                        ++i;
                        break;
                    case '*':
                        if (globalCache.BlankBits.Get(i)
                            || globalCache.TransBits.Get(i)
                            || globalCache.SeparatorBits.Get(i))
                            break;
                        if (i + 1 > len - 1)
                            return false;
                        globalCache.RepeatBits.Set(i, true);
                        globalCache.RepeatBits.Set((i + 1), true);
                        ++i;
                        break;
                    case ';':
                        if (globalCache.BlankBits.Get(i)
                            || globalCache.TransBits.Get(i)
                            || globalCache.RepeatBits.Get(i))
                            break;
                        globalCache.SeparatorBits.Set(i, true);
                        break;
                    case '!':
                    case '\\':
                        if (globalCache.BlankBits.Get(i) || globalCache.RepeatBits.Get(i) || globalCache.SeparatorBits.Get(i))
                            break;
                        if (i + 1 > len - 1)
                            return false;
                        globalCache.TransBits.Set(i, true);
                        globalCache.TransBits.Set((i + 1), true);
                        ++i;
                        break;
                }
            }
            return true;
        }
        /// <summary>
        /// Pairs up unescaped double quotes and marks each quoted run in ConstantBits, from the
        /// opening quote through the closing one. It clears the run from the other four arrays, so
        /// a ';' or '_' inside quotes has no special meaning. An opening quote that is part of a
        /// marked pair is ignored. Returns false when a quote is left open, for example with three
        /// unescaped quotes.
        /// </summary>
        private bool parseGlobalCompositeChars(string format)
        {
            int len = format.Length;
            globalCache.ConstantBits = new BitArray(len);
            int index = -1;
            for (int i = 0; i < len; i++)
            {
                char c = format[i];
                if (c == '"')
                {
                    if (index != -1)
                    {
                        globalCache.ConstantBits = BitArrayHelper.Set(globalCache.ConstantBits, index, i + 1);
                        globalCache.BlankBits = BitArrayHelper.Clear(globalCache.BlankBits, index, i + 1);
                        globalCache.RepeatBits = BitArrayHelper.Clear(globalCache.RepeatBits, index, i + 1);
                        globalCache.TransBits = BitArrayHelper.Clear(globalCache.TransBits, index, i + 1);
                        globalCache.SeparatorBits = BitArrayHelper.Clear(globalCache.SeparatorBits, index, i + 1);
                        index = -1;
                    }
                    else
                    {
                        if (!(globalCache.BlankBits.Get(i) || globalCache.RepeatBits.Get(i) || globalCache.TransBits.Get(i) || globalCache.SeparatorBits.Get(i)))
                            index = i;
                    }
                }
            }
            return (index == -1);
        }

        /// <summary>
        /// Builds partialCache for format[startIndex..endIndex], both ends inclusive. The
        /// condition, general, AM/PM and node steps run in that order and stop at the first
        /// failure; only then is the [numberformat] form tried, and either way createFormat must
        /// succeed too. Whatever the failed steps already stored, such as conditions or nodes,
        /// stays in partialCache and reaches createFormat. An empty section skips all of this and
        /// yields a bare ConstantFormat.
        /// </summary>
        private bool parseFormat(string format, int formatIndex, int startIndex, int endIndex)
        {
            partialCache = new PartialCache();
            if (startIndex > endIndex)
            {
                partialCache.SimpleFormat = new ConstantFormat();
                return true;
            }
            return ((parseFormatConditions(format, formatIndex, startIndex, endIndex)
                    && parseGeneralFormat(format, startIndex, endIndex)
                    && parseAmpmFormat(format, startIndex, endIndex)
                    && parseFormatNodes(format, startIndex, endIndex))
                    || parseKDNumberFormat(format, startIndex, endIndex))
                    && createFormat(formatIndex);
        }
        /// <summary>
        /// Builds partialCache.SimpleFormat according to FormatType. The fourth section
        /// (formatIndex 3) may only be text, general or constant and is stored unwrapped. Every
        /// other section gets its typed format, its colour condition and its node list, and is
        /// wrapped in a DigitDecorateFormat that carries the number condition. Returns false when
        /// the type is not allowed or when the fraction, science or JSON checks fail.
        /// </summary>
        private bool createFormat(int formatIndex)
        {
            int formatType = partialCache.FormatType;
            if (formatIndex == 3)
            {
                if (formatType == Format.TYPE_TEXT)
                    partialCache.SimpleFormat = new TextFormat();
                else if (formatType == Format.TYPE_GENERAL)
                    partialCache.SimpleFormat = new GeneralFormat();
                else if (formatType == Format.TYPE_CONSTANT)
                    partialCache.SimpleFormat = new ConstantFormat();
                else
                    return false;
                partialCache.SimpleFormat.setColorCondition(partialCache.Cc);
                partialCache.SimpleFormat.setNodes(partialCache.Nodes);
                return true;
            }

            DigitDecorateFormat formatTmp;
            SimpleFormat simpleFormat = null;
            if (formatType == Format.TYPE_DATETIME)
            {
                DateTimeFormat df = new DateTimeFormat();
                // AmpmBits exists only when parseAmpmFormat found a marker in this section.
                if (partialCache.AmpmBits != null && partialCache.AmpmBits.Length != 0) 
                    df.setAM_PM(true);
                simpleFormat = df;
            }
            else if (formatType == Format.TYPE_FRACTION)
            {
                // After the '/', the denominator may hold placeholders ('?' or '#') or fixed
                // digits, but not both; '0' counts as neither. Example: the pattern "??/16" sets
                // sureDenom, while "??/?6" fails because a digit follows a placeholder.
                string pattern = partialCache.Pattern.ToString();
                int index = pattern.IndexOf('/');
                if (!(index < pattern.Length)) return false;
                bool sureDenom = false;
                bool hasAnyway = false;
                for (int i = index + 1; i < pattern.Length; i++)
                {
                    char c = pattern[i];
                    if (c == '?' || c == '#')
                    {
                        if (sureDenom) return false;
                        hasAnyway = true;
                    }
                    else if (c != '0')
                    {
                        if (hasAnyway) return false;
                        sureDenom = true;
                    }
                }
                FractionFormat ff = new FractionFormat();
                // Only the first section carries its own sign; number and science formats follow
                // the same rule below.
                ff.setHasSign(formatIndex == 0);
                ff.setSureDenom(sureDenom);
                ff.setNumerPattern(pattern.Substring(0, index));
                ff.setDenomPattern(pattern.Substring(index + 1));
                ff.setFractionIndex(partialCache.fractionIndex);
                simpleFormat = ff;
            }
            else if (formatType == Format.TYPE_GENERAL)
            {
                simpleFormat = new GeneralFormat();
            }
            else if (formatType == Format.TYPE_NUMBER)
            {
                NumberFormat nf = new NumberFormat();
                nf.setHasSign(formatIndex == 0);
                // decSepIndex and the other index fields count positions in the node list, not in
                // the format string; -1 means the symbol was not seen.
                nf.setDecimalSepIndex(partialCache.decSepIndex);
                nf.setHasGroupSep(partialCache.hasGroupSep);
                nf.setPercent(partialCache.isPercent);
                nf.setPattern(partialCache.Pattern.ToString());
                simpleFormat = nf;
            }
            else if (formatType == Format.TYPE_NUMBERFORMAT)
            {
                KDNumberFormat knf = new KDNumberFormat();
                // The raw JSON text stored by parseKDNumberFormat is handed over here; if
                // KDNumberFormat rejects it, the section fails.
                if (!knf.SetFormatJsonObject(partialCache.NumberFormatParaObject)) return false;

                simpleFormat = knf;
            }
            else if (formatType == Format.TYPE_SCIENCE)
            {
                string pattern = partialCache.Pattern.ToString();
                int index = pattern.IndexOf('e');
                // Fails when 'e' is the last pattern character, so that nothing follows the
                // exponent marker.
                if (!(index < pattern.Length - 1)) return false;
                ScienceFormat sf = new ScienceFormat();
                sf.setPattern(pattern);
                sf.setHasSign(formatIndex == 0);
                // decSepIndex and hasGroupSep describe the part before 'e', and the values ending
                // in 2 describe the part after it, as set by appendDecimalSep and appendGroupSep
                // once the section is a science section.
                sf.setDecIndex(partialCache.decSepIndex);
                sf.setDecIndex2(partialCache.decSepIndex2);
                sf.setHasGroupSep(partialCache.hasGroupSep);
                sf.setHasGroupSep2(partialCache.hasGroupSep2);
                sf.setScienceIndex(partialCache.scienceIndex);
                simpleFormat = sf;
            }
            else if (formatType == Format.TYPE_TEXT)
                simpleFormat = new TextFormat();
            else
                simpleFormat = new ConstantFormat();
            simpleFormat.setColorCondition(partialCache.Cc);
            simpleFormat.setNodes(partialCache.Nodes);

            formatTmp = new DigitDecorateFormat(simpleFormat);
            // A date-time format takes the language condition itself; all other formats leave it
            // to the wrapper.
            if (simpleFormat is DateTimeFormat)
                ((DateTimeFormat)simpleFormat).setLanguageCondition(partialCache.Lc);
            else
                formatTmp.setLanguageCondition(partialCache.Lc);
            formatTmp.setNumberCondition(partialCache.Nc);

            partialCache.SimpleFormat = formatTmp;
            return true;
        }

        /// <summary>
        /// Records occurrences of the lower-cased Symbols.getAmpm() text. An occurrence counts when
        /// it starts between startIndex and _max, the last start at which the whole marker still
        /// fits in the section, and does not begin on a marked character. The search stops at the
        /// first occurrence that is out of range or marked. Bit positions are absolute string
        /// positions, and the method always returns true.
        /// </summary>
        private bool parseAmpmFormat(string format, int startIndex, int endIndex)
        {
            int _max = endIndex - Symbols.getAmpm().Length + 1;
            String ampm = Symbols.getAmpm().ToLowerInvariant();
            for (int p = startIndex; p <= _max; p++)
            {
                int ai = format.IndexOf(ampm, p);
                if (ai >= 0 && ai <= _max && !globalCache.isUsed(ai))
                {
                    if (partialCache.AmpmBits == null) partialCache.AmpmBits = new BitArray(0);
                    partialCache.AmpmBits = BitArrayHelper.Set(partialCache.AmpmBits, ai, ai + ampm.Length);
                    p = ai + ampm.Length;
                }
                else
                {
                    break;
                }
            }
            return true;
        }

        /// <summary>
        /// Looks for a general keyword that starts in the section before endIndex, trying the
        /// Chinese form first, then "g/general format", then Symbols.getGeneral(). A second
        /// occurrence of the chosen keyword before endIndex fails the section. A found keyword is
        /// marked in GeneralBits, makes the section general and leaves its length in generalLength.
        /// Finding none is not an error.
        /// </summary>
        private bool parseGeneralFormat(string format, int startIndex, int endIndex)
        {
            String keyGeneral = FormatParser.General2052;
            int gci = format.IndexOf(keyGeneral, startIndex);
            //如果不是“通用格式”看看是否是g/general的英文格式
            if (gci < 0 || gci >= endIndex || globalCache.isUsed(gci))
            {
                keyGeneral = FormatParser.General1033;
                gci = format.IndexOf(keyGeneral, startIndex);
                if (gci < 0 || gci >= endIndex || globalCache.isUsed(gci))
                {
                    keyGeneral = Symbols.getGeneral().ToLowerInvariant();
                    gci = format.IndexOf(keyGeneral, startIndex);
                }
            }
            if (gci >= 0 && gci < endIndex && !globalCache.isUsed(gci))
            {
                int gid = format.IndexOf(keyGeneral, gci + 1);
                // The gid > 0 test also rules out the -1 returned when there is no second match.
                if (gid < endIndex && gid > 0) return false;
                partialCache.GeneralBits = new BitArray(0);
                partialCache.GeneralBits = BitArrayHelper.Set(partialCache.GeneralBits, gci, gci + keyGeneral.Length);
                partialCache.FormatType = Format.TYPE_GENERAL;
                generalLength = keyGeneral.Length;
            }
            return true;
        }

        /// <summary>
        /// Accepts a section containing "[numberformat]" followed by JSON. Everything from just
        /// after the marker to endIndex must parse with JSONObject.Parse to a non-null object, and
        /// the raw text, not the parsed object, is kept for createFormat. A missing marker or any
        /// exception yields false.
        /// </summary>
        private bool parseKDNumberFormat(string format, int startIndex, int endIndex)
        {
            
            try
            {
                int kfi = format.IndexOf(kdNumberFormat, startIndex);
                if (kfi >= 0 && kfi < endIndex && !globalCache.isUsed(kfi))
                {
                    int si = kfi + kdNumberFormat.Length;
                    String paraObjStr = format.Substring(si, endIndex - si + 1);
                    if (JSONObject.Parse(paraObjStr) != null)
                    {
                        partialCache.FormatType = Format.TYPE_NUMBERFORMAT;
                        partialCache.NumberFormatParaObject = paraObjStr;
                        return true;
                    }
                }
            }
            catch
            { 
                return false;
            }
            
            return false;
        }

        /// <summary>
        /// Walks the section once and groups consecutive identical unmarked characters into a run
        /// in sb. Each finished run goes to appendPatternChars, so "##0.00" gives the runs "##",
        /// "0", "." and "00". A run ends when the character changes, at a marked, general or AM/PM
        /// position, or at endIndex, so each run is flushed once. Marked positions go to
        /// appendSepicalChar, which returns the last index it consumed.
        /// </summary>
        private bool parseFormatNodes(string format, int startIndex, int endIndex)
        {
            partialCache.Nodes = new ArrayList();
            partialCache.Pattern = new StringBuilder();
            StringBuilder sb = null;
            for (int i = startIndex; i <= endIndex; i++)
            {
                char c = format[i];
                bool result;
                if (globalCache.isUsed(i))
                {
                    if (sb != null)
                    {
                        result = appendPatternChars(sb);
                        if (!result)
                            return false;
                        sb = null;
                    }
                    i = appendSepicalChar(format, i);
                }
                else if (partialCache.isGeneralUsed(i))
                {
                    if (sb != null)
                    {
                        result = appendPatternChars(sb);
                        if (!result)
                            return false;
                        sb = null;
                    }
                    i = appendGeneral(i);
                }
                else if (partialCache.isAmpmUsed(i))
                {
                    if (sb != null)
                    {
                        result = appendPatternChars(sb);
                        if (!result)
                            return false;
                        sb = null;
                    }
                    partialCache.Nodes.Add(Node.AMPM);
                    // Moves to the marker's last character so that the loop's i++ steps past it.
                    i += Symbols.getAmpm().Length - 1;
                }
                else
                {
                    if (sb == null)
                    {
                        sb = new StringBuilder();
                        sb.Append(c);
                    }
                    else
                    {
                        if (sb[0] == c)
                        {
                            sb.Append(c);
                        }
                        else
                        {
                            result = appendPatternChars(sb);
                            if (!result)
                                return false;
                            sb = new StringBuilder();
                            sb.Append(c);
                        }
                    }
                    // The last character of the section closes the final run here, because no
                    // later character will.
                    if (i == endIndex)
                    {
                        result = appendPatternChars(sb);
                        if (!result) return false;
                    }
                }
            }
            return true;
        }



        /// <summary>
        /// Adds one General node and returns the keyword's last index, so the loop continues after
        /// the keyword.
        /// </summary>
        private int appendGeneral(int i)
        {
            partialCache.Nodes.Add(Node.General);
            return i + generalLength - 1;
        }

        /// <summary>
        /// Adds one digit node and one pattern character for each character of the run: '#' gives
        /// Digit, '0' gives Digit_zero and anything else gives Digit_question. Fails in date-time,
        /// general or text sections.
        /// </summary>
        private bool appendNumberChar(StringBuilder source)
        {
            char c = source[0];
            if (partialCache.FormatType == Format.TYPE_DATETIME || partialCache.FormatType == Format.TYPE_GENERAL || partialCache.FormatType == Format.TYPE_TEXT) return false;
            // A FormatType of -1 becomes number; other accepted types, such as fraction or
            // science, are kept, so the digits join that part.
            if (partialCache.FormatType == -1) partialCache.FormatType = Format.TYPE_NUMBER;
            Node node;
            if (c == '#') node = Node.Digit; else if(c=='0') node = Node.Digit_zero; else node = Node.Digit_question;
            for (int i = source.Length - 1; i >= 0; i--)
            {
                partialCache.Nodes.Add(node);
                partialCache.Pattern.Append(c);
            }
            return true;
        }

        /// <summary>
        /// Only a constant or date-time section accepts date-time letters, and the section then
        /// becomes date-time. The run length picks the node: a 'y' run shorter than four gives a
        /// two-digit year, and 'd', 'h' and the final seconds branch choose their one- or
        /// two-character forms.
        /// </summary>
        private bool appendDateTimeChar(StringBuilder source)
        {
            char c = source[0];
            if(partialCache.FormatType!=Format.TYPE_CONSTANT&&partialCache.FormatType!=Format.TYPE_DATETIME) return false;
            partialCache.FormatType = Format.TYPE_DATETIME;
            if (c == 'y')
            {
                if (source.Length < 4) partialCache.Nodes.Add(Node.Year_two);
                else partialCache.Nodes.Add(Node.Year_four);
            }
            else if (c == 'm')
            {
                // An 'm' run means minutes if an Hour node appears anywhere earlier in the
                // section, and a month otherwise. Month runs of length 1 to 4 map to Month_one
                // through Month_four and longer runs to Month_five. Example: after an "hh" run,
                // "mm" becomes Mintue_two; with no hour before it, "mm" becomes Month_two.
                int i = partialCache.Nodes.Count - 1;
                Node tmp;
                for (; i >= 0; i--)
                {
                    tmp = (Node)partialCache.Nodes[i];
                    if (tmp.isDateTime() && (tmp == Node.Hour_one || tmp == Node.Hour_two)) { break; }
                }
                if (i >= 0)
                {
                    if (source.Length < 2) partialCache.Nodes.Add(Node.Mintue_one);
                    else partialCache.Nodes.Add(Node.Mintue_two);
                }
                else
                {
                    switch (source.Length)
                    {
                        case 1:
                            partialCache.Nodes.Add(Node.Month_one);
                            break;
                        case 2:
                            partialCache.Nodes.Add(Node.Month_two);
                            break;
                        case 3:
                            partialCache.Nodes.Add(Node.Month_three);
                            break;
                        case 4:
                            partialCache.Nodes.Add(Node.Month_four);
                            break;
                        default:
                            partialCache.Nodes.Add(Node.Month_five);
                            break;
                    }
                }
            }
            else if (c == 'd')
            {
                if (source.Length < 2) partialCache.Nodes.Add(Node.Date_one);
                else partialCache.Nodes.Add(Node.Date_two);
            }
            else if (c == 'h')
            {
                if (source.Length < 2) partialCache.Nodes.Add(Node.Hour_one);
                else partialCache.Nodes.Add(Node.Hour_two);
            }
            else
            {
                if (source.Length < 2) partialCache.Nodes.Add(Node.Second_one);
                else partialCache.Nodes.Add(Node.Second_two);
            }
            return true;
        }

        /// <summary>
        /// Adds a single Text node per run, whatever its length, and makes the section text; only a
        /// constant or text section accepts it.
        /// </summary>
        private bool appendTextChar(StringBuilder source)
        {
            if(partialCache.FormatType!=Format.TYPE_CONSTANT&&partialCache.FormatType!=Format.TYPE_TEXT) return false;
            partialCache.FormatType = Format.TYPE_TEXT;
            partialCache.Nodes.Add(Node.Text);
            return true;
        }

        /// <summary>
        /// Always succeeds and adds one KillSp node per run. In a number section it sets
        /// HasGroupSep, and in a science section it sets HasGroupSep2, for a separator after the
        /// exponent marker.
        /// </summary>
        private bool appendGroupSep(StringBuilder source)
        {
            if (partialCache.FormatType == Format.TYPE_NUMBER)
            {
                partialCache.Nodes.Add(Node.KillSp);
                partialCache.HasGroupSep = true;
            }
            else if (partialCache.FormatType == Format.TYPE_SCIENCE)
            {
                partialCache.Nodes.Add(Node.KillSp);
                partialCache.HasGroupSep2 = true;
            }
            else
                partialCache.Nodes.Add(Node.KillSp);
            return true;
        }

        /// <summary>
        /// In a number section the separator's node index goes to DecSepIndex, and in a science
        /// section to DecSepIndex2. A fraction section rejects it, and any other type keeps it as a
        /// literal '.' node of kind 25.
        /// </summary>
        private bool appendDecimalSep(StringBuilder source)
        {
            if (partialCache.FormatType == Format.TYPE_NUMBER)
            {
                partialCache.Nodes.Add(Node.Decimal_sep);
                partialCache.Pattern.Append('.');
                partialCache.DecSepIndex = partialCache.Nodes.Count - 1;
            }
            else if (partialCache.FormatType == Format.TYPE_SCIENCE)
            {
                partialCache.Nodes.Add(Node.Decimal_sep);
                partialCache.Pattern.Append('.');
                partialCache.DecSepIndex2 = partialCache.Nodes.Count - 1;
            }
            else
            {
                if (partialCache.FormatType == Format.TYPE_FRACTION) return false;
                partialCache.Nodes.Add(new Node(25, '.'));
            }
            return true;
        }

        /// <summary>
        /// Accepts a single '/' only in a number section that has no decimal separator yet; the
        /// section then becomes a fraction and the slash's node index is recorded. Example: "#.#/4"
        /// fails here because '.' already set DecSepIndex.
        /// </summary>
        private bool appendFraction(StringBuilder source)
        {
            if (source.Length > 1) return false;
            if (partialCache.FormatType == Format.TYPE_NUMBER && partialCache.DecSepIndex == -1)
            {
                partialCache.Nodes.Add(Node.Fraction);
                partialCache.Pattern.Append('/');
                partialCache.FractionIndex = partialCache.Nodes.Count - 1;
                partialCache.FormatType = Format.TYPE_FRACTION;
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// A run longer than one fails, and so does a second '%' in the same section; the node is
        /// added before the duplicate check. The assignment yields true.
        /// </summary>
        private bool appendPercent(StringBuilder source)
        {
            if (source.Length > 1) return false;
            partialCache.Nodes.Add(Node.Precent);
            if (partialCache.isPercent) return false;
            return (partialCache.isPercent = true);
        }

        /// <summary>
        /// A single exponent character turns a number section into a science section and records
        /// its node index; in any other section it fails.
        /// </summary>
        private bool appendScience(StringBuilder source)
        {
            if (source.Length > 1) return false;
            if (partialCache.FormatType == Format.TYPE_NUMBER)
            {
                partialCache.Nodes.Add(Node.Science);
                partialCache.Pattern.Append('e');
                partialCache.scienceIndex = partialCache.Nodes.Count - 1;
                partialCache.FormatType = Format.TYPE_SCIENCE;
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// When Symbols.isA holds, a run of three gives Day_three and a run of four or more gives
        /// Day_four, both of which need a constant or date-time section; shorter runs stay literal
        /// text. In a fraction section, only a digit from 1 to 9 is kept, once, in both the pattern
        /// and the nodes, and any other run is dropped. Everything else becomes a literal node
        /// holding the whole run's text.
        /// </summary>
        private bool appendNormal(StringBuilder source)
        {
            char c = source[0];
            if (Symbols.isA(c))
            {
                if (source.Length == 3)
                {
                    if(partialCache.FormatType!=Format.TYPE_CONSTANT&&partialCache.FormatType!=Format.TYPE_DATETIME) return false;
                    partialCache.FormatType = Format.TYPE_DATETIME;
                    partialCache.Nodes.Add(Node.Day_three);
                }
                else if (!(source.Length < 4))
                {
                    if(partialCache.FormatType!=Format.TYPE_CONSTANT&&partialCache.FormatType!=Format.TYPE_DATETIME) return false;
                    partialCache.FormatType = Format.TYPE_DATETIME;
                    partialCache.Nodes.Add(Node.Day_four);
                }
                else
                    partialCache.Nodes.Add(new Node(25, source.ToString()));
            }
            else if (partialCache.FormatType == Format.TYPE_FRACTION)
            {
                if (c >= '1' && c <= '9')
                {
                    partialCache.Pattern.Append(c);
                    partialCache.Nodes.Add(new Node(25, new StringBuilder().Append(c).ToString()));
                }
            }
            else
                partialCache.Nodes.Add(new Node(25, source.ToString()));
            return true;
        }

        /// <summary>
        /// Dispatches a run on its first character. The checks run in this order and the first
        /// matching Symbols category wins; appendNormal takes whatever matches none.
        /// </summary>
        private bool appendPatternChars(StringBuilder source)
        {
            char c = source[0];
            if (Symbols.isNumberChar(c))
                return appendNumberChar(source);
            if (Symbols.isDateTime(c))
                return appendDateTimeChar(source);
            if (Symbols.isText(c))
                return appendTextChar(source);
            if (Symbols.isGroupSeparator(c))
                return appendGroupSep(source);
            if (Symbols.isDecimalSeparator(c))
                return appendDecimalSep(source);
            if (Symbols.isFraction(c))
                return appendFraction(source);
            if (Symbols.isScience(c))
                return appendScience(source);
            if (Symbols.isPercent(c))
                return appendPercent(source);
            return appendNormal(source);
        }

        /// <summary>
        /// Emits nodes for a marked position and returns the last index consumed. Blank and escape
        /// pairs consume two characters: '_' gives a space literal and an escape gives the escaped
        /// character. Quoted characters are added one at a time as literals, the quotes themselves
        /// add nothing, and condition positions add no node.
        /// </summary>
        private int appendSepicalChar(string format, int index)
        {
            if (globalCache.BlankBits.Get(index))
            {
                partialCache.Nodes.Add(new Node(25, " "));
                return index + 1;
            }
            else if (globalCache.TransBits.Get(index))
            {
                partialCache.Nodes.Add(new Node(25, format.Substring(index + 1, 1)));
                return index + 1;
            }
            else if (globalCache.RepeatBits.Get(index))
            {
                // A repeat pair adds its fill character as a kind-24 node only at the very end of
                // RepeatBits. Example: in "#*x;@" the pair starts at 1 while Length - 2 is 3, so
                // the first section gets no fill node.
                if (index == globalCache.RepeatBits.Length - 2)
                    partialCache.Nodes.Add(new Node(24, format.Substring(index + 1, 1)));
                return index + 1;
            }
            else if (globalCache.ConstantBits.Get(index))
            {
                char c = format[index];
                if (c != '"') partialCache.Nodes.Add(new Node(25, format.Substring(index, 1)));
                return index;
            }
            return index;
        }

        /// <summary>
        /// Scans the section, skipping marked characters, for bracketed text. The text between the
        /// latest '[' and a ']' is tried as a number condition, then colour, then language, and
        /// each of these may appear once per section. Recognised brackets are marked in
        /// ConditionBits so that later steps skip them; region conditions are marked but not kept,
        /// and unrecognised brackets stay unmarked. A ']' with no open '[' fails.
        /// </summary>
        private bool parseFormatConditions(string format, int formatIndex,
            int startIndex, int endIndex)
        {
            partialCache.Nc = null;
            partialCache.Cc = null;
            partialCache.Lc = null;
            // ConditionBits is shared by all sections and is allocated on the first call after
            // reset.
            if (globalCache.ConditionBits == null)
                globalCache.ConditionBits = new BitArray(format.Length);
            int start = -1;
            int next = startIndex;
            while (next <= endIndex)
            {
                if (globalCache.BlankBits.Get(next) || globalCache.RepeatBits.Get(next) || globalCache.SeparatorBits.Get(next)
                    || globalCache.TransBits.Get(next) || globalCache.ConstantBits.Get(next))
                {
                    ++next;
                    continue;
                }
                char c = format[next];
                if (c == '[')
                {
                    start = next;
                    ++next;
                    continue;
                }
                if (c == ']')
                {
                    if (start == -1)
                        return false;
                    // Example: '[' at 0 and ']' at 4 give a length of 3 and the text at positions
                    // 1 to 3, so "[red]" gives "red".
                    int length = next - start - 1;
                    string condition = format.Substring(start + 1, length);
                    if (DigitDecorateCondition.isCondition(condition))
                    {
                        if (partialCache.Nc == null)
                        {
                            partialCache.Nc = new DigitDecorateCondition(condition);
                            globalCache.ConditionBits = BitArrayHelper.Set(globalCache.ConditionBits, start, next + 1);
                            start = -1;
                        }
                        else

                            return false;

                    }
                    else if (ColorCondition.isColorCondition(condition))
                    {

                        if (partialCache.Cc == null)
                        {
                            partialCache.Cc = new ColorCondition(condition);
                            globalCache.ConditionBits = BitArrayHelper.Set(globalCache.ConditionBits, start, next + 1);
                            start = -1;
                        }
                        else
                            return false;

                    }
                    else if (LanguageCondition.isLanguageCondition(condition))
                    {
                        if (partialCache.Lc == null)
                        {
                            partialCache.Lc = new LanguageCondition(condition);
                            globalCache.ConditionBits = BitArrayHelper.Set(globalCache.ConditionBits, start, next + 1);
                            start = -1;
                        }
                        else
                            return false;
                    }
                    else if (RegionCondition.isRegionCondition(condition))
                    {
                        globalCache.ConditionBits = BitArrayHelper.Set(globalCache.ConditionBits, start, next + 1);
                    }
                }
                ++next;
            }
            return ensureNumberCondition(formatIndex);
        }

        /// <summary>
        /// The third and fourth sections cannot carry their own number condition. Without one, a
        /// format of three or more sections gives section 0 NO_FEWER_THAN_ZERO and section 1
        /// NO_MORE_THAN_ZERO. With exactly two sections, only section 0 gets NO_FEWER_THAN_ZERO,
        /// and a single section keeps none.
        /// </summary>
        private bool ensureNumberCondition(int formatIndex)
        {
            if (formatIndex >= 2 && partialCache.Nc != null)
                return false;
            if (partialCache.Nc == null)
            {
                if (!(globalCache.FormatCount < 3))
                {
                    if (formatIndex == 0)
                        partialCache.Nc = DigitDecorateCondition.NO_FEWER_THAN_ZERO;
                    else if (formatIndex == 1)
                        partialCache.Nc = DigitDecorateCondition.NO_MORE_THAN_ZERO;
                }
                else if (globalCache.FormatCount == 2)
                {
                    if (formatIndex == 0)
                        partialCache.Nc = DigitDecorateCondition.NO_FEWER_THAN_ZERO;
                }
            }
            return true;
        }

        /// <summary>
        /// Per-character flags for the whole format string, one bit per position; a set bit means
        /// the character belongs to a pair, a separator, quoted text or a condition, and is not a
        /// pattern character.
        /// </summary>
        private class GlobalCache
        {
            /// <summary>  _数字前加空格 </summary>
            private BitArray blankBits;
            /// <summary>  *补齐符号 </summary>
            private BitArray repeatBits;
            /// <summary> ;分隔符号 </summary>
            private BitArray separatorBits;
            /// <summary>  !符号 </summary>
            private BitArray transBits;
            /// <summary> [数值判断 可以多有数值判断</summary>
            private BitArray conditionBits;
            private BitArray constantBits;

            private int formatCount;

            public BitArray ConditionBits
            {
                get { return conditionBits; }
                set { conditionBits = value; }
            }
            public BitArray ConstantBits
            {
                get { return constantBits; }
                set { constantBits = value; }
            }

            public BitArray SeparatorBits
            {
                get { return separatorBits; }
                set { separatorBits = value; }
            }

            public BitArray RepeatBits
            {
                get { return repeatBits; }
                set { repeatBits = value; }
            }

            public BitArray BlankBits
            {
                get { return blankBits; }
                set { blankBits = value; }
            }

            public BitArray TransBits
            {
                get { return transBits; }
                set { transBits = value; }
            }



            /// <summary>
            /// Reads all six arrays, but ConditionBits exists only after parseFormatConditions,
            /// which parseFormat runs before any caller of this method.
            /// </summary>
            public bool isUsed(int index)
            {
                return (blankBits.Get(index) || repeatBits.Get(index) || separatorBits.Get(index) || transBits.Get(index)
                      || constantBits.Get(index) || conditionBits.Get(index));
            }

            public int FormatCount
            {
                get { return formatCount; }
                set { formatCount = value; }
            }

        }

        /// <summary>
        /// State for one section, created anew by parseFormat. FormatType starts as TYPE_CONSTANT
        /// and the append methods change it; the index fields start at -1, meaning not seen, and
        /// hold positions in Nodes. Several values are exposed both as public fields and as
        /// properties over the same fields.
        /// </summary>
        private class PartialCache
        {

            private int formatType = Format.TYPE_CONSTANT;
            private SimpleFormat simpleFormat;
            private DigitDecorateCondition nc = null;
            private ColorCondition cc = null;
            private LanguageCondition lc = null;
            public bool hasGroupSep = false;
            public bool hasGroupSep2 = false;
            public bool isPercent = false;

            public int decSepIndex = -1;
            public int decSepIndex2 = -1;

            public int fractionIndex = -1;

            public int scienceIndex = -1;

            private ArrayList nodes;
            private StringBuilder pattern;
            private BitArray generalBits;
            private BitArray ampmBits;

            /// <summary>
            /// Raw JSON text found after [numberformat], already lower-cased by parse.
            /// </summary>
            private string numberFormatParaObject;

            public int FractionIndex
            {
                get
                {
                    return fractionIndex;
                }
                set
                {
                    fractionIndex = value;
                }
            }

            public int DecSepIndex2
            {
                get
                {
                    return decSepIndex2;
                }
                set
                {
                    decSepIndex2 = value;
                }
            }
            public int DecSepIndex
            {
                get
                {
                    return decSepIndex;
                }
                set
                {
                    decSepIndex = value;
                }
            }
            public bool HasGroupSep2
            {
                get
                {
                    return hasGroupSep2;
                }
                set
                {
                    hasGroupSep2 = value;
                }
            }
            public bool HasGroupSep
            {
                get
                {
                    return hasGroupSep;
                }
                set
                {
                    hasGroupSep = value;
                }
            }
            public StringBuilder Pattern
            {
                get
                {
                    return pattern;
                }
                set
                {
                    pattern = value;
                }
            }

            public BitArray AmpmBits
            {
                get { return ampmBits; }
                set { ampmBits = value; }
            }

            public BitArray GeneralBits
            {
                get { return generalBits; }
                set { generalBits = value; }
            }
            public bool isGeneralUsed(int i)
            {
                return (generalBits != null && generalBits.Get(i));
            }

            public bool isAmpmUsed(int i)
            {
                return (ampmBits != null && ampmBits.Get(i));
            }

            public ArrayList Nodes
            {
                get
                {
                    return nodes;
                }
                set
                {
                    nodes = value;
                }
            }

            public DigitDecorateCondition Nc
            {
                get
                {
                    return nc;
                }
                set
                {
                    nc = value;
                }
            }

            public ColorCondition Cc
            {
                get
                {
                    return cc;
                }
                set
                {
                    cc = value;
                }
            }

            public LanguageCondition Lc
            {
                get
                {
                    return lc;
                }
                set
                {
                    lc = value;
                }
            }

            public SimpleFormat SimpleFormat
            {
                get
                {
                    return simpleFormat;
                }
                set
                {
                    simpleFormat = value;
                }
            }

            public int FormatType
            {
                get
                {
                    return formatType;
                }
                set
                {
                    formatType = value;
                }
            }
            public string NumberFormatParaObject
            {
                get
                {
                    return numberFormatParaObject;
                }
                set
                {
                    numberFormatParaObject = value;
                }
            }
        }

    }
}
