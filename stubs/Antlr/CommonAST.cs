// Stand-in for the ANTLR 2 runtime's CommonAST (antlr).
using antlr.collections;

namespace antlr
{
    /// <summary>
    /// A tree node holding a token's type and text.
    /// </summary>
    public class CommonAST : AST
    {
        private string _text;
        private AST _down;
        private AST _right;

        public int Type { get; set; }

        public virtual void initialize(IToken tok)
        {
            this.Type = tok.Type;
            this._text = tok.getText();
        }

        public virtual void initialize(AST t)
        {
            this.Type = t.Type;
            this._text = t.getText();
        }

        public string getText()
        {
            return this._text;
        }

        public void setText(string text)
        {
            this._text = text;
        }

        public void setType(int type)
        {
            this.Type = type;
        }

        public AST getFirstChild()
        {
            return this._down;
        }

        public void setFirstChild(AST child)
        {
            this._down = child;
        }

        public AST getNextSibling()
        {
            return this._right;
        }

        public void setNextSibling(AST sibling)
        {
            this._right = sibling;
        }

        public void addChild(AST node)
        {
            if (node == null)
            {
                return;
            }

            if (this._down == null)
            {
                this._down = node;
                return;
            }

            var last = this._down;
            while (last.getNextSibling() != null)
            {
                last = last.getNextSibling();
            }

            last.setNextSibling(node);
        }

        public override string ToString()
        {
            return this._text;
        }
    }
}
