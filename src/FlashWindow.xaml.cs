/*
 * Hosts every screen of the application in one window: the constructor publishes itself in a
 * static Instance so views can call back into it, and each GoTo method builds a fresh view, copies
 * that view's Background onto the window and navigates to it. It also holds the exam settings
 * (input time, question count, pass count) and an input-in-progress flag in static fields, so
 * their values are shared by all instances and outlive any single view. Finish closes the window
 * through Instance.
 */
using FlashAnzanKyogi.Views;
using System.Windows;
using System.Windows.Controls;

namespace FlashAnzanKyogi
{
    public partial class FlashWindow : BaseWindow
    {
        public static FlashWindow Instance = null;
        public FlashWindow()
        {
            // Assigned before InitializeComponent so code run during initialization can already
            // reach this window through Instance; constructing a second FlashWindow would replace
            // the reference.
            Instance = this;
            InitializeComponent();

            AdjustFullScreen(this.grid_wrapper);
            // Cleared after InitializeComponent, overriding any value from XAML, until a GoTo
            // method copies a view's Background.
            this.Background = null;
        }

        /// <summary>
        /// Defaults are 5 for input time, 10 questions and 8 needed to pass; the setters below
        /// store any int without a range check.
        /// </summary>
        private static int inputTime = 5;
        private static int qesCount = 10;
        private static int passCount = 8;
      
        private static bool isInput = false;

        /* 各画面に遷移した時にBackgroundを認識させる
           毎回  this.Background = xxxView.Background; */
        public void GoToPassView()
        {
            PassView passView = new PassView();
            // Copied before Navigate so the window shows the new screen's background; a view whose
            // Background is null leaves the window with none.
            this.Background = passView.Background;
            this.Navigate(passView);
        }

        public void GoToSelectNameView()
        {
            SelectNameView nameView = new SelectNameView();
            this.Background = nameView.Background;
            this.Navigate(nameView);
        }
        public void GoToSaveView()
        {
            SaveView saveView = new SaveView();

            this.Background = saveView.Background;
            this.Navigate(saveView);
        }
        public void GoToFindView()
        {
            FindView findView = new FindView();
            this.Background = findView.Background;
            this.Navigate(findView);
        }
        public void GoToRegistedView()
        {
            RegistedView registedView = new RegistedView();
            this.Background = registedView.Background;
            this.Navigate(registedView);
        }
        public void GoToGradeView()
        {
            PastGradeView gradeView = new PastGradeView();
            this.Background = gradeView.Background;
            this.Navigate(gradeView);
        }
        public void GoToPrintListView()
        {
            PrintListView listView = new PrintListView();
            this.Background = listView.Background;
            this.Navigate(listView);
        }
        public void GoToPrintCertificateView()
        {
            PrintCertificateView certificateView = new PrintCertificateView();
            this.Background = certificateView.Background;
            this.Navigate(certificateView);

        }

        public void GoToPrintCheckView()
        {
            PrintCheckView checkView = new PrintCheckView();
            this.Background = checkView.Background;
            this.Navigate(checkView);
        }



        /// <summary>
        /// アプリケーションを終了する
        /// </summary>
        public static void Finish()
        {
            // Requires a FlashWindow to have been constructed; while Instance is still null this
            // call throws a NullReferenceException.
            FlashWindow.Instance.Close();
        }

        /// <summary>
        /// 残り時間を取得する
        /// </summary>
        public int GetInputTime()
        {
            return inputTime;
        }

        /// <summary>
        /// 所要時間を設定する
        /// </summary>
        public void SetInputTime(int cnt)
        {
            inputTime = cnt;
        }

        /// <summary>
        /// 問題数を取得する
        /// </summary>
        public int GetQesCount()
        {
            return qesCount;
        }

        /// <summary>
        /// 問題数を設定する
        /// </summary>
        public void SetQesCount(int cnt)
        {
            qesCount = cnt;
        }

        /// <summary>
        /// 合格数を取得する
        /// </summary>
        public int GetPassCount()
        {
            return passCount;
        }

        /// <summary>
        /// 合格数を設定する
        /// </summary>
        public void SetPassCount(int cnt)
        {
            passCount = cnt;
        }

        /// <summary>
        /// 入力中かを取得する
        /// </summary>
        public bool GetIsInput()
        {
            return isInput;
        }

        /// <summary>
        /// 入力中かを設定する
        /// </summary>
        public void SetIsInput(bool isIn)
        {
            isInput = isIn;
        }
    }
}
