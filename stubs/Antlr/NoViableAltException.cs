// Stand-in for the ANTLR 2 runtime's NoViableAltException (antlr).
using antlr.collections;

namespace antlr
{
    /// <summary>
    /// No rule alternative fits the token (or tree node) at hand.
    /// </summary>
    public class NoViableAltException : RecognitionException
    {
        public NoViableAltException(IToken token, string fileName)
            : base("unexpected token: " + token.getText(), fileName, token.getLine(), token.getColumn())
        {
        }

        public NoViableAltException(AST node)
            : base("unexpected AST node: " + (node == null ? "null" : node.getText()), null, 0, 0)
        {
        }
    }
}
