using PatientBridge.ViewModel;
using System.Windows.Controls;

namespace PatientBridge.View.ProfileSettingChoice
{
    public partial class PatientIdView : UserControl
    {
        /// <summary>
        /// Constructor of the PatientID View.
        /// </summary>
        public PatientIdView(ConfigurationViewModel model)
        {
            DataContext = model;
            InitializeComponent();
        }

        /// <summary>
        /// Header of the item (PatientID)
        /// </summary>
        public string DisplayName
        {
            // Header shown for this item, written as one word; the literal is returned unchanged
            // on every read.
            get { return "PatientID"; }
        }
    }
}
