using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace Melradex.Software.Shared.Tools.Zip
{
    public static class Zipper
    {
        /// <summary>
        /// Extracts every entry of the zip file into the target directory, overwriting existing files.
        /// A failed extraction leaves no extracted file in the target directory.
        /// </summary>
        /// <param name="zipFile">the zip file</param>
        /// <param name="targetDir">the directory to extract into</param>
        /// <param name="password">the zip password; null or empty for none</param>
        public static void DoUnZipDir(string zipFile, string targetDir, string password)
        {
            // FastZip creates each file before it reads the entry, so a wrong password leaves an empty file:
            // the entries go to a folder of their own first and are moved only when all are extracted
            string extractDir = Path.Combine(targetDir, Path.GetRandomFileName());
            FastZip fastZip = new FastZip();
            fastZip.Password = string.IsNullOrEmpty(password) ? null : password;
            try
            {
                fastZip.ExtractZip(zipFile, extractDir, null);
                foreach (string file in Directory.GetFiles(extractDir, "*", SearchOption.AllDirectories))
                {
                    string target = Path.Combine(targetDir, file.Substring(extractDir.Length + 1));
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    File.Delete(target);
                    File.Move(file, target);
                }
            }
            finally
            {
                if (Directory.Exists(extractDir)) Directory.Delete(extractDir, true);
            }
        }
    }
}
