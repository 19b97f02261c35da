// Stand-in for the ANTLR 2 runtime's RecognitionException (antlr).
using System;

namespace antlr
{
    /// <summary>
    /// The input does not fit the grammar; says where.
    /// </summary>
    public class RecognitionException : Exception
    {
        private readonly int _line;
        private readonly int _column;

        public RecognitionException(string message, string fileName, int line, int column)
            : base(message)
        {
            this.fileName = fileName;
            this._line = line;
            this._column = column;
        }

        public string fileName;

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
