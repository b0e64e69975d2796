/*
 * Moves the two data files between the program's folder under the user's Documents folder and a
 * place the user picks. These are the student file RegistedInfos.ini and the exam results file
 * ExamInfos.ini. Four buttons route to CopyPCtoUSB or CopyUSBtoPC, with a flag choosing the file.
 * Export copies the chosen file under a timestamped name, and exporting results also deletes the
 * local results file. Import checks what kind of file was picked by whether each line's third
 * comma field is numeric. Student data then replaces the local file, while results are merged line
 * by line into it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace FlashAnzanKyogi.Views
{
    public partial class SaveView : BaseView
    {
        public SaveView()
        {
            InitializeComponent();
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            
        }

        private void button_pc_usb_data_save_Click(object sender, RoutedEventArgs e)
        {
            // true selects the student file and false the results file, in both directions.
            CopyPCtoUSB(true);
        }

        private void button_usb_pc_data_save_Click(object sender, RoutedEventArgs e)
        {
            CopyUSBtoPC(true);
        }

        private void button_pc_usb_res_save_Click(object sender, RoutedEventArgs e)
        {
            CopyPCtoUSB(false);
        }

        private void button_usb_pc_res_save_Click(object sender, RoutedEventArgs e)
        {
            CopyUSBtoPC(false);
        }

        private void button_back_Click(object sender, RoutedEventArgs e)
        {
            (sender as Button).IsEnabled = false;
            // アプリケーションの終了
            FlashWindow.Finish();
        }

        private void CopyPCtoUSB(bool isRegisted)
        {
            string currentPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\フラッシュ暗算ソフト";
            string fileName = "";
            string saveName = "";
            if (isRegisted)
            {
                fileName = "\\RegistedInfos.ini";
                // The timestamp has one-second precision. Two exports to the same folder within
                // one second share a name, and the overwrite flag on File.Copy makes the second
                // replace the first.
                saveName = "\\生徒情報(フラッシュ暗算)" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".ini";
            }
            else
            {
                fileName = "\\ExamInfos.ini";
                saveName = "\\検定結果データ(フラッシュ暗算)" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".ini";
            }

            string sourcePath = currentPath + fileName;

            System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
            dialog.Description = "フォルダを選択してください。";
            // The WinForms folder dialog is used from WPF; any result other than OK ends the
            // method with no message.
            System.Windows.Forms.DialogResult result = dialog.ShowDialog();

            if (result == System.Windows.Forms.DialogResult.OK)
            {
                //File.Copyはファイルのコピーを行っています
                if (System.IO.File.Exists(sourcePath))
                {
                    //同じファイルではない時は名前つけてコピー
                    if (sourcePath != dialog.SelectedPath + saveName)
                    {
                        System.IO.File.Copy(sourcePath, dialog.SelectedPath + saveName, true);
                    }

                    //検定結果の場合は削除する
                    if (!isRegisted)
                    {
                        // Only results are deleted after export. A second results export then
                        // finds no source and shows the missing-file message.
                        System.IO.File.Delete(sourcePath);
                    }

                    MessageBox.Show("保存が完了しました");
                }
                else
                {
                    // Nothing is copied and nothing is deleted.
                    MessageBox.Show("コピー元ファイルが存在しませんでした。");
                }

            }
        }

        private void CopyUSBtoPC(bool isRegisted)
        {
            string currentPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\フラッシュ暗算ソフト";
            string fileName = "";
            if (isRegisted)
            {
                fileName = "\\RegistedInfos.ini";
            }
            else
            {
                fileName = "\\ExamInfos.ini";
            }

            string copyTarget = currentPath + fileName;

            System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
            // Only .ini files are offered, but their content is still checked below.
            openFileDialog.Filter = "iniファイル|*.ini";
            System.Windows.Forms.DialogResult result = openFileDialog.ShowDialog();

            if (result == System.Windows.Forms.DialogResult.OK)
            {
                if (System.IO.File.Exists(openFileDialog.FileName))
                {
                    //コピー元のファイルが存在したら上書きコピー
                    if (isRegisted)
                    {
                        //同じファイルではない場合は上書き保存
                        if (openFileDialog.FileName != copyTarget)
                        {
                            // 正しいファイルであるかの判定
                            StreamReader judgeReader = new StreamReader(openFileDialog.FileName);
                            // An empty file has no line to reject it, so it passes and replaces
                            // the student file with an empty one.
                            bool isRegistedTrue = true;
                            while (judgeReader.Peek() != -1)
                            {
                                //生年月日の確認
                                double number;
                                // A student file must have no line whose third comma field parses
                                // as a number. One numeric field marks the file as exam results
                                // and rejects it, and so does a line with fewer than three fields.
                                string[] fields = judgeReader.ReadLine().Split(',');
                                if (fields.Length < 3 || double.TryParse(fields[2], out number))
                                {
                                    isRegistedTrue = false;
                                }
                            }
                            judgeReader.Close();

                            if (isRegistedTrue)
                            {
                                // The local student file is replaced entirely, not merged.
                                System.IO.File.Copy(openFileDialog.FileName, copyTarget, true);
                                MessageBox.Show("保存が完了しました");
                            }
                            else
                            {
                                MessageBox.Show("選択されているファイルの内容が違います。生徒データファイルを選択してください");
                            }
                        }
                    }
                    else
                    {
                        //フォルダが存在しないとき
                        if (!System.IO.Directory.Exists(currentPath))
                        {
                            System.IO.Directory.CreateDirectory(currentPath);
                        }
                        //ファイルが存在しないとき
                        if (!System.IO.File.Exists(copyTarget))
                        {
                            Encoding enc = new UTF8Encoding(false);
                            StreamWriter sw = new StreamWriter(copyTarget, false, enc);
                            sw.Close();
                        }
                        // 現状ファイルの中身の文字を取得
                        List<string> examData = new List<string>();
                        // Existing result lines are kept in order; imported lines are appended
                        // after them.
                        StreamReader srReadBefore = new StreamReader(copyTarget);
                        while (srReadBefore.Peek() != -1)
                        {
                            examData.Add(srReadBefore.ReadLine());
                        }
                        srReadBefore.Close();

                        bool isAlreadyRegister = false;

                        // 正しいファイルであるかの判定
                        StreamReader judgeReader = new StreamReader(openFileDialog.FileName);
                        bool isExamTrue = true;
                        while (judgeReader.Peek() != -1)
                        {
                            //生年月日の確認
                            double number;
                            string[] fields = judgeReader.ReadLine().Split(',');
                            // The reverse of the student check: every line needs at least three
                            // fields with a numeric third one. "a,b,12" passes, while "a,b,x" or
                            // "a,b" fails the whole file. An empty file passes and adds nothing.
                            if (fields.Length < 3 || !double.TryParse(fields[2], out number))
                            {
                                isExamTrue = false;
                            }
                        }
                        judgeReader.Close();

                        // インポートするファイルの中身を読み取る
                        StreamReader srReadNew = new StreamReader(openFileDialog.FileName);
                        // The import is opened in every case but read only when it passed the
                        // check, so an invalid file adds no lines.
                        if (isExamTrue)
                        {
                            while (srReadNew.Peek() != -1)
                            {
                                string newData = srReadNew.ReadLine();

                                //同じ受験データが含まれていた場合は飛ばす
                                if (examData.Contains(newData))
                                {
                                    isAlreadyRegister = true;
                                }
                                else
                                {
                                    examData.Add(newData);
                                }
                            }
                        }
                        srReadNew.Close();

                        // 中身を上書き
                        string writeStr = "";
                        // The whole file is rewritten, even after a failed check, with "\n" after
                        // each line. Two existing lines plus three imported lines, one of them
                        // already present, give four lines and the duplicate message.
                        foreach (string s in examData)
                        {
                            writeStr += s + "\n";
                        }
                        Encoding writeEnc = new UTF8Encoding(false);
                        StreamWriter srWrite = new StreamWriter(copyTarget, false, writeEnc);
                        srWrite.Write(writeStr);
                        srWrite.Close();

                        // Messages go in order of priority: wrong file type first, then skipped
                        // duplicates, then success.
                        if (!isExamTrue)
                        {
                            MessageBox.Show("選択されているファイルの内容が違います。検定結果ファイルを選択してください");
                        }
                        else if (isAlreadyRegister)
                        {
                            MessageBox.Show("同じ受験情報がありました\n該当データはコピーされませんでした");
                        }
                        else
                        {
                            MessageBox.Show("保存が完了しました");
                        }
                    }
                }
                else
                {
                    // The picked path no longer exists, so nothing is read or written.
                    MessageBox.Show("コピー元ファイルが存在しませんでした。");
                }
            }
        }
    }
}
