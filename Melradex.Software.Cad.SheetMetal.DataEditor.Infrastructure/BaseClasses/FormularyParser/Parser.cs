using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Globalization;
using QUT.Gppg;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.BaseClasses.FormularyParser
{
	[GeneratedCodeAttribute( "Gardens Point Parser Generator", "1.5.2")]
	internal class Parser: ShiftReduceParser<ValueType, LexLocation>
	{
		#region Scanner Error Codes
		private static int errorCode = 0;
		private static bool onlyRunParser = false;
		#endregion

		#region Linear Tolerance
		private static double? linearTolerance = 1E-20;
		#endregion

		#region Alpha,Beta,delta Beta
		private static double? beta;
		internal static double? Beta
		{
			get { return beta; }

			set
			{
				if (value.HasValue)
				{
					beta = MelradexMath.ConvertToRadian(value.Value);
				}
				else
				{
					beta = value;
				}
			}
		}
		#endregion

		#region Versatz,Astrundung, Blechdicke
		private static double? offset;
		private static double? radius;
		private static double? thickness;
		#endregion

		private static double? result;

		private static Dictionary<int, string> aliasses;

		internal static double? Result
		{
			get
			{
				return result;
			}
		}

		#region Error Handling

		private static void SetErrorCode(int error)
		{
			errorCode = error;
		}

		internal static int ErrorCode
		{
			get
			{
				return Parser.errorCode;
			}
		}
		#endregion

		#region Entry Point

		public static bool Parse( QUT.Gppg.AbstractScanner<ValueType, LexLocation> scanner, bool onlyParsing, double? inclusiveAngle, double? zOffset, double? bendRadius, double? sheetThickness, double? melradexLinearTolerance )
		{
			try
			{
				Parser.errorCode = 0;
				Parser.onlyRunParser = onlyParsing;
			    if (melradexLinearTolerance != null)
			    {
			        Parser.linearTolerance = melradexLinearTolerance;
			    }
			    else
			    {
			        Parser.linearTolerance = 1E-20;
			    }

			    Parser.Beta = inclusiveAngle;
				Parser.offset = zOffset;
				Parser.radius = bendRadius;
				Parser.thickness = sheetThickness;
				Parser.result = null;

				Parser parser = new Parser();
				parser.Scanner = scanner;
				bool accepted = parser.Parse();
				parser = null;

				return accepted;
			}
			catch( Exception )
			{
				return false;
			}
		}
		#endregion

		#region Constants
		static State[] states;
		static Rule[] rules;

        static string[] nonTerms;

        static Parser()
        {
            rules = new Rule[44];
            states = new State[106];
            nonTerms = new string[] { "list", "expr", "condition", "number", "function", "vergleich", "$accept" };
            states[0] = new State(-2, new int[] { -1, 1 });
            states[1] = new State(new int[] { 178, 2, 177, 104, 40, 16, 91, 19, 123, 22, 124, 25, 45, 28, 63, 31, 185, 39, 186, 43, 187, 47, 188, 51, 189, 55, 190, 59, 194, 63, 195, 67, 191, 71, 193, 75, 192, 79, 196, 83, 197, 84, 198, 85, 199, 86, 201, 87, 202, 88, 200, 90 }, new int[] { -2, 3, -3, 30, -5, 38, -4, 89 });
            states[2] = new State(-1);
            states[3] = new State(new int[] { 10, 4, 176, 5, 43, 6, 45, 8, 42, 10, 47, 12, 94, 14 });
            states[4] = new State(-3);
            states[5] = new State(-9);
            states[6] = new State(new int[] { 40, 16, 91, 19, 123, 22, 124, 25, 45, 28, 63, 31, 185, 39, 186, 43, 187, 47, 188, 51, 189, 55, 190, 59, 194, 63, 195, 67, 191, 71, 193, 75, 192, 79, 196, 83, 197, 84, 198, 85, 199, 86, 201, 87, 202, 88, 200, 90 }, new int[] { -2, 7, -3, 30, -5, 38, -4, 89 });
            states[7] = new State(new int[] { 176, 5, 43, -10, 45, -10, 42, 10, 47, 12, 94, 14, 10, -10, 41, -10, 93, -10, 125, -10, 124, -10, 179, -10, 180, -10, 181, -10, 182, -10, 183, -10, 184, -10, 58, -10, 33, -10 });
            states[8] = new State(new int[] { 40, 16, 91, 19, 123, 22, 124, 25, 45, 28, 63, 31, 185, 39, 186, 43, 187, 47, 188, 51, 189, 55, 190, 59, 194, 63, 195, 67, 191, 71, 193, 75, 192, 79, 196, 83, 197, 84, 198, 85, 199, 86, 201, 87, 202, 88, 200, 90 }, new int[] { -2, 9, -3, 30, -5, 38, -4, 89 });
            states[9] = new State(new int[] { 176, 5, 43, -11, 45, -11, 42, 10, 47, 12, 94, 14, 10, -11, 41, -11, 93, -11, 125, -11, 124, -11, 179, -11, 180, -11, 181, -11, 182, -11, 183, -11, 184, -11, 58, -11, 33, -11 });
            states[10] = new State(new int[] { 40, 16, 91, 19, 123, 22, 124, 25, 45, 28, 63, 31, 185, 39, 186, 43, 187, 47, 188, 51, 189, 55, 190, 59, 194, 63, 195, 67, 191, 71, 193, 75, 192, 79, 196, 83, 197, 84, 198, 85, 199, 86, 201, 87, 202, 88, 200, 90 }, new int[] { -2, 11, -3, 30, -5, 38, -4, 89 });
            states[11] = new State(new int[] { 176, 5, 43, -12, 45, -12, 42, -12, 47, -12, 94, 14, 10, -12, 41, -12, 93, -12, 125, -12, 124, -12, 179, -12, 180, -12, 181, -12, 182, -12, 183, -12, 184, -12, 58, -12, 33, -12 });
            states[12] = new State(new int[] { 40, 16, 91, 19, 123, 22, 124, 25, 45, 28, 63, 31, 185, 39, 186, 43, 187, 47, 188, 51, 189, 55, 190, 59, 194, 63, 195, 67, 191, 71, 193, 75, 192, 79, 196, 83, 197, 84, 198, 85, 199, 86, 201, 87, 202, 88, 200, 90 }, new int[] { -2, 13, -3, 30, -5, 38, -4, 89 });
            states[13] = new State(new int[] { 176, 5, 43, -13, 45, -13, 42, -13, 47, -13, 94, 14, 10, -13, 41, -13, 93, -13, 125, -13, 124, -13, 179, -13, 180, -13, 181, -13, 182, -13, 183, -13, 184, -13, 58, -13, 33, -13 });
            states[14] = new State(new int[] { 40, 16, 91, 19, 123, 22, 124, 25, 45, 28, 63, 31, 185, 39, 186, 43, 187, 47, 188, 51, 189, 55, 190, 59, 194, 63, 195, 67, 191, 71, 193, 75, 192, 79, 196, 83, 197, 84, 198, 85, 199, 86, 201, 87, 202, 88, 200, 90 }, new int[] { -2, 15, -3, 30, -5, 38, -4, 89 });
            states[15] = new State(new int[] { 176, 5, 43, -14, 45, -14, 42, -14, 47, -14, 94, 14, 10, -14, 41, -14, 93, -14, 125, -14, 124, -14, 179, -14, 180, -14, 181, -14, 182, -14, 183, -14, 184, -14, 58, -14, 33, -14 });
            states[16] = new State(new int[] { 40, 16, 91, 19, 123, 22, 124, 25, 45, 28, 63, 31, 185, 39, 186, 43, 187, 47, 188, 51, 189, 55, 190, 59, 194, 63, 195, 67, 191, 71, 193, 75, 192, 79, 196, 83, 197, 84, 198, 85, 199, 86, 201, 87, 202, 88, 200, 90 }, new int[] { -2, 17, -3, 30, -5, 38, -4, 89 });
            states[17] = new State(new int[] { 41, 18, 176, 5, 43, 6, 45, 8, 42, 10, 47, 12, 94, 14 });
            states[18] = new State(-5);
            states[19] = new State(new int[] { 40, 16, 91, 19, 123, 22, 124, 25, 45, 28, 63, 31, 185, 39, 186, 43, 187, 47, 188, 51, 189, 55, 190, 59, 194, 63, 195, 67, 191, 71, 193, 75, 192, 79, 196, 83, 197, 84, 198, 85, 199, 86, 201, 87, 202, 88, 200, 90 }, new int[] { -2, 20, -3, 30, -5, 38, -4, 89 });
            states[20] = new State(new int[] { 93, 21, 176, 5, 43, 6, 45, 8, 42, 10, 47, 12, 94, 14 });
            states[21] = new State(-6);
            states[22] = new State(new int[] { 40, 16, 91, 19, 123, 22, 124, 25, 45, 28, 63, 31, 185, 39, 186, 43, 187, 47, 188, 51, 189, 55, 190, 59, 194, 63, 195, 67, 191, 71, 193, 75, 192, 79, 196, 83, 197, 84, 198, 85, 199, 86, 201, 87, 202, 88, 200, 90 }, new int[] { -2, 23, -3, 30, -5, 38, -4, 89 });
            states[23] = new State(new int[] { 125, 24, 176, 5, 43, 6, 45, 8, 42, 10, 47, 12, 94, 14 });
            states[24] = new State(-7);
            states[25] = new State(new int[] { 40, 16, 91, 19, 123, 22, 124, 25, 45, 28, 63, 31, 185, 39, 186, 43, 187, 47, 188, 51, 189, 55, 190, 59, 194, 63, 195, 67, 191, 71, 193, 75, 192, 79, 196, 83, 197, 84, 198, 85, 199, 86, 201, 87, 202, 88, 200, 90 }, new int[] { -2, 26, -3, 30, -5, 38, -4, 89 });
            states[26] = new State(new int[] { 124, 27, 176, 5, 43, 6, 45, 8, 42, 10, 47, 12, 94, 14 });
            states[27] = new State(-8);
            states[28] = new State(new int[] { 40, 16, 91, 19, 123, 22, 124, 25, 45, 28, 63, 31, 185, 39, 186, 43, 187, 47, 188, 51, 189, 55, 190, 59, 194, 63, 195, 67, 191, 71, 193, 75, 192, 79, 196, 83, 197, 84, 198, 85, 199, 86, 201, 87, 202, 88, 200, 90 }, new int[] { -2, 29, -3, 30, -5, 38, -4, 89 });
            states[29] = new State(new int[] { 176, 5, 43, -15, 45, -15, 42, 10, 47, 12, 94, 14, 10, -15, 41, -15, 93, -15, 125, -15, 124, -15, 179, -15, 180, -15, 181, -15, 182, -15, 183, -15, 184, -15, 58, -15, 33, -15 });
            states[30] = new State(-16);
            states[31] = new State(new int[] { 40, 16, 91, 19, 123, 22, 124, 25, 45, 28, 63, 31, 185, 39, 186, 43, 187, 47, 188, 51, 189, 55, 190, 59, 194, 63, 195, 67, 191, 71, 193, 75, 192, 79, 196, 83, 197, 84, 198, 85, 199, 86, 201, 87, 202, 88, 200, 90 }, new int[] { -6, 32, -2, 91, -3, 30, -5, 38, -4, 89 });
            states[32] = new State(new int[] { 58, 33 });
            states[33] = new State(new int[] { 40, 16, 91, 19, 123, 22, 124, 25, 45, 28, 63, 31, 185, 39, 186, 43, 187, 47, 188, 51, 189, 55, 190, 59, 194, 63, 195, 67, 191, 71, 193, 75, 192, 79, 196, 83, 197, 84, 198, 85, 199, 86, 201, 87, 202, 88, 200, 90 }, new int[] { -2, 34, -3, 30, -5, 38, -4, 89 });
            states[34] = new State(new int[] { 58, 35, 176, 5, 43, 6, 45, 8, 42, 10, 47, 12, 94, 14 });
            states[35] = new State(new int[] { 40, 16, 91, 19, 123, 22, 124, 25, 45, 28, 63, 31, 185, 39, 186, 43, 187, 47, 188, 51, 189, 55, 190, 59, 194, 63, 195, 67, 191, 71, 193, 75, 192, 79, 196, 83, 197, 84, 198, 85, 199, 86, 201, 87, 202, 88, 200, 90 }, new int[] { -2, 36, -3, 30, -5, 38, -4, 89 });
            states[36] = new State(new int[] { 33, 37, 176, 5, 43, 6, 45, 8, 42, 10, 47, 12, 94, 14 });
            states[37] = new State(-25);
            states[38] = new State(-17);
            states[39] = new State(new int[] { 40, 40 });
            states[40] = new State(new int[] { 40, 16, 91, 19, 123, 22, 124, 25, 45, 28, 63, 31, 185, 39, 186, 43, 187, 47, 188, 51, 189, 55, 190, 59, 194, 63, 195, 67, 191, 71, 193, 75, 192, 79, 196, 83, 197, 84, 198, 85, 199, 86, 201, 87, 202, 88, 200, 90 }, new int[] { -2, 41, -3, 30, -5, 38, -4, 89 });
            states[41] = new State(new int[] { 41, 42, 176, 5, 43, 6, 45, 8, 42, 10, 47, 12, 94, 14 });
            states[42] = new State(-32);
            states[43] = new State(new int[] { 40, 44 });
            states[44] = new State(new int[] { 40, 16, 91, 19, 123, 22, 124, 25, 45, 28, 63, 31, 185, 39, 186, 43, 187, 47, 188, 51, 189, 55, 190, 59, 194, 63, 195, 67, 191, 71, 193, 75, 192, 79, 196, 83, 197, 84, 198, 85, 199, 86, 201, 87, 202, 88, 200, 90 }, new int[] { -2, 45, -3, 30, -5, 38, -4, 89 });
            states[45] = new State(new int[] { 41, 46, 176, 5, 43, 6, 45, 8, 42, 10, 47, 12, 94, 14 });
            states[46] = new State(-33);
            states[47] = new State(new int[] { 40, 48 });
            states[48] = new State(new int[] { 40, 16, 91, 19, 123, 22, 124, 25, 45, 28, 63, 31, 185, 39, 186, 43, 187, 47, 188, 51, 189, 55, 190, 59, 194, 63, 195, 67, 191, 71, 193, 75, 192, 79, 196, 83, 197, 84, 198, 85, 199, 86, 201, 87, 202, 88, 200, 90 }, new int[] { -2, 49, -3, 30, -5, 38, -4, 89 });
            states[49] = new State(new int[] { 41, 50, 176, 5, 43, 6, 45, 8, 42, 10, 47, 12, 94, 14 });
            states[50] = new State(-34);
            states[51] = new State(new int[] { 40, 52 });
            states[52] = new State(new int[] { 40, 16, 91, 19, 123, 22, 124, 25, 45, 28, 63, 31, 185, 39, 186, 43, 187, 47, 188, 51, 189, 55, 190, 59, 194, 63, 195, 67, 191, 71, 193, 75, 192, 79, 196, 83, 197, 84, 198, 85, 199, 86, 201, 87, 202, 88, 200, 90 }, new int[] { -2, 53, -3, 30, -5, 38, -4, 89 });
            states[53] = new State(new int[] { 41, 54, 176, 5, 43, 6, 45, 8, 42, 10, 47, 12, 94, 14 });
            states[54] = new State(-35);
            states[55] = new State(new int[] { 40, 56 });
            states[56] = new State(new int[] { 40, 16, 91, 19, 123, 22, 124, 25, 45, 28, 63, 31, 185, 39, 186, 43, 187, 47, 188, 51, 189, 55, 190, 59, 194, 63, 195, 67, 191, 71, 193, 75, 192, 79, 196, 83, 197, 84, 198, 85, 199, 86, 201, 87, 202, 88, 200, 90 }, new int[] { -2, 57, -3, 30, -5, 38, -4, 89 });
            states[57] = new State(new int[] { 41, 58, 176, 5, 43, 6, 45, 8, 42, 10, 47, 12, 94, 14 });
            states[58] = new State(-36);
            states[59] = new State(new int[] { 40, 60 });
            states[60] = new State(new int[] { 40, 16, 91, 19, 123, 22, 124, 25, 45, 28, 63, 31, 185, 39, 186, 43, 187, 47, 188, 51, 189, 55, 190, 59, 194, 63, 195, 67, 191, 71, 193, 75, 192, 79, 196, 83, 197, 84, 198, 85, 199, 86, 201, 87, 202, 88, 200, 90 }, new int[] { -2, 61, -3, 30, -5, 38, -4, 89 });
            states[61] = new State(new int[] { 41, 62, 176, 5, 43, 6, 45, 8, 42, 10, 47, 12, 94, 14 });
            states[62] = new State(-37);
            states[63] = new State(new int[] { 40, 64 });
            states[64] = new State(new int[] { 40, 16, 91, 19, 123, 22, 124, 25, 45, 28, 63, 31, 185, 39, 186, 43, 187, 47, 188, 51, 189, 55, 190, 59, 194, 63, 195, 67, 191, 71, 193, 75, 192, 79, 196, 83, 197, 84, 198, 85, 199, 86, 201, 87, 202, 88, 200, 90 }, new int[] { -2, 65, -3, 30, -5, 38, -4, 89 });
            states[65] = new State(new int[] { 41, 66, 176, 5, 43, 6, 45, 8, 42, 10, 47, 12, 94, 14 });
            states[66] = new State(-38);
            states[67] = new State(new int[] { 40, 68 });
            states[68] = new State(new int[] { 40, 16, 91, 19, 123, 22, 124, 25, 45, 28, 63, 31, 185, 39, 186, 43, 187, 47, 188, 51, 189, 55, 190, 59, 194, 63, 195, 67, 191, 71, 193, 75, 192, 79, 196, 83, 197, 84, 198, 85, 199, 86, 201, 87, 202, 88, 200, 90 }, new int[] { -2, 69, -3, 30, -5, 38, -4, 89 });
            states[69] = new State(new int[] { 41, 70, 176, 5, 43, 6, 45, 8, 42, 10, 47, 12, 94, 14 });
            states[70] = new State(-39);
            states[71] = new State(new int[] { 40, 72 });
            states[72] = new State(new int[] { 40, 16, 91, 19, 123, 22, 124, 25, 45, 28, 63, 31, 185, 39, 186, 43, 187, 47, 188, 51, 189, 55, 190, 59, 194, 63, 195, 67, 191, 71, 193, 75, 192, 79, 196, 83, 197, 84, 198, 85, 199, 86, 201, 87, 202, 88, 200, 90 }, new int[] { -2, 73, -3, 30, -5, 38, -4, 89 });
            states[73] = new State(new int[] { 41, 74, 176, 5, 43, 6, 45, 8, 42, 10, 47, 12, 94, 14 });
            states[74] = new State(-40);
            states[75] = new State(new int[] { 40, 76 });
            states[76] = new State(new int[] { 40, 16, 91, 19, 123, 22, 124, 25, 45, 28, 63, 31, 185, 39, 186, 43, 187, 47, 188, 51, 189, 55, 190, 59, 194, 63, 195, 67, 191, 71, 193, 75, 192, 79, 196, 83, 197, 84, 198, 85, 199, 86, 201, 87, 202, 88, 200, 90 }, new int[] { -2, 77, -3, 30, -5, 38, -4, 89 });
            states[77] = new State(new int[] { 41, 78, 176, 5, 43, 6, 45, 8, 42, 10, 47, 12, 94, 14 });
            states[78] = new State(-41);
            states[79] = new State(new int[] { 40, 80 });
            states[80] = new State(new int[] { 40, 16, 91, 19, 123, 22, 124, 25, 45, 28, 63, 31, 185, 39, 186, 43, 187, 47, 188, 51, 189, 55, 190, 59, 194, 63, 195, 67, 191, 71, 193, 75, 192, 79, 196, 83, 197, 84, 198, 85, 199, 86, 201, 87, 202, 88, 200, 90 }, new int[] { -2, 81, -3, 30, -5, 38, -4, 89 });
            states[81] = new State(new int[] { 41, 82, 176, 5, 43, 6, 45, 8, 42, 10, 47, 12, 94, 14 });
            states[82] = new State(-42);
            states[83] = new State(-18);
            states[84] = new State(-19);
            states[85] = new State(-20);
            states[86] = new State(-21);
            states[87] = new State(-22);
            states[88] = new State(-23);
            states[89] = new State(-24);
            states[90] = new State(-43);
            states[91] = new State(new int[] { 179, 92, 176, 5, 43, 6, 45, 8, 42, 10, 47, 12, 94, 14, 180, 94, 181, 96, 182, 98, 183, 100, 184, 102 });
            states[92] = new State(new int[] { 40, 16, 91, 19, 123, 22, 124, 25, 45, 28, 63, 31, 185, 39, 186, 43, 187, 47, 188, 51, 189, 55, 190, 59, 194, 63, 195, 67, 191, 71, 193, 75, 192, 79, 196, 83, 197, 84, 198, 85, 199, 86, 201, 87, 202, 88, 200, 90 }, new int[] { -2, 93, -3, 30, -5, 38, -4, 89 });
            states[93] = new State(new int[] { 176, 5, 43, 6, 45, 8, 42, 10, 47, 12, 94, 14, 58, -26 });
            states[94] = new State(new int[] { 40, 16, 91, 19, 123, 22, 124, 25, 45, 28, 63, 31, 185, 39, 186, 43, 187, 47, 188, 51, 189, 55, 190, 59, 194, 63, 195, 67, 191, 71, 193, 75, 192, 79, 196, 83, 197, 84, 198, 85, 199, 86, 201, 87, 202, 88, 200, 90 }, new int[] { -2, 95, -3, 30, -5, 38, -4, 89 });
            states[95] = new State(new int[] { 176, 5, 43, 6, 45, 8, 42, 10, 47, 12, 94, 14, 58, -27 });
            states[96] = new State(new int[] { 40, 16, 91, 19, 123, 22, 124, 25, 45, 28, 63, 31, 185, 39, 186, 43, 187, 47, 188, 51, 189, 55, 190, 59, 194, 63, 195, 67, 191, 71, 193, 75, 192, 79, 196, 83, 197, 84, 198, 85, 199, 86, 201, 87, 202, 88, 200, 90 }, new int[] { -2, 97, -3, 30, -5, 38, -4, 89 });
            states[97] = new State(new int[] { 176, 5, 43, 6, 45, 8, 42, 10, 47, 12, 94, 14, 58, -28 });
            states[98] = new State(new int[] { 40, 16, 91, 19, 123, 22, 124, 25, 45, 28, 63, 31, 185, 39, 186, 43, 187, 47, 188, 51, 189, 55, 190, 59, 194, 63, 195, 67, 191, 71, 193, 75, 192, 79, 196, 83, 197, 84, 198, 85, 199, 86, 201, 87, 202, 88, 200, 90 }, new int[] { -2, 99, -3, 30, -5, 38, -4, 89 });
            states[99] = new State(new int[] { 176, 5, 43, 6, 45, 8, 42, 10, 47, 12, 94, 14, 58, -29 });
            states[100] = new State(new int[] { 40, 16, 91, 19, 123, 22, 124, 25, 45, 28, 63, 31, 185, 39, 186, 43, 187, 47, 188, 51, 189, 55, 190, 59, 194, 63, 195, 67, 191, 71, 193, 75, 192, 79, 196, 83, 197, 84, 198, 85, 199, 86, 201, 87, 202, 88, 200, 90 }, new int[] { -2, 101, -3, 30, -5, 38, -4, 89 });
            states[101] = new State(new int[] { 176, 5, 43, 6, 45, 8, 42, 10, 47, 12, 94, 14, 58, -30 });
            states[102] = new State(new int[] { 40, 16, 91, 19, 123, 22, 124, 25, 45, 28, 63, 31, 185, 39, 186, 43, 187, 47, 188, 51, 189, 55, 190, 59, 194, 63, 195, 67, 191, 71, 193, 75, 192, 79, 196, 83, 197, 84, 198, 85, 199, 86, 201, 87, 202, 88, 200, 90 }, new int[] { -2, 103, -3, 30, -5, 38, -4, 89 });
            states[103] = new State(new int[] { 176, 5, 43, 6, 45, 8, 42, 10, 47, 12, 94, 14, 58, -31 });
            states[104] = new State(new int[] { 10, 105 });
            states[105] = new State(-4);
            for (int i = 0; i < states.Length; i++)
                states[i].number = i;

            rules[1] = new Rule(-7, new int[] { -1, 178 });
            rules[2] = new Rule(-1, new int[] {  });
            rules[3] = new Rule(-1, new int[] { -1, -2, 10 });
            rules[4] = new Rule(-1, new int[] { -1, 177, 10 });
            rules[5] = new Rule(-2, new int[] { 40, -2, 41 });
            rules[6] = new Rule(-2, new int[] { 91, -2, 93 });
            rules[7] = new Rule(-2, new int[] { 123, -2, 125 });
            rules[8] = new Rule(-2, new int[] { 124, -2, 124 });
            rules[9] = new Rule(-2, new int[] { -2, 176 });
            rules[10] = new Rule(-2, new int[] { -2, 43, -2 });
            rules[11] = new Rule(-2, new int[] { -2, 45, -2 });
            rules[12] = new Rule(-2, new int[] { -2, 42, -2 });
            rules[13] = new Rule(-2, new int[] { -2, 47, -2 });
            rules[14] = new Rule(-2, new int[] { -2, 94, -2 });
            rules[15] = new Rule(-2, new int[] { 45, -2 });
            rules[16] = new Rule(-2, new int[] { -3 });
            rules[17] = new Rule(-2, new int[] { -5 });
            rules[18] = new Rule(-2, new int[] { 196 });
            rules[19] = new Rule(-2, new int[] { 197 });
            rules[20] = new Rule(-2, new int[] { 198 });
            rules[21] = new Rule(-2, new int[] { 199 });
            rules[22] = new Rule(-2, new int[] { 201 });
            rules[23] = new Rule(-2, new int[] { 202 });
            rules[24] = new Rule(-2, new int[] { -4 });
            rules[25] = new Rule(-3, new int[] { 63, -6, 58, -2, 58, -2, 33 });
            rules[26] = new Rule(-6, new int[] { -2, 179, -2 });
            rules[27] = new Rule(-6, new int[] { -2, 180, -2 });
            rules[28] = new Rule(-6, new int[] { -2, 181, -2 });
            rules[29] = new Rule(-6, new int[] { -2, 182, -2 });
            rules[30] = new Rule(-6, new int[] { -2, 183, -2 });
            rules[31] = new Rule(-6, new int[] { -2, 184, -2 });
            rules[32] = new Rule(-5, new int[] { 185, 40, -2, 41 });
            rules[33] = new Rule(-5, new int[] { 186, 40, -2, 41 });
            rules[34] = new Rule(-5, new int[] { 187, 40, -2, 41 });
            rules[35] = new Rule(-5, new int[] { 188, 40, -2, 41 });
            rules[36] = new Rule(-5, new int[] { 189, 40, -2, 41 });
            rules[37] = new Rule(-5, new int[] { 190, 40, -2, 41 });
            rules[38] = new Rule(-5, new int[] { 194, 40, -2, 41 });
            rules[39] = new Rule(-5, new int[] { 195, 40, -2, 41 });
            rules[40] = new Rule(-5, new int[] { 191, 40, -2, 41 });
            rules[41] = new Rule(-5, new int[] { 193, 40, -2, 41 });
            rules[42] = new Rule(-5, new int[] { 192, 40, -2, 41 });
            rules[43] = new Rule(-4, new int[] { 200 });

        }
        protected override void Initialize()
        {
            this.InitSpecialTokens((int)Tokens.error, (int)Tokens.EOF);
            this.InitStates(Parser.states);
            this.InitRules(Parser.rules);
            this.InitNonTerminals(Parser.nonTerms);
        }
		#endregion

		#region User Code
		protected override void DoAction( int action )
		{
			switch (action)
			{
				case 3: // list -> list, expr, '\n'
				{
					result = ValueStack[ ValueStack.Depth-2 ].dval;
				}
				break;
				case 4: // list -> list, error, '\n'
				{
					yyerrok();
				}
				break;
				case 5: // expr -> '(', expr, ')'
				{
					CurrentSemanticValue.dval = ValueStack[ValueStack.Depth-2].dval;
				}
				break;
				case 6: // expr -> '[', expr, ']'
				{
					CurrentSemanticValue.dval = ValueStack[ValueStack.Depth-2].dval;
				}
				break;
				case 7: // expr -> '{', expr, '}'
				{
					CurrentSemanticValue.dval = ValueStack[ValueStack.Depth-2].dval;
				}
				break;
				case 8: // expr -> '|', expr, '|'
				{
					CurrentSemanticValue.dval = Math.Abs( ValueStack[ValueStack.Depth-2].dval );
				}
				break;
				case 9: // expr -> expr, '°'
				{
					if ( Parser.onlyRunParser )
					{
					    CurrentSemanticValue.dval = 1;
					}
					else
					{
						CurrentSemanticValue.dval = MelradexMath.ConvertToRadian( ValueStack[ValueStack.Depth-2].dval );
					}
				}
				break;
				case 10: // expr -> expr, '+', expr
				{
				    CurrentSemanticValue.dval = ValueStack[ValueStack.Depth-3].dval + ValueStack[ValueStack.Depth-1].dval;
				}
				break;
				case 11: // expr -> expr, '-', expr
				{
				    CurrentSemanticValue.dval = ValueStack[ValueStack.Depth-3].dval - ValueStack[ValueStack.Depth-1].dval;
				}
				break;
				case 12: // expr -> expr, '*', expr
				{
				    CurrentSemanticValue.dval = ValueStack[ValueStack.Depth-3].dval * ValueStack[ValueStack.Depth-1].dval;
				}
				break;
				case 13: // expr -> expr, '/', expr
				{
					if ( Parser.onlyRunParser )
					{
					    CurrentSemanticValue.dval = 1;
					}
					else
					{
                        if (ValueStack[ValueStack.Depth - 1].dval == 0d)
						{
							SetErrorCode( (int)MelradexErrorCodes.DivisionZero );
						    Parser.YYAbort();
						}

						CurrentSemanticValue.dval = ValueStack[ValueStack.Depth-3].dval / ValueStack[ValueStack.Depth-1].dval ;
					}
				}
				break;
				case 14: // expr -> expr, '^', expr
				{
					if ( Parser.onlyRunParser )
					{
					    CurrentSemanticValue.dval = 1;
					}
					else
					{
						CurrentSemanticValue.dval = Math.Pow( ValueStack[ValueStack.Depth-3].dval, ValueStack[ValueStack.Depth-1].dval );

						if( CurrentSemanticValue.dval == 0.0d )
						{
							SetErrorCode( (int)MelradexErrorCodes.PowZero );
						    Parser.YYAbort();
						}

						if( !(CurrentSemanticValue.dval > Double.MinValue) || !(CurrentSemanticValue.dval < Double.MaxValue) )
						{
							SetErrorCode( (int)MelradexErrorCodes.PowNotABetween );
						    Parser.YYAbort();
						}
					}
				}
				break;
				case 15: // expr -> '-', expr
				{
					CurrentSemanticValue.dval = -ValueStack[ValueStack.Depth-1].dval;
				}
				break;
				case 16: // expr -> condition
				{
					CurrentSemanticValue.dval = ValueStack[ValueStack.Depth-1].dval;
				}
				break;
				case 17: // expr -> function
				{
					CurrentSemanticValue.dval = ValueStack[ValueStack.Depth-1].dval;
				}
				break;
				case 18: // expr -> pi
				{
					CurrentSemanticValue.dval = Math.PI;
				}
				break;
				case 19: // expr -> blechdicke
				{
					if ( Parser.onlyRunParser )
					{
					    CurrentSemanticValue.dval = 1;
					}
					else
					{
						if( thickness != null )
						{
							CurrentSemanticValue.dval = (double)thickness;
						}
						else
						{
							SetErrorCode( (int)MelradexErrorCodes.NoSheetMetalThickness );
						}
					}
				}
				break;
				case 20: // expr -> astrundung
				{
                    if (Parser.onlyRunParser)
					{
					    CurrentSemanticValue.dval = 1;
					}
					else
					{
						if( radius != null )
						{
							CurrentSemanticValue.dval = (double)radius;
						}
						else
						{
							SetErrorCode( (int)MelradexErrorCodes.NoBendRadius );
						}
					}
				}
				break;
				case 21: // expr -> versatz
				{
					if ( Parser.onlyRunParser )
					{
					    CurrentSemanticValue.dval = 1;
					}
					else
					{
						if( offset != null )
						{
							CurrentSemanticValue.dval = (double)offset;
						}
						else
						{
							SetErrorCode( (int)MelradexErrorCodes.NoOffset );
						}
					}
				}
				break;
				case 22: // expr -> alpha
				{
					if ( Parser.onlyRunParser )
					{
					    CurrentSemanticValue.dval = 1;
					}
					else
					{
						if( Parser.Beta != null )
						{
							CurrentSemanticValue.dval = Parser.Beta.Value;
						}
						else
						{
							SetErrorCode( (int)MelradexErrorCodes.NoAlpha );
						}
					}
				}
				break;
				case 23: // expr -> alphaGrad
				{
					if ( Parser.onlyRunParser )
					{
					    CurrentSemanticValue.dval = 1;
					}
					else
					{
						if( Parser.Beta != null )
						{
							CurrentSemanticValue.dval = MelradexMath.ConvertToGrad( Parser.Beta.Value );
						}
						else
						{
							SetErrorCode( (int)MelradexErrorCodes.NoAlphaGrad );
						}
					}
				}
				break;
				case 25: // condition -> '?', vergleich, ':', expr, ':', expr, '!'
				{
					if( ValueStack[ValueStack.Depth-6].bval )
					{
						CurrentSemanticValue.dval = ValueStack[ValueStack.Depth-4].dval;
					}
					else
					{
					    CurrentSemanticValue.dval = ValueStack[ValueStack.Depth-2].dval;
					}
				}
				break;
				case 26: // vergleich -> expr > expr
				{
				    CurrentSemanticValue.bval = (ValueStack[ValueStack.Depth-3].dval - ValueStack[ValueStack.Depth-1].dval) > (double)linearTolerance && linearTolerance != null;
				}
				break;
				case 27: // vergleich -> expr >= expr
				{
                    CurrentSemanticValue.bval = (ValueStack[ValueStack.Depth - 3].dval - ValueStack[ValueStack.Depth - 1].dval) >= -(double)linearTolerance && linearTolerance != null;
				}
				break;
				case 28: // vergleich -> expr == expr
				{
				    CurrentSemanticValue.bval = Math.Abs(ValueStack[ValueStack.Depth-3].dval - ValueStack[ValueStack.Depth-1].dval) <= (double)linearTolerance && linearTolerance != null;
				}
				break;
				case 29: // vergleich -> expr <= expr
				{
					CurrentSemanticValue.bval = ( ValueStack[ValueStack.Depth-1].dval - ValueStack[ValueStack.Depth-3].dval ) >= -(double)linearTolerance && linearTolerance != null;
				}
				break;
				case 30: // vergleich -> expr < expr
				{
					CurrentSemanticValue.bval = ( ValueStack[ValueStack.Depth-1].dval - ValueStack[ValueStack.Depth-3].dval ) > (double)linearTolerance && linearTolerance != null;
				}
				break;
				case 31: // vergleich -> expr != expr
				{
					CurrentSemanticValue.bval = Math.Abs( ValueStack[ValueStack.Depth-3].dval - ValueStack[ValueStack.Depth-1].dval ) > (double)linearTolerance && linearTolerance != null;
				}
				break;
				case 32: // function -> sin, '(', expr, ')'
				{
					if( Parser.onlyRunParser )
					{
					    CurrentSemanticValue.dval = 1;
					}
					else
					{
					    CurrentSemanticValue.dval = Math.Sin( ValueStack[ValueStack.Depth-2].dval );
					}
				}
				break;
				case 33: // function -> cos, '(', expr, ')'
				{
					if ( Parser.onlyRunParser )
					{
					    CurrentSemanticValue.dval = 1;
					}
					else
					{
					    CurrentSemanticValue.dval = Math.Cos( ValueStack[ValueStack.Depth-2].dval );
					}
				}
				break;
				case 34: // function -> tan, '(', expr, ')'
				{
					if ( Parser.onlyRunParser )
					{
					    CurrentSemanticValue.dval = 1;
					}
					else
					{
					    CurrentSemanticValue.dval = Math.Tan( ValueStack[ValueStack.Depth-2].dval );
					}
				}
				break;
				case 35: // function -> arcsin, '(', expr, ')'
				{
					if ( Parser.onlyRunParser )
					{
					    CurrentSemanticValue.dval = 1;
					}
					else
					{
					    CurrentSemanticValue.dval = Math.Asin( ValueStack[ValueStack.Depth-2].dval );
					}
				}
				break;
				case 36: // function -> arccos, '(', expr, ')'
				{
					if ( Parser.onlyRunParser )
					{
					    CurrentSemanticValue.dval = 1;
					}
					else
					{
					    CurrentSemanticValue.dval = Math.Acos( ValueStack[ValueStack.Depth-2].dval );
					}
				}
				break;
				case 37: // function -> arctan, '(', expr, ')'
				{
					if ( Parser.onlyRunParser )
					{
					    CurrentSemanticValue.dval = 1;
					}
					else
					{
					    CurrentSemanticValue.dval = Math.Atan( ValueStack[ValueStack.Depth-2].dval );
					}
				}
				break;
				case 38: // function -> gradnormierung, '(', expr, ')'
				{
					if ( Parser.onlyRunParser )
					{
					    CurrentSemanticValue.dval = 1;
					}
					else
					{
						CurrentSemanticValue.dval = MelradexMath.ConvertToGrad( ValueStack[ValueStack.Depth-2].dval );
					}
				}
				break;
				case 39: // function -> radnormierung, '(', expr, ')'
				{
					if ( Parser.onlyRunParser )
					{
					    CurrentSemanticValue.dval = 1;
					}
					else
					{
						CurrentSemanticValue.dval = MelradexMath.ConvertToRadian( ValueStack[ValueStack.Depth-2].dval );
					}
				}
				break;
				case 40: // function -> exponential, '(', expr, ')'
				{
					if ( Parser.onlyRunParser )
					{
					    CurrentSemanticValue.dval = 1;
					}
					else
					{
						CurrentSemanticValue.dval = Math.Exp( ValueStack[ValueStack.Depth-2].dval );

						if( !(CurrentSemanticValue.dval > Double.MinValue) || !(CurrentSemanticValue.dval < Double.MaxValue) )
						{
							SetErrorCode( (int)MelradexErrorCodes.ExpNotABetween );
						    Parser.YYAbort();
						}

						if( CurrentSemanticValue.dval == 0.0d )
						{
							SetErrorCode( (int)MelradexErrorCodes.ExpZero );
						    Parser.YYAbort();
						}
					}
				}
				break;
				case 41: // function -> logarithmus, '(', expr, ')'
				{
					if ( Parser.onlyRunParser )
					{
					    CurrentSemanticValue.dval = 1;
					}
					else
					{
						if( ValueStack[ValueStack.Depth-2].dval <= 0 )
						{
							SetErrorCode( (int)MelradexErrorCodes.LogZero );
						    Parser.YYAbort();
						}

						CurrentSemanticValue.dval = Math.Log( ValueStack[ValueStack.Depth-2].dval );
					}
				}
				break;
				case 42: // function -> logarithmus10, '(', expr, ')'
				{
					if ( Parser.onlyRunParser )
					{
					    CurrentSemanticValue.dval = 1;
					}
					else
					{
						if( ValueStack[ValueStack.Depth-2].dval <= 0 )
						{
							SetErrorCode( (int)MelradexErrorCodes.Log10Zero );
						    Parser.YYAbort();
						}

						CurrentSemanticValue.dval = Math.Log10( ValueStack[ValueStack.Depth-2].dval );
					}
				}
				break;
				case 43: // number -> NUMBER
				{
					CurrentSemanticValue.dval = ValueStack[ValueStack.Depth-1].dval;
				}
				break;
			}
		}

		protected override string TerminalToString( int terminal )
		{
			if( aliasses != null && aliasses.ContainsKey(terminal))
				return aliasses[terminal];
			else if( ((Tokens)terminal).ToString() != terminal.ToString(CultureInfo.InvariantCulture))
				return ((Tokens)terminal).ToString();
			else
				return CharToString((char)terminal);
		}
		#endregion
	}
}
