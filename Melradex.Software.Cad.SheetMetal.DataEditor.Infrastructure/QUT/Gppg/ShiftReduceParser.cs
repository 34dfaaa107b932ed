using System;

namespace QUT.Gppg {
  /// <summary>
  /// Table-driven LALR(1) driver for a generated parser: the subclass supplies the tables in
  /// Initialize and the semantic actions in DoAction.
  /// </summary>
  internal abstract class ShiftReduceParser<TValue, TSpan> where TSpan : IMerge<TSpan>
  {
    private State[] states;
    private Rule[] rules;
    private PushdownPrefixState<State> stateStack;

    /// <summary>
    /// The value of the rule being reduced; it starts as the value of the rule's first symbol.
    /// </summary>
    protected TValue CurrentSemanticValue;

    protected AbstractScanner<TValue, TSpan> Scanner { get; set; }

    protected PushdownPrefixState<TValue> ValueStack { get; private set; }

    protected ShiftReduceParser()
    {
    }

    protected abstract void Initialize();

    protected abstract void DoAction(int actionNumber);

    protected abstract string TerminalToString(int terminal);

    /// <summary>
    /// The error and end tokens matter only to error recovery, which this driver does not do.
    /// </summary>
    protected void InitSpecialTokens(int err, int end)
    {
    }

    protected void InitStates(State[] states)
    {
      this.states = states;
    }

    protected void InitRules(Rule[] rules)
    {
      this.rules = rules;
    }

    /// <summary>
    /// The names of the non-terminals serve only to print the tables, which this driver never does.
    /// </summary>
    protected void InitNonTerminals(string[] names)
    {
    }

    /// <summary>
    /// Ends the parse at once; Parse then returns false.
    /// </summary>
    protected static void YYAbort()
    {
      throw new AbortException();
    }

    /// <summary>
    /// Ends error recovery; a syntax error ends the parse here, so there is none to end.
    /// </summary>
    protected void yyerrok()
    {
    }

    protected static string CharToString(char c)
    {
      return c == '\n' ? "'\\n'" : "'" + c + "'";
    }

    /// <summary>
    /// Parses the scanner's tokens. True when the input is accepted, false on YYAbort or on a
    /// syntax error, which is reported to the scanner.
    /// </summary>
    public bool Parse()
    {
      Initialize();
      stateStack = new PushdownPrefixState<State>();
      ValueStack = new PushdownPrefixState<TValue>();
      stateStack.Push(states[0]);
      ValueStack.Push(default(TValue));
      int next = 0;
      try
      {
        while (true)
        {
          State top = stateStack.Top;
          int action = top.DefaultAction;
          if (top.ParserTable != null)
          {
            if (next == 0)
              next = Scanner.yylex();
            if (!top.ParserTable.TryGetValue(next, out action))
            {
              Scanner.yyerror("unexpected {0}", TerminalToString(next));
              return false;
            }
          }

          if (action > 0)
          {
            stateStack.Push(states[action]);
            ValueStack.Push(Scanner.yylval);
            next = 0;
          }
          else if (action == -1)
          {
            return true;
          }
          else
          {
            Reduce(-action);
          }
        }
      }
      catch (AbortException)
      {
        return false;
      }
    }

    private void Reduce(int ruleNumber)
    {
      Rule rule = rules[ruleNumber];
      int length = rule.RightHandSide.Length;
      CurrentSemanticValue = length > 0 ? ValueStack[ValueStack.Depth - length] : default(TValue);
      DoAction(ruleNumber);
      stateStack.Pop(length);
      ValueStack.Pop(length);
      stateStack.Push(states[stateStack.Top.Goto[rule.LeftHandSide]]);
      ValueStack.Push(CurrentSemanticValue);
    }

    private class AbortException : Exception
    {
    }
  }
}
