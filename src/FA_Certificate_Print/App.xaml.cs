using System.Windows;

namespace FA_Certificate_Print
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Adds nothing to the base Application constructor.
        /// </summary>
        public App()
        {
        }
    }
}
