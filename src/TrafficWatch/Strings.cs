/*
 * Holds the fixed text shared by the settings format and the user interface: key markers for
 * stored settings, and command, schedule and weekday kinds with their Japanese display labels.
 * Most keys end in "=" so a value can follow the marker, while the check and radio keys already
 * carry "=true" and so match only a whole true flag. The enums and label arrays pair up by
 * position.
 */
using System.Security.Cryptography;
using System.Net.Sockets;

namespace TrafficWatch
{
    /// <summary>
    /// Setting key markers, each wrapped in "$" and ending in "=". A boolean option is written as
    /// one complete "=true" string rather than a key plus a value. The separator "?" is a single
    /// character, so it must not appear inside stored values.
    /// </summary>
    class ConfString
    {
        //タスクトレイの表示間隔
        public const string THRESHOLD_OUT = "$THRESHOLD_OUT$=";
        //トラフィック監視時間
        public const string THRESHOLD_RSV = "$THRESHOLD_RSV$=";
        //トラフィック監視チェック
        public const string THRESHOLD_ACT = "$THRESHOLD_ACT$=";
        //トラフィック監視コマンド時間
        public const string WATCH_TIME = "$WATCH_TIME$=";
        //トラフィック監視コマンド時間単位
        public const string WATCH_UNIT_TIME = "$WATCH_UNIT_TIME$=";
        //トラフィック監視パラメータ[パーセント]
        public const string CHECK1_1_TRUE = "$CHECK1_1$=true";
        //トラフィック監視パラメータ[Kバイト]
        public const string CHECK1_2_TRUE = "$CHECK1_2$=true";
        //トラフィック監視パラメータ[パケット]
        public const string CHECK1_3_TRUE = "$CHECK1_3$=true";
        //トラフィック監視パラメータ[待機時間]
        public const string CHECK1_4_TRUE = "$CHECK1_4$=true";
        //トラフィック監視パラメータ[受信]
        public const string CHECK1_5_TRUE = "$CHECK1_5$=true";
        //トラフィック監視パラメータ[送信]
        public const string CHECK1_6_TRUE = "$CHECK1_6$=true";
        //トラフィック監視パラメータ[受信か送信]
        public const string RADIO1_1_TRUE = "$RADIO1_1$=true";
        //設定変更パラメータ[送受信]
        public const string RADIO1_2_TRUE = "$RADIO1_2$=true";
        //設定変更パラメータ[送信のみ]
        public const string RADIO1_3_TRUE = "$RADIO1_3$=true";
        //設定変更パラメータ[受信のみ]
        public const string RADIO1_4_TRUE = "$RADIO1_4$=true";
        //表示間隔(案内表示)
        public const string DISP_INTERVAL = "$DISP_INTERVAL$=";
        //監視間隔
        public const string WATCH_INTERVAL = "$WATCH_INTERVAL$=";
        //コマンド種別
        public const string COMMAND_KIND = "$COMMAND_KIND$=";
        //スリープ(休止状態)コマンド
        public const string SLEEP_COMMAND = "$SLEEP_COMMAND$=";
        //スリープ(休止状態)パラメータ
        public const string SLEEP_PARAM = "$SLEEP_PARAM$=";
        //ログ出力数上限
        public const string LOG_COUNT_MAX = "$LOG_COUNT_MAX$=";
        //ログ出力レベル
        public const string LOG_LEVEL = "$LOG_LEVEL$=";
        //ログ出力ファイル名
        public const string LOG_FILE_NAME = "$LOG_FILE_NAME$=";
        //トラフィック監視パラメータ[MB/S]
        public const string CHECK2_1_TRUE = "$CHECK2_1$=true";
        //トラフィック監視パラメータ[Mb/S]
        public const string CHECK2_2_TRUE = "$CHECK2_2$=true";
        //時間制御パラメータ
        public const string TIME_CONTROL = "$TIME_CONTROL$=";
        //時間制御保存パラメータ
        public const string TIME_ATHER_CONTROL = "$TIME_ATHER_CONTROL$=";
        //区切り文字
        public const string SEP_CHAR = "?";
    }

    /// <summary>
    /// The enum values run 0, 1, 2 and so on, and each label array lists its labels in the same
    /// order, so index i holds the label for value i; for example, (int)command_kind.sleep is 1,
    /// which gives "スリープ". Reordering an enum or its array alone breaks this pairing. The week_bit
    /// values are single bits, so days can be combined in one int: monday|wednesday = 2|8 = 10. Bit
    /// value 1&lt;&lt;i matches week_str[i], starting from Sunday.
    /// </summary>
    class Definitions
    {

        //コマンド種別
        public enum command_kind {command,sleep,pause,shutdown,time_control};
        //コマンド種別文字列
        public static string[] command_kind_str = { "コマンド","スリープ","休止","シャットダウン","時間制御" };
        //コマンドなし
        public static string command_non = "なし";
        //時間コマンド制御
        public enum time_control_kind {every_day,every_week,when };
        //時間コマンド制御文字列
        public static string[] time_control_kind_str = { "毎日" , "曜日" ,"期間"};
        //時間制御から曜日情報部の取り出し
        public enum week_bit { sunday = 1, monday = 2, tuseday = 4, wednesday = 8, thursday = 16, friday = 32, saturday = 64 };
        //曜日出力用
        public static string[] week_str = { "日", "月", "火", "水", "木", "金", "土" };
        //一時停止実行文字
        public static string stop_exrc_str="一時停止";
        //一時停止解除文字
        public static string stop_release_str = "停止解除";
    }
}
