using System;

namespace QUT.Gppg {
  /// <summary>
  /// Table-driven LALR(1) driver for a generated parser: the subclass supplies the tables in
  /// Initialize and the semantic actions in DoAction.
  /// </summary>
  internal abstract class ShiftReduceParser<TValue, TSpan> where TSpan : IMerge<TSpan>
  {
    /// <summary>
    /// Shifts a real token must make after a recovery before a new syntax error is reported.
    /// </summary>
    private const int ShiftsToRecover = 3;

    private State[] states;
    private Rule[] rules;
    private int errorToken;
    private int endOfFileToken;
    private int shiftsSinceError;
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

    protected void InitSpecialTokens(int err, int end)
    {
      errorToken = err;
      endOfFileToken = end;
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
    /// Ends error recovery, so the next syntax error is reported again.
    /// </summary>
    protected void yyerrok()
    {
      shiftsSinceError = ShiftsToRecover;
    }

    protected static string CharToString(char c)
    {
      return c == '\n' ? "'\\n'" : "'" + c + "'";
    }

    /// <summary>
    /// Parses the scanner's tokens. True when the input is accepted, false on YYAbort or on a
    /// syntax error that no error rule recovers.
    /// </summary>
    public bool Parse()
    {
      Initialize();
      stateStack = new PushdownPrefixState<State>();
      ValueStack = new PushdownPrefixState<TValue>();
      stateStack.Push(states[0]);
      ValueStack.Push(default(TValue));
      shiftsSinceError = ShiftsToRecover;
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
              action = 0;
          }

          if (action > 0)
          {
            stateStack.Push(states[action]);
            ValueStack.Push(Scanner.yylval);
            next = 0;
            if (shiftsSinceError < ShiftsToRecover)
              shiftsSinceError++;
          }
          else if (action == -1)
          {
            return true;
          }
          else if (action < 0)
          {
            Reduce(-action);
          }
          else if (!Recover(ref next))
          {
            return false;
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

    /// <summary>
    /// Reports the error (unless still recovering from the last one), then pops to the nearest
    /// state that shifts the error token and shifts it. A token that fails right after that is
    /// dropped. False when no state takes the error token or the input ends.
    /// </summary>
    private bool Recover(ref int next)
    {
      if (shiftsSinceError == 0)
      {
        if (next == endOfFileToken)
          return false;
        next = 0;
        return true;
      }

      if (shiftsSinceError == ShiftsToRecover)
        Scanner.yyerror("unexpected {0}", TerminalToString(next));
      int target;
      while (stateStack.Top.ParserTable == null || !stateStack.Top.ParserTable.TryGetValue(errorToken, out target) || target <= 0)
      {
        if (stateStack.Depth == 1)
          return false;
        stateStack.Pop(1);
        ValueStack.Pop(1);
      }

      stateStack.Push(states[target]);
      ValueStack.Push(default(TValue));
      shiftsSinceError = 0;
      return true;
    }

    private class AbortException : Exception
    {
    }
  }
}
