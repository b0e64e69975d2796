/*
 * Tests drive RegistedManager through its files: registering, editing and deleting students,
 * reading exam results, the reset that promotes grades and archives results, and grade history.
 * The constructor runs before each test and empties the data folder, so no test sees another's
 * files. Most tests write with one manager and read back with a fresh one, so their assertions
 * check what reached disk rather than the writer's in-memory lists.
 */
using System;
using System.IO;
using FlashAnzanKyogi;
using Xunit;

namespace FlashAnzanKyogi.Tests
{
    /// <summary>
    /// The data layer as the views call it. All tests share the data folder under the HOME that
    /// test.runsettings sets, so each starts from an empty one; xunit runs one class's tests in turn.
    /// </summary>
    public class RegistedManagerTests
    {
        private static string DataFolder
        {
            // The assertions below build file paths the same way, by appending a backslash and a
            // file name to this string.
            get { return Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\フラッシュ暗算ソフト"; }
        }

        public RegistedManagerTests()
        {
            // HOME is created first so a run can start where it does not exist yet; if HOME is
            // unset, CreateDirectory throws on the null path.
            Directory.CreateDirectory(Environment.GetEnvironmentVariable("HOME"));
            if (Directory.Exists(DataFolder))
            {
                // The recursive delete also removes per-student files and archived result files
                // left by earlier tests.
                Directory.Delete(DataFolder, true);
            }
        }

        [Fact]
        public void RegisteringAStudentIsReadBackAndTheSameStudentIsRefused()
        {
            RegistedManager manager = new RegistedManager();
            Assert.True(manager.SetRegistedInfo("山田", "太郎", "2010", "4", "5", "10級", ""));
            manager.WriteRegistedInfos();

            RegistedManager reader = new RegistedManager();
            reader.ReadRegistedInfos();
            RegistedInfo read = Assert.Single(reader.RegistedInfos);
            Assert.Equal(10000, read.userID);
            Assert.Equal("山田 太郎", read.name);
            Assert.Equal("2010年4月5日生", read.birthday);
            Assert.Equal("10級", read.level);

            // Same name and birthday is refused even though the grade differs, while a new name is
            // accepted and numbered one above the first, 10001.
            Assert.False(reader.SetRegistedInfo("山田", "太郎", "2010", "4", "5", "9級", ""));
            Assert.True(reader.SetRegistedInfo("佐藤", "花子", "2011", "6", "7", "", ""));
            Assert.Equal(10001, reader.RegistedInfos[1].userID);
        }

        [Fact]
        public void EditingTheSelectedStudentChangesItsFieldsButNotWhenNothingChanged()
        {
            RegistedManager manager = new RegistedManager();
            manager.SetRegistedInfo("山田", "太郎", "2010", "4", "5", "10級", "20260401");
            // With isSelect on and student 10000 selected, SetRegistedInfo edits that record
            // instead of adding one.
            manager.isSelect = true;
            manager.SetSelectInfoNo(10000);

            // Passing back exactly the stored values counts as no change and returns false.
            Assert.False(manager.SetRegistedInfo("山田", "太郎", "2010", "4", "5", "10級", "20260401"));
            Assert.True(manager.SetRegistedInfo("山田", "次郎", "2010", "4", "6", "9級", "20260401"));
            RegistedInfo edited = Assert.Single(manager.RegistedInfos);
            Assert.Equal("山田 次郎", edited.name);
            Assert.Equal("2010年4月6日生", edited.birthday);
            Assert.Equal("9級", edited.level);
        }

        [Fact]
        public void DeletingAStudentRewritesTheRosterWithoutIt()
        {
            RegistedManager manager = new RegistedManager();
            manager.SetRegistedInfo("山田", "太郎", "2010", "4", "5", "10級", "");
            manager.SetRegistedInfo("佐藤", "花子", "2011", "6", "7", "", "");
            manager.WriteRegistedInfos();

            // No Write call follows, yet the fresh reader sees one student, so the deletion
            // reaches the file by itself.
            manager.DelSelectInfo(10000);

            RegistedManager reader = new RegistedManager();
            reader.ReadRegistedInfos();
            Assert.Equal("佐藤 花子", Assert.Single(reader.RegistedInfos).name);

            // Removing the last record in the list leaves nothing selected.
            manager.DelSelectInfo(10001);
            // After the last record goes, GetName returns an empty string.
            Assert.Equal("", manager.GetName());
        }

        [Fact]
        public void ARegisteredPassIsReadBackOncePerStudent()
        {
            RegistedManager manager = new RegistedManager();
            manager.ExamInfos.Add(new RegistedInfo(10000, "9級", 20261214, 1, "", 2));
            manager.ExamInfos.Add(new RegistedInfo(10000, "8級", 20261215, 1, "", 2));
            manager.WriteExamInfosAll();

            RegistedManager reader = new RegistedManager();
            reader.ReadExamInfos();
            RegistedInfo exam = Assert.Single(reader.ExamInfos);
            // Of two passes for one student only the first is kept, and an empty count is read
            // back as an empty string.
            Assert.Equal((10000, "9級", 20261214, 1, "", 2), (exam.userID, exam.exmLevel, exam.exmDay, exam.result, exam.resCnt, exam.method));
        }

        [Fact]
        public void ResetRaisesGradesOnAHigherPassWritesHistoryAndArchivesTheResults()
        {
            RegistedManager manager = new RegistedManager();
            manager.SetRegistedInfo("山田", "太郎", "2010", "4", "5", "10級", "");
            manager.SetRegistedInfo("佐藤", "花子", "2011", "6", "7", "10級", "");
            manager.SetRegistedInfo("鈴木", "一郎", "2012", "8", "9", "5級", "");
            manager.ExamInfos.Add(new RegistedInfo(10000, "9級", 20261214, 1, "", 2));
            manager.ExamInfos.Add(new RegistedInfo(10001, "9級", 20261214, 2, "5", 1));
            manager.ExamInfos.Add(new RegistedInfo(10002, "8級", 20261214, 1, "12", 1));
            manager.WriteExamInfosAll();
            manager.ExamInfos.Clear();
            manager.PassInfos.Add(new RegistedInfo(10000, "山田 太郎", "2010年4月5日生", "9級", ""));

            // Only student 10000 is in PassInfos, so only 10000 moves from 10級 to 9級 and gets the
            // exam day as its last day; 10001, with result 2, and 10002 stay as they were.
            manager.ResetPass();

            RegistedManager reader = new RegistedManager();
            reader.ReadRegistedInfos();
            Assert.Equal(new[] { "9級", "10級", "5級" }, reader.RegistedInfos.ConvertAll(x => x.level));
            Assert.Equal("20261214", reader.RegistedInfos[0].lastDay);
            // Each student's results go to a file named by its ID, one line each, and an empty
            // count is written as 0.
            Assert.Equal("10000,9級,20261214,1,0,2\n", File.ReadAllText(DataFolder + @"\10000.ini"));
            Assert.Equal("10001,9級,20261214,2,5,1\n", File.ReadAllText(DataFolder + @"\10001.ini"));
            Assert.Equal("10002,8級,20261214,1,12,1\n", File.ReadAllText(DataFolder + @"\10002.ini"));
            // The results file is moved to exactly one ExamInfos_ archive, and both lists are
            // emptied.
            Assert.False(File.Exists(DataFolder + @"\ExamInfos.ini"));
            Assert.Single(Directory.GetFiles(DataFolder, "ExamInfos_*.ini"));
            Assert.Empty(manager.ExamInfos);
            Assert.Empty(manager.PassInfos);
        }

        [Fact]
        public void GradeHistoryIsReadForTheSelectedStudentAndOneLineIsRemoved()
        {
            RegistedManager manager = new RegistedManager();
            manager.SetRegistedInfo("山田", "太郎", "2010", "4", "5", "10級", "");
            manager.WriteHistoryInfos(0, "10級", "20250401", 12, 1);
            manager.WriteHistoryInfos(0, "9級", "20251001", 3, 1);
            manager.WriteHistoryInfos(0, "8級", "20260401", 0, 2);
            // The selection is set only after the writes; ReadHistoryInfos then reads the three
            // lines for student 10000.
            manager.SetSelectInfoNo(10000);

            manager.ReadHistoryInfos();
            Assert.Equal(3, manager.HistoryInfos.Count);

            // Index 1 removes the second line, the 9級 entry, leaving the other two in order.
            manager.RemoveHistoryInfos(1);
            // Clearing first keeps the three earlier entries out of the list, since the re-read
            // must hold exactly two.
            manager.HistoryInfos.Clear();
            manager.ReadHistoryInfos();
            Assert.Equal(new[] { "10級", "8級" }, manager.HistoryInfos.ConvertAll(x => x.exmLevel));
        }
    }
}
