/*
 * Code-behind for a control that binds its XAML to the given configuration view model and exposes
 * a fixed label.
 */
using System.Windows;
using System.Windows.Controls;

using PatientBridge.ViewModel;

namespace PatientBridge.View.ProfileSettingChoice
{
    /// <summary>
    /// Interaction logic for StreetView.xaml
    /// </summary>
    public partial class StreetView : UserControl
    {

        public StreetView(ConfigurationViewModel model)
        {
            // Set before InitializeComponent so the XAML bindings resolve against this model when
            // first built.
            this.DataContext = model;

            InitializeComponent();
        }

        public string DisplayName
        {
            get
            {
                return "Street";
            }
        }
    }
}
