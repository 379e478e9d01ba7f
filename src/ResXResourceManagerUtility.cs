using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Resources;
using System.Globalization;
using System.IO;
using NationalInstruments.VeriStand.Internal;

namespace NationalInstruments.VeriStand.ResXResourceManager
{
    public static class ResXResourceManagerUtility
    {
        #region Utility functions
        /// <summary>
        /// Directly reads the culture info from file name
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public static CultureInfo GetCultureInfoFromFileName(string file)
        {
            string fileExtension = Path.GetExtension(file);
            
            // GetExtension returns the whole string only in odd cases; either way this is treated
            // as having no culture.
            if (fileExtension==file)
            {
                return null;
            }

            // The extension without its leading dot is the culture in a name such as "Strings.de".
            string extensionName = fileExtension.Replace(".", string.Empty);
            if (IsStringACultureInfo(extensionName))
            {
                return new CultureInfo(extensionName);
            }
            else
            {
                string fileWOExtension = System.IO.Path.GetFileNameWithoutExtension(file);
                // For "Strings.de-DE.resx" the name without extension is "Strings.de-DE", so the
                // candidate is "de-DE". With no dot, LastIndexOf gives -1 and the whole name is
                // tested.
                string lastPart = fileWOExtension.Substring(fileWOExtension.LastIndexOf(".") + 1);

                if (IsStringACultureInfo(lastPart))
                {
                    return new CultureInfo(lastPart);
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Method to identify file name without the culture information 
        /// </summary>
        /// <param name="file">The file name (with or without the extension)</param>
        /// <returns></returns>
        public static string GetFileNameWithoutCultureInfo(string file)
        {
            // The returned array is not used.
            AvailableCulturesGeneric();

            string fileExtension = System.IO.Path.GetExtension(file);
            if (fileExtension == file)
            {
                return file;
            }

            if (!string.IsNullOrEmpty(fileExtension))
            {
                if (IsStringACultureInfo(fileExtension))
                {
                    // Used when the culture is the last part, as in "Strings.de". Unlike the path
                    // below, this keeps the folder in the result.
                    return file.Substring(0, file.LastIndexOf("."));
                }
            }

            string fileWOExtension = System.IO.Path.GetFileNameWithoutExtension(file);
            string lastPart = fileWOExtension.Substring(fileWOExtension.LastIndexOf(".")+1);
            // With no dot in the name, or a last dotted part that is not a culture, the name is
            // already free of culture and is returned as is, so "My.Strings.resx" gives "My.Strings".
            if (lastPart == fileWOExtension || !IsStringACultureInfo(lastPart))
            {
                return fileWOExtension;
            }
            return fileWOExtension.Substring(0, fileWOExtension.LastIndexOf("."));
        }

        /// <summary>
        /// Checks if a particular culture info is available in the check culture list
        /// </summary>
        /// <param name="availableCultures">The cultures where the available culture is to be checked</param>
        /// <param name="requestedCulture">The culture to check</param>
        /// <param name="considerParentCultures">To check the parent info of culture based on neutral culture information</param>
        /// <returns>true iff the culture was available</returns>
        public static bool IsCultureAvailable(IEnumerable<CultureInfo> availableCultures, 
            CultureInfo requestedCulture, bool considerParentCultures)
        {
            if (considerParentCultures)
            {
                // Parent matching counts as available, so a request for de-AT is satisfied by de.
                return GetClosestInstalledCultureInfo(availableCultures, requestedCulture) != null;
            }
            else
            {
                foreach (CultureInfo cinfo in availableCultures)
                {
                    // Lower-casing with the current culture's rules can differ from an invariant
                    // comparison in some cultures.
                    if (requestedCulture.Name.ToLower() == cinfo.Name.ToLower())
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Gets the closes culture fit based on the possible culture infos
        /// </summary>
        /// <param name="availableCultures">The list of available cultures</param>
        /// <param name="cultureInfo">The requested culture</param>
        /// <returns>The closest matching culture</returns>
        public static CultureInfo GetClosestInstalledCultureInfo(IEnumerable<CultureInfo> availableCultures, CultureInfo cultureInfo)
        {
            // Walks from a specific culture to its parents, for example de-AT to de. It stops at
            // the invariant culture, whose name is empty and which is never matched.
            for (;;)
            {
                if (IsCultureAvailable(availableCultures, cultureInfo, false))
                {
                    return cultureInfo;
                }
                else
                {
                    CultureInfo neutral = cultureInfo.Parent;
                    if (string.IsNullOrEmpty(neutral.Name))
                    {
                        break;
                    }
                    else
                    {
                        cultureInfo = neutral;
                    }
                }
            }
            return null;
        }

        #endregion
        
        #region ResX utilities
        /// <summary>
        /// The command to create a ResXFileInfo object
        /// </summary>
        /// <param name="filePath">The full path name of the file</param>
        /// <returns>The ResXFileInfo object</returns>
        public static ResXFileInfo GetResXFileInfo(string filePath)
        {
            return new ResXFileInfo(filePath, false);
        }

        /// <summary>
        /// Updates the ResX file based on the culture information
        /// </summary>
        /// <param name="filePath">The file path of the ResX file</param>
        /// <param name="newCulture">The culture to update w.r.t</param>
        /// <returns>Qualified Path of the ResX file with the appended culture information</returns>
        public static string UpdateResXFileNameCulture(string filePath, CultureInfo newCulture)
        {
            if (String.IsNullOrEmpty(filePath))
            {
                return null;
            }

            // The file's own folder is kept, so "C:\a\b\Strings.resx" with fr gives
            // "C:\a\b\Strings.fr.resx".
            string rootDirectory = System.IO.Path.GetDirectoryName(filePath);
            string fileNameWithoutCulture = GetFileNameWithoutCultureInfo(filePath);
            string extension = Path.GetExtension(filePath);
            // This guards the case handled where GetExtension returns its whole input.
            if (extension == fileNameWithoutCulture)
            {
                extension = string.Empty;
            }

            return rootDirectory + "\\" + fileNameWithoutCulture + "." + newCulture.Name + extension;
        }
        #endregion
        
        #region Culture Properties
        /// <summary>
        /// Generates a List of all the cultures present in a folder
        /// </summary>
        /// <param name="parentDirectory">The directory to be parsed for culture info folders</param>
        /// <returns>The list of files</returns>
        public static List<CultureInfo> AvailableCulturesOnDisk(string parentDirectory)
        {
            List<CultureInfo> cultures = new List<CultureInfo>();
            // Each folder whose name forms a valid culture, such as "de-DE", counts as an
            // available language.
            string[] cultureFolders = Directory.GetDirectories(parentDirectory);
            foreach (string cFolder in cultureFolders)
            {
                try
                {
                    // Only the last name part is tested, because GetFileNameWithoutExtension
                    // strips any dotted suffix from the folder name.
                    cultures.Add(new CultureInfo(System.IO.Path.GetFileNameWithoutExtension(cFolder)));
                }
                catch
                {
                    Debugging.Print2Screen(string.Format("The following folder was not a valid culture: {0}",System.IO.Path.GetFileNameWithoutExtension(cFolder)));
                }
            }

            return cultures;
        }

        /// <summary>
        /// Generates a list of all available cultures in the system
        /// </summary>
        /// <returns>The array of cultureinfo objects</returns>
        public static CultureInfo[] AvailableCulturesGeneric()
        {
            return CultureInfo.GetCultures(CultureTypes.AllCultures);
        }

        /// <summary>
        /// Generates the list of ResX filesName from filepattern names for a specific culture
        /// </summary>
        /// <param name="parentFolder">The parent folder to be parsed</param>
        /// <param name="filePattern">The filepattern of the name</param>
        /// <param name="cultureInfo">The culture to be identified as the sub-folder</param>
        /// <returns>List of file with Qualified names</returns>
        public static List<string> GetResXFiles(string parentFolder, string filePattern, CultureInfo cultureInfo)
        {
            List<string> filesNames = new List<string>();
            // When the exact language folder is missing, the nearest parent language folder on
            // disk is used.
            cultureInfo = GetClosestInstalledCultureInfo(AvailableCulturesOnDisk(parentFolder), cultureInfo);
            if (cultureInfo != null)
            {
                // CultureInfo formats as its name, so the folder is parentFolder\de-DE.
                string childFolder = string.Format(@"{0}\{1}", parentFolder, cultureInfo);
                ResXFileInfo info = new ResXFileInfo(parentFolder + @"\" + filePattern,false);
                // Builds a pattern such as "Strings.de.resx" from a base such as "Strings.resx". A
                // pattern with no extension gets "resx" from ResXFileInfo.
                string childFilePattern = string.Format(@"{0}.{1}.{2}", info.FileNameWithoutCultureInfo, cultureInfo.Name, info.FileExtension);
                filesNames.AddRange(DirectoryUtilities.SearchFilesByPattern(childFolder, childFilePattern, true));
            }
            return filesNames;
        }
        #endregion
        
        #region Helper functions
        /// <summary>
        /// Tells if the input string is a valid culture info string
        /// </summary>
        /// <param name="input">The string to be tested</param>
        /// <returns>True if valid and false otherwise</returns>
        public static bool IsStringACultureInfo(string input)
        {
            try
            {
                // The constructor throws for unknown names; culture data can differ between
                // systems.
                CultureInfo test = new CultureInfo(input);
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Generic helper function to handle the input for a specific file e.g. to close an already open file etc.
        /// </summary>
        /// <param name="file">The file</param>
        /// <param name="currentlyActiveCulture">The environment's currently active culture</param>
        /// <param name="availableCultures">List of cultures that are available built in version on the system</param>
        /// <param name="basePath">The base path to use if the path in the ResXFileInfo was invalid</param>
        /// <returns>True iff the file is valid/was made valid</returns>
        public static bool PolishResXFileInfo(ResXFileInfo file,
            CultureInfo currentlyActiveCulture, 
            List<CultureInfo> availableCultures,
            string basePath)
        {

            //Give preference to the file's own culture info value
            if (file.Culture == null || String.IsNullOrEmpty(file.Culture.Name))
            {
                //Set the object's culture to be the one the ResX Manager Object is currently using 
                //If the object and the RESX manager are using different values
                file.Culture = new CultureInfo(currentlyActiveCulture.Name);
            }

            // Becomes null when no installed culture or parent matches, and the file then counts as
            // not found.
            file.Culture = GetClosestInstalledCultureInfo(availableCultures, file.Culture);

            if (file.Culture != null && !System.IO.Path.IsPathRooted(file.FilePath))
            {
                // A relative path is replaced by basePath\culture\name.culture.ext, which also
                // resets the culture from the new name.
                file.FilePath = basePath + @"\"
                    + file.Culture.Name + @"\"
                    + file.FileNameWithoutCultureInfo + @"." + file.Culture.Name + @"." + file.FileExtension;
            }

            if (file.Culture != null && System.IO.File.Exists(file.FilePath))
            {
                return true;
            }
            else
            {
                Debugging.Print2Screen(string.Format("The requested or any related CultureInfo {1} of the following file {0} cannot be found",file.FilePath, file.Culture));
            }

            return false;
        }

        /// <summary>
        /// Read all ResX files from a source folder to be used for auto-install into Project Resource Manager
        /// </summary>
        /// <param name="folder">The source folder to search</param>
        /// <param name="fileNamePattern">The file name pattern to search for</param>
        /// <param name="searchRecursively">Whether sub-folders are searched too</param>
        /// <param name="weakLoad">Whether the files are to be weak loaded or not</param>
        /// <returns>List of all associated files neutral cultured files from the source folder</returns>
        public static List<ResXFileInfo> GetAllAssociatedFilesFromFileNamePattern(string folder, string fileNamePattern, bool searchRecursively, bool weakLoad)
        {
            List<ResXFileInfo> associatedFiles = new List<ResXFileInfo>();
            string[] filesList = DirectoryUtilities.SearchFilesByPattern(folder, fileNamePattern, searchRecursively);
            foreach (string file in filesList)
            {
                // The stripped name lets culture variants of one file collapse into a single
                // entry. The extension is kept so that a dotted name such as "My.Strings" is not
                // read as a name and an extension.
                ResXFileInfo resXKey = new ResXFileInfo(GetFileNameWithoutCultureInfo(file) + Path.GetExtension(file),weakLoad);
                //Check if the key ALREADY exists
                if (!associatedFiles.Exists(f => f.FileNameWithoutCultureInfo == resXKey.FileNameWithoutCultureInfo))
                {
                    associatedFiles.Add(resXKey);
                }
            }
            return associatedFiles;
        }

        /// <summary>
        /// Identifies which file doesn't exist and links to the currently active culture folders
        /// </summary>
        /// <param name="files">The set of selected RESX files.</param>
        /// <param name="currentlyActiveCulture">The Active Culture</param>
        /// <returns>List of modified files</returns>
        public static List<ResXFileInfo> PolishResXFileInfo
            (List<ResXFileInfo> files, 
            CultureInfo currentlyActiveCulture, 
            List<CultureInfo> availableCultures,
            string basePath)
        {
            List<ResXFileInfo> polishedList = new List<ResXFileInfo>();
            foreach (ResXFileInfo file in files)
            {
                // The files are changed in place; only those that end up existing on disk are
                // returned.
                if (PolishResXFileInfo(file, currentlyActiveCulture, availableCultures, basePath))
                {
                    polishedList.Add(file);
                }
            }

            return polishedList;
        }
        #endregion
    }

}
