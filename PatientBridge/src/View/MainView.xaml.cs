/*
 * Main window: it lets its MainViewModel close it and, when closing, saves its position and size
 * and the selected profile's id to the user settings. App reads these values back to place the
 * window on the next start.
 */
using PatientBridge.Contracts.Objects;
using PatientBridge.Shared.Properties;
using PatientBridge.ViewModel;
using System.ComponentModel;
using System.Windows;

namespace PatientBridge.View
{
    public partial class MainView : Window
    {
        /// <summary>
        /// Constructor of the view
        /// </summary>
        /// <param name="mainViewModel"></param>
        public MainView(MainViewModel mainViewModel)
        {
            InitializeComponent();
            DataContext = mainViewModel;
            // Window.Close is subscribed directly as the handler, so raising the model's Close
            // event closes this window.
            mainViewModel.Close += Close;
            Closing += OnWindowClosing;
        }

        /// <summary>
        /// Saving the last selected Profile int the Window when User closes the Window
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnWindowClosing(object sender, CancelEventArgs e)
        {
            // When the window is collapsed, nothing is saved, so the stored bounds and profile
            // keep their earlier values.
            if (Visibility == Visibility.Collapsed)
            {
                return;
            }

            Settings.Default.PositionLeft = Left;
            Settings.Default.PositionWidth = Width;
            Settings.Default.PositionTop = Top;
            Settings.Default.PositionHeight = Height;
            // With no profile selected, the box item's text is empty. The id is then left
            // unchanged, but the bounds are still saved.
            if (!string.IsNullOrEmpty(LoadedProfilesComboBox.SelectionBoxItem.ToString()))
            {
                Profile selectedProfile = (Profile)LoadedProfilesComboBox.SelectionBoxItem;
                Settings.Default.LastSelectedProfile = selectedProfile.Id.ToString();
            }
            Settings.Default.Save();
        }
    }
}
