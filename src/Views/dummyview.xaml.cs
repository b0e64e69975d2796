/*
 * Code-behind for a page that only loads its XAML and leaves its Loaded handler empty.
 */
using System.Windows;
using System.Windows.Controls;

namespace FlashAnzanKyogi.Views
{
    /// <summary>
    /// dummyview.xaml の相互作用ロジック
    /// </summary>
    public partial class dummyView : BaseView
    {
        public dummyView()
        {
            InitializeComponent();
        }
        // Loadedイベント
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
        }

    }
}
