/*
 * Serves as the application's start menu. The constructor builds the UI and starts the sound
 * system, and shuts the application down if a needed native DLL is missing. When the window loads,
 * it makes sure the data folder exists, warms up fonts, fills the sort combo boxes, saves a
 * timestamped backup copy of the data folder and loads registration and exam data through the
 * shared RegistedManager.Instance. Most buttons open an owned FlashWindow on one of its views.
 * List printing writes the sort settings and a 30-row ID range into RegistedManager, then prints
 * one PrintListView page per DispatcherTimer tick through PrintPage.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.IO;
using System.Collections.Generic;
using FlashAnzanKyogi.Views;
using System.ComponentModel;
using System.Linq;
using System.Printing;

namespace FlashAnzanKyogi
{
    /// <summary>
    /// StartupWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class StartupWindow : BaseWindow
    {
        //-------------------------------------
        /// コンストラクタ
        public StartupWindow()
        {
            WriteLog("StartupWindow.StartupWindow(): Begin");

            // WriteBlankHistory runs only when the splash screen is disabled, before
            // InitializeComponent.
            if (App.IsSplashScreenEnabled == false)
            {
                WriteBlankHistory();
            }

            // UI・コンポーネントを初期化
            InitializeComponent();
            
            // サウンドシステムの初期化
            try
            {
                SoundManager.Initialize();
            }
            catch (DllNotFoundException)
            {
                // InitializeComponent has already run by this point, but the early return skips
                // AdjustFullScreen, and Shutdown(-1) ends the process with exit code -1.
                MessageBox.Show("正しくインストールされていないため実行できません。\r\n終了します。", "フラッシュ暗算", MessageBoxButton.OK, MessageBoxImage.Error);
                System.Windows.Application.Current.ShutdownMode = System.Windows.ShutdownMode.OnMainWindowClose;
                System.Windows.Application.Current.Shutdown(-1);
                return;
            }

            WriteLog("StartupWindow.StartupWindow(): SoundManager.Initialize() Called");

            // フルスクリーンに合わせて、パーツの配置や大きさを調整
            AdjustFullScreen(grid_wrapper);

            WriteLog("StartupWindow.StartupWindow(): AdjustFullScreen() Called");

            WriteLog("StartupWindow.StartupWindow(): End");
        }

        //-------------------------------------
        private void WriteBlankHistory()
        {
        }

        private void onLoaded(object sender, RoutedEventArgs e)
        {
            // This is the same folder that is later used as the backup source, so creating it here
            // means the backup branch further down finds it.
            string path =
               System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal)
               + "\\フラッシュ暗算ソフト";

            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            WriteLog("StartupWindow.onLoaded(): onLoaded() Begin");

            // 初回起動はエレメントを読み込むのに時間がかかる現象の対応（読み込みをする）
            {
                WriteLog("StartupWindow.onLoaded(): preload font Begin");

                List<FontFamily> fonts = new List<FontFamily>();
                fonts.Add(new FontFamily(new Uri("pack://application:,,,/"), "./fonts/#JaltaliaFlash"));
                fonts.Add(new FontFamily("MS PGothic"));
                fonts.Add(new FontFamily("MS PGothic"));

                List<int> sizes = new List<int>();
                sizes.Add(25);
                sizes.Add(30);
                sizes.Add(32);
                sizes.Add(45);
                sizes.Add(50);
                sizes.Add(350);
                sizes.Add(550);

                string logTime = "yyyy/MM/dd hh:mm:ss.fff ";

                dummy_text.Visibility = Visibility.Visible;
                // Each of the 3 list entries is combined with each of the 7 sizes, so the hidden
                // dummy_text is assigned 21 font and size pairs before it is hidden again.
                foreach (FontFamily font in fonts)
                {
                    WriteLog("StartupWindow.onLoaded(): preload font family" + font + " Begin " + DateTime.Now.ToString(logTime));
                    foreach (int size in sizes)
                    {
                        WriteLog("StartupWindow.onLoaded(): preload size " + size + " Begin " + DateTime.Now.ToString(logTime));
                        dummy_text.FontFamily = font;
                        dummy_text.FontSize = size;
                        dummy_text.Text = "1";
                        WriteLog("StartupWindow.onLoaded(): preload size " + size + " End " + DateTime.Now.ToString(logTime));
                    }
                    WriteLog("StartupWindow.onLoaded(): preload font family" + font + " End " + DateTime.Now.ToString(logTime));
                }
                dummy_text.Visibility = Visibility.Hidden;
            }

            WriteLog("StartupWindow.onLoaded(): preload font end");

            // Items are added in index order, and the selected indexes are later stored as
            // print_order (0 ascending, 1 descending) and print_item (0 rank, 1 exam date, 2 birth
            // date).
            combo_order.Items.Add("昇順");
            combo_order.Items.Add("降順");
            combo_item.Items.Add("段級位");
            combo_item.Items.Add("試験日");
            combo_item.Items.Add("生年月日");
            combo_item.SelectedIndex = 0;
            combo_order.SelectedIndex = 0;

            // Instance is used below without another null check, so constructing a RegistedManager
            // is expected to set it.
            if (RegistedManager.Instance == null)
            {
                new RegistedManager();
            }

            // Flashフォルダをバックアップ
            path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal)
            + "\\Flash_Backup";
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            DirectoryInfo backup = new DirectoryInfo(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal)
                + "\\フラッシュ暗算ソフト");
            if (backup.Exists)
            {
                // The name gets a _yyyyMMdd_HHmmss suffix with 24-hour time, so each load creates
                // its own dated copy under Flash_Backup.
                DirectoryInfo pasteDI = new DirectoryInfo(path
                    + "\\フラッシュ暗算ソフト" +
                    DateTime.Now.ToString("_yyyyMMdd_HHmmss")); //コピー先ディレクトリにフォルダを新規作成
                pasteDI.Create();
                CopyDirectory(ref backup, ref pasteDI);//コピーを生成したディレクトリに保存
            }

            // The data is read after the backup copy is made, so the backup holds the files as
            // they were before this session.
            RegistedManager.Instance.ReadRegistedInfos();
            RegistedManager.Instance.ReadExamInfos();

            DispatcherTimer timer = new DispatcherTimer();
            timer.Tick += (object o, EventArgs args) =>
            {
                timer.Stop();
            };
            timer.Interval = new TimeSpan(0, 0, 0, 0, 100);
            timer.Start();

            // The label shows the four-part assembly version after the "version:" prefix.
            Version version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            label_version.Content = "version:" + version;

            WriteLog("StartupWindow.onLoaded(): onLoaded() End");
        }

        //フォルダコピー用
        private void CopyDirectory(ref DirectoryInfo copyDI, ref DirectoryInfo pasteDI)
        {
            //カレントディレクトリのファイルをコピー
            foreach (FileInfo item in copyDI.GetFiles())
            {
                // CopyTo without an overwrite flag throws if a file with the same name is already
                // in the destination.
                item.CopyTo(pasteDI.FullName + @"\" + item.Name);
            }

            //カレントディレクトリのフォルダを取得、その数分コピー実行
            foreach (DirectoryInfo item in copyDI.GetDirectories())
            {
                // A foreach iteration variable is read-only and cannot be passed by ref, so it is
                // copied into a local first.
                DirectoryInfo d = item;
                DirectoryInfo pasteD = new DirectoryInfo(pasteDI.FullName + @"\" + d.Name);
                // Each target subfolder is created before the recursive call, which meets that
                // call's precondition that the destination exists.
                pasteD.Create();
                CopyDirectory(ref d, ref pasteD);
            }
        }

        private void button_registed_Click(object sender, RoutedEventArgs e)
        {
            (sender as Button).IsHitTestVisible = false;
            FlashWindow window = new FlashWindow();
            window.Owner = this;
            window.Show();
            window.GoToPassView();
            (sender as Button).IsHitTestVisible = true;
        }
        private void button_list_print_Click(object sender, RoutedEventArgs e)
        {
            (sender as Button).IsHitTestVisible = false;
            PrintDialog dlg = new PrintDialog();
            // With no exam records there is nothing to print, so the handler returns before
            // showing the print dialog.
            if (RegistedManager.Instance.ExamInfos.Count == 0)
            {
                (sender as Button).IsHitTestVisible = true;
                return;
            }
            bool? result = dlg.ShowDialog();
            PrintQueue pq = dlg.PrintQueue;

            // A null or false result means the dialog was cancelled, so the button is re-enabled
            // and nothing is printed.
            if (result == null || result == false)
            {
                (sender as Button).IsHitTestVisible = true;
                return;
            }

            RegistedManager.Instance.printlist_button_Display = false;
            RegistedManager.Instance.print_order = combo_order.SelectedIndex;
            RegistedManager.Instance.print_item = combo_item.SelectedIndex;

            // Exam data is reloaded after print_order and print_item are stored, so the rows
            // follow the selected sort.
            RegistedManager.Instance.ReadExamInfos();

            FlashWindow window = new FlashWindow();
            window.Owner = this;
            window.Show();
            int startID = 0;
            // The ID range is written to RegistedManager before each PrintListView is built. The
            // first page covers IDs 0 to 30.
            RegistedManager.Instance.printStartID = startID;
            RegistedManager.Instance.printEndID = startID + 30;
            PrintListView plv = new PrintListView();
            FlashWindow.Instance.Background = plv.Background;
            FlashWindow.Instance.Navigate(plv);

            DispatcherTimer timer = new DispatcherTimer();
            int count = 0;
            // Each tick prints the current page and then prepares the next one. For example, with
            // 65 records, page_number is 3, and startID goes 0, 30, 60 over three ticks. After the
            // third page, startID becomes 90, which is not below 65, so the timer stops.
            timer.Tick += (object o, EventArgs args) =>
            {
                ++count;
                // The cast to decimal avoids integer division. 65 / 30 as integers gives 2, while
                // Math.Ceiling(65m / 30) gives 3.
                decimal page_number = Math.Ceiling((decimal)RegistedManager.Instance.ExamInfos.Count / 30);
                plv.label_title5.Content = count.ToString() + "/" + page_number.ToString();
                if (count <= page_number)
                {
                    PrintPage(ref pq, ref plv);
                }

                startID += 30;
                // Paging ends once startID is no longer below the ExamInfos count. The window
                // is then closed and the button is enabled again.
                if (startID < RegistedManager.Instance.ExamInfos.Count)
                {
                    RegistedManager.Instance.printStartID = startID;
                    RegistedManager.Instance.printEndID = startID + 30;
                    plv = new PrintListView();
                    FlashWindow.Instance.Background = plv.Background;
                    FlashWindow.Instance.Navigate(plv);
                }
                else
                {
                    timer.Stop();
                    FlashWindow.Finish();

                    System.Windows.MessageBox.Show("印刷が完了しました。", "メッセージ");
                    (sender as Button).IsHitTestVisible = true;
                }
            };
            // Pages are printed on separate timer ticks 100 ms apart instead of in one loop, so
            // control goes back to the dispatcher between each Navigate and the print that follows
            // it.
            timer.Interval = new TimeSpan(0, 0, 0, 0, 100);
            timer.Start();
        }
        private void button_print_Click(object sender, RoutedEventArgs e)
        {
            (sender as Button).IsHitTestVisible = false;
            FlashWindow window = new FlashWindow();
            window.Owner = this;
            window.Show();
            window.GoToSelectNameView();
            (sender as Button).IsHitTestVisible = true;
        }

        private void button_reset_Click(object sender, RoutedEventArgs e)
        {
            (sender as Button).IsHitTestVisible = false;
            MessageBoxResult result = MessageBox.Show("受験結果をリセットしますか？", "確認", MessageBoxButton.YesNo);

            if (result == MessageBoxResult.Yes)
            {           
                RegistedManager.Instance.ResetPass();
                MessageBox.Show("受験結果をリセットしました");
            }
            (sender as Button).IsHitTestVisible = true;
        }

        private void button_backup_Click(object sender, RoutedEventArgs e)
        {
            (sender as Button).IsHitTestVisible = false;
            DirectoryInfo backup = new DirectoryInfo(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal)
                + "\\フラッシュ暗算ソフト");

            if (!backup.Exists)
            {
                MessageBox.Show("｢フラッシュ暗算ソフト｣フォルダが存在しません。");
            }
            else
            {
                System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
                dialog.Description = "フォルダを選択してください。";

                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    DirectoryInfo pasteDI = new DirectoryInfo(dialog.SelectedPath
                        + "\\フラッシュ暗算ソフト" +
                        DateTime.Now.ToString("_yyyyMMdd_HHmmss")); //コピー先ディレクトリにフォルダを新規作成
                    pasteDI.Create();
                    CopyDirectory(ref backup, ref pasteDI);//コピーを生成したディレクトリに保存
                    MessageBox.Show("バックアップ作成が完了しました");
                }
            }
            (sender as Button).IsHitTestVisible = true;
        }

        private void button_create_Click(object sender, RoutedEventArgs e)
        {
            (sender as Button).IsHitTestVisible = false;
            FlashWindow window = new FlashWindow();
            window.Owner = this;
            window.Show();
            window.GoToSaveView();
            (sender as Button).IsHitTestVisible = true;
        }

        private void button_end_Click(object sender, RoutedEventArgs e)
        {
            (sender as Button).IsHitTestVisible = false;
            // processExit returns a bool, and the button is re-enabled only when it returns false.
            if(!processExit())
                (sender as Button).IsHitTestVisible = true;
        }

        private void PrintPage(ref PrintQueue queue, ref PrintListView plv)
        {
            PrintDialog pd = new PrintDialog();
            // The queue's default ticket is set to A4 portrait and passed to the writer at the
            // end.
            PrintTicket pt = queue.DefaultPrintTicket;
            pt.PageMediaSize = new PageMediaSize(PageMediaSizeName.ISOA4);
            pt.PageOrientation = PageOrientation.Portrait;
            PageImageableArea area =
                queue.GetPrintCapabilities().PageImageableArea;
            // Without the imageable area the page cannot be placed, so a null value stops printing
            // with an exception.
            if (area == null)
                throw new Exception("印刷可能領域の取得に失敗 ...");

            dummyView dummy = new dummyView();
            FlashWindow.Instance.Background = dummy.Background;
            // A WPF element can have only one parent. Navigating the window to an empty dummyView
            // lets plv be moved into the Viewbox below.
            FlashWindow.Instance.Navigate(dummy);

            System.Windows.Documents.FixedPage page = new System.Windows.Documents.FixedPage();

            // The Viewbox scales plv to fill the printer's imageable extent. It is offset by the
            // area's origin, plus 20 extra device-independent units on the left.
            Viewbox viewbox = new Viewbox()
            {
                Child = plv,
                Margin = new Thickness(area.OriginWidth + 20, area.OriginHeight, 0, 0),
                Width = area.ExtentWidth,
                Height = area.ExtentHeight,
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center
            };
            page.Children.Add(viewbox);
            System.Windows.Documents.PageContent pageContent = new System.Windows.Documents.PageContent();
            pageContent.Child = page;
            System.Windows.Documents.FixedDocument document = new System.Windows.Documents.FixedDocument();
            document.Pages.Add(pageContent);
  
            // Each call writes one FixedPage as a separate XPS job to the queue chosen in the
            // print dialog.
            PrintQueue.CreateXpsDocumentWriter(queue).Write(page, pt);
        }

       
        private void Button_list_preview_Click(object sender, RoutedEventArgs e)
        {
            // Preview uses the same first-page range, 0 to 30, and the same sort settings as
            // printing. printlist_button_Display ends up true for preview, while printing leaves
            // it false.
            RegistedManager.Instance.printStartID = 0;
            RegistedManager.Instance.printEndID = 30;
            RegistedManager.Instance.printlist_button_Display = false;
            RegistedManager.Instance.print_order = combo_order.SelectedIndex;
            RegistedManager.Instance.print_item = combo_item.SelectedIndex;
            RegistedManager.Instance.printlist_button_Display = true;

            FlashWindow window = new FlashWindow();
            window.Owner = this;
            window.Show();
            window.GoToPrintListView();
        }
    }
}
