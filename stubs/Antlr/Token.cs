// Stand-in for the ANTLR 2 runtime's Token (antlr).
namespace antlr
{
    /// <summary>
    /// A token made by a lexer.
    /// </summary>
    public class Token : IToken
    {
        public const int EOF_TYPE = 1;

        /// <summary>
        /// Keeps the text, line and column, which ANTLR 2's base Token does not; there, CommonToken
        /// keeps them.
        /// </summary>
        private readonly string _text;
        private readonly int _line;
        private readonly int _column;

        public Token(int type, string text, int line, int column)
        {
            this.Type = type;
            this._text = text;
            this._line = line;
            this._column = column;
        }

        public int Type { get; set; }

        public string getText()
        {
            return this._text;
        }

        public int getLine()
        {
            return this._line;
        }

        public int getColumn()
        {
            return this._column;
        }
    }
}
