using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Xunit;

namespace SelbeZa.Tests
{
    public class MessageAndDriveTests
    {
        [Fact]
        public void Copy_data_message_gives_the_sent_characters()
        {
            // cbData counts bytes and the text received is cbData / 2 characters, so 4 bytes give
            // "ab" out of "abcdef".
            var data = new common_WM.COPYDATASTRUCT { dwData = IntPtr.Zero, lpData = "abcdef", cbData = 4 };
            IntPtr ptr = Marshal.AllocHGlobal(Marshal.SizeOf(data));
            try
            {
                Marshal.StructureToPtr(data, ptr, false);
                Assert.Equal("ab", common_WM.ReceiveString(Message.Create(IntPtr.Zero, common_WM.WM_COPYDATA, IntPtr.Zero, ptr)));
                // DestroyStructure frees the string copied by StructureToPtr. The false argument
                // below keeps that freed copy from being freed a second time.
                Marshal.DestroyStructure(ptr, typeof(common_WM.COPYDATASTRUCT));
                // 100 bytes is 50 characters, more than the six sent, so ReceiveString gives null.
                data.cbData = 100;
                Marshal.StructureToPtr(data, ptr, false);
                Assert.Null(common_WM.ReceiveString(Message.Create(IntPtr.Zero, common_WM.WM_COPYDATA, IntPtr.Zero, ptr)));
                Marshal.DestroyStructure(ptr, typeof(common_WM.COPYDATASTRUCT));
            }
            finally
            {
                Marshal.FreeHGlobal(ptr);
            }
        }

        [Fact]
        public void Serial_and_partition_split_and_join()
        {
            // For the serial kind, "ABC#1" splits into "ABC" and "#1" but "AB#12" stays whole. The
            // volume kind is not split.
            common_drive.serial_partition_split(common_drive.ID_Kind.serial, "ABC#1", out string serial, out string partition);
            Assert.Equal(("ABC", "#1"), (serial, partition));
            common_drive.serial_partition_split(common_drive.ID_Kind.serial, "AB#12", out serial, out partition);
            Assert.Equal(("AB#12", ""), (serial, partition));
            common_drive.serial_partition_split(common_drive.ID_Kind.volume, "VOL#1", out serial, out partition);
            Assert.Equal(("VOL#1", ""), (serial, partition));
            // The serial is trimmed before the partition is appended.
            Assert.Equal("ABC#1", common_drive.serial_partition_join(" ABC ", "#1"));

            Assert.Equal(common_drive.ID_Kind.serial, common_drive.get_id_kind("serial"));
            Assert.Equal(common_drive.ID_Kind.volume, common_drive.get_id_kind("volume"));
            Assert.Equal(common_drive.ID_Kind.non, common_drive.get_id_kind("other"));
        }

        [Fact]
        public void Mount_and_auto_run_are_decided_by_the_files()
        {
            // The mount check goes by extension regardless of case.
            Assert.True(common_drive.mount_possible("disk.ISO"));
            Assert.True(common_drive.mount_possible("disk.vhdx"));
            Assert.False(common_drive.mount_possible("disk.txt"));
            using (var dir = new TempDir())
            {
                // auto_run_possible is true once an autorun.inf is at the folder root.
                Assert.False(common_drive.auto_run_possible(dir.Root));
                File.WriteAllText(dir.File("autorun.inf"), "[autorun]");
                Assert.True(common_drive.auto_run_possible(dir.Root));
            }
        }
    }
}
