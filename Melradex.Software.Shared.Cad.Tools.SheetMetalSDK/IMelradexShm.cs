namespace Melradex.Software.Shared.Cad.Tools.SheetMetalSDK
{
    /**
     * The licence service of the companion sheet-metal add-in, which checks
     * the licence of a module.
     * */
    public interface IMelradexShm
    {
        /**
         * Checks the licence of a module.
         *
         * @return the hex-encoded, encrypted '|'-separated reply that echoes the request.
         * */
        string CheckLicenseOfModule(string productId, string passwordVersion, string sheetmetalLicenseRequired, string salt);
    }
}
