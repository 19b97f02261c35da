// Stand-in for the ANTLR 2 runtime's ParserSharedInputState (antlr).
namespace antlr
{
    /// <summary>
    /// The input that parsers share: a token buffer.
    /// </summary>
    public class ParserSharedInputState
    {
        public TokenBuffer input;
    }
}
