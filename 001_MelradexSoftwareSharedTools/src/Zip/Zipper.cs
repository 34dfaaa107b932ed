using ICSharpCode.SharpZipLib.Zip;

namespace Melradex.Software.Shared.Tools.Zip
{
    public static class Zipper
    {
        /// <summary>
        /// Extracts every entry of the zip file into the target directory, overwriting existing files.
        /// </summary>
        /// <param name="zipFile">the zip file</param>
        /// <param name="targetDir">the directory to extract into</param>
        /// <param name="password">the zip password; null or empty for none</param>
        public static void DoUnZipDir(string zipFile, string targetDir, string password)
        {
            FastZip fastZip = new FastZip();
            fastZip.Password = string.IsNullOrEmpty(password) ? null : password;
            fastZip.ExtractZip(zipFile, targetDir, null);
        }
    }
}
