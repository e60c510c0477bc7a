using PatientBridge.Contracts.Objects;
using PatientBridge.Shared.Properties;
using PatientBridge.ViewModel;
using System.ComponentModel;
using System.Windows;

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
            Closing += OnWindowClosing;
        }

        /// <summary>
        /// Saving the last selected Profile int the Window when User closes the Window
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnWindowClosing(object sender, CancelEventArgs e)
        {
            if (string.IsNullOrEmpty(MenuButtonLoadedProfilesComboBox.SelectionBoxItem.ToString()))
            {
                return;
            }
            (DataContext as ConfigurationViewModel)?.CancelActiveSearch();

            Profile selectedProfile = (Profile)MenuButtonLoadedProfilesComboBox.SelectionBoxItem;
            if (selectedProfile != null)
            {
                Settings.Default.LastSelectedProfile = selectedProfile.Id.ToString();
            }

            Settings.Default.Save();
        }
    }
}
