/*
 * Shows the past results held in RegistedManager's shared HistoryInfos in a locked grid, with the
 * name and birthday RegistedManager returns, and lets one history entry be deleted or the whole
 * history printed. The grid is rebuilt from a fresh read of the history each time it is refreshed.
 * Printing runs one page per DispatcherTimer tick. Each tick stores a 30-entry range on
 * RegistedManager and navigates the main window to a new PrintpassView. PrintPage then swaps in a
 * dummy page and sends that view to the printer as its own one-page job. After the last range the
 * window returns to the grade page and the print button works again.
 */
using System;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;

namespace FlashAnzanKyogi.Views
{
    /// <summary>
    /// PastGradeView.xaml の相互作用ロジック
    /// </summary>
    public partial class PastGradeView : BaseView
    {
        private string[] levelList = new string[] { "20級", "19級", "18級", "17級", "16級", "15級", "14級", "13級", "12級", "11級", "10級", "9級", "8級", "7級", "6級", "5級", "4級", "3級", "2級", "1級", "初段", "弐段", "参段", "四段", "五段", "六段", "七段", "八段", "九段", "十段" }; // リスト

        public PastGradeView()
        {
            InitializeComponent();
        }

        // 画面内初期化
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            RegistedManager.Instance.HistoryInfos.Clear();
            RegistedManager.Instance.ReadHistoryInfos();

            ShowPastGrade();

            // The birthday is joined as year年month月day日, so 2010, 4 and 1 give 2010年4月1日.
            label_Name.Content = RegistedManager.Instance.GetFirstName() + " " + RegistedManager.Instance.GetSecondName();
            label_Birthday.Content = RegistedManager.Instance.GetYear() + "年" + RegistedManager.Instance.GetMonth() + "月" + RegistedManager.Instance.GetDay() + "日";

            registed_list.CanUserResizeColumns = false;
            registed_list.CanUserResizeRows = false;
            registed_list.CanUserReorderColumns = false;
        }

        private void button_find_Click(object sender, RoutedEventArgs e)
        {
            
        }

        //検索クリア
        private void button_clear_find_Click(object sender, RoutedEventArgs e)
        {

        }

        //全部印刷
        private void button_print_all_Click(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;
            // Hit testing is used rather than IsEnabled to block further clicks for the whole
            // multi-tick print run. Every exit path below turns it back on.
            button.IsHitTestVisible = false;
            PrintDialog printDialog = new PrintDialog();

            if (MessageBox.Show("印刷を実行してよろしいですか？", "確認", MessageBoxButton.YesNo) != MessageBoxResult.Yes)
            {
                button.IsHitTestVisible = true;
                return;
            }

            // The dialog is never shown, so this is the queue PrintDialog picks by default.
            PrintQueue printQueue = printDialog.PrintQueue;
            int idCount = 0;

            // The first page covers IDs 0 to 30. The range is stored on the shared manager before
            // the PrintpassView is created and shown.
            RegistedManager.Instance.printStartID = idCount;
            RegistedManager.Instance.printEndID = idCount + 30;
            var passView = new PrintpassView();
            FlashWindow.Instance.Background = passView.Background;
            FlashWindow.Instance.Navigate(passView);
            // 印刷物ページの指定


            DispatcherTimer timer = new DispatcherTimer();
            //表示カウンタ
            int count = 0;

            
            // 印刷物の作成
            timer.Tick += (o, args) =>
            {
                // One tick handles one page. The page total is Count / 30 rounded up: 65 history
                // entries give 2.17, which becomes 3, so the label reads 1/3, 2/3 and 3/3.
                count++;
                decimal total_page_num = (decimal)RegistedManager.Instance.HistoryInfos.Count / 30;
                total_page_num = Math.Ceiling(total_page_num);
                passView.label_title5.Content = count.ToString() + "/" + total_page_num.ToString();

                // With an empty history the total is 0, so the first tick prints nothing and the
                // run ends at once.
                if (count <= total_page_num)
                {
                    //プリントビューを印刷
                    PrintPage(ref printQueue, ref passView);
                }

                // This moves to the next 30-entry range. With 65 entries idCount goes 30, 60, 90,
                // and the tick that reaches 90 ends the run after three pages.
                idCount += 30;
                if (idCount < RegistedManager.Instance.HistoryInfos.Count)
                {
                    RegistedManager.Instance.printStartID = idCount;
                    RegistedManager.Instance.printEndID = idCount + 30;
                    passView = new PrintpassView();
                    FlashWindow.Instance.Background = passView.Background;
                    FlashWindow.Instance.Navigate(passView);
                }
                else
                {
                    // The timer is stopped before the message box, because MessageBox.Show keeps
                    // pumping dispatcher messages and later ticks would still fire.
                    timer.Stop();
                    GoToGradePage();
                    MessageBox.Show("印刷が完了しました。", "メッセージ");
                    button.IsHitTestVisible = true;
                }
            };
            // Ticks fire on the UI thread every 100 ms, so each page is printed on a later
            // dispatcher pass than the navigation that showed it.
            timer.Interval = new TimeSpan(0, 0, 0, 0, 100);
            timer.Start();
        }

        //選択印刷
        private void button_print_select_Click(object sender, RoutedEventArgs e)
        {
            
        }


        /// <summary>
        /// Prints passView as a one-page FixedDocument on A4 portrait, scaled to the printer's
        /// imageable area. Each call is a separate print job.
        /// </summary>
        private void PrintPage(ref PrintQueue printQueue, ref PrintpassView passView)
        {
            // プリンタのダイアログに印刷対象のページを伝える
            PrintDialog printDialog = new PrintDialog();
            // プリンタの初期設定を取得
            PrintTicket printTicket = printQueue.DefaultPrintTicket;
            // A4で印刷
            printTicket.PageMediaSize = new PageMediaSize(PageMediaSizeName.ISOA4);
            // 縦（ポートレート）  横（ランドスケープ）
            printTicket.PageOrientation = PageOrientation.Portrait;
            // The printQueue argument supplies only the ticket. The capabilities and the job below
            // use this new dialog's own PrintQueue.
            printDialog.PrintTicket = printTicket;

            // 印刷可能領域の取得
            System.Printing.PageImageableArea area = printDialog.PrintQueue.GetPrintCapabilities().PageImageableArea;

            // Without an imageable area the page cannot be placed, so the call stops with an
            // exception.
            if (area == null)
            {
                throw new Exception("印刷可能領域の取得に失敗 ...");
            }

            // Navigating away takes passView out of the window. An element can have only one parent,
            // and passView becomes the Viewbox child below.
            var dummy = new dummyView();
            FlashWindow.Instance.Background = dummy.Background;
            FlashWindow.Instance.Navigate(dummy);

            FixedPage fixedPage = new FixedPage();

            // The Viewbox stretches passView to fill the imageable area. The margin starts at its
            // origin, plus 20 extra units on the left.
            Viewbox viewbox = new Viewbox
            {
                Child = passView,
                Margin = new Thickness(area.OriginWidth + 20, area.OriginHeight, 0, 0),
                Width = area.ExtentWidth,
                Height = area.ExtentHeight,
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Center
            };
            fixedPage.Children.Add(viewbox);

            PageContent pageContent = new PageContent();
            pageContent.Child = fixedPage;

            // ドキュメント設定
            FixedDocument fixedDocument = new FixedDocument();
            fixedDocument.Pages.Add(pageContent);

            // 印刷実行
            printDialog.PrintDocument(fixedDocument.DocumentPaginator, "Print1");
        }

        //TOPへ戻る
        private void button_back_Click(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;
            // The button stays disabled so a second click cannot start another navigation. The
            // page is being left, so it is not re-enabled.
            button.IsEnabled = false;
            GoToFindPage();
        }

        //リスト変更
        private void ShowPastGrade()
        {
            // The history is reread from storage each time, so the grid reflects entries removed
            // by RemoveHistoryInfos.
            RegistedManager.Instance.HistoryInfos.Clear();
            RegistedManager.Instance.ReadHistoryInfos();
            SetDataGrid_Pass(ref registed_list, 125, 125, 125, 125, 30, ref RegistedManager.Instance.HistoryInfos);
        }

        //リセットボタン
        private void Button_cancel_Click(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;
            button.IsEnabled = false;
            // SelectedIndex is -1 when no row is chosen.
            if (registed_list.SelectedIndex < 0)
            {
                MessageBox.Show("リストを選択してください", "メッセージ");
                button.IsEnabled = true;
                return;
            }
            if (MessageBox.Show("選択した履歴を削除しますか？", "確認", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                // The grid row index is used as the HistoryInfos index, so this relies on the grid
                // showing the history in list order.
                int number = registed_list.SelectedIndex;
                RegistedManager.Instance.RemoveHistoryInfos(number);
                MessageBox.Show("合格者をリセットしました");
                // The grid is rebuilt from storage after the removal.
                ShowPastGrade();
                button.IsEnabled = true;
            }
            button.IsEnabled = true;
        }
    }
}
