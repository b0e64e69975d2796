/*
 * Registers a new person, or edits the selected one, from name, birth date and level fields. On
 * load it fills the level box. When RegistedManager.isSelect is set, it also fills the fields from
 * the selected record and relabels the button. Saving checks each field in turn and stops at the
 * first failure with a message. It then passes the text to SetRegistedInfo, whose result picks the
 * duplicate, edit or new-registration message, and writes the list out. The form is cleared after
 * each save that gets past the checks; an edit then returns to the search page, while a new
 * registration refocuses the surname box.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace FlashAnzanKyogi.Views
{
    /// <summary>
    /// RegistedView.xaml の相互作用ロジック
    /// </summary>
    public partial class RegistedView : BaseView
    {
        /// <summary>
        /// The leading "" lets the level box be left blank.
        /// </summary>
        private string[] levelList = new string[] {"", "20級", "19級", "18級", "17級", "16級", "15級", "14級", "13級", "12級", "11級", "10級", "9級", "8級", "7級", "6級", "5級", "4級", "3級", "2級", "1級", "初段", "弐段", "参段", "四段", "五段", "六段", "七段", "八段", "九段", "十段" }; // リスト

        public RegistedView()
        {
            InitializeComponent();
        }

        // 画面内初期化
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            combobox_level.Items.Clear();
            for (int i = 0; i < levelList.Length; i++)
            {
                combobox_level.Items.Add(levelList[i]);
            }

            // In edit mode the fields start with the selected record's values instead of blanks.
            if (RegistedManager.Instance.isSelect)
            {
                text_first_name.Text = RegistedManager.Instance.GetFirstName();
                text_second_name.Text = RegistedManager.Instance.GetSecondName();
                text_year.Text = RegistedManager.Instance.GetYear();
                text_month.Text = RegistedManager.Instance.GetMonth();
                text_day.Text = RegistedManager.Instance.GetDay();
                combobox_level.Text = RegistedManager.Instance.GetLevel();
                button_registed.Content = "修正する";
            }
            RegistedManager.Instance.ReadRegistedInfos();

            // テキストボックス 姓にフォーカスする
            text_first_name.Focusable = true;
            text_first_name.Focus();
        }

        //登録
        private void button_registed_Click(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;
            // The button is disabled during the save. Each early return below turns it back on.
            button.IsEnabled = false;
            // Checked first so the number checks below never see empty text.
            if (text_first_name.Text == "" || text_second_name.Text == "" || text_year.Text == "" || text_month.Text == "" || text_day.Text == "")
            {
                MessageBox.Show("空欄があります", "エラー");
                button.IsEnabled = true;
                return;
            }
            // Length is checked before parsing, so four-character text such as "20a4" still
            // reaches TryParse and fails there.
            if (text_year.Text.Length != 4)
            {
                MessageBox.Show("年は4桁で入力してください", "エラー");
                button.IsEnabled = true;
                return;
            }
            // Pasted text skips the key filter, so each box is parsed with TryParse.
            int year;
            if (!Int32.TryParse(text_year.Text, out year))
            {
                MessageBox.Show("年に数字以外が設定されています。", "エラー");
                button.IsEnabled = true;
                return;
            }
            // Only 1900 to 2050 inclusive is accepted, so 1899 and 2051 are rejected.
            if (year > 2050 || year < 1900)
            {
                MessageBox.Show("有効な年を入力してください", "エラー");
                button.IsEnabled = true;
                return;
            }
            int month;
            // TryParse accepts leading zeros, so "02" passes as month 2 but is saved below as the
            // text "02".
            if (!int.TryParse(text_month.Text, out month) || month > 12 || month < 1)
            {
                MessageBox.Show("有効な月を入力してください", "エラー");
                button.IsEnabled = true;
                return;
            }
            // The day must exist in that month, as the 和暦 certificate builds a date from it.
            int day;
            // Year and month are already valid here, so DaysInMonth has a real month to check. For
            // 2023 and 2 it returns 28, so 29 is rejected, while 2024, 2 and 29 passes.
            if (!int.TryParse(text_day.Text, out day) || day > DateTime.DaysInMonth(year, month) || day < 1)
            {
                MessageBox.Show("有効な日を入力してください", "エラー");
                button.IsEnabled = true;
                return;
            }
            Boolean isNewRegister;

            // 修正
            if (RegistedManager.Instance.isSelect)
            {
                // An edit keeps the record's stored last day. A new registration below passes an
                // empty string instead.
                string lastday = RegistedManager.Instance.GetLastDay();
                // SetRegistedInfo reports false when the entry counts as already registered. The
                // raw text is stored, not the parsed numbers.
                isNewRegister = RegistedManager.Instance.SetRegistedInfo(text_first_name.Text, text_second_name.Text, text_year.Text, text_month.Text, text_day.Text, combobox_level.Text, lastday);
            }
            // 新規登録
            else
            {
                isNewRegister = RegistedManager.Instance.SetRegistedInfo(text_first_name.Text, text_second_name.Text, text_year.Text, text_month.Text, text_day.Text, combobox_level.Text, "");
            }
            // The list is written out whichever result SetRegistedInfo gave.
            RegistedManager.Instance.WriteRegistedInfos();
            // The form is cleared before any message, even when the entry was rejected as already
            // registered.
            text_first_name.Text = "";
            text_second_name.Text = "";
            text_year.Text = "";
            text_month.Text = "";
            text_day.Text = "";
            combobox_level.SelectedIndex = -1;
            if (isNewRegister == false)
                MessageBox.Show("登録済みです", "注意");
            // 修正ならば検索画面へ戻る
            else if (RegistedManager.Instance.isSelect)
            {
                MessageBox.Show("修正しました", "メッセージ");

                button.IsEnabled = false;
                GoToFindPage();
            }
            else
            {
                MessageBox.Show("登録しました", "メッセージ");
                text_first_name.Focus();
            }
            text_first_name.Focusable = true;

            button.IsEnabled = true;
        }

        //TOPへ戻る
        private void button_back_Click(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;
            button.IsEnabled = false;
            GoToFindPage();
        }

        private void Text_year_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // 数値のみ入力可能
            var regex = new System.Text.RegularExpressions.Regex("[0-9]");
            // IsMatch succeeds if any character of e.Text is a digit. Input with no digit is
            // marked handled and never reaches the box.
            e.Handled = !regex.IsMatch(e.Text);
        }
    }
}
