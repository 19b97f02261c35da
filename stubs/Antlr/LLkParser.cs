// Stand-in for the ANTLR 2 runtime's LLkParser (antlr): the members that 006's generated ExpressionsParser calls.
using antlr.collections;

namespace antlr
{
    /// <summary>
    /// Base of generated parsers that look k tokens ahead.
    /// </summary>
    public class LLkParser
    {
        protected string[] tokenNames;
        protected AST returnAST;
        protected ASTFactory astFactory;
        private readonly ParserSharedInputState _inputState;

        public LLkParser(TokenBuffer tokenBuf, int k)
            : this(new ParserSharedInputState { input = tokenBuf }, k)
        {
        }

        public LLkParser(TokenStream lexer, int k)
            : this(new TokenBuffer(lexer), k)
        {
        }

        public LLkParser(ParserSharedInputState state, int k)
        {
            this._inputState = state;
        }

        public int LA(int i)
        {
            return this.LT(i).Type;
        }

        public IToken LT(int i)
        {
            return this._inputState.input.LT(i);
        }

        /// <summary>Consumes a token of type <paramref name="t"/>; any other token is an error at that token.</summary>
        public void match(int t)
        {
            var token = this.LT(1);
            if (token.Type != t)
            {
                throw new RecognitionException(
                    "expecting " + this.TokenName(t) + ", found '" + token.getText() + "'", this.getFilename(), token.getLine(), token.getColumn());
            }

            this._inputState.input.consume();
        }

        public string getFilename()
        {
            return null;
        }

        public AST getAST()
        {
            return this.returnAST;
        }

        public void setASTNodeClass(string name)
        {
            this.astFactory.setASTNodeClass(name);
        }

        /// <summary>Forgets the tokens read ahead and the last tree, for a new input.</summary>
        public void resetState()
        {
            this._inputState.input.reset();
            this.returnAST = null;
        }

        private string TokenName(int t)
        {
            return this.tokenNames != null && t >= 0 && t < this.tokenNames.Length ? this.tokenNames[t] : t.ToString();
        }
    }
}
