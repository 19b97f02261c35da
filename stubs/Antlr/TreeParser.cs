// Stand-in for the ANTLR 2 runtime's TreeParser (antlr): the members that 006's generated ExpressionsTreeParser calls.
using antlr.collections;

namespace antlr
{
    /// <summary>
    /// Base of generated tree walkers.
    /// </summary>
    public class TreeParser
    {
        /// <summary>
        /// Stands in for a missing node: type 3 (NULL_TREE_LOOKAHEAD), no child, no sibling.
        /// </summary>
        public static AST ASTNULL = new CommonAST { Type = 3 };

        protected string[] tokenNames;
        protected AST retTree_;

        public TreeParser()
        {
        }

        /// <summary>The node must be a real one of type <paramref name="ttype"/>.</summary>
        public void match(AST t, int ttype)
        {
            if (t == null || t == ASTNULL || t.Type != ttype)
            {
                throw new NoViableAltException(t);
            }
        }

        /// <summary>Reports a recognition error; the walk goes on.</summary>
        public virtual void reportError(RecognitionException ex)
        {
        }
    }
}
