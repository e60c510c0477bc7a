using PatientBridge.ViewModel;
using System.Windows;

namespace PatientBridge.View
{
    public partial class CreateProfileView : Window
    {
        /// <summary>
        /// Constructor of the class, registers the view in the viewModel, so the window closes from both sides
        /// </summary>
        /// <param name="model"></param>
        public CreateProfileView(CreateProfileViewModel model)
        {
            // Subscribing first lets the view model shut this window through its Close event
            // without holding a reference to the view.
            model.Close += Model_Close;
            DataContext = model;
            InitializeComponent();
        }

        /// <summary>
        /// Closes the window
        /// </summary>
        private void Model_Close()
        {
            Close();
        }
    }
}
