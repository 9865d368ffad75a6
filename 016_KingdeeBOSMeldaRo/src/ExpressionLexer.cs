using System;
using Antlr.Runtime;

[System.CodeDom.Compiler.GeneratedCodeAttribute("ANTLR", "3.5.2")]
[System.CLSCompliant(false)]
public class ExpressionLexer : Lexer {
    public const int EOF=-1;
    public const int T__42=42;
    public const int T__43=43;
    public const int T__44=44;
    public const int AND=4;
    public const int Chinese=5;
    public const int DIV=6;
    public const int EQUALS=7;
    public const int EscapeSequence=8;
    public const int FLOAT=9;
    public const int FUNC=10;
    public const int GT=11;
    public const int GTEQ=12;
    public const int HexDigit=13;
    public const int INTEGER=14;
    public const int LINK=15;
    public const int LT=16;
    public const int LTEQ=17;
    public const int MINUS=18;
    public const int MULT=19;
    public const int NEGATE=20;
    public const int NOT=21;
    public const int NOTEQUALS=22;
    public const int OR=23;
    public const int PAR=24;
    public const int PARAM=25;
    public const int PERCENT=26;
    public const int PERCENTAGE=27;
    public const int PLUS=28;
    public const int POW=29;
    public const int RANGEREFERENCE=30;
    public const int REF=31;
    public const int REFERENCE=32;
    public const int REFRANGE=33;
    public const int SHEETRANGEREFERENCE=34;
    public const int SHEETREF=35;
    public const int SHEETREFERENCE=36;
    public const int SHEETREFRANGE=37;
    public const int STRING=38;
    public const int UnicodeEscape=39;
    public const int VAR=40;
    public const int WS=41;

    private DFA31 dfa31;

    public ExpressionLexer() {} 
    public ExpressionLexer(ICharStream input)
        : this(input, new RecognizerSharedState()) {
    }
    public ExpressionLexer(ICharStream input, RecognizerSharedState state)
        : base(input, state) {

    }
    public override string GrammarFileName { get { return "D:\\antlr\\Expression.g"; } }

    public override void EmitErrorMessage(string msg) {
        base.EmitErrorMessage(msg);
        throw new RecognitionException(msg);
    }

    // $ANTLR start "T__42"
    [GrammarRule("T__42")]
    private void mT__42() {
        int _type = T__42;
        int _channel = DefaultTokenChannel;
        Match('('); 
        state.type = _type;
        state.channel = _channel;
    }
    // $ANTLR end "T__42"

    // $ANTLR start "T__43"
    [GrammarRule("T__43")]
    private void mT__43() {
        int _type = T__43;
        int _channel = DefaultTokenChannel;
        Match(')'); 
        state.type = _type;
        state.channel = _channel;
    }
    // $ANTLR end "T__43"

    // $ANTLR start "T__44"
    [GrammarRule("T__44")]
    private void mT__44() {
        int _type = T__44;
        int _channel = DefaultTokenChannel;
        Match(','); 
        state.type = _type;
        state.channel = _channel;
    }
    // $ANTLR end "T__44"

    // $ANTLR start "LINK"
    [GrammarRule("LINK")]
    private void mLINK() {
        int _type = LINK;
        int _channel = DefaultTokenChannel;
        Match('&'); 
        state.type = _type;
        state.channel = _channel;
    }
    // $ANTLR end "LINK"

    // $ANTLR start "OR"
    [GrammarRule("OR")]
    private void mOR() {
        int _type = OR;
        int _channel = DefaultTokenChannel;
        int alt1 = 2;
        int LA1_0 = input.LA(1);

        if ( (LA1_0 == '|') ) {
            alt1 = 1;
        }
        else if ( (LA1_0 == 'o') ) {
            alt1 = 2;
        }
        else {
            NoViableAltException nvae =
                new NoViableAltException("", 1, 0, input, 1);

            throw nvae;
        }
        switch (alt1) {
            case 1 :
                {
                Match("||"); 

                }
                break;
            case 2 :
                {
                Match("or"); 

                }
                break;

        }
        state.type = _type;
        state.channel = _channel;
    }
    // $ANTLR end "OR"

    // $ANTLR start "AND"
    [GrammarRule("AND")]
    private void mAND() {
        int _type = AND;
        int _channel = DefaultTokenChannel;
        int alt2 = 2;
        int LA2_0 = input.LA(1);

        if ( (LA2_0 == '&') ) {
            alt2 = 1;
        }
        else if ( (LA2_0 == 'a') ) {
            alt2 = 2;
        }
        else {
            NoViableAltException nvae =
                new NoViableAltException("", 2, 0, input, 1);

            throw nvae;
        }
        switch (alt2) {
            case 1 :
                {
                Match("&&"); 


                }
                break;
            case 2 :
                {
                Match("and"); 


                }
                break;

        }
        state.type = _type;
        state.channel = _channel;
    }
    // $ANTLR end "AND"

    // $ANTLR start "EQUALS"
    [GrammarRule("EQUALS")]
    private void mEQUALS() {
        int _type = EQUALS;
        int _channel = DefaultTokenChannel;
        int alt3 = 2;
        int LA3_0 = input.LA(1);

        if ( (LA3_0 == '=') ) {
            int LA3_1 = input.LA(2);

            if ( (LA3_1 == '=') ) {
                alt3 = 2;
            }
            else {
                alt3 = 1;
            }
        }
        else {
            NoViableAltException nvae =
                new NoViableAltException("", 3, 0, input, 1);

            throw nvae;
        }
        switch (alt3) {
            case 1 :
                {
                Match('='); 
                }
                break;
            case 2 :
                {
                Match("=="); 


                }
                break;

        }
        state.type = _type;
        state.channel = _channel;
    }
    // $ANTLR end "EQUALS"

    // $ANTLR start "NOTEQUALS"
    [GrammarRule("NOTEQUALS")]
    private void mNOTEQUALS() {
        int _type = NOTEQUALS;
        int _channel = DefaultTokenChannel;
        int alt4 = 2;
        int LA4_0 = input.LA(1);

        if ( (LA4_0 == '!') ) {
            alt4 = 1;
        }
        else if ( (LA4_0 == '<') ) {
            alt4 = 2;
        }
        else {
            NoViableAltException nvae =
                new NoViableAltException("", 4, 0, input, 1);

            throw nvae;
        }
        switch (alt4) {
            case 1 :
                {
                Match("!="); 


                }
                break;
            case 2 :
                {
                Match("<>"); 


                }
                break;

        }
        state.type = _type;
        state.channel = _channel;
    }
    // $ANTLR end "NOTEQUALS"

    // $ANTLR start "LT"
    [GrammarRule("LT")]
    private void mLT() {
        int _type = LT;
        int _channel = DefaultTokenChannel;
        {
        Match('<'); 

        }

        state.type = _type;
        state.channel = _channel;
    }
    // $ANTLR end "LT"

    // $ANTLR start "LTEQ"
    [GrammarRule("LTEQ")]
    private void mLTEQ() {
        int _type = LTEQ;
        int _channel = DefaultTokenChannel;
        {
        Match("<="); 


        }

        state.type = _type;
        state.channel = _channel;
    }
    // $ANTLR end "LTEQ"

    // $ANTLR start "GT"
    [GrammarRule("GT")]
    private void mGT() {
        int _type = GT;
        int _channel = DefaultTokenChannel;
        {
        Match('>'); 

        }

        state.type = _type;
        state.channel = _channel;
    }
    // $ANTLR end "GT"

    // $ANTLR start "GTEQ"
    [GrammarRule("GTEQ")]
    private void mGTEQ() {
        int _type = GTEQ;
        int _channel = DefaultTokenChannel;
        {
        Match(">="); 


        }

        state.type = _type;
        state.channel = _channel;
    }
    // $ANTLR end "GTEQ"

    // $ANTLR start "PLUS"
    [GrammarRule("PLUS")]
    private void mPLUS() {
        int _type = PLUS;
        int _channel = DefaultTokenChannel;
        {
        Match('+'); 

        }

        state.type = _type;
        state.channel = _channel;
    }
    // $ANTLR end "PLUS"

    // $ANTLR start "MINUS"
    [GrammarRule("MINUS")]
    private void mMINUS() {
        int _type = MINUS;
        int _channel = DefaultTokenChannel;
        {
        Match('-'); 

        }

        state.type = _type;
        state.channel = _channel;
    }
    // $ANTLR end "MINUS"

    // $ANTLR start "MULT"
    [GrammarRule("MULT")]
    private void mMULT() {
        int _type = MULT;
        int _channel = DefaultTokenChannel;
        {
        	Match('*'); 
        }

        state.type = _type;
        state.channel = _channel;
    }
    // $ANTLR end "MULT"

    // $ANTLR start "DIV"
    [GrammarRule("DIV")]
    private void mDIV() {
        int _type = DIV;
        int _channel = DefaultTokenChannel;
        {
        Match('/'); 

        }

        state.type = _type;
        state.channel = _channel;
    }
    // $ANTLR end "DIV"

    // $ANTLR start "PERCENT"
    [GrammarRule("PERCENT")]
    private void mPERCENT() {
        int _type = PERCENT;
        int _channel = DefaultTokenChannel;
        {
        Match('%'); 

        }

        state.type = _type;
        state.channel = _channel;
    }
    // $ANTLR end "PERCENT"

    // $ANTLR start "POW"
    [GrammarRule("POW")]
    private void mPOW() {
        int _type = POW;
        int _channel = DefaultTokenChannel;
        {
        Match('^'); 

        }

        state.type = _type;
        state.channel = _channel;
    }
    // $ANTLR end "POW"

    // $ANTLR start "NOT"
    [GrammarRule("NOT")]
    private void mNOT() {
        int _type = NOT;
        int _channel = DefaultTokenChannel;
        int alt5 = 2;
        int LA5_0 = input.LA(1);

        if ( (LA5_0 == '!') ) {
            alt5 = 1;
        }
        else if ( (LA5_0 == 'n') ) {
            alt5 = 2;
        }
        else {
            NoViableAltException nvae =
                new NoViableAltException("", 5, 0, input, 1);

            throw nvae;
        }
        switch (alt5) {
            case 1 :
                {
                Match('!'); 
                }
                break;
            case 2 :
                {
                Match("not"); 


                }
                break;

        }
        state.type = _type;
        state.channel = _channel;
    }
    // $ANTLR end "NOT"

    // $ANTLR start "PAR"
    [GrammarRule("PAR")]
    private void mPAR() {
        int _type = PAR;
        int _channel = DefaultTokenChannel;
        {
        if ( (input.LA(1) >= 'X' && input.LA(1) <= 'Y') ) {
            input.Consume();
        }
        else {
            MismatchedSetException mse = new MismatchedSetException(null,input);
            Recover(mse);
            throw mse;
        }

        }

        state.type = _type;
        state.channel = _channel;
    }
    // $ANTLR end "PAR"

    // $ANTLR start "REF"
    [GrammarRule("REF")]
    private void mREF() {
        int _type = REF;
        int _channel = DefaultTokenChannel;
        {
        for (;;) {
            int alt6 = 2;
            int LA6_0 = input.LA(1);

            if ( (LA6_0 == '$') ) {
                alt6 = 1;
            }

            if ( alt6 != 1 ) break;

            Match('$'); 
        }

        int cnt7 = 0;
        for (;;) {
            int alt7 = 2;
            int LA7_0 = input.LA(1);

            if ( ((LA7_0 >= 'A' && LA7_0 <= 'Z')) ) {
                alt7 = 1;
            }

            if ( alt7 == 1 ) {
                input.Consume();
            }
            else {
                if ( cnt7 >= 1 ) break;

                EarlyExitException eee7 = new EarlyExitException(7, input);
                throw eee7;
            }
            cnt7++;
        }

        for (;;) {
            int alt8 = 2;
            int LA8_0 = input.LA(1);

            if ( (LA8_0 == '$') ) {
                alt8 = 1;
            }

            if ( alt8 != 1 ) break;

            Match('$'); 
        }

        int cnt9 = 0;
        for (;;) {
            int alt9 = 2;
            int LA9_0 = input.LA(1);

            if ( ((LA9_0 >= '0' && LA9_0 <= '9')) ) {
                alt9 = 1;
            }

            if ( alt9 == 1 ) {
                input.Consume();
            }
            else {
                if ( cnt9 >= 1 ) break;

                EarlyExitException eee9 = new EarlyExitException(9, input);
                throw eee9;
            }
            cnt9++;
        }

        }

        state.type = _type;
        state.channel = _channel;
    }
    // $ANTLR end "REF"

    // $ANTLR start "REFRANGE"
    [GrammarRule("REFRANGE")]
    private void mREFRANGE() {
        int _type = REFRANGE;
        int _channel = DefaultTokenChannel;
        {
        for (;;) {
            int alt10 = 2;
            int LA10_0 = input.LA(1);

            if ( (LA10_0 == '$') ) {
                alt10 = 1;
            }

            if ( alt10 != 1 ) break;

            Match('$'); 
        }

        int cnt11 = 0;
        for (;;) {
            int alt11 = 2;
            int LA11_0 = input.LA(1);

            if ( ((LA11_0 >= 'A' && LA11_0 <= 'Z')) ) {
                alt11 = 1;
            }

            if ( alt11 == 1 ) {
                input.Consume();
            }
            else {
                if ( cnt11 >= 1 ) break;

                EarlyExitException eee11 = new EarlyExitException(11, input);
                throw eee11;
            }
            cnt11++;
        }

        for (;;) {
            int alt12 = 2;
            int LA12_0 = input.LA(1);

            if ( (LA12_0 == '$') ) {
                alt12 = 1;
            }

            if ( alt12 != 1 ) break;

            Match('$'); 
        }

        for (;;) {
            int alt13 = 2;
            int LA13_0 = input.LA(1);

            if ( ((LA13_0 >= '0' && LA13_0 <= '9')) ) {
                alt13 = 1;
            }

            if ( alt13 != 1 ) break;

            input.Consume();
        }

        Match(':'); 

        for (;;) {
            int alt14 = 2;
            int LA14_0 = input.LA(1);

            if ( (LA14_0 == '$') ) {
                alt14 = 1;
            }

            if ( alt14 != 1 ) break;

            Match('$'); 
        }

        int cnt15 = 0;
        for (;;) {
            int alt15 = 2;
            int LA15_0 = input.LA(1);

            if ( ((LA15_0 >= 'A' && LA15_0 <= 'Z')) ) {
                alt15 = 1;
            }

            if ( alt15 == 1 ) {
                input.Consume();
            }
            else {
                if ( cnt15 >= 1 ) break;

                EarlyExitException eee15 = new EarlyExitException(15, input);
                throw eee15;
            }
            cnt15++;
        }

        for (;;) {
            int alt16 = 2;
            int LA16_0 = input.LA(1);

            if ( (LA16_0 == '$') ) {
                alt16 = 1;
            }

            if ( alt16 != 1 ) break;

            Match('$'); 
        }

        for (;;) {
            int alt17 = 2;
            int LA17_0 = input.LA(1);

            if ( ((LA17_0 >= '0' && LA17_0 <= '9')) ) {
                alt17 = 1;
            }

            if ( alt17 != 1 ) break;

            input.Consume();
        }

        }

        state.type = _type;
        state.channel = _channel;
    }
    // $ANTLR end "REFRANGE"

    // $ANTLR start "SHEETREF"
    [GrammarRule("SHEETREF")]
    private void mSHEETREF() {
        int _type = SHEETREF;
        int _channel = DefaultTokenChannel;
        {
        int alt19 = 2;
        int LA19_0 = input.LA(1);

        if ( (LA19_0 == '\'') ) {
            alt19 = 1;
        }
        else if ( ((LA19_0 >= 'A' && LA19_0 <= 'Z') || LA19_0 == '_' || (LA19_0 >= 'a' && LA19_0 <= 'z') || (LA19_0 >= 0x4E00 && LA19_0 <= 0x9FA5) || (LA19_0 >= 0xF900 && LA19_0 <= 0xFA2D)) ) {
            alt19 = 2;
        }
        else {
            NoViableAltException nvae =
                new NoViableAltException("", 19, 0, input, 1);

            throw nvae;
        }
        switch (alt19) {
            case 1 :
                {
                Match('\''); 
                int cnt18 = 0;
                for (;;) {
                    int alt18 = 2;
                    int LA18_0 = input.LA(1);

                    if ( ((LA18_0 >= 0x0000 && LA18_0 <= '!') || (LA18_0 >= '#' && LA18_0 <= '&') || (LA18_0 >= '(' && LA18_0 <= 0xFFFF)) ) {
                        alt18 = 1;
                    }

                    if ( alt18 == 1 ) {
                        input.Consume();
                    }
                    else {
                        if ( cnt18 >= 1 ) break;

                        EarlyExitException eee18 = new EarlyExitException(18, input);
                        throw eee18;
                    }
                    cnt18++;
                }

                Match('\''); 

                }
                break;
            case 2 :
                {
                	mVAR(); 

                }
                break;

        }
        Match('!'); 
        mREF(); 

        }

        state.type = _type;
        state.channel = _channel;
    }
    // $ANTLR end "SHEETREF"

    // $ANTLR start "SHEETREFRANGE"
    [GrammarRule("SHEETREFRANGE")]
    private void mSHEETREFRANGE() {
        int _type = SHEETREFRANGE;
        int _channel = DefaultTokenChannel;
        {
        int alt21 = 2;
        int LA21_0 = input.LA(1);

        if ( (LA21_0 == '\'') ) {
            alt21 = 1;
        }
        else if ( ((LA21_0 >= 'A' && LA21_0 <= 'Z') || LA21_0 == '_' || (LA21_0 >= 'a' && LA21_0 <= 'z') || (LA21_0 >= 0x4E00 && LA21_0 <= 0x9FA5) || (LA21_0 >= 0xF900 && LA21_0 <= 0xFA2D)) ) {
            alt21 = 2;
        }
        else {
            NoViableAltException nvae =
                new NoViableAltException("", 21, 0, input, 1);

            throw nvae;
        }
        switch (alt21) {
            case 1 :
                {
                Match('\''); 
                int cnt20 = 0;
                for (;;) {
                    int alt20 = 2;
                    int LA20_0 = input.LA(1);

                    if ( ((LA20_0 >= 0x0000 && LA20_0 <= '!') || (LA20_0 >= '#' && LA20_0 <= '&') || (LA20_0 >= '(' && LA20_0 <= 0xFFFF)) ) {
                        alt20 = 1;
                    }

                    if ( alt20 == 1 ) {
                        input.Consume();
                    }
                    else {
                        if ( cnt20 >= 1 ) break;

                        EarlyExitException eee20 = new EarlyExitException(20, input);
                        throw eee20;
                    }
                    cnt20++;
                }

                Match('\''); 

                }
                break;
            case 2 :
                {
                	mVAR(); 

                }
                break;

        }
        Match('!'); 
        mREFRANGE(); 

        }

        state.type = _type;
        state.channel = _channel;
    }
    // $ANTLR end "SHEETREFRANGE"

    // $ANTLR start "STRING"
    [GrammarRule("STRING")]
    private void mSTRING() {
        int _type = STRING;
        int _channel = DefaultTokenChannel;
        {
        Match('\"'); 
        for (;;)
        {
            int alt22 = 3;
            int LA22_0 = input.LA(1);

            if ( (LA22_0 == '\\') ) {
                alt22 = 1;
            }
            else if ( ((LA22_0 >= 0x0000 && LA22_0 <= '!') || (LA22_0 >= '#' && LA22_0 <= '[') || (LA22_0 >= ']' && LA22_0 <= 0xFFFF)) ) {
                alt22 = 2;
            }

            if ( alt22 == 1 ) {
                mEscapeSequence(); 
            }
            else if ( alt22 == 2 ) {
                input.Consume();
            }
            else {
                break;
            }
        }

        Match('\"'); 

        }

        state.type = _type;
        state.channel = _channel;
    }
    // $ANTLR end "STRING"

    // $ANTLR start "INTEGER"
    [GrammarRule("INTEGER")]
    private void mINTEGER() {
        int _type = INTEGER;
        int _channel = DefaultTokenChannel;
        {
        int cnt23 = 0;
        for (;;) {
            int alt23 = 2;
            int LA23_0 = input.LA(1);

            if ( ((LA23_0 >= '0' && LA23_0 <= '9')) ) {
                alt23 = 1;
            }

            if ( alt23 == 1 ) {
                input.Consume();
            }
            else {
                if ( cnt23 >= 1 ) break;

                EarlyExitException eee23 = new EarlyExitException(23, input);
                throw eee23;
            }
            cnt23++;
        }

        }

        state.type = _type;
        state.channel = _channel;
    }
    // $ANTLR end "INTEGER"

    // $ANTLR start "FLOAT"
    [GrammarRule("FLOAT")]
    private void mFLOAT() {
        int _type = FLOAT;
        int _channel = DefaultTokenChannel;
        {
        for (;;) {
            int alt24 = 2;
            int LA24_0 = input.LA(1);

            if ( ((LA24_0 >= '0' && LA24_0 <= '9')) ) {
                alt24 = 1;
            }

            if ( alt24 != 1 ) break;

            input.Consume();
        }

        Match('.'); 
        int cnt25 = 0;
        for (;;) {
            int alt25 = 2;
            int LA25_0 = input.LA(1);

            if ( ((LA25_0 >= '0' && LA25_0 <= '9')) ) {
                alt25 = 1;
            }

            if ( alt25 == 1 ) {
                input.Consume();
            }
            else {
                if ( cnt25 >= 1 ) break;

                EarlyExitException eee25 = new EarlyExitException(25, input);
                throw eee25;
            }
            cnt25++;
        }

        }

        state.type = _type;
        state.channel = _channel;
    }
    // $ANTLR end "FLOAT"

    // $ANTLR start "PERCENTAGE"
    [GrammarRule("PERCENTAGE")]
    private void mPERCENTAGE() {
        int _type = PERCENTAGE;
        int _channel = DefaultTokenChannel;
        {
        int cnt26 = 0;
        for (;;) {
            int alt26 = 2;
            int LA26_0 = input.LA(1);

            if ( ((LA26_0 >= '0' && LA26_0 <= '9')) ) {
                alt26 = 1;
            }

            if ( alt26 == 1 ) {
                input.Consume();
            }
            else {
                if ( cnt26 >= 1 ) break;

                EarlyExitException eee26 = new EarlyExitException(26, input);
                throw eee26;
            }
            cnt26++;
        }

        int alt28 = 2;
        int LA28_0 = input.LA(1);

        if ( (LA28_0 == '.') ) {
            alt28 = 1;
        }
        switch (alt28) {
            case 1 :
                {
                Match('.'); 
                int cnt27 = 0;
                for (;;) {
                    int alt27 = 2;
                    int LA27_0 = input.LA(1);

                    if ( ((LA27_0 >= '0' && LA27_0 <= '9')) ) {
                        alt27 = 1;
                    }

                    if ( alt27 == 1 ) {
                        input.Consume();
                    }
                    else {
                        if ( cnt27 >= 1 ) break;

                        EarlyExitException eee27 = new EarlyExitException(27, input);
                        throw eee27;
                    }
                    cnt27++;
                }


                }
                break;

        }

        	Match('%'); 
        	

        }

        state.type = _type;
        state.channel = _channel;
    }
    // $ANTLR end "PERCENTAGE"

    // $ANTLR start "FUNC"
    [GrammarRule("FUNC")]
    private void mFUNC() {
        int _type = FUNC;
        int _channel = DefaultTokenChannel;
        {
        	mVAR(); 
        	Match('('); 

        }

        state.type = _type;
        state.channel = _channel;
    }
    // $ANTLR end "FUNC"

    // $ANTLR start "VAR"
    [GrammarRule("VAR")]
    private void mVAR() {
        int _type = VAR;
        int _channel = DefaultTokenChannel;
        {
        if ( (input.LA(1) >= 'A' && input.LA(1) <= 'Z') || input.LA(1) == '_' || (input.LA(1) >= 'a' && input.LA(1) <= 'z') || (input.LA(1) >= 0x4E00 && input.LA(1) <= 0x9FA5) || (input.LA(1) >= 0xF900 && input.LA(1) <= 0xFA2D) ) {
            input.Consume();
        }
        else {
            MismatchedSetException mse = new MismatchedSetException(null,input);
            Recover(mse);
            throw mse;
        }

        for (;;)
        {
            int alt29 = 2;
            int LA29_0 = input.LA(1);

            if ( ((LA29_0 >= '0' && LA29_0 <= '9') || (LA29_0 >= 'A' && LA29_0 <= 'Z') || LA29_0 == '_' || (LA29_0 >= 'a' && LA29_0 <= 'z') || (LA29_0 >= 0x4E00 && LA29_0 <= 0x9FA5) || (LA29_0 >= 0xF900 && LA29_0 <= 0xFA2D)) ) {
                alt29 = 1;
            }

            if ( alt29 != 1 ) break;

            input.Consume();
        }

        }

        state.type = _type;
        state.channel = _channel;
    }
    // $ANTLR end "VAR"

    // $ANTLR start "Chinese"
    [GrammarRule("Chinese")]
    private void mChinese() {
        if ( (input.LA(1) >= 0x4E00 && input.LA(1) <= 0x9FA5) || (input.LA(1) >= 0xF900 && input.LA(1) <= 0xFA2D) ) {
            input.Consume();
        }
        else {
            MismatchedSetException mse = new MismatchedSetException(null,input);
            Recover(mse);
            throw mse;
        }
    }
    // $ANTLR end "Chinese"

    // $ANTLR start "EscapeSequence"
    [GrammarRule("EscapeSequence")]
    private void mEscapeSequence() {
        Match('\\'); 
        int alt30 = 6;
        switch ( input.LA(1) ) 
        {
        case 'n':
        	{
            alt30 = 1;
            }
            break;
        case 'r':
        	{
            alt30 = 2;
            }
            break;
        case 't':
        	{
            alt30 = 3;
            }
            break;
        case '\'':
        	{
            alt30 = 4;
            }
            break;
        case '\\':
        	{
            alt30 = 5;
            }
            break;
        case 'u':
        	{
            alt30 = 6;
            }
            break;
        	default:
        	    NoViableAltException nvae =
        	        new NoViableAltException("", 30, 0, input, 1);

        	    throw nvae;
        }

        switch (alt30) 
        {
            case 1 :
                {
                Match('n'); 
                }
                break;
            case 2 :
                {
                Match('r'); 
                }
                break;
            case 3 :
                {
                Match('t'); 
                }
                break;
            case 4 :
                {
                Match('\''); 
                }
                break;
            case 5 :
                {
                Match('\\'); 
                }
                break;
            case 6 :
                {
                	mUnicodeEscape(); 

                }
                break;

        }
    }
    // $ANTLR end "EscapeSequence"

    // $ANTLR start "UnicodeEscape"
    [GrammarRule("UnicodeEscape")]
    private void mUnicodeEscape() {
        {
        Match('u'); 
        	mHexDigit(); 
        	mHexDigit(); 
        	mHexDigit(); 
        	mHexDigit(); 

        }

    }
    // $ANTLR end "UnicodeEscape"

    // $ANTLR start "HexDigit"
    [GrammarRule("HexDigit")]
    private void mHexDigit() {
        if ( (input.LA(1) >= '0' && input.LA(1) <= '9') || (input.LA(1) >= 'A' && input.LA(1) <= 'F') || (input.LA(1) >= 'a' && input.LA(1) <= 'f') ) {
            input.Consume();
        }
        else {
            MismatchedSetException mse = new MismatchedSetException(null,input);
            Recover(mse);
            throw mse;
        }
    }
    // $ANTLR end "HexDigit"

    // $ANTLR start "WS"
    [GrammarRule("WS")]
    private void mWS() {
        int _type = WS;
        int _channel = DefaultTokenChannel;
        {
        if ( (input.LA(1) >= '\t' && input.LA(1) <= '\n') || (input.LA(1) >= '\f' && input.LA(1) <= '\r') || input.LA(1) == ' ' ) {
            input.Consume();
        }
        else {
            MismatchedSetException mse = new MismatchedSetException(null,input);
            Recover(mse);
            throw mse;
        }

        _channel = Hidden ; 

        }

        state.type = _type;
        state.channel = _channel;
    }
    // $ANTLR end "WS"

    public override void mTokens() {
        int alt31 = 31;
        alt31 = dfa31.Predict(input);
        switch (alt31) 
        {
            case 1 :
                {
                mT__42(); 
                }
                break;
            case 2 :
                {
                mT__43(); 
                }
                break;
            case 3 :
                {
                mT__44(); 
                }
                break;
            case 4 :
                {
                mLINK(); 
                }
                break;
            case 5 :
                {
                mOR(); 
                }
                break;
            case 6 :
                {
                mAND(); 
                }
                break;
            case 7 :
                {
                mEQUALS(); 
                }
                break;
            case 8 :
                {
                mNOTEQUALS(); 
                }
                break;
            case 9 :
                {
                mLT(); 
                }
                break;
            case 10 :
                {
                mLTEQ(); 
                }
                break;
            case 11 :
                {
                mGT(); 
                }
                break;
            case 12 :
                {
                mGTEQ(); 
                }
                break;
            case 13 :
                {
                mPLUS(); 
                }
                break;
            case 14 :
                {
                mMINUS(); 
                }
                break;
            case 15 :
                {
                mMULT(); 
                }
                break;
            case 16 :
                {
                mDIV(); 
                }
                break;
            case 17 :
                {
                mPERCENT(); 
                }
                break;
            case 18 :
                {
                mPOW(); 
                }
                break;
            case 19 :
                {
                mNOT(); 
                }
                break;
            case 20 :
                {
                mPAR(); 
                }
                break;
            case 21 :
                {
                mREF(); 
                }
                break;
            case 22 :
                {
                mREFRANGE(); 
                }
                break;
            case 23 :
                {
                mSHEETREF(); 
                }
                break;
            case 24 :
                {
                mSHEETREFRANGE(); 
                }
                break;
            case 25 :
                {
                mSTRING(); 
                }
                break;
            case 26 :
                {
                mINTEGER(); 
                }
                break;
            case 27 :
                {
                mFLOAT(); 
                }
                break;
            case 28 :
                {
                mPERCENTAGE(); 
                }
                break;
            case 29 :
                {
                mFUNC(); 
                }
                break;
            case 30 :
                {
                mVAR(); 
                }
                break;
            case 31 :
                {
                mWS(); 
                }
                break;

        }

    }


    protected override void InitDFAs() {
        base.InitDFAs();
        dfa31 = new DFA31(this, new SpecialStateTransitionHandler(SpecialStateTransition31));
     
    }

    private class DFA31 : DFA {
        // The tables below are those ANTLR 3.5 builds from the lexer rules above (special state 0 is state 22, 1 is state 49).
        const string DFA31_eotS =
            "\x4\xFFFF\x1\x1D\x1\xFFFF\x2\x20\x1\xFFFF\x1\x25\x1\x27\x1\x29\x6\xFFFF"+
            "\x1\x20\x1\x2B\x1\xFFFF\x1\x20\x1\xFFFF\x1\x20\x1\xFFFF\x1\x32\x4\xFFFF"+
            "\x1\x5\x1\x20\x3\xFFFF\x1\x20\x6\xFFFF\x1\x20\x2\xFFFF\x1\x3A\x1\x20"+
            "\x8\xFFFF\x1\x1C\x1\x25\x1\x3A\x2\xFFFF\x1\x1A\x1\xFFFF\x1\x40\x2\xFFFF";
        const string DFA31_eofS =
            "\x41\xFFFF";
        const string DFA31_minS =
            "\x1\x9\x3\xFFFF\x1\x26\x1\xFFFF\x2\x21\x1\xFFFF\x3\x3D\x6\xFFFF\x2\x21"+
            "\x1\x24\x1\x21\x1\x0\x1\x21\x1\xFFFF\x1\x25\x4\xFFFF\x2\x21\x1\xFFFF"+
            "\x1\x24\x1\xFFFF\x1\x21\x6\xFFFF\x1\x21\x1\xFFFF\x1\x24\x2\x21\x1\xFFFF"+
            "\x1\x24\x1\x0\x1\xFFFF\x1\x30\x1\xFFFF\x2\x24\x2\x21\x1\x30\x1\xFFFF"+
            "\x1\x21\x1\x25\x1\x24\x1\x30\x2\xFFFF";
        const string DFA31_maxS =
            "\x1\xFA2D\x3\xFFFF\x1\x26\x1\xFFFF\x2\xFA2D\x1\xFFFF\x1\x3D\x1\x3E\x1"+
            "\x3D\x6\xFFFF\x2\xFA2D\x1\x5A\x1\xFA2D\x1\xFFFF\x1\xFA2D\x1\xFFFF\x1"+
            "\x39\x4\xFFFF\x2\xFA2D\x1\xFFFF\x1\x5A\x1\xFFFF\x1\xFA2D\x6\xFFFF\x1"+
            "\xFA2D\x1\xFFFF\x1\x3A\x2\xFA2D\x1\xFFFF\x1\x5A\x1\xFFFF\x1\xFFFF\x1"+
            "\x39\x1\xFFFF\x2\x5A\x2\xFA2D\x1\x3A\x1\xFFFF\x1\x21\x1\x39\x2\x3A\x2"+
            "\xFFFF";
        const string DFA31_acceptS =
            "\x1\xFFFF\x1\x1\x1\x2\x1\x3\x1\xFFFF\x1\x5\x2\xFFFF\x1\x7\x3\xFFFF\x1"+
            "\xD\x1\xE\x1\xF\x1\x10\x1\x11\x1\x12\x6\xFFFF\x1\x19\x1\xFFFF\x1\x1B"+
            "\x1\x1F\x1\x6\x1\x4\x2\xFFFF\x1\x1E\x1\xFFFF\x1\x1D\x1\xFFFF\x1\x8\x1"+
            "\x13\x1\xA\x1\x9\x1\xC\x1\xB\x1\xFFFF\x1\x14\x3\xFFFF\x1\x16\x2\xFFFF"+
            "\x1\x1A\x1\xFFFF\x1\x1C\x5\xFFFF\x1\x15\x4\xFFFF\x1\x18\x1\x17";
        const string DFA31_specialS =
            "\x16\xFFFF\x1\x0\x1A\xFFFF\x1\x1\xF\xFFFF}>";
        static readonly string[] DFA31_transitionS = {
                "\x2\x1B\x1\xFFFF\x2\x1B\x12\xFFFF\x1\x1B\x1\x9\x1\x18\x1\xFFFF\x1\x14"+
                "\x1\x10\x1\x4\x1\x16\x1\x1\x1\x2\x1\xE\x1\xC\x1\x3\x1\xD\x1\x1A\x1\xF"+
                "\xA\x19\x2\xFFFF\x1\xA\x1\x8\x1\xB\x2\xFFFF\x17\x15\x2\x13\x1\x15\x3"+
                "\xFFFF\x1\x11\x1\x17\x1\xFFFF\x1\x7\xC\x17\x1\x12\x1\x6\xB\x17\x1\xFFFF"+
                "\x1\x5\x4D83\xFFFF\x51A6\x17\x595A\xFFFF\x12E\x17",
                "",
                "",
                "",
                "\x1\x1C",
                "",
                "\x1\x21\x6\xFFFF\x1\x22\x7\xFFFF\xA\x1F\x7\xFFFF\x1A\x1F\x4\xFFFF\x1"+
                "\x1F\x1\xFFFF\x11\x1F\x1\x1E\x8\x1F\x4D85\xFFFF\x51A6\x1F\x595A\xFFFF"+
                "\x12E\x1F",
                "\x1\x21\x6\xFFFF\x1\x22\x7\xFFFF\xA\x1F\x7\xFFFF\x1A\x1F\x4\xFFFF\x1"+
                "\x1F\x1\xFFFF\xD\x1F\x1\x23\xC\x1F\x4D85\xFFFF\x51A6\x1F\x595A\xFFFF"+
                "\x12E\x1F",
                "",
                "\x1\x24",
                "\x1\x26\x1\x24",
                "\x1\x28",
                "",
                "",
                "",
                "",
                "",
                "",
                "\x1\x21\x6\xFFFF\x1\x22\x7\xFFFF\xA\x1F\x7\xFFFF\x1A\x1F\x4\xFFFF\x1"+
                "\x1F\x1\xFFFF\xE\x1F\x1\x2A\xB\x1F\x4D85\xFFFF\x51A6\x1F\x595A\xFFFF"+
                "\x12E\x1F",
                "\x1\x21\x2\xFFFF\x1\x2C\x3\xFFFF\x1\x22\x7\xFFFF\xA\x2D\x1\x2F\x6\xFFFF"+
                "\x1A\x2E\x4\xFFFF\x1\x1F\x1\xFFFF\x1A\x1F\x4D85\xFFFF\x51A6\x1F\x595A"+
                "\xFFFF\x12E\x1F",
                "\x1\x14\x1C\xFFFF\x1A\x30",
                "\x1\x21\x2\xFFFF\x1\x2C\x3\xFFFF\x1\x22\x7\xFFFF\xA\x2D\x1\x2F\x6\xFFFF"+
                "\x1A\x2E\x4\xFFFF\x1\x1F\x1\xFFFF\x1A\x1F\x4D85\xFFFF\x51A6\x1F\x595A"+
                "\xFFFF\x12E\x1F",
                "\x22\x31\x1\xFFFF\x4\x31\x1\xFFFF\xFFD8\x31",
                "\x1\x21\x6\xFFFF\x1\x22\x7\xFFFF\xA\x1F\x7\xFFFF\x1A\x1F\x4\xFFFF\x1"+
                "\x1F\x1\xFFFF\x1A\x1F\x4D85\xFFFF\x51A6\x1F\x595A\xFFFF\x12E\x1F",
                "",
                "\x1\x34\x8\xFFFF\x1\x33\x1\xFFFF\xA\x19",
                "",
                "",
                "",
                "",
                "\x1\x21\x6\xFFFF\x1\x22\x7\xFFFF\xA\x1F\x7\xFFFF\x1A\x1F\x4\xFFFF\x1"+
                "\x1F\x1\xFFFF\x1A\x1F\x4D85\xFFFF\x51A6\x1F\x595A\xFFFF\x12E\x1F",
                "\x1\x21\x6\xFFFF\x1\x22\x7\xFFFF\xA\x1F\x7\xFFFF\x1A\x1F\x4\xFFFF\x1"+
                "\x1F\x1\xFFFF\x1A\x1F\x4D85\xFFFF\x51A6\x1F\x595A\xFFFF\x12E\x1F",
                "",
                "\x1\x35\x1C\xFFFF\x1A\x36",
                "",
                "\x1\x21\x6\xFFFF\x1\x22\x7\xFFFF\xA\x1F\x7\xFFFF\x1A\x1F\x4\xFFFF\x1"+
                "\x1F\x1\xFFFF\x3\x1F\x1\x37\x16\x1F\x4D85\xFFFF\x51A6\x1F\x595A\xFFFF"+
                "\x12E\x1F",
                "",
                "",
                "",
                "",
                "",
                "",
                "\x1\x21\x6\xFFFF\x1\x22\x7\xFFFF\xA\x1F\x7\xFFFF\x1A\x1F\x4\xFFFF\x1"+
                "\x1F\x1\xFFFF\x13\x1F\x1\x38\x6\x1F\x4D85\xFFFF\x51A6\x1F\x595A\xFFFF"+
                "\x12E\x1F",
                "",
                "\x1\x2C\xB\xFFFF\xA\x39\x1\x2F",
                "\x1\x21\x6\xFFFF\x1\x22\x7\xFFFF\xA\x2D\x1\x2F\x6\xFFFF\x1A\x1F\x4"+
                "\xFFFF\x1\x1F\x1\xFFFF\x1A\x1F\x4D85\xFFFF\x51A6\x1F\x595A\xFFFF\x12E"+
                "\x1F",
                "\x1\x21\x2\xFFFF\x1\x2C\x3\xFFFF\x1\x22\x7\xFFFF\xA\x2D\x1\x2F\x6\xFFFF"+
                "\x1A\x2E\x4\xFFFF\x1\x1F\x1\xFFFF\x1A\x1F\x4D85\xFFFF\x51A6\x1F\x595A"+
                "\xFFFF\x12E\x1F",
                "",
                "\x1\x2C\xB\xFFFF\xA\x39\x1\x2F\x6\xFFFF\x1A\x30",
                "\x22\x31\x1\xFFFF\x4\x31\x1\x3B\xFFD8\x31",
                "",
                "\xA\x3C",
                "",
                "\x1\x35\x1C\xFFFF\x1A\x36",
                "\x1\x3D\xB\xFFFF\xA\x3E\x1\x3F\x6\xFFFF\x1A\x36",
                "\x1\x21\x6\xFFFF\x1\x22\x7\xFFFF\xA\x1F\x7\xFFFF\x1A\x1F\x4\xFFFF\x1"+
                "\x1F\x1\xFFFF\x1A\x1F\x4D85\xFFFF\x51A6\x1F\x595A\xFFFF\x12E\x1F",
                "\x1\x21\x6\xFFFF\x1\x22\x7\xFFFF\xA\x1F\x7\xFFFF\x1A\x1F\x4\xFFFF\x1"+
                "\x1F\x1\xFFFF\x1A\x1F\x4D85\xFFFF\x51A6\x1F\x595A\xFFFF\x12E\x1F",
                "\xA\x39\x1\x2F",
                "",
                "\x1\x21",
                "\x1\x34\xA\xFFFF\xA\x3C",
                "\x1\x3D\xB\xFFFF\xA\x3E\x1\x3F",
                "\xA\x3E\x1\x3F",
                "",
                ""
        };

        static readonly short[] DFA31_eot = DFA.UnpackEncodedString(DFA31_eotS);
        static readonly short[] DFA31_eof = DFA.UnpackEncodedString(DFA31_eofS);
        static readonly char[] DFA31_min = DFA.UnpackEncodedStringToUnsignedChars(DFA31_minS);
        static readonly char[] DFA31_max = DFA.UnpackEncodedStringToUnsignedChars(DFA31_maxS);
        static readonly short[] DFA31_accept = DFA.UnpackEncodedString(DFA31_acceptS);
        static readonly short[] DFA31_special = DFA.UnpackEncodedString(DFA31_specialS);
        static readonly short[][] DFA31_transition;

        static DFA31() {
            int numStates = DFA31_transitionS.Length;
            DFA31_transition = new short[numStates][];
            for (int i = 0; i < numStates; i++) {
                DFA31_transition[i] = DFA.UnpackEncodedString(DFA31_transitionS[i]);
            }
        }

        public DFA31(BaseRecognizer recognizer, SpecialStateTransitionHandler specialStateTransition) : base(specialStateTransition)
        {
            this.recognizer = recognizer;
            this.decisionNumber = 31;
            this.eot = DFA31_eot;
            this.eof = DFA31_eof;
            this.min = DFA31_min;
            this.max = DFA31_max;
            this.accept = DFA31_accept;
            this.special = DFA31_special;
            this.transition = DFA31_transition;
        }

        public override string Description { get { return "1:1: Tokens : ( T__42 | T__43 | T__44 | LINK | OR | AND | EQUALS | NOTEQUALS | LT | LTEQ | GT | GTEQ | PLUS | MINUS | MULT | DIV | PERCENT | POW | NOT | PAR | REF | REFRANGE | SHEETREF | SHEETREFRANGE | STRING | INTEGER | FLOAT | PERCENTAGE | FUNC | VAR | WS );"; } }
        public override void Error(NoViableAltException nvae) {
        }
    }
    private int SpecialStateTransition31(DFA dfa, int s, IIntStream _input)
    {
    	IIntStream input = _input;
    	int _s = s;
        switch ( s )
        {
        	case 1 : 
        		int LA31_1 = input.LA(1);

        		s = -1;
        		if ( (LA31_1 == '\'') ) { s = 59; }

        		else if ( ((LA31_1 >= 0x0000 && LA31_1 <= '!') || (LA31_1 >= '#' && LA31_1 <= '&') || (LA31_1 >= '(' && LA31_1 <= 0xFFFF)) ) { s = 49; }

        		
        		if ( s >= 0 ) return s;
        		break;
        	case 0 : 
        		int LA31_49 = input.LA(1);

        		s = -1;
        		if ( ((LA31_49 >= 0x0000 && LA31_49 <= '!') || (LA31_49 >= '#' && LA31_49 <= '&') || (LA31_49 >= '(' && LA31_49 <= 0xFFFF)) ) { s = 49; }

        		
        		if ( s >= 0 ) return s;
        		break;
        }
        NoViableAltException nvae31 =
            new NoViableAltException(dfa.Description, 31, _s, input);
        dfa.Error(nvae31);
        throw nvae31;
    }

}
