/*
 * Resolves drive identities and carries out drive actions for a Windows Forms program. A saved
 * path is mapped to a current drive letter in one of two ways: by disk serial number plus
 * partition tag, or by volume label. The serial route walks the WMI chain from Win32_LogicalDisk
 * through Win32_DiskPartition to Win32_DiskDrive; the label route uses DriveInfo. Other helpers
 * classify a drive root by DriveType and WMI name or interface to decide whether format, eject,
 * tray open or close, unmount or safe removal applies. drive_eject_or_load and drive_failure_proc
 * re-check that classification before acting through DriveInfo's InMedia, IsTrayOpened, Eject and
 * Load calls, MCI, SHFormatDrive or RemoveDriveTools, and talk to the user with message boxes. All
 * state is static: err_msg holds the last text set before a rethrow or a refused action, and
 * init_proc registers the callback that format_proc invokes after the format dialog returns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Management;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;


namespace SelbeZa
{
    /// <summary>
    /// Every member is static, so err_msg and the delegates registered by init_proc are shared
    /// across the whole process, including the background task started by format_drive.
    /// </summary>
    internal class common_drive
    {
// Windows API 関係

        // エラーメッセージ
        public static string err_msg = string.Empty;

        // mci用 (CD/DVD/BD のトレイ操作)
        [DllImport("winmm", CharSet = CharSet.Auto)]
        private static extern int mciSendString( string command, StringBuilder buffer, int bufferSize, IntPtr hwndCallback );

        /// <summary>
        /// Opens the shell format dialog; its drive argument is the zero-based drive number of the
        /// Windows API, which format_proc takes from the letter's position in common.a_to_z_str.
        /// </summary>
        [DllImport( "shell32.dll" )]
        private static extern UInt32 SHFormatDrive( IntPtr hwnd, int drive, int formatID, int options );
        
        /// <summary>
        /// format_proc passes this as the format ID together with SHFMT_OPT_FULL as the options
        /// argument.
        /// </summary>
        private const int SHFMT_ID_DEFAULT = 0xFFFF;
        private const UInt32 SHFMT_ERROR = 0xFFFFFFFF;
        private const UInt32 SHFMT_CANCEL = 0xFFFFFFFE;
        private const UInt32 SHFMT_NOFORMAT = 0xFFFFFFFD;
        private const int SHFMT_OPT_ZERO = 0;
        private const int SHFMT_OPT_FULL = 1;
        
        /// <summary>
        /// Opens the shell Properties sheet for the named object; property_dialog passes
        /// SHOP_FILEPATH so the name is read as a file-system path.
        /// </summary>
        [DllImport( "shell32.dll" )]
        private static extern bool SHObjectProperties( IntPtr hwnd, UInt32 shopObjectType, [MarshalAs( UnmanagedType.LPWStr )] string pszObjectName, [MarshalAs( UnmanagedType.LPWStr )] string pszPropertyPage);

        // ShObjectProperties
        private const UInt32 SHOP_PRINTERNAME = 0x00000001;		//	pszObjectName	 is a printer friendly name	
        private const UInt32 SHOP_FILEPATH    = 0x00000002;		//	pszObjectName	 is a file system path	
        private const UInt32 SHOP_VOLUMEGUID  = 0x00000004;		//	pszObjectName	 is a unique volume ID and pszPropertyPage is a drive to display								


        // ステート表示用ラベルの設定
        public delegate void SetLabelDelegate( string text );

        // 更新関数
        public delegate bool Update_Callback( string path );

        // 更新関数の登録用 ( common_file の更新用、ドライブ情報更新時に呼ぶ場合あり )
        private static Update_Callback update_callBack = null;

        // ステート表示用ラベル
        private static SetLabelDelegate state_label_set = null;


        // 初期化
        public static void init_proc( Update_Callback update, SetLabelDelegate label_set )
        {
            // Both delegates land in static fields shared by every caller, and a second call
            // replaces the first registration. update_callBack may be left null, because
            // format_proc tests it before calling.
            update_callBack = update;
            state_label_set = label_set;
        }


        // ドライブが存在するかどうか
        public static bool drive_exists( string drive_path )
        {
            bool ret = false;
            try
            {
                // Each entry of Environment.GetLogicalDrives is a root such as "C:\", so whether a
                // caller's "C:" without the backslash matches rests on common_path.path_equals.
                // Any exception while listing drives is swallowed and reported as false.
                string[] drives = Environment.GetLogicalDrives();
                foreach ( string drive in drives )
                {
                    if ( common_path.path_equals( drive, drive_path ) )
                    {
                        ret = true;
                        break;
                    }
                }
            }
            catch
            {
            }

            return ret;
        }



        // ドライブIDの分類 ( serial, volume )
        public enum ID_Kind : int
        {
            non,
            serial,
            volume
        }
        /// <summary>
        /// get_id_kind casts the array index straight to ID_Kind, so these strings must stay in the
        /// enum's order: index 0 non, 1 serial, 2 volume.
        /// </summary>
        public static string[] ID_Kind_str = new string[] { "", "serial", "volume" };

        // ドライブIDの分類取得
        public static ID_Kind get_id_kind( string id_str )
        {
            ID_Kind id_kind = ID_Kind.non;

            // Example: "volume" is found at index 2 and becomes ID_Kind.volume. An unknown string
            // or null gives -1 and stays non, and "" hits index 0, which is non as well. Case
            // matters, so "Serial" is not recognised.
            int temp_ind = Array.IndexOf( ID_Kind_str, id_str );
            if ( temp_ind != -1 )
            {
                id_kind = (ID_Kind)temp_ind;
            }

            return id_kind;
        }


        // ドライブが存在するかどうか ( シリアル番号、ボリュームラベル、ドライブ名を含めた判断 )
        public static bool drive_exists( ID_Kind kind, string path, string id, string partition_no )
        {
            // A drive counts as present exactly when drive_path_change yields a path. For
            // ID_Kind.non any non-empty path is therefore reported present without touching the
            // disk, and exceptions from the serial or volume search reach the caller with err_msg
            // already set.
            if ( drive_path_change( kind, path, id, partition_no ) != null )
            {
                return true;
            }
            return false;
        }


        // ドライブの指定に応じて path を対象ドライブに変更する
        public static string drive_path_change( ID_Kind kind, string path, string id, string partition_no )
        {
            // null means no match. For the serial and volume kinds, the first two characters of
            // path are replaced by the matched drive's letter and colon, so path must start with a
            // drive letter: "E:\data" found on root "G:\" becomes "G:\data". A path shorter than
            // two characters makes Substring throw, which that branch's catch records and
            // rethrows.
            string path_new = null;
            if ( kind == ID_Kind.serial )
            {
                string serial_num;	// 通常のシリアル番号
                string part_num;	// パーティション番号
                try
                {
                    // ドライブを順に、シリアル番号検索する。
                    string[] drives = Environment.GetLogicalDrives();
                    foreach ( string drive in drives )
                    {
                        // A drive whose WMI chain cannot be resolved is skipped, and so is one
                        // whose disk reports no serial (get_serial_and_partition then succeeds
                        // with a null serial).
                        if ( get_serial_and_partition( drive, out serial_num, out part_num ) && ( serial_num != null ) )
                        {
                            // Both sides are trimmed, so a serial that WMI reports with padding
                            // still equals an id stored without it. id must not be null once a
                            // drive with a serial is reached.
                            if ( serial_num.Trim() == id.Trim() )
                            {
                                // An empty or null partition_no accepts any partition of the disk,
                                // so the first drive of that disk in GetLogicalDrives order wins.
                                // Otherwise the stored tag, such as "#1", must equal the tag
                                // get_serial_and_partition computed for this drive.
                                if ( partition_no == null || partition_no == string.Empty || partition_no == part_num )
                                {
                                    // パスが見つかった場合の階層を含めた検索
                                    path_new = drive.Substring( 0, 2 ) + path.Substring( 2 );
                                    // Only the first matching drive is used; later drives with the
                                    // same serial and tag are not examined.
                                    break;
                                }
                            }
                        }
                    }
                }
                catch ( System.Exception e )
                {
                    // The message lands in the static err_msg and the original exception is
                    // rethrown with its stack intact, so drive_exists propagates it too.
                    err_msg = "シリアル番号取得時にエラーが発生しました。" + "\n" + e.Message;
                    throw;
                }
            }
            else if ( kind == ID_Kind.volume )
            {
                // ボリュームラベル
                try
                {
                    // ドライブを順に、ボリュームラベル検索する。
                    string[] drives = Environment.GetLogicalDrives();
                    // Holds the first drive whose label matched but whose mapped folder does not
                    // exist, as a fallback for when no labelled drive has the folder.
                    string temp_drv_path = null;
                    foreach ( string drive in drives )
                    {
                        // DriveInfo accepts a bare letter such as "E", so the root returned by
                        // GetLogicalDrives is cut down to its first character.
                        DriveInfo drive_info = new DriveInfo( drive.Substring( 0, 1 ) );

                        // VolumeLabel is read only from ready drives; empty or unreachable drives
                        // are passed over.
                        if ( drive_info != null && drive_info.IsReady == true )
                        {
                            // The label comparison is exact and case-sensitive, so "Backup" and
                            // "BACKUP" are different ids.
                            if ( id == drive_info.VolumeLabel )
                            {
                                string drv_path = drive.Substring( 0, 2 ) + path.Substring( 2 );
                                // When several drives share the label, the one that actually holds
                                // the folder is chosen. Example: E: and G: are both labelled
                                // "BACKUP" and "X:\work" exists only on G:, so the result is
                                // "G:\work" even though E: comes first.
                                if ( Directory.Exists( drv_path ) )
                                {
                                    // パスが存在するか、チェックしてみる。
                                    path_new = drv_path;
                                    break;
                                }
                                else
                                {
                                    // Only the first non-existing candidate is kept. When the
                                    // folder is found nowhere, the result points at the earliest
                                    // labelled drive in GetLogicalDrives order, and the caller may
                                    // receive a path that does not exist yet.
                                    if ( temp_drv_path == null )
                                    {
                                        temp_drv_path = drv_path; // いづれにしろ、ボリュームはあるので、指定先のドライブは、取っておく。
                                    }
                                }
                            }
                        }
                    }
                    // パスが見つからない場合、
                    if ( path_new == null && temp_drv_path != null )
                    {
                        path_new = temp_drv_path; // とりあえず、保留していた、階層を含めたパスを返す。
                    }
                }
                catch ( System.Exception e )
                {
                    err_msg = "ボリュームラベル取得時にエラーが発生しました。" + "\n" + e.Message;
                    throw;
                }
            }
            else
            {
                // 通常のパス
                if ( path != null && path != string.Empty )
                {
                    // Plain paths pass through unchanged and are not checked on disk; null or
                    // empty yields null, which drive_exists reports as absent.
                    path_new = path;
                }
            }
            return path_new;
        }


        //　ドライブレターで指定したドライブのボリュームラベルを返す
        public static string get_volume_label( string path )
        {
            string vol_label = null;
            // The path must carry a root. Path.GetPathRoot returns an empty string for a relative
            // path, DriveInfo then throws, and nothing is caught here. A drive that is not ready
            // gives null rather than a label.
            DriveInfo drive_info = new DriveInfo( Path.GetPathRoot( path ) );
            if ( drive_info != null && drive_info.IsReady == true )
            {
                vol_label = drive_info.VolumeLabel;
            }
            return vol_label;
        }


        // パスがドライブを指しているかどうか
        public static bool is_drive_path( string path )
        {
            bool is_drive = false;
            // True only when the path equals its own root: "D:\" has root "D:\" and qualifies,
            // while "D:\tmp" has root "D:\" and does not. Path.GetPathRoot("D:") is "D:", so a
            // bare letter and colon also qualifies if common_path.path_equals matches identical
            // strings.
            if ( common_path.path_equals( Path.GetPathRoot( path ), path ) == true )
            {
                is_drive = true;
            }
            return is_drive;
        }



        // フォーマット対象になるかどうか
        public static bool format_possible( string drive_path )
        {
            // Only a drive root can qualify. Removable media qualifies when InMedia() returns true
            // and Fixed always does; CD, network, RAM and unknown types stay false. Any exception,
            // such as an invalid drive name, also gives false.
            bool possible = false;
            try
            {
                if ( is_drive_path( drive_path ) )
                {
                    DriveInfo drive_info = new DriveInfo( drive_path );
                    switch ( drive_info.DriveType )
                    {
                        // リムーバブル ( USBメモリ、カードリーダー )
                        case DriveType.Removable:
                            {
                                if ( drive_info.InMedia() == true )
                                {
                                    possible = true;
                                }
                            }
                            break;


                        // ハードディスク
                        case DriveType.Fixed:
                            {
                                possible = true;
                            }
                            break;
                    }
                }
            }
            catch
            {
            }
            return possible;
        }


        // マウント関係処理 
        // .iso , .vhd , .vhdx 
        private static List<String> Mount_Extension = new List<string>{
            ".iso",
            ".vhd",
            ".vhdx"
        };
        private enum Mount_Kind : int
        {
            disk_img,
            vhd
        }
        /// <summary>
        /// Runs parallel to Mount_Extension by index: ".iso" maps to disk_img, ".vhd" and ".vhdx"
        /// to vhd, so both lists must gain or lose entries together.
        /// </summary>
        private static List<Mount_Kind> Mount_Ext_to_Kind = new List<Mount_Kind> {
            Mount_Kind.disk_img,
            Mount_Kind.vhd,
            Mount_Kind.vhd
        };

        public static bool mount_possible( string path )
        {
            bool possible = false;
            // Only the last extension counts, and it is lower-cased first. "Disk.ISO" qualifies;
            // "disk.iso.bak" gives ".bak" and does not; a name with no extension gives "" and does
            // not.
            string ext = Path.GetExtension( path ).ToLower();
            if ( -1 != Mount_Extension.IndexOf( ext ) )
            {
                possible = true;
            }
            return possible;
        }


        // ドライブ取り出し、トレイ開閉処理
        public enum Eject_Kind : int
        {
            not_support, // 未サポート
            removal,     // 取り出し
            open,        // トレイオープン
            close,       // トレイクローズ
            unmount,     // アンマウント
            safe_removal // 安全に取り外し
        }
        /// <summary>
        /// drive_eject_or_load indexes this array with (int)Eject_Kind for message text and
        /// captions, so it must keep the enum's order and length.
        /// </summary>
        public static string[] Eject_String = new string[] {
            "未サポート", "取り出し", "トレイオープン", "トレイクローズ", "アンマウント", "安全な取り外し"
        };

        // ドライブ取出し操作が有効かどうか
        public static Eject_Kind eject_possible( string drive_path )
        {
            // Yields the single action that fits the drive's current state, and
            // drive_eject_or_load requires the requested action to equal it. Anything that is not
            // a drive root, and any exception along the way, leaves not_support.
            Eject_Kind kind = Eject_Kind.not_support;
            try
            {
                if ( is_drive_path( drive_path ) )
                {
                    DriveInfo drive_info = new DriveInfo( drive_path );
                    switch ( drive_info.DriveType )
                    {
                        // リムーバブル ( USBメモリ、カードリーダー )
                        case DriveType.Removable:
                            {
                                // A removable drive offers removal only while InMedia() returns
                                // true; without media nothing is offered.
                                if ( drive_info.InMedia() == true )
                                {
                                    kind = Eject_Kind.removal;
                                }
                            }
                            break;


                        // CD/DVD/BD ( fixedの可能もあり )
                        case DriveType.CDRom:
                            {
                                // Virtual CD drives are recognised by their WMI name and offer
                                // unmount only while DriveInfo reports them ready; an unready
                                // virtual drive offers nothing.
                                if ( Is_virtual_cd( drive_path ) )
                                {
                                    if ( drive_info.IsReady == true )
                                    {
                                        kind = Eject_Kind.unmount;
                                    }
                                }
                                else
                                {
                                    // A physical drive that is ready holds readable media, so
                                    // removal is offered.
                                    if ( drive_info.IsReady == true )
                                    {
                                        kind = Eject_Kind.removal;
                                    }
                                    else
                                    {
                                        // Not ready means no disc or an open tray. The MCI
                                        // capability query confirms the drive can be driven, and
                                        // IsTrayOpened then picks close for an open tray and open
                                        // for a closed one. If the query fails, not_support stays.
                                        if ( cd_eject_possible( drive_path ) ) // mci操作でCD/DVD/BD を識別
                                        {
                                            if ( drive_info.IsTrayOpened() == true )
                                            {
                                                kind = Eject_Kind.close;
                                            }
                                            else
                                            {
                                                kind = Eject_Kind.open;
                                            }
                                        }
                                    }
                                }
                            }
                            break;


                        // 固定ドライブ仮想CDかもしれない。
                        case DriveType.Fixed:
                            {
                                // ドライブのシリアル番号が取れなかったら、仮想CDの可能性が高い
                                if ( string.IsNullOrEmpty( get_drive_serial_num( drive_path ) ) )
                                {
                                    kind = Eject_Kind.unmount;
                                }
                            }
                            break;
                    }
                }
            }
            catch
            {
            }
            return kind;
        }


        public static bool safe_possible( string drive_path )
        {
            // Safe removal depends only on is_usb_drive's interface test. DriveInfo constructor
            // exceptions for an invalid drive_path are not caught here and reach the caller.
            DriveInfo drive_info = new DriveInfo( drive_path );

            return is_usb_drive( drive_path, drive_info );
        }



        // パスからドライブレター部分だけを取り出す。D:
        // ドライブレターと思うものが、存在しないものであったとしてもドライブ形式で返す。
        // ネットワークパスなど、ドライブレターを含まないものは null を返す。
        public static string path_to_driveLetter( string path )
        {
            // Examples: "c:\tmp\x" resolves to root "c:\" and gives "C:". A relative "tmp\x" is
            // resolved against the current directory and gives that directory's drive. A UNC path
            // "\\srv\share\x" has a root starting "\\", fails the colon check below and gives
            // null. "d" gives "D:" when 'D' is in common.a_to_z_str.
            string drive_letter = null;
            if ( string.IsNullOrEmpty( path ) )
            {
                return null;
            }
            try
            {
                if ( path.Length >= 2 )
                {
                    drive_letter = Path.GetPathRoot( Path.GetFullPath( path ) ).Substring( 0, 2 ).ToUpper();
                }
                else if ( path.Length == 1 )
                {
                    char ch = path.ToUpper()[0];
                    if ( -1 != Array.IndexOf( common.a_to_z_str, ch ) ) // A～Z の中に入ってるとき
                    {
                        drive_letter = ch.ToString() + Path.VolumeSeparatorChar.ToString();
                    }
                }
                // The colon must sit at index 1. For a single character outside common.a_to_z_str,
                // drive_letter is still null here, so this call throws and the catch returns null
                // as well. Path errors from GetFullPath end the same way.
                if ( 1 != drive_letter.IndexOf( Path.VolumeSeparatorChar.ToString() ) )
                {
                    return null;
                }
            }
            catch
            {
            }
            return drive_letter;
        }



        // 仮想CDドライブかどうか
        public static bool Is_virtual_cd( string drive_path )
        {
            // The match on "Virtual" is case-insensitive, and the Japanese word for virtual is
            // also accepted. When WMI has no entry for the drive the name is empty and the result
            // is false.
            string name = get_cdrom_name( drive_path );
            if ( -1 != name.IndexOf( "Virtual", StringComparison.CurrentCultureIgnoreCase ) ||
                 -1 != name.IndexOf( "仮想", StringComparison.CurrentCultureIgnoreCase ) )
            {
                return true;
            }
            else
            {
                return false;
            }
        }



        // CDドライブ名を取得(空文字の場合は、見つけれず)
        public static string get_cdrom_name( string drive_path )
        {
            string name = string.Empty;
            string inter_face = string.Empty;
            // Each of these two helpers runs the complete Win32_CDROMDrive query, so asking for
            // both name and interface costs two WMI enumerations; get_cdrom_info returns both at
            // once.
            get_cdrom_info( drive_path, ref name, ref inter_face );

            return name;
        }


        // CDドライブのインターフェースを取得(空文字の場合は、見つけれず)
        public static string get_cdrom_inter_face( string drive_path )
        {
            string name = string.Empty;
            string inter_face = string.Empty;
            get_cdrom_info( drive_path, ref name, ref inter_face );

            return inter_face;
        }



        // driveinfo の対象ドライブ名 と win32_cdrom の ドライブを比較してCD情報を取得
        // CDドライブ名、インタフェース取得
        public static bool get_cdrom_info( string drive_path, ref string name, ref string inter_face )
        {
            string drive_letter = path_to_driveLetter( drive_path );
            bool found = false;
            try
            {
                using ( ManagementObjectSearcher query
                    = new ManagementObjectSearcher( new SelectQuery( "Select * from Win32_CDROMDrive" ) ) )
                {
                    // コレクションの取得
                    ManagementObjectCollection queryCollection = query.Get();

                    // Every instance is scanned without stopping, so if two entries map to the
                    // same letter, the last one wins.
                    foreach ( ManagementObject mo in queryCollection )
                    {
                        // インスタンスの "Name" などのプロパティの取得 
                        string now_name = mo[ "Name" ].ToString();
                        string now_deviceID = mo[ "DeviceID" ].ToString();
                        string now_drive = mo[ "Drive" ].ToString();
                        // The interface is the DeviceID text before its first backslash. A
                        // DeviceID shaped like "USBSTOR\CDROM&..." gives "USBSTOR", which
                        // is_usb_drive then recognises by its "USB" substring.
                        string now_inter_face = now_deviceID.Substring( 0, now_deviceID.IndexOf( "\\" ) );

                        if ( path_to_driveLetter( now_drive ) == drive_letter )
                        {
                            name = now_name;
                            inter_face = now_inter_face;
                            found = true;
                        }
                    }
                }
            }
            catch
            {
            }
            // Any exception, such as a missing property or a DeviceID without a backslash, ends
            // the whole scan; found, name and inter_face then keep what earlier matches set.
            return found;
        }



        // ドライブがusbかどうか
        public static bool is_usb_drive( string drive_path, DriveInfo drive_info )
        {
            bool is_usb = false;

            string interface_name;
            // Removable and fixed drives take their interface from Win32_DiskDrive.InterfaceType
            // through get_inter_face; CD drives take it from the Win32_CDROMDrive DeviceID prefix.
            // Network, RAM and other types never count as USB here. The test is a case-insensitive
            // substring search, so both "USB" and "USBSTOR" count.
            switch ( drive_info.DriveType )
            {
                // リムーバブル ( USBメモリ、カードリーダー )
                case DriveType.Removable:
                    // 固定ディスク
                case DriveType.Fixed:
                    interface_name = get_inter_face( drive_path );
                    if ( !string.IsNullOrEmpty( interface_name ) &&
                         -1 != interface_name.IndexOf( "USB", StringComparison.CurrentCultureIgnoreCase ) )
                    {
                        is_usb = true;
                    }
                    break;


                // CDドライブ
                case DriveType.CDRom:
                    interface_name = get_cdrom_inter_face( drive_path );
                    if ( !string.IsNullOrEmpty( interface_name ) &&
                         -1 != interface_name.IndexOf( "USB", StringComparison.CurrentCultureIgnoreCase ) )
                    {
                        is_usb = true;
                    }
                    break;
            }
            return is_usb;
        }




        // ハードディスク以外の不明なドライブの取得用
        // driveinfo の対象ドライブ名 と win32_diskdrive の ドライブを比較してインターフェース情報を取得

        // リムーバブル、固定ディスクインターフェース取得
        public static string get_inter_face( string drive_path )
        {
            // Walks every physical disk, then its partitions, then their logical disks, and
            // returns the InterfaceType of the disk that owns the logical disk named like
            // drive_letter, for example "USB" or "IDE" for "E:". No match, or any exception, gives
            // null.
            string drive_letter = path_to_driveLetter( drive_path );
            try
            {
                ManagementObjectSearcher searcher
                   = new ManagementObjectSearcher( // Win32_DiskDrive オブジェクトの検索
                       "SELECT * FROM Win32_DiskDrive" );

                foreach ( ManagementObject queryObj in searcher.Get() )
                {
                    string interface_name = queryObj[ "InterfaceType" ].ToString();

                    // The ASSOCIATORS OF queries follow Win32_DiskDriveToDiskPartition from the
                    // disk to its partitions, then Win32_LogicalDiskToPartition from each
                    // partition to its logical disks; each key is spliced into the query text as
                    // read.
                    foreach ( ManagementObject mo in
                        new ManagementObjectSearcher( "ASSOCIATORS OF {Win32_DiskDrive.DeviceID='" + queryObj.Properties[ "DeviceID" ].Value?.ToString() + "'} WHERE AssocClass = Win32_DiskDriveToDiskPartition" ).Get() )
                    {
                        foreach ( ManagementObject logicalDiskObj in
                            new ManagementObjectSearcher(
                                "ASSOCIATORS OF {Win32_DiskPartition.DeviceID='" + mo[ "DeviceID" ]?.ToString() + "'} WHERE " +
                                "AssocClass = Win32_LogicalDiskToPartition" ).Get() )
                        {
                            // 論理ディスクのドライブ文字と比較する
                            string other_drive_letter = (string)logicalDiskObj[ "Name" ];
                            // The logical disk Name has the form "E:", matching the output of
                            // path_to_driveLetter, and the first match returns at once.
                            if ( common_path.path_equals( drive_letter, other_drive_letter ) )
                            {
                                return interface_name;
                            }
                        }
                    }

                }
            }
            catch ( Exception )
            {
            }
            return null;
        }



        // # win32 ディスクのドライブ情報 すべて取得 !! ドライブレターの取得はできない !!

        public class DiskDrive_Info
        {
            /// <summary>
            /// One field per Win32_DiskDrive property, filled by get_drive_info_all. Value-type
            /// fields get 0, false or DateTime.MinValue when WMI reports null, array and string
            /// fields stay null, and none of them carries a drive letter.
            /// </summary>
            public UInt16 Availability;
            public UInt32 BytesPerSector;
            public UInt16[] Capabilities;
            public string[] CapabilityDescriptions;
            public string Caption;
            public string CompressionMethod;
            public UInt32 ConfigManagerErrorCode;
            public bool ConfigManagerUserConfig;
            public string CreationClassName;
            public UInt64 DefaultBlockSize;
            public string Description;
            public string DeviceID;
            public bool ErrorCleared;
            public string ErrorDescription;
            public string ErrorMethodology;
            public string FirmwareRevision;
            public UInt32 Index;
            public DateTime InstallDate;
            public string InterfaceType;
            public UInt32 LastErrorCode;
            public string Manufacturer;
            public UInt64 MaxBlockSize; 
            public UInt64 MaxMediaSize;
            public bool MediaLoaded;
            public string MediaType;
            public UInt64 MinBlockSize;
            public string Model;
            public string Name;
            public bool NeedsCleaning;
            public UInt32 NumberOfMediaSupported;
            public UInt32 Partitions;
            public string PNPDeviceID;
            public UInt16[] PowerManagementCapabilities;
            public bool PowerManagementSupported;
            public UInt32 SCSIBus;
            public UInt16 SCSILogicalUnit;
            public UInt16 SCSIPort;
            public UInt16 SCSITargetId;
            public UInt32 SectorsPerTrack;
            public string SerialNumber;
            public UInt32 Signature;
            public UInt64 Size;
            public string Status;
            public UInt16 StatusInfo;
            public string SystemCreationClassName;
            public string SystemName;
            public UInt64 TotalCylinders;
            public UInt32 TotalHeads;
            public UInt64 TotalSectors;
            public UInt64 TotalTracks;
            public UInt32 TracksPerCylinder;
        }
        public static DiskDrive_Info get_drive_info_all( string DeviceID )
        {
            // DeviceID must equal the WMI DeviceID exactly under case-sensitive string equality,
            // for example "\\.\PHYSICALDRIVE0". The result is null when no disk matches or any
            // exception occurs.
            DiskDrive_Info data = new DiskDrive_Info();
            bool found = false;
            try
            {
                using ( ManagementObjectCollection mcol = new ManagementClass( "Win32_DiskDrive" ).GetInstances() )
                {
                    foreach ( ManagementObject item in mcol )
                    {
                        string now_DeviceID = (string)item[ "DeviceID" ];
                        // DeviceID が一致した場合
                        if ( DeviceID == now_DeviceID )
                        {
                            found = true;

                            // Each value is unboxed to its exact CIM type (UInt16, UInt32, UInt64
                            // or bool) after a null check. A property that arrives with another
                            // boxed type throws, and the catch below discards the whole record.
                            data.Availability              = item[ "Availability" ] != null ? (UInt16)item[ "Availability" ] : (UInt16)0;
                            data.BytesPerSector            = item[ "BytesPerSector" ] != null ? (UInt32)item[ "BytesPerSector" ] : 0;
                            data.Capabilities              = (UInt16[])item[ "Capabilities" ];
                            data.CapabilityDescriptions    = (string[])item[ "CapabilityDescriptions" ];
                            data.Caption                   = (string)item[ "Caption" ];
                            data.CompressionMethod         = (string)item[ "CompressionMethod" ];
                            data.ConfigManagerErrorCode    = item[ "ConfigManagerErrorCode" ] != null ? (UInt32)item[ "ConfigManagerErrorCode" ] : 0;
                            data.ConfigManagerUserConfig   = item[ "ConfigManagerUserConfig" ] != null ? (bool)item[ "ConfigManagerUserConfig" ] : false;
                            data.CreationClassName         = (string)item[ "CreationClassName" ];
                            data.DefaultBlockSize          = item[ "DefaultBlockSize" ] != null ? (UInt64)item[ "DefaultBlockSize" ] : 0;
                            data.Description               = (string)item[ "Description" ];
                            data.DeviceID                  = (string)item[ "DeviceID" ];
                            data.ErrorCleared              = item[ "ErrorCleared" ] != null ? (bool)item[ "ErrorCleared" ] : false;
                            data.ErrorDescription          = (string)item[ "ErrorDescription" ];
                            data.ErrorMethodology          = (string)item[ "ErrorMethodology" ];
                            data.FirmwareRevision          = (string)item[ "FirmwareRevision" ];
                            data.Index                     = item[ "Index" ] != null ? (UInt32)item[ "Index" ] : 0;
                            data.InstallDate               = item[ "InstallDate" ] != null ? (DateTime)item[ "InstallDate" ] : DateTime.MinValue;
                            data.InterfaceType             = (string)item[ "InterfaceType" ];
                            data.LastErrorCode             = item[ "LastErrorCode" ] != null ? (UInt32)item[ "LastErrorCode" ] : 0;
                            data.Manufacturer              = (string)item[ "Manufacturer" ];
                            data.MaxBlockSize              = item[ "MaxBlockSize" ] != null ? (UInt64)item[ "MaxBlockSize" ] : 0;
                            data.MaxMediaSize              = item[ "MaxMediaSize" ] != null ? (UInt64)item[ "MaxMediaSize" ] : 0;
                            data.MediaLoaded               = item[ "MediaLoaded" ] != null ? (bool)item[ "MediaLoaded" ] : false;
                            data.MediaType                 = (string)item[ "MediaType" ];
                            data.MinBlockSize              = item[ "MinBlockSize" ] != null ? (UInt64)item[ "MinBlockSize" ] : 0;
                            data.Model                     = (string)item[ "Model" ];
                            data.Name                      = (string)item[ "Name" ];
                            data.NeedsCleaning             = item[ "NeedsCleaning" ] != null ? (bool)item[ "NeedsCleaning" ] : false;
                            data.NumberOfMediaSupported    = item[ "NumberOfMediaSupported" ] != null ? (UInt32)item[ "NumberOfMediaSupported" ] : 0;
                            data.Partitions                = item[ "Partitions" ] != null ? (UInt32)item[ "Partitions" ] : 0;
                            data.PNPDeviceID               = (string)item[ "PNPDeviceID" ];
                            data.PowerManagementCapabilities = (UInt16[])item[ "PowerManagementCapabilities" ];
                            data.PowerManagementSupported  = item[ "PowerManagementSupported" ] != null ? (bool)item[ "PowerManagementSupported" ] : false;
                            data.SCSIBus                   = item[ "SCSIBus" ] != null ? (UInt32)item[ "SCSIBus" ] : 0;
                            data.SCSILogicalUnit           = item[ "SCSILogicalUnit" ] != null ? (UInt16)item[ "SCSILogicalUnit" ] : (UInt16)0;
                            data.SCSIPort                  = item[ "SCSIPort" ] != null ? (UInt16)item[ "SCSIPort" ] : (UInt16)0;
                            data.SCSITargetId              = item[ "SCSITargetId" ] != null ? (UInt16)item[ "SCSITargetId" ] : (UInt16)0;
                            data.SectorsPerTrack           = item[ "SectorsPerTrack" ] != null ? (UInt32)item[ "SectorsPerTrack" ] : 0;
                            data.SerialNumber              = (string)item[ "SerialNumber" ];
                            data.Signature                 = item[ "Signature" ] != null ? (UInt32)item[ "Signature" ] : 0;
                            data.Size                      = item[ "Size" ] != null ? (UInt64)item[ "Size" ] : 0;
                            data.Status                    = (string)item[ "Status" ];
                            data.StatusInfo                = item[ "StatusInfo" ] != null ? (UInt16)item[ "StatusInfo" ] : (UInt16)0;
                            data.SystemCreationClassName   = (string)item[ "SystemCreationClassName" ];
                            data.SystemName                = (string)item[ "SystemName" ];
                            data.TotalCylinders            = item[ "TotalCylinders" ] != null ? (UInt64)item[ "TotalCylinders" ] : 0;
                            data.TotalHeads                = item[ "TotalHeads" ] != null ? (UInt32)item[ "TotalHeads" ] : 0;
                            data.TotalSectors              = item[ "TotalSectors" ] != null ? (UInt64)item[ "TotalSectors" ] : 0;
                            data.TotalTracks               = item[ "TotalTracks" ] != null ? (UInt64)item[ "TotalTracks" ] : 0;
                            data.TracksPerCylinder         = item[ "TracksPerCylinder" ] != null ? (UInt32)item[ "TracksPerCylinder" ] : 0;
                            // Only the first disk with the matching DeviceID is copied.
                            break;
                        }
                    }
                    if ( !found )
                    {
                        data = null; // 見つからなかった
                    }
                }
            }
            catch
            {
                data = null;
            }
            return data;
        }



        // ドライブの状態取得処理 __________________________________________________________________________________

        // ドライブのmodel,serialNumberなどの要素取得
        public static string get_drive_info( string drive_path, string param )
        {
            string ret = null;
            // The walk goes from the drive letter to Win32_LogicalDisk, then through
            // Win32_LogicalDiskToPartition to its partition, then through
            // Win32_DiskDriveToDiskPartition to the physical disk, whose property param is read. A
            // path without a letter, a volume on no partition, or any WMI failure gives null.
            string drive_letter = path_to_driveLetter( drive_path );
            if ( string.IsNullOrEmpty( drive_letter ) )
            {
                return null;
            }

            string device_id = null;
            string partition_id = null;
            string disk_id = null;

            try
            {
                // ドライブレター ⇒ Win32_LogicalDiskToPartition にリンクしている、Win32_DiskPartition 経由でディスクドライブの Win32_DiskDrive の情報 を取得
                //   phs_diskドライブ > phs_部分 > log_ディスク

                // ① : ドライブレターから Win32_LogicalDisk のインスタンスのデバイスIDを取得
                using ( ManagementObject drv_obj = new ManagementObject( "Win32_LogicalDisk=\"" + drive_letter + "\"" ) )
                {
                    // Win32_LogicalDisk is keyed by a DeviceID such as "E:", so the object path is
                    // built from the letter form returned above.
                    device_id = ( string ) drv_obj.GetPropertyValue( "DeviceID" );

                    // ② : Win32_LogicalDiskToPartition で LogicalDisk と DiskPartition のリンクを取得して、DeviceID が一致するかどうかを調べる。
                    ManagementObjectCollection obj_col = new ManagementClass( "Win32_LogicalDiskToPartition" ).GetInstances();
                    foreach ( ManagementObject obj_inst in obj_col )
                    {
                        // Each Dependent is a WMI object path string; binding a ManagementObject
                        // to it fetches that logical disk so its DeviceID can be compared.
                        using ( ManagementObject obj_Dependent = new ManagementObject( (string)obj_inst[ "Dependent" ] ) )
                        {
                            if ( (string)obj_Dependent[ "DeviceID" ] == device_id )
                            {
                                // Antecedent holds the partition's object path, which step 3
                                // compares as plain text against the Dependent of each
                                // drive-to-partition link.
                                partition_id = (string)obj_inst[ "Antecedent" ];
                                break;
                            }
                        }
                    }
                    obj_col.Dispose();

                    if ( partition_id == null )
                        return null;

                    // ③ : Win32_DiskDriveToDiskPartition で DiskPartition と DiskDrive のリンクを取得して、partition_id が一致する DiskID を求める。
                    obj_col = new ManagementClass( "Win32_DiskDriveToDiskPartition" ).GetInstances();
                    foreach ( ManagementObject obj_inst in obj_col )
                    {
                        // Matching is textual, so it relies on WMI writing the same partition path
                        // in both association classes.
                        if ( (string)obj_inst[ "Dependent" ] == partition_id )
                        {
                            disk_id = (string)obj_inst[ "Antecedent" ];
                            break;
                        }
                    }
                    obj_col.Dispose();

                    if ( disk_id == null )
                        return null;

                    // ④ : Win32_DiskDrive から disk_id が一致するものの、指定要素を取得
                    obj_col = new ManagementClass( "Win32_DiskDrive" ).GetInstances();
                    foreach ( ManagementObject obj_inst in obj_col )
                    {
                        // ManagementObject.ToString returns the object's path, which is compared
                        // with the Antecedent string found in step 3.
                        if ( disk_id == obj_inst.ToString() )
                        {
                            // param must name a string property of Win32_DiskDrive. A non-string
                            // value fails the cast and an unknown name makes WMI throw; both end
                            // in null through the catch.
                            ret = (string)obj_inst[ param ];
                            break;
                        }
                    }
                    obj_col.Dispose();
                    obj_col = null;
                }
            }
            catch
            {
            }
            return ret;
        }
        


        // ドライブのシリアル番号を取得 ( list : 情報取得 )
        public static string get_drive_serial_num( string drive_path )
        {
            // Null means a link of the chain failed or the disk has no serial; eject_possible
            // reads null or empty as the sign of a virtual drive.
            return get_drive_info( drive_path, "SerialNumber" );
        }


        
        // 最新のドライブのシリアル番号とパーティション番号を取得する。
        // 備考 : パーティションを伴わない外付けハードディスクの場合、"#1" と採番。
        //        4つのプライマリーパーティションを切り、1つ拡張パーティション下で、複数パーティション切った場合、4以降は、"#1"から採番。
        //          ハード丸ごとのような場合、とにかく、同じドライブが複数認識する時は、"#1"から採番。
        public static bool get_serial_and_partition( string drive_path, out string serial_num, out string partition_no )
        {
            // Follows the same WMI chain as get_drive_info but also derives a partition tag. The
            // out values are cleared first and may be partly filled when false is returned after
            // an early exit or exception, so they are meaningful only on true.
            bool succ = false;
            string drive_id = null;
            string partition_id = null;
            string disk_id = null;
            partition_no = null;
            serial_num = null;

            // ドライブレター ⇒ Win32_LogicalDiskToPartition にリンクしている、Win32_DiskPartition 経由でディスクドライブの Win32_DiskDrive のシリアル番号 を取得
            //   phs_diskドライブ > phs_部分 > log_ディスク

            // ① : ドライブレターから Win32_LogicalDisk のインスタンスを取得
            string drive_letter = path_to_driveLetter( drive_path );
            if ( string.IsNullOrEmpty( drive_letter ) )
            {
                return false;
            }

            try
            {
                using ( ManagementObject drv_obj = new ManagementObject( "Win32_LogicalDisk=\"" + drive_letter + "\"" ) )
                {
                    // pre_partition_no_link_num counts how many links in a row have pointed at the
                    // same partition, starting at 0 for the first; it becomes the fallback tag
                    // when the partition DeviceID gives no usable number.
                    int pre_partition_no_link_num = 0;
                    string pre_partition_id = string.Empty;

                    drive_id = ( string ) drv_obj.GetPropertyValue( "DeviceID" );

                    // ② : phs_部分 と log_ディスク のリンク取得して、log_ディスクのプロパティ DeviceID が ドライブレターと一致しているか。
                    ManagementObjectCollection obj_col = new ManagementClass( "Win32_LogicalDiskToPartition" ).GetInstances();
                    foreach ( ManagementObject obj_inst in obj_col )
                    {
                        string dependent = (string)obj_inst[ "Dependent" ];
                        string antecedent = (string)obj_inst[ "Antecedent" ];

                        // リンクしている番号を数える
                        if ( antecedent == pre_partition_id ) // 前のものと同じパーティションの場合は、リンク数を数える
                        {
                            pre_partition_no_link_num++;
                        }
                        else
                        {
                            // Only consecutive entries are counted. The counter restarts whenever
                            // the enumeration reaches a different Antecedent, so the tag depends
                            // on WMI listing links to one partition next to each other.
                            pre_partition_id = antecedent;
                            pre_partition_no_link_num = 0; // 最初の１つ目
                        }

                        using ( ManagementObject obj_link = new ManagementObject( dependent ) )
                        {
                            // The loop stops at this drive's link, so the counter holds the
                            // drive's position among the logical disks of its partition, for
                            // example 1 for the second of two.
                            if ( (string)obj_link[ "DeviceID" ] == drive_id )
                            {
                                partition_id = antecedent;
                                break;
                            }
                        }
                    }
                    obj_col.Dispose();

                    if ( partition_id == null )
                        return false;

                    // パーティション番号の取得
                    using ( ManagementObject obj_dep = new ManagementObject( partition_id ) )
                    {
                        // Partition DeviceIDs look like "Disk #1, Partition #0"; the tag is taken
                        // after the last "Partition #".
                        string partition_device_id = ( string ) obj_dep.GetPropertyValue( "DeviceID" );

                        if ( !string.IsNullOrEmpty( partition_device_id ) )
                        {
                            string partition_prefix = "Partition #";
                            int index;
                            if ( -1 != ( index = partition_device_id.LastIndexOf( partition_prefix ) ) )
                            {
                                int partition_num = -1;
                                // partition_num receives the number after "Partition #". The
                                // suffix is used when this is the first logical disk on the
                                // partition, or when the number is not zero.
                                if ( 0 < common.int_str_judge( partition_device_id.Substring( index + partition_prefix.Length ), ref partition_num ) )
                                {
                                    // Example: "Disk #1, Partition #2" parses to 2 and gives "#2".
                                    // With "Disk #1, Partition #0", the first logical disk also
                                    // gets "#0", but a second logical disk on that partition
                                    // (counter 1) falls through to the counter and gets "#1".
                                    if ( pre_partition_no_link_num == 0 || partition_num != 0 )
                                    {
                                        // Starting one character before the number keeps the '#',
                                        // so the tag is "#2" rather than "2".
                                        partition_no = partition_device_id.Substring( index + partition_prefix.Length - 1/* # 0など */ );
                                    }
                                }
                            }
                        }
                    }

                    if ( partition_no == null )
                    {
                        // Fallback for a DeviceID with no "Partition #" or a number that did not
                        // parse: the tag is "#" plus the counter, which is "#0" for a lone logical
                        // disk.
                        partition_no = "#" + pre_partition_no_link_num.ToString();
                    }

                    // ③ : phs_ディスクドライブ と phs_部分 のリンク取得して、phs_部分 が一致する disk_id を求める。
                    obj_col = new ManagementClass( "Win32_DiskDriveToDiskPartition" ).GetInstances();
                    foreach ( ManagementObject obj_inst in obj_col )
                    {
                        if ( (string)obj_inst[ "Dependent" ] == partition_id )
                        {
                            disk_id = (string)obj_inst[ "Antecedent" ];
                            break;
                        }
                    }
                    obj_col.Dispose();

                    if ( disk_id == null )
                        return false;

                    // ④ : phs_ディスクドライブ から、disk_id が一致するものの、シリアル番号を取得
                    obj_col = new ManagementClass( "Win32_DiskDrive" ).GetInstances();
                    foreach ( ManagementObject obj_inst in obj_col )
                    {
                        // Same path-string comparison as in get_drive_info.
                        if ( disk_id == obj_inst.ToString() )
                        {
                            serial_num = (string)obj_inst[ "SerialNumber" ];
                            break;
                        }
                    }
                    obj_col.Dispose();
                    obj_col = null;
                }

                // Success means the chain reached the disk list; serial_num can still be null when
                // no Win32_DiskDrive path matched or the disk reports no serial.
                succ = true;
            }
            catch
            {

            }
            // An exception anywhere returns false, and the out values keep whatever was set before
            // it.
            return succ;
        }


        // ドライブ固有ID部分を分解(シリアル番号とパーティション番号の分解)
        public static void serial_partition_split( ID_Kind id_kind, string str, out string serial, out string partition )
        {
            serial = string.Empty;
            partition = string.Empty;
            if ( !string.IsNullOrEmpty( str ) )
            {
                if( id_kind == ID_Kind.serial ) // $d: とかを 同様にドライブIDとして扱うので。
                {
                    int i1;
                    if ( -1 != ( i1 = str.LastIndexOf( "#" ) ) )
                    {
                        // A '#' counts as a partition separator only when it is one of the last
                        // two characters. "ABC123#1" splits into "ABC123" and "#1". In "ABC#12"
                        // the '#' is at index 3, not above 6 - 3 = 3, so the whole string is the
                        // serial. "XYZ#" splits into "XYZ" and "#". Tags of two or more digits
                        // therefore stay in the serial.
                        if ( i1 > str.Length - 3 )
                        {
                            serial = str.Substring( 0, i1 );
                            partition = str.Substring( i1 );
                        }
                        else
                        {
                            serial = str;
                        }
                    }
                    else
                    {
                        serial = str;
                    }
                }
                else
                {
                    serial = str;
                }
            }
        }



        // シリアルとパーティションの結合(ドライブ固有ID部分の結合)
        public static string serial_partition_join( string serial, string partition )
        {
            // Inverse of serial_partition_split: the serial is trimmed and the tag is appended
            // unchanged, so "ABC123 " and "#1" join to "ABC123#1". A null partition appends
            // nothing, and serial must not be null.
            string ret = serial.Trim();
            if ( partition != null )
            {
                ret = ret + partition.ToString();
            }
            return ret;
        }


        // ドライブが同一ドライブか、同一ドライブ&パーティションかどうかに使う。
        public static bool same_drive_partition_check( string src_path, string dest_path, out bool same_drive, out bool same_partition )
        {
            // Returns false when either path cannot be resolved; the two flags are then both
            // false. Two drives whose serials are both null do not count as the same drive.
            bool ret = false;
            same_partition = false;
            same_drive     = false;
            string src_serial;
            if ( get_serial_and_partition( src_path, out src_serial, out string src_part ) )
            {
                if ( get_serial_and_partition( dest_path, out string dest_serial, out string dest_part ) )
                {
                    ret = true;
                    if ( ( src_serial != null ) && ( src_serial == dest_serial ) )
                    {
                        same_drive = true;
                        // Partition tags are the "#n" strings from get_serial_and_partition, so
                        // "#1" against "#2" on one disk gives same_drive true and same_partition
                        // false.
                        if ( src_part == dest_part )
                        {
                            same_partition = true;
                        }
                    }
                }
            }
            return ret;
        }


        public static bool auto_run_possible( string drive_path )
        {
            bool yes = false;
            // Both names are joined to drive_path with common_path.common_dir_add, so only files
            // directly under the given path are considered.
            string inf_file  = common_path.common_dir_add( drive_path, "autorun.inf" );
            string bat_file  = common_path.common_dir_add( drive_path, "autoexec.bat" );
            
            // File.Exists returns false instead of throwing for missing or unreadable locations,
            // so a drive that is not ready simply gives false.
            if ( File.Exists( inf_file ) || File.Exists( bat_file ) )
            {
                yes = true;
            }
            return yes;
        }


        // 取り出し、ロード（トレイオープン、トレイクローズ）
        public static bool drive_eject_or_load( string drive_path, Eject_Kind kind )
        {
            bool yes = false;
            // drive_path goes straight to DriveInfo, so an invalid value throws before any check,
            // and this method does not catch it.
            DriveInfo drive_info = new DriveInfo( drive_path );

            // The requested kind must equal what the drive allows right now. Asking for open on an
            // empty CD drive with a closed tray matches, because eject_possible returns open.
            // Asking for close while the tray is closed does not match, and only the error box
            // appears.
            Eject_Kind real_kind = eject_possible( drive_path ); // ( 実行可能かどうか )
            if ( kind == Eject_Kind.safe_removal )
            {
                // eject_possible never produces safe_removal, so the computed kind is replaced
                // whenever safe_possible holds. If USB detection fails, the request is refused as
                // a mismatch.
                if ( safe_possible( drive_path ) ) // ( 実行可能かどうか )
                {
                    real_kind = Eject_Kind.safe_removal;
                }
            }


            if ( real_kind != kind )
            {
                // 実行対象の処理と、実際にできる処理が違う場合は、実行できない。
                err_msg = "現在" + "「" + Eject_String[ (int) kind ] + "」" + "はできません。";
                // The text just stored in err_msg is shown, naming the requested action looked up
                // in Eject_String by its enum value.
                MessageBox.Show
                    ( err_msg, Eject_String[ (int) kind ] + "エラー", MessageBoxButtons.OK );
                return false;
            }

            try
            {   // 取り出し、トレイオープン実行
                if ( kind == Eject_Kind.open || kind == Eject_Kind.removal ) 
                {
                    // Eject failures are shown to the user under a caption for each action and
                    // leave the result false. Exceptions from Load or RemoveDrive fall to the
                    // outer catch without any message.
                    try
                    {
                        drive_info.Eject();
                        yes = true;
                    }
                    catch ( Exception e )
                    {
                        string title = "エラー";
                        if ( kind == Eject_Kind.open )
                        {
                            title = "トレイオープン";
                        }
                        else if ( kind == Eject_Kind.removal )
                        {
                            title = "取り出し";
                        }
                        MessageBox.Show
                            ( e.Message, title, MessageBoxButtons.OK );
                    }
                }
                else if ( kind == Eject_Kind.close )
                {
                    drive_info.Load();
                    yes = true;
                }
                else if ( kind == Eject_Kind.safe_removal )
                {
                    string mes;
                    // RemoveDriveTools receives the letter form, such as "E:"; the outcome box
                    // below appears whether removal succeeds or fails.
                    if ( RemoveDriveTools.RemoveDrive( path_to_driveLetter( drive_path ) ) )
                    {
                        mes = "ドライブ「" + drive_path + "」を安全に取り外しました。";
                        yes = true;
                    }
                    else
                    {
                        mes = "ドライブ「" + drive_path + "」の安全な取り外しに失敗しました。" +
                            "\n\n" + "※カードリーダーなど複数のドライブがマウントされる機器では、失敗する可能性があります。" +
                            "その場合は、「取り出し」を使用してください。";
                    }
                    MessageBox.Show
                        ( mes, "安全な取り外し", MessageBoxButtons.OK );
                }
            }
            catch
            {
                yes = false;
            }

            return yes;
        }




        // ドライブの準備ができていない場合の処理 ( 状態に応じてメッセージを表示し、必要な操作を行う )
        public static bool drive_failure_proc( string drive_path )
        {
            // The result starts true and becomes false only in branches that show a plain notice,
            // decline a format or throw. A tray prompt or mount prompt therefore returns true
            // whichever button the user picks.
            bool yes = true;

            string message = string.Empty;
            string disptype = string.Empty;
            // An existing directory means the drive is already usable, so nothing is shown.
            if ( Directory.Exists( drive_path ) ) // ディレクトリ扱いできる場合 ( CD/DVD/BDドライブなど ) は、
            {
                return true;
            }
            // Only drive roots are handled; any deeper path returns false without a message.
            if ( !is_drive_path( drive_path ) )
            {
                return false;
            }

            // 各ドライブ種別ごとに試みる アクセスが必要であることから、すでに一度は、ドライブレターに関しては、
            // 間違っていないことを確認は済んでいる
            DriveInfo drive_info = new DriveInfo( drive_path );

            // 表示用のドライブ種別
            switch ( drive_info.DriveType )
            {
                case DriveType.CDRom:
                    disptype = "CD/DVD/Blu-rayドライブ";
                    break;
                case DriveType.Fixed:
                    disptype = "固定ディスク";
                    break;
                case DriveType.Removable:
                    disptype = "リムーバブルディスク";
                    break;
                case DriveType.Ram:
                    disptype = "RAMディスク";
                    break;
                case DriveType.Network:
                    disptype = "ネットラークドライブ";
                    break;
                default:
                    disptype = "不明なドライブ";
                    break;
            }

            try
            {
                // The first switch only picks the caption text; this one picks the action for the
                // same DriveType.
                switch ( drive_info.DriveType )
                {
                    // リードオンリー 仮想CDドライブなど、デバイスをマウントできていないと、少し正確でない。
                    case DriveType.CDRom:
                        // A CD drive that reports media while its root cannot be opened as a
                        // directory is only reported, and no action is offered.
                        if ( drive_info.InMedia() == true ) // メディアが挿入されている
                        {
                            message = "ドライブ" + "「" + drive_info.Name + "」" + "は使用できない状態です。";
                            
                            MessageBox.Show
                                ( message, disptype + "エラー", MessageBoxButtons.OK );
                            yes = false;
                        }
                        else
                        { // 仮想CDドライブでない場合
                            // A virtual drive without media shows nothing and returns true.
                            if ( Is_virtual_cd( drive_path ) == false )
                            {
                                if ( drive_info.IsTrayOpened() == true )
                                {
                                    // drive_info.Name is the root, such as "E:\", and the MCI
                                    // check confirms the tray can be driven before closing it is
                                    // offered.
                                    if ( cd_eject_possible( drive_info.Name ) )
                                    {
                                        message = "ドライブ" + "「" + drive_info.Name + "」" + "のトレイが開いています。" + "トレイを閉じますか？";
                                        if ( DialogResult.Yes == MessageBox.Show
                                            ( message, disptype, MessageBoxButtons.YesNo ) )
                                        {
                                            drive_info.Load();
                                        }
                                    }
                                    else
                                    {
                                        message = "ドライブ" + "「" + drive_info.Name + "」" + "の準備ができていません。";
                                        MessageBox.Show
                                            ( message, disptype, MessageBoxButtons.OK );
                                        yes = false;
                                    }
                                }
                                else
                                {
                                    // With the tray closed and no media, opening the tray is
                                    // offered; without MCI support only a notice appears.
                                    if ( cd_eject_possible( drive_info.Name ) )
                                    {
                                        message = "ドライブ" + "「" + drive_info.Name + "」" + "にメディアが入っておりません。" +
                                            "トレイをオープンしますか？";
                                        if ( DialogResult.Yes == MessageBox.Show
                                            ( message, disptype, MessageBoxButtons.YesNo ) )
                                        {
                                            drive_info.Eject();
                                        }
                                    }
                                    else
                                    {
                                        message = "ドライブ" + "「" + drive_info.Name + "」" + "の準備ができていません。";
                                        MessageBox.Show
                                            ( message, disptype, MessageBoxButtons.OK );
                                        yes = false;
                                    }
                                }
                            }
                        }
                        break;

                    case DriveType.Fixed:
                        // ユーザーが監視していないところで勝手に作業はできない
                        // USBドライブは、HDDとして認識されること多く、アクセスさえできていないので、エラーになる可能性もある
                        message = "ドライブ" + "「" + drive_info.Name + "」" + "の準備ができていません。フォーマットしますか？\n\n" + "※メディアの有無は確認しておりません。";
                        if ( DialogResult.Yes == MessageBox.Show
                            ( message, "フォーマット", MessageBoxButtons.YesNo ) )
                        {
                            // format_drive can still refuse, for the system drive or an
                            // unrecognised letter. Its true only means the background format was
                            // started, not that it finished.
                            yes = format_drive( drive_info.Name );
                        }
                        else
                        {
                            yes = false;
                        }
                        break;

                    case DriveType.Removable:
                        // With media present, the prompt offers Load; a Yes or a No both return
                        // true.
                        if ( drive_info.InMedia() == true ) // メディアが挿入されている
                        {
                            message = "ドライブ" + "「" + drive_info.Name + "」" + "にメディアが入っていますが、" + "使用できない状態です。マウントを試みますか？";
                            
                            if ( DialogResult.Yes == MessageBox.Show
                                ( message, disptype + "エラー", MessageBoxButtons.YesNo ) )
                            {
                                drive_info.Load();
                            }
                        }
                        else
                        {
                            message = "ドライブ" + "「" + drive_info.Name + "」" + "にメディアが入っておりません。";
                            MessageBox.Show
                                ( message, disptype, MessageBoxButtons.OK );
                            yes = false;
                        }
                        break;

                    // RAM, network, unknown and no-root drives only get a notice and false.
                    default:
                        message = "ドライブ" + "「" + drive_info.Name + "」" + "の準備ができていません。";
                        MessageBox.Show
                            ( message, disptype, MessageBoxButtons.OK );
                        yes = false;
                        break;
                }
            }
            catch
            {
                // An exception from Eject, Load, InMedia, IsTrayOpened or format_drive ends here
                // with false and no message.
                yes = false;
            }

            return yes;
        }




        // CDドライブ（CD/DVD/Blu-ray)のトレイを開いて、メディアを取り出す。
        public static bool cd_eject( string drive_path )
        {
            // Drives that are not CDRom fall through untouched and still return true. The device
            // is opened under the alias "orator", queried, and closed again so the alias is free
            // for the next call. The open result is not tested, so a failed open shows up as a
            // failing capability query.
            bool yes = true;
            try
            {
                DriveInfo drive_info = new DriveInfo( drive_path );
                if ( drive_info.DriveType == DriveType.CDRom )
                {
                    mciSendString( "open " + drive_info.Name + " type cdaudio alias orator", null, 0, IntPtr.Zero );
                    // Only mciSendString's return code is tested, 0 meaning the command succeeded;
                    // no reply buffer is passed, so the reply text is not read.
                    if ( 0 == mciSendString( "capability orator can eject", null, 0, IntPtr.Zero ) )
                    {
                        mciSendString( "set orator door open", null, 0, IntPtr.Zero ); // メディア取り出し
                    }
                    else
                    {
                        yes = false;
                    }
                    mciSendString( "close orator", null, 0, IntPtr.Zero );
                }
            }
            catch
            {
                yes = false;
            }
            return yes;
        }


        // CD,DVD 取出し操作が有効かどうか
        public static bool cd_eject_possible( string drive_path )
        {
            // Uses the same open, query and close sequence as cd_eject without opening the door;
            // drives that are not CDRom also return true here.
            bool yes = true;
            try
            {
                DriveInfo drive_info = new DriveInfo( drive_path );
                if ( drive_info.DriveType == DriveType.CDRom )
                {
                    mciSendString( "open " + drive_info.Name + " type cdaudio alias orator", null, 0, IntPtr.Zero );

                    if ( 0 == mciSendString( "capability orator can eject", null, 0, IntPtr.Zero ) )
                    {
                        yes = true;
                    }
                    else
                    {
                        yes = false;
                    }
                    mciSendString( "close orator", null, 0, IntPtr.Zero );
                }
            }
            catch
            {
                yes = false;
            }
            return yes;
        }



        // ドライブフォーマット処理
        public static bool format_drive( string drive_path )
        {
            // Each of the three checks below shows its own message box and returns false on
            // refusal; only a drive that passes all of them is handed to the format task.
            string drive_letter = path_to_driveLetter( drive_path ); // ドライブレター ( D: ) を抽出
            if ( string.IsNullOrEmpty( drive_letter ) )
            {
                MessageBox.Show
                    ( "パス" + "「" + drive_path + "」" + "はドライブレターに変換できませんでした。",
                      "ドライブレター指定エラー", MessageBoxButtons.OK );
                return false;
            }
            // Example: "E:" gives the position of 'E' in common.a_to_z_str, and that position is
            // the drive number passed to SHFormatDrive.
            int index = Array.IndexOf( common.a_to_z_str, drive_letter[ 0 ] );
            if ( index < 0 )
            {
                MessageBox.Show
                    ( "ドライブレター" + "「" + drive_letter + "」" + "は認識できません。",
                      "ドライブレター指定エラー", MessageBoxButtons.OK );
                return false;
            }
            // システムが入ったドライブを避ける。
            string sys_drive_letter = get_system_drive();
            // get_system_drive yields the first two characters of windir, such as "C:", and these
            // are compared as exact text with the upper-case letter from path_to_driveLetter.
            if ( sys_drive_letter == drive_letter )
            {
                MessageBox.Show
                    ( "システムのインストールされたドライブ" + "「" + sys_drive_letter + "」" + "はフォーマットできません。",
                      "フォーマットエラー", MessageBoxButtons.OK );
                return false;
            }
            
            // 非常に時間がかかるので、バックグラウンドで実行する。
            Task.Factory.StartNew( () => format_proc( index ) );

            // true only says the format was started. SHFormatDrive runs on a thread-pool task, and
            // its outcome is never reported back to this caller.
            return true;
        }

        private static void format_proc( int index )
        {
            // The dialog has no owner window and its return value is ignored, so the callback
            // below runs after any outcome, including cancel. It runs on the pool thread, so a
            // callback that touches controls must hand its work to the UI thread. Example: the
            // index of 'E' produces "E:", which passes through common_path.path_clean.
            SHFormatDrive( IntPtr.Zero, index, SHFMT_ID_DEFAULT, SHFMT_OPT_FULL );
            if ( update_callBack != null )
            {
                update_callBack( common_path.path_clean( common.a_to_z_str[ index ].ToString() + Path.VolumeSeparatorChar.ToString() ) );
            }
        }



        // プロパティダイアログ表示
        public static void property_dialog( string path )
        {
            // The success flag only goes to the console, and callers get no result. An empty page
            // name is passed together with SHOP_FILEPATH, so path is read as a file-system path.
            if ( SHObjectProperties( IntPtr.Zero, SHOP_FILEPATH, path, string.Empty ) )
            {
                Console.WriteLine( "成功しました" );
            }
            else
            {
                Console.WriteLine( "失敗しました" );
            }
        }



        // システムがインストールされているドライブの取得
        public static string get_system_drive()
        {
            // 判定できない場合は、空文字が返る。
            try
            {
                // Tries windir, then SystemRoot, then SystemDrive. An unset variable yields null,
                // whose Length throws and moves on to the next try. Example: windir "C:\Windows"
                // gives "C:".
                string windir = Environment.GetEnvironmentVariable( "windir" );
                if ( windir.Length >= 2 ) // 2文字未満を防ぐ
                {
                    return windir.Substring( 0, 2 );
                }
            }
            catch
            {
            }
            try
            {
                string system_root = Environment.GetEnvironmentVariable( "SystemRoot" );
                if ( system_root.Length >= 2 ) // 2文字未満を防ぐ
                {
                    return system_root.Substring( 0, 2 );
                }
            }
            catch
            {
            }

            try
            {
                // SystemDrive is returned as read, with no length check, and is null when unset.
                return Environment.GetEnvironmentVariable( "SystemDrive" );
            }
            catch
            {
            }

            return string.Empty;
        }
    }
}
