/*
 * Supplies an IApplicationSettings whose members, with one exception, throw
 * NotImplementedException when read or written. The one exception is the UnitSystemType getter,
 * which always returns UnitSystemFlags.All. DesignMode creates a single instance of this class and
 * hands it out through its ApplicationSettings property.
 */
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.BaseClasses;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Constants;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces;
using System;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.MockUps
{
    /// <summary>
    /// Holds no state, so the constructor does no work and every instance behaves the same.
    /// </summary>
    public class ApplicationSettings : IApplicationSettings
    {
        public ApplicationSettings()
        {            
        }


        public string HelpFolderPath
        {
            // Reading any of the help path properties throws, so code that reads them from this
            // object gets an exception instead of a path.
            get { throw new NotImplementedException(); }
        }


        public string HelpTopicFolder
        {
            get { throw new NotImplementedException(); }
        }


        public string HelpTopicExtension
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Both the getter and the setter throw, so unit and precision values can be neither read
        /// nor stored here.
        /// </summary>
        public int AngleNumberOfDecimalPlaces
		{
			get { throw new NotImplementedException(); }
			set { throw new NotImplementedException(); }
		}


		public int LengthNumberOfDecimalPlaces
        {
			get { throw new NotImplementedException(); }
			set { throw new NotImplementedException(); }
        }


        public AnglePhysicalUnit AngleUnit 
		{ 
			get { throw new NotImplementedException(); }
			set { throw new NotImplementedException(); }
		}


		public LengthPhysicalUnit LengthUnit
		{ 
			get { throw new NotImplementedException(); }
			set { throw new NotImplementedException(); }
		}


		public UnitSystemFlags UnitSystemType
		{
			// Reports every unit system flag as set, so any check against one flag passes; the
			// setter throws, so this value cannot change.
			get { return UnitSystemFlags.All; }
			set { throw new NotImplementedException(); }
		}
	}
}
