/*
 * Static helpers for WinForms ListView controls. They track which row index the user most recently
 * added to a multi-selection, move selected rows up or down, and add, delete or search rows. They
 * also find the last row that fits in the visible area, attach icons, and select or clear every
 * row through a Win32 message. The selection tracker keeps its history in two static fields shared
 * by every ListView passed to it, so calls made for different lists work on one common history. A
 * nested IComparer orders rows by one column's text read as strings, integers, dates, file sizes
 * or with a priority column. A ListView subclass can hold back ItemChecked events raised before
 * its window handle exists.
 */
namespace SelbeZa
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing; // bitmap
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    /// <summary>
    /// ListView 関連の処理をまとめたクラス
    /// </summary>
    internal class common_ListView
    {
        /// <summary>
        /// ドラッグアンドドロップ処理で選択されるアイテムを示すインデックスのリスト
        /// /* [MEMO] 表示部分にドラッグアンドドロップすると項目交換できるようにするため */
        /// </summary>
        static List<int> select_index_list = new List<int>();

        /// <summary>
        /// ドラッグアンドドロップ処理用の参照変数
        /// /* [MEMO] 表示部分にドラッグアンドドロップすると項目交換できるようにするため */
        /// </summary>
        static int select_count = 0;

        /// <summary>
        /// 最後にユーザが選択したインデックス番号を返す。
        /// 選択状態の変化が無い場合は-1を返す。
        /// </summary>
        /// <param name="l_view">インデックスを取得したいListView</param>
        /// <returns>最後にユーザが選択したインデックス番号</returns>
        public static int last_select_index_get(ListView l_view)
        {
            // The result depends only on how the selected count compares with the previous call.
            // With history {2} and select_count 1, also selecting row 5 gives count 2, so 5 is
            // appended and returned. Moving a single selection from row 2 to row 3 keeps the count
            // at 1, so neither branch runs, the history stays {2} and -1 is returned.
            int ret = -1;

            // 選択数が前回入力時より増えた場合
            if (l_view.SelectedItems.Count > select_count)
            {
                for (int l_no = 0; l_no < l_view.SelectedItems.Count; l_no++)
                {
                    // An index not yet in the history counts as newly selected. If several are new
                    // at once, ret ends as the last of them in SelectedItems order.
                    if (-1 == select_index_list.IndexOf(l_view.SelectedItems[l_no].Index))
                    {
                        select_index_list.Add(l_view.SelectedItems[l_no].Index); // ユーザが選択したアイテムのインデックスをリストに追加
                        ret = l_view.SelectedItems[l_no].Index; // 最後にユーザが選択したインデックス番号を返す
                    }
                }
            }
            // 選択数が前回入力時より減った場合
            else if (l_view.SelectedItems.Count < select_count)
            {
                // 保持しておいた前回のインデックスのリストを検索し
                // 実際に選択されているアイテムの中に存在しないインデックスの場合はリストから消去する
                for (int l_no = 0; l_no < select_index_list.Count; l_no++)
                {
                    bool flg = false;
                    for (int l_view_no = 0; l_view_no < l_view.SelectedItems.Count; l_view_no++)
                    {
                        if (select_index_list[l_no] == l_view.SelectedItems[l_view_no].Index)
                        {
                            flg = true;
                            break;
                        }
                    }

                    // 存在しない場合はリストから削除する。
                    if (flg == false)
                    {
                        select_index_list.RemoveAt(l_no);
                        // RemoveAt shifted the next entry into slot l_no, so the counter steps
                        // back to examine that slot again on the next pass.
                        l_no--;
                    }
                }
                // 最後にユーザが選択したインデックス番号を返す
                if (select_index_list.Count > 0)
                {
                    // The most recently appended index that is still selected is returned. With
                    // history {2,5,7}, deselecting row 7 leaves {2,5} and returns 5. If nothing
                    // stays selected, the history empties and -1 is returned.
                    ret = select_index_list[select_index_list.Count - 1];
                }
            }

            // 前回の選択数を更新する
            select_count = l_view.SelectedItems.Count;

            return ret;
        }


        /// <summary>
        /// リストビュー項目を上に移動
        /// </summary>
        /// <param name="l_view">移動したいListView</param>
        /// <returns>True=移動した、False=移動しなかった</returns>
        public static bool listView_order_up(ListView l_view)
        {
            bool ret = false;
            foreach (ListViewItem item in l_view.SelectedItems)
            {
                // Top-down order: each selected item moves into the slot above it. An item at index
                // 0 stays put, and so does one right below a selected item that stayed.
                int index = item.Index;

                // The guard keeps a block of adjacent selected rows in its relative order. Without
                // it, two neighbouring selected rows would swap with each other instead of moving
                // up together.
                if ((index > 0) && !l_view.Items[index - 1].Selected)
                {
                    l_view.Items.RemoveAt(index);
                    l_view.Items.Insert(index - 1, item);
                    ret = true;
                }
            }

            // True when at least one selected row changed position.
            return ret;
        }


        /// <summary>
        /// リストビュー項目を下に移動
        /// </summary>
        /// <param name="l_view">移動したいListView</param>
        /// <returns>True=移動した、False=移動しなかった</returns>
        public static bool listView_order_down(ListView l_view)
        {
            bool ret = false;
            // Bottom-up so the lowest selected item moves first and the one above can then move
            // into the freed slot; the item at the last index never moves, nor does one right
            // above a selected item that stayed.
            for (int n = l_view.SelectedItems.Count; n > 0; n--)
            {
                ListViewItem item = l_view.SelectedItems[n - 1];
                int index = item.Index;

                // This mirrors the guard in listView_order_up: a selected row directly below stops
                // this one, so adjacent selected rows move down as a block.
                if ((index < l_view.Items.Count - 1) && !l_view.Items[index + 1].Selected)
                {
                    l_view.Items.Remove(item);
                    // After the Remove, the former next row sits at index, so inserting at index +
                    // 1 places the item just below it. For example, a row at 3 is removed, the row
                    // that was at 4 drops to 3, and the item is reinserted at 4.
                    l_view.Items.Insert(index + 1, item);
                    ret = true;
                }
            }

            return ret;
        }


        /// <summary>
        /// リストビューに新規アイテムを追加する。
        /// </summary>
        /// <param name="select_flg">追加したアイテムを選択するか否か（true=選択する、false=選択しない）</param>
        /// <returns>true=追加した、false=追加できなかった</returns>
        public static bool listView_item_add(ListView l_view, ListViewItem l_item, bool select_flg = true, bool all_select_rel = true)
        {
            // 二重登録チェック
            foreach (ListViewItem chk_item in l_view.Items)
            {
                // The duplicate test calls Equals on the item object itself, not on its text. A
                // different ListViewItem with identical text is still added.
                if (chk_item.Equals(l_item))
                {
                    return false;
                }
            }

            // 項目をリストの最後に挿入
            l_view.Items.Add(l_item);

            // 追加したアイテムを確実に見えるようにする
            if (all_select_rel)
            {
                // With all_select_rel true, any earlier selection is dropped so that, if
                // select_flg is also true, only the new row ends up selected.
                l_view.SelectedIndices.Clear();
            }
            // The new row is taken to be the last one in Items, since Add appended it.
            int tmp_index = (l_view.Items.Count) - 1;
            // The list gets focus before the selection is set.
            l_view.Focus();
            if (select_flg)
            {
                l_view.Items[tmp_index].Selected = true;
            }
            // Scrolls the list so the new row is shown, whether or not it was selected.
            l_view.EnsureVisible(tmp_index);

            return true;
        }


        /// <summary>
        /// リストビュー項目を削除する。
        /// </summary>
        /// <param name="l_view">削除したいListView</param>
        /// <param name="select_flg">消された空き位置を選択状態にするか否か（true=選択する、false=選択しない）</param>
        /// <returns>True=削除した、False=削除しなかった</returns>
        public static bool listView_item_delete(ListView l_view, bool select_flg = false)
        {
            bool ret = false;

            int del_index = -1;
            bool loop_cont;
            do 
            {
                loop_cont = false;
                // Each pass removes only the first selected item and then breaks out. Removing an
                // item changes SelectedItems, so enumeration restarts on the next do-while pass
                // until no selected item is left.
                foreach (ListViewItem item in l_view.SelectedItems) // 削除用ボタンで一つずつ消すだけなので foreach文で十分かと
                {
                    // del_index ends as the index the last removed item had at the moment it was
                    // removed.
                    del_index = item.Index;
                    l_view.Items.Remove(item);
                    ret = true;
                    loop_cont = true;
                    break;
                }
            } while (loop_cont);
            
            // 選択状態にする場合
            if (select_flg && del_index != -1 && l_view.Items.Count > 0)
            {
                // The saved index may be past the end after removal. For example, with rows 0 to 4
                // and rows 3 and 4 selected, del_index ends as 3 while only three rows remain, so
                // it is clamped to 2. With rows 1 and 3 selected instead, row 1 goes first
                // (del_index 1), then the former row 3 now sits at 2 (del_index 2), and the row
                // that followed it is selected.
                if (del_index >= l_view.Items.Count)
                {
                    del_index = l_view.Items.Count - 1;
                }
                l_view.Items[del_index].Selected = true;
            }

            return ret;
        }


        /// <summary>
        /// 文字列をリストビューで検索して該当項目を選択状態にする。
        /// </summary>
        /// <param name="l_view">選択したいListView</param>
        /// <param name="select_str">選択したい文字列</param>
        /// <param name="column_no">文字列の位置を示す番号</param>
        /// <param name="forcus_flg">フォーカスを位置づけするか否か（true=フォーカスを位置づける、false=フォーカスを位置づけない）</param>
        public static void listView_select(ListView l_view, string select_str, int column_no, bool forcus_flg)
        {
            // The selection is cleared first, so afterwards at most one row is selected, or none
            // if no row matches.
            l_view.SelectedIndices.Clear();
            foreach (ListViewItem item in l_view.Items)
            {
                // column_no indexes SubItems, where 0 is the row's main text. Every row checked
                // before a match must have a sub-item at that position.
                if (item.SubItems[column_no].Text == select_str)
                {
                    item.Selected = true;
                    if (true == forcus_flg)
                    {
                        l_view.FocusedItem = item;
                    }
                    // Only the first matching row is selected.
                    break;
                }
            }
        }


        /// <summary>
        /// 表示部分最下項目を取得する。
        /// </summary>
        /// <param name="l_view">サイズ取得したいListView</param>
        /// <returns>&isin;ListViewItem = 取得させた列、&notin;ListViewItem = 取得失敗</returns>
        public static ListViewItem GetBottomListViewItem(ListView l_view)
        {
            // Without a top row there is no visible region to measure, so null is returned.
            if (l_view.TopItem == null)
            {
                return null;
            }

            //最後まで確認をする(LastOrDefaultで見えずに返す場合もあるけれど、落ちるよりかは◎)
            for (int i = l_view.TopItem.Index; i < l_view.Items.Count; i++)
            {
                ListViewItem l_view_item = l_view.Items[i];
                // A row overflows when its top Y plus the height of a LargeImageList image passes
                // the client height. For example, with client height 200 and 32-pixel images, a
                // row at Y 180 reaches 212, so the row before it is returned. Without a
                // LargeImageList, a fixed height of 16 is used instead.
                if ((l_view.LargeImageList != null) && (l_view_item.Position.Y + l_view.LargeImageList.ImageSize.Height) > l_view.ClientSize.Height)
                {
                    // If the first shown item already overflows, it is returned anyway.
                    if (i == l_view.TopItem.Index)
                    {
                        return l_view.Items[i];
                    }
                    else
                    {
                        return l_view.Items[i - 1];
                    }
                }
                else if ((l_view.LargeImageList == null) && (l_view_item.Position.Y + 16) > l_view.ClientSize.Height)
                {
                    if (i == l_view.TopItem.Index)
                    {
                        return l_view.Items[i];
                    }
                    else
                    {
                        return l_view.Items[i - 1];
                    }
                }
            }
            // If no row from the top one onward overflows, the last row in the list is returned,
            // or null when the list is empty.
            return l_view.Items.OfType<ListViewItem>().LastOrDefault();
        }


        /// <summary>
        /// Field order and types follow the Win32 LVITEM structure, because the struct is passed by
        /// reference to SendMessage and marshalled field by field.
        /// </summary>
        private struct LVITEM
        {
            public uint mask;
            public int iItem;
            public int iSubItem;
            public uint state;
            public uint stateMask;
            public string pszText;
            public int cchTextMax;
            public int iImage;
            public IntPtr lParam;
            public int iIndent;
            public int iGroupId;
            public uint cColumns;
            public IntPtr puColumns;
        };

        /// <summary>
        /// CharSet.Auto sets how pszText is marshalled. LVM_SETITEMSTATE does not use pszText here,
        /// since the mask only names state.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr hWnd, uint uMsg, IntPtr wParam, ref LVITEM lParam);
        private const UInt32 LVM_FIRST = 0x1000;
        /// <summary>
        /// With wParam set to -1 (as passed below), LVM_SETITEMSTATE applies the state to every
        /// item in the list at once. This avoids setting Selected row by row.
        /// </summary>
        private const UInt32 LVM_SETITEMSTATE = LVM_FIRST + 43;
        private const UInt32 LVIF_STATE = 0x0008;
        private const UInt32 LVIS_FOCUSED = 0x0001;
        private const UInt32 LVIS_SELECTED = 0x0002;

        // WorkControlで一時使用するためpublicに変更。
        public static void SelectAllItems(ListView l_view)
        {
            LVITEM Item = new LVITEM();
            Item.mask = LVIF_STATE;
            Item.state = LVIS_FOCUSED | LVIS_SELECTED;
            // Only the bits named in stateMask are changed. LVIS_FOCUSED is set in state but not
            // in stateMask, so the call changes selection only.
            Item.stateMask = LVIS_SELECTED;
            SendMessage(l_view.Handle, LVM_SETITEMSTATE, new IntPtr(-1), ref Item);
        }
        public static void UnSelectAllItems(ListView l_view)
        {
            LVITEM Item = new LVITEM();
            Item.mask = LVIF_STATE;
            // A zero state under the LVIS_SELECTED mask clears the selected bit on every row.
            Item.state = 0;
            Item.stateMask = LVIS_SELECTED;
            SendMessage(l_view.Handle, LVM_SETITEMSTATE, new IntPtr(-1), ref Item);
        }

    
        /// <summary>
        /// 指定した文字が入った列にアイコンを設定する。
        /// </summary>
        public static bool icon_add(ListView l_view, ImageList i_list, Bitmap icon_bitmap, string target, int column_no)
        {
            bool ret = false;
            foreach (ListViewItem item in l_view.Items)
            {
                if (item.SubItems[column_no].Text == target)
                {
                    // Each call adds the bitmap to the ImageList as a new image, even when the
                    // same bitmap was added before.
                    i_list.Images.Add(icon_bitmap);
                    // The new image is the last one in the ImageList, so its index is the count
                    // minus 1. Only the first row whose column matches target gets it.
                    item.ImageIndex = i_list.Images.Count - 1;
                    ret = true;
                    break;
                }
            }
            return ret;
        }

        /// <summary>
        /// The labels are ordered so that the ViewMode enum value below, used as an index, picks
        /// its label. For example, ViewMode.IconL (3) selects the fourth entry.
        /// </summary>
        public static string[] ViewMode_str = { "詳細", "一覧", "小アイコン", "大アイコン", "タイル" };
        public enum ViewMode : int
        {
            Details = 0,
            List,
            IconS,
            IconL,
            Tile
        }

        /// <summary>
        /// ListView のアイテムをカラムの情報に基づいてソートするためのクラス。
        /// [推奨使用方法]
        /// ・ListView クラスの ColumnClick イベントハンドラ内でインスタンスを作成する。
        /// ・ソート対象がフォルダかファイルの場合は このクラスの ColumnModes プロパティに ComparerMode 列挙体配列を指定。
        /// </summary>
        public class ListViewItemComparer : IComparer
        {
            public enum ComparerMode
            {
                String = 0,
                Integer = 1,
                DateTime = 2,
                String_priority = 3,
                DateTime_priority = 4,
                File_Size = 5
            };
            private int _column;
            private SortOrder _order;
            private ComparerMode _mode;
            private ComparerMode[] _columnModes;
            private int priority_column;

            /// <summary>
            /// 優先情報のカラム番号
            /// </summary>
            public int Priority_Column
            {
                set
                {
                    priority_column = value;
                }
                get
                {
                    return priority_column;
                }
            }

            /// <summary>
            /// ソート対象の列番号
            /// </summary>
            public int Column
            {
                set
                {
                    // Assigning the column that is already set flips the order between Ascending
                    // and Descending. This lets repeated clicks on one header reverse the sort.
                    // SortOrder.None stays None, and assigning a different column keeps the
                    // current order.
                    if (_column == value)
                    {
                        if (_order == SortOrder.Ascending)
                        {
                            _order = SortOrder.Descending;
                        }
                        else if (_order == SortOrder.Descending)
                        {
                            _order = SortOrder.Ascending;
                        }
                    }
                    _column = value;
                }
                get
                {
                    return _column;
                }
            }
            /// <summary>
            /// ソート順
            /// </summary>
            public SortOrder Order
            {
                set
                {
                    _order = value;
                }
                get
                {
                    return _order;
                }
            }
            /// <summary>
            /// 列のソート方法
            /// </summary>
            public ComparerMode Mode
            {
                set
                {
                    _mode = value;
                }
                get
                {
                    return _mode;
                }
            }
            /// <summary>
            /// 各列のソート方法
            /// </summary>
            public ComparerMode[] ColumnModes
            {
                set
                {
                    _columnModes = value;
                }
            }

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="col">ソートする列番号</param>
            /// <param name="ord">昇順、降順の指定</param>
            /// <param name="cmod">文字列、整数、時刻の指定</param>
            public ListViewItemComparer(int col, SortOrder ord, ComparerMode cmod)
            {
                _column = col;
                _order = ord;
                _mode = cmod;
            }
            /// <summary>
            /// 既定のコンストラクタ
            /// 既定値として列番号：0、ソート順：昇順、文字列の比較を行う。
            /// </summary>
            public ListViewItemComparer()
            {
                _column = 0;
                _order = SortOrder.Ascending;
                _mode = ComparerMode.String;
            }

            /// <summary>
            /// x が y より小さい時には 0 より小さい数値、
            /// x と y が等しい時は 0、
            /// x が y より大きい時には 0 より大きい数値を返す。
            /// </summary>
            /// <param name="x">ListViewItem</param>
            /// <param name="y">ListViewItem</param>
            /// <returns>比較結果</returns>
            public int Compare(object x, object y)
            {
                // With SortOrder.None every pair compares equal, so the sort leaves the existing
                // order to the sort routine.
                if (_order == SortOrder.None)
                {
                    return 0;
                }
                int result = 0;

                ListViewItem itemx = (ListViewItem)x;
                ListViewItem itemy = (ListViewItem)y;

                //列ごとのソート方法が指定されているときは、_modeを入れ替える
                if (_columnModes != null && _columnModes.Length > _column)
                {
                    // When ColumnModes has an entry for this column, it overwrites _mode. The
                    // replacement stays in _mode after the call, so the Mode getter then reports
                    // it.
                    _mode = _columnModes[_column];
                }

                //列の値を取得
                string itemxstr = itemx.SubItems[_column].Text;
                string itemystr = itemy.SubItems[_column].Text;

                //列の値を比較して値を返す
                switch (_mode)
                {
                    case ComparerMode.String:
                        result = string.Compare(itemxstr, itemystr);
                        break;
                    case ComparerMode.Integer:
                        //3桁区切りの,で数値になっていない場合は,を削除し、数値へ
                        itemxstr = itemxstr.Replace(",", "");
                        itemystr = itemystr.Replace(",", "");
                        // Commas are stripped first, so "1,234" parses as 1234. Text that still
                        // fails to parse becomes -1, so such rows sort together before any row
                        // with a value of 0 or more.
                        int ix = 0, iy = 0;
                        if (!Int32.TryParse(itemxstr, out ix))
                        {
                            ix = -1;
                        }
                        if (!Int32.TryParse(itemystr, out iy))
                        {
                            iy = -1;
                        }
                        result = ix.CompareTo(iy);
                        break;
                    case ComparerMode.DateTime:
                        DateTime dx;
                        DateTime dy;

                        // If either text fails to parse as a date, result stays 0 and the pair
                        // counts as equal.
                        if (DateTime.TryParse(itemxstr, out dx) &&
                            DateTime.TryParse(itemystr, out dy))
                        {
                            result = DateTime.Compare(dx, dy);
                        }
                        break;
                    case ComparerMode.String_priority:
                        // Rows are compared by the sort column only when both rows have empty
                        // priority text or both have non-empty priority text. Otherwise the row
                        // whose priority column is empty sorts after the other in ascending order.
                        if((itemx.SubItems[priority_column].Text == string.Empty && itemy.SubItems[priority_column].Text == string.Empty) ||
                            (itemx.SubItems[priority_column].Text != string.Empty && itemy.SubItems[priority_column].Text != string.Empty))
                        {
                            result = string.Compare(itemxstr, itemystr);
                        }
                        else
                        {
                            if (itemx.SubItems[priority_column].Text == string.Empty)
                            {
                                // Returning 1 for an empty priority column puts the row last in
                                // ascending order. The negation below puts such rows first when
                                // descending.
                                result = 1;
                            }
                            else
                            {
                                result = -1;
                            }
                        }
                        break;
                    case ComparerMode.DateTime_priority:
                        if ((itemx.SubItems[priority_column].Text == string.Empty && itemy.SubItems[priority_column].Text == string.Empty) ||
                            (itemx.SubItems[priority_column].Text != string.Empty && itemy.SubItems[priority_column].Text != string.Empty))
                        {
                            DateTime itemxdt;
                            DateTime itemydt;

                            if (DateTime.TryParse(itemxstr, out itemxdt) &&
                                DateTime.TryParse(itemystr, out itemydt))
                            {
                                result = DateTime.Compare(itemxdt, itemydt);
                            }
                        }
                        else
                        {
                            if (itemx.SubItems[priority_column].Text == string.Empty)
                            {
                                result = 1;
                            }
                            else
                            {
                                result = -1;
                            }
                        }
                        break;

                    case ComparerMode.File_Size:
                        long filesize_1 = common_file.unit_size_to_filesize(itemxstr);
                        long filesize_2 = common_file.unit_size_to_filesize(itemystr);
                        result = filesize_1.CompareTo(filesize_2);
                        break;
                }

                // Descending order only negates the ascending result, so the rule for empty
                // priority columns is reversed as well.
                if (_order == SortOrder.Descending)
                {
                    result = -result;
                }

                return result;
            }
        }

        /// <summary>
        /// ListView クラスを拡張するために作成したクラス。
        /// ハンドル作成前の ItemChecked イベントを抑止できるようにする。
        /// </summary>
        public class ListViewEx : ListView
        {
            /// <summary>
            /// Set once the window handle exists. OnItemChecked reads it to tell events raised
            /// before the handle from later ones.
            /// </summary>
            private bool _Created = false;

            protected override void OnHandleCreated(EventArgs e)
            {
                base.OnHandleCreated(e);
                _Created = true;
            }

            protected override void OnItemChecked(ItemCheckedEventArgs e)
            {
                // An ItemChecked raised before the handle exists is dropped only while
                // SuppressItemCheckedEvent is true. After the handle is created, every event
                // reaches base.OnItemChecked.
                if (!_Created && SuppressItemCheckedEvent)
                {
                    return;
                }
                base.OnItemChecked(e);
            }

            /// <summary>
            /// Defaults to true, so pre-handle ItemChecked events are suppressed unless this is set
            /// to false.
            /// </summary>
            public bool SuppressItemCheckedEvent { get; set; } = true;
        }
    }
}
