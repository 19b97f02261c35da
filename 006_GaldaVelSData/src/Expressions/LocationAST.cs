/*
 * Extends ANTLR's CommonAST node with start and end positions so the tree parser can give
 * expressions their source spans.
 */
namespace GaldaVel.SData.Expressions {
using AST                       = antlr.collections.AST;

internal class LocationAST : antlr.CommonAST {
	private int _iColumn = 0;
	private int _iLine = 0;
	private int _iEndColumn = 0;
	private int _iEndLine = 0;

	/// <summary>
	/// Takes the start position from the token; the end fields are left untouched.
	/// </summary>
	public override void initialize(antlr.IToken tok) {
		base.initialize(tok);
		_iLine = tok.getLine();
		_iColumn = tok.getColumn();
	}
	
	/// <summary>
	/// Copies only the start position, and only from another LocationAST; EndLine and EndColumn
	/// stay 0 until set.
	/// </summary>
	public override void initialize(AST t) {
		base.initialize(t);
		LocationAST lAst = t as LocationAST;
		if (lAst != null) {
			_iLine = lAst.Line;
			_iColumn = lAst.Column;
		}
	}

	public int Line {
		get {
			return _iLine;
		}
		set {
			_iLine = value;
		}
	}
	
	public int Column {
		get {
			return _iColumn;
		}
		set {
			_iColumn = value;
		}
	}

	public int EndLine {
		get {
			return _iEndLine;
		}
		set {
			_iEndLine = value;
		}
	}
	
	public int EndColumn {
		get {
			return _iEndColumn;
		}
		set {
			_iEndColumn = value;
		}
	}
}
}
