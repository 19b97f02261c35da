// Stand-in for the ANTLR 2 runtime's ASTFactory (antlr).
using System;
using System.Linq;
using antlr.collections;

namespace antlr
{
    /// <summary>
    /// Makes tree nodes of the class named by <see cref="setASTNodeClass"/> (else <see cref="CommonAST"/>) and joins
    /// them into the tree a rule builds.
    /// </summary>
    public class ASTFactory
    {
        private Type _nodeType = typeof(CommonAST);

        /// <summary>
        /// Uses the class of that full name, looked for among the loaded assemblies (it may be internal to its own).
        /// </summary>
        public void setASTNodeClass(string name)
        {
            this._nodeType = AppDomain.CurrentDomain.GetAssemblies()
                .Select(a => a.GetType(name, false))
                .FirstOrDefault(t => t != null) ?? throw new TypeLoadException(name);
        }

        public void setMaxNodeType(int type)
        {
        }

        public AST create(IToken tok)
        {
            var node = (CommonAST)Activator.CreateInstance(this._nodeType, true);
            node.initialize(tok);
            return node;
        }

        /// <summary>Adds <paramref name="child"/> after the last child of the pair's root, or makes it the root.</summary>
        public void addASTChild(ref ASTPair currentAST, AST child)
        {
            if (child == null)
            {
                return;
            }

            if (currentAST.root == null)
            {
                currentAST.root = child;
            }
            else if (currentAST.child == null)
            {
                currentAST.root.setFirstChild(child);
            }
            else
            {
                currentAST.child.setNextSibling(child);
            }

            currentAST.child = LastSibling(child);
        }

        /// <summary>Puts <paramref name="root"/> over the pair's old root (and its siblings).</summary>
        public void makeASTRoot(ref ASTPair currentAST, AST root)
        {
            if (root == null)
            {
                return;
            }

            root.addChild(currentAST.root);
            currentAST.child = currentAST.root == null ? null : LastSibling(currentAST.root);
            currentAST.root = root;
        }

        private static AST LastSibling(AST node)
        {
            while (node.getNextSibling() != null)
            {
                node = node.getNextSibling();
            }

            return node;
        }
    }
}
