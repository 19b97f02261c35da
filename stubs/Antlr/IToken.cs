// Stand-in for the ANTLR 2 runtime's IToken (antlr).
namespace antlr
{
    /// <summary>
    /// A token of the input: its type, text and 1-based position.
    /// </summary>
    public interface IToken
    {
        int Type { get; set; }

        string getText();

        int getLine();

        int getColumn();
    }
}
