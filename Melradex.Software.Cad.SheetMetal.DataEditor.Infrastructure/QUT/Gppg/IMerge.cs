/*
 * Merge combines this span with last into one span value.
 */
namespace QUT.Gppg {
  internal interface IMerge<TSpan>
  {
    TSpan Merge(TSpan last);
  }
}
