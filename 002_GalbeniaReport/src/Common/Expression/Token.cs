namespace Galbenia.Report.Common.Expression {

    /// <summary>
    /// 标记类
    /// </summary>
    public class Token {


	int _Line;
	int _Col;
	string _Data;
	TokenKind _TokenKind;

	/// <summary>
	/// 实例化标记类
	/// </summary>
	/// <param name="kind"></param>
	/// <param name="data"></param>
	/// <param name="line"></param>
	/// <param name="col"></param>
	public Token(TokenKind kind, string data, int line, int col) {
	    _TokenKind = kind;
	    _Line = line;
	    _Col = col;
	    _Data = data;
	}

	/// <summary>
	/// 列
	/// </summary>
	public int Col {
	    get { return _Col; }
	}

	/// <summary>
	/// 数据
	/// </summary>
	public string Data {
	    get { return _Data; }
	    set { _Data = value; }
	}

	/// <summary>
	/// 行
	/// </summary>
	public int Line {
	    get { return _Line; }
	}

	/// <summary>
	/// 标记类型
	/// </summary>
	public TokenKind TokenKind {
	    get { return _TokenKind; }
	    set { _TokenKind = value; }
	}
    }
}
