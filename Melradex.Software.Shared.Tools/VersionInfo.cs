/*
 * Holds a four-part version as an int array, writes and reads it as dot-separated text, and orders
 * two versions part by part from the first, so that versions can be compared with < and >.
 */
using System.Globalization;

namespace Melradex.Software.Shared.Tools
{
    /// <summary>
    /// A four-part version number "major.minor.build.revision".
    /// </summary>
    public class VersionInfo
    {
        private readonly int[] parts;

        public VersionInfo(int major, int minor, int build, int revision)
        {
            parts = new int[] { major, minor, build, revision };
        }

        /// <summary>
        /// Reads "a.b.c.d" as written by <see cref="ToString"/>; returns null on any other text.
        /// </summary>
        public static VersionInfo Parse(string s)
        {
            // Null is read as empty text, which splits into one part and so fails the count of
            // four.
            string[] texts = (s ?? string.Empty).Split('.');
            if (texts.Length != 4)
            {
                return null;
            }
            int[] n = new int[4];
            for (int i = 0; i < 4; i++)
            {
                // NumberStyles.None accepts digits only, so a sign, a space or a value above
                // int.MaxValue makes TryParse fail, and "1.2.3.-4" gives null.
                if (!int.TryParse(texts[i], NumberStyles.None, CultureInfo.InvariantCulture, out n[i]))
                {
                    return null;
                }
            }
            return new VersionInfo(n[0], n[1], n[2], n[3]);
        }

        public override string ToString()
        {
            return string.Join(".", parts);
        }

        private static int Compare(VersionInfo a, VersionInfo b)
        {
            for (int i = 0; i < 4; i++)
            {
                if (a.parts[i] != b.parts[i])
                {
                    return a.parts[i].CompareTo(b.parts[i]);
                }
            }
            return 0;
        }

        public static bool operator <(VersionInfo a, VersionInfo b)
        {
            return Compare(a, b) < 0;
        }

        public static bool operator >(VersionInfo a, VersionInfo b)
        {
            return Compare(a, b) > 0;
        }
    }
}
