using System;


namespace Melradex.Software.Shared.Cad.Tools.SheetMetalSDK
{
    /**
     * @brief Protects the license from evil users.
     * */
    class SimpleCrypter: IMelradexCryptoAlgo
    {

        // ***** Attributes ***********************************************

        /// Constant key for XOR encoding.
        ulong _key;


        // ***** Constructor and init ***********************************************
        /**
        * Constructor with key input.
        * Key is the hard-coded const.
        * */
        public SimpleCrypter(ulong key)
        {
            _key = key;
        }


        /**
        * Initialize the algorithm.
        *
        * @return 0 if OK, 1 if error
        * */
        public ulong Initialize()
        {
            // Nothing to set up: the key is fixed at construction, and Reset leaves it unchanged.
            return 0;
        }

        /**
        * Bring back the class to a un-initialized state.
        *
        * @return 0 if OK, 1 if error
        * */
        public ulong Reset()
        {
            return 0;
        }


        // ***** Encoding / Decoding *************************************

        public byte[] Encrypt( byte[] sPlainStr )
        {
            return XorWithKey(sPlainStr);
        }

        public byte[] Decrypt( byte[] sCryptStr )
        {
            // XOR is its own inverse, so decrypting is the same operation as encrypting.
            return XorWithKey(sCryptStr);
        }

        public void Dispose()
        {
            Reset();
        }

        byte[] XorWithKey( byte[] data )
        {
            if ( data == null )
            {
                return null;
            }

            // BitConverter gives 8 bytes in the machine's byte order. Both sides must use the same
            // order for Decrypt to undo Encrypt.
            byte[] keyBytes = BitConverter.GetBytes(_key);
            byte[] result = new byte[data.Length];
            for ( int i = 0; i < data.Length; i++ )
            {
                // The key bytes repeat every 8 positions, so index 8 uses keyBytes[0] again. The
                // output always has the input's length, and an empty input gives an empty array.
                result[i] = (byte) (data[i] ^ keyBytes[i % keyBytes.Length]);
            }

            return result;
        }

    }
}
