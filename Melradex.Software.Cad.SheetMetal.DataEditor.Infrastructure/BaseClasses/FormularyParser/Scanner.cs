/*
 * Turns a formula into the tokens that Parser pulls through yylex, putting each ZAHL number in
 * yylval.dval. Each call skips blanks other than line ends, reads one token and records its span
 * in yylloc. At the end of the text it emits one line end, unless the last token already was one,
 * and EOF after that, so "2+3" yields 2, +, 3, line end, EOF. yyerror keeps only the first
 * message, whether it comes from here or from the parser.
 */
using System.Collections.Generic;
using System.Globalization;
using QUT.Gppg;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.BaseClasses.FormularyParser
{
  /// <summary>
  /// Splits a formula into the tokens of Parser. Names are read without regard to case; the text
  /// ends with a line end even where it has none. The first syntax error, its own or the parser's,
  /// is kept in SyntaxError.
  /// </summary>
  internal class Scanner : AbstractScanner<ValueType, LexLocation>
  {
    private const string SingleCharacterTokens = "\n+-*/^()[]{}|?:!°";

    private static readonly Dictionary<string, Tokens> Names = new Dictionary<string, Tokens>
    {
      { "sin", Tokens.SIN }, { "cos", Tokens.COS }, { "tan", Tokens.TAN },
      { "asin", Tokens.ASIN }, { "acos", Tokens.ACOS }, { "atan", Tokens.ATAN },
      { "grad", Tokens.GRAD }, { "rad", Tokens.RAD }, { "exp", Tokens.EXP }, { "ln", Tokens.LN }, { "lg", Tokens.LG },
      { "pi", Tokens.pi }, { "s", Tokens.s }, { "r", Tokens.r }, { "v", Tokens.v }, { "w", Tokens.w }, { "b", Tokens.b },
    };

    private readonly string text;
    private int position;
    /// <summary>
    /// Starts as a line end, so an empty text gives EOF at once.
    /// </summary>
    private int lastToken = '\n';

    internal Scanner(string text)
    {
      this.text = text;
    }

    internal string SyntaxError { get; private set; }

    internal LexLocation yylloc { get; private set; }

    public override int yylex()
    {
      while (position < text.Length && text[position] != '\n' && char.IsWhiteSpace(text[position]))
        position++;
      int start = position;
      yylval = default(ValueType);
      lastToken = NextToken();
      yylloc = new LexLocation(start, position);
      if (lastToken == (int)Tokens.error)
        yyerror("unknown symbol '{0}'", text.Substring(start, position - start));
      return lastToken;
    }

    public override void yyerror(string format, params object[] args)
    {
      // Later errors are dropped, so the message describes the first one found.
      if (SyntaxError == null)
        SyntaxError = string.Format(CultureInfo.InvariantCulture, "Syntax error at position {0}: ", yylloc.StartColumn + 1) + string.Format(format, args) + ".";
    }

    private int NextToken()
    {
      if (position == text.Length)
        return lastToken == '\n' || lastToken == (int)Tokens.EOF ? (int)Tokens.EOF : '\n';
      int start = position;
      char c = text[position++];
      if (IsDigit(c) || c == '.')
      {
        // Digits and dots run together, so "1.2.3" fails to parse and becomes an error token;
        // signs, commas and exponents are never part of a number.
        while (position < text.Length && (IsDigit(text[position]) || text[position] == '.'))
          position++;
        if (!double.TryParse(text.Substring(start, position - start), NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out yylval.dval))
          return (int)Tokens.error;
        return (int)Tokens.ZAHL;
      }

      if (char.IsLetter(c))
      {
        // A letter run is one name, so "sinx" is unknown, while "2r" splits into 2 and r.
        while (position < text.Length && char.IsLetter(text[position]))
          position++;
        Tokens name;
        return Names.TryGetValue(text.Substring(start, position - start).ToLowerInvariant(), out name) ? (int)name : (int)Tokens.error;
      }

      // Checked before the single characters, so ">=" becomes GE and not GT followed by "=".
      if (position < text.Length && text[position] == '=' && "><=!".IndexOf(c) >= 0)
      {
        position++;
        return (int)(c == '>' ? Tokens.GE : c == '<' ? Tokens.LE : c == '=' ? Tokens.EQ : Tokens.NE);
      }

      if (c == '>' || c == '<')
        return (int)(c == '>' ? Tokens.GT : Tokens.LT);
      // A lone '=' is not in the set and gives an error token.
      return SingleCharacterTokens.IndexOf(c) >= 0 ? c : (int)Tokens.error;
    }

    private static bool IsDigit(char c)
    {
      return c >= '0' && c <= '9';
    }
  }
}
