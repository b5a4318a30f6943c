/*
 * A single-line TextBox that does not insert pasted text containing CR or LF. It hands that text
 * to the pasteProc callback instead. Ctrl+V, Shift+Insert and the WM_PASTE message all go through
 * pasteMultiLine. While pasteProc is null, every paste inserts text as usual.
 */
using System;
using System.Windows.Forms;

namespace MineLia
{
    /// <summary>
    /// 複数行の貼り付けを横取りできる1行テキストボックス
    /// 改行を含む文字列が貼り付けられた時は、貼り付けずに pasteProc へ渡す。
    /// </summary>
    public class TextBoxEx : TextBox
    {
        public delegate void PasteProcDelegate(string text);

        /// <summary>
        /// 複数行貼り付け時の処理
        /// </summary>
        public PasteProcDelegate pasteProc = null;

        private const int WM_PASTE = 0x0302;

        // Ctrl+V、Shift+Insert
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == (Keys.Control | Keys.V) || keyData == (Keys.Shift | Keys.Insert))
            {
                // クリップボードは一度だけ読み、1行ならここで貼り付ける
                string text = Clipboard.GetText();
                if (!pasteMultiLine(text))
                {
                    // A single-line paste is inserted here, over the current selection.
                    this.SelectedText = text;
                }
                // True marks the key as handled, so the base paste does not run as well and insert
                // the text a second time.
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // 貼り付けメッセージ
        protected override void WndProc(ref Message m)
        {
            // WM_PASTE covers pastes that do not come from the keys above, such as the context
            // menu. Returning without base.WndProc suppresses the default insertion.
            if (m.Msg == WM_PASTE && pasteMultiLine(Clipboard.GetText()))
            {
                return;
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// 改行を含むなら pasteProc に渡して true を返す
        /// </summary>
        private bool pasteMultiLine(string text)
        {
            // Example: "a\r\nb" contains '\r', so it goes to pasteProc and the result is true.
            // "ab" returns false and is pasted normally.
            if (pasteProc == null || text.IndexOfAny(new char[] { '\r', '\n' }) < 0)
            {
                return false;
            }
            pasteProc(text);
            return true;
        }
    }
}
