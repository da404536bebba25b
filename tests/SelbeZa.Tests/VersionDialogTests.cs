/*
 * Drives the version and licence dialog end to end against a fresh temporary root, so each test
 * starts with no key file and a zero run count. Every test first calls init_proc with the tool
 * name, version and run limit, then either calls the static authentication and trial checks
 * directly or shows the dialog and clicks its buttons. Message boxes are answered by
 * MessageBoxAnswerer, and their texts are collected so the tests can check them. The update test
 * needs the http_proxy variable set by the test command.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace SelbeZa.Tests
{
    // The tool name and version of the example; the test command serves stubs/update_data through
    // the update-server stand-in and sets http_proxy to it.
    public class VersionDialogTests
    {
        /// <summary>
        /// Used both as the registry key that reg_get reads and as the folder and file prefix of
        /// the downloaded update.
        /// </summary>
        private const string tool = "SelbeZaExample";
        private const string version = "1.00";
        private const string release = "2026/12/01";

        /// <summary>
        /// Shows the dialog without an owner, and DoEvents lets its load handling fill the labels
        /// before any test reads them.
        /// </summary>
        private static JALSAZO_Version open(TempDir root)
        {
            JALSAZO_Version.init_proc(root.Root, tool, version, string.Empty, string.Empty, release, 100, 15, true, true, string.Empty);
            var dialog = new JALSAZO_Version(null);
            dialog.Show();
            Application.DoEvents();
            return dialog;
        }

        [Fact]
        public void First_run_is_a_trial_that_counts_runs_and_shows_its_mark()
        {
            using (var root = new TempDir())
            {
                JALSAZO_Version.init_proc(root.Root, tool, version, string.Empty, string.Empty, release, 100, 15, true, true, string.Empty);
                // With no key file in the fresh root, the result carries the auth_err bit and
                // auth_flg stays false.
                int result = JALSAZO_Version.authentication_proc(1.00f);
                Assert.Equal(4, result & 4);        // auth_err: no licence file
                Assert.Equal(0, result & 128);      // not unfair
                Assert.False(JALSAZO_Version.auth_flg);

                // Each trial check records one run, so reg_get must report a count of 1 after this
                // first call.
                Assert.True(JALSAZO_Version.un_auth_exec_check());
                string date = null;
                int count = 0, unused = 0;
                Assert.True(JALSAZO_Version.reg_get(tool, version, ref date, ref count, ref unused));
                Assert.Equal(1, count);

                // Once the runs reach the limit, the next run is refused and the check reports it.
                JALSAZO_Version.init_proc(root.Root, tool, version, string.Empty, string.Empty, release, 1, 15, true, true, string.Empty);
                using (var boxes = new MessageBoxAnswerer(DialogResult.OK))
                {
                    // With the limit lowered to 1, the one run already counted reaches it, so the
                    // check returns false and shows the limit message.
                    Assert.False(JALSAZO_Version.un_auth_exec_check());
                    Assert.Contains(boxes.Shown, s => s.Contains("既定の実行回数に達しました"));
                }
                // After refusal the result has bit 8 set and bit 128 clear, so the masked value is
                // exactly 8.
                Assert.Equal(8, JALSAZO_Version.authentication_proc(1.00f) & (8 | 128));
                JALSAZO_Version.init_proc(root.Root, tool, version, string.Empty, string.Empty, release, 100, 15, true, true, string.Empty);

                using (JALSAZO_Version dialog = open(root))
                {
                    Assert.NotNull(dialog.Icon);
                    // The version label carries test_mode_str because no licence has been
                    // registered.
                    Assert.Single(UI.All<Label>(dialog), l => l.Text == version + JALSAZO_Version.test_mode_str);
                    Assert.Single(UI.All<Label>(dialog), l => l.Text == release);
                }
            }
        }

        [Fact]
        public void Wrong_licence_key_is_refused_and_writes_no_key_file()
        {
            using (var root = new TempDir())
            using (JALSAZO_Version dialog = open(root))
            using (var boxes = new MessageBoxAnswerer(DialogResult.OK))
            {
                // The 32 hex characters have the length of a key but fail authentication.
                UI.All<TextBox>(dialog).First(t => t.Name == "textBox1").Text = "0123456789abcdef0123456789abcdef";
                UI.Find<Button>(dialog, "登録").PerformClick();

                Assert.Contains(boxes.Shown, s => s.Contains("認証が失敗しました"));
                Assert.False(JALSAZO_Version.auth_flg);
                // A refused key must leave no file behind, or the next run would find one.
                Assert.Empty(Directory.GetFiles(root.Root, "*.key"));
            }
        }

        [Fact]
        public void Latest_version_and_download_come_from_the_update_server()
        {
            // Fails early with a hint, since without the proxy the dialog cannot reach the update
            // server.
            Assert.False(string.IsNullOrEmpty(Environment.GetEnvironmentVariable("http_proxy")), "run through the test command, which starts the update-server stand-in");
            // The stand-in serves downloads only over TLS, as the dialog asks for them.
            using (var root = new TempDir())
            using (JALSAZO_Version dialog = open(root))
            using (var boxes = new MessageBoxAnswerer(DialogResult.Yes, DialogResult.OK))
            {
                TextBox latest = UI.Find<TextBox>(dialog, "未取得");
                UI.Find<Button>(dialog, "最新バージョン番号").PerformClick();
                Assert.Equal("1.10", latest.Text);

                UI.Find<Button>(dialog, "最新版ダウンロード").PerformClick();
                Assert.Contains(boxes.Shown, s => s.Contains("ダウンロード完了"));
                // Climbs five folders from the test output directory to the repository's
                // stubs/update_data files.
                string expected = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "..", "stubs", "update_data", tool, tool + "_110.txt"));
                Assert.Equal(expected, File.ReadAllText(root.File(tool + "_110.txt")));
            }
        }
    }
}
