namespace DeviceMan
{
    partial class MainForm
    {
        private void InitializeComponentPart4()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.contextMenuStripDownload.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.contextMenuStripDownload.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemDownloadSelectAll,
            this.toolStripSeparator22,
            this.toolStripMenuItemDownloadSort,
            this.toolStripSeparator3,
            this.toolStripMenuItemDownloadOpenMap,
            this.toolStripSeparator10,
            this.toolStripMenuItemDownloadExportSelectedExcel,
            this.toolStripMenuItemDownloadExportSelectedAccess,
            this.toolStripMenuItemDownloadExportSelectedText,
            this.toolStripSeparator4,
            this.toolStripMenuItemDownloadDeleteSelected});
            this.contextMenuStripDownload.Name = "contextMenuStripDownload";
            this.contextMenuStripDownload.Size = new System.Drawing.Size(311, 182);
            // 
            // toolStripMenuItemDownloadSelectAll
            // 
            this.toolStripMenuItemDownloadSelectAll.Name = "toolStripMenuItemDownloadSelectAll";
            this.toolStripMenuItemDownloadSelectAll.Size = new System.Drawing.Size(310, 22);
            this.toolStripMenuItemDownloadSelectAll.Text = "Select All";
            this.toolStripMenuItemDownloadSelectAll.Click += new System.EventHandler(this.toolStripMenuItemDownloadSelectAll_Click);
            // 
            // toolStripSeparator22
            // 
            this.toolStripSeparator22.Name = "toolStripSeparator22";
            this.toolStripSeparator22.Size = new System.Drawing.Size(307, 6);
            // 
            // toolStripMenuItemDownloadSort
            // 
            this.toolStripMenuItemDownloadSort.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemDownloadSortNone,
            this.toolStripMenuItemDownloadSortID,
            this.toolStripMenuItemDownloadSortScanTime,
            this.toolStripMenuItemDownloadSortDownloadTime,
            this.toolStripMenuItemDownloadSortIsDuplicate,
            this.toolStripMenuItemDownloadSortFileName});
            this.toolStripMenuItemDownloadSort.Name = "toolStripMenuItemDownloadSort";
            this.toolStripMenuItemDownloadSort.Size = new System.Drawing.Size(310, 22);
            this.toolStripMenuItemDownloadSort.Text = "Sort List";
            // 
            // toolStripMenuItemDownloadSortNone
            // 
            this.toolStripMenuItemDownloadSortNone.Name = "toolStripMenuItemDownloadSortNone";
            this.toolStripMenuItemDownloadSortNone.Size = new System.Drawing.Size(244, 22);
            this.toolStripMenuItemDownloadSortNone.Text = "None";
            this.toolStripMenuItemDownloadSortNone.Click += new System.EventHandler(this.toolStripMenuItemDownloadSortNone_Click);
            // 
            // toolStripMenuItemDownloadSortID
            // 
            this.toolStripMenuItemDownloadSortID.Name = "toolStripMenuItemDownloadSortID";
            this.toolStripMenuItemDownloadSortID.Size = new System.Drawing.Size(244, 22);
            this.toolStripMenuItemDownloadSortID.Text = "Sort By Tag ID";
            this.toolStripMenuItemDownloadSortID.Click += new System.EventHandler(this.toolStripMenuItemDownloadSortID_Click);
            // 
            // toolStripMenuItemDownloadSortScanTime
            // 
            this.toolStripMenuItemDownloadSortScanTime.Name = "toolStripMenuItemDownloadSortScanTime";
            this.toolStripMenuItemDownloadSortScanTime.Size = new System.Drawing.Size(244, 22);
            this.toolStripMenuItemDownloadSortScanTime.Text = "Sort By Scan Date/Time";
            this.toolStripMenuItemDownloadSortScanTime.Click += new System.EventHandler(this.toolStripMenuItemDownloadSortScanTime_Click);
            // 
            // toolStripMenuItemDownloadSortDownloadTime
            // 
            this.toolStripMenuItemDownloadSortDownloadTime.Name = "toolStripMenuItemDownloadSortDownloadTime";
            this.toolStripMenuItemDownloadSortDownloadTime.Size = new System.Drawing.Size(244, 22);
            this.toolStripMenuItemDownloadSortDownloadTime.Text = "Sort By Download Date/Time";
            this.toolStripMenuItemDownloadSortDownloadTime.Click += new System.EventHandler(this.toolStripMenuItemDownloadSortDownloadTime_Click);
            // 
            // toolStripMenuItemDownloadSortIsDuplicate
            // 
            this.toolStripMenuItemDownloadSortIsDuplicate.Name = "toolStripMenuItemDownloadSortIsDuplicate";
            this.toolStripMenuItemDownloadSortIsDuplicate.Size = new System.Drawing.Size(244, 22);
            this.toolStripMenuItemDownloadSortIsDuplicate.Text = "Non-Duplicates First";
            this.toolStripMenuItemDownloadSortIsDuplicate.Click += new System.EventHandler(this.toolStripMenuItemDownloadSortIsDuplicate_Click);
            // 
            // toolStripMenuItemDownloadSortFileName
            // 
            this.toolStripMenuItemDownloadSortFileName.Name = "toolStripMenuItemDownloadSortFileName";
            this.toolStripMenuItemDownloadSortFileName.Size = new System.Drawing.Size(244, 22);
            this.toolStripMenuItemDownloadSortFileName.Text = "Sort By File Name";
            this.toolStripMenuItemDownloadSortFileName.Click += new System.EventHandler(this.toolStripMenuItemDownloadSortFileName_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(307, 6);
            // 
            // toolStripMenuItemDownloadOpenMap
            // 
            this.toolStripMenuItemDownloadOpenMap.Name = "toolStripMenuItemDownloadOpenMap";
            this.toolStripMenuItemDownloadOpenMap.Size = new System.Drawing.Size(310, 22);
            this.toolStripMenuItemDownloadOpenMap.Text = "Open GPS Coordinates";
            this.toolStripMenuItemDownloadOpenMap.Click += new System.EventHandler(this.toolStripMenuItemDownloadOpenMap_Click);
            // 
            // toolStripSeparator10
            // 
            this.toolStripSeparator10.Name = "toolStripSeparator10";
            this.toolStripSeparator10.Size = new System.Drawing.Size(307, 6);
            // 
            // toolStripMenuItemDownloadExportSelectedExcel
            // 
            this.toolStripMenuItemDownloadExportSelectedExcel.Name = "toolStripMenuItemDownloadExportSelectedExcel";
            this.toolStripMenuItemDownloadExportSelectedExcel.Size = new System.Drawing.Size(310, 22);
            this.toolStripMenuItemDownloadExportSelectedExcel.Text = "Export Selected To MS Excel File";
            this.toolStripMenuItemDownloadExportSelectedExcel.Click += new System.EventHandler(this.toolStripMenuItemDownloadExportExcel_Click);
            // 
            // toolStripMenuItemDownloadExportSelectedAccess
            // 
            this.toolStripMenuItemDownloadExportSelectedAccess.Name = "toolStripMenuItemDownloadExportSelectedAccess";
            this.toolStripMenuItemDownloadExportSelectedAccess.Size = new System.Drawing.Size(310, 22);
            this.toolStripMenuItemDownloadExportSelectedAccess.Text = "Export Selected To MS Access Database";
            this.toolStripMenuItemDownloadExportSelectedAccess.Click += new System.EventHandler(this.toolStripMenuItemDownloadExportAccess_Click);
            // 
            // toolStripMenuItemDownloadExportSelectedText
            // 
            this.toolStripMenuItemDownloadExportSelectedText.Name = "toolStripMenuItemDownloadExportSelectedText";
            this.toolStripMenuItemDownloadExportSelectedText.Size = new System.Drawing.Size(310, 22);
            this.toolStripMenuItemDownloadExportSelectedText.Text = "Export Selected To Text File";
            this.toolStripMenuItemDownloadExportSelectedText.Click += new System.EventHandler(this.toolStripMenuItemDownloadExportText_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(307, 6);
            // 
            // toolStripMenuItemDownloadDeleteSelected
            // 
            this.toolStripMenuItemDownloadDeleteSelected.Name = "toolStripMenuItemDownloadDeleteSelected";
            this.toolStripMenuItemDownloadDeleteSelected.Size = new System.Drawing.Size(310, 22);
            this.toolStripMenuItemDownloadDeleteSelected.Text = "Delete Selected";
            this.toolStripMenuItemDownloadDeleteSelected.Click += new System.EventHandler(this.toolStripMenuItemDownloadDeleteSelected_Click);
            // 
            // dataTableDownloadBindingSource
            // 
            this.dataTableDownloadBindingSource.DataMember = "DataTableDownload";
            this.dataTableDownloadBindingSource.DataSource = this.dataSetTags;
            this.dataTableDownloadBindingSource.ListChanged += new System.ComponentModel.ListChangedEventHandler(this.dataTableDownloadBindingSource_ListChanged);
            // 
            // dataSetTags
            // 
            this.dataSetTags.DataSetName = "DataSetTags";
            this.dataSetTags.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // statusStripDownload
            // 
            this.statusStripDownload.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.statusStripDownload.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabelDownloadSpring,
            this.toolStripStatusLabelDownloadListStatus});
            this.statusStripDownload.Location = new System.Drawing.Point(1, 543);
            this.statusStripDownload.Name = "statusStripDownload";
            this.statusStripDownload.Size = new System.Drawing.Size(967, 22);
            this.statusStripDownload.TabIndex = 4;
            this.statusStripDownload.Text = "List Status";
            // 
            // toolStripStatusLabelDownloadSpring
            // 
            this.toolStripStatusLabelDownloadSpring.Name = "toolStripStatusLabelDownloadSpring";
            this.toolStripStatusLabelDownloadSpring.Size = new System.Drawing.Size(831, 17);
            this.toolStripStatusLabelDownloadSpring.Spring = true;
            // 
            // toolStripStatusLabelDownloadListStatus
            // 
            this.toolStripStatusLabelDownloadListStatus.Name = "toolStripStatusLabelDownloadListStatus";
            this.toolStripStatusLabelDownloadListStatus.Size = new System.Drawing.Size(121, 17);
            this.toolStripStatusLabelDownloadListStatus.Text = "DownloadListStatus";
            // 
            // panelDownloadNavigator
            // 
            this.panelDownloadNavigator.Controls.Add(this.bindingNavigatorDownloadDisplayed);
            this.panelDownloadNavigator.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelDownloadNavigator.Location = new System.Drawing.Point(1, 2);
            this.panelDownloadNavigator.Name = "panelDownloadNavigator";
            this.panelDownloadNavigator.Size = new System.Drawing.Size(967, 26);
            this.panelDownloadNavigator.TabIndex = 5;
            // 
            // bindingNavigatorDownloadDisplayed
            // 
            this.bindingNavigatorDownloadDisplayed.AddNewItem = null;
            this.bindingNavigatorDownloadDisplayed.AllowMerge = false;
            this.bindingNavigatorDownloadDisplayed.BindingSource = this.bindingSourceDownloadNavigator;
            this.bindingNavigatorDownloadDisplayed.CountItem = this.bindingDownloadNavigatorCountItem;
            this.bindingNavigatorDownloadDisplayed.DeleteItem = null;
            this.bindingNavigatorDownloadDisplayed.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.bindingNavigatorDownloadDisplayed.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.bindingDownloadNavigatorPagesItem,
            this.bindingDownloadNavigatorMoveFirstItem,
            this.bindingDownloadNavigatorMovePreviousItem,
            this.bindingNavigatorSeparator,
            this.bindingDownloadNavigatorPositionItem,
            this.bindingDownloadNavigatorCountItem,
            this.bindingNavigatorSeparator1,
            this.bindingDownloadNavigatorMoveNextItem,
            this.bindingDownloadNavigatorMoveLastItem,
            this.bindingNavigatorSeparator2,
            this.bindingDownloadNavigatorDisplayedItem});
            this.bindingNavigatorDownloadDisplayed.Location = new System.Drawing.Point(0, 0);
            this.bindingNavigatorDownloadDisplayed.MoveFirstItem = this.bindingDownloadNavigatorMoveFirstItem;
            this.bindingNavigatorDownloadDisplayed.MoveLastItem = this.bindingDownloadNavigatorMoveLastItem;
            this.bindingNavigatorDownloadDisplayed.MoveNextItem = this.bindingDownloadNavigatorMoveNextItem;
            this.bindingNavigatorDownloadDisplayed.MovePreviousItem = this.bindingDownloadNavigatorMovePreviousItem;
            this.bindingNavigatorDownloadDisplayed.Name = "bindingNavigatorDownloadDisplayed";
            this.bindingNavigatorDownloadDisplayed.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
            this.bindingNavigatorDownloadDisplayed.PositionItem = this.bindingDownloadNavigatorPositionItem;
            this.bindingNavigatorDownloadDisplayed.Size = new System.Drawing.Size(967, 31);
            this.bindingNavigatorDownloadDisplayed.TabIndex = 0;
            this.bindingNavigatorDownloadDisplayed.Text = "Download List Navigator";
            // 
            // bindingSourceDownloadNavigator
            // 
            this.bindingSourceDownloadNavigator.CurrentChanged += new System.EventHandler(this.bindingSourceDownloadNavigator_CurrentChanged);
            // 
            // bindingDownloadNavigatorCountItem
            // 
            this.bindingDownloadNavigatorCountItem.Name = "bindingDownloadNavigatorCountItem";
            this.bindingDownloadNavigatorCountItem.Size = new System.Drawing.Size(39, 28);
            this.bindingDownloadNavigatorCountItem.Text = "of {0}";
            this.bindingDownloadNavigatorCountItem.ToolTipText = "Total number of items";
            // 
            // bindingDownloadNavigatorPagesItem
            // 
            this.bindingDownloadNavigatorPagesItem.Name = "bindingDownloadNavigatorPagesItem";
            this.bindingDownloadNavigatorPagesItem.Size = new System.Drawing.Size(50, 28);
            this.bindingDownloadNavigatorPagesItem.Text = "Pages: ";
            // 
            // bindingDownloadNavigatorMoveFirstItem
            // 
            this.bindingDownloadNavigatorMoveFirstItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.bindingDownloadNavigatorMoveFirstItem.Image = ((System.Drawing.Image)(resources.GetObject("bindingDownloadNavigatorMoveFirstItem.Image")));
            this.bindingDownloadNavigatorMoveFirstItem.Name = "bindingDownloadNavigatorMoveFirstItem";
            this.bindingDownloadNavigatorMoveFirstItem.RightToLeftAutoMirrorImage = true;
            this.bindingDownloadNavigatorMoveFirstItem.Size = new System.Drawing.Size(28, 28);
            this.bindingDownloadNavigatorMoveFirstItem.Text = "Move first";
            // 
            // bindingDownloadNavigatorMovePreviousItem
            // 
            this.bindingDownloadNavigatorMovePreviousItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.bindingDownloadNavigatorMovePreviousItem.Image = ((System.Drawing.Image)(resources.GetObject("bindingDownloadNavigatorMovePreviousItem.Image")));
            this.bindingDownloadNavigatorMovePreviousItem.Name = "bindingDownloadNavigatorMovePreviousItem";
            this.bindingDownloadNavigatorMovePreviousItem.RightToLeftAutoMirrorImage = true;
            this.bindingDownloadNavigatorMovePreviousItem.Size = new System.Drawing.Size(28, 28);
            this.bindingDownloadNavigatorMovePreviousItem.Text = "Move previous";
            // 
            // bindingNavigatorSeparator
            // 
            this.bindingNavigatorSeparator.Name = "bindingNavigatorSeparator";
            this.bindingNavigatorSeparator.Size = new System.Drawing.Size(6, 31);
            // 
            // bindingDownloadNavigatorPositionItem
            // 
            this.bindingDownloadNavigatorPositionItem.AccessibleName = "Position";
            this.bindingDownloadNavigatorPositionItem.AutoSize = false;
            this.bindingDownloadNavigatorPositionItem.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.bindingDownloadNavigatorPositionItem.Name = "bindingDownloadNavigatorPositionItem";
            this.bindingDownloadNavigatorPositionItem.ReadOnly = true;
            this.bindingDownloadNavigatorPositionItem.Size = new System.Drawing.Size(50, 23);
            this.bindingDownloadNavigatorPositionItem.Text = "0";
            this.bindingDownloadNavigatorPositionItem.ToolTipText = "Current position";
            // 
            // bindingNavigatorSeparator1
            // 
            this.bindingNavigatorSeparator1.Name = "bindingNavigatorSeparator1";
            this.bindingNavigatorSeparator1.Size = new System.Drawing.Size(6, 31);
            // 
            // bindingDownloadNavigatorMoveNextItem
            // 
            this.bindingDownloadNavigatorMoveNextItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.bindingDownloadNavigatorMoveNextItem.Image = ((System.Drawing.Image)(resources.GetObject("bindingDownloadNavigatorMoveNextItem.Image")));
            this.bindingDownloadNavigatorMoveNextItem.Name = "bindingDownloadNavigatorMoveNextItem";
            this.bindingDownloadNavigatorMoveNextItem.RightToLeftAutoMirrorImage = true;
            this.bindingDownloadNavigatorMoveNextItem.Size = new System.Drawing.Size(28, 28);
            this.bindingDownloadNavigatorMoveNextItem.Text = "Move next";
            // 
            // bindingDownloadNavigatorMoveLastItem
            // 
            this.bindingDownloadNavigatorMoveLastItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.bindingDownloadNavigatorMoveLastItem.Image = ((System.Drawing.Image)(resources.GetObject("bindingDownloadNavigatorMoveLastItem.Image")));
            this.bindingDownloadNavigatorMoveLastItem.Name = "bindingDownloadNavigatorMoveLastItem";
            this.bindingDownloadNavigatorMoveLastItem.RightToLeftAutoMirrorImage = true;
            this.bindingDownloadNavigatorMoveLastItem.Size = new System.Drawing.Size(28, 28);
            this.bindingDownloadNavigatorMoveLastItem.Text = "Move last";
            // 
            // bindingNavigatorSeparator2
            // 
            this.bindingNavigatorSeparator2.Name = "bindingNavigatorSeparator2";
            this.bindingNavigatorSeparator2.Size = new System.Drawing.Size(6, 31);
            // 
            // bindingDownloadNavigatorDisplayedItem
            // 
            this.bindingDownloadNavigatorDisplayedItem.Name = "bindingDownloadNavigatorDisplayedItem";
            this.bindingDownloadNavigatorDisplayedItem.Size = new System.Drawing.Size(117, 28);
            this.bindingDownloadNavigatorDisplayedItem.Text = "Displayed Records";
            // 
            // panelDownloadListControl
            // 
            this.panelDownloadListControl.Controls.Add(this.panelDownloadListControlCenter);
            this.panelDownloadListControl.Controls.Add(this.panelDownloadListControlBottom);
            this.panelDownloadListControl.Controls.Add(this.panelDownloadListControlTop);
            this.panelDownloadListControl.Dock = System.Windows.Forms.DockStyle.Right;
            this.panelDownloadListControl.Location = new System.Drawing.Point(968, 54);
            this.panelDownloadListControl.Name = "panelDownloadListControl";
            this.panelDownloadListControl.Size = new System.Drawing.Size(190, 566);
            this.panelDownloadListControl.TabIndex = 3;
            // 
            // panelDownloadListControlCenter
            // 
            this.panelDownloadListControlCenter.Controls.Add(this.groupBoxDownloadColumnsFilter);
            this.panelDownloadListControlCenter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDownloadListControlCenter.Location = new System.Drawing.Point(0, 97);
            this.panelDownloadListControlCenter.Name = "panelDownloadListControlCenter";
            this.panelDownloadListControlCenter.Size = new System.Drawing.Size(190, 238);
            this.panelDownloadListControlCenter.TabIndex = 1;
            // 
            // groupBoxDownloadColumnsFilter
            // 
            this.groupBoxDownloadColumnsFilter.Controls.Add(this.checkedListBoxDownloadColumnsFilter);
            this.groupBoxDownloadColumnsFilter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxDownloadColumnsFilter.Location = new System.Drawing.Point(0, 0);
            this.groupBoxDownloadColumnsFilter.Name = "groupBoxDownloadColumnsFilter";
            this.groupBoxDownloadColumnsFilter.Padding = new System.Windows.Forms.Padding(6, 4, 3, 3);
            this.groupBoxDownloadColumnsFilter.Size = new System.Drawing.Size(190, 238);
            this.groupBoxDownloadColumnsFilter.TabIndex = 1;
            this.groupBoxDownloadColumnsFilter.TabStop = false;
            this.groupBoxDownloadColumnsFilter.Text = "  Columns Filter:  ";
            // 
            // checkedListBoxDownloadColumnsFilter
            // 
            this.checkedListBoxDownloadColumnsFilter.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.checkedListBoxDownloadColumnsFilter.CheckOnClick = true;
            this.checkedListBoxDownloadColumnsFilter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.checkedListBoxDownloadColumnsFilter.FormattingEnabled = true;
            this.checkedListBoxDownloadColumnsFilter.Location = new System.Drawing.Point(6, 17);
            this.checkedListBoxDownloadColumnsFilter.Name = "checkedListBoxDownloadColumnsFilter";
            this.checkedListBoxDownloadColumnsFilter.ScrollAlwaysVisible = true;
            this.checkedListBoxDownloadColumnsFilter.Size = new System.Drawing.Size(181, 218);
            this.checkedListBoxDownloadColumnsFilter.TabIndex = 0;
            this.checkedListBoxDownloadColumnsFilter.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.checkedListBoxDownloadColumnsFilter_ItemCheck);
            // 
            // panelDownloadListControlBottom
            // 
            this.panelDownloadListControlBottom.Controls.Add(this.buttonDownloadExportAccess);
            this.panelDownloadListControlBottom.Controls.Add(this.panelDownloadExportExcel);
            this.panelDownloadListControlBottom.Controls.Add(this.buttonDownloadClear);
            this.panelDownloadListControlBottom.Controls.Add(this.buttonDownloadExportText);
            this.panelDownloadListControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelDownloadListControlBottom.Location = new System.Drawing.Point(0, 335);
            this.panelDownloadListControlBottom.Name = "panelDownloadListControlBottom";
            this.panelDownloadListControlBottom.Padding = new System.Windows.Forms.Padding(6, 6, 3, 6);
            this.panelDownloadListControlBottom.Size = new System.Drawing.Size(190, 231);
            this.panelDownloadListControlBottom.TabIndex = 2;
            // 
            // buttonDownloadExportAccess
            // 
            this.buttonDownloadExportAccess.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.buttonDownloadExportAccess.Image = ((System.Drawing.Image)(resources.GetObject("buttonDownloadExportAccess.Image")));
            this.buttonDownloadExportAccess.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonDownloadExportAccess.Location = new System.Drawing.Point(6, 87);
            this.buttonDownloadExportAccess.Name = "buttonDownloadExportAccess";
            this.buttonDownloadExportAccess.Size = new System.Drawing.Size(182, 42);
            this.buttonDownloadExportAccess.TabIndex = 1;
            this.buttonDownloadExportAccess.Text = "Export to MS Access";
            this.buttonDownloadExportAccess.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonDownloadExportAccess.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.buttonDownloadExportAccess.UseVisualStyleBackColor = true;
            this.buttonDownloadExportAccess.Click += new System.EventHandler(this.buttonDownloadExportAccess_Click);
            // 
            // panelDownloadExportExcel
            // 
            this.panelDownloadExportExcel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelDownloadExportExcel.Controls.Add(this.checkBoxDownloadExportExcelSeparateFiles);
            this.panelDownloadExportExcel.Controls.Add(this.buttonDownloadExportExcel);
            this.panelDownloadExportExcel.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelDownloadExportExcel.Location = new System.Drawing.Point(6, 6);
            this.panelDownloadExportExcel.Margin = new System.Windows.Forms.Padding(2);
            this.panelDownloadExportExcel.Name = "panelDownloadExportExcel";
            this.panelDownloadExportExcel.Padding = new System.Windows.Forms.Padding(2);
            this.panelDownloadExportExcel.Size = new System.Drawing.Size(181, 76);
            this.panelDownloadExportExcel.TabIndex = 0;
            // 
            // checkBoxDownloadExportExcelSeparateFiles
            // 
            this.checkBoxDownloadExportExcelSeparateFiles.AutoSize = true;
            this.checkBoxDownloadExportExcelSeparateFiles.Location = new System.Drawing.Point(6, 53);
            this.checkBoxDownloadExportExcelSeparateFiles.Name = "checkBoxDownloadExportExcelSeparateFiles";
            this.checkBoxDownloadExportExcelSeparateFiles.Size = new System.Drawing.Size(158, 17);
            this.checkBoxDownloadExportExcelSeparateFiles.TabIndex = 2;
            this.checkBoxDownloadExportExcelSeparateFiles.Text = "New worksheet for each file";
            this.checkBoxDownloadExportExcelSeparateFiles.UseVisualStyleBackColor = true;
            // 
            // buttonDownloadExportExcel
            // 
            this.buttonDownloadExportExcel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.buttonDownloadExportExcel.Image = ((System.Drawing.Image)(resources.GetObject("buttonDownloadExportExcel.Image")));
            this.buttonDownloadExportExcel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonDownloadExportExcel.Location = new System.Drawing.Point(5, 5);
            this.buttonDownloadExportExcel.Name = "buttonDownloadExportExcel";
            this.buttonDownloadExportExcel.Size = new System.Drawing.Size(169, 42);
            this.buttonDownloadExportExcel.TabIndex = 1;
            this.buttonDownloadExportExcel.Text = "Export to MS Excel";
            this.buttonDownloadExportExcel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonDownloadExportExcel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.buttonDownloadExportExcel.UseVisualStyleBackColor = true;
            this.buttonDownloadExportExcel.Click += new System.EventHandler(this.buttonDownloadExportExcel_Click);
            // 
            // buttonDownloadClear
            // 
            this.buttonDownloadClear.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.buttonDownloadClear.Image = ((System.Drawing.Image)(resources.GetObject("buttonDownloadClear.Image")));
            this.buttonDownloadClear.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonDownloadClear.Location = new System.Drawing.Point(6, 184);
            this.buttonDownloadClear.Name = "buttonDownloadClear";
            this.buttonDownloadClear.Size = new System.Drawing.Size(182, 42);
            this.buttonDownloadClear.TabIndex = 3;
            this.buttonDownloadClear.Text = "Clear List";
            this.buttonDownloadClear.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonDownloadClear.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.buttonDownloadClear.UseVisualStyleBackColor = true;
            this.buttonDownloadClear.Click += new System.EventHandler(this.buttonDownloadClear_Click);
            // 
            // buttonDownloadExportText
            // 
            this.buttonDownloadExportText.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.buttonDownloadExportText.Image = ((System.Drawing.Image)(resources.GetObject("buttonDownloadExportText.Image")));
            this.buttonDownloadExportText.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonDownloadExportText.Location = new System.Drawing.Point(6, 135);
            this.buttonDownloadExportText.Name = "buttonDownloadExportText";
            this.buttonDownloadExportText.Size = new System.Drawing.Size(182, 42);
            this.buttonDownloadExportText.TabIndex = 2;
            this.buttonDownloadExportText.Text = "Export to Text File";
            this.buttonDownloadExportText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonDownloadExportText.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.buttonDownloadExportText.UseVisualStyleBackColor = true;
            this.buttonDownloadExportText.Click += new System.EventHandler(this.buttonDownloadExportText_Click);
            // 
            // panelDownloadListControlTop
            // 
            this.panelDownloadListControlTop.Controls.Add(this.buttonDownloadRemoveTestTags);
            this.panelDownloadListControlTop.Controls.Add(this.buttonDownloadRemoveDuplicates);
            this.panelDownloadListControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelDownloadListControlTop.Location = new System.Drawing.Point(0, 0);
            this.panelDownloadListControlTop.Name = "panelDownloadListControlTop";
            this.panelDownloadListControlTop.Size = new System.Drawing.Size(190, 97);
            this.panelDownloadListControlTop.TabIndex = 0;
            // 
            // buttonDownloadRemoveTestTags
            // 
            this.buttonDownloadRemoveTestTags.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.buttonDownloadRemoveTestTags.Image = ((System.Drawing.Image)(resources.GetObject("buttonDownloadRemoveTestTags.Image")));
            this.buttonDownloadRemoveTestTags.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonDownloadRemoveTestTags.Location = new System.Drawing.Point(6, 49);
            this.buttonDownloadRemoveTestTags.Name = "buttonDownloadRemoveTestTags";
            this.buttonDownloadRemoveTestTags.Size = new System.Drawing.Size(182, 42);
            this.buttonDownloadRemoveTestTags.TabIndex = 1;
            this.buttonDownloadRemoveTestTags.Text = "Remove Test Tags";
            this.buttonDownloadRemoveTestTags.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonDownloadRemoveTestTags.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.buttonDownloadRemoveTestTags.UseVisualStyleBackColor = true;
            this.buttonDownloadRemoveTestTags.Click += new System.EventHandler(this.buttonDownloadRemoveTestTags_Click);
            // 
            // buttonDownloadRemoveDuplicates
            // 
            this.buttonDownloadRemoveDuplicates.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.buttonDownloadRemoveDuplicates.Image = ((System.Drawing.Image)(resources.GetObject("buttonDownloadRemoveDuplicates.Image")));
            this.buttonDownloadRemoveDuplicates.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonDownloadRemoveDuplicates.Location = new System.Drawing.Point(6, 1);
            this.buttonDownloadRemoveDuplicates.Name = "buttonDownloadRemoveDuplicates";
            this.buttonDownloadRemoveDuplicates.Size = new System.Drawing.Size(182, 42);
            this.buttonDownloadRemoveDuplicates.TabIndex = 0;
            this.buttonDownloadRemoveDuplicates.Text = "Remove Duplicates";
            this.buttonDownloadRemoveDuplicates.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonDownloadRemoveDuplicates.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.buttonDownloadRemoveDuplicates.UseVisualStyleBackColor = true;
            this.buttonDownloadRemoveDuplicates.Click += new System.EventHandler(this.buttonDownloadRemoveDuplicates_Click);
            // 
            // panelDownloadControl
            // 
            this.panelDownloadControl.Controls.Add(this.panelDownloadRem);
            this.panelDownloadControl.Controls.Add(this.panelDownloadDownload);
            this.panelDownloadControl.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelDownloadControl.Location = new System.Drawing.Point(0, 0);
            this.panelDownloadControl.Name = "panelDownloadControl";
            this.panelDownloadControl.Padding = new System.Windows.Forms.Padding(2);
            this.panelDownloadControl.Size = new System.Drawing.Size(1158, 54);
            this.panelDownloadControl.TabIndex = 0;
            // 
            // panelDownloadRem
            // 
            this.panelDownloadRem.Controls.Add(this.panelDownloadTitle);
            this.panelDownloadRem.Controls.Add(this.panelDownloadErase);
            this.panelDownloadRem.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDownloadRem.Location = new System.Drawing.Point(182, 2);
            this.panelDownloadRem.Name = "panelDownloadRem";
            this.panelDownloadRem.Padding = new System.Windows.Forms.Padding(4);
            this.panelDownloadRem.Size = new System.Drawing.Size(974, 50);
            this.panelDownloadRem.TabIndex = 3;
            // 
            // panelDownloadTitle
            // 
            this.panelDownloadTitle.Controls.Add(this.labelDownloadDeviceType);
            this.panelDownloadTitle.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDownloadTitle.Location = new System.Drawing.Point(4, 4);
            this.panelDownloadTitle.Name = "panelDownloadTitle";
            this.panelDownloadTitle.Size = new System.Drawing.Size(706, 42);
            this.panelDownloadTitle.TabIndex = 0;
            // 
            // labelDownloadDeviceType
            // 
            this.labelDownloadDeviceType.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelDownloadDeviceType.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.labelDownloadDeviceType.Location = new System.Drawing.Point(0, 0);
            this.labelDownloadDeviceType.Name = "labelDownloadDeviceType";
            this.labelDownloadDeviceType.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.labelDownloadDeviceType.Size = new System.Drawing.Size(706, 42);
            this.labelDownloadDeviceType.TabIndex = 7;
            this.labelDownloadDeviceType.Text = "labelDownloadDeviceType";
            this.labelDownloadDeviceType.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panelDownloadErase
            // 
            this.panelDownloadErase.Controls.Add(this.buttonDownloadErase);
            this.panelDownloadErase.Dock = System.Windows.Forms.DockStyle.Right;
            this.panelDownloadErase.Location = new System.Drawing.Point(710, 4);
            this.panelDownloadErase.Name = "panelDownloadErase";
            this.panelDownloadErase.Size = new System.Drawing.Size(260, 42);
            this.panelDownloadErase.TabIndex = 1;
            // 
            // buttonDownloadErase
            // 
            this.buttonDownloadErase.Dock = System.Windows.Forms.DockStyle.Fill;
            this.buttonDownloadErase.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.buttonDownloadErase.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.buttonDownloadErase.Location = new System.Drawing.Point(0, 0);
            this.buttonDownloadErase.Name = "buttonDownloadErase";
            this.buttonDownloadErase.Size = new System.Drawing.Size(260, 42);
            this.buttonDownloadErase.TabIndex = 7;
            this.buttonDownloadErase.Text = "Erase";
            this.buttonDownloadErase.UseVisualStyleBackColor = true;
            this.buttonDownloadErase.Click += new System.EventHandler(this.buttonDownloadErase_Click);
            // 
            // panelDownloadDownload
            // 
            this.panelDownloadDownload.Controls.Add(this.buttonDownloadDownload);
            this.panelDownloadDownload.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelDownloadDownload.Location = new System.Drawing.Point(2, 2);
            this.panelDownloadDownload.Name = "panelDownloadDownload";
            this.panelDownloadDownload.Padding = new System.Windows.Forms.Padding(4);
            this.panelDownloadDownload.Size = new System.Drawing.Size(180, 50);
            this.panelDownloadDownload.TabIndex = 0;
            // 
            // buttonDownloadDownload
            // 
            this.buttonDownloadDownload.Dock = System.Windows.Forms.DockStyle.Fill;
            this.buttonDownloadDownload.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.buttonDownloadDownload.Location = new System.Drawing.Point(4, 4);
            this.buttonDownloadDownload.Name = "buttonDownloadDownload";
            this.buttonDownloadDownload.Padding = new System.Windows.Forms.Padding(4);
            this.buttonDownloadDownload.Size = new System.Drawing.Size(172, 42);
            this.buttonDownloadDownload.TabIndex = 1;
            this.buttonDownloadDownload.Text = "Download";
            this.buttonDownloadDownload.UseVisualStyleBackColor = true;
            this.buttonDownloadDownload.Click += new System.EventHandler(this.buttonDownloadDownload_Click);
            // 
            // statusStrip
            // 
            this.statusStrip.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabelStatus,
            this.toolStripStatusLabelComBuffer,
            this.toolStripStatusLabelActivity,
            this.toolStripStatusLabelCommStatus,
            this.toolStripStatusLabelSpring,
            this.toolStripStatusLabelErrorMessage});
            this.statusStrip.Location = new System.Drawing.Point(0, 799);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.Size = new System.Drawing.Size(1184, 22);
            this.statusStrip.TabIndex = 3;
            this.statusStrip.Text = "Comm Status";
            // 
            // toolStripStatusLabelStatus
            // 
            this.toolStripStatusLabelStatus.BackColor = System.Drawing.Color.Transparent;
            this.toolStripStatusLabelStatus.Name = "toolStripStatusLabelStatus";
            this.toolStripStatusLabelStatus.Size = new System.Drawing.Size(133, 17);
            this.toolStripStatusLabelStatus.Text = "Loading Application...";
            // 
            // toolStripStatusLabelComBuffer
            // 
            this.toolStripStatusLabelComBuffer.BackColor = System.Drawing.Color.Transparent;
            this.toolStripStatusLabelComBuffer.ForeColor = System.Drawing.Color.Navy;
            this.toolStripStatusLabelComBuffer.Name = "toolStripStatusLabelComBuffer";
            this.toolStripStatusLabelComBuffer.Size = new System.Drawing.Size(84, 17);
            this.toolStripStatusLabelComBuffer.Text = "Comm Buffer";
            // 
            // toolStripStatusLabelActivity
            // 
            this.toolStripStatusLabelActivity.BackColor = System.Drawing.Color.Transparent;
            this.toolStripStatusLabelActivity.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.toolStripStatusLabelActivity.ForeColor = System.Drawing.Color.Red;
            this.toolStripStatusLabelActivity.Name = "toolStripStatusLabelActivity";
            this.toolStripStatusLabelActivity.Size = new System.Drawing.Size(50, 17);
            this.toolStripStatusLabelActivity.Text = "Activity";
            // 
            // toolStripStatusLabelCommStatus
            // 
            this.toolStripStatusLabelCommStatus.BackColor = System.Drawing.Color.Transparent;
            this.toolStripStatusLabelCommStatus.Name = "toolStripStatusLabelCommStatus";
            this.toolStripStatusLabelCommStatus.Size = new System.Drawing.Size(85, 17);
            this.toolStripStatusLabelCommStatus.Text = "Comm Status";
            // 
            // toolStripStatusLabelSpring
            // 
            this.toolStripStatusLabelSpring.BackColor = System.Drawing.Color.Transparent;
            this.toolStripStatusLabelSpring.Name = "toolStripStatusLabelSpring";
            this.toolStripStatusLabelSpring.Size = new System.Drawing.Size(610, 17);
            this.toolStripStatusLabelSpring.Spring = true;
            // 
            // toolStripStatusLabelErrorMessage
            // 
            this.toolStripStatusLabelErrorMessage.ForeColor = System.Drawing.Color.Red;
            this.toolStripStatusLabelErrorMessage.Name = "toolStripStatusLabelErrorMessage";
            this.toolStripStatusLabelErrorMessage.Size = new System.Drawing.Size(207, 17);
            this.toolStripStatusLabelErrorMessage.Text = "toolStripStatusLabelErrorMessage";
            // 
            // panelCommunication
            // 
            this.panelCommunication.Controls.Add(this.panelLogo);
            this.panelCommunication.Controls.Add(this.groupBoxCommunication);
            this.panelCommunication.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelCommunication.Location = new System.Drawing.Point(0, 24);
            this.panelCommunication.Name = "panelCommunication";
            this.panelCommunication.Padding = new System.Windows.Forms.Padding(6);
            this.panelCommunication.Size = new System.Drawing.Size(1184, 111);
            this.panelCommunication.TabIndex = 0;
            // 
            // panelLogo
            // 
            this.panelLogo.Controls.Add(this.pictureBoxLogo);
            this.panelLogo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelLogo.Location = new System.Drawing.Point(661, 6);
            this.panelLogo.Name = "panelLogo";
            this.panelLogo.Padding = new System.Windows.Forms.Padding(6, 0, 0, 0);
            this.panelLogo.Size = new System.Drawing.Size(517, 99);
            this.panelLogo.TabIndex = 1;
            // 
            // pictureBoxLogo
            // 
            this.pictureBoxLogo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBoxLogo.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxLogo.Image")));
            this.pictureBoxLogo.Location = new System.Drawing.Point(6, 0);
            this.pictureBoxLogo.Name = "pictureBoxLogo";
            this.pictureBoxLogo.Size = new System.Drawing.Size(511, 99);
            this.pictureBoxLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBoxLogo.TabIndex = 0;
            this.pictureBoxLogo.TabStop = false;
            // 
            // groupBoxCommunication
            // 
            this.groupBoxCommunication.Controls.Add(this.textBoxPortNumber);
            this.groupBoxCommunication.Controls.Add(this.textBoxIPAddress);
            this.groupBoxCommunication.Controls.Add(this.buttonConnect);
            this.groupBoxCommunication.Controls.Add(this.labelPort);
            this.groupBoxCommunication.Controls.Add(this.labelTCPIP);
            this.groupBoxCommunication.Controls.Add(this.buttonBluetooth);
            this.groupBoxCommunication.Controls.Add(this.comboBoxReader);
            this.groupBoxCommunication.Controls.Add(this.labelReader);
            this.groupBoxCommunication.Controls.Add(this.labelSerial);
            this.groupBoxCommunication.Controls.Add(this.comboBoxComSpeed);
            this.groupBoxCommunication.Controls.Add(this.buttonComOpen);
            this.groupBoxCommunication.Controls.Add(this.buttonComRefresh);
            this.groupBoxCommunication.Controls.Add(this.comboBoxSerial);
            this.groupBoxCommunication.Dock = System.Windows.Forms.DockStyle.Left;
            this.groupBoxCommunication.Location = new System.Drawing.Point(6, 6);
            this.groupBoxCommunication.Name = "groupBoxCommunication";
            this.groupBoxCommunication.Size = new System.Drawing.Size(655, 99);
            this.groupBoxCommunication.TabIndex = 0;
            this.groupBoxCommunication.TabStop = false;
            this.groupBoxCommunication.Text = "  Communication:  ";
            // 
            // textBoxPortNumber
            // 
            this.textBoxPortNumber.Location = new System.Drawing.Point(445, 71);
            this.textBoxPortNumber.Name = "textBoxPortNumber";
            this.textBoxPortNumber.Size = new System.Drawing.Size(98, 20);
            this.textBoxPortNumber.TabIndex = 14;
            this.textBoxPortNumber.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxPortNumber_KeyDown);
            this.textBoxPortNumber.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxPortNumber_KeyPress);
            // 
            // textBoxIPAddress
            // 
            this.textBoxIPAddress.Location = new System.Drawing.Point(73, 71);
            this.textBoxIPAddress.Name = "textBoxIPAddress";
            this.textBoxIPAddress.Size = new System.Drawing.Size(321, 20);
            this.textBoxIPAddress.TabIndex = 13;
            this.textBoxIPAddress.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxIPAddress_KeyDown);
            this.textBoxIPAddress.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxIPAddress_KeyPress);
            // 
            // buttonConnect
            // 
            this.buttonConnect.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonConnect.Location = new System.Drawing.Point(550, 69);
            this.buttonConnect.Name = "buttonConnect";
            this.buttonConnect.Size = new System.Drawing.Size(99, 23);
            this.buttonConnect.TabIndex = 15;
            this.buttonConnect.Text = "Connect";
            this.buttonConnect.UseVisualStyleBackColor = true;
            this.buttonConnect.Click += new System.EventHandler(this.buttonConnect_Click);
            // 
            // labelPort
            // 
            this.labelPort.AutoSize = true;
            this.labelPort.Location = new System.Drawing.Point(400, 74);
            this.labelPort.Name = "labelPort";
            this.labelPort.Size = new System.Drawing.Size(39, 13);
            this.labelPort.TabIndex = 17;
            this.labelPort.Text = "Port #:";
            // 
            // labelTCPIP
            // 
            this.labelTCPIP.AutoSize = true;
            this.labelTCPIP.Location = new System.Drawing.Point(7, 74);
            this.labelTCPIP.Name = "labelTCPIP";
            this.labelTCPIP.Size = new System.Drawing.Size(61, 13);
            this.labelTCPIP.TabIndex = 16;
            this.labelTCPIP.Text = "IP Address:";
            // 
            // buttonBluetooth
            // 
            this.buttonBluetooth.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.buttonBluetooth.Image = ((System.Drawing.Image)(resources.GetObject("buttonBluetooth.Image")));
            this.buttonBluetooth.ImageAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.buttonBluetooth.Location = new System.Drawing.Point(351, 43);
            this.buttonBluetooth.Name = "buttonBluetooth";
            this.buttonBluetooth.Size = new System.Drawing.Size(43, 23);
            this.buttonBluetooth.TabIndex = 4;
            this.buttonBluetooth.UseVisualStyleBackColor = true;
            this.buttonBluetooth.Click += new System.EventHandler(this.buttonBluetooth_Click);
            // 
            // comboBoxReader
            // 
            this.comboBoxReader.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxReader.FormattingEnabled = true;
            this.comboBoxReader.Location = new System.Drawing.Point(73, 18);
            this.comboBoxReader.Name = "comboBoxReader";
            this.comboBoxReader.Size = new System.Drawing.Size(220, 21);
            this.comboBoxReader.TabIndex = 1;
            this.comboBoxReader.SelectedIndexChanged += new System.EventHandler(this.comboBoxReader_SelectedIndexChanged);
            // 
            // labelReader
            // 
            this.labelReader.AutoSize = true;
            this.labelReader.Location = new System.Drawing.Point(6, 21);
            this.labelReader.Name = "labelReader";
            this.labelReader.Size = new System.Drawing.Size(45, 13);
            this.labelReader.TabIndex = 0;
            this.labelReader.Text = "Reader:";
            // 
            // labelSerial
            // 
            this.labelSerial.AutoSize = true;
            this.labelSerial.Location = new System.Drawing.Point(6, 48);
            this.labelSerial.Name = "labelSerial";
            this.labelSerial.Size = new System.Drawing.Size(58, 13);
            this.labelSerial.TabIndex = 2;
            this.labelSerial.Text = "Serial Port:";
            // 
            // comboBoxComSpeed
            // 
            this.comboBoxComSpeed.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxComSpeed.FormattingEnabled = true;
            this.comboBoxComSpeed.Location = new System.Drawing.Point(485, 44);
            this.comboBoxComSpeed.Name = "comboBoxComSpeed";
            this.comboBoxComSpeed.Size = new System.Drawing.Size(82, 21);
            this.comboBoxComSpeed.TabIndex = 6;
            this.comboBoxComSpeed.SelectedIndexChanged += new System.EventHandler(this.comboBoxComSpeed_SelectedIndexChanged);
            // 
            // buttonComOpen
            // 
            this.buttonComOpen.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.buttonComOpen.Location = new System.Drawing.Point(573, 43);
            this.buttonComOpen.Name = "buttonComOpen";
            this.buttonComOpen.Size = new System.Drawing.Size(76, 23);
            this.buttonComOpen.TabIndex = 7;
            this.buttonComOpen.Text = "Open";
            this.buttonComOpen.UseVisualStyleBackColor = true;
            this.buttonComOpen.Click += new System.EventHandler(this.buttonComOpen_Click);
            // 
            // buttonComRefresh
            // 
            this.buttonComRefresh.Location = new System.Drawing.Point(400, 43);
            this.buttonComRefresh.Name = "buttonComRefresh";
            this.buttonComRefresh.Size = new System.Drawing.Size(79, 23);
            this.buttonComRefresh.TabIndex = 5;
            this.buttonComRefresh.Text = "Refresh";
            this.buttonComRefresh.UseVisualStyleBackColor = true;
            this.buttonComRefresh.Click += new System.EventHandler(this.buttonComRefresh_Click);
            // 
            // comboBoxSerial
            // 
            this.comboBoxSerial.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSerial.FormattingEnabled = true;
            this.comboBoxSerial.Location = new System.Drawing.Point(73, 44);
            this.comboBoxSerial.Name = "comboBoxSerial";
            this.comboBoxSerial.Size = new System.Drawing.Size(272, 21);
            this.comboBoxSerial.TabIndex = 3;
            this.comboBoxSerial.SelectedIndexChanged += new System.EventHandler(this.comboBoxComPort_SelectedIndexChanged);
            // 
            // timerSystem
            // 
            this.timerSystem.Tick += new System.EventHandler(this.timerSystem_Tick);
            // 
            // menuStrip
            // 
            this.menuStrip.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.toolsToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.menuStrip.Location = new System.Drawing.Point(0, 0);
            this.menuStrip.Name = "menuStrip";
            this.menuStrip.Padding = new System.Windows.Forms.Padding(4, 1, 0, 1);
            this.menuStrip.Size = new System.Drawing.Size(1184, 24);
            this.menuStrip.TabIndex = 5;
            this.menuStrip.Text = "Menu Strip";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemExit});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(39, 22);
            this.fileToolStripMenuItem.Text = "File";
            // 
            // toolStripMenuItemExit
            // 
            this.toolStripMenuItemExit.Name = "toolStripMenuItemExit";
            this.toolStripMenuItemExit.Size = new System.Drawing.Size(96, 22);
            this.toolStripMenuItemExit.Text = "Exit";
            this.toolStripMenuItemExit.Click += new System.EventHandler(this.toolStripMenuItemExit_Click);
            // 
            // toolsToolStripMenuItem
            // 
            this.toolsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemTagConverter,
            this.toolStripMenuItemLantronix,
            this.toolStripSeparator1,
            this.toolStripMenuItemSettings});
            this.toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
            this.toolsToolStripMenuItem.Size = new System.Drawing.Size(51, 22);
            this.toolsToolStripMenuItem.Text = "Tools";
            // 
            // toolStripMenuItemTagConverter
            // 
            this.toolStripMenuItemTagConverter.Name = "toolStripMenuItemTagConverter";
            this.toolStripMenuItemTagConverter.Size = new System.Drawing.Size(233, 22);
            this.toolStripMenuItemTagConverter.Text = "Tag ID Converter";
            this.toolStripMenuItemTagConverter.Click += new System.EventHandler(this.toolStripMenuItemTagConverter_Click);
            // 
            // toolStripMenuItemLantronix
            // 
            this.toolStripMenuItemLantronix.Name = "toolStripMenuItemLantronix";
            this.toolStripMenuItemLantronix.Size = new System.Drawing.Size(233, 22);
            this.toolStripMenuItemLantronix.Text = "Network Devices Discovery";
            this.toolStripMenuItemLantronix.Click += new System.EventHandler(this.toolStripMenuItemLantronix_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(230, 6);
            // 
            // toolStripMenuItemSettings
            // 
            this.toolStripMenuItemSettings.Name = "toolStripMenuItemSettings";
            this.toolStripMenuItemSettings.Size = new System.Drawing.Size(233, 22);
            this.toolStripMenuItemSettings.Text = "Settings";
        }
    }
}
