using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;

namespace SelbeZa
{
    /// <summary>
    /// ファイル・フォルダ操作の共通処理
    /// </summary>
    class common_file
    {
        /// <summary>
        /// バックアップ設定。既定値は common_log のフラグと同じ（バックアップあり、世代管理なし）。
        /// </summary>
        public class Backup_Param
        {
            public bool backup_flg = true;                  //true：バックアップ実施　false：未実施
            public bool genaration_flg = false;             //true：過去のバックアップも残す（_old, _old1, _old2, …）
        }

        /// <summary>
        /// 単位（B, KB, MB, GB, TB）付きのサイズ文字列。例：「1,536 B」「1.5 KB」「2MB」「512」
        /// </summary>
        private static readonly Regex size_regex = new Regex(@"^([0-9][0-9,]*(?:\.[0-9]+)?)\s*([KMGT]?B)?$", RegexOptions.IgnoreCase);

        private const string size_units = "BKMGT";

        /// <summary>
        /// 上書きされる前のファイルを path + "_old" として残す。
        /// 世代管理ありの場合は既存のバックアップを残し、_old, _old1, _old2, … の空いている最初の名前に残す。
        /// </summary>
        public static bool file_backup(string path, Backup_Param param)
        {
            if ((param == null) || (!param.backup_flg) || (!File.Exists(path)))
            {
                return false;
            }

            string backup_path = path + common.backup_extension;
            if (param.genaration_flg)
            {
                for (int i = 1; File.Exists(backup_path); i++)
                {
                    backup_path = path + common.backup_extension + i.ToString();
                }
            }
            File.Copy(path, backup_path, true);

            return true;
        }

        /// <summary>
        /// ファイルパスの親フォルダを（途中のフォルダも含めて）生成し、存在すればTrueを返す。
        /// </summary>
        public static bool parent_dir_make(string path)
        {
            try
            {
                string parent_dir = Path.GetDirectoryName(Path.GetFullPath(path));
                Directory.CreateDirectory(parent_dir);
                return Directory.Exists(parent_dir);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// src を dest へ移動する。backup_flg が true の場合、既存の dest を dest + "_old" として残す。
        /// 移動に失敗した場合は move_err を true にして False を返す。
        /// </summary>
        public static bool file_rename(string src, string dest, bool backup_flg, ref bool move_err)
        {
            try
            {
                if (File.Exists(dest) && File.Exists(src))
                {
                    if (backup_flg)
                    {
                        file_backup(dest, new Backup_Param());
                    }
                    File.Delete(dest);
                }
                File.Move(src, dest);
                return true;
            }
            catch
            {
                move_err = true;
                return false;
            }
        }

        /// <summary>
        /// 空のフォルダを削除する。ファイルは削除しない。
        /// sub_dir_flg：配下の空フォルダを削除する　self_flg：dir 自身が空なら削除する
        /// </summary>
        public static void dir_delete_empty(string dir, bool sub_dir_flg, bool self_flg)
        {
            try
            {
                if (!Directory.Exists(dir))
                {
                    return;
                }
                if (sub_dir_flg)
                {
                    foreach (string sub_dir in Directory.GetDirectories(dir))
                    {
                        dir_delete_empty(sub_dir, true, true);
                    }
                }
                if (self_flg && (Directory.GetFileSystemEntries(dir).Length == 0))
                {
                    Directory.Delete(dir);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// サイズ文字列をバイト数に変換する（1024単位）。空・解釈できない文字列は -1 を返す。
        /// </summary>
        public static long unit_size_to_filesize(string str)
        {
            Match match = size_regex.Match((str == null) ? string.Empty : str.Trim());
            double size;
            if ((!match.Success) ||
                (!double.TryParse(match.Groups[1].Value.Replace(",", string.Empty), NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out size)))
            {
                return -1;
            }

            string unit = match.Groups[2].Value.ToUpper();
            int power = (unit.Length == 2) ? size_units.IndexOf(unit[0]) : 0;

            return (long)(size * Math.Pow(1024, power));
        }
    }
}
