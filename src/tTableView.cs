/*
 * Wraps a DataGridView in a docked Panel and binds it, through a BindingSource, to a BindingList
 * of tLiveDiagsSingleValueParam rows, so cell text comes from the row objects while styles, widths
 * and visibility are set on the grid. Callers first use DoClearList, which empties the rows and
 * hides every column, then DoAddRow for each row, then the DoSet methods, which fill a cell and
 * make its column visible and wide enough. The DoSet methods address cells by a fixed layout:
 * column 0 holds an image, column 1 holds Param, and column 2 + i holds the value at index i.
 * Selection changes are reported to the owner's callback as the table name plus the formatted text
 * of each selected row, except while ClearSelection has events switched off.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Linq;


namespace DeviceMan
{
    public class tTableView : Panel
    {
        /// <summary>
        /// The grid is the only child of this panel; every public member works on it or on the list
        /// bound to it.
        /// </summary>
        private DataGridView dataGridView;
        private BindingSource bindingSource;
        /// <summary>
        /// Each DoSet method writes both here and to the grid's cells, so row indexes in the list
        /// and in the grid must stay the same, which holds because rows are only added at the end
        /// or all cleared.
        /// </summary>
        private BindingList<tLiveDiagsSingleValueParam> DataList;
        /// <summary>
        /// Kept so DoSetValue can measure header text with the header font when it sizes a column.
        /// </summary>
        private DataGridViewCellStyle HeaderCellStyle;
        public string TableViewName { get;  }

        public tTableView(string AName, bool ColumnHeadersVisible, Action<string, List<tSelectedRow>> OnRowSelect, 
            DataGridViewCellStyle AHeaderCellStyle)
        {
            this.TableViewName = AName;
            this.HeaderCellStyle = AHeaderCellStyle;
            //信息表格
            this.bindingSource = new BindingSource();
            this.DataList = new BindingList<tLiveDiagsSingleValueParam>();
            // Layout is suspended and the grid kept in BeginInit while its properties are set, so
            // it is not laid out once per property.
            this.SuspendLayout();
            this.dataGridView = new DataGridView();
            (this.dataGridView as System.ComponentModel.ISupportInitialize).BeginInit();
            this.Controls.Add(this.dataGridView);
            this.Dock = DockStyle.Fill;
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "panelTable";
            this.Size = new System.Drawing.Size(100, 100);
            this.TabIndex = 0;

            this.dataGridView.MultiSelect = false;
            this.dataGridView.RowHeadersVisible = false;
            // Added before binding, so the unbound image column sits at index 0 and the DoSet
            // methods can address it with a fixed index.
            this.dataGridView.Columns.Add(new DataGridViewImageColumn());      
            this.dataGridView.Dock = DockStyle.Fill;
            this.dataGridView.Location = new Point(0, 0);
            this.dataGridView.Size = new Size(100, 100);
            this.dataGridView.Name = "dataGridView";
            this.dataGridView.TabIndex = 0;
            this.dataGridView.BackgroundColor = System.Drawing.Color.White;
            this.dataGridView.BorderStyle = BorderStyle.None;
            // Users cannot edit cells; text changes only through DoSetParam and DoSetValue.
            this.dataGridView.EditMode = DataGridViewEditMode.EditProgrammatically;
            this.dataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView.AllowUserToDeleteRows = false;
            this.dataGridView.AllowUserToOrderColumns = false;
            this.dataGridView.AllowUserToResizeColumns = false;
            this.dataGridView.AllowUserToAddRows = false;
            this.dataGridView.AllowUserToResizeRows = false;
            this.dataGridView.CellPainting += dataGridView_CellPainting;
            this.dataGridView.ColumnHeadersVisible = ColumnHeadersVisible;
            this.dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dataGridView.ColumnHeadersDefaultCellStyle = AHeaderCellStyle;
            this.dataGridView.CellBorderStyle = DataGridViewCellBorderStyle.None;

            // Handler runs on every selection change, including those from DoSelectRow setting
            // CurrentCell; ClearSelection lowers RowSelectEventsEnabled to keep its own change
            // from reaching the owner.
            this.dataGridView.SelectionChanged += (sender, e) => 
            {
                if(RowSelectEventsEnabled)
                {                   
                    List<tSelectedRow> SelectedRows = new List<tSelectedRow>();
                    if (this.dataGridView.SelectedRows.Count > 0)
                    {
                        for (int i = 0; i < this.dataGridView.SelectedRows.Count; i++)
                        {
                            tSelectedRow R = new tSelectedRow(this.dataGridView.SelectedRows[i].Index);
                            if (this.dataGridView.SelectedRows[i].Cells.Count > 0)
                            {
                                for (int j = 0; j < this.dataGridView.SelectedRows[i].Cells.Count; j++)
                                {
                                    // A cell whose formatted value is not a string, such as the
                                    // image cell in column 0, adds null to the list, so RowCells
                                    // keeps one entry per cell in column order.
                                    string StrVal = (this.dataGridView.SelectedRows[i].Cells[j].FormattedValue as string);
                                    R.RowCells.Add(StrVal);
                                }
                            }
                            SelectedRows.Add(R);
                        }
                    }
                    // Called even when nothing is selected, with an empty list, so the owner also
                    // learns when the selection goes away.
                    OnRowSelect?.Invoke(TableViewName, SelectedRows);
                }
            };
            this.ResumeLayout(false);
            this.PerformLayout();
            (this.dataGridView as System.ComponentModel.ISupportInitialize).EndInit();
            // The data source is attached only after EndInit, which ends set-up of the grid.
            this.bindingSource.DataSource = this.DataList;
            this.dataGridView.DataSource = this.bindingSource;
        }

        /// <summary>
        /// Paints only the column header cells (RowIndex below zero); data cells keep the grid's
        /// own painting.
        /// </summary>
        void dataGridView_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.RowIndex < 0 && e.ColumnIndex >= 0)
            {
                //修改表头样式
                e.Handled = true;
                using (Brush BackgroundColorBrush = new SolidBrush(this.dataGridView.DefaultCellStyle.BackColor))
                {
                    e.Graphics.FillRectangle(BackgroundColorBrush, e.CellBounds);
                }
                using (Pen TextBrush = new Pen(Brushes.LightGray))
                {
                    TextBrush.DashStyle = DashStyle.Solid;
                    // A single light gray line one pixel above the cell's bottom edge is the only
                    // separator under the header, since cell borders are turned off.
                    e.Graphics.DrawLine(TextBrush, new Point(0, e.CellBounds.Bottom - 1),
                       new Point(e.CellBounds.Right, e.CellBounds.Bottom - 1));
                }
                // Draws the header text and glyphs on top of the filled background.
                e.PaintContent(e.ClipBounds);
            }
        }

        /// <summary>
        /// Selects a row by making its first visible cell current; with FullRowSelect this selects
        /// the whole row and raises SelectionChanged. Out-of-range rows, or a grid with no visible
        /// column, leave the selection as it is.
        /// </summary>
        public void DoSelectRow(int ARow)
        {
            DataGridViewColumn FirstVisibleColumn = this.dataGridView.Columns.GetFirstColumn(DataGridViewElementStates.Visible);
            if (ARow < this.dataGridView.Rows.Count &&
                FirstVisibleColumn != null &&
                this.dataGridView.Rows[ARow].Cells.Count > FirstVisibleColumn.Index)
            {
                this.dataGridView.CurrentCell = this.dataGridView.Rows[ARow].Cells[FirstVisibleColumn.Index];
            }
        }

        /// <summary>
        /// While false, SelectionChanged still fires, but the owner's callback is skipped.
        /// </summary>
        private bool RowSelectEventsEnabled = true;
        public void ClearSelection()
        {
            // The flag is set back straight after the clear, so only the change made by this call
            // is kept from the owner.
            RowSelectEventsEnabled = false;
            this.dataGridView.ClearSelection();
            RowSelectEventsEnabled = true;
        }

        /// <summary>
        /// Removes all rows and hides every column at its minimum width. The DoSet calls then widen
        /// and show only the columns they use, so stale widths never carry over.
        /// </summary>
        public void DoClearList()
        {
            (this.bindingSource.DataSource as BindingList<tLiveDiagsSingleValueParam>).Clear();
            for (int i = 0; i < this.dataGridView.Columns.Count; i++)
            {
                // Resetting to the minimum width lets the width checks in the DoSet methods, which
                // only ever widen a column, size it afresh for the new content.
                this.dataGridView.Columns[i].Width = this.dataGridView.Columns[i].MinimumWidth;
                this.dataGridView.Columns[i].Visible = false;
            }
        }

        public int RowsCount
        {
            get { return (this.bindingSource.DataSource as BindingList<tLiveDiagsSingleValueParam>).Count; }
        }

        /// <summary>
        /// Height of all visible rows, plus 23 pixels for the header row when headers are shown;
        /// for example, three visible rows 22 pixels high give 66, or 89 with headers.
        /// </summary>
        public int TableHeight { 
            get {
                int Height = this.dataGridView.Rows.GetRowsHeight(DataGridViewElementStates.Visible);
                return this.dataGridView.ColumnHeadersVisible ? Height + 23 : Height;
                    }
        }
       
        public void DoAddRow(DataGridViewCellStyle ACellStyle)
        {
            (this.bindingSource.DataSource as BindingList<tLiveDiagsSingleValueParam>).Add(
                tLiveDiagsSingleValueParam.CreateNewRow());
        }

        /// <summary>
        /// Linear search for the first row whose Param equals ParamValue; returns that row's index,
        /// or -1 when there is no match or the list is empty.
        /// </summary>
        public int GetRowIndex(string ParamValue)
        {
            int rslt = -1;
            BindingList<tLiveDiagsSingleValueParam> DL = this.bindingSource.DataSource as BindingList<tLiveDiagsSingleValueParam>;
            if(DL.Count > 0)
            {
                for(int i = 0; i < DL.Count; i++)
                {
                    if(DL[i].Param.Equals(ParamValue))
                    {
                        rslt = i;
                        break;
                    }
                }
            }
            return rslt;
        }

        /// <summary>
        /// Sets the image and its style in column 0 and shows that column at a fixed width of 22
        /// pixels; a row index past the end of the list is ignored.
        /// </summary>
        public void DoSetImage(int ARow, Image AImage, DataGridViewCellStyle ACellStyle)
        {
            BindingList<tLiveDiagsSingleValueParam> DL = this.bindingSource.DataSource as BindingList<tLiveDiagsSingleValueParam>;
            if (ARow < DL.Count && 
                this.dataGridView.Columns.Count > 0 && 
                this.dataGridView.Rows[ARow].Cells.Count > 0)
            {
                this.dataGridView.Rows[ARow].Cells[0].Style = ACellStyle;
                this.dataGridView.Rows[ARow].Cells[0].Value = AImage;
                this.dataGridView.Columns[0].Width = 22;
                this.dataGridView.Columns[0].Visible = true;
            }
        }

        /// <summary>
        /// Writes the text to the bound row's Param and styles column 1, then widens the column to
        /// the text width plus 15 pixels if it is narrower.
        /// </summary>
        public void DoSetParam(int ARow, string AValue, DataGridViewCellStyle ACellStyle)
        {
            BindingList<tLiveDiagsSingleValueParam> DL = this.bindingSource.DataSource as BindingList<tLiveDiagsSingleValueParam>;
            if (ARow < DL.Count &&
                this.dataGridView.Columns.Count > 1 &&
                this.dataGridView.Rows[ARow].Cells.Count > 1)
            {
                this.dataGridView.Rows[ARow].Cells[1].Style = ACellStyle;
                DL[ARow].Param = AValue;
                this.dataGridView.Columns[1].Visible = true;
                Size S = TextRenderer.MeasureText(AValue, ACellStyle.Font);
                // A column only grows, so after several rows it fits the widest Param set since
                // the last DoClearList.
                if (this.dataGridView.Columns[1].Width < S.Width + 15)
                    this.dataGridView.Columns[1].Width = S.Width + 15;
            }
        }

        /// <summary>
        /// AValueIndex 0 to 11 selects Value01 to Value12 and grid column 2 + AValueIndex; for
        /// example, index 3 writes Value04 and styles cell 5.
        /// </summary>
        public void DoSetValue(int ARow, int AValueIndex, string AValue, string AHeaderText, DataGridViewCellStyle ACellStyle)
        {
            BindingList<tLiveDiagsSingleValueParam> DL = this.bindingSource.DataSource as BindingList<tLiveDiagsSingleValueParam>;
            // The column and cell count checks keep 2 + AValueIndex inside the grid before any
            // cell is touched.
            if (ARow < DL.Count && 
                this.dataGridView.Columns.Count > (2 + AValueIndex) && 
                this.dataGridView.Rows[ARow].Cells.Count > (2 + AValueIndex))
            {               
                switch (AValueIndex)
                {
                    // An index outside 0 to 11 that passes the bounds check returns here, so
                    // neither the header, the visibility nor the width of that column is changed.
                    default:
                        return;                        
                    case 0: 
                        this.dataGridView.Rows[ARow].Cells[2 + AValueIndex].Style = ACellStyle;
                        DL[ARow].Value01 = AValue;
                        break;
                    case 1:
                        this.dataGridView.Rows[ARow].Cells[2 + AValueIndex].Style = ACellStyle;
                        DL[ARow].Value02 = AValue;
                        break;
                    case 2:
                        this.dataGridView.Rows[ARow].Cells[2 + AValueIndex].Style = ACellStyle;
                        DL[ARow].Value03 = AValue;
                        break;
                    case 3:
                        this.dataGridView.Rows[ARow].Cells[2 + AValueIndex].Style = ACellStyle;
                        DL[ARow].Value04 = AValue;
                        break;
                    case 4:
                        this.dataGridView.Rows[ARow].Cells[2 + AValueIndex].Style = ACellStyle;
                        DL[ARow].Value05 = AValue;
                        break;
                    case 5:
                        this.dataGridView.Rows[ARow].Cells[2 + AValueIndex].Style = ACellStyle;
                        DL[ARow].Value06 = AValue;
                        break;
                    case 6:
                        this.dataGridView.Rows[ARow].Cells[2 + AValueIndex].Style = ACellStyle;
                        DL[ARow].Value07 = AValue;
                        break;
                    case 7:
                        this.dataGridView.Rows[ARow].Cells[2 + AValueIndex].Style = ACellStyle;
                        DL[ARow].Value08 = AValue;
                        break;
                    case 8:
                        this.dataGridView.Rows[ARow].Cells[2 + AValueIndex].Style = ACellStyle;
                        DL[ARow].Value09 = AValue;
                        break;
                    case 9:
                        this.dataGridView.Rows[ARow].Cells[2 + AValueIndex].Style = ACellStyle;
                        DL[ARow].Value10 = AValue;
                        break;
                    case 10:
                        this.dataGridView.Rows[ARow].Cells[2 + AValueIndex].Style = ACellStyle;
                        DL[ARow].Value11 = AValue;
                        break;
                    case 11:
                        this.dataGridView.Rows[ARow].Cells[2 + AValueIndex].Style = ACellStyle;
                        DL[ARow].Value12 = AValue;
                        break;
                }

                // The header is assigned only when it differs, so setting the same header on every
                // row repeats no header change.
                if(this.dataGridView.Columns[2 + AValueIndex].HeaderText != AHeaderText)
                    this.dataGridView.Columns[2 + AValueIndex].HeaderText = AHeaderText;
                this.dataGridView.Columns[2 + AValueIndex].Visible = true;

                Size VS = TextRenderer.MeasureText(AValue, ACellStyle.Font);
                Size HS = TextRenderer.MeasureText(AHeaderText, this.HeaderCellStyle.Font);
                // The column needs room for the wider of header and value plus 10 pixels; a
                // 40-pixel header and a 60-pixel value give 70.
                int W = HS.Width > VS.Width ? HS.Width + 10 : VS.Width + 10;
                if (this.dataGridView.Columns[2 + AValueIndex].Width < W)            
                    this.dataGridView.Columns[2 + AValueIndex].Width = W;
            }
        }

        /// <summary>
        /// Snapshot of one selected row passed to the owner: its grid index and the formatted text
        /// of each of its cells.
        /// </summary>
        public class tSelectedRow
        {
            public int RowIndex { get; set; }
            public List<string> RowCells { get; set; }

            public tSelectedRow(int AIndex)
            {
                this.RowIndex = AIndex;
                this.RowCells = new List<string>();
            }
        }
    }
}
