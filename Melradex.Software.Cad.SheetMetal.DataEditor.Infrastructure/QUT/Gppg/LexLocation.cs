namespace QUT.Gppg {
  /// <summary>
  /// The span of a token in the formula, as zero-based character positions.
  /// </summary>
  internal class LexLocation : IMerge<LexLocation>
  {
    public int StartColumn { get; }
    public int EndColumn { get; }

    public LexLocation(int startColumn, int endColumn)
    {
      StartColumn = startColumn;
      EndColumn = endColumn;
    }

    public LexLocation Merge(LexLocation last)
    {
      return new LexLocation(StartColumn, last.EndColumn);
    }
  }
}
