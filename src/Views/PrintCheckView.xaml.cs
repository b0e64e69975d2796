/*
 * Lets the operator set the position, size and typeface of six text fields on a certificate, then
 * prints certificates for passing examinees through WPF printing. Page_Loaded fills the combo
 * boxes, shows pass counts, and either restores settings from an ini file under My Documents or
 * applies defaults. Every print or back action first runs CheckInput, which copies the on-screen
 * values into the four per-field arrays, then calls WriteFontInfos so the next load restores them.
 * PrintPage builds each certificate from those arrays, and the kyu and dan buttons walk the exam
 * results, calling PrintPage once per matching passer.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Printing;
using System.Windows;
using System.Collections.Generic;
using System.Globalization;
using System.Drawing.Text;

namespace FlashAnzanKyogi.Views
{
	/// <summary>
	/// PrintCheckView.xaml の相互作用ロジック
	/// </summary>
	public partial class PrintCheckView : BaseView
	{
		/// <summary>
		/// Per-field layout, indexed 0-5 in the order level, name, birth date, issue date,
		/// certificate number, prefecture. Index N matches the controls text_wN+1, text_hN+1,
		/// text_sizeN+1 and combobox_fontN+1. fontW is the horizontal offset, applied as a negative
		/// left margin; fontH is the top margin, fontS the font size and fontF the family name.
		/// SetInfos, the ini file or CheckInput fill them.
		/// </summary>
		private double[] fontW = new double[6];
		private double[] fontH = new double[6];
		private double[] fontS = new double[6];
		private string[] fontF = new string[6];
		private string[] fontName = { "MS Gothic", "MS 明朝", "MS Pゴシック", "MS P明朝" };
		public PrintCheckView()
		{
			this.InitializeComponent();
        }

		private void Page_Loaded(object sender, RoutedEventArgs e)
		{
            // コンボボックスにフォント情報を追加
            // 都道府県のコンボボックスを作る
            string[] prefectures = { "北海道",
"青森県",
"岩手県",
"宮城県",
"秋田県",
"山形県",
"福島県",
"茨城県",
"栃木県",
"群馬県",
"埼玉県",
"千葉県",
"東京都",
"神奈川県",
"新潟県",
"富山県",
"石川県",
"福井県",
"山梨県",
"長野県",
"岐阜県",
"静岡県",
"愛知県",
"三重県",
"滋賀県",
"京都府",
"大阪府",
"兵庫県",
"奈良県",
"和歌山県",
"鳥取県",
"島根県",
"岡山県",
"広島県",
"山口県",
"徳島県",
"香川県",
"愛媛県",
"高知県",
"福岡県",
"佐賀県",
"長崎県",
"熊本県",
"大分県",
"宮崎県",
"鹿児島県",
"沖縄県"};
            for (int i = 0; i < prefectures.Length; ++i)
			{
				Combo_todouhuken.Items.Add(prefectures[i]);
            }
            // Every installed family name is offered in all six font boxes. The names come from
            // System.Drawing's InstalledFontCollection, while PrintPage later hands the chosen
            // name to WPF's FontFamily.
            System.Drawing.Text.InstalledFontCollection collection = new System.Drawing.Text.InstalledFontCollection();
			foreach (var item in collection.Families)
			{
				combobox_font1.Items.Add(item.Name);
				combobox_font2.Items.Add(item.Name);
                combobox_font3.Items.Add(item.Name);
                combobox_font4.Items.Add(item.Name);
                combobox_font5.Items.Add(item.Name);
                combobox_font6.Items.Add(item.Name);
            }
            // Reloads exam data before counting. An entry whose level text contains 級 adds to the
            // kyu count, and one containing 段 adds to the dan count; the two tests are
            // independent.
            RegistedManager.Instance.ReadExamInfos();
            int danCount = 0;
            int kyuCount = 0;
            for(int i=0; i< RegistedManager.Instance.PassInfos.Count; i++)
			{
                RegistedInfo info = RegistedManager.Instance.PassInfos[i];
                if (info.level.Contains("級"))
                {
                    kyuCount++;
                }
                if (info.level.Contains("段"))
                {
                    danCount++;
                }
            }
            // The counts are shown only when isSelect is false; otherwise the labels keep their
            // XAML content.
            if (!RegistedManager.Instance.isSelect)
            {
                label_print_count_dan.Content = "段位 " + danCount.ToString() + "人";
                label_print_count_kyu.Content = "級位 " + kyuCount.ToString() + "人";
            }

            // 保存されている情報を取得する。
            string savefolderPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments) + "\\フラッシュ暗算ソフト";
            string savepath = savefolderPath + "\\FontInfos.ini";

            if (File.Exists(savepath))
            {
                // id counts lines read so far and decides which control the current line belongs
                // to.
                int id = 0;
                StreamReader reader = new StreamReader(savepath);
                while (reader.Peek() != -1)
                {
                    string[] info = reader.ReadLine().Split(new[] { ',' });
                    if (id == 6)
                    {
                        Combo_todouhuken.Text = info[0];
                    }else if(id == 7)
                    {
                        // Any value other than "0" checks the box.
                        if (info[0] == "0")
                        {
                            Check_Print.IsChecked = false;
                        }else
                        {
                            Check_Print.IsChecked = true;
                        }
                    }
                    else if(id == 8)
                    {
                        label_certificate_num.Text = info[0];
                    }
                    else if(id == 9)
                    {
                        if (info[0] == "0")
                        {
                            wareki_check.IsChecked = false;
                        }
                        else
                        {
                            wareki_check.IsChecked = true;
                        }
                    }
                    else
                    {
                        fontW[id] = Double.Parse(info[0]);
                        fontH[id] = Double.Parse(info[1]);
                        fontS[id] = Double.Parse(info[2]);
                        fontF[id] = info[3];
                        (this.FindName("text_w" + (id + 1)) as TextBox).Text = fontW[id].ToString();
                        (this.FindName("text_h" + (id + 1)) as TextBox).Text = fontH[id].ToString();
                        (this.FindName("text_size" + (id + 1)) as TextBox).Text = fontS[id].ToString();
                        (this.FindName("combobox_font" + (id + 1)) as ComboBox).Text = fontF[id];
                    }
                    ++id;
                }
                reader.Close();
            }
            else
            {
                // フォルダが無ければフォルダを作成する。
                if (!Directory.Exists(savefolderPath))
                {
                    Directory.CreateDirectory(savefolderPath);
                }
                    // With no saved file, defaults are applied to the arrays and controls. For the
                    // level field (W 600, H 200, size 50), PrintPage produces a margin of left
                    // -600, top 200, bottom 100.
                    SetInfos(0, 600, 200, 50, "ＭＳ Ｐ明朝");
                    SetInfos(1, 120, 240, 40, "ＭＳ Ｐ明朝");
                    SetInfos(2, 135, 285, 16, "ＭＳ Ｐ明朝");
                    SetInfos(3, 500, 425, 20, "ＭＳ Ｐ明朝");
                    SetInfos(4, 100, 0, 15, "ＭＳ Ｐ明朝");
                    SetInfos(5, 365, 220, 14, "ＭＳ Ｐ明朝");

            }

            // 日付は毎回今日の日にちにする
            DateTime dt = DateTime.Now;
            // The issue date is reset to today on every load and is never saved to the file.
            text_year.Text = dt.Year.ToString();
            text_month.Text = dt.Month.ToString();
            text_day.Text = dt.Day.ToString();


        }

		/// <summary>
		/// Prints one sample sheet with fixed sample texts so the layout can be checked on paper.
		/// Hit testing is switched off while the handler runs so repeat clicks are ignored, and
		/// every exit path switches it back on. Because isCertificate is false, PrintPage keeps the
		/// level and name labels' own content.
		/// </summary>
		private void button_pre_print_Click(object sender, RoutedEventArgs e)
		{
            (sender as Button).IsHitTestVisible = false;
            // CheckInput validates the fields, including the date, and refreshes the arrays
            // PrintPage reads, so it must run before WriteFontInfos and PrintPage.
            if (CheckInput() == false)
			{
                (sender as Button).IsHitTestVisible = true;
                return;
			}
			// Settings are saved before the confirmation, so they persist even if the user answers
			// No.
			WriteFontInfos();
			// This dialog is never shown; it only supplies its PrintQueue.
			PrintDialog pDlg = new PrintDialog();
			if(MessageBox.Show("印刷を実行してよろしいですか？", "確認" ,MessageBoxButton.YesNo) != MessageBoxResult.Yes)
			{
                (sender as Button).IsHitTestVisible = true;
                return;
			}
			PrintQueue queue = pDlg.PrintQueue;
			// wareki_check picks between the Japanese-era and the Western form of the sample birth
			// date.
			if (wareki_check.IsChecked == true)
			{
				PrintPage(false, 0, ref queue, "15級", "賞状　印刷", "令和元年12月12日生",
				"第" + label_certificate_num.Text +"号", Combo_todouhuken.Text);
			}else
			{
				PrintPage(false, 0, ref queue, "15級", "賞状　印刷", "2020年12月12日生",
				"第" + label_certificate_num.Text + "号", Combo_todouhuken.Text);
			}
            MessageBox.Show("お試し印刷が完了しました。", "メッセージ");
            (sender as Button).IsHitTestVisible = true;
        }

		/// <summary>
		/// Prints kyu (級) certificates. It checks that passers exist, validates input, pre-scans
		/// for a printable kyu passer, saves settings, asks for confirmation, then prints one page
		/// per matching passer.
		/// </summary>
		private void button_print_Click(object sender, RoutedEventArgs e)
		{
            (sender as Button).IsHitTestVisible = false;
            // An empty PassInfos stops the handler before any validation.
            if (RegistedManager.Instance.PassInfos.Count <= 0)
			{
				MessageBox.Show("合格者がいませんでした。", "メッセージ");
                (sender as Button).IsHitTestVisible = true;
            
            }
			else
			{

                if (CheckInput() == false)
                {
                    (sender as Button).IsHitTestVisible = true;
                    return;
                }

                RegistedManager.Instance.ReadExamInfos();
                // Only exam records with result 1 are considered. A record's index in this list
                // also becomes the offset for its certificate number.
                List<RegistedInfo> infos = RegistedManager.Instance.ExamInfos.FindAll(x => x.result == 1);
                bool find = false;
                // When isSelect is true this loop is skipped, find stays false, and the "no
                // passers" message is shown.
                if (!RegistedManager.Instance.isSelect)
                {
                    for (int i = 0; i < infos.Count; ++i)
                    {
                        // The pre-scan needs at least one record whose userID exists in
                        // RegistedInfos and whose exam level contains 級. This avoids saving and
                        // asking for confirmation when nothing would print.
                        if (RegistedManager.Instance.RegistedInfos.Find(x => x.userID == infos[i].userID) != null)
                        {
                            if (infos[i].exmLevel.Contains("級"))
                            {
                                find = true;
                                break;
                            }

                        }
                    }
                }

                if (find == false)
                {
                    MessageBox.Show("合格者がいませんでした。", "メッセージ");
                    (sender as Button).IsHitTestVisible = true;
                    return;
                }

				WriteFontInfos();
				PrintDialog pDlg = new PrintDialog();
				if (MessageBox.Show("印刷を実行してよろしいですか？", "確認", MessageBoxButton.YesNo) != MessageBoxResult.Yes)
				{
                    (sender as Button).IsHitTestVisible = true;
                    return;
                }
				PrintQueue queue = pDlg.PrintQueue;

                // Exam data is read again, but the loop below still walks the infos list built
                // before the confirmation.
                RegistedManager.Instance.ReadExamInfos();
                bool print = false;
                if (!RegistedManager.Instance.isSelect)
                {
                    for (int i = 0; i < infos.Count; ++i)
                    {
                        RegistedInfo r_info = RegistedManager.Instance.RegistedInfos.Find(x => x.userID == infos[i].userID);
                        if (r_info != null)
                        {
                            // Month and day are parsed to drop leading zeros, so "03"/"05" gives
                            // "…年3月5日生". The year text is kept as stored. Int32.Parse throws on
                            // non-numeric text.
                            int nMonth = Int32.Parse(r_info.month);
                            int nDay = Int32.Parse(r_info.day);
                            string sDate = r_info.year + "年" + nMonth.ToString("D") + "月" + nDay.ToString("D") + "日生";
                            if (wareki_check.IsChecked == true)
                            {
                                CultureInfo culture = new CultureInfo("ja-JP", true);
                                culture.DateTimeFormat.Calendar = new JapaneseCalendar();
                                DateTime date = new DateTime(Int32.Parse(r_info.year), Int32.Parse(r_info.month), Int32.Parse(r_info.day));
                                // On a ja-JP culture with JapaneseCalendar, the "g" and "y"
                                // specifiers give the era name and the year within that era; for
                                // example, 2020-12-12 becomes 令和2年12月12日生.
                                sDate = date.ToString("gy年M月d日生", culture);
                            }
                            string certifiNum = "";
                            // The number is the start plus i, the record's index in infos, which
                            // counts records skipped for level or pass status too. For example,
                            // start 100 and i = 3 gives 第103号. It stays empty when Check_Print is
                            // checked or no start is entered.
                            if (Check_Print.IsChecked == false && label_certificate_num.Text != "")
                            {
                                certifiNum = "第" + (Int64.Parse(label_certificate_num.Text) + i).ToString() + "号";
                            }
                            if (infos[i].exmLevel.Contains("級"))
                            {
                                // A record prints only if its user also appears in PassInfos.
                                if (RegistedManager.Instance.PassInfos.Find(x => x.userID == infos[i].userID) != null)
                                {
                                    PrintPage(true, i, ref queue, infos[i].exmLevel, r_info.name, sDate, certifiNum, Combo_todouhuken.Text);
                                    print = true;
                                }

                            }
                        }
                    }
                }
				// The message depends on whether at least one page was sent to the printer.
				if (print)
				{
					MessageBox.Show("印刷が完了しました。", "メッセージ");
				}else
				{
					MessageBox.Show("合格者がいませんでした。", "メッセージ");
				}
                (sender as Button).IsHitTestVisible = true;
                return;
            }
			


        }

        /// <summary>
        /// Validates the layout fields without the date checks, saves them and leaves the page. Hit
        /// testing is restored only when validation fails, since success navigates away.
        /// </summary>
        private void button_back_Click(object sender, RoutedEventArgs e)
        {
            (sender as Button).IsHitTestVisible = false;
            if (CheckInput(false) == false)
			{
                (sender as Button).IsHitTestVisible = true;
                return;
            }
			WriteFontInfos();
			GoToSelectNamePage();
		}

		/// <summary>
		/// Writes one field's values into the arrays and its controls, found by name. id must be
		/// 0-5.
		/// </summary>
		private void SetInfos(int id, double valW, double valH, double valS, string valF)
		{
			fontW[id] = valW;
			fontH[id] = valH;
			fontS[id] = valS;
			fontF[id] = valF;
			(this.FindName("text_w" + (id + 1)) as TextBox).Text = fontW[id].ToString();
			(this.FindName("text_h" + (id + 1)) as TextBox).Text = fontH[id].ToString();
			(this.FindName("text_size" + (id + 1)) as TextBox).Text = fontS[id].ToString();
			(this.FindName("combobox_font" + (id + 1)) as ComboBox).Text = fontF[id];
		}

		/// <summary>
		/// Builds a fresh PrintCertificateView and applies the six layout entries and the texts. It
		/// sets an A4 portrait ticket, wraps the certificate in a Viewbox on a FixedPage, and
		/// prints a one-page FixedDocument.
		/// </summary>
		private void PrintPage(bool isCertificate, int id, ref PrintQueue queue, String level, string name,
			string birthday, string num, string todouhuken)
		{
			PrintCertificateView certificate = new PrintCertificateView();
            // Left is -W, top is H and bottom is 300 - H, so top plus bottom is always 300. For
            // example, H = 240 gives top 240 and bottom 60. The same pattern repeats for all six
            // labels.
            certificate.label_level.Margin = new Thickness(-fontW[0], fontH[0], 0, 300 - fontH[0]);
            certificate.label_level.FontSize = fontS[0];
            certificate.label_level.FontFamily = new FontFamily(fontF[0]);
            certificate.label_name.Margin = new Thickness(-fontW[1], fontH[1], 0, 300 - fontH[1]);
            certificate.label_name.FontSize = fontS[1];
            certificate.label_name.FontFamily = new FontFamily(fontF[1]);
            certificate.label_birth.Margin = new Thickness(-fontW[2], fontH[2], 0, 300 - fontH[2]);
            certificate.label_birth.FontSize = fontS[2];
            certificate.label_birth.FontFamily = new FontFamily(fontF[2]);
            certificate.label_date.Margin = new Thickness(-fontW[3], fontH[3], 0, 300 - fontH[3]);
            certificate.label_date.FontSize = fontS[3];
            certificate.label_date.FontFamily = new FontFamily(fontF[3]);
            certificate.label_num.Margin = new Thickness(-fontW[4], fontH[4], 0, 300 - fontH[4]);
            certificate.label_num.FontSize = fontS[4];
            certificate.label_num.FontFamily = new FontFamily(fontF[4]);
            certificate.label_todouhuken.Margin = new Thickness(-fontW[5], fontH[5], 0, 300 - fontH[5]);
            certificate.label_todouhuken.FontSize = fontS[5];
            certificate.label_todouhuken.FontFamily = new FontFamily(fontF[5]);


            // A checked Check_Print hides the prefecture and number labels, matching the callers,
            // which leave the number empty in that case.
            if (Check_Print.IsChecked == true)
            {
                certificate.label_todouhuken.Visibility = Visibility.Hidden;
                certificate.label_num.Visibility = Visibility.Hidden;
            }
            else
			{
                certificate.label_todouhuken.Visibility = Visibility.Visible;
                certificate.label_num.Visibility = Visibility.Visible;
            }

            // The issue date comes from the three text fields. With wareki_check it is rebuilt
            // through JapaneseCalendar like the birth date.
            string dateText = text_year.Text + "年" + text_month.Text + "月" + text_day.Text + "日";
            if (wareki_check.IsChecked == true)
            {
                CultureInfo culture = new CultureInfo("ja-JP", true);
                culture.DateTimeFormat.Calendar = new JapaneseCalendar();
                // Int32.Parse throws on non-numeric fields, so callers run CheckInput with date
                // checks first.
                DateTime date = new DateTime(Int32.Parse(text_year.Text), Int32.Parse(text_month.Text), Int32.Parse(text_day.Text));
                dateText = date.ToString("gy年M月d日", culture);
            }

            certificate.label_birth.Content = birthday;
			certificate.label_date.Content = dateText;
            certificate.label_num.Content = num;
            certificate.label_todouhuken.Content = Combo_todouhuken.Text;
            // Level and name are filled only for real certificates.
            if (isCertificate)
			{
				certificate.label_level.Content = level;
				certificate.label_name.Content = name;
			}
			// Long names shrink in steps of 5pt and drop 3 units per step. A 14-character name
			// with size 40 at H=240 prints at 15pt with top 255. These branches set the bottom
			// margin to 0 rather than 300 - H. The size never goes below 1pt.
			string inputname = certificate.label_name.Content.ToString();
            // The branches are tested longest first, so only one applies, and names of five
            // characters or fewer keep the saved layout. For example, an 8-character name with
            // size 40 and H 200 prints at 30 with top 206.
            if (inputname.Length > 13)
            {
                certificate.label_name.FontSize = Math.Max(fontS[1] - 25, 1);
                certificate.label_name.Margin = new Thickness(-fontW[1], fontH[1] + 15, 0, 0);
            }
            else if(inputname.Length > 11)
            {
                certificate.label_name.FontSize = Math.Max(fontS[1] - 20, 1);
                certificate.label_name.Margin = new Thickness(-fontW[1], fontH[1] + 12, 0, 0);
            }
            else if (inputname.Length > 9)
            {
                certificate.label_name.FontSize = Math.Max(fontS[1] - 15, 1);
                certificate.label_name.Margin = new Thickness(-fontW[1], fontH[1] + 9, 0, 0);
            }
            else if (inputname.Length > 7)
            {
                certificate.label_name.FontSize = Math.Max(fontS[1] - 10, 1);
                certificate.label_name.Margin = new Thickness(-fontW[1], fontH[1] + 6, 0, 0);
            }
            else if (inputname.Length > 5)
            {
                certificate.label_name.FontSize = Math.Max(fontS[1] - 5, 1);
                certificate.label_name.Margin = new Thickness(-fontW[1], fontH[1] + 3, 0, 0);
            }

            // The window shows the certificate with its background, then returns to this view before
            // the certificate is placed in the Viewbox.
            FlashWindow.Instance.Background = certificate.Background;
			// Showing the certificate in the window lets it lay out before it is moved into the
			// Viewbox.
			FlashWindow.Instance.Navigate(certificate);
			PrintDialog printDialog = new PrintDialog();

            // The ticket starts from the passed queue's default, is changed to A4 portrait, and is
            // then given to a new, unshown dialog.
            PrintTicket ticket = queue.DefaultPrintTicket;

            // 用紙サイズをA4に設定
                ticket.PageMediaSize = new PageMediaSize(PageMediaSizeName.ISOA4);

            // 印刷の向きを縦向きに設定
            ticket.PageOrientation = PageOrientation.Portrait;
            printDialog.PrintTicket = ticket;

            // The imageable area is read from the new dialog's own queue capabilities. A null area
            // throws, and the exception leaves the click handler.
            PageImageableArea area = printDialog.PrintQueue.GetPrintCapabilities().PageImageableArea;
            if (area == null)
            {
                throw new Exception("印刷可能領域の取得に失敗 ...");
            }
            FlashWindow.Instance.Background = this.Background;

            FlashWindow.Instance.Navigate(this);
			// 印刷
			FixedPage page = new FixedPage();

            // 枠を取得
            Viewbox viewbox = new Viewbox()
            {
                Child = certificate,

                // 余白？を調整する
                Margin = new Thickness(area.OriginWidth + 20, area.OriginHeight, 0, 0),
                Width = area.ExtentWidth,
                Height = area.ExtentHeight,
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center,
            };
            // The Viewbox sits at the printable origin, shifted 20 units right, and is sized to
            // the printable extent. It scales the certificate to fit and is the page's only child.
            page.Children.Add(viewbox);
            PageContent pageContent = new PageContent();
            pageContent.Child = page;
            FixedDocument document = new FixedDocument();
            document.Pages.Add(pageContent);
            // Each certificate is sent as its own print job titled "Print1".
            printDialog.PrintDocument(document.DocumentPaginator, "Print1");
        }

		/// <summary>
		/// Overwrites the settings file in the ten-line layout Page_Loaded reads, using UTF-8
		/// without a BOM and "\n" line breaks. The folder must exist; Page_Loaded creates it when
		/// the file is missing.
		/// </summary>
		private void WriteFontInfos()
		{
            // 保存先のフォルダのパスを取得
            string savefolderPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments) + "\\フラッシュ暗算ソフト";

            string savepath = savefolderPath + "\\FontInfos.ini";
            string writeString = "";
            for (int i = 0; i < 6; ++i)
            {
				// Numbers are written with the current culture, the same culture Page_Loaded
				// parses them with.
				writeString = writeString + fontW[i].ToString() + "," +fontH[i].ToString() + "," + 
					fontS[i].ToString() + "," + fontF[i] + "\n";
            }
            writeString = writeString + Combo_todouhuken.Text + "\n";
            if (Check_Print.IsChecked == false)
            {
                writeString += "0\n";
            }
            else
            {
                writeString += "1\n";
            }
            writeString = writeString + label_certificate_num.Text + "\n";
            if (wareki_check.IsChecked == false)
            {
                writeString += "0\n";
            }
            else
            {
                writeString += "1\n";
            }
            Encoding utf8WithoutBom = new UTF8Encoding(false);
            StreamWriter sw = new StreamWriter(savepath, false, utf8WithoutBom);
            sw.Write(writeString);
            sw.Close();
        }

		/// <summary>
		/// Returns true only when every check passes, and shows a message for the first failure
		/// found. isChkDate controls the year, month, day and certificate-number checks.
		/// </summary>
		private bool CheckInput(bool isChkDate = true)
		{
			// Font names are copied before any check, so the arrays hold them even if validation
			// fails.
			fontF[0] = combobox_font1.Text;
			fontF[1] = combobox_font2.Text;
			fontF[2] = combobox_font3.Text;
			fontF[3] = combobox_font4.Text;
			fontF[4] = combobox_font5.Text;
			fontF[5] = combobox_font6.Text;
			// 入力したデータが数字かの確認。
			if (!(double.TryParse(text_w1.Text, out fontW[0])
				&& double.TryParse(text_w2.Text, out fontW[1])
				&& double.TryParse(text_w3.Text, out fontW[2])
				&& double.TryParse(text_w4.Text, out fontW[3])
				&& double.TryParse(text_w5.Text, out fontW[4])
                && double.TryParse(text_w6.Text, out fontW[5])
                && double.TryParse(text_h1.Text, out fontH[0])
				&& double.TryParse(text_h2.Text, out fontH[1])
				&& double.TryParse(text_h3.Text, out fontH[2])
				&& double.TryParse(text_h4.Text, out fontH[3])
				&& double.TryParse(text_h5.Text, out fontH[4])
                && double.TryParse(text_h6.Text, out fontH[5])
                && double.TryParse(text_size1.Text, out fontS[0])
				&& double.TryParse(text_size2.Text, out fontS[1])
				&& double.TryParse(text_size3.Text, out fontS[2])
				&& double.TryParse(text_size4.Text, out fontS[3])
				&& double.TryParse(text_size5.Text, out fontS[4])
                && double.TryParse(text_size6.Text, out fontS[5])
                ))
			{
				// The TryParse chain stops at the first failure. Fields before it keep their
				// parsed values, and the failing entry is set to 0.
				MessageBox.Show("数字以外が設定されています。", "注意");
				return false;
			}
			// Passing false skips every date check, so the back button can save settings with an
			// incomplete or invalid date. A printed certificate number must be a whole number too.
			if (isChkDate)
			{
				// The year must parse as int. The certificate number must parse as long only when
				// it will be printed: Check_Print unchecked and text entered.
				int nResult;
				long nNumber;
				if(!int.TryParse(text_year.Text, out nResult)
					|| (Check_Print.IsChecked == false && label_certificate_num.Text != "" && !long.TryParse(label_certificate_num.Text, out nNumber)))
				{
					MessageBox.Show("数字以外が設定されています。", "注意");
					return false;
				}
			}
			if(isChkDate)
			{
				if (text_year.Text == "" || text_month.Text == "" || text_day.Text == "")
				{
					MessageBox.Show("日付の設定がもれています。", "注意");
					return false;
				}
			}
			// 文字列が空白でないかチェック
			for (int i = 0; i < 6; ++i)
			{
				// Checks each field in index order for empty text, a size from 1 to 500 inclusive,
				// and a font name.
				if ((this.FindName("text_w" + (i + 1)) as TextBox).Text == "")
				{
					MessageBox.Show("横位置が空白です。", "注意");
					return false;
				}
				if ((this.FindName("text_h" + (i + 1)) as TextBox).Text == "")
				{
					MessageBox.Show("縦位置が空白です。", "注意");
					return false;
				}
				var textBox = this.FindName("text_size" + (i + 1)) as TextBox;
				if (textBox.Text == "")
				{
					MessageBox.Show("文字の大きさが空白です。", "注意");
					return false;
				}
				if (fontS[i] < 1)
				{
					MessageBox.Show("文字の大きさを1以上500未満の数値で設定してください", "注意");
					return false;
				}
				if (fontS[i] > 500)
				{
					MessageBox.Show("文字の大きさを1以上500未満の数値で設定してください", "注意");
					return false;
				}
				if ((this.FindName("combobox_font" + (i + 1)) as ComboBox).Text == "")
				{
					MessageBox.Show("フォント(字体)が空白です。", "注意");
					return false;
				}
				// These date checks run once per field, with the same result each time.
				// DaysInMonth accounts for leap years, so February allows 29 days in 2024 but only
				// 28 in 2023.
				if (isChkDate)
				{
					// Year must be 1900-2050, month 1-12 and the day must exist in that month.
					if (Int32.Parse(text_year.Text) > 2050 || Int32.Parse(text_year.Text) < 1900)
					{
						MessageBox.Show("有効な年を入力してください", "エラー");
						return false;
					}
					int nMonth;
					if (!int.TryParse(text_month.Text, out nMonth) || nMonth > 12 || nMonth < 1)
					{
						MessageBox.Show("有効な月を入力してください", "エラー");
						return false;
					}
					int nDay;
					if (!int.TryParse(text_day.Text, out nDay) || nDay > DateTime.DaysInMonth(Int32.Parse(text_year.Text), nMonth) || nDay < 1)
					{
						MessageBox.Show("有効な日を入力してください", "エラー");
						return false;
					}
				}
            }


			return true;
		}
		/// <summary>
		/// Rejects typed text that contains no digit or hyphen. Setting Handled to true stops the
		/// character from reaching the year box.
		/// </summary>
		private void Text_year_PreviewTextInput(object sender, TextCompositionEventArgs e)
		{
			Regex regex = new Regex("[0-9-]");
			e.Handled = !regex.IsMatch(e.Text);
		}

        

        /// <summary>
        /// Prints dan (段) certificates in the same flow as the kyu button. When Check_Print is
        /// unchecked, it first requires a starting certificate number and a prefecture, before the
        /// pass and input checks.
        /// </summary>
        private void Button_print_dan_Click(object sender, RoutedEventArgs e)
        {
            (sender as Button).IsHitTestVisible = false;
            if (Check_Print.IsChecked == false)
            {
                if (label_certificate_num.Text == "")
                {
                    (sender as Button).IsHitTestVisible = true;
                    MessageBox.Show("先頭証書番号を入力してください。", "注意");
                    return;
                }
                if (Combo_todouhuken.Text == "")
                {
                    (sender as Button).IsHitTestVisible = true;
                    MessageBox.Show("都道府県を入力してください。", "注意");
                    return;
                }
            }
            if (RegistedManager.Instance.PassInfos.Count <= 0)
            {
                (sender as Button).IsHitTestVisible = true;
                MessageBox.Show("合格者がいませんでした。", "メッセージ");
                return;
            }
            if (CheckInput() == false)
            {
                (sender as Button).IsHitTestVisible = true;
                return;
            }

            RegistedManager.Instance.ReadExamInfos();
            List<RegistedInfo> infos = RegistedManager.Instance.ExamInfos.FindAll(x => x.result == 1);
            bool find = false;
            if (!RegistedManager.Instance.isSelect)
            {
                for (int i = 0; i < infos.Count; ++i)
                {
                    if (RegistedManager.Instance.RegistedInfos.Find(x => x.userID == infos[i].userID) != null)
                    {
                        if (infos[i].exmLevel.Contains("段"))
                        {
                            find = true;
                            break;
                        }

                    }
                }
            }

            if (find == false)
            {
                MessageBox.Show("合格者がいませんでした。", "メッセージ");
                (sender as Button).IsHitTestVisible = true;
                return;
            }

            WriteFontInfos();
            PrintDialog pDlg = new PrintDialog();
            if (MessageBox.Show("印刷を実行してよろしいですか？", "確認", MessageBoxButton.YesNo) != MessageBoxResult.Yes)
            {
                (sender as Button).IsHitTestVisible = true;
                return;
            }
            PrintQueue queue = pDlg.PrintQueue;
            RegistedManager.Instance.ReadExamInfos();
            bool print = false;
            if (!RegistedManager.Instance.isSelect)
            {
                for (int i = 0; i < infos.Count; ++i)
                {
                    RegistedInfo r_info = RegistedManager.Instance.RegistedInfos.Find(x => x.userID == infos[i].userID);
                    if (r_info != null)
                    {
                        int nMonth = Int32.Parse(r_info.month);
                        int nDay = Int32.Parse(r_info.day);
                        string sDate = r_info.year + "年" + nMonth.ToString("D") + "月" + nDay.ToString("D") + "日生";
                        if (wareki_check.IsChecked == true)
                        {
                            CultureInfo culture = new CultureInfo("ja-JP", true);
                            culture.DateTimeFormat.Calendar = new JapaneseCalendar();
                            DateTime date = new DateTime(Int32.Parse(r_info.year), Int32.Parse(r_info.month), Int32.Parse(r_info.day));
                            sDate = date.ToString("gy年M月d日生", culture);
                        }
                        string certifiNum = "";
                        if (Check_Print.IsChecked == false)
                        {
                            // The number is always built here when Check_Print is unchecked. The
                            // earlier check ensures the text is non-empty, and CheckInput ensures
                            // it parses as long.
                            certifiNum = "第" + (Int64.Parse(label_certificate_num.Text) + i).ToString() + "号";
                        }
                        // Only records whose exam level contains 段 and whose user is in PassInfos
                        // are printed.
                        if (infos[i].exmLevel.Contains("段"))
                        {
                            if (RegistedManager.Instance.PassInfos.Find(x => x.userID == infos[i].userID) != null)
                            {
                                PrintPage(true, i, ref queue, infos[i].exmLevel, r_info.name, sDate, certifiNum, Combo_todouhuken.Text);
                                print = true;
                            }

                        }
                    }
                }
            }

            if (print)
            {
                MessageBox.Show("印刷が完了しました。", "メッセージ");
            }
            else
            {
                MessageBox.Show("合格者がいませんでした。", "メッセージ");
            }
            (sender as Button).IsHitTestVisible = true;
            return;
        }
        
    }

}
