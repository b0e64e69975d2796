/*
 * Lists everyone with a passing exam result, grouped by level, and starts printing either for all
 * of them or for the selected rows. On load it rereads the registered and exam lists into
 * RegistedManager, rebuilds the shared PassInfos from them and sets selectInfoNo to -1. Both print
 * buttons clear isSelect and move to the print check page. The selected-print path first replaces
 * PassInfos with only the chosen rows.
 */
using System.Windows;
using System.Windows.Controls;

namespace FlashAnzanKyogi.Views
{
    /// <summary>
    /// SelectNameView.xaml の相互作用ロジック
    /// </summary>
    public partial class SelectNameView : BaseView
    {
        private string[] levelList = new string[] {"20級", "19級", "18級", "17級", "16級", "15級", "14級", "13級", "12級", "11級", "10級", "9級", "8級", "7級", "6級", "5級", "4級", "3級", "2級", "1級", "初段", "弐段", "参段", "四段", "五段", "六段", "七段", "八段", "九段", "十段" }; // リスト

        public SelectNameView()
        {
            InitializeComponent();
        }

        // 画面内初期化
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {

            RegistedManager.Instance.RegistedInfos.Clear();
            RegistedManager.Instance.ReadRegistedInfos();

            RegistedManager.Instance.ExamInfos.Clear();
            RegistedManager.Instance.ReadExamInfos();

            ShowPassList();

            registed_list.CanUserResizeColumns = false;
            registed_list.CanUserResizeRows = false;
            registed_list.CanUserReorderColumns = false;

            RegistedManager.Instance.selectInfoNo = -1;
        }

        private void button_find_Click(object sender, RoutedEventArgs e)
        {

        }

        //検索クリア
        private void button_clear_find_Click(object sender, RoutedEventArgs e)
        {

        }

        //全部印刷
        private void button_print_all_Click(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;
            button.IsEnabled = false;
            // PassInfos still holds the full list built by ShowPassList here.
            RegistedManager.Instance.isSelect = false;
            GoToPrintCheckPage();
            button.IsEnabled = true;

        }

        //選択印刷
        private void button_print_select_Click(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;
            button.IsEnabled = false;
            // PassInfos is rebuilt before navigating, so the next page receives only the chosen
            // rows.
            PassList_selected();
            RegistedManager.Instance.isSelect = false;
            GoToPrintCheckPage();
            button.IsEnabled = true;
        }

        //TOPへ戻る
        private void button_back_Click(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;
            button.IsEnabled = false;
            FlashWindow.Finish();
        }


        // 段級変更
        private void ShowPassList()
        {
            RegistedManager.Instance.PassInfos.Clear();

            // The outer loop over levels orders PassInfos from 20級 up to 十段. Someone who passed 5級
            // is listed before someone who passed 初段, whatever their registration order.
            for (int i = 0; i < levelList.Length; i++)
            {
                foreach (RegistedInfo register in RegistedManager.Instance.RegistedInfos)
                {
                    // Find returns the first exam record with this userID, so only that record
                    // decides whether the person is listed.
                    RegistedInfo exam = RegistedManager.Instance.ExamInfos.Find(x => x.userID == register.userID);
                    if (exam != null)
                    {
                        // Only a result of 1 counts as a pass here. Other values are left out.
                        if (exam.result == 1 && exam.exmLevel == levelList[i])
                        {
                            // The row takes identity and lastDay from the registration and the
                            // level from the exam.
                            RegistedManager.Instance.PassInfos.Add(new RegistedInfo(register.userID, register.name, register.birthday, exam.exmLevel, register.lastDay));
                        } 
                    }
                }

            }

                SetDataGrid_pass_only(ref registed_list, 300, 250, 100, 0,      25, ref RegistedManager.Instance.PassInfos);
        }

        private void PassList_selected()
        {
            RegistedManager.Instance.PassInfos.Clear();

            foreach (CellData item in registed_list.SelectedItems)
            {

                // levelList holds no duplicates, so at most one level matches. Each selected row
                // is added at most once, in SelectedItems order, with the exam's lastDay.
                for (int i = 0; i < levelList.Length; i++)
                {
                    RegistedInfo exam = RegistedManager.Instance.ExamInfos.Find(x => x.userID == item.userID);
                    if (exam.exmLevel == levelList[i] )
                    {
                        RegistedManager.Instance.PassInfos.Add(new RegistedInfo(item.userID, item.name, item.birthday, exam.exmLevel, exam.lastDay));
                    }
                }
            }
        }
    }
}
