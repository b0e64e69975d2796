/*
 * Provides the common base for the application's screens and the row types their data grids show.
 * Each navigation method first stops the view's auto-start timer and then asks FlashWindow,
 * through its static Instance, to build and show the target screen, so a view's timer cannot fire
 * after that view has been left. DoEvents lets queued dispatcher work such as rendering run before
 * returning, and the SetDataGrid methods turn a list of RegistedInfo records into CellData,
 * PassCellData or ResCellData rows, bind them and fix the grid's first four columns, row height
 * and resizing.
 */
using System;
using System.Collections.Generic;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

/// <summary>
/// 各画面のBaseクラス
/// </summary>
namespace FlashAnzanKyogi.Views
{
    public class BaseView : UserControl
    {
        /// <summary>
        /// Created with each view; nothing in this class sets its interval or Tick handler, so
        /// those must be set before StartAutoStart for a start to have any effect.
        /// </summary>
        protected DispatcherTimer timer_auto_start = new DispatcherTimer();   //buttonのアニメに合わせて、１秒後にpageを切り替える

        public BaseView()
        {
        }

        public void StartAutoStart()
        {
            // ここでTimerを実行
            timer_auto_start.Start();
        }

        public void StopAutoStart()
        {
            // ここでTimerを停止
            if (timer_auto_start != null)
            {
                // Stopping a timer that was never started or is already stopped has no effect, so
                // every navigation method can call this unconditionally.
                timer_auto_start.Stop();
            }
        }

        /// <summary>
        /// ※中止
        /// </summary>
        protected void GoToBlankPage()
        {
            // 中止
            StopAutoStart();
        }

        public void GoToFindPage()
        {
            StopAutoStart();
            FlashWindow.Instance.GoToFindView();
        }

        public void GoToPassPage()
        {
            StopAutoStart();
            FlashWindow.Instance.GoToPassView();
        }

        public void GoToRegistedPage()
        {
            StopAutoStart();
            FlashWindow.Instance.GoToRegistedView();
        }

        public void GoToGradePage()
        {
            StopAutoStart();
            FlashWindow.Instance.GoToGradeView();
        }

        public void GoToSavePage()
        {
            StopAutoStart();
            FlashWindow.Instance.GoToSaveView();
        }

        public void GoToSelectNamePage()
        {
            StopAutoStart();
            FlashWindow.Instance.GoToSelectNameView();
        }

        public void GoToPrintCertificatePage()
        {
            StopAutoStart();
            FlashWindow.Instance.GoToPrintCertificateView();
        }

        public void GoToPrintCheckPage()
        {
            StopAutoStart();
            FlashWindow.Instance.GoToPrintCheckView();
        }

        public void GoToPrintListPage()
        {
            StopAutoStart();
            FlashWindow.Instance.GoToPrintListView();
        }

        // 一時停止
        public void DoEvents()
        {
            // 描画処理(画面停止処理)
            // 参考：http://www.atmarkit.co.jp/fdotnet/chushin/wpf_timer01_01.html
            DispatcherFrame frame = new DispatcherFrame();
            DispatcherOperationCallback callBack = new DispatcherOperationCallback(ExitFrames);

            // Queued at Background priority, below rendering and input, so the callback that ends
            // the frame runs only after higher-priority work already waiting in the queue has been
            // processed.
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, callBack, frame);
            // PushFrame runs a nested message loop and returns only when ExitFrames sets Continue
            // to false, so the caller stays blocked until then.
            Dispatcher.PushFrame(frame );
        }

        // データグリッドの設定
        public void SetDataGrid(ref DataGrid dg, int nameWidth, int birthWidth, int levelWidth, int resultWidth, int rowHeight, ref List<RegistedInfo> registedInfos)
        {
            #region DataGridSetting
            // Copies each record's name, birthday, level and user ID into a new row list, so the
            // grid binds to these rows rather than to the RegistedInfo objects; an empty list
            // gives an empty grid.
            List<CellData> cellData = new List<CellData>();
            foreach (RegistedInfo info in registedInfos)
            {
                cellData.Add(new CellData() { name = info.name, birthday = info.birthday, level = info.level, userID = info.userID });
            }

            // Columns are addressed by index 0 to 3 after binding, so the grid must already have
            // at least four columns, otherwise the indexer throws.
            dg.ItemsSource = cellData;

            // データグリッドの各カラムに対して、幅、表示名を設定
            dg.Columns[0].Width = nameWidth;
            dg.Columns[0].Header = "氏名";
            dg.Columns[1].Width = birthWidth;
            dg.Columns[1].Header = "生年月日";
            dg.Columns[2].Width = levelWidth;
            dg.Columns[2].Header = "現在の級";
            dg.Columns[3].Width = resultWidth;
            dg.Columns[3].Header = "結果";

            // 行の高さを変更
            dg.RowHeight = rowHeight;

            // 列の幅、行の高さをユーザがドラッグで変更できないように
            dg.CanUserResizeColumns = false;
            dg.CanUserResizeRows = false;

            // 列の順序をユーザがドラッグで変更できないように
            dg.CanUserReorderColumns = false;
            #endregion
        }

        // 受験履歴のデータグリッドの設定
        public void SetDataGrid_Pass(ref DataGrid dg, int nameWidth, int birthWidth, int levelWidth, int resultWidth, int rowHeight, ref List<RegistedInfo> HistoryInfos)
        {
            #region DataGridSetting
            List<PassCellData> cellData = new List<PassCellData>();
            foreach (RegistedInfo info in HistoryInfos)
            {
                String result = "";
                // Only a result of exactly 1 shows as 合格; 0, a negative number or any other value
                // shows as 不合格.
                if (info.result == 1)
                {
                    result = "合格";
                }
                else
                {
                    result = "不合格";
                }

                // resCnt goes through int.Parse, so a null, empty or non-numeric count throws
                // before ItemsSource is set and the grid is not filled; exmDay is shown through
                // ToString.
                cellData.Add(new PassCellData() { exmLevel = info.exmLevel, exmDay = info.exmDay.ToString(), result = result, resCnt = int.Parse(info.resCnt) });
            }

            dg.ItemsSource = cellData;

            // データグリッドの各カラムに対して、幅、表示名を設定
            dg.Columns[0].Width = nameWidth;
            // The width parameters keep the register grid's names but here size the exam level,
            // date, result and correct-count columns in that order.
            dg.Columns[0].Header = "受験級";
            dg.Columns[1].Width = birthWidth;
            dg.Columns[1].Header = "日付";
            dg.Columns[2].Width = levelWidth;
            dg.Columns[2].Header = "結果";
            dg.Columns[3].Width = resultWidth;
            dg.Columns[3].Header = "正解数";

            // 行の高さを変更
            dg.RowHeight = rowHeight;

            // 列の幅、行の高さをユーザがドラッグで変更できないように
            dg.CanUserResizeColumns = false;
            dg.CanUserResizeRows = false;

            // 列の順序をユーザがドラッグで変更できないように
            dg.CanUserReorderColumns = false;
            #endregion
        }
		
		// 合格したことがある人のみ
        public void SetDataGrid_pass_only(ref DataGrid dg, int nameWidth, int birthWidth, int levelWidth, int resultWidth, int rowHeight, ref List<RegistedInfo> registedInfos)
        {
            #region DataGridSetting
            // Builds exactly the same rows as SetDataGrid and does no filtering; only the header
            // of column 2 differs, so any limiting to people who passed must already be in the
            // list given.
            List<CellData> cellData = new List<CellData>();
            foreach (RegistedInfo info in registedInfos)
            {
                cellData.Add(new CellData() { name = info.name, birthday = info.birthday, level = info.level, userID = info.userID });
            }

            dg.ItemsSource = cellData;

            // データグリッドの各カラムに対して、幅、表示名を設定
            dg.Columns[0].Width = nameWidth;
            dg.Columns[0].Header = "氏名";
            dg.Columns[1].Width = birthWidth;
            dg.Columns[1].Header = "生年月日";
            dg.Columns[2].Width = levelWidth;
            dg.Columns[2].Header = "合格級";
            dg.Columns[3].Width = resultWidth;
            dg.Columns[3].Header = "結果";

            // 行の高さを変更
            dg.RowHeight = rowHeight;

            // 列の幅、行の高さをユーザがドラッグで変更できないように
            dg.CanUserResizeColumns = false;
            dg.CanUserResizeRows = false;

            // 列の順序をユーザがドラッグで変更できないように
            dg.CanUserReorderColumns = false;
            #endregion
        }

        public void SetResDataGrid(ref DataGrid dg, int nameWidth, int birthWidth, int levelWidth, int resultWidth, int rowHeight, ref List<RegistedInfo> registedInfos)
        {
            #region DataGridSetting
            List<ResCellData> cellData = new List<ResCellData>();
            foreach (RegistedInfo info in registedInfos)
            {
                cellData.Add(new ResCellData() { level = info.level, name = info.name, birthday = info.birthday , userID = info.userID});
            }

            // Widths are shifted from the inputs: with levelWidth 200 and birthWidth 250, the
            // level column gets 130 and the birthday column 350; column 3 gets an empty header.
            dg.ItemsSource = cellData;

            // データグリッドの各カラムに対して、幅、表示名を設定
            dg.Columns[0].Width = levelWidth - 70;
            dg.Columns[0].Header = "受験級";
            dg.Columns[1].Width = nameWidth;
            dg.Columns[1].Header = "氏名";
            dg.Columns[2].Width = birthWidth + 100;
            dg.Columns[2].Header = "生年月日";
            dg.Columns[3].Width = resultWidth;
            dg.Columns[3].Header = "";

            // 行の高さを変更
            dg.RowHeight = rowHeight;

            // 列の幅、行の高さをユーザがドラッグで変更できないように
            dg.CanUserResizeColumns = false;
            dg.CanUserResizeRows = false;

            // 列の順序をユーザがドラッグで変更できないように
            dg.CanUserReorderColumns = false;
            #endregion
        }

        // イベントを処理するために使うメソッド
        private object ExitFrames(object obj)
        {
            DispatcherFrame frame = (DispatcherFrame)obj;
            // Clearing Continue makes the PushFrame call in DoEvents return once the dispatcher
            // finishes this callback.
            frame.Continue = false;
            return null;
        }
    }   
    
    /// <summary>
    /// Row type bound to the register grids by SetDataGrid and SetDataGrid_pass_only.
    /// </summary>
    public class CellData
    {
        public string name { set; get; }
        public string birthday { set; get; }
        public string level { set; get; }
        public int userID { set; get; }
    }

    public class PassCellData
    {
        public string exmLevel { set; get; }
        public string exmDay { set; get; }
        public string result { set; get; }
        /// <summary>
        /// Nullable, though SetDataGrid_Pass always fills it with a parsed int.
        /// </summary>
        public int? resCnt { set; get; }
    }

    /// <summary>
    /// Row type for SetResDataGrid, holding the same values as CellData but declared with level
    /// first.
    /// </summary>
    public class ResCellData
    {
        public string level { set; get; }
        public string name { set; get; }
        public string birthday { set; get; }
        public int userID { set; get; }
    }
}
