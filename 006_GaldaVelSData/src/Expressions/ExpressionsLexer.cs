/*
 * Turns filter text into tokens for ExpressionsParser, one per nextToken call. The whole input is
 * read into memory up front, and a cursor with a line and column walks through it. nextToken skips
 * whitespace, records where the token starts, and then picks a reader from the first character:
 * one-character punctuation, quoted strings, '@'-delimited dates, numbers, or identifiers.
 * Keywords are looked up only after a plain single word has been read, so a dotted or bracketed
 * name is never mistaken for one. Every token carries the line and column of its first character,
 * and errors are RecognitionExceptions at the position where the bad construct starts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using antlr;

namespace GaldaVel.SData.Expressions
{
    /// <summary>
    /// Splits filter text into the tokens of <see cref="ExpressionsParser"/>. Keywords are the lower-case words of
    /// the parser's token names, matched in any case; positions are 1-based (LF, CR LF or CR starts a line).
    /// Whitespace is skipped; at the end EOF is answered on every call.
    /// </summary>
    internal class ExpressionsLexer : TokenStream
    {
        /// <summary>
        /// Built once from the parser's token names, with case ignored. Each name loses its
        /// surrounding double quotes. Only names that then start with a lower-case letter become
        /// keywords, mapped to their index as the token type. If two names give the same word, the
        /// later index wins.
        /// </summary>
        private static readonly Dictionary<string, int> Keywords = GetKeywords();

        /// <summary>
        /// The whole input. Peek and Substring index into it directly.
        /// </summary>
        private string _text;
        /// <summary>
        /// Index of the next unread character; it equals _text.Length at the end.
        /// </summary>
        private int _position;
        /// <summary>
        /// Line of the next unread character, starting at 1. Advance keeps it up to date.
        /// </summary>
        private int _line;
        /// <summary>
        /// Column of the next unread character, starting at 1. It resets to 1 after each line
        /// break.
        /// </summary>
        private int _column;

        public ExpressionsLexer(TextReader reader)
        {
            resetState(reader);
        }

        /// <summary>
        /// Starts again on new input, from line 1, column 1.
        /// </summary>
        public void resetState(TextReader reader)
        {
            // The reader is drained in full, so later reads see a fixed string and can look ahead
            // without limit.
            _text = reader.ReadToEnd();
            _position = 0;
            _line = 1;
            _column = 1;
        }

        /// <summary>
        /// Whitespace is skipped before the start position is captured, so a token's position is
        /// that of its first real character. At the end this returns a new EOF token on every call,
        /// at the final position.
        /// </summary>
        public IToken nextToken()
        {
            SkipWhitespace();

            int line = _line, column = _column;
            if (_position >= _text.Length)
                return new Token(Token.EOF_TYPE, "EOF", line, column);

            char c = _text[_position];
            switch (c)
            {
                case ',': return Single(ExpressionsParser.COMMA);
                case ';': return Single(ExpressionsParser.SEMICOLON);
                case '+': return Single(ExpressionsParser.PLUS);
                case '-': return Single(ExpressionsParser.MINUS);
                case '(': return Single(ExpressionsParser.LPAREN);
                case ')': return Single(ExpressionsParser.RPAREN);
                case '\'':
                case '"':
                    return ReadString(c, line, column);
                case '@':
                    return new Token(ExpressionsParser.DATETIME, ReadDelimited('@', '@', line, column), line, column);
            }

            // A number must start with a digit. ".5" reaches no branch and is rejected as an
            // unexpected '.'.
            if (Char.IsDigit(c))
                return ReadNumber(line, column);

            // A '[' opens a bracketed identifier part. A digit never starts an identifier because
            // it was taken by the number test above.
            if (IsWordStart(c) || c == '[')
                return ReadIdentifier(line, column);

            // Any other character, such as '=' or '*', is an error at its own position.
            throw new RecognitionException("unexpected char: '" + c + "'", null, line, column);
        }

        private static Dictionary<string, int> GetKeywords()
        {
            var keywords = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            for (int type = 0; type < ExpressionsParser.tokenNames_.Length; type++)
            {
                string word = ExpressionsParser.tokenNames_[type].Trim('"');
                // An empty name, or one starting with an upper-case letter, a digit or a symbol,
                // is not a keyword.
                if (word.Length > 0 && Char.IsLower(word[0]))
                    keywords[word] = type;
            }
            return keywords;
        }

        private static bool IsWordStart(char c)
        {
            return Char.IsLetter(c) || c == '_' || c == '$';
        }

        private static bool IsWordPart(char c)
        {
            return IsWordStart(c) || Char.IsDigit(c);
        }

        /// <summary>
        /// Past the end this answers '\0'. No digit, word or delimiter test accepts '\0', so
        /// callers can look ahead without bounds checks.
        /// </summary>
        private char Peek(int offset)
        {
            int index = _position + offset;
            return index < _text.Length ? _text[index] : '\0';
        }

        /// <summary>
        /// Moves past one character, keeping the line and column.
        /// </summary>
        private char Advance()
        {
            char c = _text[_position++];
            if (c == '\n' || (c == '\r' && Peek(0) != '\n'))
            {
                _line++;
                _column = 1;
            }
            else
                _column++;
            return c;
        }

        private void SkipWhitespace()
        {
            // Only space, tab, CR and LF are skipped. Other whitespace characters reach the
            // unexpected-character error.
            while (_position < _text.Length && (_text[_position] == ' ' || _text[_position] == '\t' || _text[_position] == '\r' || _text[_position] == '\n'))
                Advance();
        }

        private IToken Single(int type)
        {
            int line = _line, column = _column;
            return new Token(type, Advance().ToString(), line, column);
        }

        /// <summary>
        /// Digits, then an optional '.' that is taken only when a digit follows it. "12.5" is one
        /// token. "12." gives "12" and then an error on the lone '.'. The text is kept as written
        /// and is not converted here.
        /// </summary>
        private IToken ReadNumber(int line, int column)
        {
            int start = _position;
            while (Char.IsDigit(Peek(0)))
                Advance();
            if (Peek(0) == '.' && Char.IsDigit(Peek(1)))
            {
                Advance();
                while (Char.IsDigit(Peek(0)))
                    Advance();
            }
            return new Token(ExpressionsParser.NUMBER, _text.Substring(start, _position - start), line, column);
        }

        /// <summary>
        /// A quoted string: the delimiter doubled stands for itself, and a backslash takes the next character as it
        /// is. The text keeps the delimiters around the unescaped content.
        /// </summary>
        private IToken ReadString(char quote, int line, int column)
        {
            // For the input 'it''s', the token text is 'it's'. For "a\"b" it is "a"b". The opening
            // delimiter goes in first, through Advance.
            var sb = new StringBuilder();
            sb.Append(Advance());
            while (true)
            {
                // An unterminated string is reported at the position of its opening quote, not
                // where the input ran out.
                if (_position >= _text.Length)
                    throw new RecognitionException("unterminated string", null, line, column);
                char c = Advance();
                if (c == '\\')
                {
                    if (_position >= _text.Length)
                        throw new RecognitionException("unterminated string", null, line, column);
                    sb.Append(Advance());
                }
                else if (c == quote)
                {
                    // A single delimiter ends the string. A doubled one adds one copy and the loop
                    // goes on.
                    if (Peek(0) != quote)
                        break;
                    sb.Append(Advance());
                }
                else
                    sb.Append(c);
            }
            // The closing delimiter was consumed without being appended, so it is added here to
            // keep the text quoted on both sides.
            sb.Append(quote);
            return new Token(ExpressionsParser.STRING, sb.ToString(), line, column);
        }

        /// <summary>
        /// Text from <paramref name="open"/> to the next <paramref name="close"/>, both kept.
        /// </summary>
        private string ReadDelimited(char open, char close, int line, int column)
        {
            // There is no escape here: the first close character ends the text. Used for '@…@'
            // dates and '[…]' name parts, and both delimiters stay in the result.
            int start = _position;
            Advance();
            while (_position < _text.Length && _text[_position] != close)
                Advance();
            if (_position >= _text.Length)
                throw new RecognitionException("missing '" + close + "'", null, line, column);
            Advance();
            return _text.Substring(start, _position - start);
        }

        /// <summary>
        /// Words and bracketed words joined by dots, as one identifier; a single plain word may be a keyword.
        /// </summary>
        private IToken ReadIdentifier(int line, int column)
        {
            int start = _position;
            // Becomes false once a bracket or a joining dot is seen. Only a single plain word can
            // be a keyword.
            bool single = true;
            while (true)
            {
                if (Peek(0) == '[')
                {
                    single = false;
                    // A bracketed part may hold spaces, dots or any other character up to the
                    // first ']'. A missing ']' is reported where the '[' stands.
                    ReadDelimited('[', ']', _line, _column);
                }
                else
                {
                    while (IsWordPart(Peek(0)))
                        Advance();
                }

                // A dot joins parts only when a word start or '[' follows it. "a.b.[c d]" is one
                // identifier, while in "a.1" the "a" ends and the '.' then fails as an unexpected
                // character.
                if (Peek(0) == '.' && (IsWordStart(Peek(1)) || Peek(1) == '['))
                {
                    single = false;
                    Advance();
                }
                else
                    break;
            }

            string text = _text.Substring(start, _position - start);
            int keyword;
            // The lookup ignores case, so upper-case and lower-case spellings of a keyword give
            // the same token type. The text keeps the input's spelling.
            if (single && Keywords.TryGetValue(text, out keyword))
                return new Token(keyword, text, line, column);
            return new Token(ExpressionsParser.IDENTIFIER, text, line, column);
        }
    }
}
