using System;
using System.Collections.Generic;

using Antlr.Runtime;
using IList 		= System.Collections.IList;
using ArrayList 	= System.Collections.ArrayList;

using IDictionary	= System.Collections.IDictionary;
using Hashtable 	= System.Collections.Hashtable;

using Antlr.Runtime.Tree;
namespace  Kingdee.BOS.MeldaRo 
{
[System.CodeDom.Compiler.GeneratedCode("ANTLR", "3.5.2")]
[System.CLSCompliant(false)]
public class ExpressionParser : Parser.ExtendedParserBase {
    internal static readonly string[] tokenNames = new string[] {
        "<invalid>", 
		"<EOR>", 
		"<DOWN>", 
		"<UP>", 
		"AND", 
		"Chinese", 
		"DIV", 
		"EQUALS", 
		"EscapeSequence", 
		"FLOAT", 
		"FUNC", 
		"GT", 
		"GTEQ", 
		"HexDigit", 
		"INTEGER", 
		"LINK", 
		"LT", 
		"LTEQ", 
		"MINUS", 
		"MULT", 
		"NEGATE", 
		"NOT", 
		"NOTEQUALS", 
		"OR", 
		"PAR", 
		"PARAM", 
		"PERCENT", 
		"PERCENTAGE", 
		"PLUS", 
		"POW", 
		"RANGEREFERENCE", 
		"REF", 
		"REFERENCE", 
		"REFRANGE", 
		"SHEETRANGEREFERENCE", 
		"SHEETREF", 
		"SHEETREFERENCE", 
		"SHEETREFRANGE", 
		"STRING", 
		"UnicodeEscape", 
		"VAR", 
		"WS", 
		"'('", 
		"')'", 
		"','"
    };
    public const int EOF = -1;
    public const int T__42 = 42;
    public const int T__43 = 43;
    public const int T__44 = 44;
    public const int AND = 4;
    public const int Chinese = 5;
    public const int DIV = 6;
    public const int EQUALS = 7;
    public const int EscapeSequence = 8;
    public const int FLOAT = 9;
    public const int FUNC = 10;
    public const int GT = 11;
    public const int GTEQ = 12;
    public const int HexDigit = 13;
    public const int INTEGER = 14;
    public const int LINK = 15;
    public const int LT = 16;
    public const int LTEQ = 17;
    public const int MINUS = 18;
    public const int MULT = 19;
    public const int NEGATE = 20;
    public const int NOT = 21;
    public const int NOTEQUALS = 22;
    public const int OR = 23;
    public const int PAR = 24;
    public const int PARAM = 25;
    public const int PERCENT = 26;
    public const int PERCENTAGE = 27;
    public const int PLUS = 28;
    public const int POW = 29;
    public const int RANGEREFERENCE = 30;
    public const int REF = 31;
    public const int REFERENCE = 32;
    public const int REFRANGE = 33;
    public const int SHEETRANGEREFERENCE = 34;
    public const int SHEETREF = 35;
    public const int SHEETREFERENCE = 36;
    public const int SHEETREFRANGE = 37;
    public const int STRING = 38;
    public const int UnicodeEscape = 39;
    public const int VAR = 40;
    public const int WS = 41;

    private ITreeAdaptor adaptor;

    public ExpressionParser(ITokenStream input)
        : this(input, new RecognizerSharedState())
    {
    }

    public ExpressionParser(ITokenStream input, RecognizerSharedState state)
        : base(input, state)
    {
        ITreeAdaptor treeAdaptor = null;
        TreeAdaptor = treeAdaptor ?? new CommonTreeAdaptor();
    }

    public ITreeAdaptor TreeAdaptor
    {
        get { return adaptor; }
        set { adaptor = value; }
    }

    public override string[] TokenNames
    {
        get { return tokenNames; }
    }

    public override string GrammarFileName
    {
        get { return "D:\\antlr\\Expression.g"; }
    }

	static readonly BitSet _logicalExpression_in_expression67 = new BitSet(new ulong[]{0x0000000000000000UL});
	static readonly BitSet _EOF_in_expression69 = new BitSet(new ulong[]{0x0000000000000002UL});
	static readonly BitSet _booleanOrExpression_in_logicalExpression81 = new BitSet(new ulong[]{0x0000000000008002UL});
	static readonly BitSet _LINK_in_logicalExpression84 = new BitSet(new ulong[]{0x0000046A89244600UL});
	static readonly BitSet _booleanOrExpression_in_logicalExpression87 = new BitSet(new ulong[]{0x0000000000008002UL});
	static readonly BitSet _booleanAndExpression_in_booleanOrExpression118 = new BitSet(new ulong[]{0x0000000000800002UL});
	static readonly BitSet _OR_in_booleanOrExpression121 = new BitSet(new ulong[]{0x0000046A89244600UL});
	static readonly BitSet _booleanAndExpression_in_booleanOrExpression124 = new BitSet(new ulong[]{0x0000000000800002UL});
	static readonly BitSet _equalityExpression_in_booleanAndExpression156 = new BitSet(new ulong[]{0x0000000000000012UL});
	static readonly BitSet _AND_in_booleanAndExpression159 = new BitSet(new ulong[]{0x0000046A89244600UL});
	static readonly BitSet _equalityExpression_in_booleanAndExpression162 = new BitSet(new ulong[]{0x0000000000000012UL});
	static readonly BitSet _relationalExpression_in_equalityExpression192 = new BitSet(new ulong[]{0x0000000000400082UL});
	static readonly BitSet _set_in_equalityExpression195 = new BitSet(new ulong[]{0x0000046A89244600UL});
	static readonly BitSet _relationalExpression_in_equalityExpression202 = new BitSet(new ulong[]{0x0000000000400082UL});
	static readonly BitSet _additiveExpression_in_relationalExpression245 = new BitSet(new ulong[]{0x0000000000031802UL});
	static readonly BitSet _set_in_relationalExpression249 = new BitSet(new ulong[]{0x0000046A89244600UL});
	static readonly BitSet _additiveExpression_in_relationalExpression260 = new BitSet(new ulong[]{0x0000000000031802UL});
	static readonly BitSet _multiplicativeExpression_in_additiveExpression303 = new BitSet(new ulong[]{0x0000000010040002UL});
	static readonly BitSet _set_in_additiveExpression307 = new BitSet(new ulong[]{0x0000046A89244600UL});
	static readonly BitSet _multiplicativeExpression_in_additiveExpression314 = new BitSet(new ulong[]{0x0000000010040002UL});
	static readonly BitSet _powerExpression_in_multiplicativeExpression344 = new BitSet(new ulong[]{0x0000000000080042UL});
	static readonly BitSet _set_in_multiplicativeExpression348 = new BitSet(new ulong[]{0x0000046A89244600UL});
	static readonly BitSet _powerExpression_in_multiplicativeExpression355 = new BitSet(new ulong[]{0x0000000000080042UL});
	static readonly BitSet _unaryExpression_in_powerExpression393 = new BitSet(new ulong[]{0x0000000020000002UL});
	static readonly BitSet _POW_in_powerExpression397 = new BitSet(new ulong[]{0x0000046A89244600UL});
	static readonly BitSet _unaryExpression_in_powerExpression400 = new BitSet(new ulong[]{0x0000000020000002UL});
	static readonly BitSet _primaryExpression_in_unaryExpression423 = new BitSet(new ulong[]{0x0000000000000002UL});
	static readonly BitSet _NOT_in_unaryExpression432 = new BitSet(new ulong[]{0x0000046A89004600UL});
	static readonly BitSet _primaryExpression_in_unaryExpression435 = new BitSet(new ulong[]{0x0000000000000002UL});
	static readonly BitSet _MINUS_in_unaryExpression444 = new BitSet(new ulong[]{0x0000046A89004600UL});
	static readonly BitSet _primaryExpression_in_unaryExpression446 = new BitSet(new ulong[]{0x0000000000000002UL});
	static readonly BitSet _42_in_primaryExpression484 = new BitSet(new ulong[]{0x0000046A89244600UL});
	static readonly BitSet _logicalExpression_in_primaryExpression487 = new BitSet(new ulong[]{0x0000080000000000UL});
	static readonly BitSet _43_in_primaryExpression489 = new BitSet(new ulong[]{0x0000000000000002UL});
	static readonly BitSet _value_in_primaryExpression495 = new BitSet(new ulong[]{0x0000000000000002UL});
	static readonly BitSet _INTEGER_in_value507 = new BitSet(new ulong[]{0x0000000000000002UL});
	static readonly BitSet _FLOAT_in_value512 = new BitSet(new ulong[]{0x0000000000000002UL});
	static readonly BitSet _PERCENTAGE_in_value517 = new BitSet(new ulong[]{0x0000000000000002UL});
	static readonly BitSet _STRING_in_value522 = new BitSet(new ulong[]{0x0000000000000002UL});
	static readonly BitSet _function_in_value527 = new BitSet(new ulong[]{0x0000000000000002UL});
	static readonly BitSet _reference_in_value532 = new BitSet(new ulong[]{0x0000000000000002UL});
	static readonly BitSet _rangereference_in_value537 = new BitSet(new ulong[]{0x0000000000000002UL});
	static readonly BitSet _sheetreference_in_value542 = new BitSet(new ulong[]{0x0000000000000002UL});
	static readonly BitSet _sheetrangereference_in_value547 = new BitSet(new ulong[]{0x0000000000000002UL});
	static readonly BitSet _par_in_value552 = new BitSet(new ulong[]{0x0000000000000002UL});
	static readonly BitSet _REF_in_reference564 = new BitSet(new ulong[]{0x0000000000000002UL});
	static readonly BitSet _REFRANGE_in_rangereference586 = new BitSet(new ulong[]{0x0000000000000002UL});
	static readonly BitSet _SHEETREF_in_sheetreference606 = new BitSet(new ulong[]{0x0000000000000002UL});
	static readonly BitSet _SHEETREFRANGE_in_sheetrangereference626 = new BitSet(new ulong[]{0x0000000000000002UL});
	static readonly BitSet _PAR_in_par646 = new BitSet(new ulong[]{0x0000000000000002UL});
	static readonly BitSet _FUNC_in_function935 = new BitSet(new ulong[]{0x00000C6A89244600UL});
	static readonly BitSet _logicalExpression_in_function939 = new BitSet(new ulong[]{0x0000180000000000UL});
	static readonly BitSet _44_in_function942 = new BitSet(new ulong[]{0x0000046A89244600UL});
	static readonly BitSet _logicalExpression_in_function944 = new BitSet(new ulong[]{0x0000180000000000UL});
	static readonly BitSet _43_in_function951 = new BitSet(new ulong[]{0x0000000000000002UL});

	// $ANTLR start "expression"
	[GrammarRule("expression")]
	public override AstParserRuleReturnScope<CommonTree, IToken> Expression() {
		AstParserRuleReturnScope<CommonTree, IToken> retval = new AstParserRuleReturnScope<CommonTree, IToken>();
		retval.Start = input.LT(1);

		CommonTree root_0 = null;

		AstParserRuleReturnScope<CommonTree, IToken> logicalExpression1 = default(AstParserRuleReturnScope<CommonTree, IToken>);


		try 
    	{
    		// Expression.g:86:10: ( logicalExpression EOF -> logicalExpression )
    		// Expression.g:86:11: logicalExpression EOF
    		{
    			root_0 = (CommonTree)adaptor.Nil();

    			PushFollow(_logicalExpression_in_expression67);
    			logicalExpression1 = logicalExpression();
    			PopFollow();

    			adaptor.AddChild(root_0, logicalExpression1.Tree);
    			Match(input, EOF, _EOF_in_expression69); 

    			retval.Stop = input.LT(-1);

    			retval.Tree = (CommonTree)adaptor.RulePostProcessing(root_0);
    			adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);
    		}

        }
		catch (RecognitionException e) 
		{
			ReportError(e);
			Recover(input,e);
			retval.Tree = (CommonTree)adaptor.ErrorNode(input, retval.Start, input.LT(-1), e);
		
		}
		finally 
    	{
        }
        return retval;
    }

	// $ANTLR start "logicalExpression"
	[GrammarRule("logicalExpression")]
	private AstParserRuleReturnScope<CommonTree, IToken> logicalExpression() {
		AstParserRuleReturnScope<CommonTree, IToken> retval = new AstParserRuleReturnScope<CommonTree, IToken>();
		retval.Start = input.LT(1);

		CommonTree root_0 = null;

		IToken LINK3 = null;
		AstParserRuleReturnScope<CommonTree, IToken> booleanOrExpression2 = default(AstParserRuleReturnScope<CommonTree, IToken>);
		AstParserRuleReturnScope<CommonTree, IToken> booleanOrExpression4 = default(AstParserRuleReturnScope<CommonTree, IToken>);

		CommonTree LINK3_tree=null;

		try 
    	{
    		// Expression.g:90:1: ( booleanOrExpression ( LINK ^ booleanOrExpression )* )
    		// Expression.g:90:3: booleanOrExpression ( LINK ^ booleanOrExpression )*
    		{
    			root_0 = (CommonTree)adaptor.Nil();

    			PushFollow(_booleanOrExpression_in_logicalExpression81);
    			booleanOrExpression2 = booleanOrExpression();
    			PopFollow();

    			adaptor.AddChild(root_0, booleanOrExpression2.Tree);
    			// Expression.g:90:23: ( LINK ^ booleanOrExpression )*
    			for ( ; ; )
    			{
    				int alt1 = 2;
    				int LA1_0 = input.LA(1);

    				if ( (LA1_0 == LINK) )
    				{
    					alt1 = 1;
    				}


    				if ( alt1 != 1 )
    					break;

    				// Expression.g:90:24: LINK ^ booleanOrExpression
    				{
    					LINK3 = (IToken)Match(input,LINK,_LINK_in_logicalExpression84); 
    					LINK3_tree = (CommonTree)adaptor.Create(LINK3);
    					root_0 = (CommonTree)adaptor.BecomeRoot(LINK3_tree, root_0);

    					PushFollow(_booleanOrExpression_in_logicalExpression87);
    					booleanOrExpression4 = booleanOrExpression();
    					PopFollow();

    					adaptor.AddChild(root_0, booleanOrExpression4.Tree);

    				}
    			}



    			retval.Stop = input.LT(-1);

    			retval.Tree = (CommonTree)adaptor.RulePostProcessing(root_0);
    			adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);
    		}

        }
		catch (RecognitionException e) 
		{
			ReportError(e);
			Recover(input,e);
			retval.Tree = (CommonTree)adaptor.ErrorNode(input, retval.Start, input.LT(-1), e);
		
		}
		finally 
    	{
        }
        return retval;
    }

	// $ANTLR start "booleanOrExpression"
	[GrammarRule("booleanOrExpression")]
	private AstParserRuleReturnScope<CommonTree, IToken> booleanOrExpression() {
		AstParserRuleReturnScope<CommonTree, IToken> retval = new AstParserRuleReturnScope<CommonTree, IToken>();
		retval.Start = input.LT(1);

		CommonTree root_0 = null;

		IToken OR6 = null;
		AstParserRuleReturnScope<CommonTree, IToken> booleanAndExpression5 = default(AstParserRuleReturnScope<CommonTree, IToken>);
		AstParserRuleReturnScope<CommonTree, IToken> booleanAndExpression7 = default(AstParserRuleReturnScope<CommonTree, IToken>);

		CommonTree OR6_tree=null;

		try 
    	{
    		// Expression.g:92:18: ( booleanAndExpression ( OR ^ booleanAndExpression )* )
    		// Expression.g:92:20: booleanAndExpression ( OR ^ booleanAndExpression )*
    		{
    			root_0 = (CommonTree)adaptor.Nil();

    			PushFollow(_booleanAndExpression_in_booleanOrExpression118);
    			booleanAndExpression5 = booleanAndExpression();
    			PopFollow();

    			adaptor.AddChild(root_0, booleanAndExpression5.Tree);
    			// Expression.g:92:41: ( OR ^ booleanAndExpression )*
    			for ( ; ; )
    			{
    				int alt2 = 2;
    				int LA2_0 = input.LA(1);

    				if ( (LA2_0 == OR) )
    				{
    					alt2 = 1;
    				}


    				if ( alt2 != 1 )
    					break;

    				// Expression.g:92:42: OR ^ booleanAndExpression
    				{
    					OR6 = (IToken)Match(input,OR,_OR_in_booleanOrExpression121); 
    					OR6_tree = (CommonTree)adaptor.Create(OR6);
    					root_0 = (CommonTree)adaptor.BecomeRoot(OR6_tree, root_0);

    					PushFollow(_booleanAndExpression_in_booleanOrExpression124);
    					booleanAndExpression7 = booleanAndExpression();
    					PopFollow();

    					adaptor.AddChild(root_0, booleanAndExpression7.Tree);

    				}
    			}



    			retval.Stop = input.LT(-1);

    			retval.Tree = (CommonTree)adaptor.RulePostProcessing(root_0);
    			adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);
    		}

        }
		catch (RecognitionException e) 
		{
			ReportError(e);
			Recover(input,e);
			retval.Tree = (CommonTree)adaptor.ErrorNode(input, retval.Start, input.LT(-1), e);
		
		}
		finally 
    	{
        }
        return retval;
    }

	// $ANTLR start "booleanAndExpression"
	[GrammarRule("booleanAndExpression")]
	private AstParserRuleReturnScope<CommonTree, IToken> booleanAndExpression() {
		AstParserRuleReturnScope<CommonTree, IToken> retval = new AstParserRuleReturnScope<CommonTree, IToken>();
		retval.Start = input.LT(1);

		CommonTree root_0 = null;

		IToken AND9 = null;
		AstParserRuleReturnScope<CommonTree, IToken> equalityExpression8 = default(AstParserRuleReturnScope<CommonTree, IToken>);
		AstParserRuleReturnScope<CommonTree, IToken> equalityExpression10 = default(AstParserRuleReturnScope<CommonTree, IToken>);

		CommonTree AND9_tree=null;

		try 
    	{
    		// Expression.g:93:20: ( equalityExpression ( AND ^ equalityExpression )* )
    		// Expression.g:93:22: equalityExpression ( AND ^ equalityExpression )*
    		{
    			root_0 = (CommonTree)adaptor.Nil();

    			PushFollow(_equalityExpression_in_booleanAndExpression156);
    			equalityExpression8 = equalityExpression();
    			PopFollow();

    			adaptor.AddChild(root_0, equalityExpression8.Tree);
    			// Expression.g:93:43: ( AND ^ equalityExpression )*
    			for ( ; ; )
    			{
    				int alt3 = 2;
    				int LA3_0 = input.LA(1);

    				if ( (LA3_0 == AND) )
    				{
    					alt3 = 1;
    				}


    				if ( alt3 != 1 )
    					break;

    				// Expression.g:93:44: AND ^ equalityExpression
    				{
    					AND9 = (IToken)Match(input,AND,_AND_in_booleanAndExpression159); 
    					AND9_tree = (CommonTree)adaptor.Create(AND9);
    					root_0 = (CommonTree)adaptor.BecomeRoot(AND9_tree, root_0);

    					PushFollow(_equalityExpression_in_booleanAndExpression162);
    					equalityExpression10 = equalityExpression();
    					PopFollow();

    					adaptor.AddChild(root_0, equalityExpression10.Tree);

    				}
    			}



    			retval.Stop = input.LT(-1);

    			retval.Tree = (CommonTree)adaptor.RulePostProcessing(root_0);
    			adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);
    		}

        }
		catch (RecognitionException e) 
		{
			ReportError(e);
			Recover(input,e);
			retval.Tree = (CommonTree)adaptor.ErrorNode(input, retval.Start, input.LT(-1), e);
		
		}
		finally 
    	{
        }
        return retval;
    }

	// $ANTLR start "equalityExpression"
	[GrammarRule("equalityExpression")]
	private AstParserRuleReturnScope<CommonTree, IToken> equalityExpression() {
		AstParserRuleReturnScope<CommonTree, IToken> retval = new AstParserRuleReturnScope<CommonTree, IToken>();
		retval.Start = input.LT(1);

		CommonTree root_0 = null;

		IToken set12 = null;
		AstParserRuleReturnScope<CommonTree, IToken> relationalExpression11 = default(AstParserRuleReturnScope<CommonTree, IToken>);
		AstParserRuleReturnScope<CommonTree, IToken> relationalExpression13 = default(AstParserRuleReturnScope<CommonTree, IToken>);

		CommonTree set12_tree=null;

		try 
    	{
    		// Expression.g:94:22: ( relationalExpression ( set ^ relationalExpression )* )
    		// Expression.g:94:24: relationalExpression ( set ^ relationalExpression )*
    		{
    			root_0 = (CommonTree)adaptor.Nil();

    			PushFollow(_relationalExpression_in_equalityExpression192);
    			relationalExpression11 = relationalExpression();
    			PopFollow();

    			adaptor.AddChild(root_0, relationalExpression11.Tree);
    			// Expression.g:94:48: ( set ^ relationalExpression )*
    			for ( ; ; )
    			{
    				int alt4 = 2;
    				int LA4_0 = input.LA(1);

    				if ( (LA4_0 == EQUALS || LA4_0 == NOTEQUALS) )
    				{
    					alt4 = 1;
    				}


    				if ( alt4 != 1 )
    					break;

    				// Expression.g:94:49: set ^ relationalExpression
    				{
    					set12 = input.LT(1);
    					set12 = input.LT(1);
    					if ( input.LA(1) == EQUALS || input.LA(1) == NOTEQUALS )
    					{
    						input.Consume();
    						root_0 = (CommonTree)adaptor.BecomeRoot((CommonTree)adaptor.Create(set12), root_0);
    						state.errorRecovery = false;
    					}
    					else
    					{
    						MismatchedSetException mse = new MismatchedSetException(null,input);
    						throw mse;
    					}

    					PushFollow(_relationalExpression_in_equalityExpression202);
    					relationalExpression13 = relationalExpression();
    					PopFollow();

    					adaptor.AddChild(root_0, relationalExpression13.Tree);

    				}
    			}



    			retval.Stop = input.LT(-1);

    			retval.Tree = (CommonTree)adaptor.RulePostProcessing(root_0);
    			adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);
    		}

        }
		catch (RecognitionException e) 
		{
			ReportError(e);
			Recover(input,e);
			retval.Tree = (CommonTree)adaptor.ErrorNode(input, retval.Start, input.LT(-1), e);
		
		}
		finally 
    	{
        }
        return retval;
    }

	// $ANTLR start "relationalExpression"
	[GrammarRule("relationalExpression")]
	private AstParserRuleReturnScope<CommonTree, IToken> relationalExpression() {
		AstParserRuleReturnScope<CommonTree, IToken> retval = new AstParserRuleReturnScope<CommonTree, IToken>();
		retval.Start = input.LT(1);

		CommonTree root_0 = null;

		IToken set15 = null;
		AstParserRuleReturnScope<CommonTree, IToken> additiveExpression14 = default(AstParserRuleReturnScope<CommonTree, IToken>);
		AstParserRuleReturnScope<CommonTree, IToken> additiveExpression16 = default(AstParserRuleReturnScope<CommonTree, IToken>);

		CommonTree set15_tree=null;

		try 
    	{
    		// Expression.g:96:23: ( additiveExpression ( set ^ additiveExpression )* )
    		// Expression.g:96:25: additiveExpression ( set ^ additiveExpression )*
    		{
    			root_0 = (CommonTree)adaptor.Nil();

    			PushFollow(_additiveExpression_in_relationalExpression245);
    			additiveExpression14 = additiveExpression();
    			PopFollow();

    			adaptor.AddChild(root_0, additiveExpression14.Tree);
    			// Expression.g:96:45: ( set ^ additiveExpression )*
    			for ( ; ; )
    			{
    				int alt5 = 2;
    				int LA5_0 = input.LA(1);

    				if ( ((LA5_0 >= GT && LA5_0 <= GTEQ) || (LA5_0 >= LT && LA5_0 <= LTEQ)) )
    				{
    					alt5 = 1;
    				}


    				if ( alt5 != 1 )
    					break;

    				// Expression.g:96:46: set ^ additiveExpression
    				{
    					set15 = input.LT(1);
    					set15 = input.LT(1);
    					if ( (input.LA(1) >= GT && input.LA(1) <= GTEQ) || (input.LA(1) >= LT && input.LA(1) <= LTEQ) )
    					{
    						input.Consume();
    						root_0 = (CommonTree)adaptor.BecomeRoot((CommonTree)adaptor.Create(set15), root_0);
    						state.errorRecovery = false;
    					}
    					else
    					{
    						MismatchedSetException mse = new MismatchedSetException(null,input);
    						throw mse;
    					}

    					PushFollow(_additiveExpression_in_relationalExpression260);
    					additiveExpression16 = additiveExpression();
    					PopFollow();

    					adaptor.AddChild(root_0, additiveExpression16.Tree);

    				}
    			}



    			retval.Stop = input.LT(-1);

    			retval.Tree = (CommonTree)adaptor.RulePostProcessing(root_0);
    			adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);
    		}

        }
		catch (RecognitionException e) 
		{
			ReportError(e);
			Recover(input,e);
			retval.Tree = (CommonTree)adaptor.ErrorNode(input, retval.Start, input.LT(-1), e);
		
		}
		finally 
    	{
        }
        return retval;
    }

	// $ANTLR start "additiveExpression"
	[GrammarRule("additiveExpression")]
	private AstParserRuleReturnScope<CommonTree, IToken> additiveExpression() {
		AstParserRuleReturnScope<CommonTree, IToken> retval = new AstParserRuleReturnScope<CommonTree, IToken>();
		retval.Start = input.LT(1);

		CommonTree root_0 = null;

		IToken set18 = null;
		AstParserRuleReturnScope<CommonTree, IToken> multiplicativeExpression17 = default(AstParserRuleReturnScope<CommonTree, IToken>);
		AstParserRuleReturnScope<CommonTree, IToken> multiplicativeExpression19 = default(AstParserRuleReturnScope<CommonTree, IToken>);

		CommonTree set18_tree=null;

		try 
    	{
    		// Expression.g:97:24: ( multiplicativeExpression ( set ^ multiplicativeExpression )* )
    		// Expression.g:97:26: multiplicativeExpression ( set ^ multiplicativeExpression )*
    		{
    			root_0 = (CommonTree)adaptor.Nil();

    			PushFollow(_multiplicativeExpression_in_additiveExpression303);
    			multiplicativeExpression17 = multiplicativeExpression();
    			PopFollow();

    			adaptor.AddChild(root_0, multiplicativeExpression17.Tree);
    			// Expression.g:97:52: ( set ^ multiplicativeExpression )*
    			for ( ; ; )
    			{
    				int alt6 = 2;
    				int LA6_0 = input.LA(1);

    				if ( (LA6_0 == MINUS || LA6_0 == PLUS) )
    				{
    					alt6 = 1;
    				}


    				if ( alt6 != 1 )
    					break;

    				// Expression.g:97:53: set ^ multiplicativeExpression
    				{
    					set18 = input.LT(1);
    					set18 = input.LT(1);
    					if ( input.LA(1) == MINUS || input.LA(1) == PLUS )
    					{
    						input.Consume();
    						root_0 = (CommonTree)adaptor.BecomeRoot((CommonTree)adaptor.Create(set18), root_0);
    						state.errorRecovery = false;
    					}
    					else
    					{
    						MismatchedSetException mse = new MismatchedSetException(null,input);
    						throw mse;
    					}

    					PushFollow(_multiplicativeExpression_in_additiveExpression314);
    					multiplicativeExpression19 = multiplicativeExpression();
    					PopFollow();

    					adaptor.AddChild(root_0, multiplicativeExpression19.Tree);

    				}
    			}



    			retval.Stop = input.LT(-1);

    			retval.Tree = (CommonTree)adaptor.RulePostProcessing(root_0);
    			adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);
    		}

        }
		catch (RecognitionException e) 
		{
			ReportError(e);
			Recover(input,e);
			retval.Tree = (CommonTree)adaptor.ErrorNode(input, retval.Start, input.LT(-1), e);
		
		}
		finally 
    	{
        }
        return retval;
    }

	// $ANTLR start "multiplicativeExpression"
	[GrammarRule("multiplicativeExpression")]
	private AstParserRuleReturnScope<CommonTree, IToken> multiplicativeExpression() {
		AstParserRuleReturnScope<CommonTree, IToken> retval = new AstParserRuleReturnScope<CommonTree, IToken>();
		retval.Start = input.LT(1);

		CommonTree root_0 = null;

		IToken set21 = null;
		AstParserRuleReturnScope<CommonTree, IToken> powerExpression20 = default(AstParserRuleReturnScope<CommonTree, IToken>);
		AstParserRuleReturnScope<CommonTree, IToken> powerExpression22 = default(AstParserRuleReturnScope<CommonTree, IToken>);

		CommonTree set21_tree=null;

		try 
    	{
    		// Expression.g:98:26: ( powerExpression ( set ^ powerExpression )* )
    		// Expression.g:98:28: powerExpression ( set ^ powerExpression )*
    		{
    			root_0 = (CommonTree)adaptor.Nil();

    			PushFollow(_powerExpression_in_multiplicativeExpression344);
    			powerExpression20 = powerExpression();
    			PopFollow();

    			adaptor.AddChild(root_0, powerExpression20.Tree);
    			// Expression.g:98:44: ( set ^ powerExpression )*
    			for ( ; ; )
    			{
    				int alt7 = 2;
    				int LA7_0 = input.LA(1);

    				if ( (LA7_0 == DIV || LA7_0 == MULT) )
    				{
    					alt7 = 1;
    				}


    				if ( alt7 != 1 )
    					break;

    				// Expression.g:98:45: set ^ powerExpression
    				{
    					set21 = input.LT(1);
    					set21 = input.LT(1);
    					if ( input.LA(1) == DIV || input.LA(1) == MULT )
    					{
    						input.Consume();
    						root_0 = (CommonTree)adaptor.BecomeRoot((CommonTree)adaptor.Create(set21), root_0);
    						state.errorRecovery = false;
    					}
    					else
    					{
    						MismatchedSetException mse = new MismatchedSetException(null,input);
    						throw mse;
    					}

    					PushFollow(_powerExpression_in_multiplicativeExpression355);
    					powerExpression22 = powerExpression();
    					PopFollow();

    					adaptor.AddChild(root_0, powerExpression22.Tree);

    				}
    			}



    			retval.Stop = input.LT(-1);

    			retval.Tree = (CommonTree)adaptor.RulePostProcessing(root_0);
    			adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);
    		}

        }
		catch (RecognitionException e) 
		{
			ReportError(e);
			Recover(input,e);
			retval.Tree = (CommonTree)adaptor.ErrorNode(input, retval.Start, input.LT(-1), e);
		
		}
		finally 
    	{
        }
        return retval;
    }

	// $ANTLR start "powerExpression"
	[GrammarRule("powerExpression")]
	private AstParserRuleReturnScope<CommonTree, IToken> powerExpression() {
		AstParserRuleReturnScope<CommonTree, IToken> retval = new AstParserRuleReturnScope<CommonTree, IToken>();
		retval.Start = input.LT(1);

		CommonTree root_0 = null;

		IToken POW24 = null;
		AstParserRuleReturnScope<CommonTree, IToken> unaryExpression23 = default(AstParserRuleReturnScope<CommonTree, IToken>);
		AstParserRuleReturnScope<CommonTree, IToken> unaryExpression25 = default(AstParserRuleReturnScope<CommonTree, IToken>);

		CommonTree POW24_tree=null;

		try 
    	{
    		// Expression.g:100:20: ( unaryExpression ( POW ^ unaryExpression )* )
    		// Expression.g:100:22: unaryExpression ( POW ^ unaryExpression )*
    		{
    			root_0 = (CommonTree)adaptor.Nil();

    			PushFollow(_unaryExpression_in_powerExpression393);
    			unaryExpression23 = unaryExpression();
    			PopFollow();

    			adaptor.AddChild(root_0, unaryExpression23.Tree);
    			// Expression.g:100:38: ( POW ^ unaryExpression )*
    			for ( ; ; )
    			{
    				int alt8 = 2;
    				int LA8_0 = input.LA(1);

    				if ( (LA8_0 == POW) )
    				{
    					alt8 = 1;
    				}


    				if ( alt8 != 1 )
    					break;

    				// Expression.g:100:39: POW ^ unaryExpression
    				{
    					POW24 = (IToken)Match(input,POW,_POW_in_powerExpression397); 
    					POW24_tree = (CommonTree)adaptor.Create(POW24);
    					root_0 = (CommonTree)adaptor.BecomeRoot(POW24_tree, root_0);

    					PushFollow(_unaryExpression_in_powerExpression400);
    					unaryExpression25 = unaryExpression();
    					PopFollow();

    					adaptor.AddChild(root_0, unaryExpression25.Tree);

    				}
    			}



    			retval.Stop = input.LT(-1);

    			retval.Tree = (CommonTree)adaptor.RulePostProcessing(root_0);
    			adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);
    		}

        }
		catch (RecognitionException e) 
		{
			ReportError(e);
			Recover(input,e);
			retval.Tree = (CommonTree)adaptor.ErrorNode(input, retval.Start, input.LT(-1), e);
		
		}
		finally 
    	{
        }
        return retval;
    }

	// $ANTLR start "unaryExpression"
	[GrammarRule("unaryExpression")]
	private AstParserRuleReturnScope<CommonTree, IToken> unaryExpression() {
		AstParserRuleReturnScope<CommonTree, IToken> retval = new AstParserRuleReturnScope<CommonTree, IToken>();
		retval.Start = input.LT(1);

		CommonTree root_0 = null;

		IToken NOT26 = null;
		IToken MINUS28 = null;
		AstParserRuleReturnScope<CommonTree, IToken> primaryExpression27 = default(AstParserRuleReturnScope<CommonTree, IToken>);
		AstParserRuleReturnScope<CommonTree, IToken> primaryExpression29 = default(AstParserRuleReturnScope<CommonTree, IToken>);
		AstParserRuleReturnScope<CommonTree, IToken> primaryExpression30 = default(AstParserRuleReturnScope<CommonTree, IToken>);

		CommonTree NOT26_tree=null;
		CommonTree MINUS28_tree=null;
		RewriteRuleTokenStream stream_MINUS = new RewriteRuleTokenStream(adaptor,"token MINUS");
		RewriteRuleSubtreeStream stream_primaryExpression = new RewriteRuleSubtreeStream(adaptor,"rule primaryExpression");
		try 
    	{
    		// Expression.g:102:19: ( primaryExpression -> primaryExpression | NOT ^ primaryExpression | MINUS primaryExpression -> ^( NEGATE primaryExpression ) )
    		int alt9 = 3;
    		switch ( input.LA(1) ) 
    		{
    		case REF:
    		case INTEGER:
    		case FLOAT:
    		case PERCENTAGE:
    		case STRING:
    		case FUNC:
    		case REFRANGE:
    		case SHEETREF:
    		case SHEETREFRANGE:
    		case 42:
    		case PAR:
    			{
    			alt9 = 1;
    			}
    			break;
    		case NOT:
    			{
    			alt9 = 2;
    			}
    			break;
    		case MINUS:
    			{
    			alt9 = 3;
    			}
    			break;
    		default:
    			{
    				NoViableAltException nvae = new NoViableAltException("", 9, 0, input, 1);

    				throw nvae;
    			}
    		}

    		switch (alt9) 
    		{
    		    case 1:
    		        // Expression.g:102:21: primaryExpression
    		        {
    		        	root_0 = (CommonTree)adaptor.Nil();

    		        	PushFollow(_primaryExpression_in_unaryExpression423);
    		        	primaryExpression27 = primaryExpression();
    		        	PopFollow();

    		        	adaptor.AddChild(root_0, primaryExpression27.Tree);

    		        }
    		        break;
    		    case 2:
    		        // Expression.g:103:20: NOT ^ primaryExpression
    		        {
    		        	root_0 = (CommonTree)adaptor.Nil();

    		        	NOT26 = (IToken)Match(input,NOT,_NOT_in_unaryExpression432); 
    		        	NOT26_tree = (CommonTree)adaptor.Create(NOT26);
    		        	root_0 = (CommonTree)adaptor.BecomeRoot(NOT26_tree, root_0);

    		        	PushFollow(_primaryExpression_in_unaryExpression435);
    		        	primaryExpression29 = primaryExpression();
    		        	PopFollow();

    		        	adaptor.AddChild(root_0, primaryExpression29.Tree);

    		        }
    		        break;
    		    case 3:
    		        // Expression.g:104:20: MINUS primaryExpression
    		        {
    		        	MINUS28 = (IToken)Match(input,MINUS,_MINUS_in_unaryExpression444); 
    		        	stream_MINUS.Add(MINUS28);

    		        	PushFollow(_primaryExpression_in_unaryExpression446);
    		        	primaryExpression30 = primaryExpression();
    		        	PopFollow();

    		        	stream_primaryExpression.Add(primaryExpression30.Tree);


    		        	// AST REWRITE
    		        	// elements:          primaryExpression
    		        	// token labels:      
    		        	// rule labels:       retval
    		        	// token list labels: 
    		        	// rule list labels:  
    		        	// wildcard labels: 
    		        	retval.Tree = root_0;
    		        	RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "rule retval", retval!=null ? retval.Tree : null);

    		        	root_0 = (CommonTree)adaptor.Nil();
    		        	// 104:45: -> ^( NEGATE primaryExpression )
    		        	{
    		        	    // Expression.g:104:48: ^( NEGATE primaryExpression )
    		        	    {
    		        	    CommonTree root_1 = (CommonTree)adaptor.Nil();
    		        	    root_1 = (CommonTree)adaptor.BecomeRoot((CommonTree)adaptor.Create(NEGATE, "NEGATE"), root_1);

    		        	    adaptor.AddChild(root_1, stream_primaryExpression.NextTree());

    		        	    adaptor.AddChild(root_0, root_1);
    		        	    }

    		        	}

    		        	retval.Tree = root_0;retval.Tree = root_0;
    		        }
    		        break;

    		}
    		retval.Stop = input.LT(-1);

    		retval.Tree = (CommonTree)adaptor.RulePostProcessing(root_0);
    		adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);
        }
		catch (RecognitionException e) 
		{
			ReportError(e);
			Recover(input,e);
			retval.Tree = (CommonTree)adaptor.ErrorNode(input, retval.Start, input.LT(-1), e);
		
		}
		finally 
    	{
        }
        return retval;
    }

	// $ANTLR start "primaryExpression"
	[GrammarRule("primaryExpression")]
	private AstParserRuleReturnScope<CommonTree, IToken> primaryExpression() {
		AstParserRuleReturnScope<CommonTree, IToken> retval = new AstParserRuleReturnScope<CommonTree, IToken>();
		retval.Start = input.LT(1);

		CommonTree root_0 = null;

		IToken char_literal31 = null;
		IToken char_literal33 = null;
		AstParserRuleReturnScope<CommonTree, IToken> logicalExpression32 = default(AstParserRuleReturnScope<CommonTree, IToken>);
		AstParserRuleReturnScope<CommonTree, IToken> value34 = default(AstParserRuleReturnScope<CommonTree, IToken>);

		CommonTree char_literal31_tree=null;
		CommonTree char_literal33_tree=null;

		try 
    	{
    		// Expression.g:107:19: ( '(' logicalExpression ')' | value )
    		int alt10 = 2;
    		switch ( input.LA(1) ) 
    		{
    		case 42:
    			{
    			alt10 = 1;
    			}
    			break;
    		case REF:
    		case INTEGER:
    		case FLOAT:
    		case PERCENTAGE:
    		case STRING:
    		case FUNC:
    		case REFRANGE:
    		case SHEETREF:
    		case SHEETREFRANGE:
    		case PAR:
    			{
    			alt10 = 2;
    			}
    			break;
    		default:
    			{
    				NoViableAltException nvae = new NoViableAltException("", 10, 0, input, 1);

    				throw nvae;
    			}
    		}

    		switch (alt10) 
    		{
    		    case 1:
    		        // Expression.g:107:21: '(' logicalExpression ')'
    		        {
    		        	root_0 = (CommonTree)adaptor.Nil();

    		        	char_literal31 = (IToken)Match(input,42,_42_in_primaryExpression484); 

    		        	PushFollow(_logicalExpression_in_primaryExpression487);
    		        	logicalExpression32 = logicalExpression();
    		        	PopFollow();

    		        	adaptor.AddChild(root_0, logicalExpression32.Tree);
    		        	char_literal33 = (IToken)Match(input,43,_43_in_primaryExpression489); 

    		        }
    		        break;
    		    case 2:
    		        // Expression.g:108:11: value
    		        {
    		        	root_0 = (CommonTree)adaptor.Nil();

    		        	PushFollow(_value_in_primaryExpression495);
    		        	value34 = value();
    		        	PopFollow();

    		        	adaptor.AddChild(root_0, value34.Tree);

    		        }
    		        break;

    		}
    		retval.Stop = input.LT(-1);

    		retval.Tree = (CommonTree)adaptor.RulePostProcessing(root_0);
    		adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);
        }
		catch (RecognitionException e) 
		{
			ReportError(e);
			Recover(input,e);
			retval.Tree = (CommonTree)adaptor.ErrorNode(input, retval.Start, input.LT(-1), e);
		
		}
		finally 
    	{
        }
        return retval;
    }

	// $ANTLR start "value"
	[GrammarRule("value")]
	private AstParserRuleReturnScope<CommonTree, IToken> value() {
		AstParserRuleReturnScope<CommonTree, IToken> retval = new AstParserRuleReturnScope<CommonTree, IToken>();
		retval.Start = input.LT(1);

		CommonTree root_0 = null;

		IToken INTEGER35 = null;
		IToken FLOAT36 = null;
		IToken PERCENTAGE37 = null;
		IToken STRING38 = null;
		AstParserRuleReturnScope<CommonTree, IToken> function39 = default(AstParserRuleReturnScope<CommonTree, IToken>);
		AstParserRuleReturnScope<CommonTree, IToken> reference40 = default(AstParserRuleReturnScope<CommonTree, IToken>);
		AstParserRuleReturnScope<CommonTree, IToken> rangereference41 = default(AstParserRuleReturnScope<CommonTree, IToken>);
		AstParserRuleReturnScope<CommonTree, IToken> sheetreference42 = default(AstParserRuleReturnScope<CommonTree, IToken>);
		AstParserRuleReturnScope<CommonTree, IToken> sheetrangereference43 = default(AstParserRuleReturnScope<CommonTree, IToken>);
		AstParserRuleReturnScope<CommonTree, IToken> par44 = default(AstParserRuleReturnScope<CommonTree, IToken>);

		CommonTree INTEGER35_tree=null;
		CommonTree FLOAT36_tree=null;
		CommonTree PERCENTAGE37_tree=null;
		CommonTree STRING38_tree=null;

		try 
    	{
    		// Expression.g:111:8: ( INTEGER | FLOAT | PERCENTAGE | STRING | function | reference | rangereference | sheetreference | sheetrangereference | par )
    		int alt11 = 10;
    		switch ( input.LA(1) ) 
    		{
    		case INTEGER:
    			{
    			alt11 = 1;
    			}
    			break;
    		case FLOAT:
    			{
    			alt11 = 2;
    			}
    			break;
    		case PERCENTAGE:
    			{
    			alt11 = 3;
    			}
    			break;
    		case STRING:
    			{
    			alt11 = 4;
    			}
    			break;
    		case FUNC:
    			{
    			alt11 = 5;
    			}
    			break;
    		case REF:
    			{
    			alt11 = 6;
    			}
    			break;
    		case REFRANGE:
    			{
    			alt11 = 7;
    			}
    			break;
    		case SHEETREF:
    			{
    			alt11 = 8;
    			}
    			break;
    		case SHEETREFRANGE:
    			{
    			alt11 = 9;
    			}
    			break;
    		case PAR:
    			{
    			alt11 = 10;
    			}
    			break;
    		default:
    			{
    				NoViableAltException nvae = new NoViableAltException("", 11, 0, input, 1);

    				throw nvae;
    			}
    		}

    		switch (alt11) 
    		{
    		    case 1:
    		        // Expression.g:111:10: INTEGER
    		        {
    		        	root_0 = (CommonTree)adaptor.Nil();

    		        	INTEGER35 = (IToken)Match(input,INTEGER,_INTEGER_in_value507); 
    		        	INTEGER35_tree = (CommonTree)adaptor.Create(INTEGER35);
    		        	adaptor.AddChild(root_0, INTEGER35_tree);


    		        }
    		        break;
    		    case 2:
    		        // Expression.g:112:10: FLOAT
    		        {
    		        	root_0 = (CommonTree)adaptor.Nil();

    		        	FLOAT36 = (IToken)Match(input,FLOAT,_FLOAT_in_value512); 
    		        	FLOAT36_tree = (CommonTree)adaptor.Create(FLOAT36);
    		        	adaptor.AddChild(root_0, FLOAT36_tree);


    		        }
    		        break;
    		    case 3:
    		        // Expression.g:113:12: PERCENTAGE
    		        {
    		        	root_0 = (CommonTree)adaptor.Nil();

    		        	PERCENTAGE37 = (IToken)Match(input,PERCENTAGE,_PERCENTAGE_in_value517); 
    		        	PERCENTAGE37_tree = (CommonTree)adaptor.Create(PERCENTAGE37);
    		        	adaptor.AddChild(root_0, PERCENTAGE37_tree);


    		        }
    		        break;
    		    case 4:
    		        // Expression.g:114:10: STRING
    		        {
    		        	root_0 = (CommonTree)adaptor.Nil();

    		        	STRING38 = (IToken)Match(input,STRING,_STRING_in_value522); 
    		        	STRING38_tree = (CommonTree)adaptor.Create(STRING38);
    		        	adaptor.AddChild(root_0, STRING38_tree);


    		        }
    		        break;
    		    case 5:
    		        // Expression.g:116:9: function
    		        {
    		        	root_0 = (CommonTree)adaptor.Nil();

    		        	PushFollow(_function_in_value527);
    		        	function39 = function();
    		        	PopFollow();

    		        	adaptor.AddChild(root_0, function39.Tree);

    		        }
    		        break;
    		    case 6:
    		        // Expression.g:118:16: reference
    		        {
    		        	root_0 = (CommonTree)adaptor.Nil();

    		        	PushFollow(_reference_in_value532);
    		        	reference40 = reference();
    		        	PopFollow();

    		        	adaptor.AddChild(root_0, reference40.Tree);

    		        }
    		        break;
    		    case 7:
    		        // Expression.g:119:16: rangereference
    		        {
    		        	root_0 = (CommonTree)adaptor.Nil();

    		        	PushFollow(_rangereference_in_value537);
    		        	rangereference41 = rangereference();
    		        	PopFollow();

    		        	adaptor.AddChild(root_0, rangereference41.Tree);

    		        }
    		        break;
    		    case 8:
    		        // Expression.g:120:16: sheetreference
    		        {
    		        	root_0 = (CommonTree)adaptor.Nil();

    		        	PushFollow(_sheetreference_in_value542);
    		        	sheetreference42 = sheetreference();
    		        	PopFollow();

    		        	adaptor.AddChild(root_0, sheetreference42.Tree);

    		        }
    		        break;
    		    case 9:
    		        // Expression.g:121:16: sheetrangereference
    		        {
    		        	root_0 = (CommonTree)adaptor.Nil();

    		        	PushFollow(_sheetrangereference_in_value547);
    		        	sheetrangereference43 = sheetrangereference();
    		        	PopFollow();

    		        	adaptor.AddChild(root_0, sheetrangereference43.Tree);

    		        }
    		        break;
    		    case 10:
    		        // Expression.g:122:9: par
    		        {
    		        	root_0 = (CommonTree)adaptor.Nil();

    		        	PushFollow(_par_in_value552);
    		        	par44 = par();
    		        	PopFollow();

    		        	adaptor.AddChild(root_0, par44.Tree);

    		        }
    		        break;

    		}
    		retval.Stop = input.LT(-1);

    		retval.Tree = (CommonTree)adaptor.RulePostProcessing(root_0);
    		adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);
        }
		catch (RecognitionException e) 
		{
			ReportError(e);
			Recover(input,e);
			retval.Tree = (CommonTree)adaptor.ErrorNode(input, retval.Start, input.LT(-1), e);
		
		}
		finally 
    	{
        }
        return retval;
    }

	// $ANTLR start "reference"
	[GrammarRule("reference")]
	private AstParserRuleReturnScope<CommonTree, IToken> reference() {
		AstParserRuleReturnScope<CommonTree, IToken> retval = new AstParserRuleReturnScope<CommonTree, IToken>();
		retval.Start = input.LT(1);

		CommonTree root_0 = null;

		IToken REF45 = null;

		CommonTree REF45_tree=null;
		RewriteRuleTokenStream stream_REF = new RewriteRuleTokenStream(adaptor,"token REF");
		try 
    	{
    		// Expression.g:125:11: ( REF -> ^( REFERENCE ( REF )? ) )
    		// Expression.g:125:13: REF
    		{
    			REF45 = (IToken)Match(input,REF,_REF_in_reference564); 
    			stream_REF.Add(REF45);



    			// AST REWRITE
    			// elements:          REF
    			// token labels:      
    			// rule labels:       retval
    			// token list labels: 
    			// rule list labels:  
    			// wildcard labels: 
    			retval.Tree = root_0;
    			RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "rule retval", retval!=null ? retval.Tree : null);

    			root_0 = (CommonTree)adaptor.Nil();
    			// 125:17: -> ^( REFERENCE ( REF )? )
    			{
    			    // Expression.g:125:20: ^( REFERENCE ( REF )? )
    			    {
    			    CommonTree root_1 = (CommonTree)adaptor.Nil();
    			    root_1 = (CommonTree)adaptor.BecomeRoot((CommonTree)adaptor.Create(REFERENCE, "REFERENCE"), root_1);

    			    // Expression.g:125:32: ( REF )?
    			    if ( stream_REF.HasNext )
    			    {
    			        adaptor.AddChild(root_1, stream_REF.NextNode());

    			    }
    			    stream_REF.Reset();

    			    adaptor.AddChild(root_0, root_1);
    			    }

    			}

    			retval.Tree = root_0;retval.Tree = root_0;
    		}

    		retval.Stop = input.LT(-1);

    		retval.Tree = (CommonTree)adaptor.RulePostProcessing(root_0);
    		adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);
        }
		catch (RecognitionException e) 
		{
			ReportError(e);
			Recover(input,e);
			retval.Tree = (CommonTree)adaptor.ErrorNode(input, retval.Start, input.LT(-1), e);
		
		}
		finally 
    	{
        }
        return retval;
    }

	// $ANTLR start "rangereference"
	[GrammarRule("rangereference")]
	private AstParserRuleReturnScope<CommonTree, IToken> rangereference() {
		AstParserRuleReturnScope<CommonTree, IToken> retval = new AstParserRuleReturnScope<CommonTree, IToken>();
		retval.Start = input.LT(1);

		CommonTree root_0 = null;

		IToken REFRANGE46 = null;

		CommonTree REFRANGE46_tree=null;
		RewriteRuleTokenStream stream_REFRANGE = new RewriteRuleTokenStream(adaptor,"token REFRANGE");
		try 
    	{
    		// Expression.g:127:15: ( REFRANGE -> ^( RANGEREFERENCE ( REFRANGE )? ) )
    		// Expression.g:127:16: REFRANGE
    		{
    			REFRANGE46 = (IToken)Match(input,REFRANGE,_REFRANGE_in_rangereference586); 
    			stream_REFRANGE.Add(REFRANGE46);



    			// AST REWRITE
    			// elements:          REFRANGE
    			// token labels:      
    			// rule labels:       retval
    			// token list labels: 
    			// rule list labels:  
    			// wildcard labels: 
    			retval.Tree = root_0;
    			RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "rule retval", retval!=null ? retval.Tree : null);

    			root_0 = (CommonTree)adaptor.Nil();
    			// 127:25: -> ^( RANGEREFERENCE ( REFRANGE )? )
    			{
    			    // Expression.g:127:28: ^( RANGEREFERENCE ( REFRANGE )? )
    			    {
    			    CommonTree root_1 = (CommonTree)adaptor.Nil();
    			    root_1 = (CommonTree)adaptor.BecomeRoot((CommonTree)adaptor.Create(RANGEREFERENCE, "RANGEREFERENCE"), root_1);

    			    // Expression.g:127:45: ( REFRANGE )?
    			    if ( stream_REFRANGE.HasNext )
    			    {
    			        adaptor.AddChild(root_1, stream_REFRANGE.NextNode());

    			    }
    			    stream_REFRANGE.Reset();

    			    adaptor.AddChild(root_0, root_1);
    			    }

    			}

    			retval.Tree = root_0;retval.Tree = root_0;
    		}

    		retval.Stop = input.LT(-1);

    		retval.Tree = (CommonTree)adaptor.RulePostProcessing(root_0);
    		adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);
        }
		catch (RecognitionException e) 
		{
			ReportError(e);
			Recover(input,e);
			retval.Tree = (CommonTree)adaptor.ErrorNode(input, retval.Start, input.LT(-1), e);
		
		}
		finally 
    	{
        }
        return retval;
    }

	// $ANTLR start "sheetreference"
	[GrammarRule("sheetreference")]
	private AstParserRuleReturnScope<CommonTree, IToken> sheetreference() {
		AstParserRuleReturnScope<CommonTree, IToken> retval = new AstParserRuleReturnScope<CommonTree, IToken>();
		retval.Start = input.LT(1);

		CommonTree root_0 = null;

		IToken SHEETREF47 = null;

		CommonTree SHEETREF47_tree=null;
		RewriteRuleTokenStream stream_SHEETREF = new RewriteRuleTokenStream(adaptor,"token SHEETREF");
		try 
    	{
    		// Expression.g:129:15: ( SHEETREF -> ^( SHEETREFERENCE ( SHEETREF )? ) )
    		// Expression.g:129:16: SHEETREF
    		{
    			SHEETREF47 = (IToken)Match(input,SHEETREF,_SHEETREF_in_sheetreference606); 
    			stream_SHEETREF.Add(SHEETREF47);



    			// AST REWRITE
    			// elements:          SHEETREF
    			// token labels:      
    			// rule labels:       retval
    			// token list labels: 
    			// rule list labels:  
    			// wildcard labels: 
    			retval.Tree = root_0;
    			RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "rule retval", retval!=null ? retval.Tree : null);

    			root_0 = (CommonTree)adaptor.Nil();
    			// 129:25: -> ^( SHEETREFERENCE ( SHEETREF )? )
    			{
    			    // Expression.g:129:28: ^( SHEETREFERENCE ( SHEETREF )? )
    			    {
    			    CommonTree root_1 = (CommonTree)adaptor.Nil();
    			    root_1 = (CommonTree)adaptor.BecomeRoot((CommonTree)adaptor.Create(SHEETREFERENCE, "SHEETREFERENCE"), root_1);

    			    // Expression.g:129:45: ( SHEETREF )?
    			    if ( stream_SHEETREF.HasNext )
    			    {
    			        adaptor.AddChild(root_1, stream_SHEETREF.NextNode());

    			    }
    			    stream_SHEETREF.Reset();

    			    adaptor.AddChild(root_0, root_1);
    			    }

    			}

    			retval.Tree = root_0;retval.Tree = root_0;
    		}

    		retval.Stop = input.LT(-1);

    		retval.Tree = (CommonTree)adaptor.RulePostProcessing(root_0);
    		adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);
        }
		catch (RecognitionException e) 
		{
			ReportError(e);
			Recover(input,e);
			retval.Tree = (CommonTree)adaptor.ErrorNode(input, retval.Start, input.LT(-1), e);
		
		}
		finally 
    	{
        }
        return retval;
    }

	// $ANTLR start "sheetrangereference"
	[GrammarRule("sheetrangereference")]
	private AstParserRuleReturnScope<CommonTree, IToken> sheetrangereference() {
		AstParserRuleReturnScope<CommonTree, IToken> retval = new AstParserRuleReturnScope<CommonTree, IToken>();
		retval.Start = input.LT(1);

		CommonTree root_0 = null;

		IToken SHEETREFRANGE48 = null;

		CommonTree SHEETREFRANGE48_tree=null;
		RewriteRuleTokenStream stream_SHEETREFRANGE = new RewriteRuleTokenStream(adaptor,"token SHEETREFRANGE");
		try 
    	{
    		// Expression.g:131:21: ( SHEETREFRANGE -> ^( SHEETRANGEREFERENCE ( SHEETREFRANGE )? ) )
    		// Expression.g:131:23: SHEETREFRANGE
    		{
    			SHEETREFRANGE48 = (IToken)Match(input,SHEETREFRANGE,_SHEETREFRANGE_in_sheetrangereference626); 
    			stream_SHEETREFRANGE.Add(SHEETREFRANGE48);



    			// AST REWRITE
    			// elements:          SHEETREFRANGE
    			// token labels:      
    			// rule labels:       retval
    			// token list labels: 
    			// rule list labels:  
    			// wildcard labels: 
    			retval.Tree = root_0;
    			RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "rule retval", retval!=null ? retval.Tree : null);

    			root_0 = (CommonTree)adaptor.Nil();
    			// 132:26: -> ^( SHEETRANGEREFERENCE ( SHEETREFRANGE )? )
    			{
    			    // Expression.g:132:28: ^( SHEETRANGEREFERENCE ( SHEETREFRANGE )? )
    			    {
    			    CommonTree root_1 = (CommonTree)adaptor.Nil();
    			    root_1 = (CommonTree)adaptor.BecomeRoot((CommonTree)adaptor.Create(SHEETRANGEREFERENCE, "SHEETRANGEREFERENCE"), root_1);

    			    // Expression.g:132:50: ( SHEETREFRANGE )?
    			    if ( stream_SHEETREFRANGE.HasNext )
    			    {
    			        adaptor.AddChild(root_1, stream_SHEETREFRANGE.NextNode());

    			    }
    			    stream_SHEETREFRANGE.Reset();

    			    adaptor.AddChild(root_0, root_1);
    			    }

    			}

    			retval.Tree = root_0;retval.Tree = root_0;
    		}

    		retval.Stop = input.LT(-1);

    		retval.Tree = (CommonTree)adaptor.RulePostProcessing(root_0);
    		adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);
        }
		catch (RecognitionException e) 
		{
			ReportError(e);
			Recover(input,e);
			retval.Tree = (CommonTree)adaptor.ErrorNode(input, retval.Start, input.LT(-1), e);
		
		}
		finally 
    	{
        }
        return retval;
    }

	// $ANTLR start "par"
	[GrammarRule("par")]
	private AstParserRuleReturnScope<CommonTree, IToken> par() {
		AstParserRuleReturnScope<CommonTree, IToken> retval = new AstParserRuleReturnScope<CommonTree, IToken>();
		retval.Start = input.LT(1);

		CommonTree root_0 = null;

		IToken PAR49 = null;

		CommonTree PAR49_tree=null;
		RewriteRuleTokenStream stream_PAR = new RewriteRuleTokenStream(adaptor,"token PAR");
		try 
    	{
    		// Expression.g:135:5: ( PAR -> ^( PARAM ( PAR )? ) )
    		// Expression.g:135:7: PAR
    		{
    			PAR49 = (IToken)Match(input,PAR,_PAR_in_par646); 
    			stream_PAR.Add(PAR49);



    			// AST REWRITE
    			// elements:          PAR
    			// token labels:      
    			// rule labels:       retval
    			// token list labels: 
    			// rule list labels:  
    			// wildcard labels: 
    			retval.Tree = root_0;
    			RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "rule retval", retval!=null ? retval.Tree : null);

    			root_0 = (CommonTree)adaptor.Nil();
    			// 135:15: -> ^( PARAM ( PAR )? )
    			{
    			    // Expression.g:135:18: ^( PARAM ( PAR )? )
    			    {
    			    CommonTree root_1 = (CommonTree)adaptor.Nil();
    			    root_1 = (CommonTree)adaptor.BecomeRoot((CommonTree)adaptor.Create(PARAM, "PARAM"), root_1);

    			    // Expression.g:135:26: ( PAR )?
    			    if ( stream_PAR.HasNext )
    			    {
    			        adaptor.AddChild(root_1, stream_PAR.NextNode());

    			    }
    			    stream_PAR.Reset();

    			    adaptor.AddChild(root_0, root_1);
    			    }

    			}

    			retval.Tree = root_0;retval.Tree = root_0;
    		}

    		retval.Stop = input.LT(-1);

    		retval.Tree = (CommonTree)adaptor.RulePostProcessing(root_0);
    		adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);
        }
		catch (RecognitionException e) 
		{
			ReportError(e);
			Recover(input,e);
			retval.Tree = (CommonTree)adaptor.ErrorNode(input, retval.Start, input.LT(-1), e);
		
		}
		finally 
    	{
        }
        return retval;
    }

	// $ANTLR start "function"
	[GrammarRule("function")]
	private AstParserRuleReturnScope<CommonTree, IToken> function() {
		AstParserRuleReturnScope<CommonTree, IToken> retval = new AstParserRuleReturnScope<CommonTree, IToken>();
		retval.Start = input.LT(1);

		CommonTree root_0 = null;

		IToken FUNC50 = null;
		IToken char_literal52 = null;
		IToken char_literal54 = null;
		AstParserRuleReturnScope<CommonTree, IToken> logicalExpression51 = default(AstParserRuleReturnScope<CommonTree, IToken>);
		AstParserRuleReturnScope<CommonTree, IToken> logicalExpression53 = default(AstParserRuleReturnScope<CommonTree, IToken>);

		CommonTree FUNC50_tree=null;
		CommonTree char_literal52_tree=null;
		CommonTree char_literal54_tree=null;
		RewriteRuleTokenStream stream_44 = new RewriteRuleTokenStream(adaptor,"token 44");
		RewriteRuleTokenStream stream_FUNC = new RewriteRuleTokenStream(adaptor,"token FUNC");
		RewriteRuleTokenStream stream_43 = new RewriteRuleTokenStream(adaptor,"token 43");
		RewriteRuleSubtreeStream stream_logicalExpression = new RewriteRuleSubtreeStream(adaptor,"rule logicalExpression");
		try 
    	{
    		// Expression.g:138:10: ( FUNC ( logicalExpression ( ',' logicalExpression )* )? ')' -> ^( FUNC ( logicalExpression )* ) )
    		// Expression.g:138:12: FUNC ( logicalExpression ( ',' logicalExpression )* )? ')'
    		{
    			FUNC50 = (IToken)Match(input,FUNC,_FUNC_in_function935); 
    			stream_FUNC.Add(FUNC50);

    			// Expression.g:138:17: ( logicalExpression ( ',' logicalExpression )* )?
    			int alt13 = 2;
    			int LA13_0 = input.LA(1);

    			if ( (LA13_0 == REF || LA13_0 == INTEGER || LA13_0 == MINUS || LA13_0 == NOT || LA13_0 == FLOAT || LA13_0 == PERCENTAGE || LA13_0 == STRING || LA13_0 == FUNC || LA13_0 == REFRANGE || LA13_0 == SHEETREF || LA13_0 == SHEETREFRANGE || LA13_0 == 42 || LA13_0 == PAR) )
    			{
    				alt13 = 1;
    			}
    			switch (alt13) 
    			{
    			    case 1:
    			        // Expression.g:138:18: logicalExpression ( ',' logicalExpression )*
    			        {
    			        	PushFollow(_logicalExpression_in_function939);
    			        	logicalExpression51 = logicalExpression();
    			        	PopFollow();

    			        	stream_logicalExpression.Add(logicalExpression51.Tree);
    			        	// Expression.g:138:35: ( ',' logicalExpression )*
    			        	for ( ; ; )
    			        	{
    			        		int alt12 = 2;
    			        		int LA12_0 = input.LA(1);

    			        		if ( (LA12_0 == 44) )
    			        		{
    			        			alt12 = 1;
    			        		}


    			        		if ( alt12 != 1 )
    			        			break;

    			        		// Expression.g:138:36: ',' logicalExpression
    			        		{
    			        			char_literal52 = (IToken)Match(input,44,_44_in_function942); 
    			        			stream_44.Add(char_literal52);

    			        			PushFollow(_logicalExpression_in_function944);
    			        			logicalExpression53 = logicalExpression();
    			        			PopFollow();

    			        			stream_logicalExpression.Add(logicalExpression53.Tree);

    			        		}
    			        	}



    			        }
    			        break;

    			}

    			char_literal54 = (IToken)Match(input,43,_43_in_function951); 
    			stream_43.Add(char_literal54);



    			// AST REWRITE
    			// elements:          logicalExpression, FUNC
    			// token labels:      
    			// rule labels:       retval
    			// token list labels: 
    			// rule list labels:  
    			// wildcard labels: 
    			retval.Tree = root_0;
    			RewriteRuleSubtreeStream stream_retval = new RewriteRuleSubtreeStream(adaptor, "rule retval", retval!=null ? retval.Tree : null);

    			root_0 = (CommonTree)adaptor.Nil();
    			// 139:26: -> ^( FUNC ( logicalExpression )* )
    			{
    			    // Expression.g:139:29: ^( FUNC ( logicalExpression )* )
    			    {
    			    CommonTree root_1 = (CommonTree)adaptor.Nil();
    			    root_1 = (CommonTree)adaptor.BecomeRoot(stream_FUNC.NextNode(), root_1);

    			    // Expression.g:139:37: ( logicalExpression )*
    			    while ( stream_logicalExpression.HasNext )
    			    {
    			        adaptor.AddChild(root_1, stream_logicalExpression.NextTree());

    			    }
    			    stream_logicalExpression.Reset();

    			    adaptor.AddChild(root_0, root_1);
    			    }

    			}

    			retval.Tree = root_0;retval.Tree = root_0;
    		}

    		retval.Stop = input.LT(-1);

    		retval.Tree = (CommonTree)adaptor.RulePostProcessing(root_0);
    		adaptor.SetTokenBoundaries(retval.Tree, (IToken) retval.Start, (IToken) retval.Stop);
        }
		catch (RecognitionException e) 
		{
			ReportError(e);
			Recover(input,e);
			retval.Tree = (CommonTree)adaptor.ErrorNode(input, retval.Start, input.LT(-1), e);
		
		}
		finally 
    	{
        }
        return retval;
    }

}
}
