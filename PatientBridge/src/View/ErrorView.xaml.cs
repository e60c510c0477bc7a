/*
 * Error window: it subscribes to the ErrorViewModel's Close event before loading its markup, so
 * the model can close the window.
 */
using PatientBridge.ViewModel;
using System.Windows;

namespace PatientBridge.View
{
    public partial class ErrorView : Window
    {
        public ErrorView(ErrorViewModel errorViewModel)
        {

            errorViewModel.Close += CloseView;
            InitializeComponent();
            DataContext = errorViewModel;
        }
        /// <summary>
        /// Method to close the ErrorView
        /// </summary>
        private void CloseView()
        {
            Close();
        }
    }
}
