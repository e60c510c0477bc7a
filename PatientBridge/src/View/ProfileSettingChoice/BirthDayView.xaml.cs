using PatientBridge.ViewModel;
using System.Windows.Controls;

namespace PatientBridge.View.ProfileSettingChoice
{
    public partial class BirthDayView : UserControl
    {
        /// <summary>
        /// Constructor of the BirthDay View.
        /// </summary>
        public BirthDayView(ConfigurationViewModel model)
        {
            // Set before InitializeComponent so the XAML bindings resolve against the passed view
            // model as they load.
            DataContext = model;
            InitializeComponent();
        }

        /// <summary>
        /// Header of the item (BirthDay)
        /// </summary>
        public string DisplayName
        {
            get { return "Birthday"; }
        }
    }
}
