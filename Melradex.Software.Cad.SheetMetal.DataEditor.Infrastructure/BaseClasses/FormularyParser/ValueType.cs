/*
 * Holds a bool and a double together; a default instance holds false and 0.
 */
using System;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.BaseClasses.FormularyParser
{
  struct ValueType
  {
    internal bool bval;
    internal double dval;
  }
}
