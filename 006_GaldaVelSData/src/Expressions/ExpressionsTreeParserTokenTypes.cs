/*
 * Repeats the token type codes declared inside ExpressionsTreeParser, with equal names and values,
 * so other code can refer to them by name without the parser. The two lists must change together,
 * and tokenNames_ is indexed by these values.
 */
namespace GaldaVel.SData.Expressions {
	
internal class ExpressionsTreeParserTokenTypes	  {
	/// <summary>
	/// Codes start at 1 and skip 2; codes 0 and 2 have only placeholder names in tokenNames_.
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
}
}
