/*
 * Builds one printable page of a person's exam history: the constructor turns
 * RegistedManager.HistoryInfos from printStartID up to, but not including, printEndID into grid
 * rows, padding indexes past the list's end with blank rows, and stamps the issue date. The Loaded
 * handler then fills the name and birthday labels and fixes column widths and centring, so
 * printStartID and printEndID must be set before the page is constructed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace FlashAnzanKyogi.Views
{
    /// <summary>
    /// printpassview.xaml の相互作用ロジック
    /// </summary>
    public partial class PrintpassView : BaseView
    {
        // 発行日
        private string nowDate;

        private decimal maxCnt;
        // ページング用

        // コンストラクタ
        public PrintpassView()
        {
            InitializeComponent();

            // 現在の年月日を取得し表示する
            decimal dTotalPage;
            // Dividing by 30.0m keeps the fraction, so Ceiling rounds up: 61 entries give 2.033
            // and maxCnt 3, while 60 give exactly 2.
            dTotalPage = RegistedManager.Instance.HistoryInfos.Count / 30.0m;

            maxCnt = Math.Ceiling(dTotalPage);

            nowDate = System.DateTime.Now.ToString("yyyy/MM/dd");

            // データをページごとのパターンに分ける
            List<RegistedInfo> registeds = RegistedManager.Instance.HistoryInfos;
            List<PassCellData> cells = new List<PassCellData>();
            for (int no = RegistedManager.Instance.printStartID; no < RegistedManager.Instance.printEndID ; no++)
            {
                // Padding keeps the page at printEndID minus printStartID rows, e.g. start 30 and
                // end 60 with 45 entries gives 15 filled rows and 15 blank ones.
                if (no < registeds.Count)
                {
                    RegistedInfo exam = registeds[no];
                    // Any result other than 1 prints as 不.
                    string strResult = "不";
                    if (exam.result == 1)
                    {
                        strResult = "合";
                    }

                    // resCnt is parsed from a string into an int here, while blank rows set it to
                    // null.
                    cells.Add(new PassCellData()
                    {
                        exmLevel = exam.exmLevel,
                        exmDay = exam.exmDay.ToString(),
                        result = strResult,
                        resCnt = int.Parse(exam.resCnt)
                    });
                }
                else
                {
                    cells.Add(new PassCellData()
                    {
                        exmLevel = "",
                        exmDay = "",
                        result = "",
                        resCnt = null
                    });

                }
            }

            // データグリッド反映
            grid_list.ItemsSource = cells;

            label_title3.Content = nowDate;

            grid_list.CanUserResizeColumns = false;
            grid_list.CanUserResizeRows = false;
            grid_list.CanUserReorderColumns = false;
        }
        // Loadedイベント
        private void PageLoaded(object sender, RoutedEventArgs e)
        {
            // ユーザ名セット
            label_Name.Content = RegistedManager.Instance.GetFirstName() + " " + RegistedManager.Instance.GetSecondName();

            // 生年月日セット
            label_Birthday.Content = RegistedManager.Instance.GetYear() + "年" + RegistedManager.Instance.GetMonth() + "月" + RegistedManager.Instance.GetDay() + "日";

            // リストの配置・サイズ設定
            Style cs = new Style(typeof(DataGridCell));
            cs.Setters.Add(new Setter(TextBox.TextAlignmentProperty, TextAlignment.Center));

            // Columns 0 to 3 are indexed, so the grid must have at least four columns when the
            // page loads; all four share the centring style.
            int[] gridWidths = new int[] { 110, 110, 110, 116 };
            for (int i = 0; i < gridWidths.Length; i++)
            {
                grid_list.Columns[i].Width = gridWidths[i];
                grid_list.Columns[i].CellStyle = cs;
            }
            grid_list.RowHeight = 19;
        }
    }
}
