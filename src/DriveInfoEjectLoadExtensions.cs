/*
 * Extension methods on DriveInfo open the raw volume of a CD-ROM or removable drive and send it
 * Windows device-control requests: checking for media, reading an optical drive's tray state
 * through a SCSI pass-through command, loading media and ejecting it. Each public method opens its
 * own handle through Open and closes it with using, so no handle or state is shared between calls.
 * Eject needs a fixed order of steps: lock the volume, dismount it, allow media removal, then
 * eject. Every step that fails throws, which ends the sequence there.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;
using System.IO;
using System.ComponentModel;

namespace SelbeZa {

	internal static class DriveInfoEjectLoadExtensions {

		/// <summary>
		/// CreateFile returns this value on failure, and Open compares against it.
		/// </summary>
		internal static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);

		private const uint GENERIC_READ = 0x80000000;

		private const uint GENERIC_WRITE = 0x40000000;

		internal const uint FILE_SHARE_READ = 0x00000001;

		internal const uint FILE_SHARE_WRITE = 0x00000002;

		internal const uint OPEN_EXISTING = 3;

		[DllImport("kernel32", SetLastError = true, CharSet = CharSet.Auto)]
		internal static extern IntPtr CreateFile(
			string lpFIleName,
			uint dwDesiredAccess,
			uint dwShareMode,
			IntPtr lpSecurityAttributes,
			uint dwCreationDisposition,
			uint dwFlagsAndAttributes,
			IntPtr hTemplateFile);

		/// <summary>
		/// These fields are static readonly rather than const because they are computed by calling
		/// CTL_CODE. They initialise in textual order, and the base values they use are consts, so
		/// the order in which they are declared is safe.
		/// </summary>
		private static class IOControl {				//IOコントロールコード

			public const uint FILE_ANY_ACCESS = 0;

			public const uint FILE_SPECIAL_ACCESS = FILE_ANY_ACCESS;

			public const uint FILE_READ_ACCESS = 1;

			public const uint FILE_WRITE_ACCESS = 2;

			public const byte SCSI_IOCTL_DATA_OUT = 0;

			public const byte SCSI_IOCTL_DATA_IN = 1;

			public const byte SCSI_IOCTL_DATA_UNSPECIFIED = 2;

			public const uint METHOD_BUFFERED = 0;

			public const uint METHOD_IN_DIRECT = 1;

			public const uint METHOD_OUT_DIRECT = 2;

			public const uint METHOD_NEITHER = 3;

			public static readonly uint IOCTL_SCSI_BASE = FILE_DEVICE_CONTROLLER;

			/// <summary>
			/// Worked example: CTL_CODE(4, 0x405, 0, 3) = 0x40000 | 0xC000 | 0x1014 | 0 = 0x4D014.
			/// </summary>
			public static readonly uint IOCTL_SCSI_PASS_THROUGH_DIRECT = CTL_CODE(IOCTL_SCSI_BASE, 0x0405, METHOD_BUFFERED, FILE_READ_ACCESS | FILE_WRITE_ACCESS);

			[DllImport("kernel32", SetLastError = true)]
			public unsafe static extern bool DeviceIoControl(IntPtr hDevice, uint dwIoControlCode, void* lpInBuffer, uint nInBufferSize,
				void* lpOutBuffer,
				uint nOutBufferSize,
				out uint lpBytesReturned,
				IntPtr lpOverlapped);

			public const uint FILE_DEVICE_CONTROLLER = 0x00000004;

			public const uint FILE_DEVICE_FILE_SYSTEM = 0x00000009;

			public static readonly uint FSCTL_BASE = FILE_DEVICE_FILE_SYSTEM;

			public static readonly uint FSCTL_LOCK_VOLUME = CTL_CODE(FSCTL_BASE, 6, METHOD_BUFFERED, FILE_SPECIAL_ACCESS);

			public static readonly uint FSCTL_DISMOUNT_VOLUME = CTL_CODE(FSCTL_BASE, 8, METHOD_BUFFERED, FILE_SPECIAL_ACCESS);

			public const uint FILE_DEVICE_MASS_STORAGE = 0x0000002d;

			public static readonly uint IOCTL_STORAGE_BASE = FILE_DEVICE_MASS_STORAGE;

			public static readonly uint IOCTL_STORAGE_CHECK_VERIFY = CTL_CODE(IOCTL_STORAGE_BASE, 0x0200, METHOD_BUFFERED, FILE_READ_ACCESS);

			public static readonly uint IOCTL_STORAGE_MEDIA_REMOVAL = CTL_CODE(IOCTL_STORAGE_BASE, 0x0201, METHOD_BUFFERED, FILE_READ_ACCESS);

			public static readonly uint IOCTL_STORAGE_EJECT_MEDIA = CTL_CODE(IOCTL_STORAGE_BASE, 0x0202, METHOD_BUFFERED, FILE_READ_ACCESS);

			public static readonly uint IOCTL_STORAGE_LOAD_MEDIA = CTL_CODE(IOCTL_STORAGE_BASE, 0x0203, METHOD_BUFFERED, FILE_READ_ACCESS);

			private static uint CTL_CODE(uint t, uint f, uint m, uint a) {
				// The device type goes in bits 16 and up, access in bits 14–15, the function in
				// bits 2–13 and the method in bits 0–1.
				return (t) << 16 | (a) << 14 | (f) << 2 | (m);
			}

			/// <summary>
			/// Used for requests that carry no input or output buffer. On false, callers read
			/// Marshal.GetLastWin32Error for the cause.
			/// </summary>
			public unsafe static bool IOCtl(IntPtr hDevice, uint dwIoControlCode) {
				uint iBytesReturned;
				return DeviceIoControl(hDevice, dwIoControlCode, null, 0, null, 0, out iBytesReturned, IntPtr.Zero);
			}
		}

		//IOCTL_STORAGE_MEDIA_REMOVALで必要な引数データ
		private struct PREVENT_MEDIA_REMOVAL {
			/// <summary>
			/// 0 lets the media be removed; a nonzero value prevents removal.
			/// </summary>
			public byte PreventMediaRemoval;
		}

		//IOCTL_SCSI_PASS_THROUGH_DIRECTで必要な引数データ
		private struct SCSI_PASS_THROUGH_DIRECT {
			/// <summary>
			/// The fields must match the native structure's layout in order and size. Length is
			/// filled in from the marshalled size of this struct.
			/// </summary>
			public ushort Length;
			public byte ScsiStatus;
			public byte PathId;
			public byte TargetId;
			public byte Lun;
			public byte CdbLength;
			public byte SenseInfoLength;
			public byte DataIn;
			public uint DataTransferLength;
			public uint TimeOutValue;
			public unsafe void* DataBuffer;
			public uint SenseInfoOffset;
			/// <summary>
			/// Holds up to 16 command bytes; only the first CdbLength bytes are sent.
			/// </summary>
			public unsafe fixed byte Cdb[16];
		}

		/// <summary>
		/// A removable drive always gets read and write access. accessWrite only matters for a
		/// CD-ROM, where it adds write. Any other drive type throws NotSupportedException.
		/// </summary>
		private static SafeFileHandle Open(DriveInfo drive, bool accessWrite) {
			uint access;

			if (drive.DriveType == DriveType.CDRom) {
				access = GENERIC_READ;
			} else if (drive.DriveType == DriveType.Removable) {
				access = GENERIC_READ | GENERIC_WRITE;
			} else {
				throw new NotSupportedException(@"リムーバブルドライブではありません");
			}

			if (accessWrite) {
				access |= GENERIC_WRITE;
			}

			// A drive Name such as "E:\" gives "\\.\E:", the device path of the volume rather than
			// its root folder.
			var path = string.Format(@"\\.\{0}:", drive.Name[0]);
			IntPtr handle = CreateFile(path, access, FILE_SHARE_READ | FILE_SHARE_WRITE, IntPtr.Zero, OPEN_EXISTING, 0, IntPtr.Zero);
			if (handle == INVALID_HANDLE_VALUE) {
				throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());
			}

			// ownsHandle is true, so disposing the SafeFileHandle closes the native handle.
			return new SafeFileHandle(handle, true);
		}

		public static bool InMedia(this DriveInfo drive) {

			using (SafeFileHandle safeHandle = Open(drive, false)) {

				// Returns false instead of throwing when the check fails, for example when no
				// media is present.
				return IOControl.IOCtl(safeHandle.DangerousGetHandle(), IOControl.IOCTL_STORAGE_CHECK_VERIFY);
			}
		}

		/// <summary>
		/// MMC MECHANISM STATUS (0xBD) で光学ドライブのトレイが開いているかを調べる。
		/// メディアが無くても判定できる。
		/// </summary>
		public unsafe static bool IsTrayOpened(this DriveInfo drive) {
			const byte MECHANISM_STATUS = 0xBD;
			const int reply_length = 8;

			using (SafeFileHandle safeHandle = Open(drive, accessWrite: true)) {
				// The reply buffer is on the stack. Its pointer stays valid because
				// DeviceIoControl runs synchronously inside this scope.
				byte* reply = stackalloc byte[reply_length];
				SCSI_PASS_THROUGH_DIRECT sptd = new SCSI_PASS_THROUGH_DIRECT();
				sptd.Length = (ushort)Marshal.SizeOf(typeof(SCSI_PASS_THROUGH_DIRECT));
				// This is a 12-byte command. Bytes 8–9 hold the big-endian allocation length, so 8
				// is sent as 0x00, 0x08.
				sptd.CdbLength = 12;
				sptd.DataIn = IOControl.SCSI_IOCTL_DATA_IN;
				sptd.DataTransferLength = reply_length;
				// TimeOutValue is measured in seconds.
				sptd.TimeOutValue = 10;
				sptd.DataBuffer = reply;
				sptd.Cdb[0] = MECHANISM_STATUS;
				sptd.Cdb[8] = 0;				//Allocation Length (MSB)
				sptd.Cdb[9] = reply_length;		//Allocation Length (LSB)

				uint returned;
				// The same struct is both the input and the output buffer, so the driver can write
				// status fields back into it.
				if (!IOControl.DeviceIoControl(safeHandle.DangerousGetHandle(), IOControl.IOCTL_SCSI_PASS_THROUGH_DIRECT,
							&sptd, sptd.Length,
							&sptd, sptd.Length,
							out returned, IntPtr.Zero)) {
					throw new Win32Exception(Marshal.GetLastWin32Error());
				}

				//応答バイト1のビット4 (0x10) がトレイオープン
				return (reply[1] & 0x10) != 0;
			}
		}

		/// <summary>
		/// Throws Win32Exception when the drive refuses the load request.
		/// </summary>
		public static void Load(this DriveInfo drive) {
			using (SafeFileHandle safeHandle = Open(drive, false)) {
				if (!IOControl.IOCtl(safeHandle.DangerousGetHandle(), IOControl.IOCTL_STORAGE_LOAD_MEDIA)) {
					throw new Win32Exception(Marshal.GetLastWin32Error());
				}
			}
		}

		public unsafe static void Eject(this DriveInfo drive) {

			using (SafeFileHandle safeHandle = Open(drive, false)) {
				bool isLock = false;

				//ボリュームのロックを最大20回試行
				for (int i = 0; i < 20; i++) {
					// Locking fails while other handles are using the volume. The loop tries up to
					// 20 times, waiting 1000 through common.Delay after each failure, before it
					// gives up with an IOException.
					if (IOControl.IOCtl(safeHandle.DangerousGetHandle(), IOControl.FSCTL_LOCK_VOLUME)) {
						isLock = true;
						break;
					} else {
						common.Delay(1000);     //1秒待つ
					}
				}

				// ロックできないならビジー状態
				if (!isLock) {
					throw new IOException("デバイスがビジー状態です");
				}

				//ボリュームをアンマウント
				if (!IOControl.IOCtl(safeHandle.DangerousGetHandle(), IOControl.FSCTL_DISMOUNT_VOLUME)) {
					throw new Win32Exception(Marshal.GetLastWin32Error());
				}

				uint returned;

				//メディアの取り外しを許可する
				PREVENT_MEDIA_REMOVAL removal = new PREVENT_MEDIA_REMOVAL();
				// Clears any prevent-removal lock so the eject that follows is not refused.
				removal.PreventMediaRemoval = 0;
				// The input is the struct and there is no output buffer. The volume lock taken
				// above lasts until the handle is disposed.
				if (!IOControl.DeviceIoControl(safeHandle.DangerousGetHandle(), IOControl.IOCTL_STORAGE_MEDIA_REMOVAL,
							&removal, (uint)Marshal.SizeOf(typeof(PREVENT_MEDIA_REMOVAL)),
							null, 0,
							out returned, IntPtr.Zero)) {
					throw new Win32Exception(Marshal.GetLastWin32Error());
				}

				//デバイスにイジェクトコマンドを送信
				if (!IOControl.IOCtl(safeHandle.DangerousGetHandle(), IOControl.IOCTL_STORAGE_EJECT_MEDIA)) {
					throw new Win32Exception(Marshal.GetLastWin32Error());
				}
			}
		}
	}
}
