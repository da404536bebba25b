/*
 * Provides a version and license dialog for a Windows Forms tool, plus static routines for
 * license-file checks, trial-run tracking and update downloads. init_proc must run first because
 * it fills the static fields that everything else reads: root path, tool name, version, download
 * credentials and trial limits. authentication_proc looks for a per-tool key file, then a shared
 * key file. If neither validates, it tracks the trial through values under HKCU\Software\JALSAZO
 * and returns a bit set of auth_res flags, which it also stores in auth_kind for
 * authentication_disp to turn into a message. Form instances take a license key and write the key
 * file. They also fetch a version text with a credentialed WebClient, parse it into Update_Data
 * entries, and download a chosen file into the root path.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;

namespace SelbeZa
{
    /// <summary>
    /// The dialog instance handles license-key entry and update downloads. All license and trial
    /// state lives in static fields, so every instance and every static caller shares one state.
    /// </summary>
    public class JALSAZO_Version : Form
    {
        /// <summary>
        /// Record layout of a key file. licence_key_check_proc writes the fields, and
        /// authentication_proc reads them back in this order: kind and size as Int32, tool_name and
        /// date as length-prefixed strings, then size bytes of key holding the ASCII hex digest.
        /// </summary>
        [Serializable]
        public class auth_data
        {
            public int kind;
            public string tool_name;
            public string date;
            public int size;
            public byte[] key;
        }
        
        /// <summary>
        /// Key-file kinds: all (-1) marks the shared file, which must also carry all_tool as its
        /// name; only (0) marks a file for a single tool.
        /// </summary>
        private enum auth_file_kind
        {
            all = -1,
            only = 0,
        }

        /// <summary>
        /// Each value except ok is a separate bit, so several results can be OR'd into one int.
        /// authentication_disp walks bits 1 through 256 one at a time.
        /// </summary>
        private enum auth_res
        {
            ok = 0,
            file_err = 1,
            read_err = 2,
            auth_err = 4,
            count_over = 8,
            period_over = 16,
            count_excess = 32,
            period_excess = 64,
            unfair = 128,
            access_err = 256,
        }

        /// <summary>
        /// Invoked by licence_key_check_proc right after a valid key has been written, before the
        /// dialog closes.
        /// </summary>
        public delegate void auth_ack_Callback();
        //==================================================//
        //ファイル情報管理クラス
        private class Update_Data
        {
            /// <summary>
            /// Numeric form of version_str from get_version_float. Entries are compared, merged and
            /// filtered by this value, never by the text.
            /// </summary>
            public float version = 0; 
            public string version_str = string.Empty; 
            /// <summary>
            /// Empty by default; button92_Click refuses to download an entry whose name is still
            /// empty.
            /// </summary>
            public string file_name = string.Empty; 
            public string info_str = string.Empty;
        }
        //==================================================//
        //定数
        private const string download_url = "https://tools.example/download/";
        private const string mail_url = "http://contact.example/form/";
        private const string home_url = "http://tools.example/";
        private const string tool_url = "http://tools.example/pc/pc_tool.html";
        public const string test_mode_str = "（試供品モード）";
        /// <summary>
        /// The per-tool license file is tool_name plus this extension inside root_path.
        /// </summary>
        private const string extension_key = ".key";
        /// <summary>
        /// Name of the shared key file; authentication_proc reads it only when the per-tool file
        /// does not exist.
        /// </summary>
        private const string all_auth_file = "galrono.key";
        /// <summary>
        /// Name that the shared key file must contain in its tool_name field to be accepted.
        /// </summary>
        private const string all_tool = "galrono_all_tool";
        //==================================================//
        //変数
        public static string tool_name = string.Empty;//ツール名
        /// <summary>
        /// Used as the registry subkey under the tool name, hashed into the shared record name, and
        /// parsed as a float for version comparisons.
        /// </summary>
        public static string file_Version = string.Empty;//ツールバージョン
        private static string download_usr = string.Empty;
        private static string download_pass = string.Empty;
        private static string releace_date = string.Empty;

        /// <summary>
        /// Trial defaults of 100 runs and 15 days; init_proc overwrites both.
        /// </summary>
        private static int un_auth_exec_max = 100;
        private static int un_auth_days_max = 15;
        /// <summary>
        /// When false, the run-count limit is skipped in authentication_proc and its line is left
        /// out of the trial message.
        /// </summary>
        private static bool un_auth_count_flg = true;
        private static bool un_auth_date_flg = true;
        /// <summary>
        /// Directory for the key files and for downloaded files; combined with file names through
        /// common_path.common_dir_add.
        /// </summary>
        private static string root_path = string.Empty;

        //認証区分
        public static int auth_kind = -1;//認証エラー
        /// <summary>
        /// Tick text of the shared registry record's date. Once set, a later authentication_proc
        /// that finds a different date at the same version flags unfair.
        /// </summary>
        private static string check_time = string.Empty;

        //==================================================//
        //試供品
        public static bool auth_flg = false;//認証済みフラグ
        /// <summary>
        /// Loaded from count_a of the tool's registry record by authentication_proc; increased and
        /// saved back by un_auth_exec_check.
        /// </summary>
        public static int un_auth_exec_count = 0;
        /// <summary>
        /// Trial start written with DateTime.ToString() and read back with DateTime.Parse, so both
        /// sides depend on the current culture's date format.
        /// </summary>
        private static string un_auth_date = string.Empty;
        /// <summary>
        /// Starts false so the first un_auth_exec_check in a process always passes. It becomes true
        /// after that call, or when authentication_proc finds a limit exceeded twice over, and from
        /// then on the run limit is enforced.
        /// </summary>
        private static bool un_auth_exec_flg = false;
        //==================================================//
        private JALSAZO_Version.auth_ack_Callback auth_ack = null;
        /// <summary>
        /// Created in the constructor with the download credentials; used for both the version text
        /// and the file download.
        /// </summary>
        public System.Net.WebClient downloadClient;
        //==================================================//
        //コントロール
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox groupBox95;
        private System.Windows.Forms.TextBox textBox95;
        private System.Windows.Forms.LinkLabel linkLabel94;
        private System.Windows.Forms.LinkLabel linkLabel93;
        private System.Windows.Forms.GroupBox groupBox94;
        private System.Windows.Forms.TextBox textBox94;
        private System.Windows.Forms.GroupBox groupBox93;
        private System.Windows.Forms.TextBox textBox93;
        private System.Windows.Forms.LinkLabel linkLabel92;
        private System.Windows.Forms.GroupBox groupBox92;
        private System.Windows.Forms.TextBox textBox91;
        private System.Windows.Forms.Button button91;
        private System.Windows.Forms.TextBox textBox92;
        private System.Windows.Forms.GroupBox groupBox91;
        private System.Windows.Forms.Label label91;
        private System.Windows.Forms.Label label92;
        private System.Windows.Forms.Button button99;
        private System.Windows.Forms.Button button92;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Label label94;
        private System.Windows.Forms.Label label93;
        //==================================================//

        public static void init_proc(string r_path, string toolname, string version, string user_name, string password, string releace, int exec_max, int exec_day,
            bool count_check, bool date_check, string check_time)
        {
            // Must be called before authentication_proc and before the form is built, because both
            // read these fields. Nothing here is validated; empty strings simply flow into paths,
            // hashes and registry keys.
            root_path = r_path;
            tool_name = toolname;
            file_Version = version;
            download_usr = user_name;
            download_pass = password;
            releace_date = releace;

            un_auth_exec_max = exec_max;
            un_auth_days_max = exec_day;
            un_auth_count_flg = count_check;
            un_auth_date_flg = date_check;

            // The parameter has the same name as the static field, so the field is qualified with
            // the class name.
            JALSAZO_Version.check_time = check_time;
        }

        /// <summary>
        /// Returns check_time as last set by init_proc or authentication_proc.
        /// </summary>
        public static string get_check_time()
        {
            return check_time;
        }

        public JALSAZO_Version(auth_ack_Callback callback)
        {
            // Stored before the controls are built; only licence_key_check_proc reads it.
            auth_ack = callback;

            // Must come before the label assignments below, since it creates the controls they
            // write to.
            InitializeComponent();

            //認証済みの場合、
            if (auth_flg)
            {
                label93.Text = file_Version;
            }
            else
            {
                // An unauthenticated run shows the version with the trial-mode suffix appended.
                label93.Text = file_Version + test_mode_str;
            }
            label94.Text = releace_date;
            linkLabel92.Text = mail_url;
            linkLabel93.Text = home_url;
            linkLabel94.Text = tool_url;

            // Once authenticated, key entry is locked and the button reads as already registered.
            if (auth_flg)
            {
                button1.Text = "認証済み";
                button1.Enabled = false;
                textBox1.Enabled = false;
            }

            // Always null for a freshly built instance, so each dialog gets its own client using
            // the credentials from init_proc.
            if (downloadClient == null)
            {
                downloadClient = new System.Net.WebClient();
                downloadClient.Credentials = new System.Net.NetworkCredential(download_usr, download_pass);
            }
        }

        //==================================================//
        //試供品対応
        public static bool un_auth_exec_check()
        {
            // Counts one trial run and reports whether it may proceed; always true once auth_flg
            // is set. Example with max 100 and a stored count of 100: the first call in a process
            // sees the flag false, raises the count to 101 and saves it. A second call then finds
            // 100 <= 101, shows the limit message and returns false.
            bool ret = true;
            //認証済みフラグがない場合、
            if (!auth_flg)
            {
                //制限回数を越えている場合
                if (un_auth_exec_flg && un_auth_exec_max <= un_auth_exec_count)
                {
                    // 試供品ユーザーへメッセージ送信
                    System.Windows.Forms.MessageBox.Show("既定の実行回数に達しました。" + "\n"
                                                        +"試供品をお試し頂きありがとうございました。" + "\n"
                                                        +"今後は起動後1回のみ実行可能です。" + "\n"
                                                        +"\n"
                                                        + "継続使用する場合、ライセンスを購入し、認証操作を行ってください。" + "\n"
                                                        + "認証はバージョン画面から行えます。", "試供品", MessageBoxButtons.OK);
                    ret = false;
                }
                else
                {
                    un_auth_exec_count++;
                    // The empty string leaves the stored start date untouched. count_b of the tool
                    // record is rewritten as 0.
                    reg_set(tool_name, file_Version, string.Empty, un_auth_exec_count, 0);
                }
                un_auth_exec_flg = true;
            }
            return ret;
        }


        //レジストリ保存
        public static bool reg_set(string sub, string ver, string str, int count_a, int count_b)
        {
            // Creates or opens HKCU\Software\JALSAZO\sub\ver for writing and stores the counts as
            // integer values. The date is written only when str is non-empty. Failures are
            // rethrown, so whenever this returns it returns true; the finally block still closes
            // the key.
            Microsoft.Win32.RegistryKey reg = null;
            bool ret = false;
            try
            {
                reg = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\JALSAZO\" + sub + @"\" + ver);
                if (str != string.Empty)
                {
                    reg.SetValue("date", str);
                }
                reg.SetValue("count_a", count_a);
                reg.SetValue("count_b", count_b);
                ret = true;
            }
            catch
            {
                throw;
            }
            finally
            {
                if (reg != null)
                {
                    reg.Close();
                }
            }

            return ret;
        }

        //レジストリ取得
        public static bool reg_get(string sub, string ver, ref string str, ref int count_a, ref int count_b)
        {
            // Reads the values written by reg_set. Returns false if the key is missing or has no
            // date value. A count is copied only when present, so a missing one keeps the caller's
            // value. A value of another type makes the cast throw, and the exception is rethrown
            // to the caller.
            Microsoft.Win32.RegistryKey reg = null;
            bool ret = false;
            try
            {
                reg = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\JALSAZO\" + sub + @"\" + ver, false);
                if (reg == null)
                {
                    // Early returns still pass through the finally block, which closes the key
                    // when it was opened.
                    return false;
                }
                if (reg.GetValue("date") == null)
                {
                    return false;
                }
                str = (string)reg.GetValue("date");
                if (reg.GetValue("count_a") != null)
                {
                    count_a = (int)reg.GetValue("count_a");
                }
                if (reg.GetValue("count_b") != null)
                {
                    count_b = (int)reg.GetValue("count_b");
                }
                ret = true;
            }
            catch
            {
                throw;
            }
            finally
            {
                if (reg != null)
                {
                    reg.Close();
                }
            }
            return ret;
        }

        //レジストリ削除
        public static bool reg_delete(string sub, string ver)
        {
            // Deletes only the leaf key sub\ver, leaving other versions and tools in place. A
            // missing JALSAZO key counts as success. Errors from DeleteSubKey, such as a missing
            // leaf, are rethrown.
            Microsoft.Win32.RegistryKey reg = null;
            bool ret = false;
            try
            {
                reg = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\JALSAZO", true);
                if (reg == null)
                {
                    return true;
                }
                reg.DeleteSubKey(sub + @"\" + ver);
                ret = true;
            }
            catch
            {
                throw;
            }
            finally
            {
                if (reg != null)
                {
                    reg.Close();
                }
            }
            return ret;
        }


        //ライセンス認証/チェック
        public static int authentication_proc(float read_file_ver)
        {
            //==================================================//
            int ret = (int)(auth_res.auth_err);
            // Returns 0 when a key file validates; otherwise returns auth_res bits. ret starts
            // with auth_err set, so an unreadable or mismatched file leaves at least that bit on.
            string read_key = string.Empty;
            auth_data read_data;
            // The per-tool file takes priority. The shared file is consulted only when the
            // per-tool file is absent, not when it is present but invalid.
            string license_file = common_path.common_dir_add(root_path, tool_name + extension_key);
            string common_auth_file = common_path.common_dir_add(root_path, all_auth_file);

            if (System.IO.File.Exists(license_file))
            {
                try
                {
                    System.IO.FileStream fs = new System.IO.FileStream(license_file, System.IO.FileMode.Open);
                    System.IO.BinaryReader br = new System.IO.BinaryReader(fs);
                    read_data = new auth_data();
                    try
                    {
                        // Field order must match the writes in licence_key_check_proc. A short
                        // file throws here, and its bit is recorded.
                        read_data.kind = br.ReadInt32();
                        read_data.tool_name = br.ReadString();
                        read_data.date = br.ReadString();
                        read_data.size = br.ReadInt32();
                        read_data.key = br.ReadBytes(read_data.size);
                    }
                    catch
                    {
                        ret |= (int)(auth_res.read_err);
                    }
                    br.Close();
                    read_key = System.Text.Encoding.ASCII.GetString(read_data.key);
                    //認証キーが一致しているかどうか
                    if ((read_data.kind == (int)auth_file_kind.only) &&
                        (tool_name.Equals(read_data.tool_name)) &&
                        (read_key.Equals(auth_key_make(tool_name + home_url))))
                    {
                        // Clears every bit, including the initial auth_err and any read error.
                        ret = 0;
                    }
                    fs.Close();
                }
                catch
                {
                    ret |= (int)auth_res.read_err;
                }
            }
            //全ツール対応ライセンスファイルがあった場合
            else if (System.IO.File.Exists(common_auth_file))
            {
                try
                {
                    // The shared file is read the same way. Its key is the digest of home_url
                    // alone, with no tool name in it, so one file serves every tool.
                    System.IO.FileStream fs = new System.IO.FileStream(common_auth_file, System.IO.FileMode.Open);
                    System.IO.BinaryReader br = new System.IO.BinaryReader(fs);
                    read_data = new auth_data();
                    try
                    {
                        read_data.kind = br.ReadInt32();
                        read_data.tool_name = br.ReadString();
                        read_data.date = br.ReadString();
                        read_data.size = br.ReadInt32();
                        read_data.key = br.ReadBytes(read_data.size);
                    }
                    catch
                    {
                        ret |= (int)(auth_res.read_err);
                    }
                    br.Close();
                    read_key = System.Text.Encoding.ASCII.GetString(read_data.key);
                    //認証キーが一致しているかどうか
                    if (read_data.kind == (int)auth_file_kind.all &&
                        all_tool.Equals(read_data.tool_name) &&
                        (read_key.Equals(auth_key_make(home_url))))
                    {
                        ret = 0;
                    }
                    fs.Close();
                }
                catch
                {
                    ret |= (int)auth_res.read_err;
                }
            }
            else
            {
                // Reached when neither file exists; ret already holds auth_err, so the value does
                // not change.
                ret |= (int)(auth_res.auth_err);
            }

            //認証されていない場合
            if (ret != 0)
            {
                // Trial bookkeeping uses two registry records: one under the tool name and
                // version, and a shared one named chk_name. Each lets tampering with the other be
                // detected.
                string auth_date = string.Empty;
                int auth_count_a = 0;
                int auth_count_b = 0;
                int un_auth_count_b = 0;
                try
                {
                    // A 20-character record name taken from positions 10 through 29 of the
                    // 32-character hex digest of download_usr + file_Version, so every version
                    // gets its own shared record.
                    string chk_name = auth_key_make(download_usr + file_Version).Substring(10, 20);

                    // A tool record exists, meaning a trial is under way. Its start date and run
                    // count are loaded straight into the static trial fields.
                    if (reg_get(tool_name, file_Version, ref un_auth_date, ref un_auth_exec_count, ref un_auth_count_b))
                    {
                        // The tool record has no matching shared record, which is treated as
                        // unfair.
                        if (reg_get("common\\", chk_name, ref auth_date, ref auth_count_a, ref auth_count_b))
                        {
                            //起動制限
                            //試供品情報が取得出来た場合、書かれている起動日と一致しているかどうか
                            if ((un_auth_count_flg && (auth_count_a != -1) && (un_auth_exec_count < un_auth_exec_max || auth_count_a > un_auth_exec_max))
                            || !(new DateTime(long.Parse(auth_date))).ToString().Equals(un_auth_date))
                            {
                                ret |= (int)auth_res.unfair;
                            }
                            else if (check_time == string.Empty)
                            {
                                check_time = auth_date;
                            }
                            else if (!check_time.Equals(auth_date))
                            {
                                // At the same version, a changed date means the records were
                                // recreated, so it is flagged. With a different read_file_ver, the
                                // new date is accepted.
                                if (read_file_ver == common.decimal_string_to_float(file_Version))
                                {
                                    ret |= (int)auth_res.unfair;
                                }
                                else
                                {
                                    check_time = auth_date;
                                }
                            }
                        }
                        else
                        {
                            ret |= (int)auth_res.unfair;
                        }
                    }
                    else
                    {
                        // No tool record exists. This is a first run, unless the shared record
                        // survived.
                        DateTime now = System.DateTime.Now;
                        //レジストリがあるかどうか
                        if (reg_get("common", chk_name, ref auth_date, ref auth_count_a, ref auth_count_b))
                        {//レジストリが存在する場合
                            // The shared record exists but the tool record is gone, so the tool
                            // record was removed, and the run is flagged.
                            ret |= (int)auth_res.unfair;
                        }
                        else
                        {
                            // Starts the trial. The tool record stores the start date as text with
                            // counts 0; the shared record stores the same instant as ticks with -1
                            // counts as untouched markers.
                            reg_set(tool_name, file_Version, now.ToString(), 0, 0);
                            reg_set("common", chk_name, now.Ticks.ToString(), -1, -1);
                            un_auth_date = now.ToString();
                            check_time = now.Ticks.ToString();
                        }
                    }

                    // Limits are evaluated only when no tampering was found; an unfair result
                    // skips them.
                    if ((ret & (int)auth_res.unfair) == 0)
                    {
                        // Re-reads the shared record so the counts incremented below start from
                        // the latest saved values.
                        if (reg_get("common", chk_name, ref auth_date, ref auth_count_a, ref auth_count_b))
                        {
                            if (un_auth_count_flg)
                            {
                                // At or over the limit, each check raises the shared count_a and
                                // saves it; the empty date string keeps the stored ticks.
                                if (un_auth_exec_count >= un_auth_exec_max)
                                {
                                    reg_set("common", chk_name, string.Empty, ++auth_count_a, auth_count_b);
                                    // Example with max 100: a count of 150 gives count_over, and
                                    // 200 or more gives count_excess. Setting un_auth_exec_flg
                                    // makes un_auth_exec_check refuse even the first run of a
                                    // process.
                                    if (un_auth_count_flg && un_auth_exec_count >= un_auth_exec_max * 2)
                                    {
                                        ret |= (int)(auth_res.count_excess);
                                        un_auth_exec_flg = true;
                                    }
                                    else
                                    {
                                        ret |= (int)(auth_res.count_over);
                                    }
                                }
                            }
                            //起動日時チェック
                            if (un_auth_date_flg)
                            {
                                //起動日時チェック
                                if ((System.DateTime.Parse(un_auth_date)).AddDays(un_auth_days_max) < System.DateTime.Now)
                                {
                                    reg_set("common", chk_name, string.Empty, auth_count_a, ++auth_count_b);
                                    //起動日時チェック
                                    if (un_auth_date_flg)
                                    {
                                        if ((System.DateTime.Parse(un_auth_date)).AddDays(un_auth_days_max * 2) < System.DateTime.Now)
                                        {
                                            ret |= (int)(auth_res.period_excess);
                                            un_auth_exec_flg = true;
                                        }
                                        else
                                        {
                                            ret |= (int)(auth_res.period_over);
                                        }
                                    }
                                }
                            }
                        }
                        //取得出来ないのはおかしい
                        else
                        {
                            ret |= (int)auth_res.unfair;
                        }
                    }
                }
                catch
                {
                    // Any registry, parse or format failure in the trial path is reported as
                    // access_err; it is OR'd with the bits already set.
                    ret |= (int)auth_res.access_err;
                }
            }
            //認証済み
            else
            {
                // Only a validated key file sets this; the trial path never does.
                auth_flg = true;
            }

            // Kept so the parameterless authentication_disp overload can show the last result.
            auth_kind = ret;

            return ret;
        }

        //==================================================//
        //認証不明の場合、試供品情報を表示を行う。
        public static bool authentication_disp() { return authentication_disp(auth_kind); }
        /// <summary>
        /// Does nothing and returns true for 0. Otherwise it builds one message from the set bits,
        /// shows it, and returns false when any of bits 32, 64, 128 or 256 is set.
        /// </summary>
        public static bool authentication_disp(int kind)
        {
            bool ret = true;

            if (kind != 0)
            {
                string mes_str = "試供品として動作します。";

                // The enum has 10 values, so cnt runs 0 to 8 and chk covers 1 through 256,
                // skipping ok. Bits are handled in ascending order. Later serious bits replace the
                // text instead of appending: with 8|128 set, only the unfair text and the footer
                // remain.
                for (int i = System.Enum.GetValues(typeof(auth_res)).Length, cnt = 0; cnt < i - 1; cnt++)
                {
                    int chk = 1 << cnt;
                    switch (kind & (chk))
                    {
                        case 1:
                            mes_str += "\n\n認証ファイルが正しくありません。"
                                    + "\n再度バージョン画面からライセンスキーを入力してください。";
                            break;
                        case 2:
                            mes_str += "\n\n認証ファイルの読み込みに失敗しました。"
                                    + "\nファイルを確認してください。"
                                    + "\nまた、再度バージョン画面からライセンスキーを入力していただくことで、正規品としてご利用頂けます。";
                            break;
                        case 4:
                            // The general trial notice is skipped when a limit or unfair bit
                            // explains the state more precisely.
                            if ((kind & (int)(auth_res.count_over)) != 0 || (kind & (int)(auth_res.period_over)) != 0
                                || (kind & (int)(auth_res.count_excess)) != 0 || (kind & (int)(auth_res.period_excess)) != 0
                                || (kind & (int)(auth_res.unfair)) != 0)
                            {
                                break;
                            }
                            mes_str += "\n\nこのバージョンでは、全機能が解放されおりますが、";
                            if (un_auth_count_flg)
                            {
                                // Example: max 100 and count 40 show 60 remaining runs.
                                mes_str += "\n\t実行回数制限があります。（残り："
                                            + (un_auth_exec_max - un_auth_exec_count).ToString()
                                            + "回）";
                            }
                            if (un_auth_date_flg)
                            {
                                // TimeSpan.Days drops the fraction, so 2.9 days left shows as 2
                                // and an expired period shows 0 or a negative number.
                                mes_str += "\n\t試用期限があります。（残り："
                                        + ((System.DateTime.Parse(un_auth_date)).AddDays(un_auth_days_max) - System.DateTime.Now).Days.ToString()
                                        + "日）";
                            }
                            mes_str += "\n\nなお、不正使用の検知ロジックを盛り込んでおります。"
                                     + "\n継続してご使用する場合、ライセンス認証をお願いいたします。";
                            break;
                        case 8:
                            mes_str += "\n\n実行回数制限があり、すでに超過しております。"
                                     + "\nご使用を継続する場合、ライセンス認証をお願いいたします。"
                                     + "\n（実行回数超過（1回のみ実行可））"
                                     + "\n";
                            break;
                        case 16:
                            mes_str += "\n\n試用期限があり、すでに超過しております。"
                                     + "\nご使用を継続する場合、ライセンス認証をお願いいたします。";
                            break;
                        case 32:
                            mes_str = "実行回数が大幅に超過した為、これ以上実行できません。" + "\n"
                                     + "ご使用を継続する場合、ライセンス認証をお願いいたします。";
                            ret = false;
                            break;
                        case 64:
                            mes_str = "試用期限が大幅に超過した為、これ以上実行できません。" + "\n"
                                     + "ご使用を継続する場合、ライセンス認証をお願いいたします。";
                            ret = false;
                            break;
                        case 128:
                            mes_str = "不正使用が確認されました。" + "\n"
                                     + "一週間以内に、ライセンス認証をお願いいたします。" + "\n"
                                     + "\n"
                                     + "ライセンス認証いただけない場合、法的措置を取らせて頂くことがあります。" + "\n"
                                     + "ご了承ください。";
                            ret = false;
                            break;
                        case 256:
                            mes_str = "この環境では試供品は使用できません。";
                            ret = false;
                            break;
                        default:
                            break;
                    }
                }
                // The footer is appended after the loop, so it follows even the texts that
                // replaced the message.
                mes_str += "\n\nバージョン画面からライセンスキーを入力することで、正規品として動作します。"
                         + "\n\n"
                         + "ライセンスキーの購入は、Vectorまたは当店ホームページから行えます。"
                         + "\nホームページ情報はバージョン画面に記載されております。";
                MessageBox.Show(mes_str, "試供品", MessageBoxButtons.OK);
            }
            return ret;
        }


        /// <summary>
        /// Accepts the exact lowercase hex digest of tool_name + tool_url, or of tool_url alone,
        /// with no trimming or case folding. On a match it writes the per-tool key file holding the
        /// digest of tool_name + home_url, which is what authentication_proc checks, not the text
        /// the user entered.
        /// </summary>
        private void licence_key_check_proc(string key)
        {
            if (key.Equals(auth_key_make(tool_name + tool_url))
                || key.Equals(auth_key_make( tool_url)))
            {
                string licence_file = common_path.common_dir_add(root_path, tool_name + extension_key);
                try
                {
                    auth_data write_data = new auth_data();
                    write_data.kind = (int)auth_file_kind.only;
                    write_data.tool_name = tool_name;
                    write_data.date = System.DateTime.Now.ToString();
                    write_data.key = System.Text.Encoding.ASCII.GetBytes(auth_key_make(tool_name + home_url));
                    write_data.size = write_data.key.Length;
                    // FileMode.Create replaces any existing key file; writes follow the field
                    // order that authentication_proc reads.
                    System.IO.FileStream fs = new System.IO.FileStream(licence_file, System.IO.FileMode.Create);
                    System.IO.BinaryWriter br = new System.IO.BinaryWriter(fs);
                    br.Write(write_data.kind);
                    br.Write(write_data.tool_name);
                    br.Write(write_data.date);
                    br.Write(write_data.size);
                    br.Write(write_data.key);
                    br.Close();
                    fs.Close();

                }
                catch
                {
                    // On a write failure auth_flg stays false and the callback is not run.
                    MessageBox.Show("認証ファイルの書き込みに失敗しました。", "ライセンス認証");
                    return;
                }
                auth_flg = true;

                if (auth_ack != null)
                {
                    // The caller is notified while the dialog is still open; Close and the
                    // confirmation message come after.
                    auth_ack();
                }

                Close();

                MessageBox.Show("認証が完了しました。" + "\n" + "全機能が解放されます。", "ライセンス認証");
            }
            else

            {
                MessageBox.Show("認証が失敗しました。" + "\n" + "ライセンスキーをご確認ください。", "ライセンス認証");
            }
        }

        /// <summary>
        /// Builds the UTF-8 bytes of s, hashes them with MD5 and renders the 16-byte result as 32
        /// lowercase hex characters, two per byte, so 0x0A becomes "0a". Every key comparison in
        /// this class uses this function on both sides.
        /// </summary>
        public static string auth_key_make(string s)
        {
            byte[] ba = System.Text.Encoding.UTF8.GetBytes(s);
            System.Security.Cryptography.MD5CryptoServiceProvider md5 =
                new System.Security.Cryptography.MD5CryptoServiceProvider();
            byte[] bs = md5.ComputeHash(ba);
            md5.Clear();

            System.Text.StringBuilder result = new System.Text.StringBuilder();
            foreach (byte b in bs)
            {
                result.Append(b.ToString("x2"));
            }
            return result.ToString();
        }

        private void button91_Click(object sender, EventArgs e)
        {
            // The request is synchronous, so the button stays disabled until it returns. On
            // failure the box shows the "未取得" default set by get_update_data.
            button91.Enabled = false;
            List<Update_Data> data_list;
            string disp_ver;
            bool up_dt;
            get_update_data(out disp_ver,out data_list, out up_dt);
            textBox92.Text = disp_ver;
            //==================================================//
            if (data_list != null)
            {
                data_list.Clear();
                data_list = null;
            }
            //==================================================//
            button91.Enabled = true;
        }

        /// <summary>
        /// Lets the user pick an update and downloads it into root_path. retry_flg set to true
        /// means the user has already confirmed, so the final confirmation dialog is skipped. The
        /// finally block re-enables the button and clears the list on every exit path, including
        /// early returns.
        /// </summary>
        private void button92_Click(object sender, EventArgs e)
        {
            bool retry_flg = false;
            button92.Enabled = false;
            //==================================================//
            Update_Data get_data = null;
            //==================================================//
            List<Update_Data> data_list = null;
            try
            {
                //==================================================//
                string disp_ver;
                bool up_flg;
                if (!get_update_data(out disp_ver, out data_list, out up_flg))
                {
                    return;
                }
                textBox92.Text = disp_ver;
                // バージョンのチェック
                if(!retry_flg)
                {
                    // No newer version: the list then holds only the highest version that is not
                    // newer, which the user may download again.
                    if (!up_flg)
                    {
                        if (DialogResult.No == MessageBox.Show("すでに最新のバージョンが使用されています。再度ダウンロードしますか？", "ダウンロード"
                        , MessageBoxButtons.YesNo))
                        {
                            button92.Enabled = true;
                            return;
                        }
                        retry_flg = true;
                        get_data = data_list[0];
                    }
                    else if (data_list.Count == 1)
                    {
                        get_data = data_list[0];
                        float now_ver = get_version_float(file_Version);
                        // Only a change in the integer part (the major number), such as 1.9 to
                        // 2.0, triggers the compatibility warning; a minor update falls through to
                        // the ordinary confirmation below.
                        if((int)get_data.version > (int)now_ver)
                        {
                            var result = MessageBox.Show("大幅な改修を行っており、動作環境が変わっておりますので、ご使用の環境で動作しなくなる場合があります。"
                                                        + "\n" + "説明文を読んでからダウンロードしてください。"
                                                        + "\n" + "\n以下のファイルをダウンロードしますか？"
                                                        + "\n" + "\n【バージョン】" + get_data.version_str
                                                        + "\n【ファイル名】" + get_data.file_name
                                                        + "\n【説明】" + "\n" + get_data.info_str
                                                        , "ダウンロード", MessageBoxButtons.OKCancel);
                            if (DialogResult.OK == result)
                            {
                                retry_flg = true;
                            }
                            else
                            {
                                return;
                            }
                        }
                    }
                    else
                    {
                        MessageBox.Show("アップデート可能な" + data_list.Count.ToString() + "つのバージョンが存在します。"
                                        + "\n" + "大幅な改修を行っており、動作環境が変わっておりますので、ご使用の環境で動作しなくなる場合があります。"
                                        + "\n" + "説明文を読んで必要なバージョンをダウンロードしてください。"
                                        + "\n\n" + "なお、最新バージョンから表示されます。"
                                        , "ダウンロード", MessageBoxButtons.OK);

                        // Each entry is offered from the end of the list backward. Yes picks it,
                        // No moves on, and Cancel aborts. If every entry gets No, get_data stays
                        // null and the handler returns.
                        for(int i = data_list.Count - 1; i >= 0 ; i--)
                        {
                            var d_item = data_list[i];
                            var result = MessageBox.Show("以下のファイルをダウンロードしますか？"
                                            + "\n" + "\n【バージョン】" + d_item.version_str
                                            + "\n【ファイル名】" + d_item.file_name
                                            + "\n【説明】" + "\n" + d_item.info_str
                                            , "ダウンロード", MessageBoxButtons.YesNoCancel);
                            if (DialogResult.Yes == result)
                            {
                                get_data = d_item;
                                retry_flg = true;
                                break;
                            }
                            else if(DialogResult.No != result)
                            {
                                return;
                            }
                        }
                    }
                }

                if(get_data == null)
                {
                    return;
                }
                if(string.IsNullOrEmpty(get_data.file_name))
                {
                    MessageBox.Show(get_data.version_str + "のファイル名が取得できませんでした。"
                                    + "\n" + "不具合の内容をSample Worksへご連絡ください。"
                                    , "ダウンロード", MessageBoxButtons.YesNoCancel);
                    return;
                }
                //==================================================//
                string info;
                string filename = get_data.file_name;
                // Invalid file-name characters include path separators, and "." and ".." are
                // refused. This keeps the download path a plain file inside root_path.
                if (filename.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) >= 0
                    || filename == "." || filename == "..")
                {
                    MessageBox.Show(get_data.version_str + "のファイル名が正しくありません。"
                                    + "\n" + "不具合の内容をSample Worksへご連絡ください。"
                                    , "ダウンロード", MessageBoxButtons.OK);
                    return;
                }
                string disp_path = common_path.common_dir_add(root_path, filename);
                // DLファイルがあった場合
                if (System.IO.File.Exists(disp_path))
                {
                    info = "ダウンロードファイルと同名のファイルがあります。上書きしてよろしいですか？"
                            + "\n" + "（ダウンロードファイル「" + filename + "」は実行ファイルと同じディレクトリに作成されます）";
                    // An existing file always forces the overwrite confirmation, even after the
                    // user already chose the version.
                    retry_flg = false;
                }
                else
                {
                    info = "ダウンロードを開始します。よろしいですか？"
                            + "\n" + "（ダウンロードファイル「" + filename + "」は実行ファイルと同じディレクトリに作成されます。"
                            + "\n" + "ダウンロード完了のダイアログが出るまでプログラムは終了しないでください。）";
                }
                //==================================================//
                if (retry_flg || DialogResult.Yes == MessageBox.Show(info, "ダウンロード", MessageBoxButtons.YesNo))
                {
                    try
                    {
                        // The file URL is built the same way as the version text: download_url,
                        // the tool name, then the file name.
                        System.Uri dl_uri = new Uri(download_url + tool_name + "/" + filename);
                        // Blocks the UI thread until the transfer ends, and overwrites any file at
                        // disp_path.
                        downloadClient.DownloadFile(dl_uri, disp_path);
                        MessageBox.Show("ダウンロード完了", "ダウンロード", MessageBoxButtons.OK);
                    }
                    catch
                    {
                        MessageBox.Show("ダウンロード失敗に失敗しました。ネットワーク環境が整っていない、もしくは、ファイルの保存に失敗しました。",
                                        "ダウンロード", MessageBoxButtons.OK);
                    }
                }
            }
            finally
            {
                button92.Enabled = true;
                //==================================================//
                if (data_list != null)
                {
                    data_list.Clear();
                    data_list = null;
                }
            }
        }
        /// <summary>
        /// Returns false if the version text cannot be fetched or parsing throws. On success,
        /// data_list holds the entries newer than file_Version, or only the highest older one, and
        /// update_flg says whether any newer entry exists. disp_ver holds the highest version seen.
        /// </summary>
        private bool get_update_data(out string disp_ver, out List<Update_Data> data_list, out bool update_flg)
        {
            bool ret = false;
            string version_text = string.Empty;
            disp_ver = "未取得";
            //==================================================//
            data_list = null;
            update_flg = false;
            //==================================================//
            try
            {
                // The version text lives at download_url/tool_name/tool_name_version.txt.
                System.Uri dl_ver_single = new Uri(download_url + tool_name + "/" + tool_name + "_version.txt");
                version_text = downloadClient.DownloadString(dl_ver_single);
            }
            catch
            {
                MessageBox.Show("バージョン情報の取得に失敗しました。ネットワーク環境が整っていない可能性があります。"
                                , "バージョン情報の取得", MessageBoxButtons.OK);
                return false;
            }
            //==================================================//
            data_list = new List<Update_Data>();
            //==================================================//
            Update_Data read_data = null;

            bool name_read = true;
            string rest_text = version_text;
            // Splits on "\n" one line at a time; a trailing "\r" is removed later by the Trim in
            // get_data_param.
            while (!string.IsNullOrEmpty(rest_text))
            {
                string param;
                string value;
                int index;
                if (-1 != (index = rest_text.IndexOf("\n")))
                {
                    param = rest_text.Substring(0, index);
                    rest_text = rest_text.Substring(index + 1);
                }
                else
                {
                    param = rest_text;
                    rest_text = string.Empty;
                }

                if(param == string.Empty)
                {
                    continue;
                }

                // Keys are matched case-insensitively anywhere in the line, tried in the order
                // version:, file:, info:. Example: "Version: 1.2", "File: t_1.2.zip", "Info:
                // fixes" build one entry for version 1.2.
                if (-1 != (index = param.ToLower().IndexOf("version:")))
                {
                    value = get_data_param(param);
                    if (string.IsNullOrEmpty(value))
                    {
                        MessageBox.Show("バージョン情報の解析に失敗：" + param);
                        continue;
                    }
                    try
                    {
                        float ver = get_version_float(value);

                        if (read_data != null)
                        {
                            // A new version number closes the current entry. If a listed entry
                            // already has this number, it is reopened so later File and Info lines
                            // go to it; otherwise a new entry starts.
                            if (read_data.version != ver)
                            {
                                data_list.Add(read_data);
                                read_data = null;
                                foreach (Update_Data scan_data in data_list)
                                {
                                    if (scan_data.version == ver)
                                    {
                                        read_data = scan_data;
                                        break;
                                    }
                                }
                                if (read_data == null)
                                {
                                    read_data = new Update_Data();
                                }
                            }
                        }
                        else
                        {
                            read_data = new Update_Data();
                        }
                        read_data.version = ver;
                        read_data.version_str = value;
                    }
                    catch(Exception ex)
                    {
                        MessageBox.Show("バージョン情報の解析に失敗：" + param + "\n" +ex.Message);
                        continue;
                    }
                }
                else if (-1 != (index = param.ToLower().IndexOf("file:")))
                {
                    value = get_data_param(param);
                    // File and Info lines attach to the entry opened by the latest version line;
                    // before any version line they are reported and skipped.
                    if (read_data != null)
                    {
                        if (string.IsNullOrEmpty(value))
                        {
                            MessageBox.Show("バージョン情報の解析に失敗：" + param);
                            continue;
                        }
                        read_data.file_name = value;
                    }
                    else
                    {
                        MessageBox.Show("バージョン情報の解析に失敗：" + param);
                        continue;
                    }
                }
                else if (-1 != (index = param.ToLower().IndexOf("info:")))
                {
                    value = get_data_param(param);
                    if (read_data != null)
                    {
                        if (string.IsNullOrEmpty(value))
                        {
                            MessageBox.Show("バージョン情報の解析に失敗：" + param);
                            continue;
                        }
                        read_data.info_str = value;
                    }
                    else
                    {
                        MessageBox.Show("バージョン情報の解析に失敗：" + param);
                        continue;
                    }
                }
                //シングル版の対応
                else if(name_read)
                {
                    name_read = false;
                    value = get_data_param(param);
                    if(string.IsNullOrEmpty(value))
                    {
                        MessageBox.Show("バージョン情報の解析に失敗：" + param);
                        continue;
                    }
                    if (read_data != null)
                    {
                        data_list.Add(read_data);
                        read_data = null;
                    }
                    try
                    {
                        float ver = get_version_float(value);

                        read_data = new Update_Data();
                        read_data.version = ver;
                        read_data.version_str = value;
                        read_data.file_name = tool_name + "_NewVer.zip";
                    }
                    catch
                    {
                        MessageBox.Show("バージョン情報の解析に失敗：" + param);
                        continue;
                    }
                }
            }
            // The entry still open when the text ends is added here.
            if (read_data != null)
            {
                data_list.Add(read_data);
                read_data = null;
            }

            try
            {
                //==================================================//
                //最新バージョンを持っているかどうか
                float now_ver = get_version_float(file_Version);
                float get_ver = 0;
                Update_Data last_data = null;
                // Walks backward so removing the current entry leaves the lower indexes valid.
                // Example with the current version 1.5 and entries 1.2, 1.6 and 2.0: 1.6 and 2.0
                // stay, disp_ver becomes "2.0", and update_flg is true.
                for (int i = data_list.Count - 1; i >= 0; i--)
                {
                    Update_Data scan = data_list[i];
                    if (scan.version > now_ver)
                    {
                        if (scan.version > get_ver)
                        {
                            disp_ver = scan.version_str;
                            get_ver = scan.version;
                            update_flg = true;
                        }
                    }
                    else
                    {
                        if(scan.version > get_ver)
                        {
                            disp_ver = scan.version_str;
                            get_ver = scan.version;
                            last_data = scan;
                        }
                        data_list.Remove(scan);
                    }
                }
                // When nothing is newer, the highest older entry is put back so the caller can
                // offer a re-download of it.
                if(data_list.Count == 0)
                {
                    data_list.Add(last_data);
                }
                ret = true;
            }
            catch(Exception er)
            {
                MessageBox.Show("バージョン情報の解析に失敗しました。"
                               + "\n" + "Sample Worksまで不具合を連絡ください。"
                                + "\n" + er.Message
                                , "バージョン情報の解析エラー", MessageBoxButtons.OK);
            }
            
            return ret;
        }

        /// <summary>
        /// Returns the text after the first colon, or the whole line if there is none, trimmed.
        /// Tabs become newlines, so "Info: a\tb" yields "a" and "b" on two lines.
        /// </summary>
        private string get_data_param(string str)
        {
            string ret = string.Empty;
            int index;
            if (-1 != (index = str.IndexOf(":")))
            {
                ret = str.Substring(index + 1);
            }
            else
            {
                ret = str;
            }
            ret = ret.Trim().Replace("\t", "\n");
            return ret;
        }

        /// <summary>
        /// Parses from the first character that appears in common.numerical_str to the end of the
        /// string, using the current culture's number format. Any failure, including no such
        /// character, yields 0.
        /// </summary>
        private float get_version_float(string str)
        {
            float ver = 0;
            try
            {
                ver = float.Parse(str.Substring(str.IndexOfAny(common.numerical_str)));
            }
            catch
            {

            }
            return ver;
        }

        private void button99_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void linkLabel92_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            linkLabel92.LinkVisited = true;
            // Process.Start with a URL hands it to the system's default handler; the same holds
            // for the two handlers below.
            Process.Start(mail_url);
        }

        private void linkLabel93_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            linkLabel93.LinkVisited = true;
            Process.Start(home_url);
        }

        private void linkLabel94_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            linkLabel94.LinkVisited = true;
            Process.Start(tool_url);
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // The raw text box contents are passed on, so surrounding spaces make the exact
            // comparison fail.
            licence_key_check_proc(textBox1.Text);
        }

        private void textBox1_KeyDown(object sender, KeyEventArgs e)
        {
            //テキストボックスでエンターが押された場合、
            if (Keys.Return == e.KeyCode
                && !e.Control)
            {
                // Enter without Ctrl acts like the register button.
                button1_Click(sender, e);
            }
        }

        //==================================================//
        //閉じる関係

        //クローズイベント（バージョン画面）
        private void Form_Version_FormClosing(object sender, FormClosingEventArgs e)
        {
            //シャットダウンの場合、アプリケーションを終了する
            if (e.CloseReason == CloseReason.WindowsShutDown)
            {
                // On a Windows shutdown, closing this dialog also exits the application.
                Application.Exit();
            }
        }

        //==================================================//
        //画面構成
        protected override void Dispose(bool disposing)
        {
            // components is never assigned in this class, so in practice only the base disposal
            // runs.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the five group boxes, wires the click, key and link handlers, and loads the icon
        /// from the resources of this type. The form's Name is set to "Form_Version", not the class
        /// name.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(JALSAZO_Version));
            this.groupBox95 = new System.Windows.Forms.GroupBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.textBox95 = new System.Windows.Forms.TextBox();
            this.linkLabel94 = new System.Windows.Forms.LinkLabel();
            this.linkLabel93 = new System.Windows.Forms.LinkLabel();
            this.groupBox94 = new System.Windows.Forms.GroupBox();
            this.label4 = new System.Windows.Forms.Label();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.button1 = new System.Windows.Forms.Button();
            this.textBox94 = new System.Windows.Forms.TextBox();
            this.groupBox93 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.textBox93 = new System.Windows.Forms.TextBox();
            this.linkLabel92 = new System.Windows.Forms.LinkLabel();
            this.groupBox92 = new System.Windows.Forms.GroupBox();
            this.button92 = new System.Windows.Forms.Button();
            this.textBox91 = new System.Windows.Forms.TextBox();
            this.button91 = new System.Windows.Forms.Button();
            this.textBox92 = new System.Windows.Forms.TextBox();
            this.groupBox91 = new System.Windows.Forms.GroupBox();
            this.label94 = new System.Windows.Forms.Label();
            this.label93 = new System.Windows.Forms.Label();
            this.label91 = new System.Windows.Forms.Label();
            this.label92 = new System.Windows.Forms.Label();
            this.button99 = new System.Windows.Forms.Button();
            this.groupBox95.SuspendLayout();
            this.groupBox94.SuspendLayout();
            this.groupBox93.SuspendLayout();
            this.groupBox92.SuspendLayout();
            this.groupBox91.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox95
            // 
            this.groupBox95.Controls.Add(this.label3);
            this.groupBox95.Controls.Add(this.label2);
            this.groupBox95.Controls.Add(this.textBox95);
            this.groupBox95.Controls.Add(this.linkLabel94);
            this.groupBox95.Controls.Add(this.linkLabel93);
            this.groupBox95.Location = new System.Drawing.Point(18, 409);
            this.groupBox95.Name = "groupBox95";
            this.groupBox95.Size = new System.Drawing.Size(476, 142);
            this.groupBox95.TabIndex = 41;
            this.groupBox95.TabStop = false;
            this.groupBox95.Text = "ホームページ";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(6, 116);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(86, 12);
            this.label3.TabIndex = 46;
            this.label3.Text = "ツール販売URL：";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 94);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(93, 12);
            this.label2.TabIndex = 45;
            this.label2.Text = "ホームページURL：";
            // 
            // textBox95
            // 
            this.textBox95.Location = new System.Drawing.Point(6, 18);
            this.textBox95.Multiline = true;
            this.textBox95.Name = "textBox95";
            this.textBox95.ReadOnly = true;
            this.textBox95.Size = new System.Drawing.Size(455, 73);
            this.textBox95.TabIndex = 44;
            this.textBox95.TabStop = false;
            this.textBox95.Text = "当店「Sample Works」のホームページには下のリンクから開くことができます。\r\n今後もツールの開発を行っていく予定です。当店ホームページで確認してください。";
            // 
            // linkLabel94
            // 
            this.linkLabel94.AutoSize = true;
            this.linkLabel94.Location = new System.Drawing.Point(98, 116);
            this.linkLabel94.Name = "linkLabel94";
            this.linkLabel94.Size = new System.Drawing.Size(27, 12);
            this.linkLabel94.TabIndex = 43;
            this.linkLabel94.TabStop = true;
            this.linkLabel94.Text = "URL";
            this.linkLabel94.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel94_LinkClicked);
            // 
            // linkLabel93
            // 
            this.linkLabel93.AutoSize = true;
            this.linkLabel93.Location = new System.Drawing.Point(105, 94);
            this.linkLabel93.Name = "linkLabel93";
            this.linkLabel93.Size = new System.Drawing.Size(27, 12);
            this.linkLabel93.TabIndex = 42;
            this.linkLabel93.TabStop = true;
            this.linkLabel93.Text = "URL";
            this.linkLabel93.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel93_LinkClicked);
            // 
            // groupBox94
            // 
            this.groupBox94.Controls.Add(this.label4);
            this.groupBox94.Controls.Add(this.textBox1);
            this.groupBox94.Controls.Add(this.button1);
            this.groupBox94.Controls.Add(this.textBox94);
            this.groupBox94.Location = new System.Drawing.Point(12, 302);
            this.groupBox94.Name = "groupBox94";
            this.groupBox94.Size = new System.Drawing.Size(476, 101);
            this.groupBox94.TabIndex = 31;
            this.groupBox94.TabStop = false;
            this.groupBox94.Text = "ライセンス";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(6, 75);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(70, 12);
            this.label4.TabIndex = 35;
            this.label4.Text = "ライセンスキー";
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(82, 72);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(301, 19);
            this.textBox1.TabIndex = 34;
            this.textBox1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox1_KeyDown);
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(389, 70);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 33;
            this.button1.Text = "登録";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // textBox94
            // 
            this.textBox94.Location = new System.Drawing.Point(6, 18);
            this.textBox94.Multiline = true;
            this.textBox94.Name = "textBox94";
            this.textBox94.ReadOnly = true;
            this.textBox94.Size = new System.Drawing.Size(458, 46);
            this.textBox94.TabIndex = 32;
            this.textBox94.TabStop = false;
            this.textBox94.Text = "本製品はシェアウェアです。「Sample Works」が制作しています。\r\n不正なコピー、譲渡、販売は行わないでください。\r\n使用者1名に付き、1ライセンスとします。";
            // 
            // groupBox93
            // 
            this.groupBox93.Controls.Add(this.label1);
            this.groupBox93.Controls.Add(this.textBox93);
            this.groupBox93.Controls.Add(this.linkLabel92);
            this.groupBox93.Location = new System.Drawing.Point(12, 203);
            this.groupBox93.Name = "groupBox93";
            this.groupBox93.Size = new System.Drawing.Size(476, 93);
            this.groupBox93.TabIndex = 21;
            this.groupBox93.TabStop = false;
            this.groupBox93.Text = "意見・バグ報告";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 68);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(87, 12);
            this.label1.TabIndex = 24;
            this.label1.Text = "問い合わせURL：";
            // 
            // textBox93
            // 
            this.textBox93.Location = new System.Drawing.Point(6, 18);
            this.textBox93.Multiline = true;
            this.textBox93.Name = "textBox93";
            this.textBox93.ReadOnly = true;
            this.textBox93.Size = new System.Drawing.Size(458, 47);
            this.textBox93.TabIndex = 23;
            this.textBox93.TabStop = false;
            this.textBox93.Text = "このソフトに関する意見やバグの報告は下記のリンクから連絡ください。\r\nバージョンアップ時の参考とさせていただきます。\r\nまた、こんなツールが欲しいなどの意見も受け付けております。";
            // 
            // linkLabel92
            // 
            this.linkLabel92.AutoSize = true;
            this.linkLabel92.Location = new System.Drawing.Point(99, 68);
            this.linkLabel92.Name = "linkLabel92";
            this.linkLabel92.Size = new System.Drawing.Size(27, 12);
            this.linkLabel92.TabIndex = 22;
            this.linkLabel92.TabStop = true;
            this.linkLabel92.Text = "URL";
            this.linkLabel92.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel92_LinkClicked);
            // 
            // groupBox92
            // 
            this.groupBox92.Controls.Add(this.button92);
            this.groupBox92.Controls.Add(this.textBox91);
            this.groupBox92.Controls.Add(this.button91);
            this.groupBox92.Controls.Add(this.textBox92);
            this.groupBox92.Location = new System.Drawing.Point(12, 91);
            this.groupBox92.Name = "groupBox92";
            this.groupBox92.Size = new System.Drawing.Size(476, 106);
            this.groupBox92.TabIndex = 11;
            this.groupBox92.TabStop = false;
            this.groupBox92.Text = "ダウンロード";
            // 
            // button92
            // 
            this.button92.AutoSize = true;
            this.button92.Location = new System.Drawing.Point(358, 73);
            this.button92.Name = "button92";
            this.button92.Size = new System.Drawing.Size(106, 23);
            this.button92.TabIndex = 14;
            this.button92.Text = "最新版ダウンロード";
            this.button92.UseVisualStyleBackColor = true;
            this.button92.Click += new System.EventHandler(this.button92_Click);
            // 
            // textBox91
            // 
            this.textBox91.Location = new System.Drawing.Point(6, 18);
            this.textBox91.Multiline = true;
            this.textBox91.Name = "textBox91";
            this.textBox91.ReadOnly = true;
            this.textBox91.Size = new System.Drawing.Size(458, 49);
            this.textBox91.TabIndex = 15;
            this.textBox91.TabStop = false;
            this.textBox91.Text = "正規版のみ右のリンクから無料で最新版をダウンロードできます。\r\nダウンロードしたファイルは実行ファイルと同じディレクトリに格納されます。\r\n最新のバージョンは下のボタンで確認できます。";
            // 
            // button91
            // 
            this.button91.AutoSize = true;
            this.button91.Location = new System.Drawing.Point(6, 73);
            this.button91.Name = "button91";
            this.button91.Size = new System.Drawing.Size(108, 23);
            this.button91.TabIndex = 12;
            this.button91.Text = "最新バージョン番号";
            this.button91.UseVisualStyleBackColor = true;
            this.button91.Click += new System.EventHandler(this.button91_Click);
            // 
            // textBox92
            // 
            this.textBox92.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.textBox92.Location = new System.Drawing.Point(120, 75);
            this.textBox92.Name = "textBox92";
            this.textBox92.ReadOnly = true;
            this.textBox92.Size = new System.Drawing.Size(133, 19);
            this.textBox92.TabIndex = 13;
            this.textBox92.TabStop = false;
            this.textBox92.Text = "未取得";
            this.textBox92.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // groupBox91
            // 
            this.groupBox91.Controls.Add(this.label94);
            this.groupBox91.Controls.Add(this.label93);
            this.groupBox91.Controls.Add(this.label91);
            this.groupBox91.Controls.Add(this.label92);
            this.groupBox91.Location = new System.Drawing.Point(12, 12);
            this.groupBox91.Name = "groupBox91";
            this.groupBox91.Size = new System.Drawing.Size(476, 72);
            this.groupBox91.TabIndex = 1;
            this.groupBox91.TabStop = false;
            this.groupBox91.Text = "バージョン";
            // 
            // label94
            // 
            this.label94.AutoSize = true;
            this.label94.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.label94.Location = new System.Drawing.Point(93, 43);
            this.label94.Name = "label94";
            this.label94.Size = new System.Drawing.Size(72, 16);
            this.label94.TabIndex = 7;
            this.label94.Text = "リリース日";
            // 
            // label93
            // 
            this.label93.AutoSize = true;
            this.label93.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.label93.Location = new System.Drawing.Point(94, 20);
            this.label93.Name = "label93";
            this.label93.Size = new System.Drawing.Size(73, 16);
            this.label93.TabIndex = 6;
            this.label93.Text = "バージョン";
            // 
            // label91
            // 
            this.label91.AutoSize = true;
            this.label91.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.label91.Location = new System.Drawing.Point(6, 20);
            this.label91.Name = "label91";
            this.label91.Size = new System.Drawing.Size(82, 16);
            this.label91.TabIndex = 2;
            this.label91.Text = "バージョン：";
            // 
            // label92
            // 
            this.label92.AutoSize = true;
            this.label92.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.label92.Location = new System.Drawing.Point(6, 43);
            this.label92.Name = "label92";
            this.label92.Size = new System.Drawing.Size(81, 16);
            this.label92.TabIndex = 3;
            this.label92.Text = "リリース日：";
            // 
            // button99
            // 
            this.button99.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button99.Location = new System.Drawing.Point(413, 580);
            this.button99.Name = "button99";
            this.button99.Size = new System.Drawing.Size(75, 23);
            this.button99.TabIndex = 51;
            this.button99.Text = "閉じる";
            this.button99.UseVisualStyleBackColor = true;
            this.button99.Click += new System.EventHandler(this.button99_Click);
            // 
            // JALSAZO_Version
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(500, 614);
            this.Controls.Add(this.button99);
            this.Controls.Add(this.groupBox95);
            this.Controls.Add(this.groupBox94);
            this.Controls.Add(this.groupBox93);
            this.Controls.Add(this.groupBox92);
            this.Controls.Add(this.groupBox91);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form_Version";
            this.Text = "バージョン";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form_Version_FormClosing);
            this.groupBox95.ResumeLayout(false);
            this.groupBox95.PerformLayout();
            this.groupBox94.ResumeLayout(false);
            this.groupBox94.PerformLayout();
            this.groupBox93.ResumeLayout(false);
            this.groupBox93.PerformLayout();
            this.groupBox92.ResumeLayout(false);
            this.groupBox92.PerformLayout();
            this.groupBox91.ResumeLayout(false);
            this.groupBox91.PerformLayout();
            this.ResumeLayout(false);
        }


    }
}
