/*
 * Round-trips form control values and free-form values through common_save's settings text file.
 * set_control_setting registers controls and set_ather_setting records extra values, both into
 * static state. save_proc writes the registered values out, keeping the previous file as "_old"
 * and removing the temporary folder it is given. Reading back takes load_header, which settles the
 * path, encoding and versions, and then load_setthing, which fills the registered controls. The
 * static state is why the constructor calls Clear and why the test that changes a separator puts
 * it back.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace SelbeZa.Tests
{
    public class SaveTests
    {
        /// <summary>
        /// The form and control names form the keys in the file, as the "Form1.text1 = ..." lines
        /// checked later show.
        /// </summary>
        private readonly Form form = new Form { Name = "Form1" };
        private readonly TextBox text = new TextBox { Name = "text1" };
        private readonly CheckBox check = new CheckBox { Name = "check1", Text = "Auto" };
        private readonly RadioButton radio = new RadioButton { Name = "radio1" };
        private readonly NumericUpDown number = new NumericUpDown { Name = "num1", Maximum = 100 };
        private readonly ComboBox combo = new ComboBox { Name = "combo1" };
        private readonly ListBox list = new ListBox { Name = "list1" };
        private readonly ListView view = new ListView { Name = "view1", View = View.Details };

        public SaveTests()
        {
            common_save.Clear();
            combo.Items.AddRange(new object[] { "A", "B", "C" });
            view.Columns.Add("name");
            view.Columns.Add("size");
            form.Controls.AddRange(new Control[] { text, check, radio, number, combo, list, view });
        }

        private void register()
        {
            // Registers every test control in one go. The tests repeat this before each save and
            // before each load instead of relying on an earlier registration.
            foreach (Control c in new Control[] { text, check, radio, number, combo, list, view })
            {
                common_save.set_control_setting(c);
            }
        }

        [Fact]
        public void Registered_controls_and_extra_values_come_back_after_save_and_load()
        {
            using (var dir = new TempDir())
            {
                string path = dir.File("setting.txt");
                // The value contains " = ", the same text the file puts between key and value, yet
                // it must come back whole.
                text.Text = "hello = world";
                check.Checked = true;
                radio.Checked = true;
                number.Value = 42;
                combo.SelectedItem = "B";
                list.Items.AddRange(new object[] { "one", "two" });
                view.Items.Add(new ListViewItem(new[] { "a.txt", "1 KB" }) { Checked = true });
                register();
                common_save.set_ather_setting("Extra.value", "v1", "extra");
                // On failure, err_msg is shown as the assertion message.
                Assert.True(common_save.save_proc(path, null, null, false, dir.File("temp")), common_save.err_msg);

                // Every control is emptied so that only the load can restore the expected values.
                text.Text = string.Empty;
                check.Checked = radio.Checked = false;
                number.Value = 0;
                combo.SelectedIndex = -1;
                list.Items.Clear();
                view.Items.Clear();
                register();
                Encoding read_encode = null;
                float ver = 0, format_ver = 0;
                string check_time = null;
                // load_header may redirect path to a backup and sets the encoding and versions
                // that load_setthing then reads with. With false as the last argument, no question
                // is asked.
                Assert.True(common_save.load_header(ref path, null, ref read_encode, ref ver, ref check_time, ref format_ver, false));
                Assert.True(common_save.load_setthing(path, read_encode), common_save.err_msg);

                Assert.Equal("hello = world", text.Text);
                Assert.True(check.Checked);
                Assert.True(radio.Checked);
                Assert.Equal(42, number.Value);
                Assert.Equal("B", combo.SelectedItem);
                Assert.Equal(new[] { "one", "two" }, list.Items.Cast<string>());
                // Each sub-item of the list row and its checked state come back.
                Assert.Equal("a.txt|1 KB", string.Join("|", view.Items[0].SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text)));
                Assert.True(view.Items[0].Checked);
                Assert.Equal(new List<string> { "v1" }, common_save.get_ather_setting("Extra.value"));
                common_save.Clear();
            }
        }

        [Fact]
        public void Values_with_separators_and_line_breaks_come_back_once_when_loaded_over_the_same_items()
        {
            using (var dir = new TempDir())
            {
                string path = dir.File("setting.txt");
                // These values hold "|" and ">", the separators the file uses, and a line break,
                // all of which must survive the file format.
                var checks = new CheckedListBox { Name = "checks1" };
                var memo = new TextBox { Name = "memo1", Multiline = true, Text = "line1\r\nline2" };
                form.Controls.AddRange(new Control[] { checks, memo });
                list.Items.AddRange(new object[] { "plain", "a>b" });
                list.SelectedIndex = 1;
                checks.Items.Add("c|d", true);
                view.Items.Add(new ListViewItem(new[] { "p|q", "r>s" }));
                combo.Items.Add("m|n");
                combo.SelectedItem = "C";
                // The first pass registers and saves, and the second pass registers over the same
                // filled controls and loads. The checks below show that each list still holds its
                // items once, not twice.
                for (int i = 0; i < 2; i++)
                {
                    common_save.set_control_setting(list, null, null, null, true);
                    common_save.set_control_setting(combo, null, null, null, true);
                    foreach (Control c in new Control[] { checks, view, memo })
                    {
                        common_save.set_control_setting(c);
                    }
                    Assert.True(i == 0 ? common_save.save_proc(path, null, null, false, dir.File("temp")) : common_save.load_setthing(path, null), common_save.err_msg);
                }
                common_save.Clear();

                Assert.Equal(new[] { "plain", "a>b" }, list.Items.Cast<string>());
                Assert.Equal("a>b", list.SelectedItem);
                Assert.Equal(new[] { "c|d" }, checks.Items.Cast<string>());
                Assert.True(checks.GetItemChecked(0));
                // Joined with ">", "p|q>r>s" shows the two cells kept their own "|" and ">" inside
                // them.
                Assert.Equal("p|q>r>s", string.Join(">", view.Items.Cast<ListViewItem>().SelectMany(r => r.SubItems.Cast<ListViewItem.ListViewSubItem>()).Select(s => s.Text)));
                // The combo keeps its original "A", "B", "C" and gains the saved "m|n" exactly
                // once.
                Assert.Equal(new[] { "A", "B", "C", "m|n" }, combo.Items.Cast<string>());
                Assert.Equal("C", combo.SelectedItem);
                // The line break in the text survives, giving two lines.
                Assert.Equal(new[] { "line1", "line2" }, memo.Lines);
            }
        }

        [Fact]
        public void Save_over_an_existing_file_keeps_the_old_one_and_removes_the_temporary_folder()
        {
            using (var dir = new TempDir())
            {
                string path = dir.File("setting.txt"), temp = dir.File("temp");
                text.Text = "first";
                register();
                Assert.True(common_save.save_proc(path, null, null, false, temp));
                text.Text = "second";
                register();
                // The second save over an existing file renames the first one to path + "_old" and
                // then writes the new values.
                Assert.True(common_save.save_proc(path, null, null, false, temp));

                Assert.Contains("Form1.text1 = first", File.ReadAllLines(path + "_old"));
                Assert.Contains("Form1.text1 = second", File.ReadAllLines(path));
                Assert.False(Directory.Exists(temp));
            }
        }

        [Fact]
        public void Update_rewrites_registered_values_and_copies_the_other_lines()
        {
            using (var dir = new TempDir())
            {
                string path = dir.File("setting.txt"), temp = dir.File("temp");
                common_save.set_ather_setting("A", "a1", "a");
                common_save.set_ather_setting("B", "b1", "b");
                common_save.set_ather_setting("Other.x", "keepme", "other form");
                // update_proc rewrites the file with the current values: "A" changes to "a2", the
                // new "C" is added, and "B" and "Other.x" stay.
                Assert.True(common_save.save_proc(path, null, null, false, temp));

                common_save.set_ather_setting("A", "a2", "a");
                common_save.set_ather_setting("C", "c1", "new");
                Assert.True(common_save.update_proc(path, null, temp), common_save.err_msg);

                string[] lines = File.ReadAllLines(path);
                Assert.Contains("A = a2", lines);
                Assert.Contains("C = c1", lines);
                Assert.Contains("B = b1", lines);
                Assert.Contains("Other.x = keepme", lines);
                Assert.DoesNotContain("A = a1", lines);
            }
        }

        [Fact]
        public void Extra_value_comment_stays_the_same_through_load_and_save()
        {
            using (var dir = new TempDir())
            {
                string path = dir.File("setting.txt"), temp = dir.File("temp");
                // The comment is written as "// my note" on the line above the value. A load
                // followed by another save must leave that line exactly as it was.
                common_save.set_ather_setting("Other.x", "v", "my note");
                Assert.True(common_save.save_proc(path, null, null, false, temp));
                Assert.True(common_save.load_setthing(path, null));
                Assert.True(common_save.save_proc(path, null, null, false, temp));

                string[] lines = File.ReadAllLines(path);
                Assert.Equal("// my note", lines[System.Array.IndexOf(lines, "Other.x = v") - 1]);
            }
        }

        [Fact]
        public void Append_to_a_new_file_writes_the_header()
        {
            using (var dir = new TempDir())
            {
                string path = dir.File("setting.txt");
                common_save.set_ather_setting("A", "a1", "a");
                // With true as the fourth argument and no file yet, the save still writes a
                // header, which the following update_proc accepts.
                Assert.True(common_save.save_proc(path, null, null, true, dir.File("temp")));
                common_save.set_ather_setting("A", "a2", "a");
                Assert.True(common_save.update_proc(path, null, dir.File("temp")), common_save.err_msg);
                Assert.Contains("A = a2", File.ReadAllLines(path));
            }
        }

        [Fact]
        public void Save_refuses_equal_main_and_sub_separators()
        {
            using (var dir = new TempDir())
            {
                // This makes the main separator "|", which matches the sub separator. The save is
                // refused before any file is written, and finally restores ">" and clears the
                // static state.
                common_save.main_para_sep = "|";
                try
                {
                    register();
                    Assert.False(common_save.save_proc(dir.File("setting.txt"), null, null, false, dir.File("temp")));
                    Assert.Contains("セパレータがメインとサブで同じ", common_save.err_msg);
                    Assert.False(File.Exists(dir.File("setting.txt")));
                }
                finally
                {
                    common_save.main_para_sep = ">";
                    common_save.Clear();
                }
            }
        }

        [Fact]
        public void A_file_cut_short_falls_back_to_its_backup()
        {
            using (var dir = new TempDir())
            {
                string path = dir.File("setting.txt"), temp = dir.File("temp");
                // Two saves leave a good backup in "_old". Dropping the "$CONF_END$" line then
                // makes the main file end early.
                for (int i = 0; i < 2; i++)
                {
                    register();
                    Assert.True(common_save.save_proc(path, null, null, false, temp));
                }
                File.WriteAllLines(path, File.ReadAllLines(path).Where(l => l != "$CONF_END$"));

                string read_path = path;
                Encoding read_encode = null;
                float ver = 0, format_ver = 0;
                string check_time = null;
                Assert.True(common_save.load_header(ref read_path, null, ref read_encode, ref ver, ref check_time, ref format_ver, false));
                // The header check falls back to the backup and reports it through read_path.
                Assert.Equal(path + "_old", read_path);

                // Asked, the user declines the backup: the damaged file is not taken either.
                string asked_path = path;
                using (new MessageBoxAnswerer(DialogResult.Cancel))
                {
                    Assert.False(common_save.load_header(ref asked_path, null, ref read_encode, ref ver, ref check_time, ref format_ver, true));
                }
                // Declining leaves the path unchanged.
                Assert.Equal(path, asked_path);

                // A backup of an older format is not taken for the damaged file.
                File.WriteAllLines(read_path, File.ReadAllLines(read_path).Select(l => l.StartsWith("$SETTING_FORMAT_VER$") ? "$SETTING_FORMAT_VER$ = 3.00" : l));
                read_path = path;
                // With the backup's format version rewritten to 3.00, it is refused, the path
                // stays unchanged and err_msg names the version.
                Assert.False(common_save.load_header(ref read_path, null, ref read_encode, ref ver, ref check_time, ref format_ver, false));
                Assert.Equal(path, read_path);
                Assert.Contains("バージョンが確認できませんでした", common_save.err_msg);
                File.Delete(path + "_old");
                // With no backup left, the cut-short file itself fails, and err_msg reports that
                // the file could not be read to the end.
                Assert.False(common_save.load_header(ref path, null, ref read_encode, ref ver, ref check_time, ref format_ver, false));
                Assert.Contains("最後まで読み込めませんでした", common_save.err_msg);
            }
        }
    }
}
