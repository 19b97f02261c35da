// Stand-in for the ANTLR 2 runtime's TokenStream (antlr).
namespace antlr
{
    /// <summary>
    /// A source of tokens, such as a lexer; after the last token it answers EOF.
    /// </summary>
    public interface TokenStream
    {
        IToken nextToken();
    }
}
