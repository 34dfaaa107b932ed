namespace QUT.Gppg {
  /// <summary>
  /// Hands tokens to the parser: yylex returns the next token number and leaves its value in
  /// yylval and its span in yylloc; the parser reports syntax errors through yyerror.
  /// </summary>
  internal abstract class AbstractScanner<TValue, TSpan> where TSpan : IMerge<TSpan>
  {
    public TValue yylval;

    public virtual TSpan yylloc
    {
      get { return default(TSpan); }
      set { }
    }

    public abstract int yylex();

    public virtual void yyerror(string format, params object[] args)
    {
    }
  }
}
