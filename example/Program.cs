/*
 * Loads a folder's ResX files for the culture named on the command line and prints each key with
 * its text. Files are gathered recursively and then polished against the culture folders found on
 * disk. A disposable manager is built from the result, and it is closed once printing ends.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using NationalInstruments.VeriStand.ResXResourceManager;

namespace ResXExample
{
    /// <summary>
    /// Prints the keys and texts of a folder's ResX files for one culture:
    /// ResXExample.exe folder culture
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            string folder = args[0];
            // A name that the runtime does not know as a culture makes this constructor throw
            // before any file is read.
            CultureInfo culture = new CultureInfo(args[1]);
            List<ResXFileInfo> files = ResXResourceManagerUtility.GetAllAssociatedFilesFromFileNamePattern(folder, "*.resx", true, false);
            // The cultures passed in are read from the folder's sub-folders, so each file is
            // resolved to the nearest culture folder that exists.
            files = ResXResourceManagerUtility.PolishResXFileInfo(files, culture, ResXResourceManagerUtility.AvailableCulturesOnDisk(folder), folder);
            using (ResXResourceManager manager = new ResXResourceManager(files, false))
            {
                foreach (string key in manager.Keys(true))
                {
                    Console.WriteLine("{0} = {1}", key, manager[key]);
                }
            }
        }
    }
}
