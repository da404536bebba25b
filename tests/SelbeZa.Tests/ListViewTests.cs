/*
 * Runs common_ListView against a real ListView shown on a form, because selection, item positions
 * and TopItem come from the live control. rows() fills the list, the helper under test acts on it,
 * and names() reads the resulting order back. sorted() sets the column, attaches the comparer and
 * sorts. Calling sorted() twice with the same column therefore exercises the
 * reverse-on-second-click path. xUnit builds a new instance for every fact, so each test gets its
 * own form, which Dispose closes.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using Mode = SelbeZa.common_ListView.ListViewItemComparer.ComparerMode;

namespace SelbeZa.Tests
{
    public class ListViewTests : System.IDisposable
    {
        private readonly Form form = new Form();
        private readonly ListView view = new ListView { View = View.Details, HideSelection = false };

        public ListViewTests()
        {
            view.Columns.Add("name");
            view.Columns.Add("value");
            form.Controls.Add(view);
            // Showing the form creates the native list, which the position, TopItem and selection
            // checks below read from.
            form.Show();
        }

        public void Dispose() { form.Dispose(); }

        private void rows(params string[] cells)
        {
            // Cells are taken in pairs, name then value, so callers pass an even count.
            for (int i = 0; i < cells.Length; i += 2)
            {
                view.Items.Add(new ListViewItem(new[] { cells[i], cells[i + 1] }));
            }
        }

        private string[] names()
        {
            return view.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
        }

        /// <summary>A header click: the same column again reverses the order.</summary>
        private string[] sorted(common_ListView.ListViewItemComparer comparer, int column)
        {
            comparer.Column = column;
            view.ListViewItemSorter = comparer;
            view.Sort();
            return names();
        }

        [Fact]
        public void Selected_rows_move_up_and_down()
        {
            // Moving the selected "c" up swaps it with "b", and moving it down restores the order.
            // Down from the last row returns false, as does up from the first row.
            rows("a", "", "b", "", "c", "");
            view.Items[2].Selected = true;
            Assert.True(common_ListView.listView_order_up(view));
            Assert.Equal(new[] { "a", "c", "b" }, names());
            Assert.True(common_ListView.listView_order_down(view));
            Assert.Equal(new[] { "a", "b", "c" }, names());
            Assert.False(common_ListView.listView_order_down(view));
            view.SelectedIndices.Clear();
            view.Items[0].Selected = true;
            Assert.False(common_ListView.listView_order_up(view));

            // A selected block at the top or bottom stays as it is.
            view.Items[1].Selected = true;
            // With rows 0 and 1 selected as one block at the top, up changes nothing and returns
            // false. The same holds for rows 1 and 2 at the bottom going down.
            Assert.False(common_ListView.listView_order_up(view));
            Assert.Equal(new[] { "a", "b", "c" }, names());
            view.Items[0].Selected = false;
            view.Items[2].Selected = true;
            Assert.False(common_ListView.listView_order_down(view));
            Assert.Equal(new[] { "a", "b", "c" }, names());
        }

        [Fact]
        public void Rows_are_added_deleted_and_selected()
        {
            rows("a", "1");
            var added = new ListViewItem(new[] { "b", "2" });
            // An added item is selected, and adding the same instance again is refused. Passing
            // false adds without selecting, and the earlier selection is gone as well.
            Assert.True(common_ListView.listView_item_add(view, added));
            Assert.True(added.Selected);
            Assert.False(common_ListView.listView_item_add(view, added));
            var quiet = new ListViewItem(new[] { "c", "3" });
            Assert.True(common_ListView.listView_item_add(view, quiet, false));
            Assert.False(quiet.Selected);
            Assert.Empty(view.SelectedItems);

            // This selects the row whose column 1 holds "2". Deleting it with true selects the row
            // that moved into its place, "c", and deleting with nothing selected returns false.
            common_ListView.listView_select(view, "2", 1, true);
            Assert.Equal("b", view.SelectedItems[0].Text);
            Assert.True(common_ListView.listView_item_delete(view, true));
            Assert.Equal(new[] { "a", "c" }, names());
            Assert.Equal("c", view.SelectedItems[0].Text);
            view.SelectedIndices.Clear();
            Assert.False(common_ListView.listView_item_delete(view));
        }

        [Fact]
        public void Sizes_sort_by_bytes_and_a_second_click_reverses()
        {
            // File_Size reads "1 KB", "900 KB", "2 MB" and the plain byte count "1500" by size, so
            // 1 KB sorts before 1500 bytes and 900 KB before 2 MB. The empty folder cell sorts
            // first, and the second click on the same column reverses the order.
            rows("2MB", "2 MB", "1KB", "1 KB", "900KB", "900 KB", "1500", "1500", "folder", "");
            var comparer = new common_ListView.ListViewItemComparer { ColumnModes = new[] { Mode.String, Mode.File_Size } };
            Assert.Equal(new[] { "folder", "1KB", "1500", "900KB", "2MB" }, sorted(comparer, 1));
            Assert.Equal(new[] { "2MB", "900KB", "1500", "1KB", "folder" }, sorted(comparer, 1));
        }

        [Fact]
        public void Comparer_modes_sort_text_numbers_dates_and_priority()
        {
            rows("b", "10", "a", "9", "c", "1,000");
            // The comparer starts on column 1, so sorting column 0 is a new column and ascends,
            // and the next click on column 0 descends.
            var comparer = new common_ListView.ListViewItemComparer(1, SortOrder.Ascending, Mode.String);
            Assert.Equal(new[] { "a", "b", "c" }, sorted(comparer, 0));
            Assert.Equal(new[] { "c", "b", "a" }, sorted(comparer, 0));

            comparer = new common_ListView.ListViewItemComparer(0, SortOrder.Ascending, Mode.Integer);
            // Integer mode reads "1,000" as 1000, so the order is 9, 10, 1000. Plain text order
            // would have put "1,000" first.
            Assert.Equal(new[] { "a", "b", "c" }, sorted(comparer, 1));

            view.Items.Clear();
            rows("new", "2026/12/01 10:00", "old", "2025/01/31 23:00", "mid", "2026/02/15 08:00");
            // DateTime mode orders the "yyyy/MM/dd HH:mm" cells by time, not as text.
            comparer = new common_ListView.ListViewItemComparer(0, SortOrder.Ascending, Mode.DateTime);
            Assert.Equal(new[] { "old", "mid", "new" }, sorted(comparer, 1));

            // Rows with a filled priority column (here the value column) come first.
            view.Items.Clear();
            rows("b", "", "c", "x", "a", "");
            comparer = new common_ListView.ListViewItemComparer(1, SortOrder.Ascending, Mode.String_priority) { Priority_Column = 1 };
            // After the priority rows, the remaining rows follow by name, so "a" comes before "b".
            Assert.Equal(new[] { "c", "a", "b" }, sorted(comparer, 0));
        }

        [Fact]
        public void Bottom_row_icons_and_early_check_events()
        {
            view.Height = 60;
            for (int i = 0; i < 10; i++)
            {
                rows("row" + i, "");
            }
            // The checks assume rows 16 pixels tall. The returned row ends inside the 60-pixel
            // client area and the next row does not.
            ListViewItem bottom = common_ListView.GetBottomListViewItem(view);
            Assert.InRange(bottom.Index, 0, 8);
            Assert.True(bottom.Position.Y + 16 <= view.ClientSize.Height);
            Assert.True(view.Items[bottom.Index + 1].Position.Y + 16 > view.ClientSize.Height);

            var images = new ImageList();
            // The bitmap goes into the image list, and its index 0 is set on the row whose text is
            // "row3". No row has the text "none", so that call returns false.
            Assert.True(common_ListView.icon_add(view, images, new Bitmap(16, 16), "row3", 0));
            Assert.Equal(0, view.Items[3].ImageIndex);
            Assert.False(common_ListView.icon_add(view, images, new Bitmap(16, 16), "none", 0));

            int events = 0;
            var checks = new common_ListView.ListViewEx { CheckBoxes = true };
            checks.ItemChecked += (s, e) => events++;
            // An item checked before the ListViewEx is placed on a form raises no ItemChecked.
            // Once it is on the form, unchecking raises exactly one event.
            checks.Items.Add("early").Checked = true;
            Assert.Equal(0, events);
            form.Controls.Add(checks);
            checks.Items[0].Checked = false;
            Assert.Equal(1, events);
        }

        [Fact]
        public void Bottom_row_of_a_scrolled_list_is_the_first_shown_row_when_it_overflows()
        {
            view.Size = new Size(200, 30);
            for (int i = 0; i < 10; i++)
            {
                rows("row" + i, "");
            }
            // The list is 30 pixels high and scrolled so that the last row is on top. The helper
            // then returns that first shown row rather than a row below it.
            view.TopItem = view.Items[9];
            Assert.Equal("row9", common_ListView.GetBottomListViewItem(view).Text);
        }
    }
}
