/*
 * Loads the registered users and exam records from the RegistedManager singleton, joins each exam
 * to its user by userID, and shows the rows in a DataGrid in pages of 30. display() does the work:
 * it reloads both lists, builds one CellInfo per exam, sorts them by the print_item and
 * print_order settings, numbers them in sorted order, and keeps only the rows inside the
 * printStartID..printEndID window. The back and next buttons move that window by 30 and call
 * display() again, followed by Sizechange() to restyle the grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace FlashAnzanKyogi.Views
{
    /// <summary>
    /// Interaction logic for PrintListView.xaml
    /// </summary>
    public partial class PrintListView : BaseView
    {
        string nowDate;
        /// <summary>
        /// Total number of 30-row pages, rounded up; for 65 exams this is 3.
        /// </summary>
        decimal maxCnt;
        /// <summary>
        /// Levels ordered from lowest (20級) to highest (十段), so an entry's index is its rank for
        /// sorting.
        /// </summary>
        string[] levelList = { "20級", "19級", "18級", "17級", "16級", "15級",
                                   "14級", "13級", "12級", "11級", "10級",
                                   "9級", "8級", "7級", "6級", "5級",
                                   "4級", "3級", "2級", "1級",
                                   "初段", "弐段", "参段", "四段", "五段",
                                   "六段", "七段", "八段", "九段", "十段" };
        /// <summary>
        /// Row offset of the current page, kept in step with RegistedManager.printStartID by the
        /// page buttons.
        /// </summary>
        int startID;

        public PrintListView()
        {
            InitializeComponent();
            display();
        }

        private void PageLoaded(object sender, RoutedEventArgs e)
        {
            // The flag decides whether the paging and end buttons are shown or hidden.
            if (RegistedManager.Instance.printlist_button_Display == false)
            {
                button_next.Visibility = System.Windows.Visibility.Hidden;
                button_back.Visibility = System.Windows.Visibility.Hidden;
                button_end.Visibility = System.Windows.Visibility.Hidden;
            }
            if (RegistedManager.Instance.printlist_button_Display == true)
            {
                button_next.Visibility = System.Windows.Visibility.Visible;
                button_back.Visibility = System.Windows.Visibility.Visible;
                button_end.Visibility = System.Windows.Visibility.Visible;
            }
            display();
            Sizechange();
        }

        // DataGrid用表示位置変更
        private void Sizechange()
        {
            // Centers the cell text and fixes the widths of the first eight columns, so the grid
            // needs at least eight columns when this runs; the handlers call it after display().
            Style s = new Style(typeof(DataGridCell));
            s.Setters.Add(new Setter(TextBox.TextAlignmentProperty, TextAlignment.Center));
            int[] gridWidths = { 30, 40, 80, 80, 70, 40, 30, 70 };
            for (int i = 0; i < gridWidths.Length; i++)
            {
                grid_list.Columns[i].Width = gridWidths[i];
                grid_list.Columns[i].CellStyle = s;
            }
            grid_list.RowHeight = 19;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
        }

        private void Button_back_Click(object sender, RoutedEventArgs e)
        {
            // Moving back only happens while the window does not start at row 0, and then it
            // shifts the window down by 30.
            if (RegistedManager.Instance.printStartID > 0)
            {
                startID -= 30;
                RegistedManager.Instance.printStartID = startID;
                RegistedManager.Instance.printEndID = startID + 30;
                display();
                Sizechange();

                // The page number comes from the window end: with printEndID 60 and 65 exams the
                // label reads "2/3".
                decimal div = RegistedManager.Instance.printEndID / 30;
                label_title5.Content = Math.Ceiling(div).ToString() + "/" + maxCnt.ToString();
            }
        }

        private void Button_next_Click(object sender, RoutedEventArgs e)
        {
            // Moves forward by 30, but only if the new start is still below the exam count.
            startID += 30;
            if (startID < RegistedManager.Instance.ExamInfos.Count)
            {
                RegistedManager.Instance.printStartID = startID;
                RegistedManager.Instance.printEndID = startID + 30;
            }
            else
            {
                // Past the last page the offset is restored, so for 65 exams a start of 60 stays
                // 60 instead of becoming 90.
                startID -= 30;
            }
            display();
            Sizechange();

            decimal div = RegistedManager.Instance.printEndID / 30;
            label_title5.Content = Math.Ceiling(div).ToString() + "/" + maxCnt.ToString();
        }

        /// <summary>
        /// Disables the clicked button before calling FlashWindow.Finish, so a second click cannot
        /// start it again.
        /// </summary>
        private void Button_end_Click(object sender, RoutedEventArgs e)
        {
            (sender as Button).IsEnabled = false;
            FlashWindow.Finish();
        }

        private void display()
        {
            // Both lists are cleared and reloaded on every call, so each page change shows the
            // current stored data.
            RegistedManager.Instance.RegistedInfos.Clear();
            RegistedManager.Instance.ReadRegistedInfos();
            RegistedManager.Instance.ExamInfos.Clear();
            RegistedManager.Instance.ReadExamInfos();

            // The decimal cast keeps the fraction, so that Math.Ceiling can round a partial page
            // up.
            decimal div = (decimal)RegistedManager.Instance.ExamInfos.Count / 30;
            maxCnt = Math.Ceiling(div);
            this.label_title5.Content = "1/" + maxCnt.ToString();

            // Today's date, shown in label_title3.
            nowDate = DateTime.Now.ToString("yyyy/MM/dd");

            List<RegistedInfo> examinfos = RegistedManager.Instance.ExamInfos;

            List<CellInfo> cellinfos = new List<CellInfo>();

            for (int i = 0; i < examinfos.Count; i++)
            {
                if (i < examinfos.Count)
                {
                    RegistedInfo exam = examinfos[i];

                    // A result of 1 is shown as 合; any other value is shown as 不.
                    string result = "不";
                    if (exam.result == 1)
                        result = "合";

                    // Find returns the first registered user with the same userID, or null when
                    // there is none.
                    RegistedInfo reginfo = RegistedManager.Instance.RegistedInfos.Find(
                        delegate(RegistedInfo x)
                        {
                            return x.userID == exam.userID;
                        }
                    );

                    string fName = "";
                    string sName = "";
                    DateTime? birth = null;
                    DateTime? date = null;

                    // Without a matching user the names stay empty and both dates stay null.
                    if (reginfo != null)
                    {
                        fName = reginfo.fName;
                        sName = reginfo.sName;
                        // Year, month and day are joined as yyyyMMdd, with month and day padded to
                        // two digits, so 2010, "4", "7" becomes "20100407".
                        birth = DateTime.ParseExact(reginfo.year + reginfo.month.PadLeft(2, '0') + reginfo.day.PadLeft(2, '0'), "yyyyMMdd", null);
                        date = DateTime.ParseExact(exam.exmDay.ToString(), "yyyyMMdd", null);
                    }

                    // A level that is not in levelList keeps rank 0, the same rank as 20級.
                    int lvl = 0;
                    for (int j = 0; j < levelList.Length; j++)
                    {
                        if (exam.exmLevel == levelList[j])
                        {
                            lvl = j;
                            break;
                        }
                    }

                    cellinfos.Add(new CellInfo()
                    {
                        No = (i + 1).ToString(),
                        Level = exam.exmLevel,
                        Fst = fName,
                        Snd = sName,
                        Birth = birth,
                        ResCnt = exam.resCnt,
                        Result = result,
                        Date = date,
                        Level_Rank = lvl,
                    });
                }
            }

            IOrderedEnumerable<CellInfo> cellinfo_list;
            // Sorting by the level text is the fallback when the print_item and print_order pair
            // matches none of the cases below.
            cellinfo_list = from rec in cellinfos orderby rec.Level select rec;

            // print_item picks the key (0 level rank, 1 exam date, 2 birth date) and print_order
            // the direction (0 ascending, 1 descending); in ascending order, null dates come
            // first.
            if (RegistedManager.Instance.print_item == 0 && RegistedManager.Instance.print_order == 0)
                cellinfo_list = from rec in cellinfos orderby rec.Level_Rank select rec;
            else if (RegistedManager.Instance.print_item == 0 && RegistedManager.Instance.print_order == 1)
                cellinfo_list = from rec in cellinfos orderby rec.Level_Rank descending select rec;
            else if (RegistedManager.Instance.print_item == 1 && RegistedManager.Instance.print_order == 0)
                cellinfo_list = from rec in cellinfos orderby rec.Date select rec;
            else if (RegistedManager.Instance.print_item == 1 && RegistedManager.Instance.print_order == 1)
                cellinfo_list = from rec in cellinfos orderby rec.Date descending select rec;
            else if (RegistedManager.Instance.print_item == 2 && RegistedManager.Instance.print_order == 0)
                cellinfo_list = from rec in cellinfos orderby rec.Birth select rec;
            else if (RegistedManager.Instance.print_item == 2 && RegistedManager.Instance.print_order == 1)
                cellinfo_list = from rec in cellinfos orderby rec.Birth descending select rec;

            List<CellInfo_result> cellinfos2 = new List<CellInfo_result>();

            int cnt = 0;

            // Rows are numbered 1, 2, 3… after sorting, and only numbers above printStartID and up
            // to printEndID are kept; a window of 30..60 shows rows 31 to 60.
            foreach (CellInfo ci in cellinfo_list)
            {
                cnt = cnt + 1;
                ci.No = cnt.ToString();
                if (cnt > RegistedManager.Instance.printStartID && cnt <= RegistedManager.Instance.printEndID)
                {
                    // The dates are turned into yyyy/MM/dd text here; a null date gives an empty
                    // string.
                    cellinfos2.Add(new CellInfo_result()
                    {
                        No = ci.No,
                        Level = ci.Level,
                        Fst = ci.Fst,
                        Snd = ci.Snd,
                        Birth = String.Format("{0:yyyy/MM/dd}", ci.Birth),
                        ResCnt = ci.ResCnt,
                        Result = ci.Result,
                        Date = String.Format("{0:yyyy/MM/dd}", ci.Date),
                    });
                }
            }

            // Only the current page's rows are bound to the grid.
            grid_list.ItemsSource = cellinfos2;

            label_title3.Content = nowDate;

            grid_list.CanUserResizeColumns = false;
            grid_list.CanUserResizeRows = false;
            grid_list.CanUserReorderColumns = false;
        }

        private void BaseView_Unloaded(object sender, RoutedEventArgs e)
        {
        }
    }
    /// <summary>
    /// One row per exam before paging; the dates stay as nullable DateTime values so that sorting
    /// compares them as dates, not as text.
    /// </summary>
    internal class CellInfo
    {
        public string No { get; set; }
        public string Level { get; set; }
        public string Fst { get; set; }
        public string Snd { get; set; }
        public DateTime? Birth { get; set; }
        public string ResCnt { get; set; }
        public string Result { get; set; }
        public DateTime? Date { get; set; }
        public int Level_Rank { get; set; }
    }
    /// <summary>
    /// The bound display row: the same fields as CellInfo minus the rank, with the dates already
    /// formatted as text.
    /// </summary>
    internal class CellInfo_result
    {
        public string No { get; set; }
        public string Level { get; set; }
        public string Fst { get; set; }
        public string Snd { get; set; }
        public string Birth { get; set; }
        public string ResCnt { get; set; }
        public string Result { get; set; }
        public string Date { get; set; }
    }
}
