/*
 * Writes leveled text lines to one log file through a shared static StreamWriter, and backs up the
 * existing file before each new open. log_start opens or reopens the writer when the file name or
 * encoding changes. log_output filters each line by level and by the output flag while holding a
 * mutex, and it rolls the file over after a set line count. log_end writes a closing line and
 * closes the writer. log_file_backup closes any open writer, then hands the existing file to
 * common_file.file_backup. Nothing is written until log_start has succeeded and log_output_flg is
 * true.
 */
using System;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Net.NetworkInformation;
using System.Management;
using System.Security.Cryptography;
using System.Threading;


namespace SelbeZa
{
    class common_log
    {
        /// <summary>
        /// The count is checked before each write, so with 500 the call after the 501st written
        /// line rolls the file over.
        /// </summary>
        static public int log_count_max = 500;
        /// <summary>
        /// A line is written only when its level is at or below this value; with 2, levels 1 and 2
        /// pass and level 3 is dropped.
        /// </summary>
        static public int log_level = 2;
        static public int log_level_max = 5;
        /// <summary>
        /// While this is false, every log_output call returns false, including the banner lines
        /// written by log_start and log_end.
        /// </summary>
        static public bool log_output_flg = false;

        static public bool backup_flg = true;                           //true：ログファイルバックアップ処理実施　false：未実施
        static public bool backup_detail_flg = false;
        /// <summary>
        /// log_start either replaces this object with the caller's parameters or copies backup_flg
        /// and backup_detail_flg into it.
        /// </summary>
        static public common_file.Backup_Param b_para = new common_file.Backup_Param();


        static private StreamWriter log_writer = null;
        static private int log_count = 0;
        static private string log_file_name = "err.log";
        static private Encoding log_encode = Encoding.Default;

        /// <summary>
        /// Taken only by log_output around the rollover and the write.
        /// </summary>
        static private Mutex mut = new Mutex();

        public enum log_start_kind
        {
            start = 0,
            change,
        }

        static public bool log_start(log_start_kind kind, string new_file_name)
        {
            return log_start(kind, new_file_name, Encoding.Default);
        }


        /// <summary>
        /// Returns true only when a new writer was opened. Calling it again with kind start, the
        /// same name and the same encoding leaves the open writer untouched and returns false. Kind
        /// change always closes the writer first, so it always reopens.
        /// </summary>
        static public bool log_start(log_start_kind kind, string new_file_name, Encoding encode, common_file.Backup_Param backup_param = null)
        {
            bool blRet = false;
            string before_log_file_name = log_file_name;
            bool change_flg = false;

            if(backup_param != null)
            {
                b_para = backup_param;
            }
            else
            {
                b_para.backup_flg = backup_flg;
                b_para.genaration_flg = backup_detail_flg;
            }

            if (log_start_kind.change == kind)
            {
                if (log_writer != null)
                {
                    
                    log_end(1);             //ログの置き換え
                }
            }

            // A null or empty name keeps the current file name. before_log_file_name keeps the old
            // name for the change banner.
            if (!string.IsNullOrEmpty(new_file_name) && (new_file_name != before_log_file_name))
            {
                log_file_name = new_file_name;
                change_flg = true;
            }
            if (log_encode != encode)
            {
                log_encode = encode;
                change_flg = true;
            }
            if ((log_writer == null) || change_flg)
            {
                if (log_writer != null)
                {
                    log_end(1);         //ログの置き換え
                }
                Encoding cur_encode;

                if (log_encode == null)
                {
                    cur_encode = Encoding.Default;
                }
                else
                {
                    cur_encode = log_encode;
                }

                // The writer is already null here, so this only backs up the existing file before
                // it is overwritten below.
                log_file_backup(b_para);

                try
                {
                    log_writer = new StreamWriter(Path.GetFullPath(log_file_name), false, cur_encode);
                    if (log_start_kind.start == kind)
                    {
                        // The banner goes through log_output, so it appears only if log_output_flg
                        // is true and log_level is at least 1.
                        log_output(1, "--ログ収集開始(" + DateTime.Now.ToString() + ")--");
                    }
                    else if (log_start_kind.change == kind)
                    {
                        log_output(1, DateTime.Now.ToString() + "--ログファイル名変更(" + before_log_file_name + "→" + new_file_name + ")--");
                    }
                    blRet = true;
                }
                catch
                {
                    MessageBox.Show("ログファイルの生成に失敗しました。設定を確認してください。", "ログファイル生成エラー", MessageBoxButtons.OK);

                }
            }
            return blRet;
        }


        static public bool log_end()
        {
            return log_end(0);
        }

        /// <summary>
        /// Kind 0 writes an end banner, kind 1 writes a replacement banner, and any other kind
        /// writes none. The writer is cleared even if Close throws.
        /// </summary>
        static public bool log_end(int kind)
        {
            bool blRet = false;

            if (log_writer != null)
            {
                if (kind == 0)
                {
                    log_output(1, "--ログ収集終了(" + DateTime.Now.ToString() + ")--");
                }
                else if (kind == 1)
                {
                    log_output(1, "--ログファイルの置き換え(" + DateTime.Now.ToString() + ")--");
                }

                try
                {
                    log_writer.Close();
                    blRet = true;
                }
                catch
                {
                    MessageBox.Show("ログファイルのクローズに失敗しました。", "ログファイルクローズエラー", MessageBoxButtons.OK);
                }
                log_writer = null;
            }

            return blRet;
        }

        static public bool log_output(int level, string str)
        {
            return log_output(level, str, false);
        }

        static public bool log_output(int level, string str, bool time_flg)
        {
            bool blRet = false;
            mut.WaitOne(); //ここからロックを取得
            try
            {
                if ((log_writer != null) && (log_output_flg == true) && (log_level >= level))
                {
                    // log_file_backup calls log_end, which calls log_output again on this thread;
                    // the Mutex lets its owner re-enter. log_count is already 0, so the end banner
                    // lands in the old file and sets log_count to 1. The new file gets no start
                    // banner, and the current line then brings log_count to 2.
                    if (log_count > log_count_max)
                    {
                        //ログファイルの量がある程度大きくなった場合にはログを分割する。
                        log_count = 0;

                        try
                        {
                            log_file_backup();
                            // The file is opened with append false, so any earlier content is
                            // overwritten. That is why it is backed up first. A null encoding
                            // falls back to Encoding.Default, as in log_start.
                            log_writer = new StreamWriter(Path.GetFullPath(log_file_name), false, (log_encode == null) ? Encoding.Default : log_encode);
                            blRet = true;
                        }
                        catch
                        {
                            // With the writer cleared, later calls return false until log_start
                            // succeeds.
                            log_writer = null;
                            MessageBox.Show("ログファイル切り替え時、ファイルの生成に失敗しました。", "ログエラー", MessageBoxButtons.OK);
                            return false;
                        }
                    }
                    else
                    {
                        blRet = true;
                    }
                }
                if (blRet == true)
                {
                    if (time_flg == true)
                    {
                        str = DateTime.Now.ToString() + ":" + str;
                    }
                    log_writer.WriteLine(str);
                    log_count++;
                    // Levels 1 and 2 are flushed at once; higher levels stay buffered until a
                    // later flush or close.
                    if (level <= 2)
                    {
                        log_writer.Flush();
                    }
                }
            }
            finally
            {
                mut.ReleaseMutex(); //ここでロックを解除
            }
            return blRet;
        }

        /// <summary>
        /// An open writer is closed with an end banner, so the caller must reopen it afterwards.
        /// Returns true even when no file existed to back up. A given parameter object overrides
        /// b_para for this call only.
        /// </summary>
        static public bool log_file_backup(common_file.Backup_Param backup_param = null)
        {
            bool blRet = false;

            if (log_writer != null)
            {
                try
                {
                    log_end();
                }
                catch
                {
                    MessageBox.Show("ログファイルのクローズに失敗しました。", "ログファイルクローズエラー", MessageBoxButtons.OK);
                }
            }

            try
            {
                string fullpath_file_name = Path.GetFullPath(log_file_name);
                if (File.Exists(fullpath_file_name))
                {


                    common_file.file_backup(fullpath_file_name, (backup_param != null) ? backup_param : b_para );
                }
                blRet = true;
            }
            catch
            {
                MessageBox.Show("ログファイルの置き換えに失敗しました。", "ログファイル置き換えエラー", MessageBoxButtons.OK);
            }

            return blRet;
        }

        static public string get_log_file_name()
        {
            return log_file_name;
        }

        /// <summary>
        /// The open writer keeps its file; the new name takes effect at the next rollover or
        /// log_start.
        /// </summary>
        static public void set_log_file_name(string file_name)
        {
            log_file_name = file_name;
        }

        /// <summary>
        /// True from a successful open until the next close.
        /// </summary>
        static public bool log_execed()
        {
            bool blRet = false;

            if (log_writer != null)
            {
                blRet = true;
            }
            return blRet;
        }

    }

   
}
