using System;
using System.Collections;
using System.Resources;
using System.Windows.Forms;
using System.Globalization;
using System.Collections.Generic;
using NationalInstruments.VeriStand.Internal;

namespace NationalInstruments.VeriStand.ResXResourceManager
{
    /// <summary>
    /// Holds a merged key-to-text table built from one or more ResX files, plus the reader for each
    /// file when its handle is kept open. Keys must be unique across all added files, because a
    /// duplicate key makes the load throw.
    /// </summary>
    public class ResXResourceManager: IDisposable
    {
        public CultureInfo ActiveCultureInfo { get; private set; }
        public bool AllowCultureMix { get; set; }
        /// <summary>
        /// A null reader value means the file was closed after loading, so a lazy lookup reopens it
        /// by path.
        /// </summary>
        private Dictionary<ResXFileInfo, ResXResourceReader> loadedResXFiles = new Dictionary<ResXFileInfo, ResXResourceReader>();
        /// <summary>
        /// A null value marks a weak-loaded key whose text is read from disk on first access and
        /// then cached here.
        /// </summary>
        private Dictionary<string, string> resources = new Dictionary<string, string>();

        public event EventHandler CultureInfoChanged;
        public delegate void ObjectDisposedEventHandler(object sender, DisposeEventArgs e);
        public event ObjectDisposedEventHandler ObjectDisposed;

        #region Constructors
        //-----------------------------------------------------------------------
        // Constructors
        //-----------------------------------------------------------------------
        
        /// <summary>
        /// Instantiate an empty ResX Manager App
        /// </summary>
        public ResXResourceManager(bool allowCultureMix)
        {
            // ActiveCultureInfo stays null here; without culture mixing, the first added file sets
            // it.
            this.AllowCultureMix = allowCultureMix;
        }

        /// <summary>
        /// Instantiate a ResX Manager Object with the specified file
        /// </summary>
        /// <param name="filePath">The ResX file to read</param>
        /// <param name="weakLoad">Load all the keys without their values if true</param>
        public ResXResourceManager(string filePath, bool weakLoad, bool persistFileReference, bool allowCultureMix)
            :this(allowCultureMix)
        {
            // The result of the add is ignored, so a file of the wrong culture or a duplicate path
            // is dropped silently.
            AddResXFile(filePath, weakLoad, persistFileReference);
        }

        /// <summary>
        /// Instantiate a ResX Manager Object with the specified file
        /// </summary>
        /// <param name="filePath">The ResX file to read</param>
        /// <param name="weakLoad">Load all the keys without their values if true</param>
        public ResXResourceManager(string filePath, bool weakLoad, bool allowCultureMix)
            : this(filePath, weakLoad, false,allowCultureMix)
        {
        }

        /// <summary>
        /// Instantiate a ResX Manager Object with the specified files
        /// </summary>
        /// <param name="filePaths">Both ResX file to read</param>
        public ResXResourceManager(List<ResXFileInfo> filePaths, bool allowCultureMix)
        {
            // This overload does not chain to the base constructor, so it sets the flag itself
            // before adding files, since AddResXFile reads it.
            this.AllowCultureMix = allowCultureMix;
            foreach (ResXFileInfo file in filePaths)
            {
                // Uses the stored FilePath, which is rebuilt from folder, name, culture and
                // extension. Every file here is closed after loading.
                AddResXFile(file.FilePath, file.WeakLoad, false);
            }
        }

        /// <summary>
        /// Instantiate a ResX Manager Object with the specified file
        /// </summary>
        /// <param name="filePath">The ResX file to read</param>
        public ResXResourceManager(string filePath, bool allowCultureMix)
            :this(filePath, false, allowCultureMix)
        {
        }

        /// <summary>
        /// Instantiate a ResX Manager Object with the specified files
        /// </summary>
        /// <param name="filePaths">Both ResX file to read</param>
        /// <param name="weakLoad">Load all the keys without their values if true</param>
        public ResXResourceManager(string[] filePaths, bool weakLoad, bool persistFileReference, bool allowCultureMix)
            :this(allowCultureMix)
        {
            foreach (string filePath in filePaths)
            {
                AddResXFile(filePath, weakLoad, persistFileReference);
            }
        }

        /// <summary>
        /// Instantiate a ResX Manager Object with the specified files
        /// </summary>
        /// <param name="filePaths">Both ResX file to read</param>
        public ResXResourceManager(string[] filePaths, bool allowCultureMix)
            : this(filePaths, false, false, allowCultureMix)
        {
        }

        /// <summary>
        /// Instantiate a ResX Manager Object with the specified culture info
        /// </summary>
        /// <param name="cultureInfo">The cultureinfo of the object</param>
        public ResXResourceManager(CultureInfo cultureInfo)
        {
            // AllowCultureMix stays false, so each later file must match this culture or it is
            // rejected.
            ActiveCultureInfo = cultureInfo;
        }
        #endregion

        #region Destructor
        public void Dispose()
        {
            CloseFileHandles();
            // Subscribers are told after the handles are closed. The dictionaries are not cleared,
            // so a lookup after disposal can still hit cached values.
            this.OnObjectDisposed(new DisposeEventArgs(this));
        }
        #endregion

        #region Properties

        /// <summary>
        /// The list of detailed ResX files that have been loaded
        /// </summary>
        public List<ResXFileInfo> LoadedResXFilesStruct
        {
            get{
                // The list is a new copy on every call, so changing it does not affect the loaded
                // set.
                List<ResXFileInfo> Files = new List<ResXFileInfo>();
                foreach (ResXFileInfo file in loadedResXFiles.Keys)
                {
                    Files.Add(file);
                }
                return Files;
            }
        }

        /// <summary>
        /// The names of the ResX files that have been loaded
        /// </summary>
        public List<string> LoadedResXFiles
        {
            get
            {
                List<string> Files = new List<string>();
                foreach (ResXFileInfo file in loadedResXFiles.Keys)
                {
                    Files.Add(file.FilePath);
                }
                return Files;
            }
        }
        #endregion

        #region Methods (Direct Acccess)

        /// <summary>
        /// The command to get the list of keys that are present in ResX
        /// </summary>
        /// <returns>The list of all the keys present</returns>
        public List<string> Keys(bool sort)
        {
            List<string> keys = new List<string>();
            foreach (KeyValuePair<string, string> entry in resources)
            {
                keys.Add(entry.Key);
            }
            if (sort)
            {
                keys.Sort();
            }
            return keys;
        }

        /// <summary>
        /// The indexer to access the Resource manager object
        /// </summary>
        /// <param name="key">The key to search</param>
        /// <returns>Reads and returns the value associated with the key if it exists, returns null otherwise</returns>
        public string this[string key]
        {
            get
            {
                // A null or empty key throws here, while DoesKeyExist returns false for the same
                // input.
                if (String.IsNullOrEmpty(key))
                    throw new ArgumentException("Invalid key");
                
                string value;
                // Only keys seen while loading are known. An unknown key returns null without
                // touching any file.
                if (!resources.TryGetValue(key, out value))
                {
                        return null;
                }
                
                // A null value is a weak-loaded key that has not been read yet.
                if (value == null)
                {
                    // Files are searched in dictionary enumeration order, and the first non-null
                    // value wins. Every file that lacks the key is scanned in full before moving
                    // on.
                    foreach (KeyValuePair<ResXFileInfo, ResXResourceReader> entry in loadedResXFiles)
                    {
                        if (entry.Value == null)
                        {
                            // The file was closed after loading, so it is opened, scanned and
                            // closed again for this one lookup.
                            value = ReadValueFromFile(entry.Key.FilePath, key);
                        }
                        else
                        {
                            // Reuses the open reader. Enumerating it again starts from the
                            // beginning of the file.
                            value = ReadValueFromFile(entry.Value, key);
                        }

                        if (value != null)
                        {
                            Debugging.Print2Screen(string.Format("Key ({1}) has been found in the following file: {0}",entry.Key.FilePath,key));
                            // Caching the value means later reads of this key skip the file scan.
                            resources[key] = value;
                            return value;
                        }
                    }
                    return null;
                }
                else 
                    return value;
            }
        }

        /// <summary>
        /// The command to check string existance in the ResX Files
        /// </summary>
        /// <param name="key">The key to search</param>
        /// <returns>True if the key exists, false otherwise</returns>
        public bool DoesKeyExist(string key)
        {
            if (String.IsNullOrEmpty(key))
                return false;
            return resources.ContainsKey(key);
        }

        /// <summary>
        /// Adds an additional ResX file to read, which reads all the keys but not the values, based on weakLoad
        /// </summary>
        /// <param name="filePath">The ResX file to read</param>
        /// <param name="weakLoad">Load all the keys without their values if true</param>
        public bool AddResXFile(string filePath, bool weakLoad)
        {
            // Unlike the constructors, this overload keeps the reader open until Dispose.
            return AddResXFile(filePath, weakLoad, true);
        }

        /// <summary>
        /// Adds an additional ResX file to read, which reads all the keys but not the values, based on weakLoad
        /// </summary>
        /// <param name="filePath">The ResX file to read</param>
        /// <param name="weakLoad">Load all the keys without their values if true</param>
        /// <param name="persistFileReference">Keep the file handle open or close after adding all the keys</param>
        public bool AddResXFile(string filePath, bool weakLoad, bool persistFileReference)
        {
            // Returns false when the culture does not match or the path is already loaded. A read
            // failure, including a duplicate key, throws instead.
            return AddResXFileInternal(filePath, weakLoad, persistFileReference);
        }

        /// <summary>
        /// Adds multiple ResX files
        /// </summary>
        /// <param name="filePaths">The files to load</param>
        /// <param name="weakLoad">Whether the files are to be weak loaded or not</param>
        /// <returns>Array of booleans - indicating the success of read of individual ResX file</returns>
        public bool[] AddResXFile(string[] filePaths, bool weakLoad)
        {
            return AddResXFile(filePaths, weakLoad, true);
        }

        public bool AddResXFile(ResXFileInfo file)
        {
            // Passes the rebuilt path, which has no culture part when the file has no culture. The
            // file is also kept open through the two-argument overload.
            return AddResXFile(file.GetQualifiedPath(), file.WeakLoad);
        }

        /// <summary>
        /// Adds multiple ResX files
        /// </summary>
        /// <param name="filePaths">The files to load</param>
        /// <param name="weakLoad">Whether the files are to be weak loaded or not</param>
        /// <param name="persistFileReference">Keeps the file handle open or not</param>
        /// <returns>true iff the read succeeds</returns>
        public bool[] AddResXFile(string[] filePaths, bool weakLoad, bool persistFileReference)
        {
            // Each result lines up with the input path at the same index.
            var result = new bool[filePaths.Length];
            int i = 0;
            foreach (string filePath in filePaths)
            {
                result[i] = AddResXFileInternal(filePath, weakLoad, persistFileReference);
                i++;
            }
            return result;
        }
        #endregion

        #region Methods (Culture Specific)
        /// <summary>
        /// Checks of the filepath's ResX file culture info can be added or not
        /// </summary>
        /// <param name="filePath">The file to be checked for</param>
        /// <returns>True iff it is allowed to be added</returns>
        public bool ResXFileCanBeAdded(string filePath)
        {
            // With mixing allowed, every culture passes and ActiveCultureInfo is never consulted.
            if (AllowCultureMix)
                return true;
          
            // This method does not set the culture itself; only AddResXFileInternal does that on
            // the first add.
            if (ActiveCultureInfo == null)
                throw new Exception("Culture info has not been specified. Add at least one file to specify the culture info");
            
            // CultureInfo equality compares culture names, so a file with no culture in its name
            // gives null and never matches.
            return ActiveCultureInfo.Equals(ResXResourceManagerUtility.GetCultureInfoFromFileName(filePath));
        }

        /// <summary>
        /// Allows user to change the culture of the internal application
        /// </summary>
        /// <param name="cultureInfo">The cultureinfo requested</param>
        /// <param name="RootDirectory">The root directory</param>
        public void ChangeCultureInfoOfTheObject(CultureInfo cultureInfo, string RootDirectory)
        {
            // Each loaded file is named again without its culture, so that PolishResXFileInfo
            // resolves it to RootDirectory\<culture>\<name>.<culture>.<ext> for the requested
            // culture or its nearest parent that has a folder.
            List<ResXFileInfo> files = new List<ResXFileInfo>();
            foreach (ResXFileInfo file in loadedResXFiles.Keys)
            {
                files.Add(new ResXFileInfo(file.FileNameWithoutCultureInfo + "." + file.FileExtension, file.WeakLoad));
            }
            List<CultureInfo> availableCultures = ResXResourceManagerUtility.AvailableCulturesOnDisk(RootDirectory);
            files = ResXResourceManagerUtility.PolishResXFileInfo(files, cultureInfo, availableCultures, RootDirectory);

            CloseFileHandles();
            loadedResXFiles.Clear();
            resources.Clear();
            ActiveCultureInfo = ResXResourceManagerUtility.GetClosestInstalledCultureInfo(availableCultures, cultureInfo);
            foreach (ResXFileInfo file in files)
            {
                AddResXFileInternal(file.FilePath, file.WeakLoad, false);
            }
            this.OnCultureInfoChanged(EventArgs.Empty);
        }
        #endregion
        #region Private Methods

        /// <summary>
        /// Closes the readers of the files whose handles were kept open
        /// </summary>
        private void CloseFileHandles()
        {
            // Readers for files added without persistence are stored as null and were already
            // closed, so they are skipped.
            foreach (ResXResourceReader filehandle in loadedResXFiles.Values)
            {
                if (filehandle!=null)
                    filehandle.Close();
            }
        }

        /// <summary>
        /// Checks if a specified file exists in the project already, based on the file path provided
        /// </summary>
        /// <param name="filePath">The path to test for</param>
        /// <returns>True if the file needs to be added and False otherwise</returns>
        private bool CheckIfFileCanBeAdded(string filePath)
        {
            foreach (ResXFileInfo file in loadedResXFiles.Keys)
            {
                // Matches on exact, case-sensitive string equality against the rebuilt path, so
                // two spellings of one file both pass.
                if (file.FilePath == filePath)
                    return false;
            }
            return true;
           
        }
        
        /// <summary>
        /// The internal function to add Resx files
        /// </summary>
        /// <param name="filePath">The file path to load</param>
        /// <param name="weakLoad">Whether or not the keys are to be weak loaded</param>
        /// <returns>True iff the file was succesfully added</returns>
        private bool AddResXFileInternal(string filePath, bool weakLoad, bool persistFileReference)
        {
            // The first file without mixing fixes the culture for the whole object. It can be set
            // to null when the name carries no culture.
            if (ActiveCultureInfo == null && CheckIfFileCanBeAdded(filePath) && AllowCultureMix == false)
            {
                //Set the active culture because it is not set
                ActiveCultureInfo = ResXResourceManagerUtility.GetCultureInfoFromFileName(filePath);
            }
            // Without mixing, a file is refused when either side has no culture.
            if (AllowCultureMix || (ActiveCultureInfo != null && ActiveCultureInfo.Name == ResXResourceManagerUtility.GetCultureInfoFromFileName(filePath)?.Name))
            {
                if (CheckIfFileCanBeAdded(filePath))
                {
                    //Create a new resource reader handle
                    ResXResourceReader resourceReader = null;
                    try
                    {
                        // The whole file is enumerated now, even in weak mode, to collect its
                        // keys.
                        resourceReader = new ResXResourceReader(filePath);
                        // Throws on a duplicate key or a non-string value, and keys added before
                        // the failure stay in the table.
                        ReadResourcesFromFile(resourceReader, weakLoad);
                        if (!persistFileReference)
                            resourceReader.Close();
                        loadedResXFiles.Add(
                            new ResXFileInfo(filePath, weakLoad), persistFileReference ? resourceReader : null);
                        // Clearing the local stops the finally block from closing a reader that
                        // now belongs to the dictionary.
                        resourceReader = null;
                    }
                    finally
                    {
                        // Non-null here only if loading threw, so the handle is not leaked.
                        if (resourceReader != null)
                            resourceReader.Close();
                    }

                return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The command to read resources from ResX files
        /// </summary>
        /// <param name="fileHandle"></param>
        /// <param name="weakLoad"></param>
        private void ReadResourcesFromFile(ResXResourceReader fileHandle, bool weakLoad)
        {
            foreach (DictionaryEntry entry in fileHandle)
            {
                if (weakLoad)
                {
                    // A null placeholder records the key so it counts as existing before its text
                    // is read.
                    resources.Add((string)entry.Key, null);
                }
                else
                {
                    // The cast throws for non-string resources such as images.
                    resources.Add((string)entry.Key, (string)entry.Value);
                }
            }
        }

        /// <summary>
        /// The internal command to read a value, which opens and closes a file and returns the value associated with the specified key
        /// </summary>
        /// <param name="filePath">The full path name of the file</param>
        /// <param name="key">The key to search for</param>
        /// <returns></returns>
        private string ReadValueFromFile(string filePath, string key)
        {
            string stringValue = null;
            using (ResXResourceReader resourceReader = new ResXResourceReader(filePath))
            {
                stringValue = ReadValueFromFile(resourceReader, key);
            }
            return stringValue;
        }

        /// <summary>
        /// The internal command to read a value, which returns value from an opened ResX file
        /// </summary>
        /// <param name="reader">The resource reader</param>
        /// <param name="key">The key to search for</param>
        /// <returns></returns>
        private string ReadValueFromFile(ResXResourceReader reader, string key)
        {
            foreach (DictionaryEntry entry in reader)
            {
                // A linear scan that stops at the first match. Keys are compared with ordinal,
                // case-sensitive equality.
                if ((string)entry.Key == key)
                {
                    return (string)entry.Value;
                }
            }
            return null;
        }
        #endregion

        protected virtual void OnCultureInfoChanged( EventArgs e)
        {
            if (this.CultureInfoChanged != null)
                this.CultureInfoChanged(this, e);
            
        }

        protected virtual void OnObjectDisposed(DisposeEventArgs e)
        {
            if (this.ObjectDisposed!=null)
                this.ObjectDisposed(this,e);
        }
    }
}
