/*
 * Parses a spreadsheet-style formula string into a postfix node list held in _nodeQueue, which
 * GetExpr then wraps in an Expr. Parse resets state through Init and drives a recursive-descent
 * chain Statement, AndExpression, Expression, Term, Power, Percent, Unary, Factor. Each level
 * parses its operands first and then appends its operator, so '1+2*3' yields 1, 2, 3, MULTIPLY,
 * PLUS. Factor pulls tokens through Advance. Lex and Ident scan characters and, for cell, row and
 * column shapes, leave the decoded position in _row, _col, _absRow and _absCol, which ParseCell
 * must read before the next Advance overwrites them. Names, functions and cell blocks are resolved
 * against the owning sheet while parsing, and a caught syntax error becomes an error constant
 * appended to the queue.
 */
using System;
using System.Text;
using System.Collections;
using System.Globalization;
using Kingdee.BOS.SyveDor.Model;
using Kingdee.BOS.SyveDor.Util;

namespace Kingdee.BOS.SyveDor.Expr
{
    public class Parser
    {
        /// <summary>
        /// Maps each 7-bit character to a token so Lex can return single-character operators and
        /// skip blanks without entering its switch; characters that need lookahead stay UNKNOWN.
        /// </summary>
        private static long[] _quickTokens;
        /// <summary>
        /// Output of a parse in postfix order, with LP/RP and PARAMETERMARK markers kept in place;
        /// cleared by Init, Parse and Clear.
        /// </summary>
        private ArrayList _nodeQueue;
        private string _formula;
        private int _formulaLength;
        /// <summary>
        /// Token bit flags tested with Meet for one exact token or TouchToken for any of several
        /// OR-ed tokens.
        /// </summary>
        private long _currentToken;
        /// <summary>
        /// Start and length of the current token in _formula; Lex resumes scanning at their sum, so
        /// both must stay consistent after every Advance.
        /// </summary>
        private int _currentTokenPos;
        private int _currentTokenLength;
        private ICalculable _formulaOwner;
        /// <summary>
        /// Set to true in the constructor and not assigned anywhere else in this class, so the
        /// sheet, cell, row and column branches are always live here.
        /// </summary>
        private bool _supportSheet;
        /// <summary>
        /// Set by Function while parsing the arguments of a function whose overloads need range
        /// parameters; ParseCell then flags single-sheet blocks with Param_Range.
        /// </summary>
        private bool _bNeedRangeParams;
        /// <summary>
        /// True while parsing function arguments, so a comma ends the current Statement instead of
        /// building an array; saved and restored around nested calls.
        /// </summary>
        private bool _bParseParams;
        private bool _bA1Style;
        /// <summary>
        /// Scratch results of IsCell, IsRow and IsColumn: zero-based row and column plus their
        /// absolute flags, read by ParseCell right after the token is lexed.
        /// </summary>
        private int _row;
        private int _col;
        private bool _absRow;
        private bool _absCol;
        /// <summary>
        /// Passed to Expr by GetExpr; reset at the start of each Parse and set in both catch
        /// blocks.
        /// </summary>
        private bool _isSyntaxError;

        /// <summary>
        /// Starts every 7-bit entry as UNKNOWN, then overrides only the operators that are complete
        /// in one character and the four whitespace characters.
        /// </summary>
        static Parser()
        {
            _quickTokens = new long[128];
            for (int ch = 0; ch < 128; ch++)
            {
                _quickTokens[ch] = Token.UNKNOWN;
            }
            _quickTokens['+'] = Token.PLUS;
            _quickTokens['-'] = Token.SUBTRACT;
            _quickTokens['*'] = Token.MULTIPLY;
            _quickTokens['('] = Token.LP;
            _quickTokens[')'] = Token.RP;
            _quickTokens[','] = Token.COMMA;
            _quickTokens['%'] = Token.PERCENT;
            _quickTokens['^'] = Token.POWER;
            _quickTokens['&'] = Token.STRCAT;
            _quickTokens[':'] = Token.COLON;
            _quickTokens['='] = Token.EQUAL;
            _quickTokens['!'] = Token.NOT;
            _quickTokens[' '] = Token.BLANK;
            _quickTokens['\t'] = Token.BLANK;
            _quickTokens['\n'] = Token.BLANK;
            _quickTokens['\r'] = Token.BLANK;
        }

        /// <summary>
        /// The queue must exist before Init, because Init clears it; Init with null leaves the
        /// parser at end of input.
        /// </summary>
        public Parser(bool bA1Style)
        {
            _supportSheet = true;
            _bA1Style = bA1Style;
            _nodeQueue = new ArrayList(20);
            Init(null, null);
        }

        public bool IsA1Style
        {
            get { return _bA1Style; }
            set { _bA1Style = value; }
        }

        /// <summary>
        /// Skips one leading '=' so '=1+2' and '1+2' parse alike. A non-empty formula starts as
        /// BEGIN with length 0, so the first Lex scans from the start position; null or empty
        /// starts at EOI. A formula of just '=' becomes EOI on the first Advance.
        /// </summary>
        private long Init(ICalculable formulaOwner, string formula)
        {
            _nodeQueue.Clear();
            _formula = formula;
            _formulaOwner = formulaOwner;
            _currentTokenPos = ((formula != null && formula.Length > 0 && formula[0] == '=') ? 1 : 0);
            _currentTokenLength = 0;
            if ((_formula == null) || _formula == "")
            {
                _formulaLength = 0;
                _currentToken = Token.EOI;
            }
            else
            {
                _formulaLength = _formula.Length;
                _currentToken = Token.BEGIN;
            }
            return _currentToken;
        }

        public void Clear()
        {
            _formulaOwner = null;
            this._nodeQueue.Clear();
        }

        /// <summary>
        /// Returns true when a full statement was parsed, false when the input is null, empty or
        /// only '=', and the error Variant when parsing failed. Nodes queued before the failure
        /// stay in front of the error constant.
        /// </summary>
        public object Parse(ICalculable formulaOwner, string formula)
        {
            Init(formulaOwner, formula);
            object rval = false;
            try
            {
                _isSyntaxError = false;
                _bNeedRangeParams = false;
                _bParseParams = false;
                this._nodeQueue.Clear();
                // Loads the first real token; BEGIN is only a placeholder for Lex to start from.
                Advance();
                if(!Meet(Token.EOI))
                {
                    Statement();
                    // Anything left after a complete Statement, such as the ')' in '1)', is
                    // reported with the leftover word.
                    if (!Meet(Token.EOI))
                        ExprErr.goError(ExprErr.OverEnd, GetCurrentWord());
                    rval = true;
                }
            }
            catch (SyntaxErrorException e)
            {
                // The error is stored both as the return value and as a constant node, so an Expr
                // built from the queue carries it too.
                _isSyntaxError = true;
                Variant errorValue = new Variant(e, 13);
                _nodeQueue.Add(new ExprConst(errorValue));
                rval = errorValue;
            }
            catch (Exception e)
            {
                // Any other exception is wrapped as a BadValue syntax error so callers see a
                // single error form.
                _isSyntaxError = true;
                Variant errorValue = new Variant(new SyntaxErrorException(ExprErr.BadValue,e), 13);
                _nodeQueue.Add(new ExprConst(errorValue));
                rval = errorValue;
            }
            return rval;
        }

        /// <summary>
        /// Builds its Expr from the current queue, so call it after Parse and before another Parse
        /// or Clear resets the queue.
        /// </summary>
        public Expr GetExpr()
        {
            return new Expr(this._nodeQueue, _isSyntaxError);
        }

       
        /**
         * Statement: AndExpression {(= | <> | < | <= | > | >=) AndExpression} continuous
         * AndExpression: Expression {& Expression} continuous
         * Expression: Term {(+ | -) Term} counter
         * Term: Power {(* | /) Power} counter
         * Power: Percent {^ Percent} counter
         * Percent: Unary {%} counter
         * Unary: {(+ | -)} Factor
         * Factor: (ID|SHEET~ID) params 公共方法和用户扩展方法／项目属性／表达式／自定义函数，按虚拟机模式执行
         *         | SHEET~(CELL|Row|Column)
         *         | INTEGER [: Row |: INTEGER]
         *         | FLOAT
         *         | LP Statement RP
         *         | STRING
         * params: LP [Statement {, Statement}] RP
         */
        /// <summary>
        /// 处理一个表达式:Expression {({= | <> | < | <= | > | >=} Expression}，这个以Expression开头！
        /// </summary>
        public void Statement()
        {
            // Counts comma-separated items at this level; 'a,b,c' outside function arguments
            // queues a, COMMA, b, COMMA, c and then ExprArray with 3.
            int parmCount = 1;
            AndExpression();
            // A comma continues the loop only outside function arguments; inside them Params
            // consumes it.
            while (TouchToken(Token.RELOP|Token.EQUAL)||(TouchToken(Token.COMMA)&&(!_bParseParams)))
            {
                // Saves the operator's position and length before Advance overwrites them, because
                // comparison operators are told apart by their raw characters.
                long mainOp = _currentToken;
                int currentTokenPos = _currentTokenPos;
                int currentTokenLength = _currentTokenLength;
                Advance();
                if (mainOp == Token.COMMA)
                {
                    _nodeQueue.Add(ExprOperator.COMMA);
                    AndExpression();
                    parmCount++;
                }
                else
                {
                    AndExpression();
                    // One RELOP token covers all comparisons: '>' with length 1 is G, '>=' is GE;
                    // for '<', length 1 is L, '<=' is LE and '<>' is NE because its second
                    // character is not '='.
                    if (mainOp == Token.EQUAL)
                        _nodeQueue.Add(ExprOperator.EQUAL);
                    else if (_formula[currentTokenPos] == '>')
                        if (currentTokenLength == 1)
                            _nodeQueue.Add(ExprOperator.G);
                        else
                            _nodeQueue.Add(ExprOperator.GE);
                    else
                        if (currentTokenLength == 1)
                            _nodeQueue.Add(ExprOperator.L);
                        else if (_formula[currentTokenPos + 1] == '=')
                            _nodeQueue.Add(ExprOperator.LE);
                        else
                            _nodeQueue.Add(ExprOperator.NE);
                }
            }
            // A single item leaves no array node, so a plain expression is not wrapped.
            if (parmCount > 1)
            {
                _nodeQueue.Add(ExprArray.GetInstance(parmCount));
            }
        }

        /// <summary>
        /// 处理一个自治的Expression表达式:Expression {& Expression} 这个以Expression开头
        /// </summary>
        private void AndExpression()
        {
            // Concatenation binds looser than + and -, so 'a&b+c' queues a, b, c, PLUS, STRCAT.
            Expression();
            while(Meet(Token.STRCAT))
            {
                Advance();
                Expression();
                _nodeQueue.Add(ExprOperator.STRCAT);
            }
        }

        /// <summary>
        /// 处理一个自治的Expression表达式:Term {(+ | -) Term} 这个以Term开头
        /// </summary>
        private void Expression()
        {
            // Left-associative: '5-2-1' queues 5, 2, MINUS, 1, MINUS, which means (5-2)-1.
            Term();

            while (TouchToken(Token.PLUS|Token.SUBTRACT))
            {
                long mainOp = _currentToken;
                Advance();
                Term();
                if (mainOp == Token.PLUS)
                    _nodeQueue.Add(ExprOperator.PLUS);
                else
                    _nodeQueue.Add(ExprOperator.MINUS);
            }
        }

        /// <summary>
        /// 处理一个自治的Term表达式:Power {(* | /) Power} 这个以Power开头
        /// </summary>
        private void Term()
        {
            // Multiplication and division bind tighter than + and - because each Term is parsed
            // inside Expression.
            Power();
            while (TouchToken(Token.MULTIPLY|Token.DIVIDE))
            {
                long mainOp = _currentToken;
                Advance();
                Power();
                if (mainOp == Token.MULTIPLY)
                    _nodeQueue.Add(ExprOperator.MULTIPLY);
                else
                    _nodeQueue.Add(ExprOperator.DIVIDE);
            }
        }

        /// <summary>
        /// 处理一个自治的Power表达式:Percent {^ Percent} 这个以Percent开头
        /// </summary>
        private void Power()
        {
            // Also left-associative: '2^3^2' queues 2, 3, POWER, 2, POWER, so it means (2^3)^2.
            Percent();
            while (Meet(Token.POWER))
            {
                Advance();
                Percent();
                _nodeQueue.Add(ExprOperator.POWER);
            }
        }

        /// <summary>
        /// 处理一个自治的Percent表达式:Unary {%} 这个以Unary开头
        /// </summary>
        private void Percent()
        {
            // Each trailing '%' appends one PERCENT after its operand, so '50%%' queues 50,
            // PERCENT, PERCENT.
            Unary();
            while (Meet(Token.PERCENT))
            {
                Advance();
                _nodeQueue.Add(ExprOperator.PERCENT);
            }
        }

        /// <summary>
        /// 处理一个自治的Unary表达式:{(+ | -)} Factor 这个以(+ | -)或Factor开头
        /// </summary>
        private void Unary()
        {
            // Signs are folded into one flag: '--5' cancels to no NEG, '-+-5' also cancels.
            // Because Unary sits below Power, '-2^2' queues 2, NEG, 2, POWER.
            bool isNegate = false;
            while (TouchToken(Token.PLUS|Token.SUBTRACT))
            {
                if (Meet(Token.SUBTRACT))
                    isNegate = !isNegate;
                Advance ();
            }
            
            // NEG is appended after the operand to keep postfix order.
            Factor();
            if (isNegate)
                _nodeQueue.Add(ExprOperator.NEG);
        }

        /// <summary>
        /// 处理一个自治的Factor表达式:ID SHEET~(ID|CELL|Row|Column)
        /// | INTEGER [: Row |: INTEGER]
        /// | FLOAT
        /// | LP Statement RP
        /// | STRING
        /// 这个可以是ID SHEET~(CELL|Row|Column),INTEGER,FLOAT,(,STRING);
        /// </summary>
        private void Factor()
        {
            // A bare word is a function call when '(' follows, otherwise a name looked up on the
            // owner's sheet.
            if (Meet(Token.ID))
            {
                string id = GetCurrentWord();
                Advance();
                if (Meet(Token.LP))
                    Function(id);
                else
                {
                    if (_supportSheet)
                    {
                        KDSheet sheet = _formulaOwner.GetSheet();
                        // When the name is unknown, an undefined named object is inserted into the
                        // workbook's name list so the formula can still refer to it.
                        NamedObjectNode name = sheet.GetNamedObject(id, true);
                        if (name == null)
                        {
                            GARTEDORWorkBook wb = sheet.Book;
                            name = (NamedObjectNode)InnerHelper.GetNames(wb).Insert(NamedObjectNode.CreateUndefinedNamedObject(id, wb, null));
                        }
                        // The node queued is the one returned by setDependent, not necessarily the
                        // lookup result.
                        _nodeQueue.Add(InnerHelper.setDependent(sheet, _formulaOwner, name));
                    }
                    else
                        ExprErr.goError(ExprErr.BadID, id);
                }
            }
            else if (TouchToken(Token.CELL | Token.ROW | Token.COLUMN))
            {
                ParseCell(null, null);
            }
            else if (Meet(Token.SHEET))
            {
                // Handles 'Sheet1!A1', 'Sheet1:Sheet3!A1' and quoted forms; sheet and sheetEnd
                // name the first and last sheet of the reference.
                KDSheet sheet = null, sheetEnd = null;
                KDSheet currentSheet = _formulaOwner.GetSheet();
                bool isSingleSheet = true;
                string s = GetCurrentWord();
                // A quoted token may hold a whole range: ''S1:S3'' splits at the colon into two
                // sheets, while a colon at index 0 reports a missing sheet.
                if (s[0] == '\'')
                {
                    s = GetSheetName(s);
                    int iColon = s.IndexOf(':');
                    if (iColon < 0)
                        sheet = currentSheet.GetSheetByName(s);
                    else if (iColon > 0)
                    {
                        sheet = currentSheet.GetSheetByName(s.Substring(0, iColon));
                        sheetEnd = currentSheet.GetSheetByName(s.Substring(iColon + 1));
                        isSingleSheet = false;
                    }
                    else
                        ExprErr.goError(ExprErr.Need, "Sheet");
                }
                else
                    sheet = currentSheet.GetSheetByName(s);
                Advance();
                // An unquoted range arrives as SHEET, COLON, SHEET tokens, since Lex returns SHEET
                // for a word followed by ':' that is not a cell; a single sheet ends at itself.
                if (isSingleSheet)
                {
                    sheetEnd = sheet;
                    if (Meet(Token.COLON))
                    {
                        Advance();
                        if (!Meet(Token.SHEET))
                            ExprErr.goError(ExprErr.Need, "Sheet");
                        sheetEnd = currentSheet.GetSheetByName(GetSheetName(GetCurrentWord()));
                        Advance();
                    }
                }
                // A sheet reference must be followed by '!' before the cell, row, column or name.
                if (!Meet(Token.NOT))
                    ExprErr.goError(ExprErr.Need, "!");
                Advance();
                if (TouchToken(Token.ID))
                {
                    // A name is looked up on one sheet only, so a multi-sheet range in front of a
                    // name is reported as a syntax error.
                    if (sheet != sheetEnd)
                        ExprErr.goError(ExprErr.Syntax, sheet.SheetName + ":" + sheetEnd.SheetName);
                    string id = GetCurrentWord();
                    // Unlike the bare-name path, the lookup passes false and an unknown name is
                    // inserted into the sheet's own name list.
                    NamedObjectNode node = sheet.GetNamedObject(id, false);
                    if (node == null)
                    {
                        GARTEDORWorkBook wb = sheet.Book;
                        node = (NamedObjectNode)InnerHelper.GetNames(sheet).Insert(NamedObjectNode.CreateUndefinedNamedObject(id, wb, sheet));
                    }
                    // setDependent is applied only to visible named objects; others are queued as
                    // they are.
                    if (node.IsVisible())
                        node = InnerHelper.setDependent(sheet, _formulaOwner, node);
                    _nodeQueue.Add(node);
                    Advance();
                }
                else if (TouchToken(Token.CELL | Token.ROW | Token.COLUMN))
                {
                    ParseCell(sheet, sheetEnd);
                }
                else
                {
                    ExprErr.goError(ExprErr.Need, "Cell");
                    ParseCell(sheet, sheetEnd);
                }
            }
            else if (TouchToken(Token.FLOAT | Token.INTEGER))
            {
                // FLOAT and INTEGER tokens take different parse paths in IdentifyNumber; a failed
                // parse still queues a constant, holding the error.
                Variant value = IdentifyNumber(GetCurrentWord(), _currentToken == Token.FLOAT);
                _nodeQueue.Add(ExprConst.Buffer.GetInstance(new ExprConst(value)));
                Advance();
            }
            else if (Meet(Token.LP))
            {
                // Parentheses stay in the queue as LP and RP markers around the postfix of the
                // inner statement.
                _nodeQueue.Add(ExprOperator.LP);
                Advance();
                Statement();
                if (!Meet(Token.RP))
                    ExprErr.goError(ExprErr.Need, ")");
                _nodeQueue.Add(ExprOperator.RP);
                Advance();
            }
            else if (Meet(Token.STRING))
            {
                // The token still includes its quotes here; ParseString strips them and resolves
                // backslashes.
                Variant value = new Variant(ParseString(), 10);
                _nodeQueue.Add(ExprConst.Buffer.GetInstance(new ExprConst(value)));
                Advance();
            }
            else
                ExprErr.goError(ExprErr.NoOperand, GetCurrentWord());
        }

        /// <summary>
        /// Looks up every overload registered under the name, parses the arguments, then picks the
        /// overload matching the argument count.
        /// </summary>
        private void Function(string funcName)
        {
            FunctionManager funcMgr = InnerHelper.getDeps(_formulaOwner.GetSheet()).GetFunctionManager();
            ExprMethod[] funcList = funcMgr.GetFuncList(funcName);
            if (funcList != null)
            {
                bool oldNeedRangeParams = _bNeedRangeParams;
                if(funcList.Length>1)
                {
                    // Only entries after index 0 are checked; the first one found needing range
                    // parameters turns the flag on for all arguments of this call.
                    for (int i = 1; i < funcList.Length; i++)
                    {
                        ExprMethod deps = funcList[i];
                        if (deps != null && deps.IsNeedRangeParams)
                        {
                            _bNeedRangeParams = true;
                            break;
                        }
                    }
                }
                // The old flag is restored right after, so a nested call inside the arguments does
                // not leak its setting outward.
                int paramCount = Params();
                _bNeedRangeParams = oldNeedRangeParams;
                
                // With no overload for the count, the ParamCount error reports the count, such as
                // '3' for F(1,2,3).
                ExprMethod method = funcMgr.GetExprMethod(funcList, paramCount);
                if (method == null)
                    ExprErr.goError(ExprErr.ParamCount, paramCount.ToString());
                // For a variable-argument method an ExprArray node with the count goes before the
                // method node, so 'F(1,2)' queues LP, PARAMETERMARK, 1, 2, RP, ExprArray(2), F.
                if (method.IsVarietyParams)
                    _nodeQueue.Add(ExprArray.GetInstance(paramCount));
                _nodeQueue.Add(method);
            }
            else
                ExprErr.goError(ExprErr.BadFunction, funcName);
        }

        /// <summary>
        /// Returns the number of arguments, counting empty ones; 'F()' queues LP, RP and returns 0.
        /// </summary>
        private int Params()
        {
            if (!Meet(Token.LP))
                ExprErr.goError(ExprErr.Need, "(");
            _nodeQueue.Add(ExprOperator.LP);
            Advance();
            int paramCount = 0;
            if (!Meet(Token.RP))
            {
                // Arguments are parsed with _bParseParams set so each comma ends one Statement and
                // returns here.
                bool oldParseParams = _bParseParams;
                _bParseParams = true;
                // The mark position is taken before the first argument so PARAMETERMARK can be
                // inserted in front of all argument nodes, and only when there are two or more.
                int markQueuePos = _nodeQueue.Count;
                paramCount += Param();
                while (Meet(Token.COMMA))
                {
                    Advance();
                    paramCount += Param();
                }
                if (paramCount > 1)
                    _nodeQueue.Insert(markQueuePos, ExprOperator.PARAMETERMARK);
                _bParseParams = oldParseParams;
            }
            if (!Meet(Token.RP))
                ExprErr.goError(ExprErr.Need, ")");
            _nodeQueue.Add(ExprOperator.RP);
            Advance();
            return paramCount;
        }

        /// <summary>
        /// An argument may be empty: in 'F(1,,3)' the middle Param meets a comma where an operand
        /// should be, queues DEFAULT_PARAM and still counts 1, giving 3 in total.
        /// </summary>
        private int Param()
        {
            int parmCount = 0;
            try
            {
                Statement();
                parmCount = 1;
            }
            catch (SyntaxErrorException e)
            {
                // Only a missing-operand error followed directly by ',' or ')' counts as an empty
                // argument; any other error is rethrown unchanged.
                if (e.getErrorCode() != ExprErr.NoOperand)
                    throw e;
                if (TouchToken(Token.COMMA | Token.RP))
                {
                    _nodeQueue.Add(ExprConst.DEFAULT_PARAM);
                    parmCount = 1;
                }
                else
                    throw e;
            }
            return parmCount;
        }

        /// <summary>
        /// 要么是12或是12.3或是12.3E-5
        /// </summary>
        /// <param name="numberString"></param>
        /// <param name="isFloat"></param>
        /// <returns></returns>
        private Variant IdentifyNumber(string numberString, bool isFloat)
        {
            // Returns an error Variant instead of throwing, so a bad number becomes an error
            // constant in the queue, not a parse failure.
            try
            {
                if (isFloat)
                {
                    // NumberStyles.Float with the invariant culture accepts '.' and exponents, so
                    // '12.3E-5' parses as 0.000123 whatever the current culture.
                    return new Variant(decimal.Parse(numberString, NumberStyles.Float, CultureInfo.InvariantCulture), 9);
                }
                else
                {
                    // Integers use decimal.Parse with the current culture's defaults; a digit run
                    // beyond decimal's range overflows and lands in the catch.
                    return new Variant(decimal.Parse(numberString), 9);
                }
            }
            catch (Exception e)
            {
                return new Variant(e, 13);
            }
        }

        /// <summary>
        /// Removes the first and last character when the name starts with a quote: ''Sheet 1''
        /// becomes 'Sheet 1'; unquoted names are returned as they are.
        /// </summary>
        private string GetSheetName(string sheetName)
        {
            if (sheetName[0] == '\'')
                sheetName = sheetName.Substring(1, sheetName.Length - 2);
            return sheetName;
        }

        /// <summary>
        /// Copies the text between the quotes; a backslash makes the next character literal, so
        /// '\\' gives one backslash and '\"' gives a quote.
        /// </summary>
        private string ParseString()
        {
            bool bSubSequence = false;
            StringBuilder strBuf = new StringBuilder(_currentTokenLength - 2);
            for (int i = _currentTokenPos + 1, endPos = _currentTokenPos + 1 + _currentTokenLength - 2; i < endPos; i++)
            {
                char ch = _formula[i];
                // A single backslash is dropped and only sets the flag; a second one in a row is
                // appended and clears it.
                if (ch == '\\')
                {
                    if (bSubSequence)
                    {
                        strBuf.Append(ch);
                        bSubSequence = false;
                    }
                    else
                        bSubSequence = true;
                }
                else
                    strBuf.Append(ch);
            }
            return strBuf.ToString();
        }

        /// <summary>
        /// Builds a block from the token just lexed and, after a colon, the next one. A null sheet
        /// means the owner's sheet for both ends, and distinct sheets produce a 3D block.
        /// </summary>
        private void ParseCell(KDSheet sheet, KDSheet sheet2)
        {
            // Unqualified references such as 'A1' always resolve on the owner's sheet.
            if (sheet == null)
                sheet = sheet2 = _formulaOwner.GetSheet();
            int r1, c1, r2, c2;
            bool absR1 = true, absC1 = true;
            bool absR2 = true, absC2 = true;
            // 'B2:C4' in A1 style gives rows 1 to 3 and columns 1 to 2, zero-based; a single cell
            // uses the same corner twice.
            if (Meet(Token.CELL))
            {
                r2 = r1 = _row;
                c2 = c1 = _col;
                absR2 = absR1 = _absRow;
                absC2 = absC1 = _absCol;
                Advance();
                if (Meet(Token.COLON))
                {
                    Advance();
                    if (!Meet(Token.CELL))
                        ExprErr.goError(ExprErr.Need, "Cell");
                    r2 = _row;
                    c2 = _col;
                    absR2 = _absRow;
                    absC2 = _absCol;
                    Advance();
                }
            }
            else if (Meet(Token.ROW))
            {
                // IsRow is rerun from the token start to reset _row and the length, because Ident
                // may have measured a longer token when it checked the text after the colon.
                if (!IsRow(_currentTokenPos))
                    ExprErr.goError(ExprErr.Need, "Row");
                r1 = _row;
                absR1 = _absRow;
                Advance();
                if (Meet(Token.COLON))
                {
                    Advance();
                    if (!IsRow(_currentTokenPos))
                        ExprErr.goError(ExprErr.Need, "Row");
                    r2 = _row;
                    absR2 = _absRow;
                    Advance();
                }
                else
                {
                    // A1 style requires a row range such as '1:3'; a lone row is allowed only in
                    // R1C1 style, where 'R3' alone means a whole row.
                    if (_bA1Style)
                        ExprErr.goError(ExprErr.Need, "Row");
                    r2 = r1;
                    absR2 = absR1;
                }
                // A row reference spans every column from 0 to COL_MAX, with both column ends
                // relative.
                c1 = 0;
                c2 = KDSheet.COL_MAX;
                absC1 = absC2 = false;
            }
            else
            {
                if (!IsColumn(_currentTokenPos))
                    ExprErr.goError(ExprErr.Need, "Column");
                c1 = _col;
                absC1 = _absCol;
                Advance();
                if (Meet(Token.COLON))
                {
                    Advance();
                    if (!IsColumn(_currentTokenPos))
                        ExprErr.goError(ExprErr.Need, "Column");
                    c2 = _col;
                    absC2 = _absCol;
                    Advance();
                }
                else
                {
                    if (_bA1Style)
                        ExprErr.goError(ExprErr.Need, "Column");
                    c2 = c1;
                    absC2 = absC1;
                }
                r1 = 0;
                r2 = KDSheet.ROW_MAX;
                absR1 = absR2 = false;
            }
            // A disposed sheet adds no node for this reference.
            if (!sheet.IsDisposed())
            {
                CellBlockNode block;
                // The four absolute flags are packed into one value for the block factory.
                int absFlag = CellBlockNode.GetAbsFlags(absR1, absC1, absR2, absC2);
                if (sheet == sheet2)
                {
                    block = CellBlockNode.GetNewBlock(sheet, r1, c1, r2, c2, absFlag);
                    // Only single-sheet blocks get Param_Range; the 3D branch does not set it.
                    if (_bNeedRangeParams)
                        block.SetFlag(CellBlockNode.Param_Range, true);
                    block = InnerHelper.setDependent(sheet, this._formulaOwner, block);
                }
                else
                {
                    // A sheet range registers its dependency on the workbook rather than on one
                    // sheet.
                    CellBlock3DNode block3D = CellBlock3DNode.getNewBlock(sheet, sheet2, r1, c1, r2, c2, absFlag);
                    block = (CellBlock3DNode)InnerHelper.setDependent(sheet.Book, this._formulaOwner, block3D);
                }
                _nodeQueue.Add(block);
            }
        }

        #region Lex 词法分析

        /// <summary>
        /// Exact match on one token; TouchToken is the bitmask test for several.
        /// </summary>
        public bool Meet(long token)
        {
            return _currentToken == token;
        }

        /// <summary>
        /// Replaces the current token; callers must read GetCurrentWord, _row and _col before
        /// calling this.
        /// </summary>
        public void Advance()
        {
            _currentToken = Lex();
        }

        /// <summary>
        /// Scans from the end of the previous token, skipping blanks and comments, and sets
        /// _currentTokenPos and _currentTokenLength for the token it returns; end of input returns
        /// EOI.
        /// </summary>
        private long Lex()
        {

            // Every iteration first assumes a one-character token at pos; the longer cases below
            // extend the length.
            for (int pos = _currentTokenPos + _currentTokenLength; pos < _formulaLength; pos++)
            {
                _currentTokenPos = pos;
                _currentTokenLength = 1;
                char ch = _formula[pos];
                if (ch < 128 && ch >= 0)
                {
                    // Table hits return at once and blanks continue the scan; other 7-bit
                    // characters fall through to the switch.
                    long token = _quickTokens[ch];
                    if (token > Token.UNKNOWN)
                        return token;
                    else if (token == Token.BLANK)
                        continue;
                }
                switch (ch)
                {
                    // A double-quoted string token includes both quotes; reaching the end before
                    // the closing quote reports a missing '"'.
                    case '"':
                        do
                        {
                            pos++;
                            if (pos >= _formulaLength)
                            {
                                ch = '\0';
                                break;
                            }
                            ch = _formula[pos];
                            // A quote preceded by a backslash is escaped: the scan jumps to the
                            // character after it, so 'a\"b' continues past the inner quote.
                            if (ch == '"' && (pos > 0) && GetChar(pos - 1) == '\\')
                            {
                                ch = GetChar(++pos);
                            }
                        }
                        while (ch != '"');
                        if (ch == '"')
                            pos++;
                        else
                            ExprErr.goError(ExprErr.Need, "\"");
                        _currentTokenLength = pos - _currentTokenPos;
                        return Token.STRING;
                    // A quoted sheet name must have at least one character between the quotes, so
                    // '''' is rejected.
                    case '\'':
                        do
                        {
                            pos++;
                            if (pos >= _formulaLength)
                            {
                                ch = '\0';
                                break;
                            }
                            ch = _formula[pos];
                        } while (ch != '\'');
                        if (ch == '\'')
                            pos++;
                        else
                            ExprErr.goError(ExprErr.Need, "\'");
                        _currentTokenLength = pos - _currentTokenPos;
                        // A length above 2 means at least one character between the quotes.
                        if (_supportSheet && _currentTokenLength > 2)
                            return Token.SHEET;
                        ExprErr.goError(ExprErr.Need, "'SheetName'");
                        break;
                    case '.':
                        // '.5' starts a number; a '.' not followed by a digit is a DOT token.
                        if (char.IsDigit(GetChar(pos + 1)))
                        {
                            return Ident(pos);
                        }
                        else
                            return Token.DOT;
                    // '>' and '>=' share RELOP; the length of 1 or 2 lets Statement tell them
                    // apart.
                    case '>':
                        if (GetChar(pos + 1) == '=')
                            _currentTokenLength++;
                        return Token.RELOP;
                    // '<', '<=' and '<>' also share RELOP with length 1 or 2.
                    case '<':
                        ch = GetChar(pos + 1);
                        if (ch == '=' || ch == '>')
                            _currentTokenLength++;
                        return Token.RELOP;
                    case '/':
                        ch = GetChar(pos + 1);
                        if (ch == '*')
                        {
                            pos++;
                            do
                            {
                                pos++;
                                if (pos >= _formulaLength)
                                {
                                    ch = '\0';
                                    break;
                                }
                                ch = _formula[pos];
                                if (ch == '*')
                                {
                                    ch = GetChar(pos + 1);
                                    if (ch == '/')
                                    {
                                        pos++;
                                        break;
                                    }
                                }
                            } while (true);
                            if (ch != '/')
                                ExprErr.goError(ExprErr.Need, "*" + "/");
                        }
                        else if (ch == '/')
                        {
                            // A line comment runs to the next CR or LF or to the end, where
                            // GetChar returns '\0' and the loop stops.
                            do
                            {
                                ch = GetChar(++pos);
                                if (ch == '\r' || ch == '\n')
                                {
                                    break;
                                }
                            } while (pos < _formulaLength);
                        }
                        else
                            return Token.DIVIDE;
                        // Leaving the switch after a comment lets the for loop resume scanning at
                        // the next character.
                        break;
                    // A bracketed name such as [x] is an ID that includes the brackets.
                    // GetCurrentWord strips the leading '[' and the closing ']'.
                    case '[':
                        do
                        {
                            pos++;
                            if (pos >= _formulaLength)
                            {
                                ch = '\0';
                                break;
                            }
                            ch = _formula[pos];
                        } while (ch != ']');
                        if (ch == ']')
                            pos++;
                        else
                            ExprErr.goError(ExprErr.Need, "]");
                        _currentTokenLength = pos - _currentTokenPos;
                        return Token.ID;
                    default:
                        return Ident(pos);
                }
            }
            return Token.EOI;
        }

        /// <summary>
        /// Lexes a number or a word starting at pos. Numbers become INTEGER, FLOAT or ROW; words
        /// become ID, SHEET, CELL, ROW or COLUMN depending on the character that follows and on the
        /// cell tests.
        /// </summary>
        private long Ident(int pos)
        {
            char ch = GetChar(pos);
            if (char.IsDigit(ch) || ch == '.')
            {
                // A second '.' in one number, as in '1.2.3', reports TooMore with the position
                // moved to that dot.
                bool isFloat = (ch == '.');
                do
                {
                    ch = GetChar(++pos);
                    if (ch == '.')
                    {
                        if (isFloat)
                        {
                            _currentTokenPos = pos;
                            ExprErr.goError(ExprErr.TooMore, GetCurrentWord());
                        }
                        else
                            isFloat = true;
                    }
                } while (char.IsDigit(ch) || ch == '.');

                // An exponent needs at least one digit after an optional sign: '1E+5' is FLOAT,
                // while '1E+' reports ShouldBe DIGIT.
                if (ch == 'e' || ch == 'E')
                {
                    isFloat = true;
                    ch = GetChar(++pos);
                    if (ch == '-' || ch == '+')
                        ch = GetChar(++pos);
                    if (!char.IsDigit(ch))
                    {
                        _currentTokenPos = pos;
                        ExprErr.goError(ExprErr.ShouldBe, "DIGIT");
                    }
                    do
                    {
                        ch = GetChar(++pos);
                    } while (char.IsDigit(ch));
                }
                _currentTokenLength = pos - _currentTokenPos;
                if (isFloat)
                    return Token.FLOAT;
                // In A1 style '1:3' becomes ROW and IsRow measures through '3'; ParseCell later
                // rereads from '1' and lexes ':' and '3' as separate tokens.
                long token = Token.INTEGER;
                // pos is advanced past the colon before IsRow so the check starts at the second
                // row number.
                if (ch == ':' && IsRow(++pos))
                {
                    token = Token.ROW;
                }
                return token;
            }
            else if (char.IsLetterOrDigit(ch) || ch == '$' || ch == '_')
            {
                // Word characters are letters, digits, '_', '$' and any character above 0xFF, so
                // '$A$1' and non-Latin names stay in one token.
                do
                {
                    pos++;
                } while (IsFunctionChar(GetChar(pos)));
                _currentTokenLength = pos - _currentTokenPos;

                // The token length is fixed before the blanks are skipped, so 'Sheet1 !A1' still
                // yields the word 'Sheet1'.
                while (char.IsWhiteSpace(ch = GetChar(pos)))	// "Skip blanks
                    pos++;
                // A word followed by '!' is a sheet name and one followed by '(' is a function
                // name; neither is tested as a cell.
                if (ch == '!')
                {
                    if (_supportSheet)
                    {
                        return Token.SHEET;
                    }
                    ExprErr.goError(ExprErr.BadReference, "!");
                }
                else if (ch == '(')
                    return Token.ID;

                // Only here is the word tested as a cell, row or column; otherwise it is a plain
                // ID.
                if (_supportSheet)
                {
                    if (IsCell(_currentTokenPos))
                    {
                        long token = Token.CELL;
                        // For 'A1:B2' the second IsCell overwrites position, flags and length, so
                        // they are saved and restored to leave A1's values for ParseCell. If no
                        // cell follows the colon, the word is returned as SHEET, the first sheet
                        // of a range.
                        if (ch == ':')
                        {
                            int length = _currentTokenLength;
                            int row = _row;
                            int col = _col;
                            bool absRow = _absRow;
                            bool absCol = _absCol;
                            if (!IsCell(_currentTokenPos + _currentTokenLength + 1))
                                token = Token.SHEET;
                            _currentTokenLength = length;
                            _row = row;
                            _col = col;
                            _absRow = absRow;
                            _absCol = absCol;
                        }
                        return token;
                    }
                    // A non-cell word before ':' is tried as a row or column range such as 'A:C'
                    // in A1 style or 'R1:R3' in R1C1; if that fails it is SHEET.
                    if (ch == ':') //这里只判断ROW或COLUMN的范围形式：row1:row2,col1:col2
                    {
                        long token = Token.SHEET;
                        bool rowFound = IsRow(_currentTokenPos);
                        // The second check overwrites the same scratch fields, so the first end's
                        // value and length are restored afterwards.
                        if (rowFound || IsColumn(_currentTokenPos))
                        {
                            int length = _currentTokenLength;
                            int rowOrCol = (rowFound ? _row : _col);
                            bool absRowOrCol = (rowFound ? _absRow : _absCol);
                            if (rowFound)
                            {
                                if (IsRow(_currentTokenPos + _currentTokenLength + 1))
                                    token = Token.ROW;
                            }
                            else
                            {
                                if (IsColumn(_currentTokenPos + _currentTokenLength + 1))
                                    token = Token.COLUMN;
                            }
                            _currentTokenLength = length;
                            if (rowFound)
                            {
                                _row = rowOrCol;
                                _absRow = absRowOrCol;
                            }
                            else
                            {
                                _col = rowOrCol;
                                _absCol = absRowOrCol;
                            }
                        }
                        return token;
                    }
                }
                return Token.ID;
            }
            ExprErr.goError(ExprErr.BadSymbol, GetCurrentWord() + "-" + ch);
            return Token.EOI;
        }

        #region Cell处理

        /// <summary>
        /// Accepts characters above 0xFF so identifiers may use non-Latin letters.
        /// </summary>
        private bool IsFunctionChar(char ch)
        {
            return (char.IsLetterOrDigit(ch) || ch == '_' || ch == '$' || ch > 0xff);
        }

        /// <summary>
        /// Reads an A1 column with an optional '$' and returns the position after the letters, or
        /// -1. 'AB' gives 1*26+2 = 28, still 1-based; the caller subtracts one.
        /// </summary>
        private int JudgeA1Column(int pos)
        {
            char ch = GetChar(pos);
            _absCol = false;
            if (ch == '$')
            {
                _absCol = true;
                ch = GetChar(++pos);
            }

            _col = 0;
            while (char.IsLetter(ch))
            {
                _col = _col * 26 + (char.ToUpper(ch) - 'A' + 1);
                ch = GetChar(++pos);
            }
            // The limit is COL_MAX+1 because the value is still 1-based; no letters, as in '$1',
            // gives 0 and fails.
            if (_col == 0 || _col > KDSheet.COL_MAX + 1)
                return -1;
            return pos;
        }

        /// <summary>
        /// Reads an R1C1 column: 'C3' is absolute 3, 'C[-2]' is relative -2 and a bare 'C' is
        /// relative 0. Returns the position after it, or -1 when the text does not start with C or
        /// a bracket is unclosed.
        /// </summary>
        private int JudgeRCColumn(int pos)
        {
            char ch = GetChar(pos);
            switch (ch)
            {
                case 'C':
                case 'c':
                    bool bSubMinus = false, bNeedRBracket = false;
                    ch = GetChar(++pos);
                    // A digit right after 'C' means absolute; a '[' or no digits switches to
                    // relative.
                    _absCol = true;
                    if (ch == '[')
                    {
                        _absCol = false;
                        bNeedRBracket = true;
                        ch = GetChar(++pos);
                        if (ch == '-' || ch == '+')
                        {
                            bSubMinus = (ch == '-');
                            ch = GetChar(++pos);
                        }
                    }
                    _col = 0;
                    if (char.IsDigit(ch))
                    {
                        while (char.IsDigit(ch))
                        {
                            _col = _col * 10 + (ch - '0');
                            ch = GetChar(++pos);
                        }
                        if (bSubMinus)
                            _col = -_col;
                    }
                    else
                        _absCol = false;
                    if (bNeedRBracket)
                    {
                        if (ch != ']')
                            return -1;
                        pos++;
                    }
                    return pos;
            }
            return -1;
        }

        /// <summary>
        /// Reads an A1 row with an optional '$'; '$12' sets _row to 12 with the absolute flag. The
        /// limit is ROW_MAX+1 because the value is still 1-based.
        /// </summary>
        private int JudgeA1Row(int pos)
        {
            char ch = GetChar(pos);
            _absRow = false;
            if (ch == '$')
            {
                _absRow = true;
                ch = GetChar(++pos);
            }

            _row = 0;
            while (char.IsDigit(ch))
            {
                _row = _row * 10 + (ch - '0');
                ch = GetChar(++pos);
            }
            if (_row == 0 || _row > KDSheet.ROW_MAX + 1)
                return -1;
            return pos;
        }

        /// <summary>
        /// Row counterpart of JudgeRCColumn: 'R5' is absolute, 'R[1]' is relative 1 and a bare 'R'
        /// is relative 0.
        /// </summary>
        private int JudgeRCRow(int pos)
        {
            char ch = GetChar(pos);
            switch (ch)
            {
                case 'R':
                case 'r':
                    bool bSubMinus = false, bNeedRBracket = false;
                    ch = GetChar(++pos);
                    _absRow = true;
                    if (ch == '[')
                    {
                        _absRow = false;
                        bNeedRBracket = true;
                        ch = GetChar(++pos);
                        if (ch == '-' || ch == '+')
                        {
                            bSubMinus = (ch == '-');
                            ch = GetChar(++pos);
                        }
                    }
                    _row = 0;
                    if (char.IsDigit(ch))
                    {
                        while (char.IsDigit(ch))
                        {
                            _row = _row * 10 + (ch - '0');
                            ch = GetChar(++pos);
                        }
                        if (bSubMinus)
                            _row = -_row;
                    }
                    else
                        _absRow = false;
                    if (bNeedRBracket)
                    {
                        if (ch != ']')
                            return -1;
                        // Steps past the ']' so the returned position follows the bracket.
                        ch = GetChar(++pos);
                    }
                    return pos;
            }
            return -1;
        }

        /// <summary>
        /// Tests whether the text at pos is one cell reference, setting _row, _col, the absolute
        /// flags and the token length on success. 'A1' gives row 0, column 0; R1C1 'R2C3' gives row
        /// 1, column 2.
        /// </summary>
        private bool IsCell(int pos)
        {
            if (_bA1Style)
            {
                if ((pos = JudgeA1Column(pos)) < 0)
                    return false;
                if ((pos = JudgeA1Row(pos)) < 0)
                    return false;
            }
            else
            {
                if ((pos = JudgeRCRow(pos)) < 0)
                    return false;
                if ((pos = JudgeRCColumn(pos)) < 0)
                    return false;
                // In R1C1 mode a bracketed or bare R or C is relative. Adding 1 puts the value in
                // the same 1-based space as an absolute index before the common decrement below,
                // and the offset is taken from the owning cell, so R[0]C[0] resolves to that cell.
                if (!(_absRow && _absCol))
                {
                    // Relative parts need an owner; when the owner is not a cell the base stays 1,
                    // so offsets count from the sheet origin.
                    if (_formulaOwner == null)
                        ExprErr.goError(ExprErr.BadCellRef, GetCurrentWord());
                    int row = 1, col = 1;
                    bool bCell = _formulaOwner is KDCell;
                    if (bCell)
                    {
                        row += ((KDCell)_formulaOwner).Row;
                        col += ((KDCell)_formulaOwner).Col;
                    }
                    if (!_absRow)
                        _row += row; //_row只是一个临时的值，这里将它转换为其真实的位置
                    if (!_absCol)
                        _col += col;
                    // With the owner at row 4, column 2 (zero-based), 'RC' resolves to 5 and 3
                    // one-based, equal to the base, so a reference to the formula's own cell is
                    // reported as Circle.
                    if (bCell && _row == row && _col == col)
                        ExprErr.goError(ExprErr.Circle, GetCurrentWord());
                }
            }
            // The reference must end here: a following letter, digit, '$', '_' or '!' means a
            // longer word, so 'A1B' is not a cell.
            char ch = GetChar(pos);
            if (ch != '\0')
                if (char.IsLetterOrDigit(ch) || ch == '$' || ch == '_' || ch == '!')
                    return false;
            // The length is set only on success, so a failed test leaves the word length from
            // Ident.
            _currentTokenLength = pos - _currentTokenPos;
            _row--; //为了统一内部是从0开始的坐标计算，To zero
            _col--;
            return true;
        }

        /// <summary>
        /// Tests for a column alone, as used in 'A:C' or 'C2:C4'; a relative R1C1 column requires a
        /// cell owner and is offset from its column.
        /// </summary>
        private bool IsColumn(int pos)
        {

            if (_bA1Style)
            {
                if ((pos = JudgeA1Column(pos)) < 0)
                    return false;
            }
            else
            {
                if ((pos = JudgeRCColumn(pos)) < 0)
                    return false;
                // 'C[-1]' with the owner in column 4 gives -1 + 4 + 1 = 4, then 3 after the shared
                // decrement.
                if (!_absCol)
                {
                    if (!(_formulaOwner is KDCell))
                        ExprErr.goError(ExprErr.BadCellRef, GetCurrentWord());
                    _col += ((KDCell)_formulaOwner).Col + 1;
                }
            }
            char ch = GetChar(pos);
            if (ch != '\0')
                if (char.IsLetterOrDigit(ch) || ch == '$' || ch == '_' || ch == '!')
                    return false;
            _currentTokenLength = pos - _currentTokenPos;
            _col--; //为了统一内部是从0开始的坐标计算，To zero
            return true;
        }

        /// <summary>
        /// Tests for a row alone; a relative R1C1 row requires a cell owner and is offset from its
        /// row. It sets the token length on success.
        /// </summary>
        private bool IsRow(int pos)
        {

            if (_bA1Style)
            {
                if ((pos = JudgeA1Row(pos)) < 0)
                    return false;
            }
            else
            {
                if ((pos = JudgeRCRow(pos)) < 0)
                    return false;
                if (!_absRow)
                {
                    if (!(_formulaOwner is KDCell))
                        ExprErr.goError(ExprErr.BadCellRef, GetCurrentWord());
                    _row += ((KDCell)_formulaOwner).Row + 1;
                }
            }
            _currentTokenLength = pos - _currentTokenPos;
            _row--; //为了统一内部是从0开始的坐标计算，To zero
            return true;
        }

        #endregion Cell处理

        /// <summary>
        /// Returns '\0' past the end, which lets lookahead loops stop without separate length
        /// checks.
        /// </summary>
        public char GetChar(int index)
        {
            if (index >= _formulaLength)
                return '\0';
            return _formula[index];
        }

        /// <summary>
        /// Returns the text of the current token, as used in error messages and for names and
        /// numbers.
        /// </summary>
        public string GetCurrentWord()
        {
            string aString = null;
            // For bracketed IDs, Substring(pos+1, len-2) returns the inner text without the
            // brackets.
            if (_formula[_currentTokenPos] == '[')
            {
                aString = _formula.Substring(_currentTokenPos + 1, _currentTokenLength - 2);
            }
            else
            {
                aString = _formula.Substring(_currentTokenPos, _currentTokenLength);
            }
            return aString;
        }

        public int GetTokenPos()
        {
            return _currentTokenPos;
        }

        /// <summary>
        /// Bitwise test: true when the two values share any set bit.
        /// </summary>
        public bool TouchFlag(long flags, long flag)
        {
            return (flags & flag) != 0;
        }

        /// <summary>
        /// True when the current token is any of the OR-ed tokens, such as PLUS|SUBTRACT.
        /// </summary>
        public bool TouchToken(long tokens)
        {
            return TouchFlag(_currentToken, tokens);
        }
        #endregion Lex
    }
}
