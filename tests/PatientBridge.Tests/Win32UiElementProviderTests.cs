/*
 * Round-trips profiles through a real Win32UiElementProvider and the per-test folder from
 * ProfileFolder. Separate provider instances do the saving and the loading, so the assertions
 * check what came back from disk. Loading skips a profile whose ParserId is not the provider's own
 * and gives an empty list for a folder that does not exist. Saving reports failure by returning
 * false.
 */
using PatientBridge.Contracts.Objects;
using PatientBridge.Shared.Windows;
using System;
using System.IO;
using Xunit;

namespace PatientBridge.Tests
{
    public class Win32UiElementProviderTests : ProfileFolder
    {
        [Fact]
        public void Saved_profile_loads_back_with_all_its_settings()
        {
            // CreateProfile supplies the Id and the ParserId; the test then fills in one setting
            // of each kind.
            var profile = new Win32UiElementProvider().CreateProfile("Praxis");
            profile.Window = new WindowInfo("4711", "Patientenakte", "TPatientForm");
            profile.NameFormat = "LastNameWithSeperator";
            profile.DateFormat = "dd.MM.yyyy";
            profile.MaleText = "m";
            profile.CombinedName = true;
            profile.Name = new Win32UiElement { ClassName = "TEdit", Index = 3 };

            Assert.True(new Win32UiElementProvider().SaveProfile(Folder, profile));
            var loaded = Assert.Single(new Win32UiElementProvider().LoadProfiles(Folder));

            Assert.IsType<Win32Profile>(loaded);
            Assert.Equal(profile.Id, loaded.Id);
            Assert.Equal("Praxis", loaded.ProfileName);
            Assert.Equal("LastNameWithSeperator", loaded.NameFormat);
            Assert.Equal("dd.MM.yyyy", loaded.DateFormat);
            Assert.Equal("m", loaded.MaleText);
            Assert.True(loaded.CombinedName);
            var name = Assert.IsType<Win32UiElement>(loaded.Name);
            Assert.Equal("TEdit", name.ClassName);
            Assert.Equal(3, name.Index);
            // A field left unset comes back null rather than as an empty element.
            Assert.Null(loaded.FirstName);
            Assert.Equal("4711", loaded.Window.Id);
            Assert.Equal("Patientenakte", loaded.Window.Title);
            Assert.Equal("TPatientForm", loaded.Window.ClassName);
        }

        [Fact]
        public void Profile_of_another_parser_is_not_loaded()
        {
            var provider = new Win32UiElementProvider();
            // With a freshly generated ParserId the file is still saved, but LoadProfiles leaves
            // it out.
            provider.SaveProfile(Folder, new Win32Profile { ParserId = Guid.NewGuid(), Id = Guid.NewGuid() });

            Assert.Empty(provider.LoadProfiles(Folder));
        }

        [Fact]
        public void Missing_folder_gives_no_profiles()
        {
            // ProfileFolder only names the folder; nothing creates it in this test.
            Assert.Empty(new Win32UiElementProvider().LoadProfiles(Folder));
        }

        [Fact]
        public void Saving_where_a_file_blocks_the_folder_fails()
        {
            Directory.CreateDirectory(Folder);
            var blocked = Path.Combine(Folder, "file");
            File.WriteAllText(blocked, "");

            // A plain file sits where SaveProfile needs a folder, and the call reports this by
            // returning false rather than throwing.
            Assert.False(new Win32UiElementProvider().SaveProfile(blocked, new Win32UiElementProvider().CreateProfile("Praxis")));
        }
    }
}
