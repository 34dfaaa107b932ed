using System.Collections.Generic;

namespace QUT.Gppg {
  /// <summary>
  /// One state of the parse table. An action above 0 shifts to that state, below 0 reduces by
  /// rule -action; a state without a terminal table takes its default action without looking ahead.
  /// </summary>
  internal class State
  {
    internal int number;
    internal readonly Dictionary<int, int> ParserTable;
    internal readonly Dictionary<int, int> Goto;
    internal readonly int DefaultAction;

    internal State(int[] actions, int[] goTo) : this(actions)
    {
      Goto = ToTable(goTo);
    }

    internal State(int[] actions)
    {
      ParserTable = ToTable(actions);
    }

    internal State(int defaultAction)
    {
      DefaultAction = defaultAction;
    }

    internal State(int defaultAction, int[] goTo) : this(defaultAction)
    {
      Goto = ToTable(goTo);
    }

    /// <summary>
    /// Reads (symbol, target) pairs; non-terminals are given as negative numbers.
    /// </summary>
    private static Dictionary<int, int> ToTable(int[] pairs)
    {
      var table = new Dictionary<int, int>();
      for (int i = 0; i < pairs.Length; i += 2)
        table[pairs[i]] = pairs[i + 1];
      return table;
    }
  }
}
