/*
 * Keeps an in-memory roster of registered students and their exam results, saved as
 * comma-separated UTF-8 text files in a folder under the user's Documents directory. RegistedInfo
 * holds either a roster entry or an exam entry. The singleton manager tracks a selected roster
 * index that the getters, WriteExamInfos and the history methods read. The roster is loaded by
 * ReadRegistedInfos, changed through SetRegistedInfo or DelSelectInfo, and saved by
 * WriteRegistedInfos. ResetPass applies pending exam results to levels, appends them to per-user
 * history files and archives the exam file.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Documents;
using System.Printing;
using System.Printing.Interop;

namespace FlashAnzanKyogi
{
    /// <summary>
    /// The first two constructors build a roster record and the last two an exam record; fields of
    /// the shape not in use keep their defaults of empty string or 0.
    /// </summary>
    public class RegistedInfo
    {
        public int userID;
        public string name = "";
        public string birthday = "";
        public string fName = "";
        public string sName = "";
        public string year = "";
        public string month = "";
        public string day = "";
        public string level = "";
        public string lastDay = "";

        /// <summary>
        /// Exam fields: exmDay is a yyyyMMdd date held as an int, result 1 is the value ResetPass
        /// treats as a pass, and resCnt is the correct-answer count kept as text.
        /// </summary>
        public string exmLevel = "";
        public int exmDay;
        public int result;
        public string resCnt = "";
        public int method;
        
        public RegistedInfo(int userID, string fName, string sName, string year, string month, string day, string level, string lastDay)
        {
            this.userID = userID;
            // name is first and second name joined by one space; the second constructor splits on
            // that space again.
            name = fName + " " + sName;
            this.fName = fName;
            this.sName = sName;
            this.year = year;
            this.month = month;
            this.day = day;
            birthday = year + "年" + month + "月" + day + "日生";
            this.level = level;
            this.lastDay = lastDay;
        }

        public RegistedInfo(int userID, string name, string birthday, string level, string lastDay)
        {
            // Parses a birthday of the form year年month月day日生, e.g. 2010年4月5日生 gives year 2010,
            // month 4 and day 5; a string without 年 or 月 throws IndexOutOfRangeException.
            string[] targetDate = birthday.Split('年');
            string year = targetDate[0];

            string[] targetMonth = targetDate[1].Split('月');
            string month = targetMonth[0];

            string fday = targetMonth[1].Replace("日生","");    // 日付

            this.userID = userID;
            this.name = name;
            // name must contain a space, otherwise the index 1 below throws; only the first two
            // space-separated parts are kept.
            this.fName = name.Split(' ')[0];
            this.sName = name.Split(' ')[1];
            this.year = year;
            this.month = month;
            this.day = fday;
            this.birthday = birthday;
            this.level = level;
            this.lastDay = lastDay;
        }

        public RegistedInfo(int userID, string exmLevel, int exmDay, int result, string resCnt, int method)
        {
            this.userID = userID;
            this.exmLevel = exmLevel;
            this.exmDay = exmDay;
            this.result = result;
            this.resCnt = resCnt;
            this.method = method;
        }

        /// <summary>
        /// userID stays 0 with this constructor.
        /// </summary>
        public RegistedInfo(string exmLevel, int exmDay, int result, string resCnt, int method)
        {
            this.exmLevel = exmLevel;
            this.exmDay = exmDay;
            this.result = result;
            this.resCnt = resCnt;
            this.method = method;
        }
    }

    public class RegistedManager
    {
        /// <summary>
        /// Created once, when the type is first used, and reached through Instance.
        /// </summary>
        private static RegistedManager instance = new RegistedManager();

        /// <summary>
        /// Levels run from lowest to highest; CheckLevel compares positions in this array, so the
        /// order carries meaning.
        /// </summary>
        private string[] levelList = new string[] { "20級","19級","18級","17級","16級","15級","14級","13級","12級","11級","10級",
                                                    "9級","8級","7級","6級","5級","4級","3級","2級","1級",
                                                    "初段","弐段","参段","四段","五段","六段","七段","八段","九段","十段" };
        /// <summary>
        /// Next ID for a new registration; ReadRegistedInfos raises it past the largest loaded ID
        /// so that new IDs do not collide with stored ones.
        /// </summary>
        private int nextSetUserID = 10000;
        public int printStartID = 0;
        public int printEndID = 30;
        public int print_order = 0;

        public List<RegistedInfo> RegistedInfos = new List<RegistedInfo>();
        public List<RegistedInfo> ExamInfos = new List<RegistedInfo>();
        public List<RegistedInfo> PassInfos = new List<RegistedInfo>();
        public List<RegistedInfo> HistoryInfos = new List<RegistedInfo>();
        /// <summary>
        /// Index into RegistedInfos of the selected record, or -1 for none; the getters then return
        /// 0 or an empty string.
        /// </summary>
        public int selectInfoNo = -1;
        /// <summary>
        /// When true, SetRegistedInfo edits the selected record instead of adding a new one.
        /// </summary>
        public bool isSelect = false;
        public int print_item = 0;
        public bool printlist_button_Display = true;
        
        public static RegistedManager Instance
        {
            get { return instance; }
        }

        public void SetSelectInfoNo(int userID)
        {
            // FindIndex yields -1 when the ID is absent, which clears the selection.
            selectInfoNo = RegistedInfos.FindIndex(x => x.userID == userID);
        }

        /// <summary>
        /// Precondition: userID must be in the roster, otherwise the index is -1 and RemoveAt
        /// throws. Afterwards selectInfoNo points at the record that followed the removed one, or is
        /// -1 when the last one was removed. The file is rewritten at once.
        /// </summary>
        public void DelSelectInfo(int userID)
        {
            selectInfoNo = RegistedInfos.FindIndex(x => x.userID == userID);
            RegistedInfos.RemoveAt(selectInfoNo);
            if (selectInfoNo >= RegistedInfos.Count)
            {
                selectInfoNo = -1;
            }
            WriteRegistedInfos();
        }

        public int GetUserID()
        {
            if (selectInfoNo < 0)
            {
                return 0;
            }
            else
            {
                return RegistedInfos[selectInfoNo].userID;
            }             
        }

        public string GetName()
        {
            if (selectInfoNo < 0)
            {
                return "";
            }
            else
            {
                return RegistedInfos[selectInfoNo].name;
            }
        }

        public string GetFirstName()
        {
            if (selectInfoNo < 0)
            {
                return "";
            }
            else
            {
                return RegistedInfos[selectInfoNo].fName;
            }
        }

        public string GetSecondName()
        {
            if (selectInfoNo < 0)
            {
                return "";
            }
            else
            {
                return RegistedInfos[selectInfoNo].sName;
            }
        }

        public string GetBirthday()
        {
            if (selectInfoNo < 0)
            {
                return "";
            }
            else
            {
                return RegistedInfos[selectInfoNo].birthday;
            }
        }

        public string GetYear()
        {
            if (selectInfoNo < 0)
            {
                return "";
            }
            else
            {
                return RegistedInfos[selectInfoNo].year;
            }
        }

        public string GetMonth()
        {
            if (selectInfoNo < 0)
            {
                return "";
            }
            else
            {
                return RegistedInfos[selectInfoNo].month;
            }
        }
        
        public string GetDay()
        {
            if (selectInfoNo < 0)
            {
                return "";
            }
            else
            {
                return RegistedInfos[selectInfoNo].day;
            }
        }

        public string GetNameTitle()
        {
            if (selectInfoNo < 0)
            {
                return "";
            }
            else
            {
                return RegistedInfos[selectInfoNo].name + " " + RegistedInfos[selectInfoNo].birthday;
            }
        }

        public string GetLevel()
        {
            if (selectInfoNo < 0)
            {
                return "";
            }
            else
            {
                return RegistedInfos[selectInfoNo].level;
            }
        }

        public string GetLastDay()
        {
            if (selectInfoNo < 0)
            {
                return "";
            }
            else
            {
                return RegistedInfos[selectInfoNo].lastDay;
            }
        }

        /// <summary>
        /// Returns true if the roster changed; the file is not written here, WriteRegistedInfos
        /// does that.
        /// </summary>
        public bool SetRegistedInfo(string fName, string sName, string year, string month, string day, string level, string lastDay)
        {
            bool isAdd = false;
            if (isSelect)
            {
                // Edit mode: the change is rejected when any record already holds all seven
                // values, which includes saving the selected record unchanged. selectInfoNo must
                // be a valid index.
                List<RegistedInfo> tmp = RegistedInfos.FindAll(
                    x => x.fName == fName &&
                         x.sName == sName &&
                         x.year == year &&
                         x.month == month &&
                         x.day == day &&
                         x.level == level &&
                         x.lastDay == lastDay);
                if (tmp.Count == 0)
                {
                    RegistedInfos[selectInfoNo].fName = fName;
                    RegistedInfos[selectInfoNo].sName = sName;
                    RegistedInfos[selectInfoNo].name = fName + " " + sName;
                    RegistedInfos[selectInfoNo].year = year;
                    RegistedInfos[selectInfoNo].month = month;
                    RegistedInfos[selectInfoNo].day = day;
                    RegistedInfos[selectInfoNo].birthday = year + "年" + month + "月" + day + "日生";
                    RegistedInfos[selectInfoNo].level = level;
                    RegistedInfos[selectInfoNo].lastDay = lastDay;
                    isAdd = true;
                }
            }
            else
            {
                // Add mode: duplicates are judged by names and birth date only, so the same person
                // cannot be added again with another level.
                List<RegistedInfo> tmp = RegistedInfos.FindAll(
                   x => x.fName == fName &&
                        x.sName == sName &&
                        x.year == year &&
                        x.month == month &&
                        x.day == day);
                if (tmp.Count == 0)
                {
                    // Uses the current counter and then advances it, so IDs stay unique within the
                    // session.
                    RegistedInfo newInfo = new RegistedInfo(nextSetUserID, fName, sName, year, month, day, level, lastDay);
                    nextSetUserID++;
                    RegistedInfos.Add(newInfo);
                    isAdd = true;
                }
            }
            return isAdd;
        }

        public List<RegistedInfo> GetRegistedInfo(string name)
        {
            // Matches the combined name exactly, meaning both parts with the single space between
            // them.
            List<RegistedInfo> tmp = RegistedInfos.FindAll(x => x.name == name);
            return tmp;
           
        }

        public void ResetPass()
        {
            // Loads pending results into ExamInfos; only the first entry for each userID is kept.
            ReadExamInfos();
            for (int i = 0; i < RegistedInfos.Count; i++)
            {
                RegistedInfo ri = RegistedInfos[i];
                RegistedInfo ei;
                if (ExamInfos.Exists(x => x.userID == ri.userID))
                {
                    ei = ExamInfos.Find(x => x.userID == ri.userID);
                    // The level is raised only for a result of 1 at a higher level than the
                    // current one; lastDay then becomes the exam day as yyyyMMdd digits.
                    if (CheckLevel(ri.level, ei.exmLevel) && ei.result == 1)
                    {
                        RegistedInfos[i].level = ei.exmLevel;
                        RegistedInfos[i].lastDay = ei.exmDay.ToString();
                    }
                    int cnt = 0;
                    // A non-numeric count is recorded as 0.
                    if(!int.TryParse(ei.resCnt, out cnt))
                    {
                        cnt = 0;
                    }
                    // History is appended for every exam entry, pass or not; the roster index i is
                    // passed, not the userID.
                    WriteHistoryInfos(i, ei.exmLevel, ei.exmDay.ToString(), cnt, ei.method);
                }
            }
            WriteRegistedInfos();
     
            // Renames the processed exam file with a timestamp, so the next call does not apply
            // the same results again.
            string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\フラッシュ暗算ソフト";
            if (Directory.Exists(folderPath))
            {
                string path = folderPath + @"\ExamInfos.ini";
                if (File.Exists(path))
                {
                    string updateTime = DateTime.Now.ToString("yyyyMMdd_HHmmss");
                    string newpath = folderPath + @"\ExamInfos_" + updateTime + ".ini";
                    File.Move(path, newpath);
                }
            }
            // Clears the in-memory exam state to match the renamed file.
            ExamInfos.Clear();
            PassInfos.Clear();
        }

        private bool CheckLevel(string curLevel, string newLevel)
        {
            // Returns true only when newLevel sits later, meaning higher, in levelList than
            // curLevel. E.g. 5級 (index 15) to 4級 (16) is true. An unknown new level gives -1 and
            // false, while an unknown current level with a known new one gives true.
            bool chk = false;
            int chkCur = -1;
            int chkNew = -1;
            for (int i = 0; i < levelList.Length; i++)
            {
                if (levelList[i] == curLevel)
                {
                    chkCur = i;
                }
                if (levelList[i] == newLevel)
                {
                    chkNew = i;
                }
            }
            if(chkCur < chkNew)
            {
                chk = true;
            }
            return chk;
        }

        public void ReadRegistedInfos()
        {
            // Merges RegistedInfos.ini into the roster without clearing it first. Lines are
            // userID,fName,sName,year,month,day,level,lastDay, so fields cannot hold commas. A
            // missing folder or file leaves the roster unchanged.
            string path = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\フラッシュ暗算ソフト";
            if (Directory.Exists(path))
            {
                DirectoryInfo di = new DirectoryInfo(path);
                foreach (FileInfo fi in di.GetFiles())
                {
                    if (fi.Name == "RegistedInfos.ini")
                    {
                        StreamReader sr = new StreamReader(fi.FullName);
                        while (sr.Peek() != -1)
                        {
                            string rstr = sr.ReadLine();
                            string[] record = rstr.Split(',');
                            // int.Parse throws on an empty or non-numeric first field, including a
                            // blank line.
                            int userID = int.Parse(record[0]);
                            RegistedInfo newInfo = new RegistedInfo(userID, record[1], record[2], record[3], record[4], record[5], record[6], record[7]);
                            List<RegistedInfo> tmp = RegistedInfos.FindAll(
                                x => x.fName == record[1] && x.sName == record[2] && x.year == record[3] && x.month == record[4] && x.day == record[5]);
                            // Keeps the first record for each name and birth date, whether it was
                            // already in memory or came earlier in the file.
                            if (tmp.Count ==0)
                            {
                                RegistedInfos.Add(newInfo);
                                if (nextSetUserID <= userID)
                                {
                                    nextSetUserID = userID + 1;
                                }
                            }
                            
                        }
                        sr.Close();
                        break;
                    }
                }
            }
            
        }

        public void WriteRegistedInfos()
        {
            // Overwrites the file with the whole roster, in the field order ReadRegistedInfos
            // reads, one record per \n-terminated line.
            string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\フラッシュ暗算ソフト";
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }
                string userData = "";
            string path = "";

            path = folderPath + @"\RegistedInfos.ini";

            foreach (RegistedInfo info in RegistedInfos)
            {
                userData = userData + info.userID.ToString() + "," + info.fName + "," + info.sName + "," + info.year + "," + info.month + "," + info.day + "," + info.level + "," + info.lastDay + '\n';
            }
            // UTF-8 without a byte-order mark.
            System.Text.Encoding enc = new UTF8Encoding(false);
            StreamWriter sw = new StreamWriter(@path, false, enc);

            sw.Write(userData);
            sw.Close();
        }
        
        public void ReadExamInfos()
        {
            // Appends to ExamInfos without clearing it. Lines are
            // userID,exmLevel,exmDay,result,resCnt,method, and every field except exmLevel and
            // resCnt must parse as an integer.
            string path = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\フラッシュ暗算ソフト";
            if (Directory.Exists(path))
            {
                DirectoryInfo di = new DirectoryInfo(path);
                foreach (FileInfo fi in di.GetFiles())
                {
                    if (fi.Name == "ExamInfos.ini")
                    {
                        StreamReader sr = new StreamReader(fi.FullName);
                        while (sr.Peek() != -1)
                        {
                            string rstr = sr.ReadLine();
                            string[] record = rstr.Split(',');
                            RegistedInfo newInfo = new RegistedInfo(int.Parse(record[0]), record[1], int.Parse(record[2]), int.Parse(record[3]), record[4], int.Parse(record[5]));
                            // Later lines for a user already in the list are dropped.
                            if (ExamInfos.Find(x => x.userID == newInfo.userID) == null)
                            {
                                ExamInfos.Add(newInfo);
                            }
                        }
                        sr.Close();
                        break;
                    }
                }
            }

        }

        public void WriteExamInfos(string exmLevel, int resCnt)
        {
            // Appends one result for the selected user, so selectInfoNo must be 0 or more; the
            // date is today's and the method is always 1.
            string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\フラッシュ暗算ソフト";
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }
            RegistedInfo inf = RegistedInfos[selectInfoNo];
            string examInfo = "";
            string path = folderPath + @"\ExamInfos.ini";
            string day = DateTime.Now.ToString("yyyyMMdd");
            string pass = "";
            // Ten or more correct answers are written as 1, fewer as 2; e.g. 9 gives 2.
            if (resCnt >= 10)
            {
                pass = "1";
            }
            else
            {
                pass = "2";
            }
            examInfo = inf.userID.ToString() + "," + exmLevel + "," + day + "," + pass + "," + resCnt.ToString() + ",1\n";
            System.Text.Encoding enc = new UTF8Encoding(false);
            StreamWriter sw = new StreamWriter(@path, true, enc);

            sw.Write(examInfo);
            sw.Close();
        }
        public void WriteExamInfosAll()
        {
            // Overwrites ExamInfos.ini with the in-memory list in the same six-field layout.
            string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\フラッシュ暗算ソフト";
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }
            string examInfo = "";
            string path = folderPath + @"\ExamInfos.ini";
            foreach (RegistedInfo inf in ExamInfos) { 
                examInfo = examInfo + inf.userID.ToString() + "," + inf.exmLevel + "," + inf.exmDay.ToString() + "," + inf.result.ToString() + "," + inf.resCnt + "," + inf.method + "\n";
            }
            System.Text.Encoding enc = new UTF8Encoding(false);
            StreamWriter sw = new StreamWriter(@path, false, enc);

            sw.Write(examInfo);
            sw.Close();
        }

        public void ReadHistoryInfos()
        {
            // Reads the selected user's <userID>.ini into HistoryInfos without clearing it first;
            // with no selection the ID is 0, so 0.ini is read if it exists.
            int id = GetUserID();
            string path = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\フラッシュ暗算ソフト" + @"\" + id.ToString() + @".ini";
            if (File.Exists(path))
            {
                StreamReader sr = new StreamReader(path);
                while (sr.Peek() != -1)
                {
                    string rstr = sr.ReadLine();
                    string[] record = rstr.Split(',');
                    RegistedInfo newInfo = new RegistedInfo(int.Parse(record[0]), record[1], int.Parse(record[2]), int.Parse(record[3]), record[4], int.Parse(record[5]));
                    HistoryInfos.Add(newInfo);
                }
                sr.Close();
            }
        }

        public void RemoveHistoryInfos(int indexnum)
        {
            // Drops the zero-based line indexnum and rewrites the rest, keeping only the first six
            // fields of each line. An out-of-range index rewrites the file with no line removed.
            int id = GetUserID();
            string path = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\フラッシュ暗算ソフト" + @"\" + id.ToString() + @".ini";
            string exmInfo = "";
            if (File.Exists(path))
            {
                StreamReader sr = new StreamReader(path);
                int cnt = 0;
                while (sr.Peek() != -1)
                {
                    string rstr = sr.ReadLine();
                    string[] record = rstr.Split(',');
                    if (cnt != indexnum)
                    {
                        exmInfo = exmInfo + record[0] + "," + record[1] + "," + record[2] + "," + record[3] + "," + record[4] + "," + record[5] + "\n";
                    }
                    cnt++;
                }
                sr.Close();

                System.Text.Encoding enc = new UTF8Encoding(false);
                StreamWriter sw = new StreamWriter(@path, false, enc);
                sw.Write(exmInfo);
                sw.Close();
            }
        }

        public void WriteHistoryInfos(int id, string exmLevel, string exmDay, int resCnt, int method)
        {
            // id is a roster index, not a userID; the line is appended to that user's history
            // file, which is created if absent.
            string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\フラッシュ暗算ソフト";
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }
            RegistedInfo inf = RegistedInfos[id];
            string examInfo = "";
            string path = folderPath + @"\" + inf.userID.ToString() + @".ini";
            string pass = "";
            // Method 1 uses the ten-correct threshold. Any other method is recorded as a pass with
            // count 0; e.g. method 2 with 7 correct is written as 1 and 0.
            if (method == 1)
            {
                if (resCnt >= 10)
                {
                    pass = "1";
                }
                else
                {
                    pass = "2";
                }
            }
            else
            {
                resCnt = 0;
                pass = "1";
            }
            examInfo = inf.userID.ToString() + "," + exmLevel + "," + exmDay + "," + pass + "," + resCnt.ToString() + "," + method + "\n";
            System.Text.Encoding enc = new UTF8Encoding(false);
            StreamWriter sw = new StreamWriter(@path, true, enc);

            sw.Write(examInfo);
            sw.Close();
        }
    }
}
