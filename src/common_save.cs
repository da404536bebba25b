/*
 * Persists Windows Forms control values and extra named values in a line-based text settings file
 * and reads them back. Controls registered with set_control_setting or set_control_setting_ex and
 * values registered with set_ather_setting go into two static lists; save_proc writes a new file
 * or appends, update_proc rewrites an existing one with the current values, and both clear the
 * lists afterwards. For reading, load_header checks the file, may switch to its backup and sets
 * the shared separators, and load_setthing hands each value line to set_control and keeps unknown
 * names for get_ather_setting.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Reflection;

namespace SelbeZa
{

    /// <summary>
    /// All members and state are static, so registrations, separators and err_msg are shared by
    /// every caller in the process.
    /// </summary>
    class common_save
    {
        /// <summary>
        /// One registered control: the key its value lines are written under, the comment line
        /// written above them, and flags that choose which extra state is saved. write_info sets
        /// execed_flg once the values are written, and update_proc uses it to find controls it
        /// still has to append.
        /// </summary>
        private class Contorol_Setting
        {
            /// <summary>
            /// Key of the value lines: form name, control name and optional ident joined with dots,
            /// as built by get_control_name.
            /// </summary>
            public string control_name = string.Empty;
            public Control control_obj;
            /// <summary>
            /// Text written after "// " on the line above the control's values.
            /// </summary>
            public string comment_str = string.Empty;
            /// <summary>
            /// Saves and restores the selection: per item for ListBox, CheckedListBox and ListView;
            /// for ComboBox it switches to saving the whole item list along with the selected item.
            /// </summary>
            public bool expansion_1;
            /// <summary>
            /// For CheckedListBox and ListView, saves the check state; ListView writes False in its
            /// place when this is off.
            /// </summary>
            public bool expansion_2;
            /// <summary>
            /// ListView column indexes compared, ignoring case, when set_control looks for an
            /// existing row to replace; null means every cell is compared.
            /// </summary>
            public List<int> check_column;
            public bool execed_flg;

            /// <summary>
            /// Builds the key with get_control_name and derives the comment. A comment without a
            /// tab is used as given; an empty one, or one with a tab, is built from the text before
            /// the tab as a prefix, the control's own text for RadioButton and CheckBox, the text
            /// of each GroupBox ancestor and the text after the tab, joined by a full-width colon.
            /// Example: prefix Opt and tail desc on a CheckBox Auto inside GroupBox Options give
            /// Options：Opt：Auto：desc.
            /// </summary>
            public Contorol_Setting(
                Control control_obj,
                string comment_str = null,
                string ident_str = null,
                List<int> check_column = null,
                bool expansion_1 = false,
                bool expansion_2 = true)
            {
                this.control_name = get_control_name(control_obj, ident_str);
                this.control_obj = control_obj;

                int tab_index = -1;
                // The assignment inside the condition runs only when comment_str is not empty; for
                // an empty comment tab_index stays -1 and the text is built from the controls
                // alone.
                if ((string.IsNullOrEmpty(comment_str)) ||
                    (-1 != (tab_index = comment_str.IndexOf("\t"))))
                {
                    string cont_name = string.Empty;
                    string first_params = string.Empty;
                    if (-1 != tab_index)
                    {
                        cont_name = comment_str.Substring(tab_index + 1);
                        first_params = comment_str.Substring(0, tab_index);
                        if (first_params != string.Empty)
                        {
                            // The colon is added here so the prefix can sit straight in front of
                            // the first name found.
                            first_params = first_params + "：";
                        }
                    }

                    // Compares the exact runtime type name, so classes derived from RadioButton or
                    // CheckBox do not get their own text added.
                    string type_str = control_obj.GetType().Name;
                    if ((type_str == "RadioButton") ||
                        (type_str == "CheckBox"))
                    {
                        if (string.IsNullOrEmpty(cont_name))
                        {
                            cont_name = first_params + control_obj.Text;
                        }
                        else
                        {
                            cont_name = first_params + control_obj.Text + "：" + cont_name;
                        }
                        // The prefix is used only once: after it has been put before the first
                        // name, outer GroupBoxes are added without it.
                        first_params = string.Empty;
                    }

                    // Walks every ancestor up to the top; each GroupBox text goes in front, so the
                    // outermost box ends up first in the comment.
                    for (Control parent = control_obj.Parent;
                        parent != null;
                        parent = parent.Parent)
                    {
                        if (parent.GetType() == typeof(GroupBox))
                        {
                            if (string.IsNullOrEmpty(cont_name))
                            {
                                cont_name = first_params + parent.Text;
                            }
                            else
                            {
                                cont_name = first_params + parent.Text + "：" + cont_name;
                            }
                            first_params = string.Empty;
                        }
                    }
                    this.comment_str = cont_name;
                }
                else
                {
                    this.comment_str = comment_str;
                }

                // The list is copied, so later changes to the caller's list do not reach this
                // setting; null stays null.
                if (null != check_column)
                {
                    this.check_column = new List<int>(check_column);
                }
                // Callers choose the expansion values: set_control_setting leaves expansion_2 at
                // its default of true, set_control_setting_ex passes false unless told otherwise.
                this.expansion_1 = expansion_1;
                this.expansion_2 = expansion_2;
            }
        }

        /// <summary>
        /// Holds named values that belong to no registered control, in insertion order; each name
        /// appears once, with all its parameters collected in one list.
        /// </summary>
        private class Ather_Setting
        {
            public class Data
            {
                public string data_name = string.Empty;
                public List<string> para_list;
                public string comment_str = string.Empty;
                public bool execed_flg;

                /// <summary>
                /// Starts a new parameter list holding the single value.
                /// </summary>
                public Data(string data_name, string param, string comment_str)
                {
                    this.data_name = data_name;
                    this.para_list = new List<string>();
                    this.para_list.Add(param);
                    this.comment_str = comment_str;
                }

                /// <summary>
                /// Keeps the caller's list itself, not a copy, so later set_data calls for this
                /// name add to that same list.
                /// </summary>
                public Data(string data_name, List<string> param_list, string comment_str)
                {
                    this.data_name = data_name;
                    this.para_list = param_list;
                    this.comment_str = comment_str;
                }
            }

            public List<Data> items = new List<Data>();

            /// <summary>
            /// Adds param to the entry with the same name, matched exactly and case-sensitively, or
            /// creates a new entry; for an existing name the new comment_str is ignored and the
            /// first comment stays.
            /// </summary>
            public void set_data(string data_name, string param, string comment_str)
            {
                bool exist_flg = false;
                // Only the first matching entry is used; set_data never creates a second one for a
                // name.
                foreach (Data cData in items)
                {
                    if (cData.data_name == data_name)
                    {
                        exist_flg = true;
                        cData.para_list.Add(param);
                        break;
                    }
                }

                if (false == exist_flg)
                {
                    items.Add(new Data(data_name, param, comment_str));
                }
            }

            /// <summary>
            /// Same merge as the single-value overload, adding every element of param_list in
            /// order.
            /// </summary>
            public void set_data(string data_name, List<string> param_list, string comment_str)
            {
                bool exist_flg = false;
                foreach (Data cData in items)
                {
                    if (cData.data_name == data_name)
                    {
                        exist_flg = true;
                        cData.para_list.AddRange(param_list);
                        break;
                    }
                }

                if (false == exist_flg)
                {
                    items.Add(new Data(data_name, param_list, comment_str));
                }
            }

            /// <summary>
            /// Returns a new list with the parameters of the first entry of that name, or an empty
            /// list for an unknown name, so callers may change the result without affecting the
            /// stored data.
            /// </summary>
            public List<string> get_data(string data_name)
            {
                List<string> param_list = new List<string>();
                foreach (Data cData in items)
                {
                    if (cData.data_name == data_name)
                    {
                        param_list.AddRange(cData.para_list);
                        break;
                    }
                }

                return param_list;
            }

            public void Clear()
            {
                // Only removes the entries; lists handed in through set_data are left as they are.
                items.Clear();
            }
        }


        /// <summary>
        /// Collects messages for the caller. save_proc, update_proc, load_header and load_setthing
        /// reset it when they start; helpers such as sub_para_get, param_str_make and set_control
        /// only append, so it holds everything since the last reset.
        /// </summary>
        public static string err_msg = string.Empty;

        /// <summary>
        /// Written as the format version in new headers; files whose format version is 4.00 or more
        /// must end with the end marker to be accepted.
        /// </summary>
        public const float ver = 4.04f;
        /// <summary>
        /// The separators are shared state: load_header replaces them with the values stored in a
        /// file's header, and save_proc and update_proc refuse to write when both are equal,
        /// because the two split levels could then not be told apart.
        /// </summary>
        public static string main_para_sep = ">";
        public static string sub_para_sep = "|";

        /// <summary>
        /// Written between name and value; readers only look for the trimmed '=', so the
        /// surrounding spaces are optional when a file is edited by hand.
        /// </summary>
        private const string para_start_char = " = ";
        /// <summary>
        /// Written before comments; readers recognise a comment by a trimmed line starting with
        /// "//".
        /// </summary>
        private const string comment_char = "// ";
        private const string form_sep_char = ".";

        /// <summary>
        /// Header keys, matched exactly against the trimmed text before '=' on each line.
        /// </summary>
        private const string SETTING_VER = "$SETTING_FILE_VER$";
        private const string FORMAT_VER = "$SETTING_FORMAT_VER$";
        public const string CHECK_TIME = "$CHECK_VER$";

        private const string MAIN_SEP = "$MAIN_PARAM_SEP$";
        private const string SUB_SEP = "$SUB_PARAM_SEP$";
        private const string ENCODE = "$ENCODE$";
        /// <summary>
        /// A line starting with this marks a complete file; for format 4.00 and later, a file
        /// without it is treated as cut short and the backup is offered.
        /// </summary>
        private const string END_STR = "$CONF_END$";

        /// <summary>
        /// Pairs that param_str_make puts around a value containing a separator; sub_para_get and
        /// main_sep_index recognise them only at the start of a field. With two kinds, a value that
        /// contains one pair can still be enclosed in the other.
        /// </summary>
        private const string Enclosing_Character_1 = "\"\"";
        private const string Enclosing_Character_2 = "::";

        /// <summary>
        /// Registrations in call order, which is also the order of the controls in a saved file.
        /// Duplicates are not checked, so a control registered twice is written twice.
        /// </summary>
        private static List<Contorol_Setting> control_setting = new List<Contorol_Setting>();
        /// <summary>
        /// Extra values to be written, or those read by load_setthing for names that have no
        /// registered control.
        /// </summary>
        private static Ather_Setting ather_setting = new Ather_Setting();

        /// <summary>
        /// Drops every registration without writing anything; check_column lists are emptied as
        /// well.
        /// </summary>
        public static void Clear()
        {
            foreach (Contorol_Setting cont in control_setting)
            {
                if (null != cont.check_column)
                {
                    cont.check_column.Clear();
                    cont.check_column = null;
                }
            }

            control_setting.Clear();
            ather_setting.Clear();
        }

        /// <summary>
        /// select_flg becomes expansion_1 and expansion_2 keeps the constructor default of true, so
        /// CheckedListBox and ListView check states are saved; check_column only matters for
        /// ListView rows.
        /// </summary>
        public static void set_control_setting(Control control_obj, string comment_str = null, string ident_str = null, List<int> check_column = null, bool select_flg = false)
        {
            control_setting.Add(new Contorol_Setting(control_obj, comment_str, ident_str, check_column, select_flg));
        }

        /// <summary>
        /// Unlike set_control_setting, expansion_2 defaults to false here, and no check_column is
        /// given, so ListView rows are compared on all cells.
        /// </summary>
        public static void set_control_setting_ex(Control control_obj, string comment_str = null, string ident_str = null, bool expansion_1 = false, bool expansion_2 = false)
        {
            control_setting.Add(new Contorol_Setting(control_obj, comment_str, ident_str, null, expansion_1, expansion_2));
        }

        /// <summary>
        /// Adds to an existing entry of the same name; a new entry keeps the passed list itself.
        /// </summary>
        public static void set_ather_setting(string data_name, List<string> param_list, string comment_str)
        {
            ather_setting.set_data(data_name, param_list, comment_str);
        }

        public static void set_ather_setting(string data_name, string param, string comment_str)
        {
            ather_setting.set_data(data_name, param, comment_str);
        }

        /// <summary>
        /// Returns values that load_setthing collected for names with no registered control, or
        /// that were set earlier; after save_proc or update_proc the store is empty.
        /// </summary>
        public static List<string> get_ather_setting(string data_name)
        {
            return ather_setting.get_data(data_name);
        }

        /// <summary>
        /// Writes all registered controls and extra values to a temporary file, then moves it onto
        /// path. The temporary file keeps the target's file name and sits under temporary_dir, by
        /// default a temp folder next to the entry assembly. The registrations are cleared in every
        /// case, failure included, so callers must register again before the next save. Returns
        /// false with err_msg set on a separator clash, or a failed directory, write or move.
        /// </summary>
        public static bool save_proc(
            string path, 
            Encoding encode = null,
            string add_str = null,
            bool add_mode_flg = false,
            string temporary_dir = null)
        {
            bool ret = true;
            err_msg = string.Empty;

            StreamWriter cWriter = null;

            if (string.IsNullOrEmpty(temporary_dir))
            {
                temporary_dir = common_path.common_dir_add(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "temp");
            }
            // The ENCODE header line below always records the same fixed text, whatever encoding
            // is used here.
            if (null == encode)
            {
                encode = System.Text.Encoding.Default;
            }

            // Checked before any file is touched, so a clash leaves both the target and the
            // registrations unchanged.
            if (main_para_sep == sub_para_sep)
            {
                err_msg += "セパレータがメインとサブで同じため、保存できません。\n"
                        + "メイン「" + main_para_sep + "」、サブ「" + sub_para_sep + "」\n" 
                        + "ロジックエラーのため、報告をお願いいたします。\n";
                return false;
            }

            // Only the file name of path is used for the temporary file; a false result from
            // common_file.parent_dir_make ends the save before anything is written.
            string cTempFile = common_path.common_dir_add(temporary_dir, common_path.get_file_name(path));
            if (!common_file.parent_dir_make(cTempFile))
            {
                err_msg += "テンポラリーディレクトリ「" + temporary_dir + "」の生成に失敗しました。\n";
                return false;
            }

            // In append mode the existing file is copied to the temporary file and appended to, so
            // the header is not written again. The copied end marker stays in the middle, with a
            // new one at the end. When nothing was copied, a new file with its header is written.
            add_mode_flg = add_mode_flg && File.Exists(path);
            if (add_mode_flg)
            {
                try
                {
                    // Overwrites a temporary file left from an earlier run. A failed copy only
                    // adds to err_msg: the save goes on as a new file, so the result then holds
                    // only the new values.
                    File.Copy(path, cTempFile, true);
                }
                catch (Exception ex)
                {
                    err_msg += "設定を追加時に設定ファイルのコピーに失敗しましたが、新規設定ファイルとして継続しました。（" + ex.Message + "）\n";
                    add_mode_flg = false;
                }
            }

            try
            {
                // The second argument makes the writer append to the copied file in append mode
                // and start an empty file otherwise.
                cWriter = new StreamWriter(cTempFile, add_mode_flg, encode);
                if (!add_mode_flg)
                {
                    // Header lines appear only in a new file; in append mode the copied header
                    // stays in force.
                    cWriter.WriteLine("// this file encode");
                    cWriter.WriteLine(ENCODE + para_start_char + "default(Shift- JIS)");

                    cWriter.WriteLine("");
                    cWriter.WriteLine("// version");
                    cWriter.WriteLine(CHECK_TIME + para_start_char + JALSAZO_Version.get_check_time());
                    cWriter.WriteLine(SETTING_VER + para_start_char + JALSAZO_Version.file_Version);
                    // The order counts here: load_header sets format_ver from SETTING_VER and lets
                    // a later FORMAT_VER replace it, so FORMAT_VER has to follow SETTING_VER.
                    cWriter.WriteLine(FORMAT_VER + para_start_char + ver.ToString());

                    cWriter.WriteLine("");
                    cWriter.WriteLine("// param separator");
                    // The separators are recorded so that a reader with other defaults splits the
                    // values the same way; load_header restores them into the static fields.
                    cWriter.WriteLine(MAIN_SEP + para_start_char + main_para_sep);
                    cWriter.WriteLine(SUB_SEP + para_start_char + sub_para_sep);
                }

                // An unsupported control type writes only its comment line and adds a message to
                // err_msg, yet save_proc still returns true for it.
                foreach (Contorol_Setting info in control_setting)
                {
                    write_info(cWriter, info, true);
                }
                // Extra values follow the controls, each name under its own comment, with one line
                // per parameter.
                foreach (Ather_Setting.Data data in ather_setting.items)
                {
                    cWriter.WriteLine("");
                    cWriter.WriteLine(comment_char + data.comment_str);
                    foreach (string para in data.para_list)
                    {
                        cWriter.WriteLine(data.data_name + para_start_char + para);
                    }
                }
                // add_str is written exactly as given, after a blank line and before the end
                // marker, with no name and no enclosing.
                if ((null != add_str) && (string.Empty != add_str))
                {
                    cWriter.WriteLine("");
                    cWriter.WriteLine(add_str);
                }

                cWriter.WriteLine("");
                cWriter.WriteLine(END_STR);
            }
            catch (Exception ex)
            {
                err_msg += (ex.Message + "\n");
                ret = false;
            }
            finally
            {
                // Closing flushes the writer; this happens before the move, so the moved file is
                // complete.
                if (null != cWriter)
                {
                    cWriter.Close();
                }

                // Cleared even when writing failed, so the next save starts with an empty
                // registration list.
                control_setting.Clear();
                ather_setting.Clear();
            }

            if (ret)
            {
                bool move_err = false;
                // The move happens only after a successful write, so a failed write leaves the
                // existing file at path untouched.
                ret = common_file.file_rename(cTempFile, path, true, ref move_err);
                if (!ret)
                {
                    err_msg += "生成したファイル「" + cTempFile + "」の移動に失敗しました。\n";
                }
            }

            // Runs whether the save succeeded or not.
            common_file.dir_delete_empty(temporary_dir, true, true);

            return ret;
        }

        /// <summary>
        /// Writes one control's value lines under info.control_name: one line per list item or row,
        /// one per text line, or a single line for the other types. comment_write puts a blank line
        /// and the comment before everything; add_write instead writes them just before the first
        /// value line, so a list without items writes nothing. Returns true and sets execed_flg for
        /// supported types; others add to err_msg and return false.
        /// </summary>
        private static bool write_info(StreamWriter writer, Contorol_Setting info, bool comment_write = true, bool add_write = false)
        {
            bool ret = true;
            bool cWritten = false;

            if (comment_write)
            {
                writer.WriteLine("");
                writer.WriteLine(comment_char + info.comment_str);
                cWritten = true;
            }
            Control con_obj = info.control_obj;
            Type obj_type = con_obj.GetType();

            // Dispatches on the exact runtime type name, so a derived control is handled only when
            // its own name is listed, as ListViewEx is.
            switch (obj_type.Name)
            {
                case "ListBox":
                    ListBox cBox = (ListBox)con_obj;
                    for (int i = 0; i < cBox.Items.Count; ++i)
                    {
                        string list_str = string.Empty;
                        // Line layout: item text, enclosed by param_str_make when needed, then the
                        // selection if expansion_1 is set; a selected item b gives b|True.
                        list_str += param_str_make(cBox.Items[i].ToString());
                        if (info.expansion_1)
                        {
                            list_str += sub_para_sep + cBox.GetSelected(i).ToString();
                        }

                        if (add_write && !cWritten)
                        {
                            writer.WriteLine("");
                            writer.WriteLine(comment_char + info.comment_str);
                            cWritten = true;
                        }
                        writer.WriteLine(info.control_name + para_start_char + list_str);
                    }
                    break;

                case "CheckedListBox":
                    CheckedListBox cCBox = (CheckedListBox)con_obj;
                    for (int i = 0; i < cCBox.Items.Count; ++i)
                    {
                        string list_str = string.Empty;
                        list_str += param_str_make(cCBox.Items[i].ToString());
                        // Fields are text, checked, selected. When only the selection is saved, an
                        // empty checked field keeps the selection in third place: item a selected
                        // gives a||True, which reads back as unchecked and selected.
                        if (info.expansion_2)
                        {
                            list_str += sub_para_sep + cCBox.GetItemChecked(i).ToString();
                        }
                        if (info.expansion_1)
                        {
                            if (!info.expansion_2)
                            {
                                list_str += sub_para_sep;
                            }
                            list_str += sub_para_sep + cCBox.GetSelected(i).ToString();
                        }

                        if (add_write && !cWritten)
                        {
                            writer.WriteLine("");
                            writer.WriteLine(comment_char + info.comment_str);
                            cWritten = true;
                        }
                        writer.WriteLine(info.control_name + para_start_char + list_str);
                    }
                    break;

                case "ListView":
                case "ListViewEx":
                    ListView cView = (ListView)con_obj;
                    foreach (ListViewItem item in cView.Items)
                    {
                        string cont_str = string.Empty;
                        // Each cell is enclosed on its own, so a separator inside one cell does
                        // not split the row when it is read.
                        for (int i = 0; i < item.SubItems.Count; ++i)
                        {
                            if (i > 0)
                            {
                                cont_str += sub_para_sep;
                            }
                            cont_str += param_str_make(item.SubItems[i].Text);
                        }
                        // Row layout: cells (enclosed when they hold a separator) joined by the
                        // sub separator, then, each after a main separator, the check state (False
                        // when check saving is off), the group name (empty without a group) and
                        // the selection if enabled. For example, cells a and b, checked, group g1
                        // and selected give a|b>True>g1>True.
                        if (info.expansion_2)
                        {
                            cont_str += main_para_sep + item.Checked.ToString();
                        }
                        else
                        {
                            cont_str += main_para_sep + false.ToString();
                        }
                        cont_str += main_para_sep;
                        if (item.Group != null)
                        {
                            cont_str += item.Group.Name;
                        }
                        if (info.expansion_1)
                        {
                            cont_str += main_para_sep + item.Selected.ToString();
                        }

                        if (add_write && !cWritten)
                        {
                            writer.WriteLine("");
                            writer.WriteLine(comment_char + info.comment_str);
                            cWritten = true;
                        }
                        writer.WriteLine(info.control_name + para_start_char + cont_str);
                    }
                    break;

                case "RadioButton":
                    RadioButton cRButton = (RadioButton)con_obj;
                    if (add_write && !cWritten)
                    {
                        writer.WriteLine("");
                        writer.WriteLine(comment_char + info.comment_str);
                        cWritten = true;
                    }
                    // RadioButton and CheckBox write True or False, the only texts
                    // true_or_false_judge accepts.
                    writer.WriteLine(info.control_name + para_start_char + cRButton.Checked.ToString());
                    break;
                
                case "CheckBox":
                    CheckBox cCButton = (CheckBox)con_obj;
                    if (add_write && !cWritten)
                    {
                        writer.WriteLine("");
                        writer.WriteLine(comment_char + info.comment_str);
                        cWritten = true;
                    }
                    writer.WriteLine(info.control_name + para_start_char + cCButton.Checked.ToString());
                    break;

                case "TextBox":
                    TextBox cTextBox = (TextBox)con_obj;
                    if (add_write && !cWritten)
                    {
                        writer.WriteLine("");
                        writer.WriteLine(comment_char + info.comment_str);
                        cWritten = true;
                    }
                    // Each line of a multiline text is written as a line of its own under the same
                    // name; load_setthing joins consecutive lines again.
                    foreach (string text_line in cTextBox.Text.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None))
                    {
                        writer.WriteLine(info.control_name + para_start_char + text_line);
                    }
                    break;

                case "NumericUpDown":
                    NumericUpDown cNumeric = (NumericUpDown)con_obj;
                    if (add_write && !cWritten)
                    {
                        writer.WriteLine("");
                        writer.WriteLine(comment_char + info.comment_str);
                        cWritten = true;
                    }
                    // Written as the decimal text that set_control reads back with decimal.Parse.
                    writer.WriteLine(info.control_name + para_start_char + cNumeric.Value.ToString());
                    break;

                case "ComboBox":
                    ComboBox cCombo = (ComboBox)con_obj;
                    if (add_write && !cWritten)
                    {
                        writer.WriteLine("");
                        writer.WriteLine(comment_char + info.comment_str);
                        cWritten = true;
                    }
                    // With expansion_1 the line is the selected item, a main separator, then every
                    // item joined by the sub separator: selection b with items a and b gives
                    // b>a|b, and the selected text is not enclosed. Items are cast to string, so a
                    // non-string item throws and save_proc reports the exception. Without
                    // expansion_1 only the selected text is written, or an empty value when
                    // nothing is selected.
                    if (info.expansion_1)
                    {
                        string comb_str = string.Empty;
                        foreach (string combo in cCombo.Items)
                        {
                            if (comb_str != string.Empty)
                            {
                                comb_str += sub_para_sep;
                            }
                            comb_str += param_str_make(combo);
                        }
                        comb_str = cCombo.SelectedItem?.ToString() + main_para_sep + comb_str;
                        writer.WriteLine(info.control_name + para_start_char + comb_str);
                    }
                    else
                    {
                        writer.WriteLine(info.control_name + para_start_char + cCombo.SelectedItem?.ToString());
                    }
                    break;

                default:
                    // Nothing but the comment, if any, is written for this control, and execed_flg
                    // stays false.
                    err_msg += "コントロール「" + obj_type.Name + "」はサポートされていません。\n";
                    ret = false;
                    break;
            }

            if (ret)
            {
                info.execed_flg = true;
            }

            return ret;
        }


        /// <summary>
        /// Rewrites an existing settings file: lines are copied through, the value lines of
        /// registered controls and extra names are replaced by their current values where their
        /// first line stood, and whatever is registered but absent is appended at the end. Fails
        /// without touching the file when path does not exist or load_header rejects it. Writing
        /// goes through the same temporary file and move as save_proc, and the registrations are
        /// cleared afterwards.
        /// </summary>
        public static bool update_proc(string path, Encoding encode, string temporary_dir = null, bool disp_flg = false)
        {
            bool ret = true;
            err_msg = string.Empty;

            StreamWriter cWriter = null;
            StreamReader cReader = null;

            if (string.IsNullOrEmpty(temporary_dir))
            {
                temporary_dir = common_path.common_dir_add(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "temp");
            }
            if (null == encode)
            {
                encode = System.Text.Encoding.Default;
            }

            // Checked before load_header, so the separators compared here are the ones in force
            // before the file's own header is read.
            if (main_para_sep == sub_para_sep)
            {
                err_msg += "セパレータがメインとサブで同じため、保存できません。\n"
                        + "メイン「" + main_para_sep + "」、サブ「" + sub_para_sep + "」\n"
                        + "ロジックエラーのため、報告をお願いいたします。\n";
                return false;
            }

            string cTempFile = common_path.common_dir_add(temporary_dir, common_path.get_file_name(path));
            if (!common_file.parent_dir_make(cTempFile))
            {
                err_msg += "テンポラリーディレクトリ「" + temporary_dir + "」の生成に失敗しました。\n";
                return false;
            }

            if (!File.Exists(path))
            {
                err_msg += "設定ファイル「" + path + "」が無いため、更新できません。\n";
                return false;
            }

            // load_header may switch cFile to the backup when the main file is incomplete; the
            // rewritten content still goes to path.
            string cFile = path;

            Encoding read_encode = Encoding.Default;
            float now_ver = 0.0f;
            float now_format_ver = 0.0f;
            string old_check_time = string.Empty;
            // load_header also installs the file's separators before any value is written, so
            // rewritten lines use the same separators as the lines that are copied.
            if (!load_header(ref cFile, encode, ref read_encode, ref now_ver, ref old_check_time, ref now_format_ver, disp_flg))
            {
                err_msg += "設定ファイル「" + path + "」に異常があり、更新できません。\n";
                return false;
            }

            try
            {
                // Reads with the encoding load_header returned and writes with encode, so the
                // file's encoding may change in the update.
                cReader = new StreamReader(cFile, read_encode);
                cWriter = new StreamWriter(cTempFile, false, encode);

                // 処理対象情報は同名であり、以下の順位
                // 最終的にどちらにも無い情報はそのまま登録される
                // ① 元ファイルで既に書かれているが、今回新規の値
                // ② 今回新規の値 共通情報は生成されず、上書き情報について
                // ③ 元ファイルで書かれている上書き情報
                // ④ 元ファイル

                Contorol_Setting cBase_info = null;
                // The registration whose values were just written, so following lines of that name
                // can be skipped; at most one of the two is set at a time.
                Ather_Setting.Data cBase_Data = null;
                string comment = string.Empty;
                while (0 <= cReader.Peek())
                {
                    string line = cReader.ReadLine();
                    string kind = string.Empty;
                    string param = string.Empty;

                    bool file_end_flg = false;
                    // Blank, comment and end-marker lines land here. comment holds the raw text
                    // only for "//" lines, so every other such line, the old end marker included,
                    // becomes a blank line; a new end marker is written at the end.
                    if (!get_kind_and_param(line, ref kind, ref param, ref comment, ref file_end_flg))
                    {
                        cWriter.WriteLine(comment);
                        continue;
                    }

                    // While the previous value line belonged to a replaced name, more lines of
                    // that name are dropped, since all current values were already written;
                    // comment lines in between do not end this run.
                    if ((cBase_info != null) || (cBase_Data != null))
                    {
                        if (
                            ((cBase_info != null) && (cBase_info.control_name == kind)) ||
                            ((cBase_Data != null) && (cBase_Data.data_name == kind))
                            )
                        {
                            continue;
                        }

                        // A line with another name ends the run and is then handled on its own.
                        cBase_info = null;
                        cBase_Data = null;
                    }

                    foreach (Contorol_Setting info in control_setting)
                    {
                        if (info.control_name == kind)
                        {
                            cBase_info = info;
                            break;
                        }
                    }

                    if (null != cBase_info)
                    {
                        // No comment is written, because the old comment lines are copied through;
                        // write_info sets execed_flg, so this control is not appended again at the
                        // end.
                        write_info(cWriter, cBase_info, false, false);
                        continue;
                    }

                    foreach (Ather_Setting.Data data in ather_setting.items)
                    {
                        if (data.data_name == kind)
                        {
                            cBase_Data = data;
                            break;
                        }
                    }

                    if (cBase_Data != null)
                    {
                        foreach (string para in cBase_Data.para_list)
                        {
                            cWriter.WriteLine(cBase_Data.data_name + para_start_char + para);
                        }
                        // Marks the entry as written, so it is not appended a second time after
                        // the loop.
                        cBase_Data.execed_flg = true;
                        continue;
                    }

                    // Names with no registration, the header lines included, are kept exactly as
                    // read.
                    cWriter.WriteLine(line);
                }

                // Controls whose names did not occur in the old file are appended, each with its
                // comment written right before its first value line.
                foreach (Contorol_Setting info in control_setting)
                {
                    if (false == info.execed_flg)
                    {
                        write_info(cWriter, info, false, true);
                    }
                }
                // Extra values whose names never appeared in the old file are appended too.
                foreach (Ather_Setting.Data data in ather_setting.items)
                {
                    if (false == data.execed_flg)
                    {
                        cWriter.WriteLine("");
                        cWriter.WriteLine(comment_char + data.comment_str);
                        foreach (string para in data.para_list)
                        {
                            cWriter.WriteLine(data.data_name + para_start_char + para);
                        }
                    }
                }

                // The end marker is written last, so a file cut short during the write is detected
                // by load_header.
                cWriter.WriteLine("");
                cWriter.WriteLine(END_STR);
            }
            catch (Exception ex)
            {
                err_msg += (ex.Message + "\n");
                ret = false;
            }
            finally
            {
                if (null != cWriter)
                {
                    cWriter.Close();
                }

                if (null != cReader)
                {
                    cReader.Close();
                }

                control_setting.Clear();
                ather_setting.Clear();
            }

            if (ret)
            {
                bool move_err = false;
                ret = common_file.file_rename(cTempFile, path, true, ref move_err);
                if (!ret)
                {
                    err_msg += "生成したファイル「" + cTempFile + "」の移動に失敗しました。\n";
                }
            }

            common_file.dir_delete_empty(temporary_dir, true, true);

            return ret;
        }

        /// <summary>
        /// Splits at every main separator outside enclosed values. For example, a&gt;b&gt;&gt;c
        /// gives a, b, "", c. Text without a separator, including an empty one, gives a single
        /// element.
        /// </summary>
        public static List<string> main_para_get(string para_str)
        {
            List<string> ret_list = new List<string>();
            for (int cIndex;
                ;)
            {
                if (-1 == (cIndex = main_sep_index(para_str)))
                {
                    break;
                }
                ret_list.Add(para_str.Substring(0, cIndex));
                // The rest is searched again from its own start, so an enclosed value right after
                // a main separator is recognised as a new field.
                para_str = para_str.Substring(cIndex + main_para_sep.Length);
            }
            ret_list.Add(para_str);

            return ret_list;
        }

        /// <summary>
        /// Index of the first main separator outside the values that param_str_make encloses, or
        /// -1. As in sub_para_get, an enclosed value starts a field: at the start of the text or
        /// after a separator.
        /// </summary>
        private static int main_sep_index(string para_str)
        {
            int index = 0;
            for (;;)
            {
                // A field that starts exactly at index with an enclosing pair closed further on is
                // skipped whole; an unclosed pair is treated as ordinary text.
                foreach (string enclosing in new string[] { Enclosing_Character_1, Enclosing_Character_2 })
                {
                    int close_index;
                    if ((index == para_str.IndexOf(enclosing, index)) &&
                        (-1 != (close_index = para_str.IndexOf(enclosing, index + enclosing.Length))))
                    {
                        index = close_index + enclosing.Length;
                        break;
                    }
                }
                int main_index = para_str.IndexOf(main_para_sep, index);
                int sub_index = para_str.IndexOf(sub_para_sep, index);
                // When the next main separator comes before the next sub separator, or no sub
                // separator follows, it is the answer (-1 when none). Otherwise the search moves
                // past the sub separator, where a new enclosed field may start. Example: for
                // ""a>b""|c>d the enclosed a>b is skipped, the search moves past the |, and 9, the
                // > before d, is returned.
                if ((-1 == sub_index) || ((-1 != main_index) && (main_index < sub_index)))
                {
                    return main_index;
                }
                index = sub_index + sub_para_sep.Length;
            }
        }

        /// <summary>
        /// Splits one field at the sub separator and removes the enclosing pairs param_str_make
        /// added. An enclosed value is recognised only at the start of the text or right after a
        /// separator and runs to the next identical pair, so separators inside it stay: ""a|b""|c
        /// gives a|b and c. Plain text is split at every separator, an empty text gives one empty
        /// value, and an unclosed pair adds a message to err_msg and returns the rest as one value.
        /// </summary>
        public static List<string> sub_para_get(string para)
        {
            List<string> ret_list = new List<string>();
            for (int cIndex;
                ;)
            {
                string para_sep_char = null;
                // The double-quote pair is tried first; the :: pair only when the first does not
                // start the text.
                if (0 == (cIndex = para.IndexOf(Enclosing_Character_1)))
                {
                    para_sep_char = Enclosing_Character_1;
                }
                else if (0 == (cIndex = para.IndexOf(Enclosing_Character_2)))
                {
                    para_sep_char = Enclosing_Character_2;
                }

                if (null != para_sep_char)
                {
                    para = para.Substring(para_sep_char.Length);

                    if (-1 != (cIndex = para.IndexOf(para_sep_char)))
                    {
                        ret_list.Add(para.Substring(0, cIndex));
                        para = para.Substring(cIndex + para_sep_char.Length);
                        // The separator after the closing pair ends the value, and at the end of
                        // the text no empty value follows.
                        if (para == string.Empty)
                        {
                            return ret_list;
                        }
                        // Text that follows a closing pair without a separator starts the next
                        // value: ""a""b gives a and b.
                        if (0 == para.IndexOf(sub_para_sep))
                        {
                            para = para.Substring(sub_para_sep.Length);
                        }
                        continue;
                    }
                    err_msg += "設定にパラメータを括る「" + para_sep_char + "」が使用され、閉じられていません。\n"
                               + "正しく動作しない可能性があります。";
                    // The rest, opening pair already removed, becomes the last value.
                    ret_list.Add(para);
                    return ret_list;
                }

                if (-1 == (cIndex = para.IndexOf(sub_para_sep)))
                {
                    break;
                }
                ret_list.Add(para.Substring(0, cIndex));
                para = para.Substring(cIndex + sub_para_sep.Length);
            }
            ret_list.Add(para);

            return ret_list;
        }

        /// <summary>
        /// Encloses a value for writing so the readers can restore it. A value containing either
        /// separator is wrapped in the double-quote pair, or in :: when it already contains that
        /// pair: a|b becomes ""a|b"". A value that only starts with one pair is wrapped in the
        /// other, so sub_para_get does not take its start for an opening pair. When both pairs
        /// occur, the value is returned unchanged and err_msg gets a message.
        /// </summary>
        public static string param_str_make(string str)
        {
            string ret_str = str;

            if ((-1 != str.IndexOf(main_para_sep)) || (-1 != str.IndexOf(sub_para_sep)))
            {
                string add_str = string.Empty;
                if (-1 != str.IndexOf(Enclosing_Character_1))
                {
                    if (-1 != str.IndexOf(Enclosing_Character_2))
                    {
                        err_msg += "リストに「" + Enclosing_Character_1 + "」と「"
                                 + Enclosing_Character_2 + "」の両方が含まれます。\n"
                                 + "設定で囲み文字として使用しているため、両方まとめて使用しないでください。";

                    }
                    else
                    {
                        add_str = Enclosing_Character_2;
                    }
                }
                else
                {
                    add_str = Enclosing_Character_1;
                }
                ret_str = add_str + str + add_str;
            }
            else if (str.IndexOf(Enclosing_Character_1) == 0)
            {
                if (-1 != str.IndexOf(Enclosing_Character_2))
                {
                    err_msg += "リストに「" + Enclosing_Character_1 + "」と「"
                               + Enclosing_Character_2 + "」の両方が含まれます。\n"
                               + "設定で囲み文字として使用しているため、両方まとめて使用しないでください。";
                }
                else
                {
                    ret_str = Enclosing_Character_2 + str + Enclosing_Character_2;
                }
            }
            else if (str.IndexOf(Enclosing_Character_2) == 0)
            {
                if (-1 != str.IndexOf(Enclosing_Character_1))
                {
                    err_msg += "リストに「" + Enclosing_Character_1 + "」と「"
                               + Enclosing_Character_2 + "」の両方が含まれます。\n"
                               + "設定で囲み文字として使用しているため、両方まとめて使用しないでください。";
                }
                else
                {
                    ret_str = Enclosing_Character_1 + str + Enclosing_Character_1;
                }
            }

            return ret_str;
        }

        /// <summary>
        /// Accepts exactly the texts bool.ToString produces, True and False, case-sensitively; null
        /// or empty gives false, and anything else throws ArgumentOutOfRangeException, which
        /// set_control turns into a false result.
        /// </summary>
        public static bool true_or_false_judge(string str)
        {
            bool ret = false;
            if (string.IsNullOrEmpty(str))
            {
                ret = false;
            }
            else if (str.Equals(true.ToString()))
            {
                ret = true;
            }
            else if (str.Equals(false.ToString()))
            {
                ret = false;
            }
            else
            {
                throw new ArgumentOutOfRangeException(str + " Unsuported(true or false)", "original");
            }

            return ret;
        }

        // ₋₋₋₋₋₋ ファイルの先頭情報読み取り ₋₋₋₋₋₋ 
        public static bool load_header(
            ref string path,
            Encoding encode,
            ref Encoding read_encode,
            ref float ver_float,
            ref string check_time,
            ref float format_ver,
            bool disp_flg = true)
        {
            // Reads every line of path and takes the header keys wherever they occur: encoding
            // marker, check time, versions and separators, the last two written straight into
            // main_para_sep and sub_para_sep. Success needs the encoding line and, for format 4.00
            // and later, the end marker. check_time and format_ver keep the caller's values when
            // the file lacks such lines; a missing file returns false with err_msg empty.
            bool ret = false;
            err_msg = string.Empty;
            string comment_str = string.Empty;
            string comment = string.Empty;
            string para_str = string.Empty;
            read_encode = null;
            ver_float = 0.0f;
            bool file_end_flg = false;

            if (File.Exists(path))
            {
                StreamReader cReader = null;
                try
                {
                    if (null == encode)
                    {
                        encode = System.Text.Encoding.Default;
                    }
                    cReader = new StreamReader(path, encode);

                    while (0 <= cReader.Peek())
                    {
                        para_str = cReader.ReadLine();

                        string kind = string.Empty;
                        string param = string.Empty;
                        // Other lines only update comment_str, the raw text of the last comment
                        // line, which goes into the error message if an exception occurs.
                        if (!get_kind_and_param(para_str, ref kind, ref param, ref comment, ref file_end_flg))
                        {
                            if (!string.IsNullOrEmpty(comment))
                            {
                                comment_str = comment;
                            }
                            continue;
                        }

                        if (kind == ENCODE)
                        {
                            // The reader may be replaced here; the new one starts again at the top
                            // of the file, so the loop reads the header a second time.
                            read_encode = reader_update(encode, param, path, ref cReader);
                            encode = read_encode;
                        }
                        else if (kind == CHECK_TIME)
                        {
                            check_time = param;
                        }
                        else if (kind == SETTING_VER)
                        {
                            if (param != string.Empty)
                            {
                                // SETTING_VER sets both versions; a FORMAT_VER line read later
                                // replaces format_ver, so a file with only SETTING_VER is judged
                                // by that value.
                                ver_float = common.decimal_string_to_float(param);
                                format_ver = ver_float;
                            }
                        }
                        else if (kind == FORMAT_VER)
                        {
                            if (param != string.Empty)
                            {
                                format_ver = common.decimal_string_to_float(param);
                            }
                        }
                        else if (kind == MAIN_SEP)
                        {
                            if (param != string.Empty)
                            {
                                // An empty value keeps the separator already in force.
                                main_para_sep = param;
                            }
                        }
                        else if (kind == SUB_SEP)
                        {
                            if (param != string.Empty)
                            {
                                sub_para_sep = param;
                            }
                        }
                    }

                    string set_str = string.Empty;
                    if (null != read_encode)
                    {
                        // Older formats carry no end marker, so for them the encoding line alone
                        // is enough.
                        if (format_ver >= 4.00f)
                        {
                            if (file_end_flg)
                            {
                                 ret = true;
                            }
                            else
                            {
                                set_str = "設定ファイル「" + common_path.get_file_name(path) + "」が最後まで読み込めませんでした。\n";
                            }
                        }
                        else
                        {
                            ret = true;
                        }
                    }
                    else
                    {
                        set_str = "設定ファイル「" + common_path.get_file_name(path) + "」が正しく読み込まれませんでした。\n";
                    }

                    // On failure the backup beside the file, path plus common.backup_extension, is
                    // checked with a recursive call, which also overwrites the separators and
                    // version outputs with the backup's values. A valid 4.00+ backup replaces path
                    // through the ref parameter: after the user picks Retry when disp_flg is set,
                    // or at once otherwise; Cancel keeps the failure.
                    if (!ret)
                    {
                        string old_path = path + common.backup_extension;
                        if (File.Exists(old_path))
                        {
                            // The recursive call resets err_msg; set_str is local, so it still
                            // holds this file's message for the dialog and errors below.
                            ret = load_header(ref old_path, encode, ref read_encode, ref ver_float, ref check_time, ref format_ver);
                            if (ret && (format_ver >= 4.00f))
                            {
                                if (disp_flg)
                                {
                                    set_str += "バックアップ「" + common_path.get_file_name(old_path) + "」が存在します。読み込みますか？" +
                                              "\n\n※重複して読み込むため、リスト等の設定が重複することがあります。設定を確認してください。";

                                    if (System.Windows.Forms.MessageBox.Show(set_str, "設定ファイル読み込みエラー", System.Windows.Forms.MessageBoxButtons.RetryCancel)
                                        == System.Windows.Forms.DialogResult.Retry)
                                    {
                                        path = old_path;
                                    }
                                    else
                                    {
                                        err_msg += set_str;
                                        ret = false;
                                    }
                                }
                                else
                                {
                                    path = old_path;
                                }
                            }
                            else
                            {
                                // Replaces err_msg instead of appending, combining this file's
                                // message with the backup's.
                                err_msg = set_str 
                                          + "バックアップ「" + common_path.get_file_name(old_path) + "」が存在しますが、バージョンが確認できませんでした。\n"
                                          + "旧バージョンの設定ファイルであれば、ファイル名を変更して最後起動してみてください。\n";
                                ret = false;
                            }
                        }
                        else
                        {
                            err_msg += set_str;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any read or parse exception fails the call; the message names the line being
                    // read and the last comment line.
                    err_msg += (ex.Message + "\n読み込み中文字列：" + para_str + "、コメント行：" + comment_str + "\n");
                    ret = false;
                }
                finally
                {
                    if (null != cReader)
                    {
                        cReader.Close();
                    }
                }
            }

            return ret;
        }

        // ₋₋₋₋₋₋ 構成閲覧、設定 ₋₋₋₋₋₋ 
        public static bool load_setthing(string path, Encoding encode)
        {
            // Applies every value line of path to the registered controls through set_control, in
            // file order, and stores lines of unknown names in ather_setting under the comment
            // read before them. Header lines are skipped, so the separators set by an earlier
            // load_header call stay in use, and registrations are not cleared here. A control that
            // fails makes the result false while reading goes on; a missing file returns true.
            bool ret = true;
            err_msg = string.Empty;
            string comment_str = string.Empty;
            string comment = string.Empty;
            string para_str = string.Empty;
            bool file_end_flg = false;

            float ver_float = 0.0f;
            float format_ver = 0.0f;

            if (File.Exists(path))
            {
                StreamReader cReader = null;
                try
                {
                    if (null == encode)
                    {
                        encode = System.Text.Encoding.Default;
                    }
                    cReader = new StreamReader(path, encode);


                    Contorol_Setting prev_info = null;
                    while (0 <= cReader.Peek())
                    {
                        para_str = cReader.ReadLine();
                        // The control of the line just before, when that line set one.
                        Contorol_Setting last_info = prev_info;
                        // Reset for every line, comment and blank lines included, so a comment
                        // between two lines of one TextBox starts its text anew.
                        prev_info = null;

                        string kind = string.Empty;
                        string param = string.Empty;
                        // comment_str keeps the text of the last non-empty "//" line, which
                        // becomes the comment of any unregistered name read after it.
                        if (!get_kind_and_param(para_str, ref kind, ref param, ref comment, ref file_end_flg))
                        {
                            if (!string.IsNullOrEmpty(comment))
                            {
                                // Strips the leading "//" and spaces: "  // Window size " gives
                                // "Window size".
                                comment_str = comment.Trim().Substring(comment_char.Trim().Length).Trim();
                            }
                            continue;
                        }

                        if (kind == ENCODE)
                        {
                            // 未定義で読み込んだファイルなので、変更不可
                            continue;
                        }
                        else if (kind == CHECK_TIME)
                        {
                            continue;   // 今は構造的に使われない
                        }
                        else if (kind == MAIN_SEP)
                        {
                            continue;
                        }
                        else if (kind == SUB_SEP)
                        {
                            continue;
                        }
                        else if (kind == SETTING_VER)
                        {
                            // The version lines only decide whether the end marker is required
                            // after the loop.
                            if (param != string.Empty)
                            {
                                ver_float = common.decimal_string_to_float(param);
                                format_ver = ver_float;
                            }
                            continue;
                        }
                        else if (kind == FORMAT_VER)
                        {
                            if (param != string.Empty)
                            {
                                format_ver = common.decimal_string_to_float(param);
                            }
                            continue;
                        }

                        Contorol_Setting controlInfo = null;
                        // The first registration with this name wins when a control was registered
                        // twice.
                        foreach(Contorol_Setting info in control_setting)
                        {
                            if (info.control_name == kind)
                            {
                                controlInfo = info;
                                break;
                            }
                        }

                        if (null != controlInfo)
                        {
                            // A failing control does not stop reading; only the overall result
                            // becomes false. The same control on consecutive lines adds to it.
                            if (!set_control(controlInfo, param, controlInfo == last_info))
                            {
                                ret = false;
                            }
                            prev_info = controlInfo;
                        }
                        else
                        {
                            // Unknown names are merged by name: repeated lines add parameters and
                            // the first comment stays.
                            ather_setting.set_data(kind, param, comment_str);
                            continue;
                        }
                    }


                    // Checked after all lines were applied, so the controls already hold this
                    // file's values when the backup is offered and Retry loads the backup on top
                    // of them. The dialog is shown here with no flag to suppress it.
                    if ((format_ver >= 4.00f) && (!file_end_flg))
                    {
                        string set_str = "設定ファイル「" + common_path.get_file_name(path) + "」が最後まで読み込めませんでした。\n";
                        string old_path = path + common.backup_extension;
                        if (File.Exists(old_path))
                        {
                            Encoding read_encode = Encoding.Default;
                            string check_time = string.Empty;

                            // load_header on the backup also installs the backup's separators for
                            // the reload.
                            ret = load_header(ref old_path, encode, ref read_encode, ref ver_float, ref check_time, ref format_ver);
                            if (ret && (format_ver >= 4.00f))
                            {
                                set_str += "バックアップ「" + common_path.get_file_name(old_path) + "」が存在します。読み込みますか？" +
                                          "\n\n※重複して読み込むため、リスト等の設定が重複することがあります。設定を確認してください。";

                                if (System.Windows.Forms.MessageBox.Show(set_str, "設定ファイル読み込みエラー", System.Windows.Forms.MessageBoxButtons.RetryCancel)
                                    == System.Windows.Forms.DialogResult.Retry)
                                {
                                    // The reload resets err_msg and uses the encoding load_header
                                    // returned for the backup.
                                    ret = load_setthing(old_path, read_encode);
                                }
                            }
                            else
                            {
                                err_msg = set_str 
                                          + "バックアップ「" + common_path.get_file_name(old_path) + "」が存在しますが、バージョンが確認できませんでした。\n"
                                          + "旧バージョンの設定ファイルであれば、ファイル名を変更して最後起動してみてください。\n";
                                ret = false;
                            }
                        }
                        else
                        {
                            err_msg += set_str;
                            ret = false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    err_msg += (ex.Message + "\n読み込み中文字列：" + para_str + "、コメント行：" + comment_str + "\n");
                    ret = false;
                }
                finally
                {
                    if (null != cReader)
                    {
                        cReader.Close();
                    }
                }
            }

            return ret;
        }


        // ₋₋₋₋₋₋ 補助関数 ₋₋₋₋₋₋ 
        private static string get_control_name(Control cont_obj, string ident_str)
        {
            // Example: control listBox1 on form MainForm with ident A gives MainForm.listBox1.A.
            // The control must sit on a form when it is registered, since FindForm returns null
            // otherwise and reading Name then throws.
            if (string.IsNullOrEmpty(ident_str))
            {
                return cont_obj.FindForm().Name + form_sep_char + cont_obj.Name;
            }
            else
            {
                return cont_obj.FindForm().Name + form_sep_char + cont_obj.Name + form_sep_char + ident_str;
            }
        }

        /// <summary>
        /// Reopens the file when the returned encoding differs from the current one and hands the
        /// new reader back through the ref parameter.
        /// </summary>
        private static Encoding reader_update(Encoding now_encode, string read_encode_str, string path, ref StreamReader cReader)
        {
            Encoding read_encode = Encoding.Default;
            
            if ((null != read_encode) && (read_encode != now_encode))
            {
                cReader.Close();
                cReader = null;
                cReader = new StreamReader(path, read_encode);
            }

            return read_encode;
        }

        /// <summary>
        /// Classifies one line. When the trimmed line contains '=', it returns true with name and
        /// value split at the first '=' and both trimmed, so values keep later '=' signs but lose
        /// outer spaces: name = a=b gives name and a=b. Otherwise it returns false, setting
        /// file_end_flg for a line starting with the end marker and comment to the untrimmed line
        /// for one starting with "//". file_end_flg is never cleared here, and the '=' test comes
        /// first, so a comment line holding '=' counts as a value line.
        /// </summary>
        private static bool get_kind_and_param(string data, ref string kind, ref string param, ref string comment, ref bool file_end_flg)
        {
            bool ret = false;

            int index;
            string cBuf = data.Trim();
            comment = string.Empty;

            if (-1 != (index = cBuf.IndexOf(para_start_char.Trim())))
            {
                kind = cBuf.Substring(0, index).Trim();
                param = cBuf.Substring(index + para_start_char.Trim().Length).Trim();

                ret = true;
            }
            else if (0 == cBuf.IndexOf(END_STR))
            {
                file_end_flg = true;
            }
            else
            {
                if (0 == (index = cBuf.IndexOf(comment_char.Trim())))
                {
                    comment = data;
                }
            }

            return ret;
        }

        /// <summary>
        /// Applies one value line to a control. The text is first split at main separators, and
        /// list controls then split each field with sub_para_get. List items and rows are added one
        /// line at a time, replacing an existing entry that matches ignoring case, while
        /// RadioButton, CheckBox, TextBox and NumericUpDown take the whole text. add_flg appends to
        /// a TextBox instead of replacing it. Any exception, such as a bad True/False text, gives
        /// false.
        /// </summary>
        private static bool set_control(Contorol_Setting info, string para_str, bool add_flg = false)
        {
            bool ret = true;
            Control cont_obj = info.control_obj;
            List<string> params_list = main_para_get(para_str);   // まずは「項目間セパレータ」で分ける
            List<string> para_params_list = null;
            try
            {
                if ((null == params_list) || (0 >= params_list.Count))
                {
                    return true;
                }

                Type obj_type = cont_obj.GetType();

                switch (obj_type.Name)
                {
                    case "ListBox":
                        ListBox cBox = (ListBox)cont_obj;
                        // Each main-separated field is one item, its text first and its selection
                        // second; write_info writes one item per line.
                        foreach (string cTarget in params_list)
                        {
                            if (null != para_params_list)
                            {
                                para_params_list.Clear();
                                para_params_list = null;
                            }
                            para_params_list = sub_para_get(cTarget);

                            // Items are cast to string, so a list holding other objects throws and
                            // set_control returns false. The break right after Remove is required
                            // because the collection may not change while it is being enumerated.
                            // The item text is compared without the flags after it.
                            foreach (string item in cBox.Items)
                            {
                                if (item.ToLower() == para_params_list[0].ToLower())
                                {
                                    cBox.Items.Remove(item);
                                    break;
                                }
                            }

                            // The item goes to the end of the list, so a reloaded item moves to
                            // the bottom and its selection is set through that last index.
                            cBox.Items.Add(para_params_list[0]);
                            if (para_params_list.Count > 1)
                            {
                                if (true_or_false_judge(para_params_list[1]))
                                {
                                    cBox.SetSelected(cBox.Items.Count - 1, true);
                                }
                            }
                        }

                        break;

                    case "CheckedListBox":
                        CheckedListBox cCBox = (CheckedListBox)cont_obj;
                        foreach (string cTarget in params_list)
                        {
                            if (null != para_params_list)
                            {
                                para_params_list.Clear();
                                para_params_list = null;
                            }
                            para_params_list = sub_para_get(cTarget);

                            foreach (string item in cCBox.Items)
                            {
                                if (item.ToLower() != para_params_list[0].ToLower())
                                {
                                    continue;
                                }
                                cCBox.Items.Remove(item);
                                break;
                            }
                            // An empty checked field, as in a||True, reads as unchecked.
                            bool checkState = false;
                            if (para_params_list.Count > 1)
                            {
                                if (true_or_false_judge(para_params_list[1]))
                                {
                                    checkState = true;
                                }
                            }
                            cCBox.Items.Add(para_params_list[0], checkState);
                            if (para_params_list.Count > 2)
                            {
                                if (true_or_false_judge(para_params_list[2]))
                                {
                                    cCBox.SetSelected(cCBox.Items.Count - 1, true);
                                }
                            }
                        }

                        break;

                    case "ListView":
                    case "ListViewEx":
                        ListView cView = (ListView)cont_obj;
                        // Only the first field holds the cells; the following fields are checked,
                        // group name and selected, in the order write_info writes them.
                        para_params_list = sub_para_get(params_list[0]);
                        // Missing cells are padded with empty text up to the column count: two
                        // cells in a three-column view give a, b and an empty third; more cells
                        // than columns reject the row with false.
                        if (cView.Columns.Count > para_params_list.Count)
                        {
                            for (int i = para_params_list.Count;
                                 i < cView.Columns.Count;
                                 ++i)
                            {
                                para_params_list.Add("");
                            }
                        }
                        else if (cView.Columns.Count < para_params_list.Count)
                        {
                            return false;
                        }

                        ListViewItem aItem = new ListViewItem(para_params_list.ToArray());
                        if (params_list.Count > 1)
                        {
                            if (true_or_false_judge(params_list[1]))
                            {
                                aItem.Checked = true;
                            }
                        }
                        if (params_list.Count > 2)
                        {
                            if (!string.IsNullOrEmpty(params_list[2]))
                            {
                                aItem.Group = cView.Groups[params_list[2]];
                            }
                        }
                        if (params_list.Count > 3)
                        {
                            if (true_or_false_judge(params_list[3]))
                            {
                                aItem.Selected = true;
                            }
                        }

                        // The first existing row equal in the check_column cells, or in all cells
                        // when none are set, ignoring case, is removed; the new row is then added
                        // at the end.
                        foreach (ListViewItem item in cView.Items)
                        {
                            bool same = true;
                            if (null != info.check_column)
                            {
                                foreach (int i in info.check_column)
                                {
                                    if (item.SubItems[i].Text.ToLower() != aItem.SubItems[i].Text.ToLower())
                                    {
                                        same = false;
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                for (int i = 0; i < item.SubItems.Count; ++i)
                                {
                                    if (item.SubItems[i].Text.ToLower() != aItem.SubItems[i].Text.ToLower())
                                    {
                                        same = false;
                                        break;
                                    }
                                }
                            }
                            if (same)
                            {
                                cView.Items.Remove(item);
                                break;
                            }
                        }

                        cView.Items.Add(aItem);
                        
                        break;

                    case "RadioButton":
                        RadioButton cRButton = (RadioButton)cont_obj;
                        // Uses the whole value text, which must be True, False or empty.
                        cRButton.Checked = true_or_false_judge(para_str);
                        break;

                    case "CheckBox":
                        CheckBox cCButton = (CheckBox)cont_obj;
                        cCButton.Checked = true_or_false_judge(para_str);
                        break;

                    case "TextBox":
                        TextBox cText = (TextBox)cont_obj;
                        // add_flg: a further line of a multiline text
                        cText.Text = add_flg ? (cText.Text + Environment.NewLine + para_str) : para_str;
                        break;

                    case "NumericUpDown":
                        NumericUpDown cNum = (NumericUpDown)cont_obj;
                        // A text that does not parse leaves 0, which the clamp below may change:
                        // with Minimum 1 and Maximum 10, abc gives 1 and 25 gives 10.
                        decimal param_num = 0;
                        try
                        {
                            param_num = decimal.Parse(para_str);
                        }
                        catch
                        {
                            err_msg += (cNum.Name + "の値(" + para_str + ")の取得に失敗\n");
                        }
                        if (param_num > cNum.Maximum)
                        {
                            cNum.Value = cNum.Maximum;
                        }
                        else if (param_num < cNum.Minimum)
                        {
                            cNum.Value = cNum.Minimum;
                        }
                        else
                        {
                            cNum.Value = param_num;
                        }
                        break;

                    case "ComboBox":
                        ComboBox cCombo = (ComboBox)cont_obj;
                        // Needs expansion_1 and a second field: the items are cleared and the
                        // saved list, with the saved selection, is handed to
                        // common_form.combo_add, so b>a|b gives selection b and items a and b.
                        // Otherwise the first field is assigned as SelectedItem.
                        if ((params_list.Count >= 2) && info.expansion_1)
                        {
                            para_params_list = sub_para_get(params_list[1]);
                            if (para_params_list.Count > 0)
                            {
                                cCombo.Items.Clear();
                                common_form.combo_add(cCombo, para_params_list, params_list[0], true);
                            }
                        }
                        else
                        {
                            cCombo.SelectedItem = params_list[0];
                        }
                        break;

                    default:
                        err_msg += "設定「" + obj_type.Name + "」はサポートされていません。\n";
                        ret = false;
                        break;
                }
            }
            catch
            {
                // Exceptions from parsing, casts or control calls end this line with false, and no
                // message is added to err_msg for them.
                ret = false;
            }
            finally
            {
                params_list.Clear();
                params_list = null;

                if (null != para_params_list)
                {
                    para_params_list.Clear();
                    para_params_list = null;
                }
            }

            return ret;
        }
    }
}
