// Stand-in for the ANTLR 2 runtime's TokenBuffer (antlr).
using System.Collections.Generic;

namespace antlr
{
    /// <summary>
    /// Looks ahead into a token stream: <see cref="LT"/> reads tokens on demand, <see cref="consume"/> drops the first.
    /// </summary>
    public class TokenBuffer
    {
        private readonly TokenStream _input;
        private readonly List<IToken> _queue = new List<IToken>();

        public TokenBuffer(TokenStream input)
        {
            this._input = input;
        }

        /// <summary>The i-th token ahead, 1-based.</summary>
        public IToken LT(int i)
        {
            while (this._queue.Count < i)
            {
                this._queue.Add(this._input.nextToken());
            }

            return this._queue[i - 1];
        }

        public void consume()
        {
            this.LT(1);
            this._queue.RemoveAt(0);
        }

        /// <summary>Forgets the tokens read ahead, so reading starts again from the stream.</summary>
        public void reset()
        {
            this._queue.Clear();
        }
    }
}
