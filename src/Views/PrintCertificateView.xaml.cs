/*
 * Shows the certificate printing screen by loading its XAML layout; navigation and grid helpers
 * come from BaseView.
 */
using System.Windows;
using System.Windows.Controls;

namespace FlashAnzanKyogi.Views
{
    /// <summary>
    /// PrintCertificateView.xaml の相互作用ロジック
    /// </summary>
    public partial class PrintCertificateView : BaseView
    {

        public PrintCertificateView()
        {
            InitializeComponent();
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
        }

    }
}
