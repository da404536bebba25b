using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using Area = SelbeZa.common_form.Area_Kind;

namespace SelbeZa.Tests
{
    public class FormTests : System.IDisposable
    {
        private readonly Form form = new Form { ClientSize = new Size(300, 300) };

        public FormTests() { form.Show(); }

        public void Dispose() { form.Dispose(); }

        private T add<T>(T control) where T : Control
        {
            form.Controls.Add(control);
            return control;
        }

        [Fact]
        public void ListBox_items_move_add_once_and_list()
        {
            ListBox list = add(new ListBox());
            Assert.True(common_form.listBox_item_add(list, "One"));
            Assert.True(common_form.listBox_item_add(list, "two"));
            Assert.False(common_form.listBox_item_add(list, "ONE"));
            Assert.Equal(1, list.SelectedIndex);
            Assert.True(common_form.listBox_order_up(list));
            Assert.False(common_form.listBox_order_up(list));
            Assert.Equal(new[] { "two", "One" }, common_form.listBox_list_get(list));
            Assert.True(common_form.listBox_order_down(list));
            Assert.False(common_form.listBox_order_down(list));
            Assert.Equal(new[] { "one", "two" }, common_form.listBox_list_get(list, true));
            Assert.True(common_form.listBox_item_delete(list));
            Assert.Equal(new[] { "One" }, common_form.listBox_list_get(list));
        }

        [Fact]
        public void ComboBox_items_add_without_duplicates_select_and_copy()
        {
            ComboBox combo = add(new ComboBox()), copy = add(new ComboBox());
            Assert.True(common_form.combo_add(combo, new[] { "a", "b" }, "b"));
            Assert.Equal("b", combo.SelectedItem);
            Assert.False(common_form.combo_add(combo, new[] { "b", "c" }, "c"));
            Assert.Equal(new[] { "a", "b", "c" }, combo.Items.Cast<string>());
            Assert.Equal("c", combo.SelectedItem);
            Assert.True(common_form.combo_add(combo, new[] { "c" }.ToList(), null, false));
            Assert.Equal(4, combo.Items.Count);

            Assert.True(common_form.combo_copy(combo, copy, string.Empty));
            Assert.Equal(new[] { "a", "b", "c" }, copy.Items.Cast<string>());
            Assert.Equal("c", copy.SelectedItem);

            ComboBox empty = add(new ComboBox());
            common_form.combo_add(empty, new string[0], null);
            Assert.False(empty.Enabled);
        }

        [Fact]
        public void TextBox_number_falls_back_to_the_default()
        {
            TextBox text = add(new TextBox { Text = "12" });
            Assert.Equal(12, common_form.init_textBox_value(text, 5));
            text.Text = "x1";
            Assert.Equal(5, common_form.init_textBox_value(text, 5));
            Assert.Equal("5", text.Text);
            text.Text = string.Empty;
            common_form.init_textBox_value(text, 7);
            Assert.Equal("7", text.Text);
        }

        [Fact]
        public void Geometry_finds_edges_and_keeps_controls_inside_the_parent()
        {
            Panel panel = add(new Panel { Location = new Point(50, 50), Size = new Size(100, 100) });
            Area all = Area.Top | Area.Bottom | Area.Left | Area.Right;
            Assert.Equal(Area.Right, common_form.area_exists(panel, new Point(97, 50), 6, all));
            Assert.Equal(Area.Top | Area.Left, common_form.area_exists(panel, new Point(2, 2), 6, all));
            Assert.Equal(Area.None, common_form.area_exists(panel, new Point(50, 50), 6, all));
            Assert.Equal(Area.None, common_form.area_exists(panel, new Point(97, 50), 6, Area.Left));

            common_form.control_move(panel, new Point(0, 0), new Point(300, -80), true);
            Assert.Equal(new Point(200, 0), panel.Location);
            common_form.control_move(panel, new Point(0, 0), new Point(-250, 10), false);
            Assert.Equal(new Point(-50, 10), panel.Location);

            panel.Bounds = new Rectangle(100, 100, 100, 100);
            Assert.True(common_form.auto_size_and_pos_change(panel, 120, 110));
            Assert.Equal(new Rectangle(90, 95, 120, 110), panel.Bounds);
            Assert.False(common_form.auto_size_and_pos_change(panel, 400, 100));
            Assert.True(common_form.auto_size_and_pos_change(panel, 600, 300, 0, 0, true));
            Assert.Equal(new Rectangle(0, 0, 300, 150), panel.Bounds);
        }

        [Fact]
        public void Dragging_the_top_edge_moves_it_once_per_move()
        {
            Panel panel = add(new Panel { Location = new Point(50, 50), Size = new Size(100, 100) });
            new common_form.DAndDSizeChanger(panel, panel, Area.Top | Area.Left, 6, true);
            UI.Mouse(panel, "OnMouseDown", MouseButtons.Left, 50, 2);
            UI.Mouse(panel, "OnMouseMove", MouseButtons.Left, 50, -8);
            Assert.Equal(new Rectangle(50, 40, 100, 110), panel.Bounds);
            UI.Mouse(panel, "OnMouseUp", MouseButtons.Left, 50, 2);

            UI.Mouse(panel, "OnMouseDown", MouseButtons.Left, 2, 50);
            UI.Mouse(panel, "OnMouseMove", MouseButtons.Left, -8, 50);
            Assert.Equal(new Rectangle(40, 40, 110, 110), panel.Bounds);
        }

        [Fact]
        public void Wheel_over_an_edge_resizes_by_the_expansion_step()
        {
            Panel panel = add(new Panel { Location = new Point(50, 50), Size = new Size(100, 100) });
            var ext = new common_form.ChangerExtParam { wheel_enable = true };
            new common_form.DAndDSizeChanger(panel, panel, Area.Right | Area.Bottom, 6, true, ext);
            UI.Mouse(panel, "OnMouseMove", MouseButtons.None, 97, 50);
            Assert.Equal(Cursors.SizeWE, panel.Cursor);
            UI.Mouse(panel, "OnMouseWheel", MouseButtons.None, 97, 50, 120);
            Assert.Equal(new Rectangle(50, 50, 104, 100), panel.Bounds);

            UI.Mouse(panel, "OnMouseMove", MouseButtons.None, 50, 50);
            UI.Mouse(panel, "OnMouseWheel", MouseButtons.None, 50, 50, 120);
            Assert.Equal(new Rectangle(50, 50, 104, 100), panel.Bounds);
        }
    }
}
