/*
 * Flag set of allowed length ranges, stored as long and passed to length input requests.
 */
using System;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Constants
{
    [FlagsAttribute]
    public enum LengthRange : long
    {
        None = 0
        , GreaterThan0mm = 1
        , GreaterThanOrEqualTo0mm = 1 << 1
    }
}
