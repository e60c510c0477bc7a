/*
 * Configuration window: it fills a list with eight setting panels that all share one
 * ConfigurationViewModel. When the window closes, it cancels any running search and saves the
 * selected profile's id to the settings. The panels appear in the order the constructor adds them,
 * and that order is the only thing that sets their position in the list.
 */
using PatientBridge.Contracts.Objects;
using PatientBridge.Shared.Properties;
using PatientBridge.View.ProfileSettingChoice;
using PatientBridge.ViewModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace PatientBridge.View
{
    public partial class ConfigurationView : Window
    {
        /// <summary>
        /// Constructor of the view
        /// </summary>
        /// <param name="model"></param>
        public ConfigurationView(ConfigurationViewModel model)
        {
            InitializeComponent();
            DataContext = model;
            // The closing handler is attached before the panels are built, so it is in place for
            // the whole lifetime of the window.
            Closing += OnWindowClosing;

            // Every panel gets the same model instance, so an edit in one panel is seen by all the
            // others and by this window.
            var patientIdView = new PatientIdView(model);
            AddSettingChoice(patientIdView.DisplayName, patientIdView);
            var titleView = new TitleView(model);
            AddSettingChoice(titleView.DisplayName, titleView);
            var nameView = new NameView(model);
            AddSettingChoice(nameView.DisplayName, nameView);
            var birthDayView = new BirthDayView(model);
            AddSettingChoice(birthDayView.DisplayName, birthDayView);
            var genderView = new GenderView(model);
            AddSettingChoice(genderView.DisplayName, genderView);
            var telephoneView = new TelephoneView(model);
            AddSettingChoice(telephoneView.DisplayName, telephoneView);
            var streetView = new StreetView(model);
            AddSettingChoice(streetView.DisplayName, streetView);
            var townView = new TownView(model);
            AddSettingChoice(townView.DisplayName, townView);
        }

        /// <summary>
        /// Shows one setting view in the list, under its name as header
        /// </summary>
        private void AddSettingChoice(string displayName, UserControl view)
        {
            // Each panel is wrapped in a GroupBox whose header is the panel's DisplayName.
            ProfileSettingChoice.Items.Add(new GroupBox { Header = displayName, Content = view });
        }

        /// <summary>
        /// Saving the last selected Profile int the Window when User closes the Window
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnWindowClosing(object sender, CancelEventArgs e)
        {
            // With nothing selected, the box item's text is empty. The handler then returns early,
            // so it skips cancelling the search and also skips Settings.Default.Save.
            if (string.IsNullOrEmpty(MenuButtonLoadedProfilesComboBox.SelectionBoxItem.ToString()))
            {
                return;
            }
            (DataContext as ConfigurationViewModel)?.CancelActiveSearch();

            // The cast expects the box item to be a Profile; any other non-empty item would throw
            // here.
            Profile selectedProfile = (Profile)MenuButtonLoadedProfilesComboBox.SelectionBoxItem;
            if (selectedProfile != null)
            {
                // The id is stored as text in LastSelectedProfile.
                Settings.Default.LastSelectedProfile = selectedProfile.Id.ToString();
            }

            // Save writes all user settings, not only the profile id, so values changed elsewhere
            // are saved too.
            Settings.Default.Save();
        }
    }
}
