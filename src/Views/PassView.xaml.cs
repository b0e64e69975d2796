/*
 * Shows two lists of people held by the RegistedManager singleton: the left grid lists every
 * registered person and can be narrowed by a name search or reordered by level or birthday, while
 * the right grid lists only those with an exam entry, grouped by exam level. Registering copies
 * the chosen combo level, today's date and result 1 into the selected person's exam entry, and
 * cancelling deletes that entry. Both re-read ExamInfos first, then rebuild the right grid and
 * write the whole list back. Apart from the end button, each click handler disables its button
 * while it runs and re-enables it on every return path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace FlashAnzanKyogi.Views
{
    /// <summary>
    /// PassView.xaml の相互作用ロジック
    /// </summary>
    public partial class PassView : BaseView
    {
        // 列の幅
        private const int WIDTH_NAME = 140;
        private const int WIDTH_BIRTH = 190;
        private const int WIDTH_LEVEL = 160;
        private const int WIDTH_RESULT = 150;
        private const int HEIGHT_ROW = 25;

        private int startYear = 2019;
        private int startMonth = 9;
        private int startDay = 1;

        /// <summary>
        /// Each flag picks the direction the next click of its sort button uses and flips after
        /// that click; both are reset to false on load, so the first level click gives blanks then
        /// 20級 upward and the first birthday click gives ascending birthdays.
        /// </summary>
        private bool isLevelSortAsc = false;
        private bool isBirthSortAsc = false;

        private string[] passwords = {
            // デバック用のパスワード:ユニークであればいくつでも
            "PASSWORD_01", "PASSWORD_02", "PASSWORD_03", "PASSWORD_04", "PASSWORD_05", "PASSWORD_06", "PASSWORD_07", "PASSWORD_08", "PASSWORD_09", "PASSWORD_10",
            "PASSWORD_11", "PASSWORD_12", "PASSWORD_13", "PASSWORD_14", "PASSWORD_15", "PASSWORD_16", "PASSWORD_17", "PASSWORD_18", "PASSWORD_19", "PASSWORD_20"
        };

        // 級の配列
        private string[] levelList = {
            "20級", "19級", "18級", "17級", "16級", "15級", "14級", "13級", "12級", "11級", "10級",
            "9級", "8級", "7級", "6級", "5級", "4級", "3級", "2級", "1級",
            "初段", "弐段", "参段", "四段", "五段", "六段", "七段", "八段", "九段", "十段"
        };
        // コンストラクタ
        public PassView()
        {
            InitializeComponent();
        }

        // 画面ロード処理
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Both lists are cleared and re-read on every load; ExamInfos must be filled before
            // ShowPassList below, which joins it against RegistedInfos.
            RegistedManager.Instance.RegistedInfos.Clear();
            RegistedManager.Instance.ReadRegistedInfos();

            // 受講者を読み込む
            RegistedManager.Instance.ExamInfos.Clear();
            RegistedManager.Instance.ReadExamInfos();

            // The left grid starts with every registered person in RegistedInfos order; search,
            // clear and the sort buttons replace its rows later.
            SetDataGrid(ref select_list, WIDTH_NAME, WIDTH_BIRTH, WIDTH_LEVEL, WIDTH_RESULT, HEIGHT_ROW, ref RegistedManager.Instance.RegistedInfos);

            RegistedManager.Instance.selectInfoNo = -1;

            // An empty list is bound with the same widths and row height before ShowPassList fills
            // the right grid through SetResDataGrid.
            List<RegistedInfo> registed = new List<RegistedInfo>();
            SetDataGrid(ref registed_list, WIDTH_NAME, WIDTH_BIRTH, WIDTH_LEVEL, WIDTH_RESULT, HEIGHT_ROW, ref registed);

            // 級コンボボックス追加
            combobox_level.Items.Clear();
            // Fills the combo in levelList order, 20級 first and 十段 last.
            for (int i = 0; i < levelList.Length; i++)
            {
                combobox_level.Items.Add(levelList[i]);
            }

            // ソート対象を初期化
            isLevelSortAsc = false;
            isBirthSortAsc = false;

            // 合格者一覧の表示
            ShowPassList();

            // その他の設定
            select_list.CanUserResizeColumns = false;
            select_list.CanUserResizeRows = false;
            select_list.CanUserReorderColumns = false;

            registed_list.CanUserResizeColumns = false;
            registed_list.CanUserResizeRows = false;
            registed_list.CanUserReorderColumns = false;
        }
        // 検索クリックイベント
        private void button_find_Click(object sender, RoutedEventArgs e)
        {
            (sender as Button).IsEnabled = false;

            // Nothing is searched while the left grid is empty; the search itself runs over the
            // full RegistedInfos rather than the rows on show, so a second search starts again
            // from everyone.
            if (select_list.Items.Count == 0)
            {
                (sender as Button).IsEnabled = true;
                return;
            }

            // An empty search box returns without changing the grid or showing a message.
            if (find_name.Text == "")
            {
                (sender as Button).IsEnabled = true;
                return;
            }

            // 文字を含むものを検索
            List<RegistedInfo> ris = RegistedManager.Instance.RegistedInfos.FindAll((x) => x.name.IndexOf(find_name.Text) > -1);
            // ris holds every person whose name contains the search text anywhere (IndexOf > -1),
            // e.g. searching 田 keeps each name with 田 in it; with no match a message is shown and
            // the grid keeps its current rows.
            if (ris.Count <= 0)
            {
                // なし
                MessageBox.Show("該当者なし", "検索結果");
                (sender as Button).IsEnabled = true;
                return;
            }

            // データのみ取得
            SetDataGrid(ref select_list, WIDTH_NAME, WIDTH_BIRTH, WIDTH_LEVEL, WIDTH_RESULT, HEIGHT_ROW, ref ris);

            (sender as Button).IsEnabled = true;
        }

        // 解除クリックイベント
        private void button_clear_find_Click(object sender, RoutedEventArgs e)
        {
            (sender as Button).IsEnabled = false;

            // データのみ取得
            SetDataGrid(ref select_list, WIDTH_NAME, WIDTH_BIRTH, WIDTH_LEVEL, WIDTH_RESULT, HEIGHT_ROW, ref RegistedManager.Instance.RegistedInfos);

            (sender as Button).IsEnabled = true;
        }

        // 受講者並び替えクリックイベント
        private void button_sort_registed_Click(object sender, RoutedEventArgs e)
        {
            (sender as Button).IsEnabled = false;

            // データのみ取得
            SetDataGrid(ref select_list, WIDTH_NAME, WIDTH_BIRTH, WIDTH_LEVEL, WIDTH_RESULT, HEIGHT_ROW, ref RegistedManager.Instance.RegistedInfos);

            (sender as Button).IsEnabled = true;
        }

        // 級ソートクリックイベント
        private void button_sort_level_Click(object sender, RoutedEventArgs e)
        {
            (sender as Button).IsEnabled = false;

            // The sort buttons do nothing while the left grid is empty; otherwise they reorder the
            // full RegistedInfos, so an active search filter is dropped.
            if (select_list.Items.Count == 0)
            {
                (sender as Button).IsEnabled = true;
                return;
            }

            // 判定
            List<RegistedInfo> sorted_ris = new List<RegistedInfo>();

            // Two passes over levelList build the order: with the flag true the rows run 十段 down
            // to 20級 with blank levels last, otherwise blank levels come first and then 20級 up to
            // 十段. People sharing a level keep their RegistedInfos order, and a level that is
            // neither blank nor in levelList is left out of the sorted rows.
            if (isLevelSortAsc)
            {
                // 昇順にする
                for (int cnt = levelList.Length - 1; cnt >= 0; cnt--)
                {
                    foreach (RegistedInfo ri in RegistedManager.Instance.RegistedInfos)
                    {
                        if (ri.level == levelList[cnt])
                        {
                            sorted_ris.Add(ri);
                        }
                    }
                }
                foreach (RegistedInfo ri in RegistedManager.Instance.RegistedInfos)
                {
                    if (ri.level == "")
                    {
                        sorted_ris.Add(ri);
                    }
                }
                // ソート順を反映
                isLevelSortAsc = false;
            }
            else
            {
                // 空文字列
                foreach (RegistedInfo ri in RegistedManager.Instance.RegistedInfos)
                {
                    if (ri.level == "")
                    {
                        sorted_ris.Add(ri);
                    }
                }
                // 降順にする
                for (int cnt = 0; cnt < levelList.Length; cnt++)
                {
                    foreach (RegistedInfo ri in RegistedManager.Instance.RegistedInfos)
                    {
                        if (ri.level == levelList[cnt])
                        {
                            sorted_ris.Add(ri);
                        }
                    }
                }
                // ソート順を反映
                isLevelSortAsc = true;
            }

            // データのみ取得
            SetDataGrid(ref select_list, WIDTH_NAME, WIDTH_BIRTH, WIDTH_LEVEL, WIDTH_RESULT, HEIGHT_ROW, ref sorted_ris);

            (sender as Button).IsEnabled = true;
        }

        // 誕生ソートクリックイベント
        private void button_sort_birthday_Click(object sender, RoutedEventArgs e)
        {
            (sender as Button).IsEnabled = false;

            if (select_list.Items.Count == 0)
            {
                (sender as Button).IsEnabled = true;
                return;
            }

            // いったんコピーを作る
            List<CellData> srcCells = new List<CellData>();
            // The sort works on CellData copies of the full RegistedInfos carrying name, birthday,
            // level and userID; button_registed later reads userID back from these rows.
            foreach(RegistedInfo ri in RegistedManager.Instance.RegistedInfos)
            {
                srcCells.Add(new CellData()
                {
                    name = ri.name,
                    birthday = ri.birthday,
                    level = ri.level,
                    userID = ri.userID
                });
            }

            // ソートする
            var orderedCells = srcCells.OrderBy(c => c.birthday);
            // 昇順
            if (isBirthSortAsc)
            {
                // OrderBy sorts ascending by birthday, so a false flag shows that order and a true
                // flag shows the Reverse of it, descending.
                select_list.ItemsSource = orderedCells.Reverse();
                isBirthSortAsc = false;
            }
            else
            {
                select_list.ItemsSource = orderedCells;
                isBirthSortAsc = true;
            }
            // 再設定
            select_list.Columns[0].Width = WIDTH_NAME;
            // Binding ItemsSource directly skips SetDataGrid, so widths, headers, row height and
            // the resize and reorder locks are set by hand; columns 0 to 3 are indexed, so the
            // grid must show at least four columns, the fourth left without a header.
            select_list.Columns[0].Header = "氏名";
            select_list.Columns[1].Width = WIDTH_BIRTH;
            select_list.Columns[1].Header = "生年月日";
            select_list.Columns[2].Width = WIDTH_LEVEL;
            select_list.Columns[2].Header = "現在の級";
            select_list.Columns[3].Width = WIDTH_RESULT;
            select_list.Columns[3].Header = "";
            select_list.RowHeight = HEIGHT_ROW;
            select_list.CanUserResizeColumns = false;
            select_list.CanUserResizeRows = false;
            select_list.CanUserReorderColumns = false;

            (sender as Button).IsEnabled = true;
        }

        // 取消クリックイベント
        private void button_cancel_Click(object sender, RoutedEventArgs e)
        {
            (sender as Button).IsEnabled = false;

            // 選択行を取得
            int nRow = registed_list.SelectedIndex;
            // Cancelling needs a row chosen in the right grid; SelectedIndex is -1 when none is.
            if (nRow < 0)
            {
                MessageBox.Show("リストを選択してください", "メッセージ");
                (sender as Button).IsEnabled = true;
                return;
            }

            // 受験者リストを更新
            RegistedManager.Instance.ReadExamInfos();

            // 受講者リストから選択者を取得
            ResCellData cell = (ResCellData)(registed_list.Items.GetItemAt(nRow));
            // The right-grid row is cast to ResCellData and matched by userID against the freshly
            // read ExamInfos; Find takes the first entry with that id, and when none is found a
            // message is shown and nothing changes.
            RegistedInfo target_ri = RegistedManager.Instance.ExamInfos.Find((x) => x.userID == cell.userID);
            if (target_ri == null)
            {
                // なし
                MessageBox.Show("該当者なし", "検索結果");
                (sender as Button).IsEnabled = true;
                return;
            }

            // 受講者リストから消去する
            RegistedManager.Instance.ExamInfos.Remove(target_ri);

            // The right grid is rebuilt from the in-memory lists before the whole ExamInfos list
            // is written back.
            ShowPassList();

            // 受講者リストに保存を行う
            RegistedManager.Instance.WriteExamInfosAll();

            (sender as Button).IsEnabled = true;
        }

        // 登録クリックイベント
        private void button_registed_Click(object sender, RoutedEventArgs e)
        {
            (sender as Button).IsEnabled = false;

            // 選択行を取得
            int nRow = select_list.SelectedIndex;
            // Registration needs both a row in the left grid and a level chosen in the combo.
            if (nRow < 0)
            {
                MessageBox.Show("リストを選択してください", "メッセージ");
                (sender as Button).IsEnabled = true;
                return;
            }
            if (combobox_level.Text == "")
            {
                MessageBox.Show("級・段を選択してください", "メッセージ");
                (sender as Button).IsEnabled = true;
                return;
            }

            // 選択者を受講者リストから取得
            CellData cell = (CellData)(select_list.Items.GetItemAt(nRow));

            // 受験者リストを更新
            RegistedManager.Instance.ReadExamInfos();

            // 受講者リストから選択者を取得
            int nowIndex = RegistedManager.Instance.ExamInfos.FindIndex((x) => x.userID == cell.userID);

            // 日付を取得
            string strDate = DateTime.Now.ToString("yyyyMMdd");

            // 受講歴なし？
            if (nowIndex < 0)
            {
                // With no exam entry for this userID a new one is appended; strDate is today
                // formatted yyyyMMdd, so exmDay becomes an eight-digit integer, and result 1 is
                // the value the print view labels 合.
                RegistedInfo ri = new RegistedInfo(cell.userID, combobox_level.Text, int.Parse(strDate),1,"",2);
                RegistedManager.Instance.ExamInfos.Add(ri);
            }
            else
            {
                // An existing entry, the first match by userID, is overwritten in place, so
                // registering the same person again replaces the earlier exam level and day
                // instead of adding a second entry; result and method get the same 1 and 2 a new
                // entry receives.
                RegistedManager.Instance.ExamInfos[nowIndex].exmLevel = combobox_level.Text;
                RegistedManager.Instance.ExamInfos[nowIndex].exmDay = int.Parse(strDate);
                RegistedManager.Instance.ExamInfos[nowIndex].result = 1;
                RegistedManager.Instance.ExamInfos[nowIndex].method = 2;
            }

            ShowPassList();

            // 受講者リストに保存を行う
            RegistedManager.Instance.WriteExamInfosAll();

            (sender as Button).IsEnabled = true;
        }

        // 受講者編集クリックイベント
        private void button_edit_Click(object sender, RoutedEventArgs e)
        {
            (sender as Button).IsEnabled = false;

            GoToFindPage();

            (sender as Button).IsEnabled = true;
        }

        // 終了クリックイベント
        private void button_back_Click(object sender, RoutedEventArgs e)
        {
            (sender as Button).IsEnabled = false;

            FlashWindow.Finish();
        }
        // 合格者を取得
        private void ShowPassList()
        {
            // Rows are collected level by level in levelList order, so the right grid runs 20級 to
            // 十段 and, inside one level, follows RegistedInfos order; an exam entry whose user is
            // absent from RegistedInfos or whose exmLevel is not in levelList is not shown.
            List<RegistedInfo> ris = new List<RegistedInfo>();
            // 受講者一覧で級の低い順に受験者を取得
            for(int i = 0; i < levelList.Length; i++)
            {
                foreach(RegistedInfo reg_ri in RegistedManager.Instance.RegistedInfos)
                {
                    RegistedInfo exam_ri = RegistedManager.Instance.ExamInfos.Find((x) => x.userID == reg_ri.userID);
                    if (exam_ri != null)
                    {
                        if (exam_ri.exmLevel == levelList[i])
                        {
                            // Each row is a new RegistedInfo joining the registered name, birthday
                            // and lastDay with the exam level, so the grid shows the exam level in
                            // place of the registered one and neither source entry is modified.
                            ris.Add(new RegistedInfo(reg_ri.userID, reg_ri.name, reg_ri.birthday, exam_ri.exmLevel, reg_ri.lastDay));
                        }
                    }
                }
            }

            SetResDataGrid(ref registed_list, WIDTH_NAME, WIDTH_BIRTH, WIDTH_LEVEL, WIDTH_RESULT, HEIGHT_ROW, ref ris);
        }
    }
}
