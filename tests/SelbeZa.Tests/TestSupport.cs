using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// The library keeps its state in static fields (registrations, log writer, licence state), so the
// tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SelbeZa.Tests
{
    /// <summary>A temporary folder, removed with everything in it on Dispose.</summary>
    sealed class TempDir : IDisposable
    {
        public readonly string Root = Path.Combine(Path.GetTempPath(), "selbeza_" + Guid.NewGuid().ToString("N"));

        public TempDir() { Directory.CreateDirectory(Root); }

        public string File(string name) { return Path.Combine(Root, name); }

        public void Dispose()
        {
            try { Directory.Delete(Root, true); } catch { }
        }
    }

    /// <summary>
    /// Answers the modal message boxes opened while it lives, in order, and keeps their captions
    /// and texts.
    /// </summary>
    sealed class MessageBoxAnswerer : IDisposable
    {
        public readonly List<string> Shown = new List<string>();
        private readonly Queue<DialogResult> answers;
        private readonly Timer timer = new Timer { Interval = 50 };

        public MessageBoxAnswerer(params DialogResult[] answers)
        {
            this.answers = new Queue<DialogResult>(answers);
            timer.Tick += (s, e) =>
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name.Contains("MessageBox")).ToList())
                {
                    FieldInfo text = box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    Shown.Add(box.Text + ":" + text?.GetValue(box));
                    box.DialogResult = this.answers.Count > 0 ? this.answers.Dequeue() : DialogResult.Cancel;
                }
            };
            timer.Start();
        }

        public void Dispose() { timer.Dispose(); }
    }

    static class UI
    {
        /// <summary>The control of type T under root whose text is text.</summary>
        public static T Find<T>(Control root, string text) where T : Control
        {
            return All<T>(root).First(c => c.Text == text);
        }

        public static IEnumerable<T> All<T>(Control root) where T : Control
        {
            foreach (Control c in root.Controls)
            {
                if (c is T t) yield return t;
                foreach (T sub in All<T>(c)) yield return sub;
            }
        }

        /// <summary>Raises a mouse event on a control as Windows Forms does (OnMouseDown and so on).</summary>
        public static void Mouse(Control c, string on_event, MouseButtons button, int x, int y, int delta = 0)
        {
            typeof(Control).GetMethod(on_event, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(c, new object[] { new MouseEventArgs(button, 1, x, y, delta) });
        }
    }
}
