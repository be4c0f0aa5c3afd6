/*
 * Builds a terminal-style view: a panel with a list box of text lines and checkboxes for
 * auto-scroll and file capture. Keystrokes and pasted text become bytes in SendQueue, with an
 * optional LF after CR and optional local echo into TrafQueue. DoProcessTraf drains TrafQueue into
 * the list and edits the last item in place as the current line with a cursor column. It also
 * copies every byte to CaptureQueue while capture is on. SendQueue and CaptureQueue are public for
 * the owner to drain, and TrafQueue for the owner to fill. DoProcessTraf touches controls, so it
 * must run on the UI thread.
 */
using System;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;

namespace DeviceMan
{
    internal class TrafficBoxClass
    {
        /// <summary>
        /// The root control holding all the others, and the only control exposed.
        /// </summary>
        public readonly Panel panelMain;
        /// <summary>
        /// Drawn into the last list item at the cursor column and stripped from copied text.
        /// </summary>
        public char TrafCursor = '▄'; //'■' = 254, '▄' = 220, '░' = 176;

        public delegate void TrafficBoxClassDelegate();
        /// <summary>
        /// Set in the constructor to DoProcessTraf.
        /// </summary>
        public TrafficBoxClassDelegate TrafficBoxClassDelegateReaderClass;

        /// <summary>
        /// F_SendLE sends LF after each CR that is sent. F_LocalEcho copies sent bytes into
        /// TrafQueue so they show up in the list.
        /// </summary>
        public bool F_SendLE;
        public bool F_LocalEcho;
        /// <summary>
        /// These two fields follow their checkboxes through CheckedChanged. Setting a field
        /// directly doesn't update its checkbox.
        /// </summary>
        public bool F_AutoScroll;
        public bool F_CaptureToFile;
        /// <summary>
        /// When the list grows past this count, the oldest eighth of this count is dropped. Zero or
        /// less turns trimming off.
        /// </summary>
        public Int32 MaxListBoxItemsCount;
        public bool F_CaptureCheckBoxVisible;
        public bool F_AutoScrollCheckBoxVisible;

        /// <summary>
        /// TrafQueue holds bytes waiting to be shown, SendQueue holds bytes typed or pasted for
        /// sending, and CaptureQueue holds copies of displayed bytes while capture is on.
        /// </summary>
        public ConcurrentQueue<byte> TrafQueue;
        public ConcurrentQueue<byte> SendQueue;
        public ConcurrentQueue<byte> CaptureQueue;

        /// <summary>
        /// ip_sb holds the text of the current line without the cursor. ip_sp_pos is the cursor
        /// column, which can fall below the length after a CR, so later characters overwrite
        /// instead of append.
        /// </summary>
        private int ip_sp_pos;
        private StringBuilder ip_sb;

        private Panel panelTop;
        private ListBox listBoxTraffic;
        private CheckBox checkBoxScroll;
        private CheckBox checkBoxCapture;
        private ContextMenuStrip contextMenuStrip;
        private ToolStripMenuItem selectAllToolStripMenuItem;
        private ToolStripMenuItem copySelectedToClipboardToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator;
        private ToolStripMenuItem clearListToolStripMenuItem;

        public TrafficBoxClass()
        {
            TrafficBoxClassDelegateReaderClass = new TrafficBoxClassDelegate(DoProcessTraf);

            F_SendLE = false;
            F_LocalEcho = false;
            F_AutoScroll = true;
            F_CaptureToFile = false;
            MaxListBoxItemsCount = 10000;
            F_CaptureCheckBoxVisible = true;
            F_AutoScrollCheckBoxVisible = true;

            this.TrafQueue = new ConcurrentQueue<byte>();
            this.SendQueue = new ConcurrentQueue<byte>();
            this.CaptureQueue = new ConcurrentQueue<byte>();

            this.ip_sp_pos = 0;
            this.ip_sb = new StringBuilder();

            this.panelMain = new System.Windows.Forms.Panel();
            // Layout is suspended while children are added and resumed at the end of construction.
            this.panelMain.SuspendLayout();
            this.panelMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelMain.Location = new System.Drawing.Point(0, 0);
            this.panelMain.Name = "panelMain";
            this.panelMain.Size = new System.Drawing.Size(100, 100);
            this.panelMain.TabIndex = 0;

            this.panelTop = new System.Windows.Forms.Panel();
            this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTop.Location = new System.Drawing.Point(0, 0);
            this.panelTop.Name = "panelMain";
            this.panelTop.Size = new System.Drawing.Size(20, 20);
            this.panelTop.TabIndex = 0;

            this.checkBoxScroll = new CheckBox();
            this.checkBoxScroll.Dock = DockStyle.Right;
            this.checkBoxScroll.AutoSize = true;
            this.checkBoxScroll.Location = new System.Drawing.Point(0, 0);
            this.checkBoxScroll.Name = "checkBoxScroll";
            this.checkBoxScroll.Size = new System.Drawing.Size(80, 17);
            this.checkBoxScroll.TabIndex = 0;
            this.checkBoxScroll.Text = "Scroll Down";
            this.checkBoxScroll.Checked = this.F_AutoScroll;
            this.checkBoxScroll.UseVisualStyleBackColor = true;
            this.checkBoxScroll.Visible = this.F_AutoScrollCheckBoxVisible;
            this.checkBoxScroll.CheckedChanged += new EventHandler(checkBoxScroll_CheckedChanged);

            this.checkBoxCapture = new CheckBox();
            this.checkBoxCapture.Dock = DockStyle.Right;
            this.checkBoxCapture.AutoSize = true;
            this.checkBoxCapture.Location = new System.Drawing.Point(0, 0);
            this.checkBoxCapture.Name = "checkBoxCapture";
            this.checkBoxCapture.Size = new System.Drawing.Size(90, 17);
            this.checkBoxCapture.TabIndex = 1;
            this.checkBoxCapture.Text = "Capture to File";
            this.checkBoxCapture.Checked = this.F_CaptureToFile;
            this.checkBoxCapture.UseVisualStyleBackColor = true;
            this.checkBoxCapture.Visible = this.F_CaptureCheckBoxVisible;
            this.checkBoxCapture.CheckedChanged += new EventHandler(checkBoxCapture_CheckedChanged);

            this.selectAllToolStripMenuItem = new ToolStripMenuItem();
            this.selectAllToolStripMenuItem.Name = "selectAllToolStripMenuItem";
            this.selectAllToolStripMenuItem.Size = new Size(221, 22);
            this.selectAllToolStripMenuItem.Text = "Select All";
            this.selectAllToolStripMenuItem.Click += new EventHandler(selectAllToolStripMenuItem_Click);

            this.copySelectedToClipboardToolStripMenuItem = new ToolStripMenuItem();
            this.copySelectedToClipboardToolStripMenuItem.Name = "copySelectedToClipboardToolStripMenuItem";
            this.copySelectedToClipboardToolStripMenuItem.Size = new Size(221, 22);
            this.copySelectedToClipboardToolStripMenuItem.Text = "Copy Selected To Clipboard";
            this.copySelectedToClipboardToolStripMenuItem.Click += new EventHandler(copySelectedToClipboardToolStripMenuItem_Click);

            this.toolStripSeparator = new ToolStripSeparator();
            this.toolStripSeparator.Name = "toolStripSeparator";
            this.toolStripSeparator.Size = new Size(218, 6);

            this.clearListToolStripMenuItem = new ToolStripMenuItem();
            this.clearListToolStripMenuItem.Name = "clearListToolStripMenuItem";
            this.clearListToolStripMenuItem.Size = new Size(221, 22);
            this.clearListToolStripMenuItem.Text = "Clear List";
            this.clearListToolStripMenuItem.Click += new EventHandler(clearListToolStripMenuItem_Click);

            // The context menu offers select all, copy and clear on the traffic list.
            this.contextMenuStrip = new ContextMenuStrip();
            this.contextMenuStrip.Items.AddRange(new ToolStripItem[] {  selectAllToolStripMenuItem, copySelectedToClipboardToolStripMenuItem, toolStripSeparator, clearListToolStripMenuItem });
            this.contextMenuStrip.Name = "contextMenuStrip";
            this.contextMenuStrip.Size = new Size(222, 76);

            this.listBoxTraffic = new System.Windows.Forms.ListBox();
            this.listBoxTraffic.Items.Clear();
            this.listBoxTraffic.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.listBoxTraffic.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBoxTraffic.HorizontalScrollbar = true;
            this.listBoxTraffic.Location = new System.Drawing.Point(0, 0);
            this.listBoxTraffic.Name = "listBoxTraffic";
            this.listBoxTraffic.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.listBoxTraffic.Size = new System.Drawing.Size(100, 100);
            this.listBoxTraffic.TabIndex = 1;
            this.listBoxTraffic.UseTabStops = false;
            // KeyDown and KeyPress turn typing into sent bytes, MouseDown takes focus, and Enter
            // and Leave toggle the highlight.
            this.listBoxTraffic.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listBoxTraffic_KeyDown);
            this.listBoxTraffic.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.listBoxTraffic_KeyPress);
            this.listBoxTraffic.MouseDown += new System.Windows.Forms.MouseEventHandler(this.listBoxTraffic_MouseDown);
            this.listBoxTraffic.Enter += new System.EventHandler(this.listBoxTraffic_Enter);
            this.listBoxTraffic.Leave += new System.EventHandler(this.listBoxTraffic_Leave);
            this.listBoxTraffic.Font = new System.Drawing.Font("Courier New", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.listBoxTraffic.ContextMenuStrip = this.contextMenuStrip;

            this.panelTop.Controls.Add(this.checkBoxScroll);
            this.panelTop.Controls.Add(this.checkBoxCapture);
            // The Fill list box is added before the Top panel. WinForms docks later-added controls
            // first, so the panel takes the top strip and the list fills the rest.
            this.panelMain.Controls.Add(this.listBoxTraffic);
            this.panelMain.Controls.Add(this.panelTop);
            this.panelMain.ResumeLayout();

            // Starts the list with one empty line showing the cursor.
            DoClearList();
        }

        /// <summary>
        /// Applies the requested font to the list, or Courier New 10 pt if creating it throws.
        /// </summary>
        public void SetFont(string TerminalFontName, float TerminalFontSize, FontStyle TerminalFontStyle, GraphicsUnit TerminalFongGraphUnit, byte TerminalFontGdiSet, bool TerminalFontGdiVertical)
        {
            Font font;
            try
            {
                font = new Font(TerminalFontName, TerminalFontSize, TerminalFontStyle, TerminalFongGraphUnit, TerminalFontGdiSet, TerminalFontGdiVertical);
                this.listBoxTraffic.Font = font;
            }
            catch
            {
                font = new Font("Courier New", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                TerminalFontName = font.Name;
                TerminalFontSize = font.Size;
                TerminalFontStyle = font.Style;
                TerminalFongGraphUnit = font.Unit;
                TerminalFontGdiSet = font.GdiCharSet;
                TerminalFontGdiVertical = font.GdiVerticalFont;
                this.listBoxTraffic.Font = font;
            }
        }

        public void SetFocus()
        {
            // Focus, not Select: under Mono, Select only makes the list box the form's active
            // control, which takes no keys once a closed dialog has taken the keyboard focus away.
            if (this.listBoxTraffic.CanFocus)
            this.listBoxTraffic.Focus();
        }

        /// <summary>
        /// Marks every key except the navigation keys as handled, so the list box doesn't act on
        /// them, while KeyPress still sends typed characters. Ctrl+C and Ctrl+V set
        /// SuppressKeyPress so their control character isn't sent as well.
        /// </summary>
        private void listBoxTraffic_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode != System.Windows.Forms.Keys.Up && e.KeyCode != System.Windows.Forms.Keys.Down && e.KeyCode != System.Windows.Forms.Keys.Prior && e.KeyCode != System.Windows.Forms.Keys.Next && e.KeyCode != System.Windows.Forms.Keys.Home && e.KeyCode != System.Windows.Forms.Keys.End)
            {
                e.Handled = true;
            }

            if (e.Control && !e.Shift && e.KeyCode == Keys.C)
            {
                e.SuppressKeyPress = true;
                DoCopyToClipboard();
            }
            else if (e.Control && !e.Shift && e.KeyCode == Keys.V)
            {
                e.SuppressKeyPress = true;
                DoPasteFromClipboard();
            }
        }

        private void listBoxTraffic_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            e.Handled = true;

            // Only the low byte of the character is sent, so a character above 255 doesn't map to
            // its UTF-8 bytes; 'é' (U+00E9), for example, sends 0xE9.
            byte b = ((byte)(e.KeyChar));
            DoSendByte(b);
        }

        private void checkBoxScroll_CheckedChanged(object sender, EventArgs e)
        {
            this.F_AutoScroll = checkBoxScroll.Checked;
        }

        private void checkBoxCapture_CheckedChanged(object sender, EventArgs e)
        {
            this.F_CaptureToFile = checkBoxCapture.Checked;
        }

        private void listBoxTraffic_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // A click into the terminal takes the keyboard focus as SetFocus does.
            SetFocus();
        }

        private void listBoxTraffic_Enter(object sender, EventArgs e)
        {
            // Tints the list and the top panel while the list has focus; Leave sets both back to
            // white.
            this.listBoxTraffic.BackColor = Color.FromArgb(255, 253, 248, 226);
            this.panelTop.BackColor = Color.FromArgb(255, 253, 248, 226);
        }

        private void listBoxTraffic_Leave(object sender, EventArgs e)
        {
            this.listBoxTraffic.BackColor = Color.White;
            this.panelTop.BackColor = Color.White;
        }

        private void selectAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Selects every line; the list's MultiExtended mode allows this.
            if (listBoxTraffic.Items.Count > 0)
            {
                for (int i = 0; i < listBoxTraffic.Items.Count; i++)
                {
                    listBoxTraffic.SetSelected(i, true);
                }
            }
        }

        private void copySelectedToClipboardToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoCopyToClipboard();
        }

        private void clearListToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoClearList();
        }

        private void DoClearList()
        {
            // After the reset, DoProcessTraf sees an empty list and adds a fresh line with the
            // cursor. It also processes any bytes already waiting in TrafQueue.
            ip_sb.Clear();
            listBoxTraffic.Items.Clear();
            ip_sp_pos = 0;
            DoProcessTraf();
        }

        private void DoSendByte(byte AByte)
        {
            // With F_SendLE, a CR goes out as CR LF. The local echo adds LF after CR either way,
            // because DoProcessTraf only starts a new line on LF.
            SendQueue.Enqueue(AByte);

            if (this.F_SendLE)
            {
                if (AByte == 13)
                SendQueue.Enqueue(10);
            }

            if (this.F_LocalEcho)
            {
                this.TrafQueue.Enqueue(AByte);

                if (AByte == 13)
                this.TrafQueue.Enqueue(10);
            }
        }

        private void DoCopyToClipboard()
        {
            if (listBoxTraffic.SelectedItems.Count > 0)
            {
                // Items are plain strings, so the selected lines are joined with newlines,
                // followed by one trailing newline.
                IEnumerable<string> query = listBoxTraffic.SelectedItems.Cast<string>();
                string result = string.Join(Environment.NewLine, query) + Environment.NewLine;
                // Removes every occurrence of the cursor character, not only the one the view
                // added.
                result = result.Replace(TrafCursor.ToString(), "");

                if (result.Length > 0)
                Clipboard.SetText(result);
            }
        }

        /// <summary>
        /// Each byte goes through DoSendByte, so CR expansion and local echo also apply to pasted
        /// text.
        /// </summary>
        private void DoPasteFromClipboard()
        {
            byte[] bufout = Encoding.UTF8.GetBytes(Clipboard.GetText());
            if (bufout.Length > 0)
            {
                for (int i = 0; i < bufout.Length; i++)
                {
                    DoSendByte(bufout[i]);
                }
            }
        }

        /// <summary>
        /// Works like a small terminal on the last list item. A printable byte overwrites or
        /// appends at the cursor, CR moves the cursor to column 0, and LF commits the line and
        /// opens an empty one. BS deletes left of the cursor and DEL deletes at it. Other bytes are
        /// ignored on screen but still captured. For example, 'a', 'b', 'c', 13, 'X' leaves "Xbc"
        /// with the cursor at column 1.
        /// </summary>
        public void DoProcessTraf()
        {
            byte b;
            bool f_update = false;
            bool f_scrollafter = false;
            try
            {
                // BeginUpdate is called at most once per call, at the first change, and finally
                // matches it with EndUpdate.
                if (listBoxTraffic.Items.Count == 0)
                {
                    f_update = true;
                    this.listBoxTraffic.BeginUpdate();
                    this.listBoxTraffic.Items.Add("");
                }

                while (this.TrafQueue.TryDequeue(out b))
                {
                    if (this.F_CaptureToFile)
                    this.CaptureQueue.Enqueue(b);

                    if (b >= 32 && b < 127)
                    {
                        if (!f_update)
                        {
                            f_update = true;
                            this.listBoxTraffic.BeginUpdate();
                        }
                        if (this.ip_sp_pos < this.ip_sb.Length)
                        {
                            this.ip_sb[this.ip_sp_pos] = (char)b;
                        }
                        else
                        {
                            this.ip_sb.Append((char)b);
                        }
                        this.ip_sp_pos++;
                    }
                    else if (b == 13)
                    {
                        if (!f_update)
                        {
                            f_update = true;
                            this.listBoxTraffic.BeginUpdate();
                        }
                        this.ip_sp_pos = 0;
                    }
                    else if (b == 10)
                    {
                        if (!f_update)
                        {
                            f_update = true;
                            this.listBoxTraffic.BeginUpdate();
                        }
                        f_scrollafter = true;
                        // The committed line is stored without the cursor, replacing the version
                        // that showed one.
                        this.listBoxTraffic.Items[this.listBoxTraffic.Items.Count - 1] = this.ip_sb.ToString();
                        this.listBoxTraffic.Items.Add("");
                        this.ip_sb.Clear();
                        this.ip_sp_pos = 0;
                        // After an LF, processing stops if fewer than 100 bytes are still queued,
                        // and the rest waits for the next call. At 100 or more it keeps going.
                        if (this.TrafQueue.Count < 100)
                        break; //prevent freeze at long incoming data
                    }
                    else if (b == 8) //Backspace
                    {
                        if (this.ip_sp_pos>0)
                        {
                            if (!f_update)
                            {
                                f_update = true;
                                this.listBoxTraffic.BeginUpdate();
                            }
                            // The cursor can sit past the end of ip_sb, and then moving it left
                            // removes nothing.
                            this.ip_sp_pos--;
                            if (this.ip_sp_pos < this.ip_sb.Length)
                            {
                                this.ip_sb.Remove(ip_sp_pos, 1);
                            }
                        }
                    }
                    else if (b == 127) //Delete
                    {
                        if (this.ip_sp_pos < this.ip_sb.Length)
                        {
                            if (!f_update)
                            {
                                f_update = true;
                                this.listBoxTraffic.BeginUpdate();
                            }
                            this.ip_sb.Remove(ip_sp_pos, 1);
                        }
                    }
                    
                }

                if (f_update)
                {
                    // Rebuilds the shown line with the cursor character in place of the character
                    // at the cursor column. For example, "abc" at column 1 shows a, cursor, c. At
                    // column 3 the cursor is appended after "abc", and an empty line shows only
                    // the cursor.
                    StringBuilder strbld = new StringBuilder();
                    
                    if (this.ip_sb.Length > 0)
                    {
                        for (int i = 0; i < ip_sb.Length; i++)
                        {
                            if (i == this.ip_sp_pos)
                            {
                                strbld.Append(this.TrafCursor);
                                continue;
                            }
                            strbld.Append(ip_sb[i]);
                        }
                    }

                    if (strbld.Length == this.ip_sp_pos)
                    strbld.Append(this.TrafCursor);

                    this.listBoxTraffic.Items[listBoxTraffic.Items.Count - 1] = strbld.ToString();

                    // Drops the oldest MaxListBoxItemsCount/8 items in one go. With 10000, at
                    // 10001 items the first 1250 go and 8751 remain.
                    if (this.MaxListBoxItemsCount > 0 && this.listBoxTraffic.Items.Count > this.MaxListBoxItemsCount)
                    {
                        string[] arr = listBoxTraffic.Items.OfType<string>().Skip(this.MaxListBoxItemsCount/8).ToArray(); 
                        this.listBoxTraffic.Items.Clear();
                        this.listBoxTraffic.Items.AddRange(arr);
                    }

                    if (f_scrollafter)
                    {
                        if (this.F_AutoScroll)
                        {
                            // Clearing and then selecting the last item scrolls it into view,
                            // which also replaces any selection the user made.
                            this.listBoxTraffic.SelectedIndex = -1;
                            if (this.listBoxTraffic.Items.Count > 0)
                            this.listBoxTraffic.SelectedIndex = this.listBoxTraffic.Items.Count - 1;
                        }
                    }
                }
            }
            catch
            {
            }
            finally
            {
                if (f_update)
                this.listBoxTraffic.EndUpdate();
            }
        }
    }
}
