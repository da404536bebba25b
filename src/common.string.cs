/*
 * String helpers shared across the program. Parsers read a leading integer, long or decimal number
 * and report how many characters they used, and other helpers strip digits and separators, scale
 * two doubles to whole numbers in the same ratio, and measure or wrap text. At the core is a small
 * wildcard language: wild_str_check validates a pattern, wild_str_match tests a whole string
 * against one, and wild_str_change and outsize_str_delete cut matching pieces out of a text. When
 * their flags are set, both cutters normalise the text and the patterns with hankaku_change and
 * ToLower first, so matching ignores full-width form and case. Failures are reported through the
 * shared err_msg.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using Microsoft.VisualBasic;

namespace SelbeZa {
    #region 文字列に対する独自処理
    /// <summary>
    /// 文字列に対する独自処理 クラス
    /// </summary>
    partial class common {
        // hankaku_change用 変換対象の正規表現
        public const string hankaku_change_setting = @"[０-９Ａ-Ｚａ-ｚ－　，．・：；＋＊／￥＿＾￣｜＝！”＃＄％＆’（）｛｝［］＠‘]+";

        /// <summary>
        /// 文字列が数値から始まっているかを確認
        /// </summary>
        public static int int_str_judge(string str) {
            int ret = 0;
            // Returns only the count of leading digits; the parsed value is discarded.
            return int_str_judge(str, ref ret);
        }

        /// <summary>
        /// 文字列が数値から始まっているかを確認して、連番を取得
        /// </summary>
        public static int int_str_judge(string str, ref int renban) {
            var ret = 0;
            renban = 0;

            // Counts leading ASCII digits: IndexOfAny on a one-character substring gives 0 for a
            // digit and -1 otherwise. "123abc" gives 3 with renban 123, while "" or "abc" gives 0.
            for (int i = 0; i < str.Length; i++) {
                if (str.Substring(i, 1).IndexOfAny(numerical_str) != 0) {
                    break;
                }
                ret++;
            }
            if (ret > 0) {
                try {
                    // A run too long for an int, such as eleven 9s, makes Parse throw; the count
                    // is then reset to 0 and renban stays 0, so callers see no number.
                    renban = int.Parse(str.Substring(0, ret));
                } catch {
                    ret = 0;
                }
            }
            return ret;
        }

        /// <summary>
        /// 文字列がlong数値から始まっているかを確認
        /// </summary>
        public static int long_str_judge(string str) {
            long ret = 0;
            return long_str_judge(str, ref ret);
        }

        /// <summary>
        /// 文字列が数値から始まっているかを確認して、long型数値を取得
        /// </summary>
        public static int long_str_judge(string str, ref long renban) {
            var ret = 0;
            renban = 0;

            // Same scan as int_str_judge; the wider type accepts longer digit runs, and runs
            // beyond the long range fall back to 0.
            for (int i = 0; i < str.Length; i++) {
                if (str.Substring(i, 1).IndexOfAny(numerical_str) != 0) {
                    break;
                }
                ret++;
            }
            if (ret > 0) {
                try {
                    renban = long.Parse(str.Substring(0, ret));
                } catch {
                    ret = 0;
                }
            }
            return ret;
        }

        /// <summary>
        /// 文字列がゲーム用のスコア出力文字列かを判別
        /// </summary>
        public static int float_str_judge(string str) {
            float ret = 0;
            return float_str_judge(str, ref ret);
        }

        /// <summary>
        /// 文字列がゲーム用のスコア出力文字列かを判別して、数値を返却 NGの場合0、正常時に1以上を返す
        /// </summary>
        public static int float_str_judge(string str, ref float renban) {
            var ret = 0;
            renban = 0;
            var has_point = false;

            // Accepts digits and at most one '.', and a second '.' ends the scan. "12.5pts" gives
            // 4 and 12.5, while "1.2.3" stops at "1.2" and gives 3.
            for (int i = 0; i < str.Length; i++) {
                if (str.Substring(i, 1).IndexOfAny(numerical_str) == 0) {
                    // 0～9の場合
                    ret++;
                } else if (str.Substring(i, 1).IndexOf(".") == 0 && !has_point) {
                    // .の場合
                    ret++;
                    has_point = true;
                } else {
                    break;
                }
            }
            if (ret > 0) {
                try {
                    // float.Parse uses the current culture's number format; if it rejects the
                    // prefix, as with a lone ".", the count becomes 0.
                    renban = float.Parse(str.Substring(0, ret));
                } catch {
                    ret = 0;
                }
            }
            return ret;
        }

        /// <summary>
        /// countがint.Maxを超えていないか確認
        /// </summary>
        public static int count_safe(long count) {
            int ret = 0;

            // Clamps only from above: 3000000000 becomes 2147483647.
            if(int.MaxValue < count) {
                ret = int.MaxValue;
            } else {
                ret = (int)count;
            }

            return ret;
        }

        /// <summary>
        /// 数字以外をすべて除外  起動．や　数字中の . , などは全削除
        /// </summary>
        public static string decimal_pickup(string src) {
            System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex("[^0-9]");
            // Keeps only ASCII digits, so "1,234.5" becomes "12345" and full-width digits are
            // dropped.
            return r.Replace(src, "");
        }

        /// <summary>
        /// 数字以外をすべて除外し、小数点付き数値に変換  起動．や　数字中の , などは全削除
        /// </summary>
        public static float decimal_string_to_float(string src) {
            System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex("[^0-9.]");
            float result = 0;

            try {
                string text = r.Replace(src, "");

                int index = -1;
                // Keeps the first '.' and deletes every later one. "v1.2.3" is reduced to "1.2.3"
                // and then to "1.23", which parses as 1.23. index is not advanced after a deletion
                // because the next character has shifted into that position.
                if((index = text.IndexOf(".")) != -1) {
                    index += 1;
                    while((index = text.IndexOf(".", index)) != -1) {
                        text = text.Substring(0, index) + text.Substring(index + 1);
                    }
                }

                // Text left empty, such as input with no digits, makes Parse throw; the empty
                // catch leaves the result at 0.
                result = float.Parse(text);
            } catch { }

            return result;
        }

        /// <summary>
        /// 2数値のdouble型をint型に変換して、最大公約数にて比率を出力
        /// </summary>
        public static bool ratio_double_to_int(double double_x, double double_y, out int int_x, out int int_y) {
            long mul = 1;

            // Both values are scaled by 1, 10, 100 and so on until both are whole, then returned
            // as scaled, or until either passes the int range. For example, (1.5, 2) gives
            // (15, 20).
            while (true) {
                long long_x, long_y;
                long_x = (long)(double_x * mul);
                long_y = (long)(double_y * mul);

                if (long_x > int.MaxValue || long_y > int.MaxValue) {
                    break;
                }

                if ((long_x == double_x * mul) && (long_y == double_y * mul)) {
                    int_x = (int)long_x;
                    int_y = (int)long_y;
                    return true;
                }

                mul *= 10;
            }

            // Reached once a scaled value passes int.MaxValue before both became whole; for
            // example, 3000000000 fails on the first pass. Both outputs are then -1.
            int_x = -1;
            int_y = -1;
            return false;
        }

        #region ワイルドカードの理解
        /// <summary>
        /// ワイルドカード（*）を含む設定文字列との一致判定
        /// </summary>
        public static bool wild_str_match(string str, string wild_str) {
            int hit_index = 0;

            // Only the first '*' splits the pattern. str must be at least as long as the pattern
            // without that '*'; otherwise the exact comparison below decides, and it fails.
            if ((hit_index = wild_str.IndexOf('*')) != -1 && str.Length >= wild_str.Length - 1) {
                var before_str = wild_str.Substring(0, hit_index);
                var after_str = wild_str.Substring(hit_index + 1);

                // before_str must be a prefix and after_str a suffix, so "abc*.txt" matches
                // "abc1.txt" but not "xabc1.txt" or "abc1.txt.bak".
                if (before_str != string.Empty && str.IndexOf(before_str) != 0) {
                    return false;
                }
                if (after_str == string.Empty || str.Length - after_str.Length == str.LastIndexOf(after_str)) {
                    return true;
                }
                return false;
            }

            if (str.Equals(wild_str)) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// ワイルドカード設定リストのいずれかと一致するかを判定
        /// </summary>
        public static bool wild_str_match(string str, List<string> wild_list) {
            bool ret_flg = false;

            // Returns true as soon as one pattern matches; an empty list gives false.
            foreach (var wild_str in wild_list) {
                if (wild_str_match(str, wild_str)) {
                    ret_flg = true;
                    break;
                }
            }

            return ret_flg;
        }

        /// <summary>
        /// ワイルドカード設定の正否判別 
        /// </summary>
        public static bool wild_str_check(bool nomal_flg, bool single_flg, bool double_flg, string str) {
            bool ret_flg = false;
            int wild_count = 0;
            int index = -1;
            // Counts every '*'; the search restarts one past each hit, so "a**b" counts 2.
            while ((index = str.IndexOf(common.wild_card, index + 1)) != -1) { 
                wild_count++;
            }

            switch (wild_count) {
            case 0:
                if (nomal_flg) {
                    ret_flg = true;
                }
                break;
            case 1:
                if (single_flg) {
                    ret_flg = true;
                }
                break;
            // Two stars are accepted only as an adjacent pair at the start or end, so "**abc" and
            // "abc**" pass while "a**b" and "*a*" fail. Three or more stars match no case and
            // always fail.
            case 2:
                if (double_flg) {
                    index = str.IndexOf("**");
                    if(-1 != index) {
                        if(index == 0 || index == str.Length - 2) {
                            ret_flg = true;
                        }
                    }
                }
                break;
            }

            if (!ret_flg) {
                // The message lists only the forms allowed by the flags passed in, and it is
                // stored in err_msg for the caller to show.
                string msg = "「*」の設定方法に誤りがあります。\n";
                if (nomal_flg) {
                    msg += "\tなしの場合、可";
                }
                if (single_flg) {
                    msg += "\t１つの場合、どこでも可\n";
                }
                if (double_flg) {
                    msg += "\t2つの場合、先頭もしくは末尾で連続\n";
                }
                msg += "\tその他の場合、不可";
                err_msg = msg;
            }

            return ret_flg;
        }

        /// <summary>
        /// Normalises str and each pattern, then removes whatever each pattern in wild_setting
        /// matches. Patterns are applied in list order to the shrinking text. Returns null if a
        /// half-width conversion throws.
        /// </summary>
        public static string wild_str_change(List<string> wild_setting, bool hankaku_change_flg, string hankaku_setthing, bool lower_change_flg, string str) {
            string result = str;

            if (hankaku_change_flg) {
                try {
                    // hankaku_change returns null for empty input, so ?? keeps the later string
                    // calls working on an empty result.
                    result = hankaku_change(result, hankaku_setthing) ?? string.Empty;
                } catch {
                    return null;
                }
            }
            if (lower_change_flg) {
                result = result.ToLower();
            }

            // 設定文字列に一致する部分を除外
            for (int i = 0; i < wild_setting.Count; i++) {
                var set_str = wild_setting[i];

                if (hankaku_change_flg) {
                    try {
                        // Patterns are converted with the default hankaku_change class rather than
                        // hankaku_setthing. An empty pattern comes back null and is skipped by the
                        // check below.
                        set_str = hankaku_change(set_str, string.Empty);
                    } catch {
                        return null;
                    }
                }
                // An empty pattern, or one made only of '*', would search for an empty string,
                // which IndexOf always finds at 0, so the loops below could never end.
                if (string.IsNullOrEmpty(set_str) || (set_str.Replace(common.wild_card, "").Length == 0)) {
                    continue;
                }
                if (lower_change_flg) {
                    set_str = set_str.ToLower();
                }

                int hit_index = 0;
                int ret_idx = 0;
                int idx_buf = 0;

                // A leading "**x" keeps only the text after the last x, and a trailing "x**" keeps
                // only the text before the first x. With "**_", "a_b_c" becomes "b_c" and then
                // "c".
                if ((hit_index = set_str.IndexOf("**")) != -1) {
                    // 両ワイルドカード
                    if (hit_index == 0) {
                        set_str = set_str.Substring(2);
                        while ((idx_buf = result.IndexOf(set_str)) != -1) {
                            // Drops the text up to and including the hit, repeating until set_str
                            // no longer occurs.
                            result = result.Substring(idx_buf + set_str.Length);
                        }
                    } else {
                        set_str = set_str.Substring(0, hit_index);
                        while ((ret_idx = result.IndexOf(set_str)) != -1) {
                            result = result.Substring(0, ret_idx);
                        }
                    }

                } else if ((hit_index = set_str.IndexOf(common.wild_card)) != -1) {
                    // シングルワイルドカード
                    if (hit_index == 0) {
                        // A single leading or trailing '*' behaves here like the "**" forms above:
                        // it cuts through the last occurrence or at the first.
                        set_str = set_str.Substring(1);
                        while ((idx_buf = result.IndexOf(set_str)) != -1) {
                            result = result.Substring(idx_buf + set_str.Length);
                        }

                    } else if (hit_index == set_str.Length - 1) {
                        set_str = set_str.Substring(0, hit_index);

                        while ((ret_idx = result.IndexOf(set_str)) != -1) {
                            result = result.Substring(0, ret_idx);
                        }

                    } else {
                        var before_str = set_str.Substring(0, hit_index);
                        var after_str = set_str.Substring(hit_index + 1);

                        // Removes each span from before_str to the next after_str, searched from
                        // one past the start of before_str. With "[*]", "x[1]y[2]z" becomes
                        // "xy[2]z" and then "xyz". A before_str with no later after_str ends the
                        // loop and leaves the text as it is.
                        while ((ret_idx = result.IndexOf(before_str)) != -1) {
                            if ((idx_buf = result.IndexOf(after_str, ret_idx + 1)) == -1) {
                                break;
                            }
                            result = result.Substring(0, ret_idx) + result.Substring(idx_buf + after_str.Length);
                        }
                    }
                } else {
                    // Without '*', every occurrence is removed; the search restarts from the start
                    // because a removal can join text into a new occurrence.
                    while ((ret_idx = result.IndexOf(set_str)) != -1) {
                        result = result.Substring(0, ret_idx) + result.Substring(ret_idx + set_str.Length);
                    }
                }
            }
            

            return result;

        }

        /// <summary>
        /// Like wild_str_change, but single-star and middle-star cuts are widened to separator_char
        /// boundaries and replaced with replace_str, which removes whole separator-delimited
        /// tokens. The "**" forms still cut without inserting replace_str. Returns null if a
        /// half-width conversion throws.
        /// </summary>
        public static string outsize_str_delete(string str, List<string> out_side_str, char[] separator_char, bool lower_change_flg, bool hankaku_change_flg, string change_setting,string replace_str) {
            string result = str;

            if (hankaku_change_flg) {
                try {
                    result = hankaku_change(result, change_setting);
                } catch {
                    return null;
                }
                // hankaku_change returns an empty string when change_setting is not a valid regex,
                // and null for empty input; the result is empty in both cases.
                if(string.IsNullOrEmpty(result)) {
                    return string.Empty;
                }
            }
            if (lower_change_flg) {
                result = result.ToLower();
            }

            // 除外する文字列を除外
            foreach (var str_tmp in out_side_str) {
                // Empty and star-only patterns are skipped, since their search text would be empty
                // and always found.
                if (str_tmp.Replace(common.wild_card, "").Length == 0) {
                    continue;
                }
                var set_str = str_tmp;

                if (hankaku_change_flg) {
                    try {
                        set_str = hankaku_change(set_str, change_setting);
                    } catch {
                        return null;
                    }
                    // Once earlier patterns have emptied the text, this branch stops and returns
                    // the empty string.
                    if (result == string.Empty) {
                        return string.Empty;
                    }
                }
                if (lower_change_flg) {
                    set_str = set_str.ToLower();
                }

                int hit_index = 0;
                int ret_idx = 0;
                int idx_buf = 0;
                if ((hit_index = set_str.IndexOf("**")) != -1) {
                    // 両ワイルドカード
                    if (hit_index == 0) {
                        set_str = set_str.Substring(2);
                        while ((idx_buf = result.IndexOf(set_str)) != -1) {
                            result = result.Substring(idx_buf + set_str.Length);
                        }
                    } else {
                        set_str = set_str.Substring(0, hit_index);

                        while ((ret_idx = result.IndexOf(set_str)) != -1) {
                            result = result.Substring(0, ret_idx);
                        }
                    }

                } else if ((hit_index = set_str.IndexOf(common.wild_card)) != -1) {
                    // シングルワイルドカード
                    if (hit_index == 0) {
                        // For "*x", each x is removed together with the token it ends. The cut
                        // starts at the separator before it (LastIndexOfAny searches backward from
                        // idx_buf) or at the start of the text. With separator ' ' and replace_str
                        // "", "*.tmp" turns "a b.tmp c" into "a c": the separator before the token
                        // is removed and the one after it stays.
                        set_str = set_str.Substring(1);
                        while ((idx_buf = result.IndexOf(set_str)) != -1) {
                            ret_idx = result.LastIndexOfAny(separator_char, idx_buf);
                            if (ret_idx != -1) {
                                result = result.Substring(0, ret_idx) + replace_str + result.Substring(idx_buf + set_str.Length);
                            } else {
                                // With no separator before x, everything up to the end of x is
                                // dropped and replace_str is not inserted.
                                result = result.Substring(idx_buf + set_str.Length);
                            }
                        }
                        continue;

                    } else if (hit_index == set_str.Length - 1) {
                        set_str = set_str.Substring(0, hit_index);

                        while ((ret_idx = result.IndexOf(set_str)) != -1) {
                            // For "x*", the cut runs from x up to the next separator, which is
                            // kept. With ' ' and "", "tmp*" turns "a tmpfile b" into "a  b".
                            idx_buf = result.IndexOfAny(separator_char, ret_idx);
                            if (idx_buf != -1) {
                                // When x is directly followed by a separator, the '*' is taken to
                                // cover the following token instead, so "a tmp b c" becomes "a
                                // c".
                                if(idx_buf == ret_idx + set_str.Length) {
                                    idx_buf = result.IndexOfAny(separator_char, idx_buf + 1);
                                }
                                if(idx_buf != -1) {
                                    result = result.Substring(0, ret_idx) + replace_str + result.Substring(idx_buf);
                                } else {
                                    // No separator follows, so the text is cut off at x.
                                    result = result.Substring(0, ret_idx);
                                }
                            } else {
                                result = result.Substring(0, ret_idx);
                            }
                        }
                        continue;

                    } else {
                        var before_str = set_str.Substring(0, hit_index);
                        var after_str = set_str.Substring(hit_index + 1);

                        while ((ret_idx = result.IndexOf(before_str)) != -1) {
                            if ((idx_buf = result.IndexOf(after_str, ret_idx + 1)) == -1) {
                                break;
                            }
                            // Unlike wild_str_change, the removed span is replaced with
                            // replace_str, both here and for plain patterns below.
                            result = result.Substring(0, ret_idx) + replace_str + result.Substring(idx_buf + after_str.Length);
                        }
                    }
                } else {
                    while ((ret_idx = result.IndexOf(set_str)) != -1) {
                        result = result.Substring(0, ret_idx) + replace_str + result.Substring(ret_idx + set_str.Length);
                    }
                }
            }

            return result;
        }
        #endregion

        #region 文字列を半角に変換
        // 全角・半角を変更して、比較
        private static string myReplacer(Match m) {
            // VbStrConv.Narrow converts the full-width characters in the matched text to their
            // half-width forms.
            return Strings.StrConv(m.Value, VbStrConv.Narrow, 0);
        }
        /// <summary>
        /// Converts only the parts of str matched by change_setting, or by hankaku_change_setting
        /// when change_setting is empty, to half-width. Returns null for null or empty str. Returns
        /// string.Empty, after storing a message in err_msg, when the conversion throws, such as
        /// for a pattern that is not a valid regex.
        /// </summary>
        public static string hankaku_change(string str, string change_setting) {
            string ret_str = string.Empty;
            if (string.IsNullOrEmpty(str)) {
                return null;
            }

            if (change_setting == null || change_setting == string.Empty) {
                change_setting = common.hankaku_change_setting;
            }

            try {
                Regex hankaku_change_reg = new Regex(change_setting);
                ret_str = hankaku_change_reg.Replace(str, new MatchEvaluator(myReplacer));

            } catch {
                // The message embeds the rejected pattern and a sample so the user can correct the
                // setting.
                err_msg = "全角・半角変換の変換コードに誤りがあります。\n設定を確認してください。\n\n全角・半角を区別して実行する場合「はい」、設定を見直す場合「いいえ」、終了する場合「キャンセル」を押下してください。\n\n変換コード：" + change_setting + "\n例：[０-９Ａ-Ｚａ-ｚ－\u3000]+";

            }

            return ret_str;
        }
        #endregion

        /// <summary>
        /// string型リスト  をsperatrで区切ってstring型に
        /// </summary>
        public static string listString_to_String(List<string> str_list, string sep_char) {
            var ret_str = string.Empty;
            var init_flg = true;

            // A null or empty list gives ""; {"a","b"} with "," gives "a,b".
            if (str_list != null && str_list.Count > 0) {
                foreach (var str in str_list) {
                    if (init_flg) {
                        init_flg = false;
                    } else {
                        ret_str += sep_char;
                    }
                    ret_str += str;
                }
            }

            return ret_str;
        }
        
        /// <summary>
        /// String型 特殊文字の削除
        /// </summary>
        public static string special_char_delete(string str) {
            List<char> ch_list = str.ToList();

            // Walks backwards so RemoveAt does not shift characters that are still to be checked;
            // characters with code values from 8000 up to 8999 are dropped.
            for (int i = ch_list.Count - 1; i >= 0; i--) {
                if (ch_list[i] >= 8000 && ch_list[i] < 9000) {
                    ch_list.RemoveAt(i);
                }
            }

            var result = new string(ch_list.ToArray());
            ch_list.Clear();
            ch_list = null;
            return result;
        }

        /// <summary>
        /// 全角空白含め、区切り文字の指定文字が含まれていた場合は、指定文字で囲む処理
        /// </summary>
        public static string in_sepchar_change_surrounded_str(string base_str, char[] sep_char, string before_str, string after_str) {
            string ret = base_str.Trim();

            // The text is trimmed first, and it is wrapped only when a separator appears after its
            // first character. With ' ' as separator and "[" and "]" as marks, " my file " becomes
            // "[my file]" while "file" stays as is.
            if (ret.IndexOfAny(sep_char) > 0) {
                ret = before_str + ret + after_str;
            }

            return ret;
        }

        #region プログラム関連
        /// <summary>
        /// 指定文字位置から特定の文字までを削除する。
        /// </summary>
        public static string front_word_delete(string str, int index, string switch_str) {
            string ret_str = str;

            int pos = index -1;

            var exist_flg = false;
            // Scanning back from index - 1, spaces (ASCII or ideographic) before the word are
            // skipped, then the word itself. pos stops on the space in front of the word, or
            // reaches -1 when the word runs to the start of str.
            for (; pos >= 0; pos--) {
                if (str[pos] == (char)0x20 || str[pos] == (char)0x3000) {
                    // 空白検出
                    if (exist_flg) {
                        break;
                    } else {
                        continue;
                    }
                }
                exist_flg = true;

            }
            if (pos != -1) {
                if (!string.IsNullOrEmpty(switch_str)) {
                    // With switch_str set, the word must begin with it, otherwise str is returned
                    // unchanged.
                    if (pos + 1 != str.IndexOf(switch_str, pos + 1)) {
                        return str;
                    }
                }
                // Removes from the space before the word through index - 1. For "cmd -o file" with
                // index 6 and switch_str "-", pos stops at 3 and the result is "cmd file".
                ret_str = str.Substring(0, pos) + str.Substring(index);
            } else {
                // A word that starts at position 0 is not deleted.
                ret_str = str;
            }
            return ret_str;
        }

        /// <summary>
        /// 文字列の全長を取得
        /// </summary>
        public static int get_string_width(string str, int one_width, int encode_index = 0) {
            int ret = 0;

            Encoding enc;

            // Encoding.Default is the platform's default encoding, so which characters count as
            // double width depends on it.
            enc = Encoding.Default;

            for (int i = 0; i < str.Length; i++) {
                if (isZenkaku(str[i], enc)) {
                    ret += 2;
                } else {
                    ret += 1;
                }
            }

            // Each multi-byte character counts as two units, so with one_width 8, "aあ" gives (1 +
            // 2) * 8 = 24 when あ encodes to more than one byte.
            return ret * one_width;
        }

        /// <summary>
        /// 文字が全角か否かを判断します。
        /// </summary>
        /// <param name="moji">判断する文字</param>
        /// <param name="encode">文字のエンコード</param>
        /// <returns>結果</returns>
        public static bool isZenkaku(char moji, System.Text.Encoding encode) {
            //半角なら、nは1
            //全角なら、nは2以上。
            string tmp = moji.ToString();
            int n = encode.GetByteCount(tmp);

            //追記：全角なら true、半角なら false を返す
            return (n > 1) ? true : false;
        }

        /// <summary>
        /// 文字が半角か否かを判断します。
        /// </summary>
        /// <param name="moji">判断する文字</param>
        /// <param name="encode">文字のエンコード</param>
        /// <returns>結果</returns>
        public static bool isHankaku(char moji, System.Text.Encoding encode) {
            return !isZenkaku(moji, encode);
        }

        #endregion

        #region 待機処理
        /// <summary>
        /// 指定時間 待機
        /// </summary>
        /// <param name="m_sec"></param>
        public static void Delay(int m_sec) {
            // Blocks the calling thread until the delay ends; on the UI thread, the form stops
            // responding for that time.
            System.Threading.Tasks.Task.Delay(m_sec).Wait();
        }

        #endregion
    }
    #endregion // 文字列に対する独自処理
}
