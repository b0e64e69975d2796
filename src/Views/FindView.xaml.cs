/*
 * Shows the registered entries from the shared RegistedManager singleton in a grid. The user can
 * filter them by part of a name or by an eight-digit birth date, restore the full list, and pick a
 * row to edit, delete or grade. Every change to the grid goes through SetDataGrid with the same
 * layout constants; only the bound list changes. Edit and grade store the selected row's userID in
 * the manager before navigating, and the next page reads the selection from there. Handlers
 * disable the clicked button while they run and re-enable it on every path that stays on this
 * page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace FlashAnzanKyogi.Views
{
    public partial class FindView : BaseView
    {
        /// <summary>
        /// Column widths and row height passed unchanged to each of the four SetDataGrid calls, so
        /// filtered and full views share one layout.
        /// </summary>
        private const int WIDTH_NAME = 250;
        private const int WIDTH_BIRTH = 350;
        private const int WIDTH_LEVEL = 200;
        private const int WIDTH_ID = 0;
        private const int HEIGHT_ROW = 25;
        public FindView()
        {
            InitializeComponent();
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Reads from storage only when the in-memory list is empty, so returning to this page
            // keeps the list already loaded.
            if(RegistedManager.Instance.RegistedInfos.Count <= 0)
            {
                RegistedManager.Instance.ReadRegistedInfos();
            }

            SetDataGrid(ref registed_list, WIDTH_NAME, WIDTH_BIRTH, WIDTH_LEVEL, WIDTH_ID, HEIGHT_ROW, ref RegistedManager.Instance.RegistedInfos);
            registed_list.CanUserResizeColumns = false;
            registed_list.CanUserResizeRows = false;
            registed_list.CanUserReorderColumns = false;

            // Edit and grade set the selection through SetSelectInfoNo just before leaving, so
            // each visit to this page starts from -1.
            RegistedManager.Instance.selectInfoNo = -1;
        }

        private void button_find1_Click(object sender, RoutedEventArgs e)
        {
            (sender as Button).IsEnabled = false;
            // An empty box leaves the grid as it is, whether it shows a filtered view or the full
            // list.
            if (find_name1.Text == "")
            {
                (sender as Button).IsEnabled = true;
                return;
            }
            // Case-sensitive substring match, so one character matches every name that contains it
            // anywhere.
            List<RegistedInfo> findList = RegistedManager.Instance.RegistedInfos.FindAll(x => x.name.Contains(find_name1.Text));
            // With no match the grid keeps its current contents and only a message is shown.
            if (findList.Count <= 0)
            {
                MessageBox.Show("該当者なし", "検索結果");
                (sender as Button).IsEnabled = true;
                return;
            }

            SetDataGrid(ref registed_list, WIDTH_NAME, WIDTH_BIRTH, WIDTH_LEVEL, WIDTH_ID, HEIGHT_ROW, ref findList);
            (sender as Button).IsEnabled = true;
        }

        private void button_find2_Click(object sender, RoutedEventArgs e)
        {
            (sender as Button).IsEnabled = false;
            if (find_name2.Text == "")
            {
                (sender as Button).IsEnabled = true;
                return;
            }
            // Exactly eight characters are required (year, month, day). The input handler below
            // stops non-digit typing, so a valid entry is eight digits.
            if (find_name2.Text.Length != 8)
            {
                MessageBox.Show("例と異なる形式で入力されています。", "注意");
                (sender as Button).IsEnabled = true;
                return;
            }

            string s = find_name2.Text;
            // Stored month and day are compared without a leading zero, so one is stripped; the
            // year is kept as typed. For "20050307": year "2005", month "03" becomes "3", day "07"
            // becomes "7". For "20051120" the month stays "11" and the day stays "20".
            string findyear = s.Substring(0, 4);
            string findmonth = s.Substring(4, 2);
            if(findmonth.Substring(0, 1) == "0")
            {
                findmonth = findmonth.Substring(1, 1);
            }
            string findday = s.Substring(6, 2);
            if(findday.Substring(0, 1) == "0")
            {
                findday = findday.Substring(1, 1);
            }
            // Plain string equality on all three parts, so a stored month of "03" would not match.
            List<RegistedInfo> findList = RegistedManager.Instance.RegistedInfos.FindAll(x => x.year == findyear && x.month == findmonth && x.day == findday);
            if (findList.Count <= 0)
            {
                MessageBox.Show("該当者なし", "検索結果");
                (sender as Button).IsEnabled = true;
                return;
            }

            SetDataGrid(ref registed_list, WIDTH_NAME, WIDTH_BIRTH, WIDTH_LEVEL, WIDTH_ID, HEIGHT_ROW, ref findList);
            (sender as Button).IsEnabled = true;
        }

        private void button_clear_find_Click(object sender, RoutedEventArgs e)
        {
            (sender as Button).IsEnabled = false;
            SetDataGrid(ref registed_list, WIDTH_NAME, WIDTH_BIRTH, WIDTH_LEVEL, WIDTH_ID, HEIGHT_ROW, ref RegistedManager.Instance.RegistedInfos);
            (sender as Button).IsEnabled = true;
        }

        private void button_registed_Click(object sender, RoutedEventArgs e)
        {
            (sender as Button).IsEnabled = false;
            // Unlike edit, no userID is recorded and isSelect is false. The button stays disabled
            // because the page is left.
            RegistedManager.Instance.isSelect = false;
            GoToRegistedPage();
        }

        private void button_edit_Click(object sender, RoutedEventArgs e)
        {
            (sender as Button).IsEnabled = false;
            // SelectedIndex is a position in the grid as currently shown, which may be a filtered
            // list. The entry is therefore identified by the CellData's userID rather than by the
            // index.
            int selectIdx = registed_list.SelectedIndex;
            if(selectIdx < 0)
            {
                MessageBox.Show("リストを選択してください", "メッセージ");
                (sender as Button).IsEnabled = true;
                return;
            }
            CellData data = (CellData)registed_list.Items.GetItemAt(selectIdx);
            RegistedManager.Instance.SetSelectInfoNo(data.userID);
            RegistedManager.Instance.isSelect = true;
            GoToRegistedPage();
        }

        private void button_del_Click(object sender, RoutedEventArgs e)
        {
            (sender as Button).IsEnabled = false;
            int selectIdx = registed_list.SelectedIndex;
            if (selectIdx < 0)
            {
                MessageBox.Show("リストを選択してください", "メッセージ");
                (sender as Button).IsEnabled = true;
                return;
            }

            MessageBoxResult res = MessageBox.Show("削除しますか？", "確認", MessageBoxButton.YesNo);
            if (res == MessageBoxResult.Yes)
            {
                CellData data = (CellData)registed_list.Items.GetItemAt(selectIdx);
                // The grid is rebound to the full list after a delete, so an active filter is
                // dropped.
                RegistedManager.Instance.DelSelectInfo(data.userID);
                SetDataGrid(ref registed_list, WIDTH_NAME, WIDTH_BIRTH, WIDTH_LEVEL, WIDTH_ID, HEIGHT_ROW, ref RegistedManager.Instance.RegistedInfos);
                // Find returns the first exam record whose userID matches, or null when the user
                // has none.
                RegistedInfo info = RegistedManager.Instance.ExamInfos.Find(x => x.userID == data.userID);

                // The per-user file in the program's folder under Documents is deleted only when
                // both the folder and the file exist; otherwise this step is skipped silently.
                string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\フラッシュ暗算ソフト";
                if (System.IO.Directory.Exists(folderPath))
                {
                    //フォルダが存在するとき
                    string deletePath = folderPath + "\\" + data.userID.ToString() + ".ini";
                    if (System.IO.File.Exists(deletePath))
                    {
                        System.IO.File.Delete(deletePath);
                    }
                }
                if (info == null)
                {
                    (sender as Button).IsEnabled = true;
                    return;
                }
                else
                {
                    // The whole exam store is rewritten so the removal persists.
                    RegistedManager.Instance.ExamInfos.Remove(info);
                    RegistedManager.Instance.WriteExamInfosAll();
                }
            }
            (sender as Button).IsEnabled = true;
        }

        private void button_back_Click(object sender, RoutedEventArgs e)
        {
            (sender as Button).IsEnabled = false;
            GoToPassPage();
        }

        private void Find_name2_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Setting Handled cancels the typed text. Text that contains no digit is rejected, so
            // keystrokes other than 0 to 9 never reach the box.
            e.Handled = !new Regex("[0-9]").IsMatch(e.Text);
        }

        private void Button_grade_Click(object sender, RoutedEventArgs e)
        {
            (sender as Button).IsEnabled = false;
            int selectIdx = registed_list.SelectedIndex;
            if (selectIdx < 0)
            {
                MessageBox.Show("リストを選択してください", "メッセージ");
                (sender as Button).IsEnabled = true;
                return;
            }
            CellData data = (CellData)registed_list.Items.GetItemAt(selectIdx);
            // isSelect is left unchanged here; only the selected number is set before going to the
            // grade page.
            RegistedManager.Instance.SetSelectInfoNo(data.userID);
            GoToGradePage();
        }
    }
}
