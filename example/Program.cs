using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace SelbeZa.Example
{
    /// <summary>
    /// 例：ツールとしてライブラリを組み込んだ場合の呼び出し方
    /// </summary>
    static class Program
    {
        public const string tool_name = "SelbeZaExample";
        public const string version = "1.00";
        public static readonly string exe_dir = AppDomain.CurrentDomain.BaseDirectory;

        [STAThread]
        static void Main()
        {
            // 試供品チェック
            JALSAZO_Version.init_proc(exe_dir, tool_name, version, string.Empty, string.Empty, "2026/12/01", 100, 15, true, true, string.Empty);
            JALSAZO_Version.authentication_proc(common.decimal_string_to_float(version));
            if (!JALSAZO_Version.authentication_disp())
            {
                return;
            }
            JALSAZO_Version.un_auth_exec_check();

            common_log.log_output_flg = true;
            common_log.log_start(common_log.log_start_kind.start, common_path.common_dir_add(exe_dir, tool_name + ".log"));

            Application.Run(new MainForm());

            common_log.log_end();
        }
    }

    class MainForm : Form
    {
        private readonly string setting_path = common_path.common_dir_add(Program.exe_dir, Program.tool_name + "_setting.txt");
        private readonly TextBox textBox1 = new TextBox { Name = "textBox1", Location = new Point(10, 10), Width = 200 };
        private readonly GroupBox groupBox1 = new GroupBox { Name = "groupBox1", Text = "オプション", Location = new Point(220, 2), Size = new Size(150, 45) };
        private readonly CheckBox checkBox1 = new CheckBox { Name = "checkBox1", Text = "自動保存", Location = new Point(10, 18) };
        private readonly ComboBox comboBox1 = new ComboBox { Name = "comboBox1", Location = new Point(380, 10), DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly ListView listView1 = new ListView { Name = "listView1", Location = new Point(10, 55), Size = new Size(400, 150), View = View.Details, FullRowSelect = true, HideSelection = false };
        private readonly common_ListView.ListViewItemComparer comparer = new common_ListView.ListViewItemComparer();

        public MainForm()
        {
            Name = "MainForm";
            Text = Program.tool_name;
            ClientSize = new Size(520, 250);

            groupBox1.Controls.Add(checkBox1);
            comboBox1.Items.AddRange(new object[] { "小", "中", "大" });
            listView1.Columns.Add("名前", 140);
            listView1.Columns.Add("サイズ", 100);
            listView1.Columns.Add("更新日", 140);
            listView1.Items.Add(new ListViewItem(new[] { "report.txt", "1.5 KB", "2026/11/02 10:00" }));
            listView1.Items.Add(new ListViewItem(new[] { "photo.jpg", "2 MB", "2026/10/15 08:30" }));
            listView1.Items.Add(new ListViewItem(new[] { "notes.md", "900", "2026/12/01 21:45" }));
            comparer.ColumnModes = new[] {
                common_ListView.ListViewItemComparer.ComparerMode.String,
                common_ListView.ListViewItemComparer.ComparerMode.File_Size,
                common_ListView.ListViewItemComparer.ComparerMode.DateTime };
            listView1.ColumnClick += listView1_ColumnClick;
            new common_form.DAndDSizeChanger(listView1, listView1, common_form.Area_Kind.Right | common_form.Area_Kind.Bottom, 6, true);

            Button up = new Button { Text = "上へ", Location = new Point(420, 55) };
            Button down = new Button { Text = "下へ", Location = new Point(420, 85) };
            Button ver = new Button { Text = "バージョン", Location = new Point(420, 180) };
            // 並べ替え後は挿入のたびに並べ直されるため、移動の前に外す（次の列クリックで再設定）
            up.Click += (s, e) =>
            {
                listView1.ListViewItemSorter = null;
                common_log.log_output(1, "上へ：" + common_ListView.listView_order_up(listView1), true);
            };
            down.Click += (s, e) =>
            {
                listView1.ListViewItemSorter = null;
                common_log.log_output(1, "下へ：" + common_ListView.listView_order_down(listView1), true);
            };
            ver.Click += (s, e) =>
            {
                common_log.log_output(1, "バージョン画面", true);
                new JALSAZO_Version(null).ShowDialog(this);
            };

            Controls.AddRange(new Control[] { textBox1, groupBox1, comboBox1, listView1, up, down, ver });
            Load += MainForm_Load;
            FormClosing += MainForm_FormClosing;
        }

        private void register_controls()
        {
            common_save.set_control_setting(textBox1);
            common_save.set_control_setting(checkBox1);
            common_save.set_control_setting(comboBox1);
            common_save.set_control_setting(listView1);
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            if (File.Exists(setting_path))
            {
                register_controls();
                common_log.log_output(1, "設定読み込み：" + common_save.load_setthing(setting_path, null), true);
                common_save.Clear();
            }
        }

        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            register_controls();
            common_log.log_output(1, "設定保存：" + common_save.save_proc(setting_path), true);
        }

        private void listView1_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            comparer.Column = e.Column;
            listView1.ListViewItemSorter = comparer;
            listView1.Sort();
            common_log.log_output(1, "並べ替え：列" + e.Column + " " + comparer.Order, true);
        }
    }
}
