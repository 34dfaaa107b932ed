/*
 * Encrypts strings with TripleDES in CBC mode with zero padding and returns the cipher text as
 * lowercase hex digits, and decrypts such text back. Initialize must succeed first, because
 * Encrypt and Decrypt throw NotImplementedException until it has. Reset or Dispose drops the key
 * so that a new Initialize can take effect. Plain text travels as UTF-16 bytes in both directions.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.BaseClasses
{
    /// <summary>
    /// Encrypt an string and decrypt it.
    /// </summary>
    public class Crypter
    {
        private bool isInitialized;
        private TripleDES tDes;
        private byte[] key;

        public Crypter()
        {
        }

        /// <summary>
        /// Builds the key from the characters of sKey at one byte each, so the key length in bits
        /// is eight times the character count. That size must be one TripleDES accepts, such as 16
        /// or 24 characters. Once initialized, later calls return true at once and ignore the new
        /// key.
        /// </summary>
        public bool Initialize(string sKey)
        {
            if (this.isInitialized)
            {
                return true;
            }

            bool result = false;
            tDes = new TripleDESCryptoServiceProvider();

            // Set the padding method
            tDes.Padding = PaddingMode.Zeros;

            // Set the de-/encryption mode
            tDes.Mode = CipherMode.CBC;

            int keysize = sKey.Length;
            if (!tDes.ValidKeySize(keysize * 8))
            {
                return false;
            }

            this.key = new byte[keysize];
            for (int i = 0, il = this.key.Length; i < il; i++)
            {
                // Get from unicode; a character beyond one byte makes no valid key
                if (sKey[i] > byte.MaxValue)
                {
                    return false;
                }

                this.key[i] = System.Convert.ToByte(sKey[i]);
            }

            tDes.Key = key;

            // Set the initialization vector, it has to be the same
            // for encryption and decryption
            byte[] v = new byte[tDes.IV.Length];
            for (int i = 0; i < v.Length; i++)
            {
                v[i] = 0x00;
            }

            tDes.IV = v;

            result = tDes.ValidKeySize(tDes.KeySize);
            this.isInitialized = true;
            return result;
        }

        /// <summary>
        /// Can be called before Initialize, because a null provider is skipped; it returns 0 in
        /// every case.
        /// </summary>
        public ulong Reset()
        {
            key = null;
            if (tDes != null)
            {
                tDes.Clear();
            }

            tDes = null;
            this.isInitialized = false;
            return 0;
        }

        public string Encrypt(string sPlainStr)
        {
            string sCryptStr = string.Empty;
            if (sPlainStr == null || sPlainStr.Length == 0)
            {
                return sCryptStr;
            }

            if (isInitialized)
            {
                // The hex digits are ASCII bytes, and decoding them as UTF-16 packs each pair of
                // digits into one character. Every pair lies between 0x3030 and 0x6666, so no
                // surrogate appears and Decrypt's GetBytes yields the same digits again.
                UnicodeEncoding Unicode = new UnicodeEncoding();
                // Convert the string into a byte array
                byte[] data = Unicode.GetBytes(sPlainStr);
                // Encrypt the data
                byte[] encData;
                using (ICryptoTransform encryptor = this.tDes.CreateEncryptor())
                {
                    // Zero padding fills the data up to whole 8-byte blocks, so the hex output is
                    // a multiple of 16 bytes, an even count that makes whole UTF-16 characters.
                    encData = encryptor.TransformFinalBlock(data, 0, data.Length);
                }

                // Convert to hex
                byte[] hexEncData = ToHexcode(encData);
                // Return the string
                sCryptStr = Unicode.GetString(hexEncData);
            }
            else
            {
                throw new NotImplementedException();
            }

            return sCryptStr;
        }

        public string Decrypt(string sCryptStr)
        {
            string sPlainStr = string.Empty;
            if (sCryptStr == null || sCryptStr.Length == 0)
            {
                return sPlainStr;
            }

            if (isInitialized)
            {
                UnicodeEncoding Unicode = new UnicodeEncoding();
                var BinaryData = Unicode.GetBytes(sCryptStr);

                // Convert from hex to plain
                var decodedData = FromHexcode(BinaryData);

                // Decrypt the data
                byte[] decResult;
                using (ICryptoTransform decryptor = tDes.CreateDecryptor())
                {
                    // The decrypted bytes keep the zero padding, which decodes to trailing '\0'
                    // characters that are trimmed next; plain text that itself ended in '\0' comes
                    // back without it.
                    decResult = decryptor.TransformFinalBlock(decodedData, 0, decodedData.Length);
                }
                
                // Return the string
                sPlainStr = Unicode.GetString(decResult).TrimEnd("\0".ToCharArray());
            }
            else
            {
                throw new NotImplementedException();
            }

            return sPlainStr;
        }

        public void Dispose()
        {
            this.Reset();
        }

        private byte[] FromHexcode(byte[] inputArray)
        {
            // Reads two lowercase hex digit bytes, as ToHexcode writes them, for each output byte,
            // and drops an odd trailing byte. Example: digits '3' (51) and 'f' (102) give 16 * (51
            // - 48) + (102 - 87) = 63.
            byte[] outputArray = new byte[inputArray.Length / 2];
            
            for (int i = 0; i < outputArray.Length; i++)
            {
                byte first = (byte)(inputArray[2 * i] >= 97
                    ? 16 * (inputArray[2 * i] - 87)
                    : 16 * (inputArray[2 * i] - 48));
                byte second = (byte)(inputArray[(2 * i) + 1] >= 97
                    ? (inputArray[(2 * i) + 1] - 87)
                    : (inputArray[(2 * i) + 1] - 48));

                outputArray[i] = (byte)(first + second);
            }

            return outputArray;
        }

        private byte[] ToHexcode(byte[] inputArray)
        {
            byte[] outputArray = new byte[inputArray.Length * 2];
            // nibble states low half of byte and high is high half 
            int data;

            for (int i = 0; i < inputArray.Length; i++)
            {
                data = inputArray[i];
                // Example: byte 63 splits into nhigh 3 and nlow 15, which are written as '3' (48 +
                // 3) and 'f' (97 + 5).
                int nhigh = (data >> 4);
                int nlow = (data & 0x0f);

                data = nhigh < 10 ? 48 + nhigh : 97 + nhigh - 10; // 48 = 0, 97 = a
                outputArray[2 * i] = System.Convert.ToByte(data);

                data = nlow < 10 ? 48 + nlow : 97 + nlow - 10;
                outputArray[(2 * i) + 1] = System.Convert.ToByte(data);
            }

            return outputArray;
        }
    }
}
