/*
 * Code-behind for a control that binds its XAML to the supplied configuration view model and
 * exposes a constant label.
 */
using System.Windows;
using System.Windows.Controls;

using PatientBridge.ViewModel;


namespace PatientBridge.View.ProfileSettingChoice
{
    /// <summary>
    /// Interaction logic for TownView.xaml
    /// </summary>
    public partial class TownView : UserControl
    {

        public TownView(ConfigurationViewModel model)
        {
            // Set first so the bindings that InitializeComponent creates resolve against this
            // model.
            this.DataContext = model;
            
            InitializeComponent();
        }

        public string DisplayName
        {
            get 
            { 
                return "Town"; 
            }
        }

        
    }
}
