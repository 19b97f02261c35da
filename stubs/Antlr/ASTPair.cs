// Stand-in for the ANTLR 2 runtime's ASTPair (antlr).
using antlr.collections;

namespace antlr
{
    /// <summary>
    /// The tree a rule is building: its root and the last child added to it.
    /// </summary>
    public struct ASTPair
    {
        public AST root;

        public AST child;
    }
}
