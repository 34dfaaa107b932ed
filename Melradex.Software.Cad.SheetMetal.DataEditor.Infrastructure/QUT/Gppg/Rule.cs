namespace QUT.Gppg {
  /// <summary>
  /// A grammar rule: the non-terminal it yields (negative) and its right-hand side symbols.
  /// </summary>
  internal class Rule
  {
    internal readonly int LeftHandSide;
    internal readonly int[] RightHandSide;

    internal Rule(int lhs, int[] rhs)
    {
      LeftHandSide = lhs;
      RightHandSide = rhs;
    }
  }
}
