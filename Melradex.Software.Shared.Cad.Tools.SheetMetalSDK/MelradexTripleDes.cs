using System;
using System.Security.Cryptography; // TripleDES
using System.IO;


namespace Melradex.Software.Shared.Cad.Tools.SheetMetalSDK
{
    /**
     * @brief Protects the license from evil users.
     * */
    class MelradexTripleDes: IMelradexCryptoAlgo
    {

        // ***** Attributes ***********************************************

        /// Is it already initialized?
        bool _IsInitialized;
        /// Implementation of the encryption algorithm.
        TripleDES _tDes;
        /// To acces the algorithm key. TripleDes only allow acces with get.
        Byte[] _key;

        // ***** Constructor and init ***********************************************

        /// Empty constructor
        public MelradexTripleDes ()
        {
        }

        /**
        * Initialize the algorithm.
        * Any call to Encrupt or Decrypt mthd has to have an init call before.
        *
        * @return 0 if OK, 1 if error
        * */
        public ulong Initialize ()
        {

            ulong errorCode = 0;
            _tDes = new TripleDESCryptoServiceProvider();
            

            // Use passPhrase from the method

            string passPhrase = "PLACEHOLDER_24_BYTE_KEY!";
            // Each character becomes one key byte, so the passphrase length sets the key size, and
            // TripleDES accepts only 16 or 24 bytes. Convert.ToByte throws OverflowException for a
            // character above 255.
            int passPhraseSize = passPhrase.Length;
            _key = new Byte[passPhraseSize];

            for ( int i = 0, l = _key.Length; i < l; i++ ) {
                _key[i] = Convert.ToByte( passPhrase[i] );
            }
            _tDes.Key = _key;

            // Set IV to 0
            Byte[] iv = new Byte[_tDes.IV.Length];
            for ( int i = 0; i < iv.Length; i++ ) {
                iv[i] = 0;
            }
            // Encrypt and Decrypt share this provider, so both use the same key and IV.
            _tDes.IV = iv;


            // IV & key correctly defined
            if ( !_tDes.ValidKeySize(_tDes.KeySize) ) {
                // Should be the case
                return 1;
            }


            // Until this is set, Encrypt and Decrypt return null instead of throwing.
            _IsInitialized = true;

            return errorCode;
        }

        /**
        * Bring back the class to a un-initialized state.
        *
        * @return 0 if OK, 1 if error
        * */
        public ulong Reset ()
        {

            // Set to null
            _key = null;
            // Requires an earlier Initialize, because _tDes is null otherwise.
            _tDes.Clear();
            _tDes = null;

            return 0;
        }


        // ***** Encoding / Decoding *************************************

        /// @return Crypted bytes
        public byte[] Encrypt (byte[] sPlainStr)
        {

            // A null input or a missing Initialize gives null.
            if ( _IsInitialized && sPlainStr != null ) {
                using ( MemoryStream mSt = new MemoryStream() ) {
                    using ( CryptoStream cs = new CryptoStream(mSt, _tDes.CreateEncryptor(), CryptoStreamMode.Write) ) {
                        cs.Write(sPlainStr, 0, sPlainStr.Length);
                        // FlushFinalBlock writes the padded last block, and without it the output
                        // is short. With the default PKCS7 padding, 10 plaintext bytes give 16
                        // output bytes.
                        cs.FlushFinalBlock();

                        // ToArray copies the buffer before the streams are disposed.
                        return mSt.ToArray();
                    }
                }
            }

            return null;
        }

        /// @return Clear & tringed string
        public byte[] Decrypt (byte[] sCryptStr)
        {

            if ( _IsInitialized ) {
                byte[] txt = sCryptStr;

                using ( MemoryStream mSt = new MemoryStream(txt) ) {
                    using ( CryptoStream cs = new CryptoStream(mSt, _tDes.CreateDecryptor(), CryptoStreamMode.Read) ) {
                        // read uncrypted password and convert it to a string from a memory stream.
                        byte[] txtPasswd = new byte[txt.Length];
                        // The returned array always has the ciphertext's length, and bytes not
                        // filled by Read stay zero. A 16-byte input holding 10 plaintext bytes
                        // returns 16 bytes.
                        cs.Read(txtPasswd, 0, txtPasswd.Length);
                        cs.Close();
                        mSt.Close();

                        return txtPasswd;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Dispose goes through Reset, so it has the same need for an earlier Initialize.
        /// </summary>
        public void Dispose()
        {
            Reset();
        }
    }


}
