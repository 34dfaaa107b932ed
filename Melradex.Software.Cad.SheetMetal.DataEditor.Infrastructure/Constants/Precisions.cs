/*
 * Supplies a shared absolute tolerance for comparing double values.
 */
#region Using-Direktiven
#endregion

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Constants
{
	public class Precisions
	{
		#region Ctor

		public Precisions()
		{
		}

		#endregion Ctor

		#region Properties

		public static double PrecisionDoubleType
		{
			get
			{
				// A fixed 1e-10 is returned, so every caller compares against the same tolerance.
				return 1e-10;
			}
		}

		#endregion Properties

		#region Methods

		public override string ToString()
		{
			return base.ToString();
		}

		#endregion Methods
	}
}
