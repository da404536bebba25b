/*
 * Tests common_log, whose switch, level and rotation limit are static fields that the constructor
 * resets for every test. log_start opens a file and writes a start marker, log_output writes lines
 * whose level is within log_level, and log_end writes the closing marker. Each fact then reads the
 * file back from a temporary folder. The final fact tests common_file.file_rename with a source
 * that does not exist.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace SelbeZa.Tests
{
    public class LogTests
    {
        public LogTests()
        {
            common_log.log_output_flg = true;
            common_log.log_level = 2;
            // The rotation test lowers log_count_max to 3, so each test restores 500 here instead
            // of inheriting that value.
            common_log.log_count_max = 500;
        }

        [Fact]
        public void Start_output_and_end_write_markers_and_lines_up_to_the_level()
        {
            using (var dir = new TempDir())
            {
                string log = dir.File("tool.log");
                Assert.True(common_log.log_start(common_log.log_start_kind.start, log));
                // Level 3 is above log_level 2 and returns false without writing anything. Level 2
                // is written, and with true as the third argument the line carries a stamp that
                // begins and ends with digits before ":action".
                Assert.False(common_log.log_output(3, "detail"));
                Assert.True(common_log.log_output(2, "action", true));
                common_log.log_end();

                string[] lines = File.ReadAllLines(log);
                Assert.StartsWith("--ログ収集開始(", lines[0]);
                Assert.Matches(new Regex(@"^\d.*\d:action$"), lines[1]);
                Assert.StartsWith("--ログ収集終了(", lines[2]);
                // Exactly three lines prove the level-3 text was never written: the start marker,
                // the stamped line and the end marker.
                Assert.Equal(3, lines.Length);
            }
        }

        [Fact]
        public void End_is_true_only_when_a_log_was_open()
        {
            using (var dir = new TempDir())
            {
                common_log.log_start(common_log.log_start_kind.start, dir.File("tool.log"));
                Assert.True(common_log.log_end());
                // Nothing is open after the first log_end, so a second one returns false.
                Assert.False(common_log.log_end());
            }
        }

        [Fact]
        public void Change_closes_the_old_file_with_its_marker_and_opens_the_new_one()
        {
            using (var dir = new TempDir())
            {
                string first = dir.File("first.log"), second = dir.File("second.log");
                common_log.log_start(common_log.log_start_kind.start, first);
                // change ends the first file with a replacement marker as its second line. It then
                // opens the second file with a line naming the old and new paths, and later output
                // goes there.
                Assert.True(common_log.log_start(common_log.log_start_kind.change, second));
                common_log.log_output(1, "after change");
                common_log.log_end();

                Assert.StartsWith("--ログファイルの置き換え(", File.ReadAllLines(first)[1]);
                string[] lines = File.ReadAllLines(second);
                Assert.Contains("--ログファイル名変更(" + first + "→" + second + ")--", lines[0]);
                Assert.Equal("after change", lines[1]);
            }
        }

        [Fact]
        public void Rotation_keeps_the_earlier_lines_in_the_old_file_also_with_no_encoding_given()
        {
            using (var dir = new TempDir())
            using (var boxes = new MessageBoxAnswerer())
            {
                string log = dir.File("tool.log");
                common_log.log_start(common_log.log_start_kind.start, log, null);
                // The limit is lowered after start, so writing four lines forces a rotation. The
                // earlier lines move to log + "_old", which ends with the end marker. With a null
                // encoding the run must raise no message box.
                common_log.log_count_max = 3;
                for (int i = 1; i <= 4; i++)
                {
                    common_log.log_output(1, "line" + i);
                }
                common_log.log_end();
                Assert.Empty(boxes.Shown);

                // The log's count runs on across files, so the rotation comes after line2 or line3.
                string[] old = File.ReadAllLines(log + "_old"), current = File.ReadAllLines(log);
                Assert.Equal(new[] { "line1", "line2" }, old.Where(l => l.StartsWith("line")).Take(2));
                Assert.StartsWith("--ログ収集終了(", old.Last());
                Assert.DoesNotContain("line1", current);
                Assert.Contains("line4", current);
            }
        }

        [Fact]
        public void Generation_backups_take_the_next_free_name()
        {
            using (var dir = new TempDir())
            {
                string log = dir.File("tool.log");
                // With generations on, each start moves the existing log aside. The second start
                // finds "first" and moves it to "_old". The third start finds "_old" taken and
                // uses "_old1".
                var generations = new common_file.Backup_Param { backup_flg = true, genaration_flg = true };
                foreach (string line in new[] { "first", "second", "third" })
                {
                    common_log.log_start(common_log.log_start_kind.start, log, System.Text.Encoding.UTF8, generations);
                    common_log.log_output(1, line);
                    common_log.log_end();
                }

                Assert.Contains("first", File.ReadAllLines(log + "_old"));
                Assert.Contains("second", File.ReadAllLines(log + "_old1"));
                Assert.Contains("third", File.ReadAllLines(log));
            }
        }

        [Fact]
        public void Move_of_a_missing_file_fails_and_keeps_the_destination()
        {
            using (var dir = new TempDir())
            {
                string dest = dir.File("dest.txt");
                File.WriteAllText(dest, "kept");
                bool move_err = false;
                // With the source missing and true as the third argument, the move returns false,
                // sets move_err and leaves the destination's content untouched.
                Assert.False(common_file.file_rename(dir.File("missing.txt"), dest, true, ref move_err));
                Assert.True(move_err);
                Assert.Equal("kept", File.ReadAllText(dest));
            }
        }
    }
}
