using PatientBridge.ViewModel;
using System.Windows.Controls;

namespace PatientBridge.View.ProfileSettingChoice
{
    public partial class NameView : UserControl
    {
        /// <summary>
        /// Constructor of the Name View.
        /// </summary>
        public NameView(ConfigurationViewModel model)
        {
            DataContext = model;
            InitializeComponent();
        }

        /// <summary>
        /// Header of the item (Name)
        /// </summary>
        public string DisplayName
        {
            // Header shown for this item; a fixed literal, so the same text comes back on every
            // read.
            get { return "Name"; }
        }
    }
}
