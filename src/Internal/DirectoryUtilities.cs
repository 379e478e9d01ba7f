using System.IO;

namespace NationalInstruments.VeriStand.Internal
{
    /// <summary>
    /// Searches folders for files.
    /// </summary>
    public static class DirectoryUtilities
    {
        /// <summary>
        /// Lists the files of a folder whose names match a wildcard pattern
        /// </summary>
        /// <param name="folder">The folder to search</param>
        /// <param name="pattern">The wildcard pattern of the file names, such as "*.resx"</param>
        /// <param name="recursive">Whether sub-folders are searched too</param>
        /// <returns>The full paths of the matching files</returns>
        public static string[] SearchFilesByPattern(string folder, string pattern, bool recursive)
        {
            return Directory.GetFiles(folder, pattern, recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);
        }
    }
}
