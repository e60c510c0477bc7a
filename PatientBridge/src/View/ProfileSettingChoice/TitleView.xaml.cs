/*
 * Code-behind for a control that takes the configuration view model as its data context and
 * exposes a constant label.
 */
using System.Windows;
using System.Windows.Controls;

using PatientBridge.ViewModel;


namespace PatientBridge.View.ProfileSettingChoice
{
    /// <summary>
    /// Interaction logic for TitleView.xaml
    /// </summary>
    public partial class TitleView : UserControl
    {

        public TitleView(ConfigurationViewModel model)
        {
            // Assigning before InitializeComponent lets bindings find the model immediately.
            this.DataContext = model;

            InitializeComponent();
        }

        public string DisplayName
        {
            get
            {
                return "Title";
            }
        }
    }
}
