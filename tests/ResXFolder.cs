using System;
using System.IO;
using System.Resources;

namespace ResXResourceManagerTests
{
    /// <summary>
    /// A temp folder that tests write their ResX files and culture folders into.
    /// </summary>
    public class ResXFolder : IDisposable
    {
        public string Root { get; private set; }

        public ResXFolder()
        {
            Root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Root);
        }

        /// <summary>
        /// Writes Root\relativePath with the given key and text pairs
        /// </summary>
        public string Write(string relativePath, params string[] keysAndTexts)
        {
            string path = Path.Combine(Root, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (ResXResourceWriter writer = new ResXResourceWriter(path))
            {
                for (int i = 0; i < keysAndTexts.Length; i += 2)
                {
                    writer.AddResource(keysAndTexts[i], keysAndTexts[i + 1]);
                }
            }
            return path;
        }

        /// <summary>
        /// Makes a path comparable whichever separators it was built with
        /// </summary>
        public static string Normalise(string path)
        {
            return path.Replace('\\', '/');
        }

        public void Dispose()
        {
            Directory.Delete(Root, true);
        }
    }
}
