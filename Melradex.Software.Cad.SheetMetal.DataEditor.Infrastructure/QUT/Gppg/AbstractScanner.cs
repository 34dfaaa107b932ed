namespace QUT.Gppg {
  /// <summary>
  /// Hands tokens to the parser: yylex returns the next token number and leaves its value in
  /// yylval; the parser reports syntax errors through yyerror.
  /// </summary>
  internal abstract class AbstractScanner<TValue, TSpan> where TSpan : IMerge<TSpan>
  {
    public TValue yylval;

    public abstract int yylex();

    public virtual void yyerror(string format, params object[] args)
    {
    }
  }
}
