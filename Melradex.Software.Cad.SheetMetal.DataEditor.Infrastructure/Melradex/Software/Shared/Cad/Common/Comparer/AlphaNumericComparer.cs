namespace Melradex.Software.Shared.Cad.Common.Comparer
{
    using System;

    /// <summary>
    /// Compares strings in natural order: runs of digits compare by their number, so "a2" comes
    /// before "a10".
    /// </summary>
    public static class AlphaNumericComparer
    {
        /// <summary>
        /// Compares two strings in natural order; null comes first.
        /// </summary>
        /// <returns>Less than zero if x comes first, zero if equal, greater than zero if y comes first.</returns>
        public static int Comparer(string x, string y)
        {
            if (x == null || y == null)
            {
                return (x == null ? 0 : 1) - (y == null ? 0 : 1);
            }

            int i = 0, j = 0;
            while (i < x.Length && j < y.Length)
            {
                int result;
                if (char.IsDigit(x[i]) && char.IsDigit(y[j]))
                {
                    string numberX = ReadRun(x, ref i, true).TrimStart('0'), numberY = ReadRun(y, ref j, true).TrimStart('0');
                    result = numberX.Length != numberY.Length
                        ? numberX.Length - numberY.Length
                        : string.CompareOrdinal(numberX, numberY);
                }
                else
                {
                    result = string.Compare(ReadRun(x, ref i, false), ReadRun(y, ref j, false), StringComparison.CurrentCulture);
                }

                if (result != 0)
                {
                    return result;
                }
            }

            return (x.Length - i) - (y.Length - j);
        }

        private static string ReadRun(string text, ref int index, bool digits)
        {
            int start = index;
            while (index < text.Length && char.IsDigit(text[index]) == digits)
            {
                index++;
            }

            return text.Substring(start, index - start);
        }
    }
}
