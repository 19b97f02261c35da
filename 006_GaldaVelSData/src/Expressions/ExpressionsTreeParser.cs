/*
 * Walks a tree of LocationAST nodes and turns each node into an IExpression object, carrying
 * source positions into every result it builds. expression handles one node by its token type,
 * recursing into children for operators, method and function calls, and parentheses. expressions
 * handles either a single expression or a COMMA or SEMICOLON list node, and flattens lists into an
 * array with the Merge overloads. Both rules share their tree position through the inherited
 * retTree_ field: each sets it to the node after the one it consumed, and every caller reads it
 * right after the call. Nodes must be LocationAST, since position values are read through casts.
 */
namespace GaldaVel.SData.Expressions {
	
	using System;
	
	using AST						= antlr.collections.AST;
	using RecognitionException		= antlr.RecognitionException;
	using NoViableAltException  	= antlr.NoViableAltException;
	
internal class ExpressionsTreeParser : antlr.TreeParser       {
    /// <summary>
    /// Token type codes tested by the switches below; the values match
    /// ExpressionsTreeParserTokenTypes and serve as indexes into tokenNames_, so a change here must
    /// be made in all three places.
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
    /// Walks the head tree with expressions, then concatenates it with the already-built tail; a
    /// null head tree adds no elements.
    /// </summary>
    public IExpression[] Merge(AST head, AST tail)
    {
      IExpression[] headExpression = null;
      
      if (head != null)
        headExpression = expressions(head);
      
      return Merge(headExpression, tail);
    }
    
    /// <summary>
    /// Walks the tail tree with expressions and appends it to the already-built head; a null tail
    /// tree adds nothing, so the result holds just the head's elements in a new array.
    /// </summary>
    public IExpression[] Merge(IExpression[] head, AST tail)
    {
      IExpression[] tailExpression = null;
      
      if (tail != null)
        tailExpression = expressions(tail);
      
      return Merge(head, tailExpression);
    }
    
    /// <summary>
    /// Same pairing as above with the roles swapped: the head is walked, and the tail array is
    /// appended unchanged.
    /// </summary>
    public IExpression[] Merge(AST head, IExpression[] tail)
    {
      IExpression[] headExpression = null;

      if (head != null)
        headExpression = expressions(head);
      
      return Merge(headExpression, tail);
    }

    /// <summary>
    /// Concatenates into a new array, head first, treating a null array as length 0. For a head of
    /// 2 items and a tail of 3, merged has 5 slots and the tail is copied starting at index 2. Two
    /// nulls give an empty array, never null, and neither input is changed.
    /// </summary>
    public IExpression[] Merge(IExpression[] head, IExpression[] tail)
    {
      int i = 0, j = 0;
      
      if (head != null)
        i = head.Length;
      
      if (tail != null)
        j = tail.Length;
      
      IExpression[] merged = new IExpression[i + j];
      
      if (head != null)
        head.CopyTo(merged, 0);
      
      if (tail != null)
        tail.CopyTo(merged, i);
      
      return merged;
    }
/// <summary>
/// Installs the token name table on the base parser so it can refer to token types by name.
/// </summary>
public ExpressionsTreeParser() {
	tokenNames = tokenNames_;
}

	/// <summary>
	/// Any single-expression node yields a one-element array. A COMMA or SEMICOLON node walks its
	/// two children as lists and concatenates them, so nesting of any depth flattens into source
	/// order: a COMMA over a and another COMMA over b and c yields [a, b, c]. On a recognition
	/// error here the result is null and retTree_ points past the bad node.
	/// </summary>
	public IExpression[]  expressions(AST _t) {
		IExpression[] result;
		
		IExpression childExpression = null;
		IExpression[] headExpressions = null;
		IExpression[] tailExpressions = null;
		result = null;
		
		try {      // for error handling
			// A null node, as found past a last child, becomes ASTNULL so its Type can be read; no
			// case here handles it, so it ends in NoViableAltException.
			if (_t == null) _t = ASTNULL;
			switch ( _t.Type ) {
			case OR2:
			case AND2:
			case EQ2:
			case NE3:
			case LIKE:
			case NOTLIKE:
			case IN:
			case NOTIN:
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
			case UNARYMINUS:
			case NOT2:
			case LPAREN:
			case METHODACCESS:
			case IDENTIFIER:
			case FUNCTIONACCESS:
			case NUMBER:
			case STRING:
			case DATETIME:
			case TRUE:
			case FALSE:
			case NULL:
			{
				// expression consumes the whole node and sets retTree_ to its next sibling, which
				// becomes this rule's position as well.
				childExpression=expression(_t);
				_t = retTree_;
				
				result = new IExpression[] { childExpression };
				
				break;
			}
			case COMMA:
			{
				// Keeps the list node so the walk can return to it after its children and step on
				// to its sibling; without the reset, the caller would resume from wherever the
				// children stopped.
				AST __t81 = _t;
				match(_t,COMMA);
				_t = _t.getFirstChild();
				// The first child is the head and the second, reached through retTree_, is the
				// tail; either may itself be a list node.
				headExpressions=expressions(_t);
				_t = retTree_;
				tailExpressions=expressions(_t);
				_t = retTree_;
				_t = __t81;
				_t = _t.getNextSibling();
				
				// A side that failed and returned null counts as empty in the merge.
				result = Merge(headExpressions, tailExpressions);
				
				break;
			}
			// SEMICOLON is handled exactly like COMMA, so both separators produce the same flat
			// list.
			case SEMICOLON:
			{
				AST __t82 = _t;
				match(_t,SEMICOLON);
				_t = _t.getFirstChild();
				headExpressions=expressions(_t);
				_t = retTree_;
				tailExpressions=expressions(_t);
				_t = retTree_;
				_t = __t82;
				_t = _t.getNextSibling();
				
				result = Merge(headExpressions, tailExpressions);
				
				break;
			}
			default:
			{
				throw new NoViableAltException(_t);
			}
			}
		}
		catch (RecognitionException ex) {
			// Errors are reported rather than rethrown; moving to the next sibling lets the caller
			// go on, and result stays null.
			reportError(ex);
			if (_t != null) {_t = _t.getNextSibling();}
		}
		// Must run on both the normal and the error path, since every caller takes its next
		// position from here.
		retTree_ = _t;
		return result;
	}
	
	/// <summary>
	/// Binary operators walk two children in order, left then right, and span from the left
	/// operand's start to the right operand's end. Unary operators and parentheses walk one child.
	/// Literals and identifiers are leaves whose end column comes from their text length. When the
	/// node's type is unhandled, the error is reported and the result is null.
	/// </summary>
	public IExpression  expression(AST _t) {
		IExpression result;
		
		AST unaryMinus = null;
		AST notExpress = null;
		AST lparenparen = null;
		AST methodAccess = null;
		AST methodName = null;
		AST functionAccess = null;
		AST number = null;
		AST sstring = null;
		AST datetime = null;
		AST truth = null;
		AST falsehood = null;
		AST nula = null;
		AST field = null;
		IExpression left = null;
		IExpression right = null;
		IExpression extra = null;
		IExpression[] argumentExpressions = null;
		result = null;
		
		try {      // for error handling
			if (_t == null) _t = ASTNULL;
			switch ( _t.Type ) {
			case OR2:
			{
				// Remembers the operator node; after its children are consumed the walk resets to
				// it and steps to its next sibling, which becomes retTree_.
				AST __t94 = _t;
				match(_t,OR2);
				_t = _t.getFirstChild();
				// left must be read before right because each call advances _t, through retTree_,
				// to the next child.
				left=expression(_t);
				_t = retTree_;
				right=expression(_t);
				_t = retTree_;
				_t = __t94;
				_t = _t.getNextSibling();
				result = new OrExpression(left, right, left.StartLine, left.StartCharacter, 
				                  	  right.EndLine, right.EndCharacter);
				break;
			}
			case AND2:
			{
				AST __t95 = _t;
				match(_t,AND2);
				_t = _t.getFirstChild();
				left=expression(_t);
				_t = retTree_;
				right=expression(_t);
				_t = retTree_;
				_t = __t95;
				_t = _t.getNextSibling();
				result = new AndExpression(left, right, left.StartLine, left.StartCharacter, 
				                   	   right.EndLine, right.EndCharacter);
				break;
			}
			case EQ2:
			{
				AST __t96 = _t;
				match(_t,EQ2);
				_t = _t.getFirstChild();
				left=expression(_t);
				_t = retTree_;
				right=expression(_t);
				_t = retTree_;
				_t = __t96;
				_t = _t.getNextSibling();
				result = new EqualsExpression(left, right, left.StartLine, left.StartCharacter, 
				                      		 right.EndLine, right.EndCharacter);
				break;
			}
			case NE3:
			{
				AST __t97 = _t;
				match(_t,NE3);
				_t = _t.getFirstChild();
				left=expression(_t);
				_t = retTree_;
				right=expression(_t);
				_t = retTree_;
				_t = __t97;
				_t = _t.getNextSibling();
				result = new NotEqualExpression(left, right, left.StartLine, left.StartCharacter, 
				                         	   right.EndLine, right.EndCharacter);
				break;
			}
			case LIKE:
			{
				AST __t98 = _t;
				match(_t,LIKE);
				_t = _t.getFirstChild();
				left=expression(_t);
				_t = retTree_;
				right=expression(_t);
				_t = retTree_;
				_t = __t98;
				_t = _t.getNextSibling();
				result = new LikeExpression(left, right, left.StartLine, left.StartCharacter, 
				                    	    right.EndLine, right.EndCharacter);
				break;
			}
			case NOTLIKE:
			{
				AST __t99 = _t;
				match(_t,NOTLIKE);
				_t = _t.getFirstChild();
				left=expression(_t);
				_t = retTree_;
				right=expression(_t);
				_t = retTree_;
				_t = __t99;
				_t = _t.getNextSibling();
				result = new NotLikeExpression(left, right, left.StartLine, left.StartCharacter, 
				                       		  right.EndLine, right.EndCharacter);
				break;
			}
			case IN:
			{
				AST __t100 = _t;
				// Captured before matching because the IN node's own end position closes the span;
				// the value list has no single end, so the span runs from the left operand's start
				// to this node's EndLine and EndColumn.
				AST tmp1_AST_in = (_t == ASTNULL) ? null : _t;
				match(_t,IN);
				_t = _t.getFirstChild();
				left=expression(_t);
				_t = retTree_;
				// The second child may be one expression or a COMMA or SEMICOLON list; expressions
				// returns an array either way.
				argumentExpressions=expressions(_t);
				_t = retTree_;
				_t = __t100;
				_t = _t.getNextSibling();
				result = new InExpression(left, argumentExpressions, left.StartLine, left.StartCharacter,
				                  		 ((LocationAST)tmp1_AST_in).EndLine, ((LocationAST)tmp1_AST_in).EndColumn);
				break;
			}
			case NOTIN:
			{
				AST __t101 = _t;
				// NOT IN builds the same shape as IN, from the same children and the same end
				// position.
				AST tmp2_AST_in = (_t == ASTNULL) ? null : _t;
				match(_t,NOTIN);
				_t = _t.getFirstChild();
				left=expression(_t);
				_t = retTree_;
				argumentExpressions=expressions(_t);
				_t = retTree_;
				_t = __t101;
				_t = _t.getNextSibling();
				result = new NotInExpression(left, argumentExpressions, left.StartLine, left.StartCharacter, 
				                     		((LocationAST)tmp2_AST_in).EndLine, ((LocationAST)tmp2_AST_in).EndColumn);
				break;
			}
			case LESS2:
			{
				AST __t102 = _t;
				match(_t,LESS2);
				_t = _t.getFirstChild();
				left=expression(_t);
				_t = retTree_;
				right=expression(_t);
				_t = retTree_;
				_t = __t102;
				_t = _t.getNextSibling();
				result = new LessThanExpression(left, right, left.StartLine, left.StartCharacter, 
				                         	   right.EndLine, right.EndCharacter);
				break;
			}
			case LE3:
			{
				AST __t103 = _t;
				match(_t,LE3);
				_t = _t.getFirstChild();
				left=expression(_t);
				_t = retTree_;
				right=expression(_t);
				_t = retTree_;
				_t = __t103;
				_t = _t.getNextSibling();
				result = new LessThanOrEqualExpression(left, right, left.StartLine, left.StartCharacter, 
				                               		right.EndLine, right.EndCharacter);
				break;
			}
			case GT2:
			{
				AST __t104 = _t;
				match(_t,GT2);
				_t = _t.getFirstChild();
				left=expression(_t);
				_t = retTree_;
				right=expression(_t);
				_t = retTree_;
				_t = __t104;
				_t = _t.getNextSibling();
				result = new GreaterThanExpression(left, right, left.StartLine, left.StartCharacter, 
				                           		right.EndLine, right.EndCharacter);
				break;
			}
			case GE3:
			{
				AST __t105 = _t;
				match(_t,GE3);
				_t = _t.getFirstChild();
				left=expression(_t);
				_t = retTree_;
				right=expression(_t);
				_t = retTree_;
				_t = __t105;
				_t = _t.getNextSibling();
				result = new GreaterThanOrEqualExpression(left, right, left.StartLine, left.StartCharacter, 
				                                  		   right.EndLine, right.EndCharacter);
				break;
			}
			case BETWEEN:
			{
				AST __t106 = _t;
				match(_t,BETWEEN);
				_t = _t.getFirstChild();
				// BETWEEN has three children, read in order as the tested value, right and extra;
				// the span ends where extra ends.
				left=expression(_t);
				_t = retTree_;
				right=expression(_t);
				_t = retTree_;
				extra=expression(_t);
				_t = retTree_;
				_t = __t106;
				_t = _t.getNextSibling();
				result = new BetweenExpression(left, right, extra, left.StartLine, left.StartCharacter, 
				                       		  extra.EndLine, extra.EndCharacter);
				break;
			}
			case PLUS:
			{
				AST __t107 = _t;
				match(_t,PLUS);
				_t = _t.getFirstChild();
				left=expression(_t);
				_t = retTree_;
				right=expression(_t);
				_t = retTree_;
				_t = __t107;
				_t = _t.getNextSibling();
				result = new PlusExpression(left, right, left.StartLine, left.StartCharacter, 
				                    		right.EndLine, right.EndCharacter);
				break;
			}
			case MINUS:
			{
				AST __t108 = _t;
				match(_t,MINUS);
				_t = _t.getFirstChild();
				left=expression(_t);
				_t = retTree_;
				right=expression(_t);
				_t = retTree_;
				_t = __t108;
				_t = _t.getNextSibling();
				result = new MinusExpression(left, right, left.StartLine, left.StartCharacter, 
				                     		 right.EndLine, right.EndCharacter);
				break;
			}
			case MUL2:
			{
				AST __t109 = _t;
				match(_t,MUL2);
				_t = _t.getFirstChild();
				left=expression(_t);
				_t = retTree_;
				right=expression(_t);
				_t = retTree_;
				_t = __t109;
				_t = _t.getNextSibling();
				result = new MultiplyExpression(left, right, left.StartLine, left.StartCharacter, 
				                        		right.EndLine, right.EndCharacter);
				break;
			}
			case DIV2:
			{
				AST __t110 = _t;
				match(_t,DIV2);
				_t = _t.getFirstChild();
				left=expression(_t);
				_t = retTree_;
				right=expression(_t);
				_t = retTree_;
				_t = __t110;
				_t = _t.getNextSibling();
				result = new DivideExpression(left, right, left.StartLine, left.StartCharacter, 
				                      		right.EndLine, right.EndCharacter);
				break;
			}
			case REM2:
			{
				AST __t111 = _t;
				match(_t,REM2);
				_t = _t.getFirstChild();
				left=expression(_t);
				_t = retTree_;
				right=expression(_t);
				_t = retTree_;
				_t = __t111;
				_t = _t.getNextSibling();
				result = new RemainderExpression(left, right, left.StartLine, left.StartCharacter, 
				                     		right.EndLine, right.EndCharacter);
				break;
			}
			case UNARYMINUS:
			{
				AST __t112 = _t;
				// The operator comes before its operand, so the span starts at this node's own
				// Line and Column and ends at the operand's end.
				unaryMinus = (_t == ASTNULL) ? null : _t;
				match(_t,UNARYMINUS);
				_t = _t.getFirstChild();
				left=expression(_t);
				_t = retTree_;
				_t = __t112;
				_t = _t.getNextSibling();
				result = new NegationExpression(left, ((LocationAST)unaryMinus).Line, ((LocationAST)unaryMinus).Column, 
				                    left.EndLine, left.EndCharacter);
				break;
			}
			case NOT2:
			{
				AST __t113 = _t;
				// Same shape as unary minus: the span starts at the not node and ends at its
				// operand's end.
				notExpress = (_t == ASTNULL) ? null : _t;
				match(_t,NOT2);
				_t = _t.getFirstChild();
				left=expression(_t);
				_t = retTree_;
				_t = __t113;
				_t = _t.getNextSibling();
				result = new NotExpression(left, ((LocationAST)notExpress).Line, ((LocationAST)notExpress).Column, 
				                				      left.EndLine, left.EndCharacter);
				break;
			}
			case LPAREN:
			{
				AST __t114 = _t;
				// The span uses this node's own start and end rather than the inner expression's.
				lparenparen = (_t == ASTNULL) ? null : _t;
				match(_t,LPAREN);
				_t = _t.getFirstChild();
				left=expression(_t);
				_t = retTree_;
				_t = __t114;
				_t = _t.getNextSibling();
				result = new ParenthesesExpression(left, ((LocationAST)lparenparen).Line, ((LocationAST)lparenparen).Column, 
				                                        ((LocationAST)lparenparen).EndLine, ((LocationAST)lparenparen).EndColumn);
				break;
			}
			case METHODACCESS:
			{
				AST __t115 = _t;
				// Children are the target expression, then an IDENTIFIER holding the method name,
				// then an optional argument list; the span starts at the target and ends at this
				// node's EndLine and EndColumn.
				methodAccess = (_t == ASTNULL) ? null : _t;
				match(_t,METHODACCESS);
				_t = _t.getFirstChild();
				left=expression(_t);
				_t = retTree_;
				methodName = _t;
				match(_t,IDENTIFIER);
				_t = _t.getNextSibling();
				{
				// When the name is the last child, _t is null and becomes ASTNULL, which takes the
				// NULL_TREE_LOOKAHEAD case and leaves argumentExpressions null; any expression or
				// list type is walked as the arguments.
				if (_t == null) _t = ASTNULL;
				switch ( _t.Type ) {
				case COMMA:
				case SEMICOLON:
				case OR2:
				case AND2:
				case EQ2:
				case NE3:
				case LIKE:
				case NOTLIKE:
				case IN:
				case NOTIN:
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
				case UNARYMINUS:
				case NOT2:
				case LPAREN:
				case METHODACCESS:
				case IDENTIFIER:
				case FUNCTIONACCESS:
				case NUMBER:
				case STRING:
				case DATETIME:
				case TRUE:
				case FALSE:
				case NULL:
				{
					argumentExpressions=expressions(_t);
					_t = retTree_;
					break;
				}
				case NULL_TREE_LOOKAHEAD:
				{
					break;
				}
				default:
				{
					throw new NoViableAltException(_t);
				}
				}
				}
				_t = __t115;
				_t = _t.getNextSibling();
				// A call with no arguments passes null, not an empty array, as
				// argumentExpressions.
				result = new MethodAccessExpression(left, methodName.getText(), argumentExpressions, 
				                           					left.StartLine, left.StartCharacter, 
				                            					((LocationAST)methodAccess).EndLine, ((LocationAST)methodAccess).EndColumn);
				break;
			}
			case FUNCTIONACCESS:
			{
				AST __t117 = _t;
				// The function name is this node's text, its first child (if any) is the argument
				// list, and the whole span comes from this node's four position values.
				functionAccess = (_t == ASTNULL) ? null : _t;
				match(_t,FUNCTIONACCESS);
				_t = _t.getFirstChild();
				{
				// As with method access, a missing first child leaves argumentExpressions null.
				if (_t == null) _t = ASTNULL;
				switch ( _t.Type ) {
				case COMMA:
				case SEMICOLON:
				case OR2:
				case AND2:
				case EQ2:
				case NE3:
				case LIKE:
				case NOTLIKE:
				case IN:
				case NOTIN:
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
				case UNARYMINUS:
				case NOT2:
				case LPAREN:
				case METHODACCESS:
				case IDENTIFIER:
				case FUNCTIONACCESS:
				case NUMBER:
				case STRING:
				case DATETIME:
				case TRUE:
				case FALSE:
				case NULL:
				{
					argumentExpressions=expressions(_t);
					_t = retTree_;
					break;
				}
				case NULL_TREE_LOOKAHEAD:
				{
					break;
				}
				default:
				{
					throw new NoViableAltException(_t);
				}
				}
				}
				_t = __t117;
				_t = _t.getNextSibling();
				result = new FunctionAccessExpression(functionAccess.getText(), argumentExpressions, ((LocationAST)functionAccess).Line, 
				                             	((LocationAST)functionAccess).Column, ((LocationAST)functionAccess).EndLine, ((LocationAST)functionAccess).EndColumn);
				break;
			}
			case NUMBER:
			{
				number = _t;
				match(_t,NUMBER);
				_t = _t.getNextSibling();
				// A literal sits on one line, so its end column is Column plus text length minus
				// 1: "123" at column 5 ends at column 7.
				result = new NumericLiteralExpression(number.getText(), ((LocationAST)number).Line, ((LocationAST)number).Column, 
				                              	((LocationAST)number).Line, ((LocationAST)number).Column + number.getText().Length - 1);
				break;
			}
			case STRING:
			{
				sstring = _t;
				match(_t,STRING);
				_t = _t.getNextSibling();
				// The node's text is passed as it stands, and its full length sets the end column.
				result = new StringLiteralExpression(sstring.getText(), ((LocationAST)sstring).Line, ((LocationAST)sstring).Column, 
				                              	((LocationAST)sstring).Line, ((LocationAST)sstring).Column + sstring.getText().Length - 1);
				break;
			}
			case DATETIME:
			{
				datetime = _t;
				match(_t,DATETIME);
				_t = _t.getNextSibling();
				result = new DateTimeLiteralExpression(datetime.getText(), ((LocationAST)datetime).Line, ((LocationAST)datetime).Column, 
				                             	((LocationAST)datetime).Line, ((LocationAST)datetime).Column + datetime.getText().Length - 1);
				break;
			}
			case TRUE:
			{
				truth = _t;
				match(_t,TRUE);
				_t = _t.getNextSibling();
				// TRUE and FALSE both become BooleanLiteralExpression, built from the node's text.
				result = new BooleanLiteralExpression(truth.getText(), ((LocationAST)truth).Line, ((LocationAST)truth).Column, 
				                              	((LocationAST)truth).Line, ((LocationAST)truth).Column + truth.getText().Length - 1);
				break;
			}
			case FALSE:
			{
				falsehood = _t;
				match(_t,FALSE);
				_t = _t.getNextSibling();
				result = new BooleanLiteralExpression(falsehood.getText(), ((LocationAST)falsehood).Line, ((LocationAST)falsehood).Column, 
				                                   ((LocationAST)falsehood).Line, ((LocationAST)falsehood).Column + falsehood.getText().Length - 1);
				break;
			}
			case NULL:
			{
				nula = _t;
				match(_t,NULL);
				_t = _t.getNextSibling();
				// The null literal carries a null value, but its end column still comes from the
				// node's text length.
				result = new LiteralExpression(null, ((LocationAST)nula).Line, ((LocationAST)nula).Column, 
				                            ((LocationAST)nula).Line, ((LocationAST)nula).Column + nula.getText().Length - 1);
				break;
			}
			case IDENTIFIER:
			{
				field = _t;
				match(_t,IDENTIFIER);
				_t = _t.getNextSibling();
				// A bare identifier becomes a FieldExpression named by its text.
				result = new FieldExpression(field.getText(), ((LocationAST)field).Line, ((LocationAST)field).Column, 
				                             	((LocationAST)field).Line, ((LocationAST)field).Column + field.getText().Length - 1);
				break;
			}
			default:
			{
				// Any unhandled type, including ASTNULL for a missing child, reaches this throw
				// and is reported by the catch below.
				throw new NoViableAltException(_t);
			}
			}
		}
		catch (RecognitionException ex) {
			reportError(ex);
			if (_t != null) {_t = _t.getNextSibling();}
		}
		retTree_ = _t;
		return result;
	}
	
	
	/// <summary>
	/// Display names indexed by token type, so entry 6 names OR2 and entry 45 names QUOTED_WORD;
	/// entries 0 and 2 fill codes with no constant above. The order must track the constants.
	/// </summary>
	public static readonly string[] tokenNames_ = new string[] {
		@"""<0>""",
		@"""EOF""",
		@"""<2>""",
		@"""NULL_TREE_LOOKAHEAD""",
		@"""COMMA""",
		@"""SEMICOLON""",
		@"""or""",
		@"""and""",
		@"""eq""",
		@"""ne""",
		@"""like""",
		@"""NOTLIKE""",
		@"""in""",
		@"""NOTIN""",
		@"""lt""",
		@"""le""",
		@"""gt""",
		@"""ge""",
		@"""between""",
		@"""PLUS""",
		@"""MINUS""",
		@"""mul""",
		@"""div""",
		@"""mod""",
		@"""UNARYMINUS""",
		@"""not""",
		@"""LPAREN""",
		@"""METHODACCESS""",
		@"""IDENTIFIER""",
		@"""FUNCTIONACCESS""",
		@"""NUMBER""",
		@"""STRING""",
		@"""DATETIME""",
		@"""true""",
		@"""false""",
		@"""null""",
		@"""RPAREN""",
		@"""WHITESPACE""",
		@"""ESCAPE_SINGLE""",
		@"""ESCAPE_DOUBLE""",
		@"""ESCAPE""",
		@"""LETTER""",
		@"""DIGIT""",
		@"""CHAR""",
		@"""ID_WORD""",
		@"""QUOTED_WORD"""
	};
	
}
}
