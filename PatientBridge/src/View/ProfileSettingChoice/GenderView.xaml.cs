using PatientBridge.ViewModel;
using System.Windows.Controls;

namespace PatientBridge.View.ProfileSettingChoice
{
    public partial class GenderView : UserControl
    {
        /// <summary>
        /// Constructor of the Sex View.
        /// </summary>
        public GenderView(ConfigurationViewModel model)
        {
            // Assigned ahead of InitializeComponent, letting bindings in the markup find this view
            // model on first load.
            DataContext = model;
            InitializeComponent();
        }

        /// <summary>
        /// Header of the item (Sex)
        /// </summary>
        public string DisplayName
        {
            get { return "Gender"; }
        }
    }
}
