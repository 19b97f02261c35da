// $ANTLR 2.7.7 (20060502): "expressions.g" -> "ExpressionsParser.cs"$

#pragma warning disable 168, 219, 162, 693
#pragma warning disable CS1030, CS1636, CS3021, CS0108, CS0162, CS1591

namespace GaldaVel.SData.Expressions
{
	using System;

	using antlr;

	/// <summary>
	/// Recursive-descent parser that turns a token stream into an abstract syntax tree for
	/// filter-style expressions: a comma- or semicolon-separated list of subexpressions, each
	/// parsed down a precedence ladder from or, and, like/in, eq/ne, relational and between,
	/// through addition, multiplication, unary minus and not, to atoms. Each rule method leaves its
	/// subtree in the inherited returnAST. The caller must attach that subtree with addASTChild
	/// before calling the next rule, which overwrites it. Operator tokens are made roots with
	/// makeASTRoot, so repeated operators nest to the left. expr is the entry point; every
	/// constructor path runs initialize before any rule is used.
	/// </summary>
	internal class ExpressionsParser : antlr.LLkParser // LL(k) parser for ExpressionsParser
	{
		/// <summary>
		/// Token type numbers shared with the lexer; tokenNames_ is indexed by the same values, so
		/// 1 maps to "EOF" and 45, the highest, matches setMaxNodeType(45). NOTLIKE, NOTIN,
		/// UNARYMINUS and FUNCTIONACCESS are assigned to nodes by the rules below rather than
		/// matched as input tokens.
		/// </summary>
		public const int EOF = 1;
		public const int NULL_TREE_LOOKAHEAD = 3;
		public const int COMMA = 4;
		public const int SEMICOLON = 5;
		public const int OR2 = 6;
		public const int AND2 = 7;
		public const int EQ2 = 8;
		public const int NE3 = 9;
		public const int LIKE = 10;
		public const int NOTLIKE = 11;
		public const int IN = 12;
		public const int NOTIN = 13;
		public const int LESS2 = 14;
		public const int LE3 = 15;
		public const int GT2 = 16;
		public const int GE3 = 17;
		public const int BETWEEN = 18;
		public const int PLUS = 19;
		public const int MINUS = 20;
		public const int MUL2 = 21;
		public const int DIV2 = 22;
		public const int REM2 = 23;
		public const int UNARYMINUS = 24;
		public const int NOT2 = 25;
		public const int LPAREN = 26;
		public const int METHODACCESS = 27;
		public const int IDENTIFIER = 28;
		public const int FUNCTIONACCESS = 29;
		public const int NUMBER = 30;
		public const int STRING = 31;
		public const int DATETIME = 32;
		public const int TRUE = 33;
		public const int FALSE = 34;
		public const int NULL = 35;
		public const int RPAREN = 36;
		public const int WHITESPACE = 37;
		public const int ESCAPE_SINGLE = 38;
		public const int ESCAPE_DOUBLE = 39;
		public const int ESCAPE = 40;
		public const int LETTER = 41;
		public const int DIGIT = 42;
		public const int CHAR = 43;
		public const int ID_WORD = 44;
		public const int QUOTED_WORD = 45;

/// <summary>
/// Installs the name table used in error messages and makes sure an AST factory exists, since every
/// rule calls astFactory.create and would fail without one.
/// </summary>
protected void initialize() {
			tokenNames = tokenNames_;
			initializeFactory();
		}


		/// <summary>
		/// The protected constructors let a subclass pick the lookahead depth k; the public ones
		/// below fix it at 2.
		/// </summary>
		protected ExpressionsParser(TokenBuffer tokenBuf, int k) : base(tokenBuf, k)
		{
			initialize();
		}

		public ExpressionsParser(TokenBuffer tokenBuf) : this(tokenBuf,2)
		{
		}

		protected ExpressionsParser(TokenStream lexer, int k) : base(lexer,k)
		{
			initialize();
		}

		public ExpressionsParser(TokenStream lexer) : this(lexer,2)
		{
		}

		/// <summary>
		/// Takes the input state of another parser so both read from the same token position; it
		/// calls initialize itself because it does not chain to another constructor.
		/// </summary>
		public ExpressionsParser(ParserSharedInputState state) : base(state,2)
		{
			initialize();
		}

	/// <summary>
	/// Entry point: parses the whole list and then requires end of input, so trailing tokens such
	/// as an unmatched ")" make match throw. For "a eq 1" returnAST ends up as eq with children a
	/// and 1.
	/// </summary>
	public void expr() //throws RecognitionException, TokenStreamException
{
		
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		antlr.collections.AST expr_AST = null;
		
		subexprs();
		astFactory.addASTChild(ref currentAST, returnAST);
		match(Token.EOF_TYPE);
		expr_AST = (antlr.collections.AST)currentAST.root;
		returnAST = expr_AST;
	}
	
	/// <summary>
	/// Each separator becomes the new root with the tree built so far as its first child, so "a, b;
	/// c" yields SEMICOLON(COMMA(a, b), c). A separator may be followed by nothing, so "a," gives a
	/// COMMA node with one child and "a,,b" is accepted.
	/// </summary>
	public void subexprs() //throws RecognitionException, TokenStreamException
{
		
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		antlr.collections.AST subexprs_AST = null;
		
		subexpr();
		astFactory.addASTChild(ref currentAST, returnAST);
		{		// ( ... )*
			for (;;)
			{
				// The loop runs only while the next token is a separator; any other token ends the
				// list and is left for the caller to match, for example EOF in expr or RPAREN in
				// subexprlist.
				if ((LA(1) == COMMA || LA(1) == SEMICOLON))
				{
					{
					switch ( LA(1) )
					{
					case COMMA:
					{
						antlr.collections.AST tmp1_AST = null;
						tmp1_AST = (antlr.collections.AST)astFactory.create(LT(1));
						astFactory.makeASTRoot(ref currentAST, (antlr.collections.AST)tmp1_AST);
						match(COMMA);
						break;
					}
					case SEMICOLON:
					{
						antlr.collections.AST tmp2_AST = null;
						tmp2_AST = (antlr.collections.AST)astFactory.create(LT(1));
						astFactory.makeASTRoot(ref currentAST, (antlr.collections.AST)tmp2_AST);
						match(SEMICOLON);
						break;
					}
					default:
					{
						throw new NoViableAltException(LT(1), getFilename());
					}
					}
					}
					{
					switch ( LA(1) )
					{
					case LPAREN:
					case MINUS:
					case NOT2:
					case IDENTIFIER:
					case NUMBER:
					case STRING:
					case DATETIME:
					case TRUE:
					case FALSE:
					case NULL:
					{
						subexpr();
						astFactory.addASTChild(ref currentAST, returnAST);
						break;
					}
					// Empty slot after a separator: these are the tokens that may legally follow
					// the list or start another separator, so no expression is parsed.
					case EOF:
					case COMMA:
					case SEMICOLON:
					case RPAREN:
					{
						break;
					}
					default:
					{
						throw new NoViableAltException(LT(1), getFilename());
					}
					}
					}
				}
				else
				{
					goto _loop10_breakloop;
				}
				
			}
_loop10_breakloop:			;
		}    // ( ... )*
		subexprs_AST = (antlr.collections.AST)currentAST.root;
		returnAST = subexprs_AST;
	}
	
	/// <summary>
	/// Returns the tree of a single subexpr unchanged; unlike expr it neither accepts separators
	/// nor checks for end of input.
	/// </summary>
	public void compoundExpression() //throws RecognitionException, TokenStreamException
{
		
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		antlr.collections.AST compoundExpression_AST = null;
		
		subexpr();
		astFactory.addASTChild(ref currentAST, returnAST);
		compoundExpression_AST = (antlr.collections.AST)currentAST.root;
		returnAST = compoundExpression_AST;
	}
	
	/// <summary>
	/// Top of the precedence ladder; everything below orExpression binds more tightly.
	/// </summary>
	public void subexpr() //throws RecognitionException, TokenStreamException
{
		
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		antlr.collections.AST subexpr_AST = null;
		
		orExpression();
		astFactory.addASTChild(ref currentAST, returnAST);
		subexpr_AST = (antlr.collections.AST)currentAST.root;
		returnAST = subexpr_AST;
	}
	
	/// <summary>
	/// Parses a parenthesized, possibly empty list used for IN operands and function arguments. The
	/// parentheses add no nodes; lp_AST and rp_AST only supply positions. The result is the list's
	/// root, such as COMMA for "(1, 2)" or the bare value for "(1)", and null for "()".
	/// </summary>
	public void subexprlist() //throws RecognitionException, TokenStreamException
{
		
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		antlr.collections.AST subexprlist_AST = null;
		antlr.IToken  lp = null;
		antlr.collections.AST lp_AST = null;
		antlr.IToken  rp = null;
		antlr.collections.AST rp_AST = null;
		
		lp = LT(1);
		lp_AST = (antlr.collections.AST)astFactory.create(lp);
		match(LPAREN);
		{
		switch ( LA(1) )
		{
		case LPAREN:
		case MINUS:
		case NOT2:
		case IDENTIFIER:
		case NUMBER:
		case STRING:
		case DATETIME:
		case TRUE:
		case FALSE:
		case NULL:
		{
			subexprs();
			astFactory.addASTChild(ref currentAST, returnAST);
			break;
		}
		case RPAREN:
		{
			break;
		}
		default:
		{
			throw new NoViableAltException(LT(1), getFilename());
		}
		}
		}
		rp = LT(1);
		rp_AST = (antlr.collections.AST)astFactory.create(rp);
		match(RPAREN);
		subexprlist_AST = (antlr.collections.AST)currentAST.root;
		
			// Stretches the list root's location from the opening to the closing parenthesis so
			// later error reports can cover the whole list; skipped for an empty list because
			// there is no node to mark.
			if (subexprlist_AST != null) {
				(subexprlist_AST as LocationAST).Line = (lp_AST as LocationAST).Line;
				(subexprlist_AST as LocationAST).Column = (lp_AST as LocationAST).Column;
				(subexprlist_AST as LocationAST).EndLine = (rp_AST as LocationAST).Line;
				(subexprlist_AST as LocationAST).EndColumn= (rp_AST as LocationAST).Column;
			}
		returnAST = subexprlist_AST;
	}
	
	/// <summary>
	/// Lowest binary precedence, left-associative: "a or b or c" becomes or(or(a, b), c).
	/// </summary>
	public void orExpression() //throws RecognitionException, TokenStreamException
{
		
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		antlr.collections.AST orExpression_AST = null;
		
		andExpression();
		astFactory.addASTChild(ref currentAST, returnAST);
		{		// ( ... )*
			for (;;)
			{
				if ((LA(1) == OR2))
				{
					antlr.collections.AST tmp6_AST = null;
					tmp6_AST = (antlr.collections.AST)astFactory.create(LT(1));
					astFactory.makeASTRoot(ref currentAST, (antlr.collections.AST)tmp6_AST);
					match(OR2);
					andExpression();
					astFactory.addASTChild(ref currentAST, returnAST);
				}
				else
				{
					goto _loop15_breakloop;
				}
				
			}
_loop15_breakloop:			;
		}    // ( ... )*
		orExpression_AST = (antlr.collections.AST)currentAST.root;
		returnAST = orExpression_AST;
	}
	
	/// <summary>
	/// Binds tighter than or, so "a or b and c" becomes or(a, and(b, c)).
	/// </summary>
	public void andExpression() //throws RecognitionException, TokenStreamException
{
		
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		antlr.collections.AST andExpression_AST = null;
		
		sqlCompareExpression();
		astFactory.addASTChild(ref currentAST, returnAST);
		{		// ( ... )*
			for (;;)
			{
				if ((LA(1) == AND2))
				{
					antlr.collections.AST tmp8_AST = null;
					tmp8_AST = (antlr.collections.AST)astFactory.create(LT(1));
					astFactory.makeASTRoot(ref currentAST, (antlr.collections.AST)tmp8_AST);
					match(AND2);
					sqlCompareExpression();
					astFactory.addASTChild(ref currentAST, returnAST);
				}
				else
				{
					goto _loop17_breakloop;
				}
				
			}
_loop17_breakloop:			;
		}    // ( ... )*
		andExpression_AST = (antlr.collections.AST)currentAST.root;
		returnAST = andExpression_AST;
	}
	
	/// <summary>
	/// Handles like, in, not like and not in after an equality expression. A not token here is
	/// consumed without creating a node; its token is kept in n so the operator that follows can be
	/// retyped.
	/// </summary>
	public void sqlCompareExpression() //throws RecognitionException, TokenStreamException
{
		
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		antlr.collections.AST sqlCompareExpression_AST = null;
		antlr.IToken  n = null;
		antlr.collections.AST n_AST = null;
		
		eqExpression();
		astFactory.addASTChild(ref currentAST, returnAST);
		{		// ( ... )*
			for (;;)
			{
				// A not at this point is only valid as part of "not like" or "not in"; any other
				// token after it makes the second switch throw NoViableAltException.
				if ((LA(1) == LIKE || LA(1) == IN || LA(1) == NOT2))
				{
					switch ( LA(1) )
					{
					case LIKE:
					{
						break;
					}
					case IN:
					{
						break;
					}
					case NOT2:
					{
						n = LT(1);
						n_AST = (antlr.collections.AST)astFactory.create(n);
						match(NOT2);
						break;
					}
					default:
					{
						throw new NoViableAltException(LT(1), getFilename());
					}
					}
					switch ( LA(1) )
					{
					case LIKE:
					{
						antlr.collections.AST tmp11_AST = null;
						tmp11_AST = (antlr.collections.AST)astFactory.create(LT(1));
						astFactory.makeASTRoot(ref currentAST, (antlr.collections.AST)tmp11_AST);
						match(LIKE);
						// With a preceding not the node becomes NOTLIKE and its text joins both
						// token texts with a space. The right operand is parsed at the
						// compareExpression level, below eq and ne.
						tmp11_AST.setType(n==null?LIKE:NOTLIKE); tmp11_AST.setText(n==null?tmp11_AST.getText():n.getText() + " " + tmp11_AST.getText());
						compareExpression();
						astFactory.addASTChild(ref currentAST, returnAST);
						break;
					}
					case IN:
					{
						antlr.collections.AST tmp12_AST = null;
						tmp12_AST = (antlr.collections.AST)astFactory.create(LT(1));
						astFactory.makeASTRoot(ref currentAST, (antlr.collections.AST)tmp12_AST);
						match(IN);
						// The IN operand must be a parenthesized list, so "x in (1, 2)" becomes
						// in(x, COMMA(1, 2)) and "x in 1" fails when subexprlist matches LPAREN.
						tmp12_AST.setType(n==null?IN:NOTIN); tmp12_AST.setText(n==null?tmp12_AST.getText():n.getText() + " " + tmp12_AST.getText());
						subexprlist();
						astFactory.addASTChild(ref currentAST, returnAST);
						break;
					}
					default:
					{
						throw new NoViableAltException(LT(1), getFilename());
					}
					}
				}
				else
				{
					goto _loop29_breakloop;
				}
				
			}
_loop29_breakloop:			;
		}    // ( ... )*
		sqlCompareExpression_AST = (antlr.collections.AST)currentAST.root;
		returnAST = sqlCompareExpression_AST;
	}
	
	/// <summary>
	/// Equality and inequality, left-associative, with operands parsed by compareExpression, so "a
	/// lt b eq c" becomes eq(lt(a, b), c).
	/// </summary>
	public void eqExpression() //throws RecognitionException, TokenStreamException
{
		
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		antlr.collections.AST eqExpression_AST = null;
		
		compareExpression();
		astFactory.addASTChild(ref currentAST, returnAST);
		{		// ( ... )*
			for (;;)
			{
				if ((LA(1) == EQ2 || LA(1) == NE3))
				{
					{
					switch ( LA(1) )
					{
					case EQ2:
					{
						antlr.collections.AST tmp13_AST = null;
						tmp13_AST = (antlr.collections.AST)astFactory.create(LT(1));
						astFactory.makeASTRoot(ref currentAST, (antlr.collections.AST)tmp13_AST);
						match(EQ2);
						break;
					}
					case NE3:
					{
						antlr.collections.AST tmp14_AST = null;
						tmp14_AST = (antlr.collections.AST)astFactory.create(LT(1));
						astFactory.makeASTRoot(ref currentAST, (antlr.collections.AST)tmp14_AST);
						match(NE3);
						break;
					}
					default:
					{
						throw new NoViableAltException(LT(1), getFilename());
					}
					}
					}
					compareExpression();
					astFactory.addASTChild(ref currentAST, returnAST);
				}
				else
				{
					goto _loop22_breakloop;
				}
				
			}
_loop22_breakloop:			;
		}    // ( ... )*
		eqExpression_AST = (antlr.collections.AST)currentAST.root;
		returnAST = eqExpression_AST;
	}
	
	/// <summary>
	/// Relational operators and between, both left-associative over sum expressions. Between
	/// consumes its own and token, so "x between 1 and 5" becomes between(x, 1, 5) with three
	/// children and no and node.
	/// </summary>
	public void compareExpression() //throws RecognitionException, TokenStreamException
{
		
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		antlr.collections.AST compareExpression_AST = null;
		
		sumExpression();
		astFactory.addASTChild(ref currentAST, returnAST);
		{		// ( ... )*
			for (;;)
			{
				switch ( LA(1) )
				{
				case LESS2:
				case LE3:
				case GT2:
				case GE3:
				{
					{
					switch ( LA(1) )
					{
					case LESS2:
					{
						antlr.collections.AST tmp15_AST = null;
						tmp15_AST = (antlr.collections.AST)astFactory.create(LT(1));
						astFactory.makeASTRoot(ref currentAST, (antlr.collections.AST)tmp15_AST);
						match(LESS2);
						break;
					}
					case LE3:
					{
						antlr.collections.AST tmp16_AST = null;
						tmp16_AST = (antlr.collections.AST)astFactory.create(LT(1));
						astFactory.makeASTRoot(ref currentAST, (antlr.collections.AST)tmp16_AST);
						match(LE3);
						break;
					}
					case GT2:
					{
						antlr.collections.AST tmp17_AST = null;
						tmp17_AST = (antlr.collections.AST)astFactory.create(LT(1));
						astFactory.makeASTRoot(ref currentAST, (antlr.collections.AST)tmp17_AST);
						match(GT2);
						break;
					}
					case GE3:
					{
						antlr.collections.AST tmp18_AST = null;
						tmp18_AST = (antlr.collections.AST)astFactory.create(LT(1));
						astFactory.makeASTRoot(ref currentAST, (antlr.collections.AST)tmp18_AST);
						match(GE3);
						break;
					}
					default:
					{
						throw new NoViableAltException(LT(1), getFilename());
					}
					}
					}
					sumExpression();
					astFactory.addASTChild(ref currentAST, returnAST);
					break;
				}
				case BETWEEN:
				{
					antlr.collections.AST tmp19_AST = null;
					tmp19_AST = (antlr.collections.AST)astFactory.create(LT(1));
					astFactory.makeASTRoot(ref currentAST, (antlr.collections.AST)tmp19_AST);
					match(BETWEEN);
					sumExpression();
					astFactory.addASTChild(ref currentAST, returnAST);
					// The and is matched without creating a node; because this happens before
					// control returns to andExpression, that rule never sees it as a logical and.
					match(AND2);
					sumExpression();
					astFactory.addASTChild(ref currentAST, returnAST);
					break;
				}
				default:
				{
					goto _loop27_breakloop;
				}
				}
			}
_loop27_breakloop:			;
		}    // ( ... )*
		compareExpression_AST = (antlr.collections.AST)currentAST.root;
		returnAST = compareExpression_AST;
	}
	
	/// <summary>
	/// Addition and subtraction, left-associative: "1 - 2 + 3" becomes PLUS(MINUS(1, 2), 3).
	/// </summary>
	public void sumExpression() //throws RecognitionException, TokenStreamException
{
		
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		antlr.collections.AST sumExpression_AST = null;
		
		mulExpression();
		astFactory.addASTChild(ref currentAST, returnAST);
		{		// ( ... )*
			for (;;)
			{
				if ((LA(1) == PLUS || LA(1) == MINUS))
				{
					{
					switch ( LA(1) )
					{
					case PLUS:
					{
						antlr.collections.AST tmp20_AST = null;
						tmp20_AST = (antlr.collections.AST)astFactory.create(LT(1));
						astFactory.makeASTRoot(ref currentAST, (antlr.collections.AST)tmp20_AST);
						match(PLUS);
						break;
					}
					case MINUS:
					{
						antlr.collections.AST tmp21_AST = null;
						tmp21_AST = (antlr.collections.AST)astFactory.create(LT(1));
						astFactory.makeASTRoot(ref currentAST, (antlr.collections.AST)tmp21_AST);
						match(MINUS);
						break;
					}
					default:
					{
						throw new NoViableAltException(LT(1), getFilename());
					}
					}
					}
					mulExpression();
					astFactory.addASTChild(ref currentAST, returnAST);
				}
				else
				{
					goto _loop31_breakloop;
				}
				
			}
_loop31_breakloop:			;
		}    // ( ... )*
		sumExpression_AST = (antlr.collections.AST)currentAST.root;
		returnAST = sumExpression_AST;
	}
	
	/// <summary>
	/// Multiplication, division and remainder, left-associative, binding tighter than addition.
	/// </summary>
	public void mulExpression() //throws RecognitionException, TokenStreamException
{
		
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		antlr.collections.AST mulExpression_AST = null;
		
		negExpression();
		astFactory.addASTChild(ref currentAST, returnAST);
		{		// ( ... )*
			for (;;)
			{
				// The range test relies on MUL2, DIV2 and REM2 having the consecutive values 21 to
				// 23.
				if (((LA(1) >= MUL2 && LA(1) <= REM2)))
				{
					{
					switch ( LA(1) )
					{
					case MUL2:
					{
						antlr.collections.AST tmp22_AST = null;
						tmp22_AST = (antlr.collections.AST)astFactory.create(LT(1));
						astFactory.makeASTRoot(ref currentAST, (antlr.collections.AST)tmp22_AST);
						match(MUL2);
						break;
					}
					case DIV2:
					{
						antlr.collections.AST tmp23_AST = null;
						tmp23_AST = (antlr.collections.AST)astFactory.create(LT(1));
						astFactory.makeASTRoot(ref currentAST, (antlr.collections.AST)tmp23_AST);
						match(DIV2);
						break;
					}
					case REM2:
					{
						antlr.collections.AST tmp24_AST = null;
						tmp24_AST = (antlr.collections.AST)astFactory.create(LT(1));
						astFactory.makeASTRoot(ref currentAST, (antlr.collections.AST)tmp24_AST);
						match(REM2);
						break;
					}
					default:
					{
						throw new NoViableAltException(LT(1), getFilename());
					}
					}
					}
					negExpression();
					astFactory.addASTChild(ref currentAST, returnAST);
				}
				else
				{
					goto _loop34_breakloop;
				}
				
			}
_loop34_breakloop:			;
		}    // ( ... )*
		mulExpression_AST = (antlr.collections.AST)currentAST.root;
		returnAST = mulExpression_AST;
	}
	
	/// <summary>
	/// A leading minus becomes a one-child node. Its operand is a notExpression, which does not
	/// accept MINUS, so a single minus is allowed but "- - 1" fails, while "- not a" is accepted.
	/// </summary>
	public void negExpression() //throws RecognitionException, TokenStreamException
{
		
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		antlr.collections.AST negExpression_AST = null;
		
		switch ( LA(1) )
		{
		case MINUS:
		{
			antlr.collections.AST tmp25_AST = null;
			tmp25_AST = (antlr.collections.AST)astFactory.create(LT(1));
			astFactory.makeASTRoot(ref currentAST, (antlr.collections.AST)tmp25_AST);
			match(MINUS);
			// Retyping to UNARYMINUS lets consumers of the tree tell negation from binary
			// subtraction, which keeps the MINUS type with two children.
			tmp25_AST.Type = UNARYMINUS;
			notExpression();
			astFactory.addASTChild(ref currentAST, returnAST);
			negExpression_AST = (antlr.collections.AST)currentAST.root;
			break;
		}
		case LPAREN:
		case NOT2:
		case IDENTIFIER:
		case NUMBER:
		case STRING:
		case DATETIME:
		case TRUE:
		case FALSE:
		case NULL:
		{
			notExpression();
			astFactory.addASTChild(ref currentAST, returnAST);
			negExpression_AST = (antlr.collections.AST)currentAST.root;
			break;
		}
		default:
		{
			throw new NoViableAltException(LT(1), getFilename());
		}
		}
		returnAST = negExpression_AST;
	}
	
	/// <summary>
	/// Not applies only to an atom, so "not a eq b" becomes eq(not(a), b), and "not not a" fails
	/// because atom does not accept a second not.
	/// </summary>
	public void notExpression() //throws RecognitionException, TokenStreamException
{
		
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		antlr.collections.AST notExpression_AST = null;
		
		switch ( LA(1) )
		{
		case NOT2:
		{
			antlr.collections.AST tmp26_AST = null;
			tmp26_AST = (antlr.collections.AST)astFactory.create(LT(1));
			astFactory.makeASTRoot(ref currentAST, (antlr.collections.AST)tmp26_AST);
			match(NOT2);
			atom();
			astFactory.addASTChild(ref currentAST, returnAST);
			notExpression_AST = (antlr.collections.AST)currentAST.root;
			break;
		}
		case LPAREN:
		case IDENTIFIER:
		case NUMBER:
		case STRING:
		case DATETIME:
		case TRUE:
		case FALSE:
		case NULL:
		{
			atom();
			astFactory.addASTChild(ref currentAST, returnAST);
			notExpression_AST = (antlr.collections.AST)currentAST.root;
			break;
		}
		default:
		{
			throw new NoViableAltException(LT(1), getFilename());
		}
		}
		returnAST = notExpression_AST;
	}
	
	/// <summary>
	/// An atom is a literal, an identifier optionally followed by an argument list, or one
	/// parenthesized subexpression.
	/// </summary>
	public void atom() //throws RecognitionException, TokenStreamException
{
		
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		antlr.collections.AST atom_AST = null;
		antlr.IToken  n = null;
		antlr.collections.AST n_AST = null;
		antlr.collections.AST subexprlist_AST = null;
		antlr.IToken  rp = null;
		antlr.collections.AST rp_AST = null;
		
		switch ( LA(1) )
		{
		case NUMBER:
		case STRING:
		case DATETIME:
		case TRUE:
		case FALSE:
		case NULL:
		{
			literalExpression();
			astFactory.addASTChild(ref currentAST, returnAST);
			atom_AST = (antlr.collections.AST)currentAST.root;
			break;
		}
		case IDENTIFIER:
		{
			n = LT(1);
			n_AST = (antlr.collections.AST)astFactory.create(n);
			astFactory.makeASTRoot(ref currentAST, (antlr.collections.AST)n_AST);
			match(IDENTIFIER);
			{
			// An identifier must be followed by an argument list or by a token that can end or
			// continue an expression; two adjacent identifiers or an identifier followed by a
			// literal throw here.
			switch ( LA(1) )
			{
			case LPAREN:
			{
				subexprlist();
				subexprlist_AST = (antlr.collections.AST)returnAST;
				astFactory.addASTChild(ref currentAST, returnAST);
				// A following argument list turns the identifier into FUNCTIONACCESS with the list
				// as its child: "f(1, 2)" gives f with child COMMA(1, 2), and "f()" gives f with
				// no children. The end location is taken from the list's closing parenthesis.
				n_AST.setType(FUNCTIONACCESS);
				if (subexprlist_AST != null) {
					((LocationAST)n_AST).EndLine = (subexprlist_AST as LocationAST).EndLine;
					((LocationAST)n_AST).EndColumn = (subexprlist_AST as LocationAST).EndColumn;
				}
				break;
			}
			case EOF:
			case COMMA:
			case SEMICOLON:
			case OR2:
			case AND2:
			case LIKE:
			case IN:
			case EQ2:
			case NE3:
			case LESS2:
			case LE3:
			case GT2:
			case GE3:
			case BETWEEN:
			case PLUS:
			case MINUS:
			case MUL2:
			case DIV2:
			case REM2:
			case NOT2:
			case RPAREN:
			{
				break;
			}
			default:
			{
				throw new NoViableAltException(LT(1), getFilename());
			}
			}
			}
			atom_AST = (antlr.collections.AST)currentAST.root;
			break;
		}
		// A parenthesized group keeps the LPAREN node as root with the inner expression as its
		// only child, so "(a)" yields LPAREN(a). Only one subexpr is allowed, so "(a, b)" fails
		// when RPAREN is matched at the comma. The end location is copied from the closing
		// parenthesis.
		case LPAREN:
		{
			antlr.collections.AST tmp28_AST = null;
			tmp28_AST = (antlr.collections.AST)astFactory.create(LT(1));
			astFactory.makeASTRoot(ref currentAST, (antlr.collections.AST)tmp28_AST);
			match(LPAREN);
			subexpr();
			astFactory.addASTChild(ref currentAST, returnAST);
			rp = LT(1);
			rp_AST = (antlr.collections.AST)astFactory.create(rp);
			match(RPAREN);
			((LocationAST)tmp28_AST).EndLine = rp.getLine(); ((LocationAST)tmp28_AST).EndColumn = rp.getColumn();
			atom_AST = (antlr.collections.AST)currentAST.root;
			break;
		}
		default:
		{
			throw new NoViableAltException(LT(1), getFilename());
		}
		}
		returnAST = atom_AST;
	}
	
	/// <summary>
	/// Each literal becomes a leaf carrying its token text as the lexer produced it; this rule does
	/// no value conversion.
	/// </summary>
	public void literalExpression() //throws RecognitionException, TokenStreamException
{
		
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		antlr.collections.AST literalExpression_AST = null;
		
		switch ( LA(1) )
		{
		case NUMBER:
		{
			antlr.collections.AST tmp30_AST = null;
			tmp30_AST = (antlr.collections.AST)astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp30_AST);
			match(NUMBER);
			literalExpression_AST = (antlr.collections.AST)currentAST.root;
			break;
		}
		case STRING:
		{
			antlr.collections.AST tmp31_AST = null;
			tmp31_AST = (antlr.collections.AST)astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp31_AST);
			match(STRING);
			literalExpression_AST = (antlr.collections.AST)currentAST.root;
			break;
		}
		case DATETIME:
		{
			antlr.collections.AST tmp32_AST = null;
			tmp32_AST = (antlr.collections.AST)astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp32_AST);
			match(DATETIME);
			literalExpression_AST = (antlr.collections.AST)currentAST.root;
			break;
		}
		case TRUE:
		{
			antlr.collections.AST tmp33_AST = null;
			tmp33_AST = (antlr.collections.AST)astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp33_AST);
			match(TRUE);
			literalExpression_AST = (antlr.collections.AST)currentAST.root;
			break;
		}
		case FALSE:
		{
			antlr.collections.AST tmp34_AST = null;
			tmp34_AST = (antlr.collections.AST)astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp34_AST);
			match(FALSE);
			literalExpression_AST = (antlr.collections.AST)currentAST.root;
			break;
		}
		case NULL:
		{
			antlr.collections.AST tmp35_AST = null;
			tmp35_AST = (antlr.collections.AST)astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp35_AST);
			match(NULL);
			literalExpression_AST = (antlr.collections.AST)currentAST.root;
			break;
		}
		default:
		{
			throw new NoViableAltException(LT(1), getFilename());
		}
		}
		returnAST = literalExpression_AST;
	}
	
	
	/// <summary>
	/// Keeps a factory that is already set and creates a default one only when none exists; in both
	/// cases the maximum node type is then configured.
	/// </summary>
	private void initializeFactory()
	{
		if (astFactory == null)
		{
			astFactory = new antlr.ASTFactory();
		}
		initializeASTFactory( astFactory );
	}
	/// <summary>
	/// Static so other code can configure its own factory the same way; 45 is the highest token
	/// type in this parser.
	/// </summary>
	static public void initializeASTFactory( antlr.ASTFactory factory )
	{
		factory.setMaxNodeType(45);
	}
    /// <summary>
    /// Display names indexed by token type and used in parser error messages; entries 0 and 2 fill
    /// numbers that have no token, so each name lines up with its constant.
    /// </summary>
    public static readonly string[] tokenNames_ = new string[] {
		"\"<0>\"",
		"\"EOF\"",
		"\"<2>\"",
		"\"NULL_TREE_LOOKAHEAD\"",
		"\"COMMA\"",
		"\"SEMICOLON\"",
		"\"or\"",
		"\"and\"",
		"\"eq\"",
		"\"ne\"",
		"\"like\"",
		"\"NOTLIKE\"",
		"\"in\"",
		"\"NOTIN\"",
		"\"lt\"",
		"\"le\"",
		"\"gt\"",
		"\"ge\"",
		"\"between\"",
		"\"PLUS\"",
		"\"MINUS\"",
		"\"mul\"",
		"\"div\"",
		"\"mod\"",
		"\"UNARYMINUS\"",
		"\"not\"",
		"\"LPAREN\"",
		"\"METHODACCESS\"",
		"\"IDENTIFIER\"",
		"\"FUNCTIONACCESS\"",
		"\"NUMBER\"",
		"\"STRING\"",
		"\"DATETIME\"",
		"\"true\"",
		"\"false\"",
		"\"null\"",
		"\"RPAREN\"",
		"\"WHITESPACE\"",
		"\"ESCAPE_SINGLE\"",
		"\"ESCAPE_DOUBLE\"",
		"\"ESCAPE\"",
		"\"LETTER\"",
		"\"DIGIT\"",
		"\"CHAR\"",
		"\"ID_WORD\"",
		"\"QUOTED_WORD\""
	};
	
}
}
