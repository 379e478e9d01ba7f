/*
 * Exercises the manager that merges several ResX files into one key table. The tests cover its
 * constructors and AddResXFile overloads, and the rules for empty, unknown and duplicate keys.
 * They also cover weak loading, where texts are read on first access and then cached, and gating
 * by the manager's culture. Finally they cover switching every loaded file to another culture
 * folder, and the event raised on disposal. Each test writes its files into a temporary ResXFolder
 * and disposes the managers before that folder is deleted.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using NationalInstruments.VeriStand.Internal;
using NationalInstruments.VeriStand.ResXResourceManager;
using Xunit;

namespace ResXResourceManagerTests
{
    public class ManagerTests
    {
        /// <summary>
        /// Every way of adding a file should feed the same merged table.
        /// </summary>
        [Fact]
        public void FilesAreMergedIntoOneKeyTable()
        {
            using (ResXFolder folder = new ResXFolder())
            {
                string strings = folder.Write("Strings.de-DE.resx", "Title", "Titel", "Close", "Schliessen");
                string menu = folder.Write("Menu.de-DE.resx", "File", "Datei");
                string help = folder.Write("Help.de-DE.resx", "About", "Info");
                string tools = folder.Write("Tools.de-DE.resx", "Options", "Optionen");

                using (ResXResourceManager manager = new ResXResourceManager(strings, false))
                {
                    // The array overload returns one result for each path given, here a single
                    // true.
                    Assert.Equal(new bool[] { true }, manager.AddResXFile(new string[] { menu }, false));
                    Assert.True(manager.AddResXFile(help, false, false));
                    Assert.True(manager.AddResXFile(ResXResourceManagerUtility.GetResXFileInfo(tools)));

                    // The expected keys are in alphabetical order and gather the texts of all four
                    // files.
                    Assert.Equal(new List<string> { "About", "Close", "File", "Options", "Title" }, manager.Keys(true));
                    Assert.Equal("Datei", manager["File"]);
                    Assert.Equal("Optionen", manager["Options"]);
                    Assert.True(manager.DoesKeyExist("About"));
                    Assert.Equal(
                        new string[] { help, menu, strings, tools }.Select(ResXFolder.Normalise),
                        manager.LoadedResXFiles.Select(ResXFolder.Normalise).OrderBy(p => p));
                    // Each of the four loaded entries carries the de-DE culture read from its file
                    // name.
                    Assert.Equal(4, manager.LoadedResXFilesStruct.Count(f => f.Culture.Name == "de-DE"));
                }
                // Managers built from a list of infos and from a list of paths should give the
                // same texts.
                List<ResXFileInfo> list = new List<ResXFileInfo> { ResXResourceManagerUtility.GetResXFileInfo(strings), ResXResourceManagerUtility.GetResXFileInfo(menu) };
                using (ResXResourceManager fromList = new ResXResourceManager(list, false))
                using (ResXResourceManager fromPaths = new ResXResourceManager(new string[] { strings, menu }, false))
                {
                    Assert.Equal("Datei", fromList["File"]);
                    Assert.Equal("Titel", fromPaths["Title"]);
                }
            }
        }

        [Fact]
        public void EmptyUnknownAndDuplicateKeysFollowTheRules()
        {
            using (ResXFolder folder = new ResXFolder())
            using (ResXResourceManager manager = new ResXResourceManager(folder.Write("Strings.de-DE.resx", "Title", "Titel"), false))
            {
                string duplicate = folder.Write("Menu.de-DE.resx", "Title", "Anderer Titel");

                // An empty key throws on lookup, but DoesKeyExist simply answers false for it.
                Assert.Throws<ArgumentException>(() => manager[string.Empty]);
                Assert.False(manager.DoesKeyExist(string.Empty));
                // An unknown key returns null rather than throwing.
                Assert.Null(manager["Missing"]);
                Assert.False(manager.DoesKeyExist("Missing"));
                // A second file that repeats a loaded key is rejected with an exception, and the
                // first text for that key is kept.
                Assert.Throws<ArgumentException>(() => manager.AddResXFile(duplicate, false));
                Assert.Equal("Titel", manager["Title"]);
            }
        }

        [Fact]
        public void WeakLoadedTextsAreReadOnFirstAccessThenCached()
        {
            using (ResXFolder folder = new ResXFolder())
            {
                string path = folder.Write("Strings.de-DE.resx", "Title", "Titel");
                // The file is rewritten between steps to show when its texts are actually read.
                using (ResXResourceManager manager = new ResXResourceManager(path, true, false))
                {
                    // The keys are known before any text has been read.
                    Assert.Equal(new List<string> { "Title" }, manager.Keys(false));
                    // This rewrite comes before the first read of Title, so the manager returns
                    // the new text.
                    folder.Write("Strings.de-DE.resx", "Title", "Neuer Titel");
                    Assert.Equal("Neuer Titel", manager["Title"]);
                    // After the first read the text is cached, so this third write is not seen.
                    folder.Write("Strings.de-DE.resx", "Title", "Dritter Titel");
                    Assert.Equal("Neuer Titel", manager["Title"]);
                }
                // A manager built without files starts empty, and AddResXFile can weak-load into
                // it.
                using (ResXResourceManager manager = new ResXResourceManager(false))
                {
                    Assert.True(manager.AddResXFile(folder.Write("Menu.de-DE.resx", "File", "Datei"), true));
                    Assert.Equal("Datei", manager["File"]);
                }
            }
        }

        [Fact]
        public void OnlyFilesOfTheManagersCultureAreAddedUnlessMixingIsAllowed()
        {
            using (ResXFolder folder = new ResXFolder())
            {
                string german = folder.Write("Strings.de-DE.resx", "Title", "Titel");
                string french = folder.Write("Menu.fr.resx", "File", "Fichier");
                string neutral = folder.Write("Help.resx", "About", "Info");
                // A manager fixed to de-DE accepts only de-DE files until AllowCultureMix is set.
                using (ResXResourceManager manager = new ResXResourceManager(new CultureInfo("de-DE")))
                {
                    // A file without a culture in its name is refused.
                    Assert.False(manager.AddResXFile(neutral, false));
                    Assert.True(manager.ResXFileCanBeAdded(german));
                    // ResXFileCanBeAdded checks the culture without adding the file.
                    Assert.False(manager.ResXFileCanBeAdded(french));
                    Assert.False(manager.AddResXFile(french, false));
                    Assert.True(manager.AddResXFile(german, false));
                    // Mixing lets the French file in while ActiveCultureInfo stays de-DE.
                    manager.AllowCultureMix = true;
                    Assert.True(manager.AddResXFile(french, false));
                    Assert.Equal("Fichier", manager["File"]);
                    Assert.Equal("de-DE", manager.ActiveCultureInfo.Name);
                }
                // A manager opened from a file takes that file's culture, here fr, and then
                // refuses de-DE.
                using (ResXResourceManager manager = new ResXResourceManager(french, false))
                {
                    Assert.Equal("fr", manager.ActiveCultureInfo.Name);
                    Assert.False(manager.AddResXFile(german, false));
                }
                using (ResXResourceManager manager = new ResXResourceManager(false))
                {
                    // With no culture set, the check throws. Assert.Throws matches this exact
                    // type, not a subclass. AddResXFile just returns false.
                    Assert.Throws<Exception>(() => manager.ResXFileCanBeAdded(german));
                    Assert.False(manager.AddResXFile(neutral, false));
                }
            }
        }

        /// <summary>
        /// Switching to fr-CA should reload both files from the fr folder.
        /// </summary>
        [Fact]
        public void ChangingTheCultureReloadsTheFilesOfTheNearestCultureFolder()
        {
            using (ResXFolder folder = new ResXFolder())
            {
                string strings = folder.Write(Path.Combine("de-DE", "Strings.de-DE.resx"), "Title", "Titel");
                string menu = folder.Write(Path.Combine("de-DE", "Menu.de-DE.resx"), "File", "Datei");
                string frenchStrings = folder.Write(Path.Combine("fr", "Strings.fr.resx"), "Title", "Titre");
                string frenchMenu = folder.Write(Path.Combine("fr", "Menu.fr.resx"), "File", "Fichier");
                using (ResXResourceManager manager = new ResXResourceManager(new string[] { strings, menu }, true, true, false))
                {
                    int changes = 0;
                    // Counts CultureInfoChanged so the test can show the event fires once for the
                    // whole switch, not once per file.
                    manager.CultureInfoChanged += (sender, e) => changes++;

                    // fr-CA has no folder, so the nearest one, fr, is used and becomes
                    // ActiveCultureInfo instead of fr-CA.
                    manager.ChangeCultureInfoOfTheObject(new CultureInfo("fr-CA"), folder.Root);

                    Assert.Equal("Titre", manager["Title"]);
                    Assert.Equal("Fichier", manager["File"]);
                    Assert.Equal("fr", manager.ActiveCultureInfo.Name);
                    Assert.Equal(
                        new string[] { frenchMenu, frenchStrings }.Select(ResXFolder.Normalise),
                        manager.LoadedResXFiles.Select(ResXFolder.Normalise).OrderBy(p => p));
                    Assert.Equal(1, changes);
                }
            }
        }

        /// <summary>
        /// Disposal should raise ObjectDisposed with the manager as both sender and DisposedObject.
        /// </summary>
        [Fact]
        public void DisposeRaisesObjectDisposed()
        {
            using (ResXFolder folder = new ResXFolder())
            {
                // No using block here, because Dispose is called directly so the event can be
                // observed.
                ResXResourceManager manager = new ResXResourceManager(false);
                manager.AddResXFile(folder.Write("Strings.de-DE.resx", "Title", "Titel"), true);
                object sender = null;
                DisposeEventArgs args = null;
                manager.ObjectDisposed += (s, e) => { sender = s; args = e; };

                manager.Dispose();

                Assert.Same(manager, sender);
                Assert.Same(manager, args.DisposedObject);
            }
        }
    }
}
