/*
 * Checks how cultures are found from culture-named sub-folders and how ResX files are resolved to
 * the nearest available culture. Some library calls report skipped folders or missing files on the
 * console, so a helper captures the console output for the assertions. Each test builds its files
 * in a temporary ResXFolder, which is deleted when its using block ends.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using NationalInstruments.VeriStand.ResXResourceManager;
using Xunit;

namespace ResXResourceManagerTests
{
    /// <summary>
    /// These tests read what the library prints, so they share one class and never run at once.
    /// </summary>
    public class CultureFolderTests
    {
        /// <summary>
        /// Runs an action while Console.Out points at a StringWriter, then returns everything that
        /// was written to it.
        /// </summary>
        private static string Printed(Action action)
        {
            TextWriter console = Console.Out;
            StringWriter printed = new StringWriter();
            Console.SetOut(printed);
            try
            {
                action();
            }
            finally
            {
                // The writer is restored in finally so that a throwing action cannot leave later
                // tests printing into this buffer.
                Console.SetOut(console);
            }
            return printed.ToString();
        }

        /// <summary>
        /// Two culture folders and one non-culture folder are expected to yield exactly two
        /// cultures, and those cultures then drive the lookup helpers.
        /// </summary>
        [Fact]
        public void CulturesAreTakenFromTheCultureFolders()
        {
            using (ResXFolder folder = new ResXFolder())
            {
                folder.Write(Path.Combine("de-DE", "Strings.de-DE.resx"), "Title", "Titel");
                folder.Write(Path.Combine("fr", "Strings.fr.resx"), "Title", "Titre");
                // "images" is not a culture name, so the test expects it to be left out of the
                // list and named on the console.
                Directory.CreateDirectory(Path.Combine(folder.Root, "images"));
                List<CultureInfo> cultures = null;

                string printed = Printed(() => cultures = ResXResourceManagerUtility.AvailableCulturesOnDisk(folder.Root));

                // The order in which cultures are found is not relied on, so the names are sorted
                // before they are compared.
                Assert.Equal(new string[] { "de-DE", "fr" }, cultures.Select(c => c.Name).OrderBy(n => n));
                Assert.Contains("images", printed);
                Assert.True(ResXResourceManagerUtility.IsCultureAvailable(cultures, new CultureInfo("FR"), false));
                // With the last argument false, only an exact culture counts, so fr-CA fails even
                // though fr is present. With true, its parent fr is enough.
                Assert.False(ResXResourceManagerUtility.IsCultureAvailable(cultures, new CultureInfo("fr-CA"), false));
                Assert.True(ResXResourceManagerUtility.IsCultureAvailable(cultures, new CultureInfo("fr-CA"), true));
                // fr-CA falls back to its parent fr. it-IT has neither its own folder nor a parent
                // folder, so it gets null.
                Assert.Equal("fr", ResXResourceManagerUtility.GetClosestInstalledCultureInfo(cultures, new CultureInfo("fr-CA")).Name);
                Assert.Null(ResXResourceManagerUtility.GetClosestInstalledCultureInfo(cultures, new CultureInfo("it-IT")));
                // The generic list does not depend on any folder, yet it is expected to contain
                // de-DE.
                Assert.Contains(ResXResourceManagerUtility.AvailableCulturesGeneric(), c => c.Name == "de-DE");
            }
        }

        /// <summary>
        /// A lookup by base name and culture should return only the matching base name in the
        /// nearest culture folder.
        /// </summary>
        [Fact]
        public void TheResXFilesOfTheNearestCultureFolderAreFound()
        {
            using (ResXFolder folder = new ResXFolder())
            {
                folder.Write(Path.Combine("de-DE", "Strings.de-DE.resx"), "Title", "Titel");
                string french = folder.Write(Path.Combine("fr", "Strings.fr.resx"), "Title", "Titre");
                folder.Write(Path.Combine("fr", "Menu.fr.resx"), "File", "Fichier");

                // fr-CA has no folder of its own, so fr is used. Menu.fr.resx is excluded because
                // its base name differs.
                List<string> found = ResXResourceManagerUtility.GetResXFiles(folder.Root, "Strings.resx", new CultureInfo("fr-CA"));

                // Paths are compared after Normalise, so differing separators cannot fail the
                // test.
                Assert.Equal(new string[] { ResXFolder.Normalise(french) }, found.Select(ResXFolder.Normalise));
                // With no matching folder the result is an empty list, not null.
                Assert.Empty(ResXResourceManagerUtility.GetResXFiles(folder.Root, "Strings.resx", new CultureInfo("it-IT")));
            }
        }

        /// <summary>
        /// Five files across two cultures are reduced to the French files of the base names that
        /// have them.
        /// </summary>
        [Fact]
        public void AFoldersResXFilesAreResolvedToOneCulture()
        {
            using (ResXFolder folder = new ResXFolder())
            {
                folder.Write(Path.Combine("de-DE", "Strings.de-DE.resx"), "Title", "Titel");
                folder.Write(Path.Combine("de-DE", "App.Menu.de-DE.resx"), "File", "Datei");
                folder.Write(Path.Combine("de-DE", "Help.de-DE.resx"), "About", "Info");
                string strings = folder.Write(Path.Combine("fr", "Strings.fr.resx"), "Title", "Titre");
                string menu = folder.Write(Path.Combine("fr", "App.Menu.fr.resx"), "File", "Fichier");

                List<ResXFileInfo> files = ResXResourceManagerUtility.GetAllAssociatedFilesFromFileNamePattern(folder.Root, "*.resx", true, false);
                // Five files yield three base names, one for each name across both cultures. The
                // inner dot of App.Menu stays, because only the culture segment is removed.
                Assert.Equal(new string[] { "App.Menu", "Help", "Strings" }, files.Select(f => f.FileNameWithoutCultureInfo).OrderBy(n => n));
                List<ResXFileInfo> polished = null;
                // Polishing to fr-CA maps each entry to the fr folder. Help has no French file, so
                // it is dropped and its missing name is printed.
                string printed = Printed(() => polished = ResXResourceManagerUtility.PolishResXFileInfo(
                    files, new CultureInfo("fr-CA"), ResXResourceManagerUtility.AvailableCulturesOnDisk(folder.Root), folder.Root));

                Assert.Equal(
                    new string[] { menu, strings }.Select(ResXFolder.Normalise),
                    polished.Select(f => ResXFolder.Normalise(f.FilePath)).OrderBy(p => p));
                Assert.Contains("Help.fr.resx", printed);
                // The overload that takes a single file returns false when no folder serves the
                // requested culture.
                Assert.False(ResXResourceManagerUtility.PolishResXFileInfo(
                    new ResXFileInfo("Strings.resx", false), new CultureInfo("it-IT"), ResXResourceManagerUtility.AvailableCulturesOnDisk(folder.Root), folder.Root));
                // A manager built from the polished list answers with the French texts.
                using (ResXResourceManager manager = new ResXResourceManager(polished, false))
                {
                    Assert.Equal("Fichier", manager["File"]);
                    Assert.Equal("Titre", manager["Title"]);
                }
            }
        }
    }
}
