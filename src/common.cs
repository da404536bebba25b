/*
 * Shared static helpers and constants for the program. The bit-flag tests turn an int mask into
 * decisions or into a 、-joined list of labels. Per-user settings are stored as string values under
 * a registry key built from a tool name and a version. get_last_int reads the number at the end of
 * a string by calling int_str_judge from the string half of this class. err_msg is the shared slot
 * those string helpers fill when they fail.
 */
using System;
using System.Windows.Forms;

namespace SelbeZa {
    /// <summary>
    /// 共通のクラス
    /// </summary>
    partial class common {
        /// <summary>
        /// Lookup set for IndexOfAny in the *_str_judge helpers; only ASCII digits count, so
        /// full-width digits are not treated as numbers.
        /// </summary>
        public static char[] numerical_str = { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' };
        public static char[] a_to_z_str = {'A', 'B', 'C', 'D', 'E', 'F', 'G', 'H', 'I', 'J', 'K', 'L', 'M', 'N',
            'O', 'P', 'Q', 'R', 'S', 'T', 'U', 'V', 'W', 'X', 'Y', 'Z' };

        /// <summary>
        /// 時間単位enum
        /// </summary>
        public enum unit_time { sec, min, hour };

        /// <summary>
        /// 時間単位　文字列
        /// </summary>
        public static string[] unit_time_str = { "秒間", "分間", "時間" };

        /// <summary>
        /// 拡張子 一時ファイル
        /// </summary>
        public const string temp_extension = ".tmp";

        /// <summary>
        /// 拡張子 バックアップファイル
        /// </summary>
        public const string backup_extension = "_old";

        /// <summary>
        /// ワイルドカード
        /// </summary>
        public const string wild_card = "*";

        /// <summary>
        /// エラーメッセージ格納用
        /// </summary>
        public static string err_msg = string.Empty;

        #region 2進数チェック

        /// <summary>
        /// bit16を指定して、各ビットのチェック対象文字列リストを作成する
        /// </summary>
        public static string bit_str_get(string[] str_list, int bit) {

            var result_str = string.Empty;

            // Bit 0 of bit selects str_list[0], bit 1 selects str_list[1] and so on; bits beyond
            // the list length are ignored. For example {"A","B","C"} with bit 5 (binary 101) gives
            // "A、C".
            for (var i = 0; i < str_list.Length; i++) {
                if ((bit & 0x1) > 0) {
                    if (result_str != string.Empty) {
                        result_str += "、";
                    }
                    result_str += str_list[i];
                }
                // Shifting moves the next label's bit into position 0 for the test above.
                bit >>= 1;
            }
            return result_str;
        }

        /// <summary>
        /// 2進数表記の特定の2つのビット条件の内、
        /// 最初に確認するビット条件で判定を行い、
        /// 該当しない場合は、次に確認するビット条件を確認して
        /// Trueの場合はresult_flgにTrue、Falseの場合はresult_flgにFalseをセットして
        /// 関数はTrueを返す。
        /// 2種類のビット条件が有効ではない場合は、result_flgは更新せず
        /// 関数はFalseを返却する。
        /// </summary>
        public static bool bit_match(Int32 bit, Int32 check_match_bit, Int32 check_unmatch_bit, ref bool result_flg) {
            bool ret = false;

            // The match bit is tested first, so it wins when both are set: bit 3 with match 1 and
            // unmatch 2 sets result_flg to true.
            if ((bit & check_match_bit) > 0) {
                result_flg = true;
                ret = true;

            } else if ((bit & check_unmatch_bit) > 0) {
                result_flg = false;
                ret = true;

            }
            // When neither bit is present, result_flg keeps the caller's value and false is
            // returned.
            return ret;
        }

        /// <summary>
        /// bit に check_bit の指定ビットが１つでも含まれているかを確認して、含まれている場合はTrueを返却する。
        /// </summary>
        public static bool any_bit_match(int bit, int check_match_bit) {
            bool ret = false;

            if ((bit & check_match_bit) > 0) {
                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// bitに trueビットが含まれていて、かつFalseビットが含まれていないものを判定して 存在する場合Trueを返す
        /// どちらかが含まれない場合はFalseを返却
        /// </summary>
        public static bool bit_true_and_false_match(int bit, int true_bit, int false_bit) {
            bool ret = false;

            // Bit 5 with true_bit 1 and false_bit 2 gives true; bit 7 with the same masks gives
            // false because bit 2 is set.
            if ((bit & true_bit) > 0) {
                if ((bit & false_bit) == 0) {
                    ret = true;
                }
            }
            return ret;
        }
        #endregion // 2進数チェック

        #region レジストリへの書き込み
        /// <summary>
        /// 自作ソフト用の設定値格納場所作成
        /// </summary>
        public static bool set_setting_reg(string tool_name, string ver, string data_kind_str, string set_str) {
            // CreateSubKey opens the key if it exists and otherwise creates the whole path under
            // HKEY_CURRENT_USER, so each Windows user has separate settings; the value is always
            // written as a string.
            var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\JALSAZO\" + tool_name + @"\" + ver);
            key.SetValue(data_kind_str, set_str);
            key.Close();

            return true;
        }

        /// <summary>
        /// 自作ソフト用の設定値取得
        /// </summary>
        public static bool get_setting_reg(string tool_name, string ver, string data_kind_str, ref string get_str) {
            // The key is opened read-only; when the tool or version key does not exist, false is
            // returned and get_str is left as passed in.
            var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\JALSAZO\" + tool_name + @"\" + ver, false);
            if(key == null) {
                return false;
            }

            // A missing value name makes GetValue return null, so get_str becomes null while the
            // method still returns true.
            get_str = (string)key.GetValue(data_kind_str);
            key.Close();

            return true;
        }
        #endregion

        #region 文字列変換
        /// <summary>
        /// 末尾に存在する連番の取得 ※連番が存在しない場合は -1を返す
        /// </summary>
        public static int get_last_int(string str) {
            int ret = -1;

            if (!string.IsNullOrEmpty(str)) {
                int i = 1;
                int renban = 0;
                // Each pass tests a suffix one character longer, and int_str_judge parses it only
                // if it starts with a digit. For "abc12", "2" gives 2, "12" gives 12, and "c12"
                // gives 0 and ends the loop, so 12 is returned. If a longer suffix no longer fits
                // in an int, parsing fails and the last value that fit is kept.
                while (int_str_judge(str.Substring(str.Length - i), ref renban) > 0) {
                    ret = renban;
                    i++;
                    // Ends the loop when the whole string is digits, so "42" returns 42.
                    if (i > str.Length) {
                        break;
                    }
                }
            }
            return ret;
        }
        #endregion
    }
}
