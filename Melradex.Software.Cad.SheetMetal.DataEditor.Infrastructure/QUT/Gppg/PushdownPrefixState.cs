using System.Collections.Generic;

namespace QUT.Gppg {
  /// <summary>
  /// The parser's stack; index 0 is the bottom, Depth - 1 the top.
  /// </summary>
  internal class PushdownPrefixState<T>
  {
    private readonly List<T> items = new List<T>();

    public T this[int index]
    {
      get { return items[index]; }
    }

    public int Depth
    {
      get { return items.Count; }
    }

    internal T Top
    {
      get { return items[items.Count - 1]; }
    }

    internal void Push(T item)
    {
      items.Add(item);
    }

    internal void Pop(int count)
    {
      items.RemoveRange(items.Count - count, count);
    }
  }
}
