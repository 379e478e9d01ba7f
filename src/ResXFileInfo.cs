/*
 * Holds a resource file path split into folder, culture, base name and extension, and rebuilds the
 * path from those parts each time it is read. Setting FilePath parses a path into the parts, and
 * setting Culture afterwards changes the culture part that FilePath and GetQualifiedPath return.
 * Parts are joined with a backslash, and a missing extension becomes resx.
 */
using System;
using System.IO;
using System.Globalization;

namespace NationalInstruments.VeriStand.ResXResourceManager
{
    public class ResXFileInfo
    {
        string folder;
        bool weakLoad;
        CultureInfo culture;
        string fileNameWithoutCultureInfo;
        string fileExtension;

        /// <summary>
        /// The getter drops every dot, while the setter stores the value as given, and
        /// GetQualifiedPath uses that stored value.
        /// </summary>
        public string FileExtension
        {
            get
            {
                return fileExtension == null ? null : fileExtension.Replace(".",string.Empty);
            }
            set
            {
                this.fileExtension = value;
            }
        }

        public string FilePath
        {
            get { return GetQualifiedPath(); }
            set
            {
                // A null or empty path leaves every part unchanged.
                if (!String.IsNullOrEmpty(value))
                {
                    this.folder = Path.GetDirectoryName(value);
                    this.culture = ResXResourceManagerUtility.GetCultureInfoFromFileName(value);
                    this.fileExtension = Path.GetExtension(value).Replace(".", string.Empty);
                    this.fileNameWithoutCultureInfo = ResXResourceManagerUtility.GetFileNameWithoutCultureInfo(value);
                    if (String.IsNullOrEmpty(this.fileExtension))
                    {
                        this.fileExtension = "resx";
                    }
                    else
                    {
                        // A name such as "Strings.de" has the culture as its extension, so "de"
                        // matches culture de and the extension falls back to resx, which gives
                        // "Strings.de.resx".
                        if (this.culture != null && this.fileExtension == this.culture.Name)
                        {
                            this.fileExtension = "resx";
                        }
                    }
                }
            }
        }
        
        public bool WeakLoad
        {
            get { return weakLoad; }
            set { weakLoad = value; }
        }

        public CultureInfo Culture
        {
            get { return culture; }
            set { culture = value; }
        }

        public string FileNameWithoutCultureInfo
        {
            get { return fileNameWithoutCultureInfo; }
        }

        public ResXFileInfo(string filePath, bool weakLoad)
        {
            this.FilePath = filePath;
            this.WeakLoad = weakLoad;
        }

        
        /// <summary>
        /// Leaves every part null, so GetQualifiedPath returns null until FilePath is set.
        /// </summary>
        public ResXFileInfo()
        {
        }

        /// <summary>
        /// For example, "C:\r\Strings.de.resx" splits into folder "C:\r", name "Strings", culture
        /// de and extension resx, and is joined back into the same path.
        /// </summary>
        public string GetQualifiedPath()
        {
            if (this.Culture != null)
            {
                if (String.IsNullOrEmpty(folder))
                {
                    return string.Format("{0}.{1}.{2}", fileNameWithoutCultureInfo, this.Culture.Name, fileExtension);
                }
                else
                {
                    return string.Format("{0}\\{1}.{2}.{3}", folder, fileNameWithoutCultureInfo, this.Culture.Name, fileExtension);
                }
            }
            // Without a culture the path is rebuilt from folder, name and extension alone; with no
            // name there is no path.
            if (!String.IsNullOrEmpty(fileNameWithoutCultureInfo))
            {
                if (String.IsNullOrEmpty(folder))
                {
                    return string.Format("{0}.{1}", fileNameWithoutCultureInfo, fileExtension);
                }
                else
                {
                    return string.Format("{0}\\{1}.{2}", folder, fileNameWithoutCultureInfo, fileExtension);
                }
            }
            return null;
        }
    }
}
