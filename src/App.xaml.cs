/*
 * Runs at application start and exit: startup may point the first window at the splash screen,
 * optionally blocks a second copy with a named mutex, and then builds a font fallback so
 * end-user-defined characters render in windows. Exit shuts down sound and releases any mutex
 * taken at startup. The font setup runs here, before the StartupUri window is created, so that
 * window already gets the new default style.
 */
using System;
using System.Windows;
using System.Threading;
using System.Windows.Media;
using Microsoft.Win32;
using System.IO;

namespace FlashAnzanKyogi
{
    /// <summary>
    /// App.xaml の相互作用ロジック
    /// </summary>
    public partial class App : System.Windows.Application
    {
        static Mutex mutex = null;
        public static bool IsSplashScreenEnabled = true;

        private bool isSingleInstance;

        /// <summary>
        /// 起動処理
        /// </summary>
        void OnStartup(object sender, StartupEventArgs e)
        {
            // 多重起動の確認
            isSingleInstance = false;

            // 起動画面の変更
            if (IsSplashScreenEnabled)
            {
                // StartupUri may still be changed here, since the window it names is opened only
                // after this handler returns.
                this.StartupUri = new Uri("SplashScreenWindow.xaml", UriKind.Relative);
            }

            // 多重起動確認
            if (isSingleInstance == true)
            {
                string name = this.GetType().Assembly.GetName().Name;
                mutex = new Mutex( false,  name);
                if (mutex.WaitOne(TimeSpan.Zero, false) == false)
                {
                    // 多重起動時
                    mutex.Close();
                    Shutdown();
                    return;
                }
            }

            // 文字の準備
            PrepareEUDCFont();
        }

        /// <summary>
        /// 終了処理
        /// </summary>
        void OnExit(object sender, ExitEventArgs e)
        {
            // サウンド処理
            SoundManager.Uninitialize();

            // 多重起動防止
            if (mutex != null)
            {
                mutex.ReleaseMutex();
                mutex.Close();
            }
        }

        // ユーザー定義文字のフォントを用意する
        void PrepareEUDCFont()
        {
            // Takes the source string of the default control font, which serves both as the first
            // entry of the composite family built below and as the registry value name looked up
            // for a font-specific EUDC file.
            string eudcFontSource = (System.Windows.Controls.Control.FontFamilyProperty.DefaultMetadata.DefaultValue as FontFamily).Source;

            string filePath = @"C:\Windows\Fonts\EUDC.tte";
            string filePath_system = null;
            string filePath_eudc = null;
            using (RegistryKey rgKey = Registry.CurrentUser.OpenSubKey(@"EUDC\932"))
            {
                if (rgKey != null)
                {
                    foreach (string valueName in rgKey.GetValueNames())
                    {
                        if (valueName.CompareTo("SystemDefaultEUDCFont") == 0)
                        {
                            filePath_system = rgKey.GetValue(valueName) as string;
                        }

                        if (valueName.CompareTo(eudcFontSource) == 0)
                        {
                            filePath_eudc = rgKey.GetValue(valueName) as string;
                        }
                    }
                }

                if (filePath_system != null)
                {
                    filePath = filePath_system;
                }

                // Checked after the system-wide entry, so a file registered under the default
                // font's name wins over the system default; the hard-coded path is kept only when
                // neither value exists.
                if (filePath_eudc != null)
                {
                    filePath = filePath_eudc;
                }
            }

            // フォントのパス
            string fontPath = Path.IsPathRooted(filePath) ? filePath : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Fonts), filePath);

            // フォント名
            eudcFontSource = eudcFontSource + ", " + new Uri(fontPath).AbsoluteUri + "#EUDC";

            // フォント変更
            FontFamily fontFamily = new FontFamily(eudcFontSource);
            // The family string lists the default font and then the EUDC file as a fallback: a
            // relative value such as EUDC.TTE becomes a path under the system Fonts folder, then a
            // file URI ending in #EUDC, so glyphs missing from the default font come from that
            // file.
            Style style = new Style(typeof(Window));
            style.Setters.Add(new Setter(Window.FontFamilyProperty, fontFamily));
            // Metadata for a type and property can be overridden only once, so this method must
            // run at most once per process; it makes this style the default Style value for
            // Window.
            FrameworkElement.StyleProperty.OverrideMetadata(typeof(Window), new FrameworkPropertyMetadata(style));
        }
    }
}
