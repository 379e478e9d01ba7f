/*
 * Checks how a ResX path is split into folder, base name, culture and extension, and how it is
 * rebuilt after the culture changes. Pure name parsing needs no files on disk. The one test that
 * swaps a file's culture writes real files first, so the swapped path points at something that
 * exists.
 */
using System.Globalization;
using System.IO;
using NationalInstruments.VeriStand.ResXResourceManager;
using Xunit;

namespace ResXResourceManagerTests
{
    public class FileNameTests
    {
        [Fact]
        public void APathIsSplitIntoItsPartsAndRebuilt()
        {
            string folder = Path.Combine(Path.GetTempPath(), "root");
            // The segment before the extension is read as the culture. The rest of the name is the
            // base, and the extension is kept without its dot.
            ResXFileInfo info = ResXResourceManagerUtility.GetResXFileInfo(Path.Combine(folder, "Strings.de-DE.resx"));

            Assert.Equal("de-DE", info.Culture.Name);
            Assert.Equal("Strings", info.FileNameWithoutCultureInfo);
            Assert.Equal("resx", info.FileExtension);
            Assert.False(info.WeakLoad);
            // Changing Culture alone is enough to rebuild the path with the new culture segment,
            // keeping the same folder and base name.
            info.Culture = new CultureInfo("fr");
            Assert.Equal(ResXFolder.Normalise(Path.Combine(folder, "Strings.fr.resx")), ResXFolder.Normalise(info.GetQualifiedPath()));
            // FilePath follows the changed culture, so it matches the rebuilt path.
            Assert.Equal(info.GetQualifiedPath(), info.FilePath);
        }

        [Fact]
        public void AFileNameWithoutCultureIsRebuiltWithoutOne()
        {
            string path = Path.Combine(Path.GetTempPath(), "My.Strings.resx");
            // "Strings" is not a culture name, so nothing is stripped, Culture stays null and the
            // rebuilt path equals the input.
            ResXFileInfo info = new ResXFileInfo(path, true);

            Assert.Null(info.Culture);
            Assert.Equal(ResXFolder.Normalise(path), ResXFolder.Normalise(info.FilePath));
            // A bare file name is rebuilt without any folder prefix.
            Assert.Equal("Strings.resx", new ResXFileInfo("Strings.resx", true).GetQualifiedPath());
        }

        [Fact]
        public void TheCultureAndTheBaseNameAreReadFromAFileName()
        {
            Assert.Equal("de-DE", ResXResourceManagerUtility.GetCultureInfoFromFileName("Strings.de-DE.resx").Name);
            Assert.Null(ResXResourceManagerUtility.GetCultureInfoFromFileName("Strings.resx"));
            Assert.Equal("Strings", ResXResourceManagerUtility.GetFileNameWithoutCultureInfo("Strings.de-DE.resx"));
            Assert.Equal("Strings", ResXResourceManagerUtility.GetFileNameWithoutCultureInfo("Strings.resx"));
            // Only a segment that parses as a culture is removed, so "My.Strings" survives whole.
            Assert.Equal("My.Strings", ResXResourceManagerUtility.GetFileNameWithoutCultureInfo("My.Strings.resx"));
            Assert.True(ResXResourceManagerUtility.IsStringACultureInfo("fr-CA"));
            Assert.False(ResXResourceManagerUtility.IsStringACultureInfo("Strings"));
        }

        [Fact]
        public void AFileNameGetsAnotherCultureInTheSameFolder()
        {
            using (ResXFolder folder = new ResXFolder())
            {
                string german = folder.Write("Strings.de-DE.resx", "Title", "Titel");
                string french = folder.Write("Strings.fr.resx", "Title", "Titre");

                // The new name is built in the same folder as the old one. The French file was
                // written beforehand, so the existence check below holds.
                string updated = ResXResourceManagerUtility.UpdateResXFileNameCulture(german, new CultureInfo("fr"));

                Assert.Equal(ResXFolder.Normalise(french), ResXFolder.Normalise(updated));
                Assert.True(File.Exists(updated));
                // Null and empty paths return null instead of throwing.
                Assert.Null(ResXResourceManagerUtility.UpdateResXFileNameCulture(null, new CultureInfo("fr")));
                Assert.Null(ResXResourceManagerUtility.UpdateResXFileNameCulture(string.Empty, new CultureInfo("fr")));
            }
        }
    }
}
