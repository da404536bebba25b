/*
 * Shared WinForms helpers: data carriers that pass progress values and a path between threads, a
 * MessageBox wrapper that renames its buttons through a CBT hook on the current thread, and a
 * DAndDSizeChanger that wires mouse, wheel and key handlers so one control resizes or moves
 * another. The handlers use area_exists and area_correct to classify the pointer against the
 * control's edges, control_move and get_parent_pos to drag, and auto_size_and_pos_change with
 * size_ratio_correct to resize within the parent. MouseDown stores the status, point and size that
 * MouseMove and MouseUp later read. Static list box and combo box helpers add, reorder, delete and
 * copy items, and every combo_add overload ends in the range overload.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices; // for DLL Import
using System.Drawing;

namespace SelbeZa
{
    /// <summary>SelbeZa用共通クラス（フォーム編）</summary>
    /// <remarks>
    /// KHFフォーム共通ルーチン集です。
    /// </remarks>
    internal class common_form
    {
        /// <summary>コントロールの間隔</summary>
        public const int control_interval = 6;

        /// <summary>コントロール配置の終端</summary>
        public const int control_end_point = 28;

        /// <summary>コンボボックス式の区切り値</summary>
        private static int ComboBox_Width_Magnification = 6;

        /// <summary>プログレスバーのステータス付き情報（他のスレッド間でやり取りする場合に使用）</summary>
        public class ProgressBar_info
        {
            /// <summary>最小値保持用</summary>
            public int minvalue;

            /// <summary>最大値保持用</summary>
            public int maxvalue;

            /// <summary>現在値保持用</summary>
            public int value;

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="minvalue">最小値</param>
            /// <param name="maxvalue">最大値</param>
            /// <param name="value">現在値</param>
            public ProgressBar_info(int minvalue, int maxvalue, int value)
            {
                // The three values are stored as given; nothing checks that value lies between
                // minvalue and maxvalue.
                this.minvalue = minvalue;
                this.maxvalue = maxvalue;
                this.value = value;
            }
        }

        /// <summary>プログレスバーのステータス付き情報（他のスレッド間でやり取りする場合に使用）</summary>
        public class Status_info
        {
            /// <summary>プログレスバーのステータス付き情報保持用</summary>
            public ProgressBar_info bar_info;

            /// <summary>ファイルパス保持用</summary>
            public string path;

            /// <summary>その他保持用</summary>
            public string etc;

            /// <summary>
            /// コンストラクタ
            /// </summary>
            public Status_info()
            {
            }

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="path">ファイルパス</param>
            /// <param name="etc">その他</param>
            /// <param name="minvalue">最小値</param>
            /// <param name="maxvalue">最大値</param>
            /// <param name="value">現在値</param>
            public Status_info(string path, string etc, int minvalue, int maxvalue, int value)
            {
                // Creates a new ProgressBar_info owned by this status object; the parameterless
                // constructor leaves bar_info null, so readers must set or check it before use.
                bar_info = new ProgressBar_info(minvalue, maxvalue, value);
                this.path = path;
                this.etc = etc;
            }

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="path">ファイルパス</param>
            /// <param name="etc">その他</param>
            /// <param name="info">プログレスバーのステータス付き情報保持用</param>
            public Status_info(string path, string etc, ProgressBar_info info)
            {
                // Stores the caller's ProgressBar_info reference itself rather than a new object,
                // so later changes made through either holder are seen by both.
                bar_info = info;
                this.path = path;
                this.etc = etc;
            }
        }

        /// <summary>カスタマイズのボタンキャプションが変わるMessageBox</summary>
        public class ButtonTextCustomizableMessageBox
        {
            /// <summary>WindowsフォックフックでCBTを指定する場合の値</summary>
            private const int WH_CBT = 5;

            /// <summary>CBTフックの活性化を指定する値</summary>
            private const int HCBT_ACTIVATE = 5;

            /// <summary>MessageBox の OK ボタンのコントロール ID</summary>
            private const int ID_BUT_OK = 1;

            /// <summary>MessageBox の Cancel ボタンのコントロール ID</summary>
            private const int ID_BUT_CANCEL = 2;

            /// <summary>MessageBox の Abort ボタンのコントロール ID</summary>
            private const int ID_BUT_ABORT = 3;

            /// <summary>MessageBox の Retry ボタンのコントロール ID</summary>
            private const int ID_BUT_RETRY = 4;

            /// <summary>MessageBox の Ignore ボタンのコントロール ID</summary>
            private const int ID_BUT_IGNORE = 5;

            /// <summary>MessageBox の Yes ボタンのコントロール ID</summary>
            private const int ID_BUT_YES = 6;

            /// <summary>MessageBox の No ボタンのコントロール ID</summary>
            private const int ID_BUT_NO = 7;

            /// <summary>
            /// フックの作成
            /// </summary>
            /// <param name="idHook">フックするメッセージの種類</param>
            /// <param name="lpfn">フック プロシージャの呼び出し先</param>
            /// <param name="hInstance">アプリケーションのインスタンスのハンドル 現在の Process 内のスレッドをキャプチャする場合、IntPtr に 0 を指定</param>
            /// <param name="threadId">フック プロシージャに関連付けるスレッドを指定 すべてのスレッドをキャプチャする場合は、0 を指定</param>
            /// <returns></returns>
            [DllImport("user32.dll")]
            private static extern IntPtr SetWindowsHookEx(int idHook, HOOKPROC lpfn, IntPtr hInstance, IntPtr threadId);

            /// <summary>
            /// フックを開放
            /// </summary>
            /// <param name="hHook">フックを開放するフックのハンドル</param>
            /// <returns></returns>
            [DllImport("user32.dll")]
            private static extern Boolean UnhookWindowsHookEx(IntPtr hHook);

            /// <summary>
            /// 次のフック プロシージャの呼び出しに関する情報が含まれている構造体
            /// </summary>
            /// <param name="hHook">呼び出し先</param>
            /// <param name="nCode">呼び出し先に渡されるフック コード</param>
            /// <param name="wParam">呼び出し先に渡される wParam 値</param>
            /// <param name="lParam">呼び出し先に渡される lParam 値</param>
            /// <returns></returns>
            [DllImport("user32.dll")]
            private static extern IntPtr CallNextHookEx(IntPtr hHook, int nCode, IntPtr wParam, IntPtr lParam);

            /// <summary>
            /// 現在のスレッド ID を取得
            /// </summary>
            /// <returns></returns>
            [DllImport("kernel32.dll")]
            private static extern IntPtr GetCurrentThreadId();

            /// <summary>
            /// ダイアログ ボックス内のコントロールのタイトルやテキストを設定
            /// </summary>
            /// <param name="hWnd">コントロールが属しているダイアログ ボックスのハンドルを指定</param>
            /// <param name="nIDDlgItem">変更するコントロールの整数値 ID を指定</param>
            /// <param name="lpString">コントロールのタイトルまたはテキストを代入する文字列へのポインタを指定</param>
            /// <returns></returns>
            [DllImport("user32.dll", CharSet = CharSet.Auto)]
            private static extern bool SetDlgItemText(IntPtr hWnd, int nIDDlgItem, string lpString);

            /// <summary>カスタムボタンテキスト</summary>
            public class CustomButtonText
            {
                /// <summary>
                /// 「OK」ボタンのキャプションを取得および設定
                /// </summary>
                public string OK { get; set; }
                /// <summary>
                /// 「キャンセル」ボタンのキャプションを取得および設定
                /// </summary>
                public string Cancel { get; set; }
                /// <summary>
                /// 「中止」ボタンのキャプションを取得および設定
                /// </summary>
                public string Abort { get; set; }
                /// <summary>
                /// 「再試行」ボタンのキャプションを取得および設定
                /// </summary>
                public string Retry { get; set; }
                /// <summary>
                /// 「無視」ボタンのキャプションを取得および設定
                /// </summary>
                public string Ignore { get; set; }
                /// <summary>
                /// 「はい」ボタンのキャプションを取得および設定
                /// </summary>
                public string Yes { get; set; }
                /// <summary>
                /// 「いいえ」ボタンのキャプションを取得および設定
                /// </summary>
                public string No { get; set; }
            }

            /// <summary>
            /// フック プロシージャの呼び出し先を宣言
            /// </summary>
            /// <param name="nCode">フックが処理するメッセージがあるかどうかを、フック プロシージャによって判断</param>
            /// <param name="wParam">wParam 値には、メッセージに関する追加情報が含まれています</param>
            /// <param name="lParam">lParam 値にも、wParam 値と同様に、追加のメッセージ固有の情報が含まれています</param>
            /// <returns></returns>
            private delegate IntPtr HOOKPROC(int nCode, IntPtr wParam, IntPtr lParam);

            /// <summary>フックのハンドル</summary>
            private IntPtr hHook = IntPtr.Zero;

            /// <summary>フック中のデリゲート（フック中にガベージコレクションで回収されないよう保持）</summary>
            private HOOKPROC hookProc;

            /// <summary>カスタムボタンテキスト設定変数</summary>
            public CustomButtonText ButtonText { get; set; }

            /// <summary>
            /// デフォルト コンストラクタ
            /// </summary>
            public ButtonTextCustomizableMessageBox()
            {
                // Starts with every caption null; HookProc only replaces captions that are
                // non-null, so an untouched instance shows the standard button texts.
                ButtonText = new CustomButtonText();
            }

            /// <summary>
            /// MessageBoxを表示します
            /// </summary>
            /// <param name="text">表示するテキスト</param>
            /// <param name="caption">表示するキャプション</param>
            /// <param name="buttons">表示するボタン</param>
            /// <param name="icons">表示するアイコン</param>
            /// <param name="defaultButton">表示するデフォルトボタン</param>
            /// <returns></returns>
            public DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icons, MessageBoxDefaultButton defaultButton)
            {
                // The hook is installed just before the box is shown and removed in finally, so it
                // is also released when MessageBox.Show throws or the hook procedure never removed
                // it.
                try
                {
                    BeginHook();
                    // MessageBox.Show blocks until the box is closed; its activation on this
                    // thread is what triggers HookProc to rename the buttons.
                    return MessageBox.Show(text, caption, buttons, icons, defaultButton);
                }
                finally
                {
                    EndHook();
                }
            }

            /// <summary>
            /// MessageBoxを表示します
            /// </summary>
            /// <param name="text">表示するテキスト</param>
            /// <param name="caption">表示するキャプション</param>
            /// <param name="buttons">表示するボタン</param>
            /// <param name="icons">表示するアイコン</param>
            /// <returns></returns>
            public DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icons)
            {
                // Same install-show-remove pattern as the five-argument overload, with the default
                // button left to MessageBox.
                try
                {
                    BeginHook();
                    return MessageBox.Show(text, caption, buttons, icons);
                }
                finally
                {
                    EndHook();
                }
            }

            /// <summary>
            /// MessageBoxを表示します
            /// </summary>
            /// <param name="text">表示するテキスト</param>
            /// <param name="caption">表示するキャプション</param>
            /// <param name="buttons">表示するボタン</param>
            /// <returns></returns>
            public DialogResult Show(string text, string caption, MessageBoxButtons buttons)
            {
                // Same pattern again, with no icon; EndHook in finally is harmless if HookProc
                // already removed the hook, because EndHook does nothing when the handle is zero.
                try
                {
                    BeginHook();
                    return MessageBox.Show(text, caption, buttons);
                }
                finally
                {
                    EndHook();
                }
            }

            /// <summary>
            /// フックを開始
            /// </summary>
            private void BeginHook()
            {
                // Releases any hook still held from an earlier call before a new one is installed,
                // so the old handle is not overwritten and left registered.
                EndHook();   //エラー対策
                // The delegate is kept in a field so the garbage collector does not reclaim it
                // while the native hook still calls it.
                hookProc = new HOOKPROC(HookProc);
                // Installs a CBT hook for the current thread only (instance handle zero, thread id
                // from GetCurrentThreadId); the returned handle is kept for CallNextHookEx and
                // EndHook.
                hHook = SetWindowsHookEx(WH_CBT, hookProc, IntPtr.Zero, GetCurrentThreadId());
            }

            /// <summary>
            /// フック プロシージャの呼び出し先のメソッド
            /// </summary>
            /// <param name="nCode">MessageBox 表示前に呼び出されたフックかどうかを判定</param>
            /// <param name="wParam">MessageBox のダイアログボックスのハンドルが格納</param>
            /// <param name="lParam">wParam 値にも、wParam 値と同様に、追加のメッセージ固有の情報が含まれています</param>
            /// <returns></returns>
            private IntPtr HookProc(int nCode, IntPtr wParam, IntPtr lParam)
            {
                // For a CBT hook this code means a window is about to be activated and wParam is
                // its handle; since the hook is set right before MessageBox.Show, the first such
                // window on this thread is taken to be the message box.
                if (nCode == HCBT_ACTIVATE)
                {
                    // Each caption is written by its fixed button control ID; a button absent from
                    // the chosen MessageBoxButtons simply has no control with that ID, and the
                    // SetDlgItemText result is not checked.
                    if (ButtonText.Abort != null) SetDlgItemText(wParam, ID_BUT_ABORT, ButtonText.Abort);
                    if (ButtonText.Cancel != null) SetDlgItemText(wParam, ID_BUT_CANCEL, ButtonText.Cancel);
                    if (ButtonText.Ignore != null) SetDlgItemText(wParam, ID_BUT_IGNORE, ButtonText.Ignore);
                    if (ButtonText.No != null) SetDlgItemText(wParam, ID_BUT_NO, ButtonText.No);
                    if (ButtonText.OK != null) SetDlgItemText(wParam, ID_BUT_OK, ButtonText.OK);
                    if (ButtonText.Retry != null) SetDlgItemText(wParam, ID_BUT_RETRY, ButtonText.Retry);
                    if (ButtonText.Yes != null) SetDlgItemText(wParam, ID_BUT_YES, ButtonText.Yes);

                    // The hook is removed after the first activation, so later activations on this
                    // thread while the box is open are left as they are.
                    EndHook();
                }
                // The call is always passed on to the next hook and its result returned, so
                // activation continues normally.
                return CallNextHookEx(hHook, nCode, wParam, lParam);
            }

            /// <summary>
            /// フックを終了
            /// </summary>
            private void EndHook()
            {
                // Only a nonzero handle is unhooked and then zeroed, which lets BeginHook,
                // HookProc and the finally blocks all call EndHook without double release.
                if (hHook != IntPtr.Zero)
                {
                    UnhookWindowsHookEx(hHook);
                    hHook = IntPtr.Zero;
                }
            }
        }

        /// <summary>areaが存在しているエリア</summary>
        public enum Area_Kind
        {
            /// <summary>エリアなし</summary>
            None = 0,
            /// <summary>Topエリアあり</summary>
            Top = (1 << 0),
            /// <summary>Bottomエリアあり</summary>
            Bottom = (1 << 1),
            /// <summary>Leftエリアあり</summary>
            Left = (1 << 2),
            /// <summary>Rightエリアあり</summary>
            Right = (1 << 3),
            /// <summary>Allエリアあり</summary>
            All = (Top | Bottom | Left | Right)
        }

        /// <summary>完了時に呼ばれるコールバック</summary>
        /// <param name="sender">イベント引数</param>
        /// <param name="e">イベント等のパラメータ</param>
        public delegate void FinishCallback(object sender, MouseEventArgs e);

        /// <summary>外部プログレスバーを追加する為のメソッドのデリゲートオブジェクト</summary>
        public delegate void SetProgressBar1Callback(ProgressBar_info prog_info);

        /// <summary>拡張情報</summary>
        public class ChangerExtParam
        {
            /// <summary>ドラッグ＆ドロップの移動を有効にしているかどうか</summary>
            public bool drag_move_enable = false;

            /// <summary>ホイールの移動を有効にしているかどうか</summary>
            public bool wheel_enable = false;

            /// <summary>キー移動を有効にしているかどうか</summary>
            public bool key_move_enable = false;

            /// <summary>フレーム変更などの移動の有無</summary>
            public bool move_flg = false;

            /// <summary>完了時に呼ばれるコールバック</summary>
            public FinishCallback finish_callback = null;

            /// <summary>親範囲制限</summary>
            public bool parent_in_range = false;

            /// <summary>まとめて変更する場合の変更比率</summary>
            public int change_ratio = 10;

            /// <summary>動かす距離</summary>
            public int move_count = 1;

            /// <summary>拡張する距離</summary>
            public int expansion_count = 4;
        }

        /// <summary>ドラッグアンドドロップでサイズ変更とかするためのクラス</summary>
        public class DAndDSizeChanger
        {
            /// <summary>マウスを受け取るコントロール</summary>
            private Control mouseListner;

            /// <summary>サイズを変更するコントロール</summary>
            private Control sizeChangeCtrl;

            /// <summary>サイズを変更する領域</summary>
            public Area_Kind sizeChangeArea;

            /// <summary>最後に下げたマウスの位置のサイズ</summary>
            private Size lastMouseDownSize;

            /// <summary>最後に下げたマウスの場所</summary>
            private Point lastMouseDownPoint;

            /// <summary>どの方面でマウスを下げていたかのステータス</summary>
            private Area_Kind status;

            /// <summary>サイズ変更できる領域の幅</summary>
            public int sizeChangeAreaWidth;

            /// <summary>デフォルトのカーソル形状</summary>
            private Cursor defaultCursor;

            /// <summary>リアルタイムで反映するかどうかのフラグ</summary>
            private bool realtime_flg;

            /// <summary>拡張情報</summary>
            public ChangerExtParam ext_param = null;

            /// <summary>一つ前に押したキー</summary>
            private Keys before_down_key = Keys.None;

            /// <summary>リサイズ比</summary>
            public string aspect_str;

            /// <summary>サイズ変更の一度に変更する比率</summary>
            private int size_change_ratio = 1;

            /// <summary>機能有効フラグ</summary>
            public bool enable_flg = true;

            /// <summary>
            /// 基本必要なメソッドを登録するだけ
            /// </summary>
            /// <param name="mouseListner">マウスイベントキャッチターゲットコントロール</param>
            /// <param name="sizeChangeCtrl">サイズ変更対象</param>
            /// <param name="sizeChangeArea">サイズ変更エリア</param>
            /// <param name="sizeChangeAreaWidth">サイズ変更エリア幅</param>
            /// <param name="realtime_flg">リアルタイム反映をするかどうか</param>
            /// <param name="ext_param">拡張パラメタリンク</param>
            public DAndDSizeChanger(Control mouseListner, Control sizeChangeCtrl, Area_Kind sizeChangeArea, int sizeChangeAreaWidth, bool realtime_flg, ChangerExtParam ext_param = null)
            {
                // mouseListner receives the events while sizeChangeCtrl is the one resized or
                // moved; the two can be the same control.
                this.mouseListner = mouseListner;
                this.sizeChangeCtrl = sizeChangeCtrl;
                this.sizeChangeAreaWidth = sizeChangeAreaWidth;
                this.sizeChangeArea = sizeChangeArea;
                this.realtime_flg = realtime_flg;
                // The cursor at construction time is the reference value: handlers restore it and
                // also treat "Cursor equals defaultCursor" as meaning no edge, drag or SizeAll
                // mode is active.
                this.defaultCursor = mouseListner.Cursor;
                this.ext_param = ext_param;

                // Mouse down, move and up are always attached; the wheel and key handlers below
                // depend on ext_param.
                mouseListner.MouseDown += new MouseEventHandler(mouseListner_MouseDown);
                mouseListner.MouseMove += new MouseEventHandler(mouseListner_MouseMove);
                mouseListner.MouseUp += new MouseEventHandler(mouseListner_MouseUp);
                // With no ext_param only edge resizing is available: no drag-move, wheel or
                // keyboard handling.
                if (ext_param != null)
                {
                    if (ext_param.wheel_enable)
                    {
                        // The wheel handler is attached only when ext_param is non-null, which is
                        // why mouseListner_MouseWheel can read ext_param before checking it.
                        mouseListner.MouseWheel += new MouseEventHandler(this.mouseListner_MouseWheel);
                    }
                    // Key handlers are also needed for wheel use, because Ctrl switches into the
                    // SizeAll whole-resize mode and Shift sets size_change_ratio, both of which
                    // the wheel handler reads.
                    if (ext_param.key_move_enable || ext_param.wheel_enable)
                    {
                        mouseListner.KeyDown += new KeyEventHandler(this.mouseListner_KeyDown);
                        mouseListner.KeyUp += new KeyEventHandler(this.mouseListner_KeyUp);
                    }
                }
            }

            /// <summary>カーソルを元に戻す</summary>
            public void cancel()
            {
                // Releases capture and restores the original cursor; status and the stored
                // mouse-down values are left as they were.
                mouseListner.Capture = false;
                mouseListner.Cursor = defaultCursor;
            }

            /// <summary>マウスを押した際に行う処理</summary>
            /// <param name="sender">イベント引数</param>
            /// <param name="e">イベント等のパラメータ</param>
            private void mouseListner_MouseDown(object sender, MouseEventArgs e)
            {
                // When disabled, the handler only releases capture and returns; each other handler
                // in this class starts with the same guard.
                if (!enable_flg)
                {
                    mouseListner.Capture = false;
                    return;
                }

                // Both left and right presses start an operation, but MouseMove applies a live
                // resize only for the left button, so a right-button edge drag is applied once, on
                // release, by MouseUp.
                if ((e.Button == MouseButtons.Left) || (e.Button == MouseButtons.Right))
                {
                    // Point and size are snapshotted here; reflect_proc measures the drag as the
                    // distance from this point and grows Bottom and Right from this size.
                    this.lastMouseDownPoint = e.Location;
                    this.lastMouseDownSize = sizeChangeCtrl.Size;
                    // The status fixed here decides which edges reflect_proc moves for the whole
                    // drag; MouseMove only recomputes a local copy for the cursor shape.
                    this.status = common_form.area_exists((Control)sender, e.Location, sizeChangeAreaWidth, sizeChangeArea);
                    if (this.status != Area_Kind.None)
                    {
                        //Capture指定をしないとマウスが少しでも早く動くとカーソルが変わっちゃいます
                        mouseListner.Capture = true;
                        // With diagonal_flg false only opposite-edge overlaps are resolved (for a
                        // control narrower than twice the edge width), so a corner keeps both
                        // flags and resizes diagonally.
                        common_form.area_correct((Control)sender, e.Location, ref this.status, false);
                    }
                    else if ((this.ext_param != null) && (this.ext_param.drag_move_enable))
                    {
                        // The Hand cursor is the drag-move marker; MouseMove and MouseUp test for
                        // it rather than keeping a separate flag.
                        this.mouseListner.Cursor = Cursors.Hand;
                        // In drag mode the point is kept in parent coordinates, because the
                        // control moves under the pointer and its own coordinates would shift with
                        // each step.
                        this.lastMouseDownPoint = common_form.get_parent_pos(e.Location, this.mouseListner);
                    }
                }
            }

            /// <summary>マウスを動かした際に行う処理</summary>
            /// <param name="sender">イベント引数</param>
            /// <param name="e">イベント等のパラメータ</param>
            private void mouseListner_MouseMove(object sender, MouseEventArgs e)
            {
                if (!enable_flg)
                {
                    mouseListner.Capture = false;
                    return;
                }

                // Drag-move is active only while the cursor is still Hand, which MouseDown set and
                // MouseUp restores.
                if ((mouseListner.Cursor == Cursors.Hand) && (ext_param != null) && (ext_param.drag_move_enable))
                {
                    if (e.Button == MouseButtons.Left)
                    {
                        // Moves by the difference between the previous and current parent
                        // positions and then stores the current one, so each event moves
                        // incrementally; from (100,50) to (104,48) the control moves 4 right and 2
                        // up.
                        Point pos = common_form.get_parent_pos(e.Location, mouseListner);
                        common_form.control_move(sizeChangeCtrl, lastMouseDownPoint, pos, ext_param.parent_in_range);
                        lastMouseDownPoint = pos;
                    }
                }
                else
                {
                    // Diagonal combinations are tested first because a corner also satisfies the
                    // single-edge tests below; for example Top|Left gives SizeNWSE rather than
                    // SizeNS.
                    Area_Kind status = common_form.area_exists((Control)sender, e.Location, sizeChangeAreaWidth, sizeChangeArea);
                    //対角線位置
                    if
                    (
                        ((status & (Area_Kind.Top | Area_Kind.Left)) == (Area_Kind.Top | Area_Kind.Left)) ||
                        ((status & (Area_Kind.Bottom | Area_Kind.Right)) == (Area_Kind.Bottom | Area_Kind.Right))
                    )
                    {
                        mouseListner.Cursor = Cursors.SizeNWSE;
                    }
                    else if
                    (
                        ((status & (Area_Kind.Top | Area_Kind.Right)) == (Area_Kind.Top | Area_Kind.Right)) ||
                        ((status & (Area_Kind.Bottom | Area_Kind.Left)) == (Area_Kind.Bottom | Area_Kind.Left))
                    )
                    {
                        mouseListner.Cursor = Cursors.SizeNESW;
                    }
                    else if ((status & Area_Kind.Top) == Area_Kind.Top || (status & Area_Kind.Bottom) == Area_Kind.Bottom)
                    {
                        mouseListner.Cursor = Cursors.SizeNS;
                    }
                    else if ((status & Area_Kind.Left) == Area_Kind.Left || (status & Area_Kind.Right) == Area_Kind.Right)
                    {
                        mouseListner.Cursor = Cursors.SizeWE;
                    }
                    else if (mouseListner.Capture == false)
                    {
                        // The default cursor is restored only when not captured, so the resize
                        // cursor stays during a drag even if the pointer leaves the edge band.
                        mouseListner.Cursor = defaultCursor;
                    }

                    //こちらはつかむ処理をしている時だけ
                    if ((mouseListner.Capture == true) && (realtime_flg) && (e.Button == MouseButtons.Left))
                    {
                        // Live resizing needs capture (an edge was hit on MouseDown), realtime_flg
                        // and the left button; otherwise MouseUp applies the change once.
                        reflect_proc(e);
                    }
                }
            }

            /// <summary>リアルタイムでサイズ変更を反映する場合の処理</summary>
            /// <param name="e">イベント等のパラメータ</param>
            private void reflect_proc(MouseEventArgs e)
            {
                // width and height are drag deltas in listener coordinates measured from the
                // mouse-down point, not new sizes.
                int width = e.X - this.lastMouseDownPoint.X;
                int height = e.Y - this.lastMouseDownPoint.Y;

                if (this.ext_param != null)
                {
                    //範囲制限
                    if (ext_param.parent_in_range)
                    {
                        if ((status & Area_Kind.Left) == Area_Kind.Left)
                        {
                            // Left edge: the new left may not go below 0, nor closer than
                            // sizeChangeAreaWidth to the right edge; with Left 10, Right 110 and
                            // width 6 a delta of 120 is cut to 94, leaving a width of 6.
                            if ((sizeChangeCtrl.Left + width) < 0)
                            {
                                width = -sizeChangeCtrl.Left;
                            }
                            else if ((sizeChangeCtrl.Left + width) > (sizeChangeCtrl.Right - sizeChangeAreaWidth))
                            {
                                width = (sizeChangeCtrl.Right - sizeChangeCtrl.Left) - sizeChangeAreaWidth;
                            }
                        }
                        if ((status & Area_Kind.Right) == Area_Kind.Right)
                        {
                            // Right edge, measured against the mouse-down width: with parent width
                            // 300, Left 50, starting width 200 and delta 80, 330 exceeds 300 so
                            // the delta becomes 50 and the width 250; the else branch keeps the
                            // width at least sizeChangeAreaWidth.
                            if (sizeChangeCtrl.Parent.ClientSize.Width < (sizeChangeCtrl.Left + this.lastMouseDownSize.Width + width))
                            {
                                width = (sizeChangeCtrl.Parent.ClientSize.Width - sizeChangeCtrl.Left) - this.lastMouseDownSize.Width;
                            }
                            else if (sizeChangeAreaWidth > (this.lastMouseDownSize.Width + width))
                            {
                                width = sizeChangeAreaWidth - this.lastMouseDownSize.Width;
                            }
                        }
                        if ((status & Area_Kind.Top) == Area_Kind.Top)
                        {
                            // Top edge uses the same rules as Left, in the vertical direction.
                            if ((sizeChangeCtrl.Top + height) < 0)
                            {
                                height = -sizeChangeCtrl.Top;
                            }
                            else if ((sizeChangeCtrl.Top + height) > (sizeChangeCtrl.Bottom - sizeChangeAreaWidth))
                            {
                                height = (sizeChangeCtrl.Bottom - sizeChangeCtrl.Top) - sizeChangeAreaWidth;
                            }
                        }
                        if ((status & Area_Kind.Bottom) == Area_Kind.Bottom)
                        {
                            // Bottom edge uses the same rules as Right, against the parent's
                            // client height and the mouse-down height.
                            if (sizeChangeCtrl.Parent.ClientSize.Height < (sizeChangeCtrl.Top + this.lastMouseDownSize.Height + height))
                            {
                                height = (sizeChangeCtrl.Parent.ClientSize.Height - sizeChangeCtrl.Top) - this.lastMouseDownSize.Height;
                            }
                            else if (sizeChangeAreaWidth > (this.lastMouseDownSize.Height + height))
                            {
                                height = sizeChangeAreaWidth - this.lastMouseDownSize.Height;
                            }
                        }
                    }
                }

                if ((status & Area_Kind.Top) == Area_Kind.Top)
                {
                    // Top is moved by the height actually applied (old minus new Height), not by
                    // the delta, so the bottom edge stays put even if the control adjusts the
                    // height it is given.
                    int temp = sizeChangeCtrl.Height;
                    sizeChangeCtrl.Height -= height;
                    sizeChangeCtrl.Top += temp - sizeChangeCtrl.Height;
                }
                if ((status & Area_Kind.Bottom) == Area_Kind.Bottom)
                {
                    // Bottom and Right are set absolutely from the mouse-down size plus the delta,
                    // so repeated calls during one drag do not accumulate.
                    sizeChangeCtrl.Height = this.lastMouseDownSize.Height + height;
                }
                if ((status & Area_Kind.Left) == Area_Kind.Left)
                {
                    // Left mirrors Top: Width shrinks by the delta and Left moves by the width
                    // actually removed, keeping the right edge fixed.
                    int temp = sizeChangeCtrl.Width;
                    sizeChangeCtrl.Width -= width;
                    sizeChangeCtrl.Left += temp - sizeChangeCtrl.Width;
                }
                if ((status & Area_Kind.Right) == Area_Kind.Right)
                {
                    sizeChangeCtrl.Width = this.lastMouseDownSize.Width + width;
                }
                //更新才入れよう
                sizeChangeCtrl.Update();
                sizeChangeCtrl.Parent.Update();
            }

            /// <summary>マウスを上げた際に行う処理</summary>
            /// <param name="sender">イベント引数</param>
            /// <param name="e">イベント等のパラメータ</param>
            private void mouseListner_MouseUp(object sender, MouseEventArgs e)
            {
                if (!enable_flg)
                {
                    mouseListner.Capture = false;
                    return;
                }

                // End of a drag-move: the cursor returns to default, which also ends the Hand
                // marker, a final step is applied, and the stored point is cleared.
                if ((mouseListner.Cursor == Cursors.Hand) && (ext_param != null) && (ext_param.drag_move_enable))
                {
                    mouseListner.Cursor = defaultCursor;
                    Point pos = common_form.get_parent_pos(e.Location, mouseListner);
                    common_form.control_move(sizeChangeCtrl, lastMouseDownPoint, pos, ext_param.parent_in_range);
                    this.lastMouseDownPoint = Point.Empty;
                }
                else if (mouseListner.Capture)
                {
                    // Capture is true only if MouseDown hit an edge, so this applies the resize
                    // for both live and deferred modes; in live mode it repeats the last step.
                    reflect_proc(e);

                    //完了時に呼ばれるコールバック
                    if ((this.ext_param != null) && (this.ext_param.finish_callback != null))
                    {
                        // The callback runs only after an edge resize, not after a drag-move.
                        this.ext_param.finish_callback(sender, e);
                    }
                }
                // Capture is released on every button release, whichever branch ran.
                mouseListner.Capture = false;
            }

            /// <summary>リサイズ処理</summary>
            /// <param name="sender">イベント引数</param>
            /// <param name="e">イベント等のパラメータ</param>
            private void mouseListner_MouseWheel(object sender, MouseEventArgs e)
            {
                if (!enable_flg)
                {
                    mouseListner.Capture = false;
                    return;
                }

                // Step size in pixels: with the defaults expansion_count 4 and size_change_ratio 1
                // it is 4, and while Shift is held (ratio 10 by default) it is 40.
                int change_count = this.ext_param.expansion_count * this.size_change_ratio;

                // -1 marks a dimension not chosen for change; later code fills it from the current
                // size or lets auto_size_and_pos_change keep it.
                int w = -1, h = -1;

                // 0なんて無いと思ってたけど有ったら無視
                if (e.Delta == 0)
                {
                    return;
                }

                // The wheel acts only when the cursor is not the default, i.e. while over an edge
                // band or in the Ctrl SizeAll mode.
                if ((mouseListner.Cursor != defaultCursor) && (this.ext_param != null) && (this.ext_param.wheel_enable))
                {
                    // SizeAll mode resizes the whole control while keeping its proportions; wheel
                    // up grows and wheel down shrinks.
                    if (mouseListner.Cursor == Cursors.SizeAll)
                    {
                        if (e.Delta > 0)
                        {
                            change_count *= 1;
                        }
                        else if (e.Delta < 0)
                        {
                            change_count *= -1;
                        }

                        // The step goes to the longer side and the other side is derived from the
                        // current ratio; for 200x100 and +4, w becomes 204 and h rounds
                        // 204*100/200 to 102.
                        if (sizeChangeCtrl.Width > sizeChangeCtrl.Height)
                        {
                            w = sizeChangeCtrl.Width + change_count;
                        }
                        else
                        {
                            h = sizeChangeCtrl.Height + change_count;
                        }
                        if ((w != -1) || (h != -1))
                        {
                            if (w != -1)
                            {
                                h = (int)Math.Round((double)w * sizeChangeCtrl.Height / sizeChangeCtrl.Width, 0, MidpointRounding.AwayFromZero);
                            }
                            else
                            {
                                w = (int)Math.Round((double)h * sizeChangeCtrl.Width / sizeChangeCtrl.Height, 0, MidpointRounding.AwayFromZero);
                            }
                            if (this.ext_param.parent_in_range == true)
                            {
                                // Passing int.MinValue for both positions makes
                                // auto_size_and_pos_change keep the control centred as it grows,
                                // and size_correct_flg lets it shrink the size proportionally to
                                // fit the parent.
                                common_form.auto_size_and_pos_change(sizeChangeCtrl, w, h, int.MinValue, int.MinValue, true);
                            }
                            else
                            {
                                // Without the parent limit the new size is set directly and the
                                // top-left corner stays where it was.
                                sizeChangeCtrl.Size = new Size(w, h);
                            }
                        }
                    }
                    else
                    {
                        // Edge mode recomputes the zone from the current pointer; the status
                        // stored on MouseDown is not used here.
                        Area_Kind status = common_form.area_exists((Control)sender, e.Location, sizeChangeAreaWidth, sizeChangeArea);
                        if (status != Area_Kind.None)
                        {
                            // 位置調整用
                            int x = int.MinValue, y = int.MinValue;
                            // 削除する位置違う時のフラグ
                            bool xch = false, ych = false;

                            // 変更前位置取得
                            Point bp = sizeChangeCtrl.Location;
                            // 変更前サイズ取得
                            Size bs = sizeChangeCtrl.Size;
                            //取得
                            Point m = sizeChangeCtrl.PointToScreen(e.Location);

                            //対角線位置
                            if ((status & (Area_Kind.Top | Area_Kind.Left)) == (Area_Kind.Top | Area_Kind.Left))
                            {
                                // Top-left corner: wheel up grows both dimensions by the step, and
                                // both left and top move so the bottom-right corner stays.
                                if (e.Delta < 0)
                                {
                                    change_count *= -1;
                                }
                                w = sizeChangeCtrl.Width + change_count;
                                h = sizeChangeCtrl.Height + change_count;
                                //其々値有り
                                xch = true;
                                ych = true;
                            }
                            else if ((status & (Area_Kind.Bottom | Area_Kind.Right)) == (Area_Kind.Bottom | Area_Kind.Right))
                            {
                                // Bottom-right corner: the sign is reversed, so wheel up shrinks
                                // both dimensions, and the top-left position is kept.
                                if (e.Delta > 0)
                                {
                                    change_count *= -1;
                                }
                                w = sizeChangeCtrl.Width + change_count;
                                h = sizeChangeCtrl.Height + change_count;
                                x = sizeChangeCtrl.Location.X;
                                y = sizeChangeCtrl.Location.Y;
                            }
                            else if ((status & (Area_Kind.Top | Area_Kind.Right)) == (Area_Kind.Top | Area_Kind.Right))
                            {
                                // Top-right corner: wheel up grows both dimensions, x is kept and
                                // y is derived so the bottom edge stays.
                                if (e.Delta < 0)
                                {
                                    change_count *= -1;
                                }
                                w = sizeChangeCtrl.Width + change_count;
                                h = sizeChangeCtrl.Height + change_count;
                                x = sizeChangeCtrl.Location.X;
                                // Xだけ設定
                                ych = true;
                            }
                            else if ((status & (Area_Kind.Bottom | Area_Kind.Left)) == (Area_Kind.Bottom | Area_Kind.Left))
                            {
                                // Bottom-left corner: wheel up shrinks both dimensions, y is kept
                                // and x is derived so the right edge stays.
                                if (e.Delta > 0)
                                {
                                    change_count *= -1;
                                }
                                w = sizeChangeCtrl.Width + change_count;
                                h = sizeChangeCtrl.Height + change_count;
                                y = sizeChangeCtrl.Location.Y;
                                // Yだけ設定
                                xch = true;
                            }
                            else if ((status & Area_Kind.Top) == Area_Kind.Top)
                            {
                                // Single edges: Top, Left and Right grow on wheel up while Bottom
                                // shrinks, and only the matching dimension changes.
                                if (e.Delta < 0)
                                {
                                    change_count *= -1;
                                }
                                h = sizeChangeCtrl.Height + change_count;
                                ych = true;
                            }
                            else if ((status & Area_Kind.Bottom) == Area_Kind.Bottom)
                            {
                                if (e.Delta > 0)
                                {
                                    change_count *= -1;
                                }
                                h = sizeChangeCtrl.Height + change_count;
                                y = sizeChangeCtrl.Location.Y;
                            }
                            else if ((status & Area_Kind.Left) == Area_Kind.Left)
                            {
                                if (e.Delta < 0)
                                {
                                    change_count *= -1;
                                }
                                w = sizeChangeCtrl.Width + change_count;
                                xch = true;
                            }
                            else if ((status & Area_Kind.Right) == Area_Kind.Right)
                            {
                                if (e.Delta < 0)
                                {
                                    change_count *= -1;
                                }
                                w = sizeChangeCtrl.Width + change_count;
                                x = sizeChangeCtrl.Location.X;
                            }

                            if (xch == true)
                            {
                                // Keeps the right edge fixed: with X 50, Width 100 and new w 104,
                                // x becomes 46.
                                x = sizeChangeCtrl.Location.X + sizeChangeCtrl.Width - w;
                            }
                            if (ych == true)
                            {
                                // Keeps the bottom edge fixed in the same way; when h is still -1
                                // this branch is not reached because ych is only set where h is
                                // assigned.
                                y = sizeChangeCtrl.Location.Y + sizeChangeCtrl.Height - h;
                            }

                            // With the parent limit, auto_size_and_pos_change treats w or h of -1
                            // as the current size and a MinValue position as centred.
                            if (this.ext_param.parent_in_range == true)
                            {
                                // move_flg inverts which axes get correct_move; those flags only
                                // matter when the size had to be shrunk to fit, where they shift
                                // the position by the amount removed.
                                if ((this.ext_param != null) && (ext_param.move_flg))
                                {
                                    common_form.auto_size_and_pos_change(sizeChangeCtrl, w, h, x, y, true, !xch, !ych);
                                }
                                else
                                {
                                    common_form.auto_size_and_pos_change(sizeChangeCtrl, w, h, x, y, true, xch, ych);
                                }
                            }
                            else
                            {
                                // Without the parent limit every unset value is filled from the
                                // current geometry before size and location are applied.
                                if (w == -1)
                                { w = sizeChangeCtrl.Width; }
                                if (h == -1)
                                { h = sizeChangeCtrl.Height; }
                                if (x == int.MinValue)
                                { x = sizeChangeCtrl.Location.X; }
                                if (y == int.MinValue)
                                { y = sizeChangeCtrl.Location.Y; }

                                sizeChangeCtrl.Size = new Size(w, h);
                                sizeChangeCtrl.Location = new Point(x, y);
                            }

                            // When the resized control also receives the mouse, the cursor is
                            // moved with the edge so it stays over the band being wheeled.
                            if (sizeChangeCtrl == mouseListner)
                            {
                                int mx = m.X, my = m.Y;

                                if (xch == true)
                                {
                                    // For a moving left edge the cursor shifts by how far
                                    // Location.X changed; shrinking from the left by 4 moves it 4
                                    // right.
                                    mx -= bp.X - sizeChangeCtrl.Location.X;
                                }
                                else
                                if (x != -1)
                                {
                                    // Otherwise the cursor follows the right edge: with bp.X 50,
                                    // old width 100 and new width 104 at X 50, mx increases by 4.
                                    mx -= (bp.X + bs.Width) - (sizeChangeCtrl.Location.X + sizeChangeCtrl.Width);
                                }


                                if (ych == true)
                                {
                                    // The vertical adjustment mirrors the horizontal one for the
                                    // top and bottom edges.
                                    my -= bp.Y - sizeChangeCtrl.Location.Y;
                                }
                                else
                                if (y != -1)
                                {
                                    my -= (bp.Y + bs.Height) - (sizeChangeCtrl.Location.Y + sizeChangeCtrl.Height);
                                }
                                // Cursor.Position takes screen coordinates, matching m taken from
                                // PointToScreen.
                                Cursor.Position = new Point(mx, my);
                            }
                        }
                    }
                }
            }

            /// <summary>キー押し始め時に呼ぶコールバック</summary>
            /// <param name="sender">イベント引数</param>
            /// <param name="e">イベント等のパラメータ</param>
            public void mouseListner_KeyDown(object sender, KeyEventArgs e)
            {
                if (!enable_flg)
                {
                    mouseListner.Capture = false;
                    return;
                }

                // A bare Shift press reuses the last arrow key, so pressing Shift while an arrow
                // is held repeats that arrow's move at the Shift step.
                Keys down_button;

                if (e.KeyCode == Keys.ShiftKey)
                {
                    down_button = before_down_key;
                }
                else
                {
                    down_button = e.KeyCode;
                }

                //まとめてサイズ変更する場合
                if (e.Shift)
                {
                    size_change_ratio = this.ext_param.change_ratio;
                }
                else
                {
                    size_change_ratio = 1;
                }

                // 全体変更準備
                if (e.Control)
                {
                    if ((this.ext_param != null) && (this.ext_param.wheel_enable == true))
                    {
                        if (mouseListner.Cursor == defaultCursor)
                        {
                            mouseListner.Cursor = Cursors.SizeAll;
                        }
                    }
                }
                else
                {
                    if (mouseListner.Cursor == Cursors.SizeAll)
                    {
                        mouseListner.Cursor = defaultCursor;
                    }
                }

                // Arrow keys move by size_change_ratio pixels, so 1 normally and change_ratio
                // while Shift is down.
                int change_count = size_change_ratio;

                switch (down_button)
                {
                    //上を押した場合
                    case Keys.Up:
                        if ((this.ext_param != null) && (this.ext_param.key_move_enable == true))
                        {
                            // control_move moves by dest minus src, so (0,n) to (0,0) moves up by
                            // n; the other arrows swap or rotate the points the same way.
                            Point point_1_up = new Point(0, +change_count);
                            Point point_2_up = new Point(0, 0);
                            common_form.control_move(sizeChangeCtrl, point_1_up, point_2_up, ext_param.parent_in_range);
                            // The arrow is remembered only when a move actually happened, for the
                            // Shift repeat above; KeyUp of any arrow clears it.
                            this.before_down_key = down_button;
                        }
                        break;
                    //下を押した場合
                    case Keys.Down:
                        if ((this.ext_param != null) && (this.ext_param.key_move_enable == true))
                        {
                            Point point_1_down = new Point(0, 0);
                            Point point_2_down = new Point(0, +change_count);
                            common_form.control_move(sizeChangeCtrl, point_1_down, point_2_down, ext_param.parent_in_range);
                            this.before_down_key = down_button;
                        }
                        break;
                    //左を押した
                    case Keys.Left:
                        if ((this.ext_param != null) && (this.ext_param.key_move_enable == true))
                        {
                            Point point_1_left = new Point(+change_count, 0);
                            Point point_2_left = new Point(0, 0);
                            common_form.control_move(sizeChangeCtrl, point_1_left, point_2_left, ext_param.parent_in_range);
                            this.before_down_key = down_button;
                        }
                        break;
                    case Keys.Right:
                        if ((this.ext_param != null) && (this.ext_param.key_move_enable == true))
                        {
                            Point point_1_right = new Point(0, 0);
                            Point point_2_right = new Point(+change_count, 0);
                            common_form.control_move(sizeChangeCtrl, point_1_right, point_2_right, ext_param.parent_in_range);
                            this.before_down_key = down_button;
                        }
                        break;
                    case Keys.ShiftKey:
                        size_change_ratio = this.ext_param.change_ratio;
                        break;
                    case Keys.ControlKey:
                        // Ctrl alone follows the same rule as the e.Control block: enter SizeAll
                        // only from the default cursor and only when the wheel is enabled.
                        if ((this.ext_param != null) && (this.ext_param.wheel_enable == true))
                        {
                            if (mouseListner.Cursor == defaultCursor)
                            {
                                mouseListner.Cursor = Cursors.SizeAll;
                            }
                        }
                        break;
                }
            }

            /// <summary>キー押し終わった時に呼ぶコールバック</summary>
            /// <param name="sender">イベント引数</param>
            /// <param name="e">イベント等のパラメータ</param>
            public void mouseListner_KeyUp(object sender, KeyEventArgs e)
            {
                if (!enable_flg)
                {
                    mouseListner.Capture = false;
                    return;
                }

                switch (e.KeyCode)
                {
                    case Keys.Left:
                    case Keys.Right:
                    case Keys.Up:
                    case Keys.Down:
                        // Releasing any arrow forgets the remembered key, so a later bare Shift
                        // press does not move the control.
                        before_down_key = Keys.None;
                        break;
                    case Keys.ShiftKey:
                        // Releasing Shift returns the step to 1 for both wheel and arrows.
                        size_change_ratio = 1;
                        break;
                    case Keys.ControlKey:
                        if (mouseListner.Cursor == Cursors.SizeAll)
                        {
                            // Leaving SizeAll sets the cursor to null rather than back to
                            // defaultCursor.
                            mouseListner.Cursor = null;
                        }
                        break;
                }

                // Also leaves SizeAll when another key is released with Ctrl no longer held, in
                // case the Ctrl release itself was not seen.
                if (!e.Control)
                {
                    if (mouseListner.Cursor == Cursors.SizeAll)
                    {
                        mouseListner.Cursor = null;
                    }
                }

                // Likewise resets the step when any key is released without Shift held.
                if (!e.Shift)
                {
                    size_change_ratio = 1;
                }
            }
        }

        /// <summary>スクロールバーが表示されているかどうかを判定する</summary>
        /// <param name="cnt">出力対象のコントロール</param>
        /// <param name="horizontal_flg">trueの場合は横を見る（縦の場合はfalseを指定）</param>
        /// <returns>trueの場合は表示を有効にしているスクロールバー、falseは無し</returns>
        public static bool scroll_bar_exist(Control cnt, bool horizontal_flg)
        {
            bool exist_flg = false;

            //水平
            if (horizontal_flg)
            {
                // A bar is judged visible when the outer size exceeds the client size by more than
                // the bar thickness; with height 120, client 100 and a 17-pixel bar, 120 > 117 is
                // true, while a 4-pixel border alone gives false.
                if (cnt.Height > (cnt.ClientSize.Height + SystemInformation.HorizontalScrollBarHeight))
                {
                    exist_flg = true;
                }
            }
            else
            {
                if (cnt.Width > (cnt.ClientSize.Width + SystemInformation.VerticalScrollBarWidth))
                {
                    exist_flg = true;
                }
            }

            return exist_flg;
        }

        /// <summary>マウスの位置からマウスイベント用の位置が対象コントロールのどこにあるかを調べる</summary>
        /// <param name="cnt">対象のコントロール</param>
        /// <param name="point">マウスの位置情報</param>
        /// <param name="check_area_size">チェックする量</param>
        /// <param name="area_kind">チェックするエリアの方向</param>
        /// <returns>対象コントロールのどこにあるかの位置情報</returns>
        public static Area_Kind area_exists(Control cnt, Point point, int check_area_size, Area_Kind area_kind)
        {
            // Each enabled side is tested on its own, so a point in a corner, or in a control
            // narrower than two bands, returns several flags together.
            Area_Kind status = Area_Kind.None;
            //上が有効
            if ((area_kind & Area_Kind.Top) == Area_Kind.Top)
            {
                Rectangle rectangle_f;
                int list_h = 0;
                //リストビューだったら
                if (cnt.GetType() == typeof(ListView))
                {
                    ListView lv = (ListView)cnt;
                    //リストビューで詳細表示の場合はヘッダ部を加味する。
                    if (lv.View == View.Details)
                    {
                        if (lv.Items.Count > 0)
                        {
                            // In Details view the first row's height is used as the header height;
                            // with no rows 17 pixels is assumed.
                            list_h = lv.GetItemRect(0).Height;
                        }
                        else
                        {
                            list_h = 17;
                        }
                    }
                }
                //けっこう悩んだんだけど、リストビューだとClientSize使っても、鉛筆アイコン等が表示されてチェックされる位置が変わってしまう。
                //しょうがないからプロパティで取得できたヘッダ高さを足して、ずれないようにする
                rectangle_f = new Rectangle(0, list_h, cnt.ClientSize.Width, check_area_size + list_h);
                if (rectangle_f.Contains(point) == true)
                {
                    status |= Area_Kind.Top;
                }
            }
            //下が有効
            if ((area_kind & Area_Kind.Bottom) == Area_Kind.Bottom)
            {
                //下の場所を調べる場合は位置調整
                int bott = cnt.ClientSize.Height - check_area_size;
                if (bott < 0)
                {
                    bott = 0;
                }
                Rectangle rectangle_f = new Rectangle(0, bott, cnt.ClientSize.Width, cnt.ClientSize.Height);
                if (rectangle_f.Contains(point) == true)
                {
                    status |= Area_Kind.Bottom;
                }
            }
            //左が有効
            if ((area_kind & Area_Kind.Left) == Area_Kind.Left)
            {
                // The left band covers x from 0 to check_area_size - 1; negative x from a captured
                // pointer falls outside it.
                Rectangle rectangle_f = new Rectangle(0, 0, check_area_size, cnt.ClientSize.Height);
                if (rectangle_f.Contains(point) == true)
                {
                    status |= Area_Kind.Left;
                }
            }
            //右が有効
            if ((area_kind & Area_Kind.Right) == Area_Kind.Right)
            {
                //右の場所を調べる場合は位置調整
                int right = cnt.ClientSize.Width - check_area_size;
                if (right < 0)
                {
                    right = 0;
                }
                Rectangle rectangle_f = new Rectangle(right, 0, cnt.ClientSize.Width, cnt.ClientSize.Height);
                if (rectangle_f.Contains(point) == true)
                {
                    status |= Area_Kind.Right;
                }
            }
            return status;
        }

        /// <summary>area_existsの調整、例えばTopとBottomが両方有なら中央値から片方ズラす、左右も同様</summary>
        /// <param name="cnt">対象のコントロール</param>
        /// <param name="point">マウスの位置情報</param>
        /// <param name="status">ステータス位置が渡され処理後の値が返る</param>
        /// <param name="diagonal_flg">斜め方向を調整</param>
        public static void area_correct(Control cnt, Point point, ref Area_Kind status, bool diagonal_flg = false)
        {
            //LeftとRightが両方ならどっちが近いか
            if (((status & Area_Kind.Left) == Area_Kind.Left) && ((status & Area_Kind.Right) == Area_Kind.Right))
            {
                // When both Left and Right are set the nearer side wins, measured on the outer
                // width; at width 10, x 3 gives 3 < 7 so Right is cleared. The XOR only clears a
                // flag already known to be set.
                if (point.X < (cnt.Size.Width - point.X))
                {
                    status ^= Area_Kind.Right;
                }
                else
                {
                    status ^= Area_Kind.Left;
                }
            }
            //TopとBottomが両方ならどっちが近いか
            if (((status & Area_Kind.Top) == Area_Kind.Top) && ((status & Area_Kind.Bottom) == Area_Kind.Bottom))
            {
                // Top and Bottom are resolved the same way on the outer height.
                if (point.Y < (cnt.Size.Height - point.Y))
                {
                    status ^= Area_Kind.Bottom;
                }
                else
                {
                    status ^= Area_Kind.Top;
                }
            }
            // With diagonal_flg a corner is reduced to its nearer single edge; DAndDSizeChanger
            // passes false, keeping corners diagonal.
            if (diagonal_flg)
            {
                if ((status & (Area_Kind.Left | Area_Kind.Top)) == (Area_Kind.Left | Area_Kind.Top))
                {
                    // Top-left: distances to left and top are x and y; at (2,5) the left is
                    // nearer, so Top is cleared.
                    if (point.X < point.Y)
                    {
                        status ^= Area_Kind.Top;
                    }
                    else
                    {
                        status ^= Area_Kind.Left;
                    }
                }
                else if ((status & (Area_Kind.Right | Area_Kind.Bottom)) == (Area_Kind.Right | Area_Kind.Bottom))
                {
                    // Bottom-right: compares distances to the right and bottom edges; a nearer
                    // right edge clears Bottom.
                    if ((cnt.Size.Width - point.X) < (cnt.Size.Height - point.Y))
                    {
                        status ^= Area_Kind.Bottom;
                    }
                    else
                    {
                        status ^= Area_Kind.Right;
                    }
                }
                else if ((status & (Area_Kind.Top | Area_Kind.Right)) == (Area_Kind.Top | Area_Kind.Right))
                {
                    // Top-right: distance to the right against y; a nearer right edge clears Top.
                    if ((cnt.Size.Width - point.X) < (point.Y))
                    {
                        status ^= Area_Kind.Top;
                    }
                    else
                    {
                        status ^= Area_Kind.Right;
                    }
                }
                else if ((status & (Area_Kind.Left | Area_Kind.Bottom)) == (Area_Kind.Left | Area_Kind.Bottom))
                {
                    // Bottom-left: x against distance to the bottom; a nearer left edge clears
                    // Bottom.
                    if (point.X < (cnt.Size.Height - point.Y))
                    {
                        status ^= Area_Kind.Bottom;
                    }
                    else
                    {
                        status ^= Area_Kind.Left;
                    }
                }
            }
        }

        /// <summary>テキストボックスの数値を初期化する</summary>
        /// <param name="t_box">対象のテキストボックス</param>
        /// <param name="init_value">入っていない場合の初期値</param>
        /// <returns>現在値</returns>
        public static int init_textBox_value(TextBox t_box, int init_value)
        {
            int value = init_value;

            // An empty box is filled with init_value and that value is returned.
            if (t_box.Text == string.Empty)
            {
                t_box.Text = init_value.ToString();
            }
            else
            {
                try
                {
                    // Any parse failure, including text such as "abc" or a number beyond int
                    // range, rewrites the box with init_value and returns init_value.
                    value = int.Parse(t_box.Text);
                }
                catch
                {
                    t_box.Text = init_value.ToString();
                }
            }
            return value;
        }

        /// <summary>リストボックス内の現在選択中の項目を上に移動する</summary>
        /// <param name="l_box">移動対象リストボックス</param>
        /// <returns>trueの場合上移動を実施、falseは未実施</returns>
        public static bool listBox_order_up(ListBox l_box)
        {
            bool ret = false;
            int index = l_box.SelectedIndex;

            // index > 0 excludes both no selection (-1) and the first item.
            if (index > 0)
            {
                // The item is reinserted as its ToString text, so a non-string item comes back as
                // a string.
                string select_item_name = l_box.Items[index].ToString();
                l_box.Items.RemoveAt(index);
                l_box.Items.Insert(index - 1, select_item_name);
                // Reselecting the moved item lets repeated calls keep moving the same entry.
                l_box.SelectedIndex = index - 1;
                ret = true;
            }

            return ret;
        }

        /// <summary>リストボックス内の現在選択中の項目を下に移動する</summary>
        /// <param name="l_box">移動対象リストボックス</param>
        /// <returns>trueの場合下移動を実施、falseは未実施</returns>
        public static bool listBox_order_down(ListBox l_box)
        {
            bool ret = false;
            int index = l_box.SelectedIndex;

            // Requires a selection that is not the last item.
            if ((index >= 0) && ((index + 1) < l_box.Items.Count))
            {
                string select_item_name = l_box.Items[index].ToString();
                l_box.Items.RemoveAt(index);
                l_box.Items.Insert(index + 1, select_item_name);
                l_box.SelectedIndex = index + 1;
                ret = true;
            }

            return ret;
        }

        /// <summary>リストボックス内に項目を登録する</summary>
        /// <param name="l_box">対象のリストボックス</param>
        /// <param name="add_item">登録する項目（重複は自動で省く）</param>
        /// <returns>false は登録なし、trueの場合項目を登録した</returns>
        public static bool listBox_item_add(ListBox l_box, string add_item)
        { return listBox_item_add(l_box, add_item, false); }

        /// <summary>リストボックス内に項目を登録する</summary>
        /// <param name="l_box">対象のリストボックス</param>
        /// <param name="add_item">登録する項目（重複は自動で省く）</param>
        /// <param name="check_flg">チェック付き編集の場合にチェック付与をするかどうかのフラグ（falseで対応しないリストボックスの場合は機能しない）</param>
        /// <returns>false は登録なし、trueの場合項目を登録した</returns>
        public static bool listBox_item_add(ListBox l_box, string add_item, bool check_flg)
        {
            foreach (object o in l_box.Items)
            {
                // Duplicates are matched without regard to case; items are cast to string, so
                // every existing item must be a string.
                if (((string)o).ToLower() == add_item.ToLower())
                {
                    return false;
                }
            }

            l_box.Items.Add(add_item);
            // The new item becomes the only selected one, leaving the list scrolled to it.
            l_box.SelectedIndices.Clear();
            int last = l_box.Items.Count - 1;
            l_box.SetSelected(last, true);

            // チェックボックス付きの場合
            if (check_flg && (l_box.GetType() == typeof(CheckedListBox)))
            {
                ((CheckedListBox)l_box).SetItemChecked(last, true);
            }

            return true;
        }

        /// <summary>リストボックス内の選択中項目を削除する</summary>
        /// <param name="l_box">対象のリストボックス</param>
        /// <returns>false は登録なし、trueの場合項目を削除した</returns>
        public static bool listBox_item_delete(ListBox l_box)
        {
            bool ret = false;

            // Removes the lowest selected index each pass until nothing stays selected; returns
            // true if at least one item was removed.
            while (l_box.SelectedItems.Count > 0)
            {
                int index = l_box.SelectedIndex;
                l_box.Items.RemoveAt(index);
                ret = true;
            }

            return ret;
        }

        /// <summary>リストボックス内の全アイテムを返す</summary>
        /// <param name="l_box">対象のリストボックス</param>
        /// <returns>リスト化したリストボックスアイテム、項目が無い場合は登録無し</returns>
        public static List<string> listBox_list_get(ListBox l_box)
        { return listBox_list_get(l_box, false); }

        /// <summary>リストボックス内の全アイテムを返す</summary>
        /// <param name="l_box">対象のリストボックス</param>
        /// <param name="lower_flg">小文字にするフラグ</param>
        /// <returns>リスト化したリストボックスアイテム、項目が無い場合は登録無し</returns>
        public static List<string> listBox_list_get(ListBox l_box, bool lower_flg)
        {
            List<string> list = new List<string>();

            // Each item is cast to string in the foreach, so a non-string item throws
            // InvalidCastException.
            foreach (string str in l_box.Items)
            {
                if (lower_flg)
                {
                    list.Add(str.ToLower());
                }
                else
                {
                    list.Add(str);
                }
            }

            return list;
        }

        /// <summary>
        /// コンボボックスに項目を一つ追加登録
        /// </summary>
        /// <param name="c_box">対象のコンボボックス</param>
        /// <param name="add_str">追加する文字列</param>
        /// <param name="select_item">対象の文字列</param>
        /// <param name="duplicate_check">trueの場合は追加対象の重複チェック(falseは重複チェックなしに等しい)</param>
        /// <returns></returns>
        public static bool combo_add(ComboBox c_box, string add_str, string select_item, bool duplicate_check = true)
        {
            // Wraps the single string in a list and uses the list overload, which keeps the
            // duplicate check and width update in one place.
            List<string> list = new List<string>();
            list.Add(add_str);
            bool ret = combo_add(c_box, list, select_item, duplicate_check);
            list.Clear();
            list = null;

            return ret;
        }

        /// <summary>コンボボックスに項目を追加登録</summary>
        /// <param name="c_box">対象のコンボボックス</param>
        /// <param name="list">追加する情報</param>
        /// <param name="select_item">対象の文字列</param>
        /// <param name="duplicate_check">trueの場合は追加対象の重複チェック(falseは重複チェックなしに等しい)</param>
        /// <returns></returns>
        public static bool combo_add(ComboBox c_box, string[] list, string select_item, bool duplicate_check = true)
        {
            // The array is copied into a new list before use; the input array is not changed.
            List<string> str_list = new List<string>(list);
            bool ret = combo_add(c_box, str_list, select_item, duplicate_check);
            str_list.Clear();
            str_list = null;

            return ret;
        }

        /// <summary>コンボボックスに項目を追加登録</summary>
        /// <param name="c_box">対象のコンボボックス</param>
        /// <param name="list">追加する情報</param>
        /// <param name="select_item">対象の文字列</param>
        /// <param name="duplicate_check">trueの場合は追加対象の重複チェック(falseは重複チェックなしに等しい)</param>
        /// <returns></returns>
        public static bool combo_add(ComboBox c_box, List<string> list, string select_item, bool duplicate_check = true)
        {
            // Uses the whole list (start 0, end -1) and encode_index 0.
            return combo_add(c_box, list, 0, -1, select_item, duplicate_check);
        }

        /// <summary>コンボボックスに項目を追加登録</summary>
        /// <param name="c_box">対象のコンボボックス</param>
        /// <param name="list">追加する情報</param>
        /// <param name="start_index">登録範囲指定リストの開始インデックス</param>
        /// <param name="end_index">登録範囲指定リストの終了インデックス（-1は最終まで）</param>
        /// <param name="select_item">対象の文字列</param>
        /// <param name="duplicate_check">trueの場合は追加対象の重複チェック(falseは重複チェックなしに等しい)</param>
        /// <param name="encode_index">コンボボックス式の場合は区切り文字で区切った何番目の文字列を幅設定に使用するか（0始まり）</param>
        /// <returns></returns>
        public static bool combo_add(ComboBox c_box, List<string> list, int start_index, int end_index, string select_item, bool duplicate_check = true, int encode_index = 0)
        {
            bool ret = true;
            List<string> o_list = new List<string>();
            int width = 0;

            // 既存の情報を保持しておきつつ
            if (c_box.Items.Count > 0)
            {
                // Existing items contribute to the drop-down width and are recorded for the
                // duplicate check; every item is cast to string.
                foreach (object o in c_box.Items)
                {
                    width = Math.Max(width, common.get_string_width((string)o, ComboBox_Width_Magnification, encode_index));
                    o_list.Add((string)o);
                }
            }

            // 今回の情報も追加する
            if ((list != null) && (list.Count > 0))
            {
                // end_index is inclusive and -1 means to the end; with five entries, start 1 and
                // end 3, entries 1, 2 and 3 are added.
                for (int i = start_index; (i < list.Count) && ((end_index == -1) || (i <= end_index)); ++i)
                {
                    string s = list[i];
                    // Duplicates are checked only against items present before this call and
                    // case-sensitively, so a value repeated inside list is added each time.
                    if ((!duplicate_check) || (-1 == o_list.IndexOf(s)))
                    {
                        c_box.Items.Add(s);
                        width = Math.Max(width, common.get_string_width(s, ComboBox_Width_Magnification, encode_index));
                    }
                    else
                    {
                        // The method still adds the remaining entries; false only reports that at
                        // least one was skipped.
                        ret = false;
                    }
                }
            }

            // An empty combo is disabled and its width and selection are left alone.
            if (c_box.Items.Count == 0)
            {
                c_box.Enabled = false;
            }
            else
            {
                // 指定項目有りの場合は選択
                if (!string.IsNullOrEmpty(select_item))
                {
                    c_box.SelectedItem = select_item;
                }

                // The drop-down width is the largest value from common.get_string_width over old
                // and new items.
                c_box.DropDownWidth = width;
                c_box.Enabled = true;
            }

            return ret;
        }

        /// <summary>コンボボックスの情報をコピーする</summary>
        /// <param name="src_combo">コピー元</param>
        /// <param name="dest_combo">コピー先</param>
        /// <param name="select_item">対象の文字列（空文字はコピー元のカレント値）</param>
        /// <returns>true: コピー成功、false: コピー失敗</returns>
        public static bool combo_copy(ComboBox src_combo, ComboBox dest_combo, string select_item)
        {
            bool ret = false;

            try
            {
                // An explicit select_item takes priority; otherwise the source's current item is
                // used, and if neither exists the destination ends up with nothing selected.
                string item = string.Empty;

                // 指定項目有りの場合
                if (!string.IsNullOrEmpty(select_item))
                {
                    item = select_item;
                }
                // 無い場合はソース側のカレント値
                else if (src_combo.SelectedItem != null)
                {
                    item = src_combo.SelectedItem.ToString();
                }

                // 既存の項目をクリアして
                dest_combo.Items.Clear();

                // 指定項目ありまたはコピー元が無い場合はコピー先にアイテムが無い状態になるので
                // 未選択状態になる（item）で一旦コピーすることでコピー先も未選択状態に一致させている
                foreach (object o in src_combo.Items)
                {
                    // Each item goes through combo_add with the duplicate check, so equal source
                    // items are copied once; the selection is retried on every call and takes
                    // effect once the matching item exists.
                    combo_add(dest_combo, (string)o, item, true);
                }

                // Any exception, such as a non-string item, is swallowed and false returned,
                // possibly leaving the destination half filled.
                ret = true;
            }
            catch
            {
            }

            return ret;
        }

        /// <summary>コントロールを現在の場所から指定のサイズ分移動する</summary>
        /// <param name="cnt">移動したいコントロール</param>
        /// <param name="src_pos">移動元のポイント</param>
        /// <param name="dest_pos">移動先のポイント</param>
        /// <param name="parent_in_range">trueの場合は親の範囲外に行かんように制限する</param>
        public static void control_move(Control cnt, Point src_pos, Point dest_pos, bool parent_in_range)
        {
            // Moves by the offset dest_pos minus src_pos; callers pass either two mouse positions
            // or synthetic points for a fixed step.
            int x = cnt.Location.X + (dest_pos.X - src_pos.X);
            // With the limit the left edge stays at 0 or more and the right edge within the
            // parent's client width; width 100 at x 250 in a 300-wide parent becomes x 200.
            if (parent_in_range == true)
            {
                //親の範囲内で制限
                if (x < 0)
                {
                    x = 0;
                }
                else if ((x + cnt.Width) > cnt.Parent.ClientSize.Width)
                {
                    x = cnt.Parent.ClientSize.Width - cnt.Width;
                }
            }

            // The vertical axis is clamped the same way against the parent's client height.
            int y = cnt.Location.Y + (dest_pos.Y - src_pos.Y);
            if (parent_in_range == true)
            {
                //親の範囲内で制限
                if (y < 0)
                {
                    y = 0;
                }
                else if ((y + cnt.Height) > cnt.Parent.ClientSize.Height)
                {
                    y = cnt.Parent.ClientSize.Height - cnt.Height;
                }
            }

            cnt.Location = new Point(x, y);
        }

        /// <summary>入力対象の親座標から見た位置を求める</summary>
        /// <param name="point">自身から見たポイント位置</param>
        /// <param name="cnt">対象コントロール</param>
        /// <returns>親から見たポイント位置</returns>
        public static Point get_parent_pos(Point point, Control cnt)
        {
            // Converts through screen coordinates; cnt must have a parent.
            Point screenPoint = cnt.PointToScreen(point);
            return cnt.Parent.PointToClient(screenPoint);
        }

        /// <summary>サイズを変更し親範囲チェックを行う</summary>
        /// <param name="cnt">対象コントロール</param>
        /// <param name="width">幅</param>
        /// <param name="height">高さ</param>
        /// <param name="pos_x">変更後のX座標</param>
        /// <param name="pos_y">変更後のY座標</param>
        /// <param name="size_correct_flg">範囲超えが起きた場合にサイズ自体を調整する場合はtrue</param>
        /// <param name="correct_move_x">trueの場合はX方向に変化があった場合に対象から方向と逆方向に変化分だけずらす（右を伸ばす場合左に変化分ずらす、２０伸ばしたら２０左にずらす）</param>
        /// <param name="correct_move_y">trueの場合はY方向に変化があった場合に対象から方向と逆方向に変化分だけずらす（上を伸ばす場合下に変化分ずらす、２０伸ばしたら２０下にずらす）</param>
        /// <returns>適用した場合はtrue</returns>
        public static bool auto_size_and_pos_change(Control cnt, int width, int height, int pos_x = Int32.MinValue, int pos_y = Int32.MinValue, bool size_correct_flg = false, bool correct_move_x = false, bool correct_move_y = false)
        {
            // ch_flg turns false when the requested geometry cannot be applied; the method returns
            // true only when it actually changed the control.
            bool ch_flg = true;
            int w, h, x, y;
            int bw = -1, bh = -1;

            // Width指定がある場合は指定幅を親領域から超えていないかチェック
            if (width >= 0)
            {
                // A negative width or height means keep the current value.
                w = width;
                if (cnt.Parent.ClientSize.Width < width)
                {
                    ch_flg = false;
                }
            }
            else
            {
                w = cnt.Width;
            }

            // Height指定がある場合は指定幅を親領域から超えていないかチェック
            if (height >= 0)
            {
                h = height;
                if (cnt.Parent.ClientSize.Height < height)
                {
                    ch_flg = false;
                }
            }
            else
            {
                h = cnt.Height;
            }

            if (ch_flg == false)
            {
                // With size_correct_flg an oversized request is scaled down proportionally, and
                // the requested size is kept in bw and bh for the position correction below.
                if (size_correct_flg == true)
                {
                    // 変更前情報の控え
                    bw = w;
                    bh = h;

                    size_ratio_correct(cnt, w, h, out w, out h);
                    ch_flg = true;
                }
                else
                {
                    // Without correction an oversized request is rejected before anything is
                    // changed.
                    return false;
                }
            }

            if (pos_x == Int32.MinValue)
            {
                if (cnt.Size.Width != w)
                {
                    // 縦横中央基準位置を出す
                    x = cnt.Location.X - (w - cnt.Size.Width) / 2;
                    //0を切ったら補正
                    if (x < 0)
                    {
                        x = 0;
                    }
                }
                else
                {
                    x = cnt.Location.X;
                }
            }
            else
            {
                if (pos_x >= 0)
                {
                    // The shift applies only if the size was scaled down; a requested width of 400
                    // cut to 300 adds 100 to pos_x.
                    if ((true == correct_move_x) && (-1 != bw))
                    {
                        x = pos_x + (bw - w);
                    }
                    else
                    {
                        x = pos_x;
                    }
                }
                else
                {
                    // Any negative position other than int.MinValue is treated as 0.
                    x = 0;
                }
            }

            if (pos_y == Int32.MinValue)
            {
                if (cnt.Size.Height != h)
                {
                    // 縦横中央基準位置を出す
                    y = cnt.Location.Y - (h - cnt.Size.Height) / 2;
                    //0を切ったら補正
                    if (y < 0)
                    {
                        y = 0;
                    }
                }
                else
                {
                    y = cnt.Location.Y;
                }
            }
            else
            {
                if (pos_y >= 0)
                {
                    if ((true == correct_move_y) && (-1 != bh))
                    {
                        y = pos_y + (bh - h);
                    }
                    else
                    {
                        y = pos_y;
                    }
                }
                else
                {
                    y = 0;
                }
            }

            //親の領域を超える場合は超えないように調整する
            if ((cnt.Parent.ClientSize.Width < w + x))
            {
                if (cnt.Parent.ClientSize.Width >= w)
                {
                    x = cnt.Parent.ClientSize.Width - w;
                }
                else
                {
                    ch_flg = false;
                }
            }
            // The bottom edge is checked the same way against the parent's client height.
            if ((cnt.Parent.ClientSize.Height < h + y))
            {
                if (cnt.Parent.ClientSize.Height >= h)
                {
                    y = cnt.Parent.ClientSize.Height - h;
                }
                else
                {
                    ch_flg = false;
                }
            }

            if (ch_flg == true)
            {
                //違う場合のみ
                if ((cnt.Location.X != x) || (cnt.Location.Y != y) || (cnt.Size.Width != w) || (cnt.Size.Height != h))
                {
                    cnt.Location = new Point(x, y);
                    cnt.Size = new Size(w, h);
                }
                else
                {
                    ch_flg = false;
                }
            }

            return ch_flg;
        }

        /// <summary>縦横比を崩さない形での幅と高さを求める</summary>
        /// <param name="cnt">対象コントロール</param>
        /// <param name="width">幅</param>
        /// <param name="height">高さ</param>
        /// <param name="correct_width">変換後の幅</param>
        /// <param name="correct_height">変換後の高さ</param>
        public static void size_ratio_correct(Control cnt, int width, int height, out int correct_width, out int correct_height)
        {
            // Each ratio stays 1 unless that dimension exceeds the parent, so the result never
            // grows the request.
            double w_rat = 1, h_rat = 1;

            if (cnt.Parent.ClientSize.Width < width)
            {
                w_rat = (double)cnt.Parent.ClientSize.Width / width;
            }

            if (cnt.Parent.ClientSize.Height < height)
            {
                h_rat = (double)cnt.Parent.ClientSize.Height / height;
            }

            // The smaller ratio is applied to both dimensions; with a 300x200 parent and a 400x100
            // request, ratios 0.75 and 1 give 300x75.
            if (w_rat < h_rat)
            {
                correct_width = (int)Math.Round(width * w_rat, 0, MidpointRounding.AwayFromZero);
                correct_height = (int)Math.Round(height * w_rat, 0, MidpointRounding.AwayFromZero);
            }
            else
            {
                correct_width = (int)Math.Round(width * h_rat, 0, MidpointRounding.AwayFromZero);
                correct_height = (int)Math.Round(height * h_rat, 0, MidpointRounding.AwayFromZero);
            }
        }
    }
}
