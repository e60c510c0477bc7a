/*
 * Code-behind for a control whose XAML binds to the passed configuration view model and which
 * exposes a constant label.
 */
using System.Windows;
using System.Windows.Controls;

using PatientBridge.ViewModel;

namespace PatientBridge.View.ProfileSettingChoice
{
    /// <summary>
    /// Interaction logic for TelephoneView.xaml
    /// </summary>
    public partial class TelephoneView : UserControl
    {

        public TelephoneView(ConfigurationViewModel model)
        {
            // The data context is assigned ahead of InitializeComponent so bindings see the model
            // from creation.
            this.DataContext = model;

            InitializeComponent();
        }

        public string DisplayName
        {
            get 
            { 
                return "Telephone"; 
            }
        }
    }
}
