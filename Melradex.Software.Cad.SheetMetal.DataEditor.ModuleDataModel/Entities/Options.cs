using System;
using System.ComponentModel;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.ModuleDataModel
{
    /// <summary>
    /// The password options of the database. The password is empty while none is used.
    /// </summary>
    [Serializable]
    public class Options : SheetMetalEntity, IOptions, IDataErrorInfo
    {
        /// <summary>
        /// The shortest password accepted, as the options page asks for.
        /// </summary>
        public const int MinPasswordLength = 3;

        private string password = string.Empty;
        private bool usingPassword;

        public string Password
        {
            get { return password; }
        }

        public bool UsingPassword
        {
            get { return usingPassword; }
        }

        /// <summary>
        /// Turning the password off resets it to empty; turning it on needs a password of at least
        /// MinPasswordLength characters.
        /// </summary>
        public bool TryAssignPasswordOptions(bool usingPassword, string password)
        {
            if (usingPassword && (password == null || password.Length < MinPasswordLength))
            {
                return false;
            }

            Set(ref this.usingPassword, usingPassword, "UsingPassword");
            Set(ref this.password, usingPassword ? password : string.Empty, "Password");
            return true;
        }

        /// <summary>
        /// TryAssignPasswordOptions admits only valid options, so there is never an error.
        /// </summary>
        public string Error
        {
            get { return string.Empty; }
        }

        public string this[string columnName]
        {
            get { return string.Empty; }
        }
    }
}
