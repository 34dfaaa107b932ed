/*
 * Token kinds for the formula parser, numbered 177 to 203 with no gaps, so each name maps to one
 * distinct integer.
 */
namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.BaseClasses.FormularyParser
{
  enum Tokens
  {
    error = 177,
    EOF = 178,
    GT = 179,
    GE = 180,
    EQ = 181,
    LE = 182,
    LT = 183,
    NE = 184,
    SIN = 185,
    COS = 186,
    TAN = 187,
    ASIN = 188,
    ACOS = 189,
    ATAN = 190,
    EXP = 191,
    LG = 192,
    LN = 193,
    GRAD = 194,
    RAD = 195,
    pi = 196,
    s = 197,
    r = 198,
    v = 199,
    ZAHL = 200,
    w = 201,
    b = 202,
    UMINUS = 203,
  }
}
