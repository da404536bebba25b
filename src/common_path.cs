/*
 * Static helpers that treat Windows-style paths as strings: they find the shared leading folder of
 * several paths, join a base folder onto relative paths and strip it off again, add a wildcard and
 * double quotes to results, expand folders into their contents, and normalize paths. Comparisons
 * mostly go through path_equals, which cleans both sides with path_clean and ignores case, so
 * doubled or trailing separators and "." or ".." parts do not affect a match. path_match_str finds
 * the components two paths share and get_common_dir folds it over a list, while the "_and_set"
 * methods first join or strip common_dir and then pass the result to set_ast_and_double_quot.
 * Several methods read the disk through File.Exists, Directory.Exists or
 * Directory.GetFileSystemEntries, so their results follow the file system at call time, and
 * get_current_fullpath may show a message box on failure.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace SelbeZa
{
    /// <summary>
    /// Declares no fields, so nothing is kept between calls; methods that need the disk or
    /// Environment.CurrentDirectory read them at call time.
    /// </summary>
    internal class common_path
    {
        /// <summary>
        /// Tries each list entry in order and stops at the first one that is child_path itself or
        /// an ancestor folder of it; an empty list gives false. The test works per path component,
        /// so "C:\a" counts for "C:\a\x.txt" but not for "C:\ab\x.txt".
        /// </summary>
        public static bool check_parent_item_exists(List<string> check_parent_list, string child_path)
        {
            bool exists_flg = false;

            foreach (string parent_path in check_parent_list)
            {
                exists_flg = check_parent_item_exists(parent_path, child_path);
                if (exists_flg) break;
            }

            return exists_flg;
        }
        /// <summary>
        /// Decides whether parent_path is child_path or one of its ancestors: path_match_str gives
        /// the leading components the two share, and the answer is true once that shared part
        /// equals parent_path after cleaning and case folding. Example: parent "C:\a" and child
        /// "C:\a\b\c.txt" share "C:\a", so true; parent "C:\ab" and child "C:\a\x" share only
        /// "C:\", the loop climbs to "C:\a", which is shorter than the parent, and false is
        /// returned.
        /// </summary>
        public static bool check_parent_item_exists(string parent_path, string child_path)
        {
            bool exists_flg = false;

            string search_path = child_path;
            do
            {
                string match_str = path_match_str(parent_path, search_path);
                // An empty or null shared part means the first components already differ, for
                // example two different drives, so no level of child_path can lie under
                // parent_path.
                if (string.IsNullOrEmpty(match_str)) break;

                if (path_equals(match_str, parent_path))
                {
                    exists_flg = true;
                    break;
                }

                // Climbs one level; the loop ends once the remaining path is shorter than
                // parent_path, which then cannot contain it, or once get_parent_path finds no
                // separator and returns null.
                search_path = get_parent_path(search_path);

            } while (!string.IsNullOrEmpty(search_path) && parent_path.Length <= search_path.Length);

            return exists_flg;
        }
        /// <summary>
        /// Passes a null error message, which makes the worker skip its existence check for each
        /// path; any collected error text is thrown away and the caller sees only a null result.
        /// </summary>
        public static string get_common_dir(List<string> path_list, string path_base, bool parent_flg = false)
        {
            string error_message = null;

            return get_common_dir(path_list, path_base, ref error_message, parent_flg);
        }
        /// <summary>
        /// Without a base folder; because the error message starts as null, missing paths are not
        /// reported, and null comes back only on a component mismatch or when the first path has no
        /// parent folder.
        /// </summary>
        public static string get_common_dir(List<string> path_list, bool parent_flg = false)
        {
            string error_message = null;

            return get_common_dir(path_list, ref error_message, parent_flg);
        }
        /// <summary>
        /// A non-empty path_base wins outright: it is returned unchanged, with no trailing
        /// separator added and no check against path_list. Only an empty base computes the shared
        /// folder from the list.
        /// </summary>
        public static string get_common_dir(List<string> path_list, string path_base, ref string err_msg, bool parent_flg = false)
        {
            if (string.IsNullOrEmpty(path_base))
            {
                return get_common_dir(path_list, ref err_msg, parent_flg);
            }
            else
            {
                return path_base;
            }
        }
        /// <summary>
        /// パス一覧から共有パスを取得
        /// </summary>
        /// <param name="path_list">対象パス一覧</param>
        /// <param name="err_msg">エラーメッセージ</param>
        /// <param name="parent_flg">親フォルダ取得フラグ、true=親フォルダ、false=ディレクトリ一致部分（デフォルト）</param>
        /// <returns>共有パス、フォルダのため末尾にディレクトリ区切り付き</returns>
        public static string get_common_dir(List<string> path_list, ref string err_msg, bool parent_flg = false)
        {
            // Folds path_match_str over the list: the first path seeds common_dir and each later
            // path narrows it to the components both share. Errors are gathered in
            // error_work_dirs, so one call reports every missing path up to a mismatch. Example:
            // with C:\a\b\x.txt an existing file, ["C:\a\b\x.txt", "C:\a\c"] seeds "C:\a\b",
            // narrows to "C:\a" and returns "C:\a\".
            string common_dir      = null;
            string return_dir      = null;
            string error_work_dirs = string.Empty;

            foreach (string path in path_list)
            {
                //引数エラーチェック
                if ((null != err_msg) && (!File.Exists(path)) && (!Directory.Exists(path)))
                {
                    error_work_dirs += "「" + path + "」が存在しない\n";
                }

                if (string.IsNullOrEmpty(common_dir))
                {
                    // A file cannot be the shared folder, so its parent seeds the search, and
                    // parent_flg forces the parent for a folder too. A first path with no
                    // separator has no parent, and null is returned at once without touching
                    // err_msg.
                    if ((File.Exists(path)) || (parent_flg))
                    {
                        common_dir = get_parent_path(path);
                        if (string.IsNullOrEmpty(common_dir)) return null;
                    }
                    else common_dir = path;
                }
                else
                {
                    string match_str;
                    // path_match_str returns null only when even the first components differ, such
                    // as two different drives; the loop stops there and the recorded message makes
                    // the method return null.
                    if ((match_str = path_match_str(path, common_dir)) == null)
                    {
                        error_work_dirs += "ディレクトリ構造が一致しません。\n（処理中パス：" + path + "、親パス：" + common_dir + "）\n";
                        break;
                    }
                    else
                    {
                        common_dir = match_str;
                    }
                }

            }

            //エラーメッセージ付加
            if (error_work_dirs != string.Empty)
            {
                // Any recorded error, missing path or mismatch, discards the shared folder: the
                // text is appended to err_msg and null is returned.
                err_msg += error_work_dirs;
            }
            else
            {
                // A drive root from path_match_str already ends in a separator, so "C:\" is not
                // doubled here.
                if (!common_dir.EndsWith(Path.DirectorySeparatorChar.ToString())) common_dir = common_dir + Path.DirectorySeparatorChar.ToString();
                return_dir = common_dir;
            }
            return return_dir;
        }
        /// <summary>
        /// 2パス間の最上位一致部分を取得（フォルダのため末尾にディレクトリ区切り付き）
        /// </summary>
        /// <param name="path_1">対象パス１</param>
        /// <param name="path_2">対象パス２</param>
        /// <returns>一致文字列（フォルダ）</returns>
        public static string path_match_str(string path_1, string path_2)
        {
            string match_str = null;

            // Walks both paths in lockstep, one separator at a time, comparing the prefixes up to
            // each separator with path_equals, so case and doubled or trailing separators do not
            // matter. It keeps the last prefix that matched and stops at the first mismatch or
            // when either path runs out of separators. Example: "C:\a\b" and "c:\A\c" match "C:",
            // then "C:\a", then differ, giving "C:\a"; "C:\x" and "D:\x" differ at once, giving
            // null.
            if ((null == path_1) || (null == path_2)) return null;

            int sep_index_1 = -1;
            int sep_index_2 = -1;

            do
            {
                // Each search starts one past the previous separator, so both paths advance by
                // exactly one component per round even when their components differ in length.
                sep_index_1 = path_1.IndexOf(Path.DirectorySeparatorChar, sep_index_1 + 1);
                sep_index_2 = path_2.IndexOf(Path.DirectorySeparatorChar, sep_index_2 + 1);

                string comp_1;
                if (-1 != sep_index_1) comp_1 = path_1.Substring(0, sep_index_1);
                else comp_1 = path_1;

                string comp_2;
                if (-1 != sep_index_2) comp_2 = path_2.Substring(0, sep_index_2);
                else comp_2 = path_2;

                if (!path_equals(comp_1, comp_2)) break;

                match_str = comp_1;
                // A bare drive prefix such as "C:" gets its separator back, so the result names
                // the root folder "C:\" rather than a drive-relative path.
                if (match_str.IndexOf(Path.VolumeSeparatorChar) == (match_str.Length - 1)) match_str = match_str + Path.DirectorySeparatorChar.ToString();

            } while ((-1 != sep_index_1) && (-1 != sep_index_2));

            return match_str;
        }
        /// <summary>
        /// ディレクトリ区切り文字の追加／削除
        /// </summary>
        /// <param name="path">対象文字列</param>
        /// <param name="add_flg">true:末尾にディレクトリ区切り文字を追加、false:末尾の1つのディレクトリ区切り文字を削除</param>
        public static void set_dir_separator(ref string path, bool add_flg)
        {
            // When adding, at most one separator is appended; when removing, the loop strips every
            // trailing separator, so "C:\a\\" becomes "C:\a". The caller's variable is replaced
            // through ref.
            if (add_flg)
            {
                if (!path.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    path = path + Path.DirectorySeparatorChar.ToString();
                }
                return;
            }
            while (path.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                path = path.Substring(0, path.Length - 1);
            }
        }
        /// <summary>
        /// 共有パスにパスを結合
        /// </summary>
        /// <param name="common_dir">共有パス</param>
        /// <param name="path">結合するパス</param>
        /// <returns>結合後パス</returns>
        public static string common_dir_add(string common_dir, string path)
        {
            // Joins a relative path onto common_dir with exactly one separator, trimming trailing
            // separators from the base and leading ones from the path: ("C:\a\", "\b\c") gives
            // "C:\a\b\c". An empty common_dir returns path unchanged, even null, an empty path
            // returns common_dir unchanged, and nothing is cleaned, so ("C:\a", "..\b") gives
            // "C:\a\..\b".
            if (!string.IsNullOrEmpty(common_dir))
            {
                if (string.IsNullOrEmpty(path)) return common_dir;
                else
                   if ((1 == common_dir.IndexOf(Path.VolumeSeparatorChar)) && (0 == path.IndexOf(common_dir))) return path;

                // Any other drive path cannot go under the base, so the join gives null: ("C:\a",
                // "D:\x") is null, as is a drive path joined onto a base with no drive letter.
                if ((1 == path.IndexOf(Path.VolumeSeparatorChar))) return null;

                while (common_dir.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    common_dir = common_dir.Substring(0, common_dir.Length - 1);
                }

                while (path.StartsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    path = path.Substring(1);
                }

                return common_dir + Path.DirectorySeparatorChar + path;
            }
            return path;
        }
        /// <summary>
        /// 共有パスにパス一覧を結合
        /// </summary>
        /// <param name="common_dir">共有パス（空の場合は何もせず、そのまま返却）</param>
        /// <param name="path_list">結合するパスの一覧</param>
        /// <returns>結合後パス一覧</returns>
        public static List<string> common_dir_add(string common_dir, List<string> path_list)
        {
            List<string> add_path_list = new List<string>();

            // An empty base gives a new list with the same entries. Otherwise the join is all or
            // nothing: one path that cannot be joined, such as a path on another drive, makes the
            // whole result null rather than a partial list.
            if (string.IsNullOrEmpty(common_dir))
            {
                add_path_list.AddRange(path_list);
            }
            else
            {
                foreach (string path in path_list)
                {
                    string add_path = common_dir_add(common_dir, path);

                    if (!string.IsNullOrEmpty(add_path))
                    {
                        add_path_list.Add(add_path);
                    }
                    else
                    {
                        add_path_list.Clear();
                        add_path_list = null;
                        break;
                    }
                }
            }
            return add_path_list;
        }
        /// <summary>
        /// 共有パスにパス一覧を結合し、ワイルドカードの設定とダブルクォーテーションの設定も行う
        /// </summary>
        /// <param name="common_dir">共有パス（空の場合は何もせず、そのまま返却）</param>
        /// <param name="path_list">結合後パスの一覧（共有パスを含む）</param>
        /// <param name="ast_str">
        ///        ワイルドカード文字列
        ///        共有パスと結合後パスが一致する場合、
        ///          null            ： 返却対象外
        ///          ""（空文字）    ： 区切り文字＋「*」を設定
        ///          上記以外の文字列： 設定した文字列を設定
        ///        共有パスと結合後パスが一致しない場合、
        ///          null            ：  設定しない
        ///          ""（空文字）    ：  区切り文字＋「*」をパスの末尾が区切り文字の場合、または「ディレクトリが存在しない場合」の条件満たすとき設定
        ///          上記以外の文字列：  パスの末尾が区切り文字の場合、または「ディレクトリが存在しない場合」の条件満たすとき設定
        /// </param>
        /// <param name="exists_flg">ディレクトリの存在チェック、true：ディレクトリが存在する場合のみ設定、false：存在しない場合も設定</param>
        /// <param name="double_quot_add">ダブルクォーテーションを付加するか } trueの場合空白文字またはセミコロン（;）が含まれている場合、ダブルクォーテーションを付加</param> 
        /// <param name="delete_sep">true=ディレクトリ区切り文字を削除</param>
        public static List<string> common_dir_add_and_set(string common_dir, List<string> path_list, string ast_str, bool exists_flg = false, bool double_quot_add = false, bool delete_sep = false)
        {
            List<string> set_add_path_list = new List<string>();

            // Unlike the list form of common_dir_add, a failed item does not end the call: entries
            // whose result is null or empty are left out of the returned list.
            foreach (string path in path_list)
            {
                string set_add_path = common_dir_add_and_set(common_dir, path, ast_str, exists_flg, double_quot_add, delete_sep);

                if (!string.IsNullOrEmpty(set_add_path))
                {
                    set_add_path_list.Add(set_add_path);
                }
            }
            return set_add_path_list;
        }
        /// <summary>
        /// 共有パスにパスを結合し、ワイルドカードの設定とダブルクォーテーションの設定も行う
        /// </summary>
        /// <param name="common_dir">共有パス（空の場合は何もせず、そのまま返却）</param>
        /// <param name="path">結合後パス（共有パスを含む）</param>
        /// <param name="ast_str">
        ///        ワイルドカード文字列
        ///        共有パスと結合後パスが一致する場合、
        ///          null            ： 返却対象外
        ///          ""（空文字）    ： 区切り文字＋「*」を設定
        ///          上記以外の文字列： 設定した文字列を設定
        ///        共有パスと結合後パスが一致しない場合、
        ///          null            ：  設定しない
        ///          ""（空文字）    ：  区切り文字＋「*」をパスの末尾が区切り文字の場合、または「ディレクトリが存在しない場合」の条件満たすとき設定
        ///          上記以外の文字列：  パスの末尾が区切り文字の場合、または「ディレクトリが存在しない場合」の条件満たすとき設定
        /// </param>
        /// <param name="exists_flg">ディレクトリの存在チェック、true：ディレクトリが存在する場合のみ設定、false：存在しない場合も設定</param>
        /// <param name="double_quot_add">ダブルクォーテーションを付加するか } trueの場合空白文字またはセミコロン（;）が含まれている場合、ダブルクォーテーションを付加</param> 
        /// <param name="delete_sep">true=ディレクトリ区切り文字を削除</param>
        public static string common_dir_add_and_set(string common_dir, string path, string ast_str, bool exists_flg = false, bool double_quot_add = false, bool delete_sep = false)
        {
            string set_add_path = null;

            // Joins first, or keeps path when there is no base, then hands the full path to
            // set_ast_and_double_quot with a null common_dir. With no base to compare against,
            // that call never takes its equal-to-base branch, so ast_str is only appended to
            // folders, and a failed join stays null.
            if (string.IsNullOrEmpty(common_dir))
            {
                set_add_path = path;

            }
            else
            {
                set_add_path = common_dir_add(common_dir, path);

            }
            set_add_path = set_ast_and_double_quot(set_add_path, null, ast_str, exists_flg, double_quot_add, delete_sep);

            return set_add_path;
        }
        /// <summary>
        /// パスから指定した共有パスを削除
        /// </summary>
        /// <param name="path">処理対象パス</param>
        /// <param name="common_dir">削除対象共有パス</param>
        /// <returns>共有パス削除後パス</returns>
        public static string common_dir_delete(string path, string common_dir)
        {
            string del_common_path = null;

            // Strips common_dir and any separators after it from the front of path, leaving a
            // relative path: ("C:\a\b\c.txt", "C:\a\") gives "b\c.txt". A path equal to common_dir
            // after cleaning gives the empty string; a path that does not start with it, or an
            // empty common_dir, leaves path unchanged.
            if (!string.IsNullOrEmpty(common_dir))
            {
                if (path_equals(path, common_dir)) return string.Empty;

                else
                   if (0 == path.ToLower().IndexOf(common_dir.ToLower()))
                {
                    del_common_path = path.Substring(common_dir.Length);
                    while (del_common_path.StartsWith(Path.DirectorySeparatorChar.ToString()))
                    {
                        del_common_path = del_common_path.Substring(1);
                    }

                }
                else
                {
                    del_common_path = path;
                }
            }
            else
            {
                del_common_path = path;
            }
            return del_common_path;
        }
        /// <summary>
        /// パス一覧から指定した共有パスを一括削除
        /// </summary>
        /// <param name="path_list">処理対象パス</param>
        /// <param name="common_dir">削除対象共有パス</param>
        /// <returns>共有パス削除後パス一覧</returns>
        public static List<string> common_dir_delete(List<string> path_list, string common_dir)
        {
            List<string> del_common_path_list = new List<string>();

            // A path equal to common_dir becomes empty and is left out, so the result can be
            // shorter than path_list.
            foreach (string path in path_list)
            {
                string del_common_path = common_dir_delete(path, common_dir);
                if (!string.IsNullOrEmpty(del_common_path))
                {
                    del_common_path_list.Add(del_common_path);
                }
            }
            return del_common_path_list;
        }
        /// <summary>
        /// パス一覧から指定した共有パスを一括削除し、ワイルドカードの設定とダブルクォーテーションの設定も行う
        /// </summary>
        /// <param name="path_list">処理対象パス</param>
        /// <param name="common_dir">削除対象共有パス</param>
        /// <param name="ast_str">
        ///        ワイルドカード文字列
        ///        共有パスと結合後パスが一致する場合、
        ///          null            ： 返却対象外
        ///          ""（空文字）    ： 区切り文字＋「*」を設定
        ///          上記以外の文字列： 設定した文字列を設定
        ///        共有パスと結合後パスが一致しない場合、
        ///          null            ：  設定しない
        ///          ""（空文字）    ：  区切り文字＋「*」をパスの末尾が区切り文字の場合、または「ディレクトリが存在しない場合」の条件満たすとき設定
        ///          上記以外の文字列：  パスの末尾が区切り文字の場合、または「ディレクトリが存在しない場合」の条件満たすとき設定
        /// </param>
        /// <param name="exists_flg">ディレクトリの存在チェック、true：ディレクトリが存在する場合のみ設定、false：存在しない場合も設定</param>
        /// <param name="double_quot_add">ダブルクォーテーションを付加するか } trueの場合空白文字またはセミコロン（;）が含まれている場合、ダブルクォーテーションを付加</param> 
        /// <param name="delete_sep">true=ディレクトリ区切り文字を削除</param>
        public static List<string> common_dir_delete_and_set(List<string> path_list, string common_dir, string ast_str, bool exists_flg = false, bool double_quot_add = false, bool delete_sep = false)
        {
            List<string> del_common_path_list = new List<string>();

            // Entries that come back null or empty are left out; with a null ast_str this includes
            // the entry that is common_dir itself.
            foreach (string path in path_list)
            {
                string del_common_path = common_dir_delete_and_set(path, common_dir, ast_str, exists_flg, double_quot_add, delete_sep);
                if (!string.IsNullOrEmpty(del_common_path))
                {
                    del_common_path_list.Add(del_common_path);
                }
            }
            return del_common_path_list;

        }
        /// <summary>
        /// パスから指定した共有パスを削除し、ワイルドカードの設定とダブルクォーテーションの設定も行う
        /// </summary>
        /// <param name="path">処理対象パス</param>
        /// <param name="common_dir">削除対象共有パス</param>
        /// <param name="ast_str">
        ///        ワイルドカード文字列
        ///        共有パスと結合後パスが一致する場合、
        ///          null            ： 返却対象外
        ///          ""（空文字）    ： 区切り文字＋「*」を設定
        ///          上記以外の文字列： 設定した文字列を設定
        ///        共有パスと結合後パスが一致しない場合、
        ///          null            ：  設定しない
        ///          ""（空文字）    ：  区切り文字＋「*」をパスの末尾が区切り文字の場合、または「ディレクトリが存在しない場合」の条件満たすとき設定
        ///          上記以外の文字列：  パスの末尾が区切り文字の場合、または「ディレクトリが存在しない場合」の条件満たすとき設定
        /// </param>
        /// <param name="exists_flg">ディレクトリの存在チェック、true：ディレクトリが存在する場合のみ設定、false：存在しない場合も設定</param>
        /// <param name="double_quot_add">ダブルクォーテーションを付加するか } trueの場合空白文字またはセミコロン（;）が含まれている場合、ダブルクォーテーションを付加</param> 
        /// <param name="delete_sep">true=ディレクトリ区切り文字を削除</param>
        public static string common_dir_delete_and_set(string path, string common_dir, string ast_str, bool exists_flg = false, bool double_quot_add = false, bool delete_sep = false)
        {
            string del_common_path = null;

            // Strips the base, then passes the same common_dir on so set_ast_and_double_quot can
            // rebuild the full path and test whether it is the base itself or an existing folder.
            // Example: path "C:\a" with common_dir "C:\a\" becomes "", which turns into "*" for an
            // empty ast_str and into null for a null one.
            if (string.IsNullOrEmpty(common_dir))
            {
                del_common_path = path;
            }
            else
            {
                del_common_path = common_dir_delete(path, common_dir);
            }
            del_common_path = set_ast_and_double_quot(del_common_path, common_dir, ast_str, exists_flg, double_quot_add, delete_sep);

            return del_common_path;
        }
        /// <summary>
        /// パスにワイルドカードの設定とダブルクォーテーションの設定を行う
        /// </summary>
        /// <param name="path_list">処理対象のパス一覧</param>
        /// <param name="common_dir">共有パス（指定しない（nullを設定）とき、共有パスが不明のためワイルドカードの設定を行わない）</param>
        /// <param name="ast_str">
        ///        ワイルドカード文字列
        ///        共有パスと結合後パスが一致する場合、
        ///          null            ： 返却対象外
        ///          ""（空文字）    ： 区切り文字＋「*」を設定
        ///          上記以外の文字列： 設定した文字列を設定
        ///        共有パスと結合後パスが一致しない場合、
        ///          null            ：  設定しない
        ///          ""（空文字）    ：  区切り文字＋「*」をパスの末尾が区切り文字の場合、または「ディレクトリが存在しない場合」の条件満たすとき設定
        ///          上記以外の文字列：  パスの末尾が区切り文字の場合、または「ディレクトリが存在しない場合」の条件満たすとき設定
        /// </param>
        /// <param name="exists_flg">ディレクトリの存在チェック、true：ディレクトリが存在する場合のみ設定、false：存在しない場合も設定</param>
        /// <param name="double_quot_add">ダブルクォーテーションを付加するか } trueの場合空白文字またはセミコロン（;）が含まれている場合、ダブルクォーテーションを付加</param> 
        /// <param name="delete_sep">true=ディレクトリ区切り文字を削除</param>
        public static List<string> set_ast_and_double_quot(List<string> path_list, string common_dir, string ast_str, bool exists_flg = false, bool double_quot_add = false, bool delete_sep = false)
        {
            List<string> set_add_path_list = new List<string>();

            // Keeps only non-empty results, so items turned into null by a null ast_str are
            // dropped.
            foreach (string path in path_list)
            {
                string set_add_path = set_ast_and_double_quot(path, common_dir, ast_str, exists_flg, double_quot_add, delete_sep);

                if (!string.IsNullOrEmpty(set_add_path))
                {
                    set_add_path_list.Add(set_add_path);
                }
            }
            return set_add_path_list;
        }
        /// <summary>
        /// パスにワイルドカードの設定とダブルクォーテーションの設定を行う
        /// </summary>
        /// <param name="path">処理対象のパス</param>
        /// <param name="common_dir">共有パス</param>
        /// <param name="ast_str">
        ///        ワイルドカード文字列
        ///        共有パスと結合後パスが一致する場合、
        ///          null            ： 返却対象外
        ///          ""（空文字）    ： 区切り文字＋「*」を設定
        ///          上記以外の文字列： 設定した文字列を設定
        ///        共有パスと結合後パスが一致しない場合、
        ///          null            ：  設定しない
        ///          ""（空文字）    ：  区切り文字＋「*」をパスの末尾が区切り文字の場合、または「ディレクトリが存在しない場合」の条件満たすとき設定
        ///          上記以外の文字列：  パスの末尾が区切り文字の場合、または「ディレクトリが存在しない場合」の条件満たすとき設定
        /// </param>
        /// <param name="exists_flg">ディレクトリの存在チェック、true：ディレクトリが存在する場合のみ設定、false：存在しない場合も設定</param>
        /// <param name="double_quot_add">ダブルクォーテーションを付加するか } trueの場合空白文字またはセミコロン（;）が含まれている場合、ダブルクォーテーションを付加</param> 
        /// <param name="delete_sep">true=ディレクトリ区切り文字を削除</param>
        public static string set_ast_and_double_quot(string path, string common_dir, string ast_str, bool exists_flg = false, bool double_quot_add = false, bool delete_sep = false)
        {
            // Works on the given path but judges it by check_path, the full path rebuilt from
            // common_dir. If that full path is common_dir itself the item is replaced: a null
            // ast_str drops it, an empty one gives "*", any other is returned alone. Otherwise a
            // non-empty ast_str is appended to folders only. Separator removal and quoting run
            // last, so an appended ast_str is kept.
            string set_add_path = path;

            // Null comes back here only when there is neither a path nor a base; an empty path
            // with a non-empty base still reaches the equal-to-base branch.
            if (string.IsNullOrEmpty(path) && string.IsNullOrEmpty(common_dir)) return null;

            string check_path;
            if (string.IsNullOrEmpty(common_dir)) check_path = path;
            else check_path = common_dir_add(common_dir, set_add_path);

            // path_equals ignores case, doubled separators and "." parts, so "C:\a\" and "c:\A"
            // count as the same folder. With an empty common_dir this branch is never taken, since
            // path is non-empty by this point.
            if (path_equals(common_dir, check_path))
            {
                if (null == ast_str)
                {
                    set_add_path = null;

                }
                else
                if (string.Empty == ast_str)
                {
                    set_add_path = "*";

                }
                else
                {
                    set_add_path = ast_str;
                }
            }
            else
            {
                // An empty ast_str adds nothing in this branch; only a non-empty one is appended.
                if (!string.IsNullOrEmpty(ast_str))
                {
                    // With exists_flg the disk decides: if check_path is an existing folder, one
                    // separator and ast_str are added, so "b" under "C:\a" becomes "b\*.txt" for
                    // ast_str "*.txt". Files and missing paths are left as they are.
                    if (exists_flg)
                    {
                        if (System.IO.Directory.Exists(check_path))
                        {
                            if (!set_add_path.EndsWith(Path.DirectorySeparatorChar.ToString())) set_add_path = set_add_path + Path.DirectorySeparatorChar.ToString();
                            set_add_path += ast_str;
                        }
                    }
                    else
                    {
                        // Without exists_flg the disk is not read and a trailing separator alone
                        // marks a folder: "b\" becomes "b\*.txt", while "b" stays "b".
                        if (set_add_path.EndsWith(Path.DirectorySeparatorChar.ToString()))
                            set_add_path += ast_str;
                    }
                }
            }

            if (!string.IsNullOrEmpty(set_add_path))
            {
                if (delete_sep)
                {
                    // Removes every trailing separator, which matters only when no ast_str was
                    // appended.
                    while (set_add_path.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    {
                        set_add_path = set_add_path.Substring(0, set_add_path.Length - 1);
                    }
                }

                // Quoting comes last so the quotes wrap the final text, wildcard included.
                if (double_quot_add)
                {
                    set_add_path = add_double_quot(set_add_path);
                }
            }
            return set_add_path;
        }
        /// <summary>
        /// パス一覧のパスを展開し、ファイルのみとした一覧を返却
        /// </summary>
        /// <param name="path_list">処理対象パス一覧</param>
        /// <param name="path_base">処理対象パスの基準パス</param>
        /// <param name="del_common_dir">返却パス一覧から削除する共有パス</param>
        /// <param name="dir_enable">ディレクトリ表示設定、true:ディレクトリとして表示、false:再帰的にファイルを表示</param>
        /// <param name="double_quot_add">ダブルクォーテーションを付加するか } trueの場合空白文字またはセミコロン（;）が含まれている場合、ダブルクォーテーションを付加</param>
        /// <returns>ファイル一覧</returns>
        public static List<string> common_dir_delete_dir_expand(List<string> path_list, string path_base, string del_common_dir, bool dir_enable, bool double_quot_add, bool empty_dir_add = true)
        {
            List<string> exp_path_list = new List<string>();

            // Each path is joined onto path_base, where an empty base leaves it as is, then
            // expanded into the one shared exp_path_list, so results from all paths follow the
            // input order with entries made relative to del_common_dir.
            foreach (string path in path_list)
            {
                string add_path = common_dir_add(path_base, path);

                if (!common_dir_delete_dir_expand(add_path, del_common_dir, exp_path_list, dir_enable, double_quot_add, empty_dir_add))
                {
                    exp_path_list.Clear();
                    exp_path_list = null;
                    break;
                }
            }
            return exp_path_list;
        }
        /// <summary>
        /// Adds path to path_list and expands folders recursively through GetFileSystemEntries,
        /// whose order this code does not set. Every entry goes through common_dir_delete_and_set
        /// with a null ast_str and delete_sep true, so it is relative to del_common_dir, has no
        /// trailing separator, and is dropped when it is del_common_dir itself. Example:
        /// del_common_dir "C:\a" and path "C:\a" holding x.txt and empty folder e give "x.txt" and
        /// "e" with dir_enable either way.
        /// </summary>
        private static bool common_dir_delete_dir_expand(string path, string del_common_dir, List<string> path_list, bool dir_enable, bool double_quot_add, bool empty_dir_add = true)
        {
            bool success_flg = true;

            if (System.IO.Directory.Exists(path))
            {
                bool fileexists_flg = false;
                // In folder mode the folder itself is listed before its contents.
                if (dir_enable)
                {
                    string path_build = common_path.common_dir_delete_and_set(path, del_common_dir, null, false, double_quot_add, true);
                    if (!string.IsNullOrEmpty(path_build))
                    {
                        path_list.Add(path_build);
                    }
                }

                foreach (string file in System.IO.Directory.GetFileSystemEntries(path, "*"))
                {
                    // Nested calls pass the caller's empty_dir_add on to every depth.
                    if (!common_dir_delete_dir_expand(file, del_common_dir, path_list, dir_enable, double_quot_add, empty_dir_add))
                    {
                        success_flg = false;
                        break;
                    }
                    // Set after each entry, so it records that the folder had any entry at all,
                    // file or subfolder.
                    fileexists_flg = true;
                }
                // In file mode a folder appears only when it has no entries and empty_dir_add is
                // on; otherwise an empty folder would leave no trace in the expansion.
                if ((!dir_enable) && empty_dir_add && (!fileexists_flg))
                {
                    string path_build = common_path.common_dir_delete_and_set(path, del_common_dir, null, false, double_quot_add, true);
                    if (!string.IsNullOrEmpty(path_build))
                    {
                        path_list.Add(path_build);
                    }
                }
            }
            else
            {
                // Anything that is not an existing folder, a file or a path that does not exist,
                // is added as an entry with no further check.
                string path_build = common_path.common_dir_delete_and_set(path, del_common_dir, null, false, double_quot_add, true);
                if (!string.IsNullOrEmpty(path_build))
                {
                    path_list.Add(path_build);
                }
            }
            return success_flg;
        }
        /// <summary>
        /// パス一覧のパスを展開し、ファイルのみとした一覧を返却
        /// </summary>
        /// <param name="path_list">処理対象パス一覧</param>
        /// <param name="path_base">処理対象パスの基準パス</param>
        /// <param name="dir_enable">ディレクトリ表示設定、true:ディレクトリとして表示、false:再帰的にファイルを表示</param>
        public static List<string> dir_expand(List<string> path_list, string path_base = null, bool dir_enable = false)
        {
            // An empty del_common_dir means nothing is stripped, so entries keep the path built
            // from path_base; quoting is off and empty folders are listed.
            return common_dir_delete_dir_expand(path_list, path_base, string.Empty, dir_enable, false);
        }
        /// <summary>
        /// 文字列の前後にダブルクォーテーションを付加
        /// </summary>
        /// <param name="str">対象文字列</param>
        /// <returns>処理後文字列</returns>
        public static string add_double_quot(string str)
        {
            // The ASCII space, the full-width space and the semicolon are passed as separator chars.
            char[] sepchar = { ' ', '　', ';' };
            // A string that already starts and ends with a quote is returned as it is, and a lone
            // quote character passes this test too. Otherwise the string, the separator chars and
            // a quote for each side go to common.in_sepchar_change_surrounded_str, and its result
            // is returned.
            if (str.EndsWith("\"") && str.StartsWith("\"")) return str;
            return common.in_sepchar_change_surrounded_str(str, sepchar, "\"", "\"");
        }
        /// <summary>
        /// 文字列の前後から、ダブルクォーテーション削除
        /// </summary>
        /// <param name="str">対象文字列</param>
        /// <returns>処理後文字列</returns>
        public static string del_double_quot(string str)
        {
            // Removes one pair of surrounding quotes, so a quoted "C:\a b" loses its quotes. A
            // lone quote also starts and ends with a quote; it takes the else branch, Substring(1,
            // 0), and becomes empty. Unquoted strings are returned unchanged.
            if (str.EndsWith("\"") && str.StartsWith("\""))
            {
                if (str.Length >= 2) str = str.Substring(1, str.Length - 2);
                else str = str.Substring(1, str.Length - 1);
            }
            return str;
        }
        /// <summary>
        /// パス文字列が存在するパス文字列かを確認（変換は行わない）
        /// </summary>
        /// <param name="path">確認対象のパス</param>
        /// <returns>OK:存在するパス、NG:存在しないパス</returns>
        public static bool path_valid_check(string path)
        {
            // Format check only; the disk is not read.
            return path_valid_check(path, false);
        }
        /// <summary>
        /// パス文字列が存在しているパスかを確認（変換は行わない）
        /// </summary>
        /// <param name="path">確認対象のパス</param>
        /// <param name="exists_flg">true:パスが存在するかまで確認、false:パスの存在は確認しない（デフォルト）</param>
        /// <returns>OK:存在するパス、NG:存在しないパス</returns>
        public static bool path_valid_check(string path, bool exists_flg)
        {
            bool rc_flg = false;

            try
            {
                // Accepts only paths whose root has the volume separator at index 1, such as
                // "C:\x" or "C:x"; paths rooted by a separator, network shares and relative paths
                // give false. With exists_flg the path must also exist as a file or folder. Any
                // exception, including the one from a null path whose root is null, is swallowed
                // and gives false.
                string path_root = Path.GetPathRoot(path);
                if (1 == path_root.IndexOf(Path.VolumeSeparatorChar))
                {
                    if (exists_flg)
                    {
                        if (File.Exists(path) || Directory.Exists(path))
                            rc_flg = true;

                    }
                    else
                    {
                        rc_flg = true;
                    }
                }
            }
            catch (Exception)
            {
            }
            return rc_flg;
        }
        /// <summary>
        /// パス文字列をフルパスに変換
        /// </summary>
        /// <param name="path">対象パス文字列</param>
        /// <param name="current_dir">カレントディレクトリ、null 又は 空文字の場合はexeファイルが即時可能なカレントディレクトリを指定</param>
        /// <param name="disp_flg">エラー時のメッセージ表示設定、true:表示する（デフォルト）、false:表示しない</param>
        /// <returns>フルパス、パス形式が違う等、変換不可の場合はnull</returns>
        public static string get_current_fullpath(string path, string current_dir, bool disp_flg = true)
        {
            string path_full = null;

            try
            {
                // Absolute paths are kept, relative ones are joined onto current_dir or, when it
                // is empty, onto Environment.CurrentDirectory, and the result is cleaned. Example:
                // "..\b" with current_dir "C:\a\c" joins to "C:\a\c\..\b" and cleans to "C:\a\b".
                // A drive-relative path such as "D:x" with current_dir "C:\a" cannot be joined, so
                // null is returned without any message.
                if (IsAbsolatePath(path))
                {
                    path_full = path;

                }
                else
                if (string.IsNullOrEmpty(current_dir))
                {
                    path_full = common_dir_add(Environment.CurrentDirectory, path);

                }
                else
                {
                    path_full = common_dir_add(current_dir, path);
                }
                path_full = path_clean(path_full);
            }
            catch (Exception e)
            {
                // On an exception path_full keeps whatever it last held, null if the failure came
                // before the join; the message box appears only when disp_flg is set and blocks
                // until it is closed.
                if (disp_flg)
                {
                    string msg = "パス「" + path + "」";
                    if (!string.IsNullOrEmpty(current_dir))
                        msg = msg + "、カレントディレクトリ「" + current_dir + "」";

                    msg = msg + "のフルパス変換に失敗しました。\n" + e.Message;
                    MessageBox.Show(msg, "フルパス変換失敗", MessageBoxButtons.OK);
                }
            }
            return path_full;
        }
        /// <summary>
        /// パス文字列をフルパスに変換
        /// </summary>
        /// <param name="path">対象パス文字列</param>
        /// <param name="base_dir">基準ディレクトリ、null 又は 空文字の場合、current_dir の指示に従う</param>
        /// <param name="current_dir">カレントディレクトリ、null 又は 空文字の場合はexeファイルが即時可能なカレントディレクトリを指定</param>
        /// <param name="disp_flg">エラー時のメッセージ表示設定、true:表示する（デフォルト）、false:表示しない</param>
        /// <returns>フルパス、パス形式が違う等、変換不可の場合はnull</returns>
        public static string get_base_or_current_fullpath(string path, string base_dir, string current_dir, bool disp_flg = true)
        {
            string path_full = null;

            // A non-empty base_dir takes precedence over current_dir, and in that branch the join
            // is not cleaned and no exception is caught. path must not be null, since
            // IsAbsolatePath reads its Length before any try block.
            if (IsAbsolatePath(path))
            {
                path_full = path;
            }
            else
            if (!string.IsNullOrEmpty(base_dir))
            {
                path_full = common_dir_add(base_dir, path);
            }
            else
            {
                path_full = get_current_fullpath(path, current_dir, disp_flg);
            }

            return path_full;
        }
        /// <summary>
        /// パスの比較（クリーン処理したパスを比較）
        /// </summary>
        /// <param name="path_1">比較対象パス１</param>
        /// <param name="path_2">比較対象パス２</param>
        /// <returns>true:一致、false:不一致</returns>
        public static bool path_equals(string path_1, string path_2)
        {
            bool rc_flg = false;
            try {

                // Two empty or null paths are equal, and an empty one never equals a non-empty
                // one. Otherwise both are cleaned and compared lower-cased, so "C:\A\b\" and
                // "c:\a\.\B" both become "c:\a\b" and match. An exception during cleaning counts
                // as not equal.
                if ((string.IsNullOrEmpty(path_1)) || (string.IsNullOrEmpty(path_2)))
                {
                    if ((string.IsNullOrEmpty(path_1)) && (string.IsNullOrEmpty(path_2)))
                    {
                        return true;

                    }
                    else
                    {
                        return false;
                    }
                }

                string path_1_clean = path_clean(path_1);
                string path_2_clean = path_clean(path_2);
                if (path_1_clean.ToLower() == path_2_clean.ToLower())
                {
                    rc_flg = true;
                }
            }
            catch (Exception)
            {
            }
            return rc_flg;
        }
        /// <summary>
        /// パスを先頭から辿って比較を行い、相違があった箇所の差と返す
        /// </summary>
        /// <param name="path_1">比較対象パス1</param>
        /// <param name="path_2">比較対象パス2</param>
        /// <returns>相違した文字の差</returns>
        public static int path_comp(string path_1, string path_2)
        {
            int path_comp = 0;
            string search_path_1 = string.Empty;
            string search_path_2 = string.Empty;

            // Compares the cleaned paths component by component from the root with path_next_level
            // and returns the difference of the first differing characters, so the sign gives the
            // order and case matters. Example: "C:\a\b" against "C:\a\c" matches "C:" and "a",
            // then returns 'b' minus 'c', which is -1.
            path_1 = path_clean(path_1);
            path_2 = path_clean(path_2);

            // The walk ends as soon as either path has been fully visited, so a path that is the
            // leading part of the other is settled by the length test below.
            while (!path_equals(path_1, search_path_1) && !path_equals(path_2, search_path_2))
            {
                search_path_1 = path_next_level(path_1, search_path_1);
                search_path_2 = path_next_level(path_2, search_path_2);

                string file_1 = get_file_name(search_path_1);
                string file_2 = get_file_name(search_path_2);

                for (int index = 0; (index < file_1.Length) && (index < file_2.Length); index++)
                {
                    path_comp = file_1[index] - file_2[index];
                    if (0 != path_comp) break;
                }

                if (0 != path_comp) break;

                // When one name is a prefix of the other, the next character of the longer name
                // decides: "bc" against "b" gives 'c', which is 99, and the reverse gives -99.
                if (file_1.Length > file_2.Length)
                {
                    path_comp = file_1[file_2.Length];
                    break;

                }
                else
                if (file_1.Length < file_2.Length)
                {
                    path_comp = -file_2[file_1.Length];
                    break;

                }
            }
            // Every visited component matched, so the longer path sorts after: "C:\a" against
            // "C:\a\b" returns minus the separator at index 4 of the second path, -92.
            if (0 == path_comp)
            {
                if (path_1.Length > path_2.Length)
                {
                    path_comp = path_1[path_2.Length];

                }
                else
                if (path_1.Length < path_2.Length)
                {
                    path_comp = -path_2[path_1.Length];
                }
            }
            return path_comp;
        }
        /// <summary>
        /// パス一覧に対象のパスがあるか確認
        /// </summary>
        /// <param name="path">比較対象パス</param>
        /// <param name="path_list">パス一覧</param>
        /// <returns>true:存在する、false:存在しない</returns>
        public static bool path_match(string path, List<string> path_list)
        {
            // Linear scan with path_equals, so a match ignores case and trailing or doubled
            // separators; an empty list gives false.
            bool match_flg = false;
            foreach (string list_path in path_list)
            {
                if (path_equals(path, list_path))
                {
                    match_flg = true;
                    break;
                }
            }
            return match_flg;
        }
        /// <summary>
        /// パス文字列の先頭、行末のディレクトリセパレータを削除
        /// </summary>
        /// <param name="path">対象のパス文字列</param>
        /// <returns>先頭・行末のディレクトリセパレータを削除したパス</returns>
        public static string path_sep_trim(string path)
        {
            string path_str = path;

            // Example: "\a\b\" becomes "a\b"; a string made only of separators becomes empty.
            while (path_str.StartsWith(Path.DirectorySeparatorChar.ToString()))
            {
                path_str = path_str.Substring(1);
            }

            while (path_str.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                path_str = path_str.Substring(0, path_str.Length - 1);
            }

            return path_str;
        }
        /// <summary>
        /// パス文字列からファイル名を取得
        /// </summary>
        /// <param name="path">対象のパス</param>
        /// <returns>対象パスのファイル名</returns>
        public static string get_file_name(string path)
        {
            // Null and empty are returned as they are. Trailing separators go before taking the
            // part after the last separator, so "C:\a\b\" gives "b", "C:\" gives "C:", and a name
            // without separators is returned whole.
            if (string.IsNullOrEmpty(path)) return path;

            while (path.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                path = path.Substring(0, path.Length - 1);
            }

            int pos = path.LastIndexOf(Path.DirectorySeparatorChar);
            if (-1 != pos)
                path = path.Substring(pos + 1);

            return path;
        }
        public static string get_file_name_out_ext(string path)
        {
            path = get_file_name(path);
            if (!string.IsNullOrEmpty(path)) {

                // Cuts at the last dot of the file name only, so "C:\d.x\a.tar.gz" gives "a.tar",
                // ".cfg" gives the empty string, and a name without a dot is unchanged.
                int pos = path.LastIndexOf(".");
                if (-1 != pos)
                    path = path.Substring(0, pos);
            }

            return path;
        }
        /// <summary>
        /// パス文字列から対象の親フォルダ名を取得
        /// </summary>
        /// <param name="path">対象パス</param>
        /// <returns>親フォルダ名</returns>
        public static string get_parent_name(string path)
        {
            // Example: "C:\a\b\c.txt" gives "b". For "C:\a" the parent is the root "C:\", whose
            // name is "C:"; a path without a separator gives null.
            path = get_parent_path(path);
            if (!string.IsNullOrEmpty(path))
                path = get_file_name(path);

            return path;
        }
        /// <summary>
        /// パス文字列から対象の親フォルダパスを取得
        /// </summary>
        /// <param name="path">対象パス</param>
        /// <returns>親フォルダパス</returns>
        public static string get_parent_path(string path)
        {
            // The path is cleaned before cutting at the last separator, so trailing separators and
            // "." or ".." parts do not count as levels: "C:\a\b\" gives "C:\a". Cleaning the
            // result restores the root separator, so "C:\a" gives "C:\" and "C:\" gives "C:\"
            // again. A path without a separator, such as "x.txt", gives null.
            if (string.IsNullOrEmpty(path)) return null;

            string parent_path = null;

            path = path_clean(path);

            int sep_pos = path.LastIndexOf(Path.DirectorySeparatorChar);
            if (-1 != sep_pos)
                parent_path = path.Substring(0, sep_pos);

            else
                return null;

            parent_path = path_clean(parent_path);

            return parent_path;
        }
        /// <summary>
        /// ドライブレター形式かのチェック
        /// </summary>
        /// <param name="path">対象文字列</param>
        /// <returns>ture：ドライブレター形式、false：ドライブレター形式以外</returns>
        public static bool drive_letter_check(string path)
        {
            bool check = false;
            // True only for a two-character string whose first character, upper-cased, is found in
            // common.a_to_z_str and whose second is the volume separator, such as "c:"; "C:\"
            // fails the length test.
            if ((2 == path.Length)
            && (-1 != Array.IndexOf(common.a_to_z_str, path.ToUpper()[0])))
            {
                if ((1 == path.IndexOf(Path.VolumeSeparatorChar.ToString())))
                {
                    check = true;
                }
            }
            return check;
        }
        /// <summary>
        /// 現在のパスから次のパスを取得
        /// </summary>
        /// <param name="path">対象のパス</param>
        /// <param name="now_path">現在のパス</param>
        /// <returns>次のパス</returns>
        public static string path_next_level(string path, string now_path)
        {
            // Returns one more component: the prefix of path up to the next separator after
            // now_path, path itself when none remains, and null once now_path equals path,
            // compared with case. The search starts one past the end of now_path to skip the
            // separator right after it: with path "C:\a\b", now_path "" gives "C:", "C:" gives
            // "C:\a", and "C:\a" gives "C:\a\b".
            if (path == now_path) return null;

            int sep_pos = path.IndexOf(Path.DirectorySeparatorChar, now_path.Length + 1);

            if (sep_pos != -1)
                return path.Substring(0, sep_pos);

            return path;
        }
        /// <summary>
        /// 現在のパスから前のパスを取得
        /// </summary>
        /// <param name="path">対象のパス</param>
        /// <param name="now_path">現在のパス</param>
        /// <returns>前のパス</returns>
        public static string path_prev_level(string path, string now_path)
        {
            // Searches backwards from the last index inside now_path, so the last component of
            // now_path is dropped: with path "C:\a\b", now_path "C:\a\b" gives "C:\a" and "C:\a"
            // gives "C:". Null when no separator lies before that point.
            int sep_pos = path.LastIndexOf(Path.DirectorySeparatorChar, now_path.Length - 1);

            if (sep_pos != -1)
                return path.Substring(0, sep_pos);

            return null;
        }
        /// <summary>
        /// パス文字列の正規化（パスの相対表現が(..\ , .\)を除く）
        /// </summary>
        /// <param name="path">対象のパス文字列</param>
        /// <returns>正規化後のパス文字列</returns>
        public static string path_clean(string path)
        {
            if (string.IsNullOrEmpty(path)) return path;

            // Steps run in an order that matters: doubled separators collapse so no empty
            // components remain, trailing separators go, a drive prefix gets its separator back,
            // and only then are "." and ".." parts removed. Example: "C:\\a\c\..\b\" becomes
            // "C:\a\b"; "C:\" stays "C:\" and "C:a" becomes "C:\a". Null or empty input is
            // returned unchanged.
            string path_str = path;

            string sep_str = Path.DirectorySeparatorChar.ToString();
            string dup_str = sep_str + sep_str;
            // A network share path ("\\server\share") gets back the separator that the collapsing
            // below takes from its start.
            string share_str = path_str.StartsWith(dup_str) ? sep_str : string.Empty;

            int counter = 0;
            while (-1 != path_str.IndexOf(dup_str))
            {
                path_str = path_str.Replace(dup_str, sep_str);
                counter++;
                // Each pass halves every run of separators, and the loop gives up after 11 passes,
                // which is enough to reduce any run of up to 2048 separators to one.
                if (counter > 10) break;
            }

            while (path_str.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                path_str = path_str.Substring(0, path_str.Length - 1);
            }

            // Only the colon at index 1 is checked, so "C:" and "C:a" both gain a separator at
            // index 2; this is how the root "C:\" gets back the separator taken off just above.
            if ((1 == path_str.IndexOf(Path.VolumeSeparatorChar))
            && (2 != path_str.IndexOf(Path.DirectorySeparatorChar)))
            {
                path_str = path_str.Substring(0, 2) + Path.DirectorySeparatorChar + path_str.Substring(2);
            }

            // Walks from the last part up; after each removal it starts again from the end. A ".."
            // removes only a name before it, so a leading ".." stays.
            string path_work = path_str;
            while (!string.IsNullOrEmpty(path_work))
            {
                string file_name = get_file_name(path_work);
                string prev_path = path_prev_level(path_str, path_work);
                string prev_name = get_file_name(prev_path);
                // A ".." is removed together with the component before it, unless there is none or
                // that component is itself "." or "..". path_tail is what follows the "..", and
                // path_work without its last three characters, the separator and "..", ends at the
                // component to drop, so joining the prefix before it with path_tail rebuilds the
                // path.
                if ((file_name == "..") && !string.IsNullOrEmpty(prev_name) && (prev_name != ".") && (prev_name != ".."))
                {
                    string path_tail = path_str.Substring(path_work.Length).TrimStart(Path.DirectorySeparatorChar);
                    prev_path = path_prev_level(path_str, path_work.Substring(0, path_work.Length - 3));
                    path_str = common_dir_add(prev_path, path_tail);
                    path_work = path_str;
                }
                else
                if (file_name == ".")
                {
                    // A "." is dropped by joining what precedes it with what follows; with nothing
                    // before it, common_dir_add returns the tail alone, so ".\b" becomes "b".
                    string path_tail = path_str.Substring(path_work.Length).TrimStart(Path.DirectorySeparatorChar);
                    path_str = common_dir_add(prev_path, path_tail);
                    path_work = path_str;
                }
                else
                {
                    path_work = prev_path;
                }
            }
            return share_str + path_str;
        }
        /// <summary>
        /// パスに書き込みが可能
        /// </summary>
        /// <param name="path">対象のパス</param>
        /// <returns>OK:書き込み可能、NG:書き込み不可</returns>
        public static bool write_possible(string path)
        {
            bool rc_flg = false;
            // Only existing folders qualify, and only the folder's ReadOnly attribute is checked;
            // nothing is written, so access rights are not tested. A file path gives false because
            // Directory.Exists is false for it.
            if (Directory.Exists(path) && ((new DirectoryInfo(path).Attributes & FileAttributes.ReadOnly) != FileAttributes.ReadOnly))
            {
                rc_flg = true;
            }
            return rc_flg;
        }
        public static string dir_sep_char_change(string path)
        {
            // Turns forward slashes into the platform separator so the separator-based helpers
            // here see one kind of separator.
            return path.Replace('/', Path.DirectorySeparatorChar);
        }
        public static bool sub_dir_member_check(string parent_path, string sub_path)
        {
            bool rc_flg = false;
            // True only when sub_path lies strictly below parent_path: equal paths are excluded,
            // and the case-insensitive prefix test uses parent_path plus a separator, so "C:\a"
            // contains "C:\a\b" but not "C:\ab\x". The separator goes onto the local copy only.
            if (!path_equals(parent_path, sub_path))
            {
                if (!parent_path.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    parent_path = parent_path + Path.DirectorySeparatorChar.ToString();
                }
                if (sub_path.ToLower().IndexOf(parent_path.ToLower()) == 0)
                {
                    rc_flg = true;
                }
            }
            return rc_flg;
        }
        public static bool path_next_member(string parent_path, string sub_path)
        {
            bool rc_flg = false;
            // True when sub_path is a direct child of parent_path. The remainder is cut at the
            // length of the caller's parent_path and trimmed of separators, so "C:\a" with
            // "C:\a\b" leaves "b" and is true, while with "C:\a\b\c" it leaves "b\c" and is false.
            if (common_path.sub_dir_member_check(parent_path, sub_path))
            {
                string next_member = sub_path.Substring(parent_path.Length);
                next_member = path_sep_trim(next_member);
                if (-1 == next_member.IndexOf(Path.DirectorySeparatorChar))
                {
                    rc_flg = true;
                }
            }
            return rc_flg;
        }
        public static bool IsAbsolatePath(string p)
        {
            int n;

            // Recognizes two absolute forms with either separator character: two leading
            // separators, as in "\\server\share", and a separator right after the colon, as in
            // "C:\x" or "C:/x". A single leading separator, "C:" alone and "C:x" all give false. p
            // must not be null, since its Length is read first.
            n = p.Length;

            if (2 <= n)
            {
                if (((p[0] == Path.DirectorySeparatorChar) || (p[0] == Path.AltDirectorySeparatorChar))
                &&  ((p[1] == Path.DirectorySeparatorChar) || (p[1] == Path.AltDirectorySeparatorChar)))
                {
                    return true;
                }
            }

            if (3 <= n)
            {
                if ((p[1] == Path.VolumeSeparatorChar) && ((p[2] == Path.DirectorySeparatorChar) || (p[2] == Path.AltDirectorySeparatorChar)))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// パスからパスが有効な最初のを抽出
        /// </summary>
        /// <param name="full_path">パス文字列</param>
        /// <returns>パスが有効な最初のパス</returns>
        public static string get_exists_valid_path(string full_path)
        {
            string exists_full_path = null;

            // Starts at the root and descends one component at a time with path_next_level,
            // remembering the deepest prefix that exists as a file or folder and stopping at the
            // first one that does not. Example: for "C:\a\b\c" with only C:\a existing, the result
            // is "C:\a". The root itself is never returned, so null means the first component
            // below the root is already missing.
            string temp_path = Path.GetPathRoot(full_path);
            while (!string.IsNullOrEmpty(temp_path = common_path.path_next_level(full_path, temp_path)))
            {
                if (!System.IO.File.Exists(temp_path)
                && !System.IO.Directory.Exists(temp_path))
                {
                    break;
                }
                exists_full_path = temp_path;
            }
            return exists_full_path;
        }
        /// <summary>
        /// パス一覧にパスを追加
        /// </summary>
        /// <param name="add_list">追加するパス一覧</param>
        /// <param name="path_list">追加先のパス一覧</param>
        /// <param name="dir_sep_add">true時、ディレクトリにディレクトリ区切り文字を付与で追加</param>
        /// <returns>true:追加完了、false:存在するパスだったため未追加</returns>
        public static bool add_path_list(List<string> add_list, List<string> path_list, bool dir_sep_add = false)
        {
            bool add_flg = false;
            foreach (string add_path in add_list)
            {
                // Each path's kind is read from the disk at call time: an existing folder is added
                // as a folder and anything else as a file. null_clear is off, so empty entries are
                // skipped; the result is true when at least one path was added.
                if (add_path_list(add_path, System.IO.Directory.Exists(add_path), path_list, dir_sep_add, false)) {
                    add_flg = true;
                }
            }
            return add_flg;
        }
        /// <summary>
        /// パス一覧にパスを追加
        /// </summary>
        /// <param name="add_path">追加するパス</param>
        /// <param name="dir_flg">追加するパスの種別、true：ディレクトリ、false:ファイル（デフォルト）</param>
        /// <param name="path_list">追加先のパス一覧</param>
        /// <param name="dir_sep_add">true時、ディレクトリにディレクトリ区切り文字を付与で追加</param>
        /// <param name="null_clear">trueのとき、追加するパスがnullの場合リストクリア、falseの場合処理を抜ける</param>
        /// <returns>true:追加完了、false:すでに存在するパスだったため未追加</returns>
        public static bool add_path_list(string add_path, bool dir_flg, List<string> path_list, bool dir_sep_add = false, bool null_clear = false)
        {
            bool add_flg = false;
            // Keeps path_list from holding an item together with its ancestor: a path is not added
            // when the list already has it or any ancestor of it, and an added folder first
            // removes every entry below it. Example: ["C:\a\b\x.txt", "C:\c"] plus folder "C:\a"
            // becomes ["C:\c", "C:\a"], and adding "C:\a\y.txt" afterwards changes nothing and
            // returns false.
            if (path_list == null)
            {
                return false;
            }
            if (!string.IsNullOrEmpty(add_path))
            {
                if (!check_parent_item_exists(path_list, add_path))
                {
                    if (dir_flg) {
                        for (int index = 0; index < path_list.Count; )
                        {
                            string temp_path = path_list[index];
                            // The case-insensitive prefix must be followed by a separator, so
                            // "C:\ab" stays when "C:\a" is added. index advances only when nothing
                            // was removed, because RemoveAt moves the next entry into the current
                            // slot.
                            if ((temp_path.IndexOf(add_path, StringComparison.CurrentCultureIgnoreCase) == 0)
                            && temp_path.Length > add_path.Length
                            && temp_path[add_path.Length] == Path.DirectorySeparatorChar)
                            {
                                path_list.RemoveAt(index);
                            }
                            else
                            {
                                index++;
                            }
                        }
                        // Folders are stored with one trailing separator when dir_sep_add is set
                        // and with all trailing separators stripped otherwise; files are stored as
                        // given.
                        set_dir_separator(ref add_path, dir_sep_add);
                    }

                    path_list.Add(add_path);
                    add_flg = true;
                }
            }
            else {
                // An empty add_path never adds anything; with null_clear it also empties the list,
                // and false is returned either way.
                if (null_clear)
                {
                    path_list.Clear();
                }
            }
            return add_flg;
        }
    }
}
