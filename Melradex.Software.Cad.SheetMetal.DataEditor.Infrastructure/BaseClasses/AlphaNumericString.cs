using System;
using System.Collections.Generic;
using Melradex.Software.Shared.Cad.Common.Comparer;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.BaseClasses
{
    /// <summary>
    /// Wrapps a string to enable alphanumeric sorting
    /// </summary>
    public class AlphaNumericString : IComparable, IComparable<String>
    {
        /// <summary>
        /// The string value which shall be sorted
        /// </summary>
        private string value = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="AlphaNumericString"/> class.
        /// </summary>
        /// <param name="value">The value to be wrapped.</param>
        public AlphaNumericString(String value)
        {
            // Stored as given, so a null argument replaces the string.Empty default.
            this.value = value;
        }

        /// <summary>
        /// Returns a string that represents the this object.
        /// </summary>
        /// <returns>A string that represents the current object.</returns>
        public override string ToString()
        {
            return value;
        }

        /// <summary>
        /// Compares the current instance with another object of the same type.
        /// </summary>
        /// <param name="other">An object to compare with this instance.</param>
        /// <returns>
        /// A 32-bit signed integer that indicates the relative order of the objects being compared. The return value has these meanings: Less than zero means this instance precedes other in the sort order. Zero means this instance occurs in the same position in the sort order as other. Greater than zero means this instance follows other in the sort order.
        /// </returns>
        public int CompareTo(String other)
        {
            // Compares against a raw string, not a wrapper. Both overloads go through the same
            // comparer on ToString(), so their orders agree.
            return AlphaNumericComparer.Comparer(ToString(), other); 
        }

        /// <summary>
        /// Compares the current instance with another object of the same type.
        /// </summary>
        /// <param name="obj">An object to compare with this instance.</param>
        /// <returns>
        /// A 32-bit signed integer that indicates the relative order of the objects being compared. The return value has these meanings: Less than zero means this instance precedes other in the sort order. Zero means this instance occurs in the same position in the sort order as other. Greater than zero means this instance follows other in the sort order. 
        /// </returns>
        public int CompareTo(Object obj)
        {
            // A wrapped AlphaNumericString and a plain String are both accepted, so mixed
            // collections sort by the same key. Any other type, or null, leaves compareString
            // null, and that null is passed on to the comparer.
            var compareObject = obj as AlphaNumericString;
            var compareString = obj as String;
            if (compareObject != null) { compareString = compareObject.ToString(); }

            return AlphaNumericComparer.Comparer(ToString(), compareString);
        }
    }
}
