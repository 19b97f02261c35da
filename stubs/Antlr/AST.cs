// Stand-in for the ANTLR 2 runtime's AST interface (antlr.collections): only the members that 006's
// generated expression parser and tree parser call, written from those callers.
namespace antlr.collections
{
    /// <summary>
    /// A node of a child-sibling tree: its token type and text, its first child and its next sibling.
    /// </summary>
    public interface AST
    {
        int Type { get; set; }

        string getText();

        void setText(string text);

        void setType(int type);

        AST getFirstChild();

        void setFirstChild(AST child);

        AST getNextSibling();

        void setNextSibling(AST sibling);

        /// <summary>Appends <paramref name="node"/> (with its siblings) after the last child.</summary>
        void addChild(AST node);
    }
}
