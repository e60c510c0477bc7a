/*
 * Drives the three view models through their public properties and commands. Profiles are either
 * saved to the per-test folder by a real Win32UiElementProvider or served by in-memory fakes. The
 * main and configuration models read the saved profiles and restore the one whose Id is stored in
 * Settings.Default.LastSelectedProfile. The fakes stand for the user's picks: TestWindowPicker
 * answers a window pick at once. TestDesktop holds an element pick open until the test completes
 * it, so a test can cancel a search before its result arrives.
 */
using PatientBridge.Contracts.Interfaces;
using PatientBridge.Contracts.Objects;
using PatientBridge.Shared.Properties;
using PatientBridge.Shared.Windows;
using PatientBridge.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace PatientBridge.Tests
{
    public class ViewModelTests : ProfileFolder
    {
        private readonly Win32UiElementProvider _provider = new Win32UiElementProvider();

        [Fact]
        public void Main_window_lists_the_saved_profiles_and_restores_the_last_selected()
        {
            var first = _provider.CreateProfile("Praxis A");
            var second = _provider.CreateProfile("Praxis B");
            _provider.SaveProfile(Folder, first);
            _provider.SaveProfile(Folder, second);
            // Only the second profile should come back selected, which shows the selection is
            // matched by Id and not by list position.
            Settings.Default.LastSelectedProfile = second.Id.ToString();

            var model = new MainViewModel(new IProvideUiElement[] { _provider }, null);

            // The names are sorted before comparing, since nothing here fixes the order in which
            // the saved files are read.
            Assert.Equal(new[] { "Praxis A", "Praxis B" }, model.ProfileList.Select(p => p.ProfileName).OrderBy(n => n));
            Assert.Equal(second.Id, model.SelectedProfile.Id);
            Assert.Same(_provider, model.SelectedProvider);
            // With a profile restored the flag is true; the next test shows it false when nothing
            // is selected.
            Assert.True(model.NoRunningSearchForContentTask);
        }

        [Fact]
        public void Main_window_without_a_selected_profile_cannot_send()
        {
            _provider.SaveProfile(Folder, _provider.CreateProfile("Praxis"));

            var model = new MainViewModel(new IProvideUiElement[] { _provider }, null);

            Assert.Single(model.ProfileList);
            // ProfileFolder has set LastSelectedProfile to an empty string, so no profile is
            // restored even though one exists.
            Assert.Null(model.SelectedProfile);
            Assert.False(model.NoRunningSearchForContentTask);
        }

        [Fact]
        public void Create_profile_picks_a_window_and_allows_ok_once_named()
        {
            var window = new WindowInfo("4711", "Patientenakte", "TPatientForm");
            var model = new CreateProfileViewModel(new TestWindowPicker(window));

            // The picker's task is already complete, so the assertions right after Execute rely on
            // the window being set before it returns.
            model.SelectWindowCommand.Execute(null);

            Assert.Same(window, model.WindowInfo);
            Assert.Equal("Patientenakte", model.WindowTitleText);
            // A picked window alone does not enable OK; IsWindowSelected turns true only once
            // ProfileNameText is also set.
            Assert.False(model.IsWindowSelected);
            model.ProfileNameText = "Praxis";
            Assert.True(model.IsWindowSelected);
            Assert.Equal("Praxis", model.ProfileName);
        }

        [Fact]
        public void Create_profile_cancel_clears_name_and_title()
        {
            var model = new CreateProfileViewModel(new TestWindowPicker(new WindowInfo("1", "Akte", "TForm")));
            var closed = false;
            model.Close += () => closed = true;
            model.SelectWindowCommand.Execute(null);
            model.ProfileNameText = "Praxis";

            // Cancel both resets the state built up above and raises Close, so a dialog closed
            // this way leaves no profile name or title behind.
            model.CancelCommand.Execute(null);

            Assert.Null(model.ProfileName);
            Assert.Null(model.WindowTitleText);
            Assert.False(model.IsWindowSelected);
            Assert.True(closed);
        }

        [Fact]
        public void Configuration_saves_and_deletes_the_selected_profile()
        {
            var profile = _provider.CreateProfile("Praxis");
            _provider.SaveProfile(Folder, profile);
            Settings.Default.LastSelectedProfile = profile.Id.ToString();
            // The model finds the profile to edit through LastSelectedProfile, as MainViewModel
            // does.
            var model = new ConfigurationViewModel(new IProvideUiElement[] { _provider }, null);

            model.MaleText = "männlich";
            model.SaveProfileCommand.Execute(null);
            // A fresh provider reads the folder back, so the value must have gone through the
            // saved file.
            Assert.Equal("männlich", Assert.Single(new Win32UiElementProvider().LoadProfiles(Folder)).MaleText);

            // Deleting removes the file and also clears the model's own list entry and selection.
            model.DeleteProfileCommand.Execute(null);
            Assert.Empty(new Win32UiElementProvider().LoadProfiles(Folder));
            Assert.Empty(model.ProfileList);
            Assert.Null(model.SelectedProfile);
        }

        [Fact]
        public void Configuration_picks_a_combined_name_and_previews_it_by_the_name_format()
        {
            var desktop = new TestDesktop();
            var nameField = new Win32UiElement { ClassName = "TEdit", Index = 1 };
            // This text is what the model reads back from the picked field and parses for its
            // preview.
            desktop.Texts[nameField] = "Schmidt, Anna";
            desktop.Search.SetResult(nameField);
            var profile = desktop.CreateProfile("Praxis");
            profile.NameFormat = "LastNameWithSeperator";
            var model = new ConfigurationViewModel(new IProvideUiElement[] { desktop }, null) { SelectedProfile = profile };
            // Before any field is picked, the last name preview is flagged as an error.
            Assert.True(model.LastNameError);

            // The "Name" argument picks the combined name field: the element lands in profile.Name
            // and CombinedName is set.
            model.SearchUiElementCommand.Execute("Name");

            Assert.Same(nameField, profile.Name);
            Assert.True(profile.CombinedName);
            Assert.Equal("Schmidt, Anna", model.NameText);
            // Under LastNameWithSeperator the comma splits "Schmidt, Anna" into last name Schmidt
            // and first name Anna, which also clears both error flags.
            Assert.Equal("Schmidt", model.LastNameValue);
            Assert.Equal("Anna", model.FirstNameValue);
            Assert.False(model.LastNameError);
            Assert.False(model.FirstNameError);

            var changed = new List<string>();
            model.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);
            // Changing the format writes it to the profile and re-parses the same text. Under
            // FirstNameFirst the last word, Anna, becomes the last name, and the rest, "Schmidt,"
            // with its comma, becomes the first name.
            model.NameFormat = "FirstNameFirst";

            Assert.Equal("FirstNameFirst", profile.NameFormat);
            Assert.Equal("Anna", model.LastNameValue);
            Assert.Equal("Schmidt,", model.FirstNameValue);
            // The view learns of the new preview through PropertyChanged for LastNameValue.
            Assert.Contains("LastNameValue", changed);
        }

        [Fact]
        public void Configuration_drops_a_cancelled_search()
        {
            // Continuations then run inline, as they would on the one UI thread.
            SynchronizationContext.SetSynchronizationContext(null);
            var desktop = new TestDesktop();
            var profile = desktop.CreateProfile("Praxis");
            var model = new ConfigurationViewModel(new IProvideUiElement[] { desktop }, null) { SelectedProfile = profile };

            // Execute starts the search and returns while the fake's task is still open.
            model.SearchUiElementCommand.Execute("LastName");
            model.CancelActiveSearch();
            // The pick arrives only after the cancel, so the model has to drop this late result
            // instead of storing it.
            desktop.Search.SetResult(new Win32UiElement { ClassName = "TEdit", Index = 0 });

            Assert.Null(profile.LastName);
            // SeperateName stays false as well, so nothing from the dropped result reaches the
            // profile.
            Assert.False(profile.SeperateName);
        }

        /// <summary>
        /// Stands in for the user picking a window on the Windows desktop.
        /// </summary>
        private class TestWindowPicker : IProvideWindow
        {
            private readonly WindowInfo _window;

            public TestWindowPicker(WindowInfo window)
            {
                _window = window;
            }

            public Task<WindowInfo> SelectWindowAsync()
            {
                // Returns an already completed task, so awaiting it continues at once.
                return Task.FromResult(_window);
            }
        }

        /// <summary>
        /// Stands in for the Windows desktop: the user's pick is Search, the controls' texts are Texts.
        /// </summary>
        private class TestDesktop : IProvideUiElement
        {
            /// <summary>
            /// One completion source serves every GetUiElementAsync call; the test completes it
            /// with SetResult to play the user's pick.
            /// </summary>
            public readonly TaskCompletionSource<IUiElement> Search = new TaskCompletionSource<IUiElement>();
            public readonly Dictionary<IUiElement, string> Texts = new Dictionary<IUiElement, string>();

            public Guid ParserId { get; } = Guid.NewGuid();

            public bool CanProvide(WindowInfo windowInfo) => true;

            public Task<IUiElement> GetUiElementAsync(WindowInfo windowInfo) => Search.Task;

            /// <summary>
            /// The dictionary lookup throws for an element whose text was not registered in Texts.
            /// </summary>
            public string GetUiElementText(IUiElement uiElement, WindowInfo windowInfo) => Texts[uiElement];

            /// <summary>
            /// Saving, loading and deleting touch no disk: they report success and load nothing.
            /// </summary>
            public bool SaveProfile(string path, Profile profile) => true;

            public List<Profile> LoadProfiles(string path) => new List<Profile>();

            /// <summary>
            /// The profile carries this desktop's ParserId and is a Win32Profile, the same type the
            /// real provider loads.
            /// </summary>
            public Profile CreateProfile(string profileName) => new Win32Profile { ParserId = ParserId, ProfileName = profileName };

            public bool DeleteProfile(string path, Profile profile) => true;
        }
    }
}
