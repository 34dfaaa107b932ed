using System;


namespace Melradex.Software.Shared.Cad.Tools.SheetMetalSDK
{
    /**
     * @brief Interface for all algorithms used to crypt/decrypt and sign 
     * license file.
     * */
    interface IMelradexCryptoAlgo : IDisposable
    {
        /// Initialisation
        ulong Initialize();

        /// Reset to nono-initialize state.
        ulong Reset();

        /// @Remark Plain text is a certificate
        byte[] Encrypt( byte[] plainStr );

        /// @remark Decrypted text is a cert
        byte[] Decrypt( byte[] cryptStr );
    };
}
