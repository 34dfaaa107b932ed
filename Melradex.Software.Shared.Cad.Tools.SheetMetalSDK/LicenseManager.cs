using System;

namespace Melradex.Software.Shared.Cad.Tools.SheetMetalSDK
{
    /**
     * A manager that checks whether products 
     * (products defined in a product Id file) are properly licensed.
     * */
    class LicenseManager
    {
        /**
         * A reference to the MelradexShm component.
         * */
        IMelradexShm _melradexShmWorks;

        /**
         * The product identifier.
         * */
        string _productId;

        /**
         * The addin's security version.
         * */
        string _passwordVersion;

        /**
         * Is sheet metal license still required ?
         */
        bool _sheetmetalWorksLicenseRequired;

        /**
         * The constructor.
         * */
        public LicenseManager (IMelradexShm melradexSwShm, string productId, string passwordVersion)
        {
            _melradexShmWorks = melradexSwShm;
            _productId = productId;
            _passwordVersion = passwordVersion;
            _sheetmetalWorksLicenseRequired = true;
        }


        /**
        * Performs the actual license check, adding a random
        * salt to the request.
        * 
        * @return true if CAD product is licensed, false otherwise, or if MelradexSwShm is not operational.
        * */
        public bool CheckLicense()
        {

            if ( _melradexShmWorks == null )
            {
                return false;
            }

            string crypted = null;

            string[] cryptedData = new string[5];
            cryptedData[0] = _productId;
            cryptedData[1] = _passwordVersion;
            cryptedData[2] = _sheetmetalWorksLicenseRequired ? "true" : "false";
            cryptedData[3] = "true";
            cryptedData[4] = "";
            using ( System.Security.Cryptography.RNGCryptoServiceProvider ran = new System.Security.Cryptography.RNGCryptoServiceProvider() )
            {
                byte[] saltBytes = new byte[10];
                ran.GetBytes(saltBytes);
                for ( int digit = 0; digit < 10; digit++ )
                {
                    cryptedData[4] += (saltBytes[digit] % 9).ToString();
                }
            }

            try
            {
                crypted = _melradexShmWorks.CheckLicenseOfModule(cryptedData[0], cryptedData[1], cryptedData[2],
                                                            cryptedData[4]);
            }
            catch ( Exception )
            {
                return false;
            }

            /**
           * The decrypted result holds '|'-separated fields
           * that must match the data of the request.
           * */
            byte[] cryptedBytes = HexToByteArray(crypted);
            string decrypted;

            using ( IMelradexCryptoAlgo melradexTripleDes = new MelradexTripleDes() )
            {
                melradexTripleDes.Initialize();
                byte[] theDecryptedBytes = melradexTripleDes.Decrypt(cryptedBytes);
                decrypted = (new System.Text.ASCIIEncoding().GetString(theDecryptedBytes)).TrimEnd('\0');
            }

            string[] retrievedData = decrypted.Split( new char[] { '|' } );
            // Every field of the request must come back; a longer reply's further fields are not compared.
            if ( retrievedData.Length < cryptedData.Length )
            {
                return false;
            }
            if ( cryptedData[1].CompareTo("0") == 0 )
            {
                cryptedData[1] = retrievedData[1];
            }

            for ( int i = 0; i < cryptedData.Length; i++ )
            {
                if ( retrievedData[i].CompareTo(cryptedData[i]) != 0 )
                {
                    return false;
                }
            }

            return true;
        }

        /**
         * Converts a hexadecimal string into an array of bytes
         * */
        byte[] HexToByteArray (string pInputStr)
        {

            byte[] lArchive = new byte[pInputStr.Length / 2];
            for ( int lOct = 0; lOct < lArchive.Length; lOct++ )
            {
                byte lNibbleMsb = (byte) ((pInputStr[2 * lOct] >= 'a') ? 16 * (pInputStr[2 * lOct] - 87)
                                                                      : 16 * (pInputStr[2 * lOct] - 48));
                byte lNibbleLsb = (byte) ((pInputStr[2 * lOct + 1] >= 'a') ? (pInputStr[2 * lOct + 1] - 87)
                                                                          : (pInputStr[2 * lOct + 1] - 48));
                lArchive[lOct] = (byte) (lNibbleMsb + lNibbleLsb);
            }

            return lArchive;

        }


    }
}
