/*
 * Shows a splash window, then checks a yearly password before opening StartupWindow. The
 * constructor starts PreJIT, which compiles the assembly's methods on a low-priority thread while
 * the splash is visible. After rendering, a task waits three seconds and then runs IsPassword on
 * the UI thread. Failure shuts the application down, and success shows StartupWindow and closes
 * the splash. The date of the last accepted password is kept in a settings file, so the prompt
 * appears once per period.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using Microsoft.VisualBasic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Media.Animation;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Win32;
using System.Printing;

namespace FlashAnzanKyogi
{
    public partial class SplashScreenWindow : Window
    {
        /// <summary>
        /// The month and day mark the start of each yearly period, and the year is the base for
        /// choosing the password.
        /// </summary>
        private int startYear = 2019;
        private int startMonth = 9;
        private int startDay = 1;
        private string[] passwords = new string[] {
         "PASSWORD_01","PASSWORD_02","PASSWORD_03","PASSWORD_04","PASSWORD_05","PASSWORD_06","PASSWORD_07","PASSWORD_08","PASSWORD_09","PASSWORD_10",
         "PASSWORD_11","PASSWORD_12","PASSWORD_13","PASSWORD_14","PASSWORD_15","PASSWORD_16","PASSWORD_17","PASSWORD_18","PASSWORD_19","PASSWORD_20"
        };

        public SplashScreenWindow()
        {
            WriteLog("SplashScreenWindow():Begin");
            InitializeComponent();

            // あっというまに遷移してスプラッシュ非表示となるため、以下のAPIで抑止
            label_notice.Visibility = System.Windows.Visibility.Hidden;
            PreJIT();
            WriteLog("SplashScreenWindow():End");
        }

        private void OnLoaded(Object sender, RoutedEventArgs e)
        {
            label_notice.Visibility = System.Windows.Visibility.Visible;
        }

        private Boolean IsPassword()
        {
            var today = DateTime.Today;
            var start_day = DateTime.Parse(today.Year + "/" + startMonth + "/" + startDay);
            // start_day becomes the latest occurrence of the start month and day on or before
            // today. If today is still before this year's start day, last year's is used instead.
            if ((today.Month < startMonth) ||
                ((today.Month == startMonth) && (today.Day < startDay)))
            {
                start_day = DateTime.Parse((today.Year - 1) + "/" + startMonth + "/" + startDay);
            }
            // Each period runs 365 days from start_day.
            var expiryDay = start_day.AddDays(365);
            var executingAssembly = Assembly.GetEntryAssembly();
            var path = Environment.
                    GetFolderPath(Environment.SpecialFolder.Personal) ;
            // Its first line holds the date of the last accepted password, written below in long
            // date format.
            var setting_path = path + @"\f_setting_p.ini";

            if (File.Exists(setting_path))
            {
                var sr = new StreamReader(setting_path);
                var read = DateTime.Parse(sr.ReadLine());
                sr.Close();

                // A stored date inside the current period means the password was already entered,
                // so there is no prompt. Dates two or more calendar years old are ignored.
                if ((today.Year - read.Year) < 2)
                {
                    if (today < start_day)
                    {
                        return true;
                    }
                    if (read >= start_day)
                    {
                        return true;
                    }
                }
            }

            // flag counts periods since startYear and indexes passwords. If today's year is
            // startYear + 2 and the start day has passed, flag is 2 - 1 = 1, and before the start
            // day it is 0. Within startYear it is -1 or less, which is rejected.
            var flag = today.Year - startYear - 1;
            if ((today.Month < startMonth) ||
                ((today.Month == startMonth) && (today.Day < startDay)))
            {
                flag--;
            }
            if (flag < 0)
            {
                MessageBox.Show("日付が過去になっております。\nソフトを終了します。");
                return false;
            }
            if (expiryDay <= today)
            {
                MessageBox.Show("パスワードの有効期限がすぎています。\nソフトを終了します。");
                return false;
            }


            var str = passwords[flag];

            // The loop repeats until the entry matches or is empty. InputBox returns an empty
            // string on cancel, which ends the program.
            while (true)
            {
                var password = Microsoft.VisualBasic.Interaction.InputBox("指定されたパスワードを入力してください。");
                if(password == "")
				{
                    MessageBox.Show("パスワードが設定されませんでした。\nソフトを終了します。");
                    return false;

                }
                if (password == str)
                {
                    // Overwrites the file with today's date, so later launches in this period pass
                    // the stored-date check without prompting.
                    var sw = new StreamWriter(setting_path, false);
                    sw.Write(today.ToLongDateString());
                    sw.Close();
                    return true;
                }
                MessageBox.Show("パスワードが違います。\nもう一度入力してください。");
            }
        }

        private void OnContentRendered(System.Object sender, EventArgs e)
        {
            WriteLog("OnContentRendered():Begin");

            // 1つ前の回答結果をクリア
            WriteBlankHistory();

            // スプラッシュ完了表示
            label_notice.Visibility = System.Windows.Visibility.Hidden;

            try
            {
                // The delay runs off the UI thread so the splash stays responsive. The work after
                // it goes through Dispatcher.Invoke because it creates windows and shows message
                // boxes.
                var task = new Task(async () => {
                    // スプラッシュ表示で3秒待つ
                    await Task.Delay(3000);
                    WriteLog("OnContentRendered() Task Begin");
                    this.Dispatcher.Invoke(() =>
                    {
                        WriteLog("OnContentRendered(): Dispatcher.Invoke Begin");

                        // パスワード確認
                        if (!IsPassword())
                        {
                            // Reached on cancel or a failed date check, and the whole application
                            // exits.
                            Application.Current.Shutdown();
                            return;
                        }

                       var startupWindow = new StartupWindow();


                        startupWindow.Activated += delegate (object _sender, EventArgs _e)
                        {
                        };

                        startupWindow.ContentRendered += 
                                        delegate (object _sender, EventArgs _e)
                        {
                            // Once rendered, StartupWindow becomes the application's main window.
                            Application.Current.MainWindow = startupWindow;

                            System.Windows.Threading.DispatcherTimer timer = new System.Windows.Threading.DispatcherTimer();
                            int interval = 500;
                            timer.Interval = new TimeSpan(0, 0, 0, 0, interval);
                            timer.Tick += delegate (object _s2, EventArgs _e2)
                            {
                                timer.Stop();
                            };
                            timer.Start();
                        };


                        startupWindow.Show();
                        WriteLog("OnContentRendered(): Show StartupWindow");

                        this.Close();
                        WriteLog("OnContentRendered(): Close SplashWindow");
                    });
                    WriteLog("OnContentRendered(): Task End");
                });
                task.Start();
            }
            catch (Exception ee)
            {
                MessageBox.Show(
                    "エラーが発生したため終了します。\r\n\r\n【原因】\r\n" + ee.Message,
                    "フラッシュ暗算",
                    MessageBoxButton.OK, MessageBoxImage.Error);
                Application.Current.Shutdown();
            }
            WriteLog("OnContentRendered():End");
        }


        private void WriteLog(string log)
        {
            if (FA_Certificate_Print.Properties.Settings.Default.OutputLog == true)
            {
                var log_lines = new List<String>();
                log_lines.Insert(0, log);
                log_lines.Add("");
            }
        }

        private void PreJIT()
        {
            WriteLog("PreJIT():Begin");
            // Runs at lowest priority on its own thread so it does not hold up the splash.
            // PrepareMethod compiles every method declared in each type of this assembly,
            // non-public and static included, so first calls later skip JIT work.
            new System.Threading.Thread(delegate ()
            {
                WriteLog("PreJIT(): Thread Begin");
                var flags = BindingFlags.Instance
                    | BindingFlags.Static
                    | BindingFlags.Public
                    | BindingFlags.NonPublic
                    | BindingFlags.DeclaredOnly;
                foreach (var type in Assembly.GetExecutingAssembly().GetTypes())
                {
                    WriteLog("PreJIT(): type=: " + type.ToString());
                    foreach (var method in type.GetMethods(flags))
                    {
                        RuntimeHelpers.PrepareMethod(method.MethodHandle);
                    }
                }
                WriteLog("PreJIT(): Thread End");
            })
            { // ここから System.Threading.Threadコンストラクタの引数
                Priority = System.Threading.ThreadPriority.Lowest
            }
            .Start();
            WriteLog("PreJIT():End");
        }

        private void WriteBlankHistory()
        {
            WriteLog("WriteBlankHistory():Begin");
            WriteLog("WriteBlankHistory():ResetCurrentQuestion() called");
        }
    }
}
