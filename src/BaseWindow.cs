/*
 * Base WPF window with shared helpers: warning and yes/no message boxes with a fixed caption, and
 * an exit prompt that shuts the application down. It also fits the window to the primary screen in
 * WPF units and scales a wrapper panel uniformly so it fills that screen.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;

namespace FlashAnzanKyogi
{
    public class BaseWindow : Window
    {
        protected void WriteLog(string log)
        {
            if (FA_Certificate_Print.Properties.Settings.Default.OutputLog)
            {
                List<string> logLines = new List<string>();
                logLines.Insert(0, log);
                logLines.Add("");
            }
        }

        /// <summary>
        /// Win32 GDI query; used here with the LOGPIXELSX index to read the desktop's horizontal
        /// logical DPI.
        /// </summary>
        [DllImport("gdi32.dll")]
        static extern int GetDeviceCaps(IntPtr hdc, int nIndex);
        
        protected static void ShowWarningMessageBox(string message)
        {
            System.Windows.Forms.MessageBox.Show(message, "賞状印刷ソフト", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        }
        
        protected static DialogResult ShowConfirmMessageBox(string message)
        {
            return System.Windows.Forms.MessageBox.Show(message, "賞状印刷ソフト", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Warning);
        }
        
        protected Boolean processExit()
        {
            // Returns true only after the user answers Yes and Shutdown is requested; No leaves
            // the application running and returns false.
            if (ShowConfirmMessageBox("「賞状印刷ソフト」を終了してよろしいですか？") == System.Windows.Forms.DialogResult.Yes)
            {
                // 画面を終了する
                System.Windows.Application.Current.Shutdown();
                return true;
            }

            return false;
        }

        protected void AdjustFullScreen(System.Windows.Controls.Panel wrapper)
        {
            this.Background = wrapper.Background;

            // Displayの解像度を取得
            const int LOGPIXELSX = 88;
            // A Graphics for the null window handle gives the desktop device context; it is
            // released and disposed right after the DPI query.
            var g = Graphics.FromHwnd(IntPtr.Zero);
            var desktop = g.GetHdc();

            int LogicalPixels = GetDeviceCaps(desktop, LOGPIXELSX);
            g.ReleaseHdc(desktop);
            g.Dispose();

            // System.Windows.Forms.Screen のメソッドや成分
            // https://docs.microsoft.com/ja-jp/dotnet/api/system.windows.forms.screen?view=netframework-4.7.2
            // https://msdn.microsoft.com/ja-jp/library/system.windows.forms.screen.aspx

            int WPF_DPI = 96;

            System.Windows.Forms.Screen displayInfo = System.Windows.Forms.Screen.PrimaryScreen;
            // Bounds are in physical pixels; multiplying by 96 and dividing by the DPI gives WPF
            // units, e.g. 2880 × 96 / 144 = 1920. Integer division truncates.
            int screenWidth     = displayInfo.Bounds.Width * WPF_DPI / LogicalPixels;
            int screenHeight    = displayInfo.Bounds.Height * WPF_DPI / LogicalPixels;
            // displayInfo.Bounds - DPI引数由来で布置と異なる場合があるので、別途各関数で屈折する

            int DispMainPoint_X = displayInfo.Bounds.Left;  // メイン画面の左上
            int DispMainPoint_Y = displayInfo.Bounds.Top;   // メイン画面の左上

            // StackPanelの大きさを取得
            double windowWidth = wrapper.Width;
            // wrapper.Width and Height must be set explicitly; when unset they are NaN, and the
            // ratio below becomes NaN.
            double windowHeight = wrapper.Height;

            this.Left = DispMainPoint_X;
            this.Top = DispMainPoint_Y;
            this.Width = screenWidth;
            this.Height = screenHeight;

            //////////////////// センタリング調整 ////////////////////

            //WPFでのDpi値，拡大比率を求める
            double ratio = 1;
            //横基準
            if ((double)screenWidth / screenHeight >= windowWidth / windowHeight)
            {
                // If the screen is relatively wider than the panel, height limits the scale. E.g.
                // a 1920×1080 screen and a 1280×960 panel give 1080 / 960 = 1.125, so the panel
                // becomes 1440×1080 and fits.
                ratio = screenHeight / windowHeight;
            }
            else
            {
                // Otherwise width limits the scale, so the panel's full width fits the screen.
                ratio = screenWidth / windowWidth;
            }

            //①子要素の幅，高さ倍率を求める
            ScaleTransform st = new ScaleTransform(ratio, ratio);

            //②子の各要素の大きさをXML上で定義されている値に①で求めた数値をかける
            //get本来の大きさ
            //UI要素に拡大縮小度を反映させる
            wrapper.LayoutTransform = st;

            this.UpdateLayout();
        }

    }
}
