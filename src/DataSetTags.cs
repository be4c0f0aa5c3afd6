//------------------------------------------------------------------------------
// Typed DataSet of the tag database: one table, DataTableDownload, one row per downloaded tag.
// Written in the form of a designer-generated typed DataSet;
// MainForm.PortLookup.AppSettings.Database.cs reads and writes it as XML
// (DataBaseManager_DoLoadDatabase / DataBaseManager_DoSaveDatabase), so the table and column
// names below are the element names of tags.records.
//------------------------------------------------------------------------------

#pragma warning disable 1591

namespace DeviceMan {
    
    
    [global::System.Serializable()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.ComponentModel.ToolboxItem(true)]
    [global::System.Xml.Serialization.XmlSchemaProviderAttribute("GetTypedDataSetSchema")]
    [global::System.Xml.Serialization.XmlRootAttribute("DataSetTags")]
    [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.DataSet")]
    public partial class DataSetTags : global::System.Data.DataSet {
        
        /// <summary>
        /// Cached reference to the dataset's one table. InitVars reassigns it from base.Tables by
        /// name, so after deserialization it is null when the incoming schema had no
        /// DataTableDownload table, and the typed DataTableDownload property then returns null too.
        /// </summary>
        private DataTableDownloadDataTable tableDataTableDownload;
        
        /// <summary>
        /// Backing value for the SchemaSerializationMode override. It starts as IncludeSchema, and
        /// InitClass sets the same value again. It is read when the set is serialized to decide
        /// whether the schema travels with the data, and Clone copies it onto the copy.
        /// </summary>
        private global::System.Data.SchemaSerializationMode _schemaSerializationMode = global::System.Data.SchemaSerializationMode.IncludeSchema;
        
        /// <summary>
        /// BeginInit and EndInit wrap InitClass so that the dataset settings, the table, its
        /// columns and the key constraint are set up as one initialization before the object is
        /// used.
        /// </summary>
        public DataSetTags() {
            this.BeginInit();
            this.InitClass();
            this.EndInit();
        }
        
        /// <summary>
        /// Deserialization constructor. The false passed to the base constructor means the base
        /// does not build the schema itself; this body does it. In binary form the base has already
        /// restored the tables, so InitVars(false) only re-points the table field, and the table's
        /// own serialization constructor binds its column fields.
        /// </summary>
        protected DataSetTags(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : 
                base(info, context, false) {
            if ((this.IsBinarySerialized(info, context) == true)) {
                this.InitVars(false);
                return;
            }
            // The schema text stored under "XmlSchema" in the serialization info. The branch below
            // either rebuilds the typed table from it or reads it straight into this set.
            string strSchema = ((string)(info.GetValue("XmlSchema", typeof(string))));
            // The schema is first read into a plain DataSet. A typed shell of its table is added,
            // Merge with MissingSchemaAction.Add then brings the columns into that shell, and only
            // after that does InitVars bind the column fields. Calling InitVars before Merge would
            // leave every column field null.
            if ((this.DetermineSchemaSerializationMode(info, context) == global::System.Data.SchemaSerializationMode.IncludeSchema)) {
                global::System.Data.DataSet ds = new global::System.Data.DataSet();
                ds.ReadXmlSchema(new global::System.Xml.XmlTextReader(new global::System.IO.StringReader(strSchema)));
                if ((ds.Tables["DataTableDownload"] != null)) {
                    base.Tables.Add(new DataTableDownloadDataTable(ds.Tables["DataTableDownload"]));
                }
                // The dataset-level settings are copied from the schema-built set before Merge, so
                // the merged table lands in a set whose case sensitivity, locale and namespace
                // already match the source.
                this.DataSetName = ds.DataSetName;
                this.Prefix = ds.Prefix;
                this.Namespace = ds.Namespace;
                this.Locale = ds.Locale;
                this.CaseSensitive = ds.CaseSensitive;
                this.EnforceConstraints = ds.EnforceConstraints;
                this.Merge(ds, false, global::System.Data.MissingSchemaAction.Add);
                this.InitVars();
            }
            else {
                this.ReadXmlSchema(new global::System.Xml.XmlTextReader(new global::System.IO.StringReader(strSchema)));
            }
            // Restores the row data from the serialization info onto the schema set up above. Both
            // branches rely on this call, since neither of them loads rows.
            this.GetSerializationData(info, context);
        }
        
        /// <summary>
        /// Hidden from the property grid, while DesignerSerializationVisibility.Content tells a
        /// designer to serialize the table's contents through this property. This matters because
        /// ShouldSerializeTables returns false.
        /// </summary>
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public DataTableDownloadDataTable DataTableDownload {
            get {
                return this.tableDataTableDownload;
            }
        }
        
        [global::System.ComponentModel.BrowsableAttribute(true)]
        [global::System.ComponentModel.DesignerSerializationVisibilityAttribute(global::System.ComponentModel.DesignerSerializationVisibility.Visible)]
        public override global::System.Data.SchemaSerializationMode SchemaSerializationMode {
            get {
                return this._schemaSerializationMode;
            }
            set {
                this._schemaSerializationMode = value;
            }
        }
        
        /// <summary>
        /// base.Clone copies the structure only, with no rows. InitVars then points the clone's
        /// field and column fields at the clone's own table. The serialization mode is copied
        /// explicitly so the clone writes its schema the same way.
        /// </summary>
        public override global::System.Data.DataSet Clone() {
            DataSetTags cln = ((DataSetTags)(base.Clone()));
            cln.InitVars();
            cln.SchemaSerializationMode = this.SchemaSerializationMode;
            return cln;
        }
        
        /// <summary>
        /// Returning false keeps the generic Tables collection from being serialized by a designer.
        /// The typed DataTableDownload property above is the route used instead.
        /// </summary>
        protected override bool ShouldSerializeTables() {
            return false;
        }
        
        /// <summary>
        /// Same as ShouldSerializeTables, for the Relations collection. The set defines no
        /// relations.
        /// </summary>
        protected override bool ShouldSerializeRelations() {
            return false;
        }
        
        /// <summary>
        /// Called when the set is read through XML serialization. In IncludeSchema mode, Reset
        /// empties the set first, because the incoming XML carries its own schema and the rebuild
        /// below re-adds the table. Otherwise the XML is read onto the existing typed table, and
        /// InitVars rebinds the fields.
        /// </summary>
        protected override void ReadXmlSerializable(global::System.Xml.XmlReader reader) {
            if ((this.DetermineSchemaSerializationMode(reader) == global::System.Data.SchemaSerializationMode.IncludeSchema)) {
                this.Reset();
                global::System.Data.DataSet ds = new global::System.Data.DataSet();
                ds.ReadXml(reader);
                if ((ds.Tables["DataTableDownload"] != null)) {
                    base.Tables.Add(new DataTableDownloadDataTable(ds.Tables["DataTableDownload"]));
                }
                this.DataSetName = ds.DataSetName;
                this.Prefix = ds.Prefix;
                this.Namespace = ds.Namespace;
                this.Locale = ds.Locale;
                this.CaseSensitive = ds.CaseSensitive;
                this.EnforceConstraints = ds.EnforceConstraints;
                this.Merge(ds, false, global::System.Data.MissingSchemaAction.Add);
                this.InitVars();
            }
            else {
                this.ReadXml(reader);
                this.InitVars();
            }
        }
        
        /// <summary>
        /// Writes this set's schema into a memory stream and parses it back as an XmlSchema object.
        /// Passing null as the encoding lets XmlTextWriter use its default UTF-8.
        /// </summary>
        protected override global::System.Xml.Schema.XmlSchema GetSchemaSerializable() {
            global::System.IO.MemoryStream stream = new global::System.IO.MemoryStream();
            this.WriteXmlSchema(new global::System.Xml.XmlTextWriter(stream, null));
            // Rewinds the stream after writing. Without this the reader would start at the end and
            // find no schema.
            stream.Position = 0;
            return global::System.Xml.Schema.XmlSchema.Read(new global::System.Xml.XmlTextReader(stream), null);
        }
        
        /// <summary>
        /// Rebinds the table field and also the table's column fields. This is the form used after
        /// Merge, ReadXml and Clone.
        /// </summary>
        internal void InitVars() {
            this.InitVars(true);
        }
        
        /// <summary>
        /// With initTable false, only the table field is reassigned. The binary deserialization
        /// path uses this form, because the table's own constructor has already bound its columns.
        /// A null table is skipped rather than dereferenced.
        /// </summary>
        internal void InitVars(bool initTable) {
            this.tableDataTableDownload = ((DataTableDownloadDataTable)(base.Tables["DataTableDownload"]));
            if ((initTable == true)) {
                if ((this.tableDataTableDownload != null)) {
                    this.tableDataTableDownload.InitVars();
                }
            }
        }
        
        /// <summary>
        /// Builds the fixed structure: the dataset name, an empty prefix, the namespace string that
        /// the XML schema and GetTypedDataSetSchema use, enforced constraints, and the one table.
        /// EnforceConstraints true makes the Index_Tag key constraint active for loads and edits.
        /// </summary>
        private void InitClass() {
            this.DataSetName = "DataSetTags";
            this.Prefix = "";
            this.Namespace = "http://tempuri.org/DataSetTags.xsd";
            this.EnforceConstraints = true;
            this.SchemaSerializationMode = global::System.Data.SchemaSerializationMode.IncludeSchema;
            this.tableDataTableDownload = new DataTableDownloadDataTable();
            base.Tables.Add(this.tableDataTableDownload);
        }
        
        /// <summary>
        /// Schema provider named by the XmlSchemaProvider attribute on the class. It returns a
        /// complex type whose content is any element in this set's namespace, and it makes sure the
        /// set's full schema is present in xs. A fresh DataSetTags is built only to obtain that
        /// namespace and schema.
        /// </summary>
        public static global::System.Xml.Schema.XmlSchemaComplexType GetTypedDataSetSchema(global::System.Xml.Schema.XmlSchemaSet xs) {
            DataSetTags ds = new DataSetTags();
            global::System.Xml.Schema.XmlSchemaComplexType type = new global::System.Xml.Schema.XmlSchemaComplexType();
            global::System.Xml.Schema.XmlSchemaSequence sequence = new global::System.Xml.Schema.XmlSchemaSequence();
            global::System.Xml.Schema.XmlSchemaAny any = new global::System.Xml.Schema.XmlSchemaAny();
            any.Namespace = ds.Namespace;
            sequence.Items.Add(any);
            type.Particle = sequence;
            // The serialized form of a new instance's schema. It is compared below with every
            // schema already in xs under the same target namespace.
            global::System.Xml.Schema.XmlSchema dsSchema = ds.GetSchemaSerializable();
            // When xs already holds schemas for this namespace, each one is written out and
            // compared byte by byte with this set's schema. If a match is found, the type is
            // returned without adding a second copy.
            if (xs.Contains(dsSchema.TargetNamespace)) {
                global::System.IO.MemoryStream s1 = new global::System.IO.MemoryStream();
                global::System.IO.MemoryStream s2 = new global::System.IO.MemoryStream();
                try {
                    global::System.Xml.Schema.XmlSchema schema = null;
                    dsSchema.Write(s1);
                    // Walks only the schemas registered under this target namespace. If the loop
                    // ends without an early return, the code falls through to xs.Add below.
                    for (global::System.Collections.IEnumerator schemas = xs.Schemas(dsSchema.TargetNamespace).GetEnumerator(); schemas.MoveNext(); ) {
                        schema = ((global::System.Xml.Schema.XmlSchema)(schemas.Current));
                        // s2 is reused for each candidate schema, so it is truncated first.
                        // Otherwise bytes from an earlier, longer schema would remain after the
                        // new ones and change its length.
                        s2.SetLength(0);
                        schema.Write(s2);
                        // The lengths are compared first. Schemas of different byte lengths are
                        // skipped without reading. For example, a 900-byte candidate is never
                        // compared with an 880-byte s1.
                        if ((s1.Length == s2.Length)) {
                            s1.Position = 0;
                            s2.Position = 0;
                            // Reads s1 and s2 in step and stops at the end of s1 or after the
                            // first pair of bytes that differ. The empty body is intended: all the
                            // work happens in the loop condition.
                            for (; ((s1.Position != s1.Length) 
                                        && (s1.ReadByte() == s2.ReadByte())); ) {
                                ;
                            }
                            // The candidate counts as equal when s1's position has reached its
                            // length. In that case the existing schema is left as is and only the
                            // wrapper type is returned.
                            if ((s1.Position == s1.Length)) {
                                return type;
                            }
                        }
                    }
                }
                finally {
                    // Runs on every exit, including the early return inside the loop, so both
                    // memory streams are closed. The null checks cannot fail here, because both
                    // streams are assigned before the try.
                    if ((s1 != null)) {
                        s1.Close();
                    }
                    if ((s2 != null)) {
                        s2.Close();
                    }
                }
            }
            // Reached when there was no schema for the namespace, or when no candidate matched.
            // The set's schema is then registered in xs.
            xs.Add(dsSchema);
            return type;
        }
        
        /// <summary>
        /// One row per downloaded tag. Index_Tag is the key the grid's selection is deleted by
        /// (MainForm.Download.cs); Temperature is the byte kept by older databases, converted
        /// into NewTemperature (degrees) when the database is loaded
        /// (MainForm.PortLookup.AppSettings.Database.cs).
        /// </summary>
        [global::System.Serializable()]
        [global::System.Xml.Serialization.XmlSchemaProviderAttribute("GetTypedTableSchema")]
        public partial class DataTableDownloadDataTable : global::System.Data.DataTable, global::System.Collections.Generic.IEnumerable<DataTableDownloadRow> {
            
            /// <summary>
            /// The fourteen column fields are set by InitClass for a new table, or by InitVars for
            /// a table filled from a schema or a copy. Every typed row property and Is...Null
            /// helper goes through them, so they must be bound before any row is read.
            /// </summary>
            private global::System.Data.DataColumn columnIndex_Tag;
            
            private global::System.Data.DataColumn columnScanDateTime;
            
            private global::System.Data.DataColumn columnDownloadDateTime;
            
            private global::System.Data.DataColumn columnSerialNum;
            
            private global::System.Data.DataColumn columnReaderID;
            
            private global::System.Data.DataColumn columnAntennaID;
            
            private global::System.Data.DataColumn columnTagID;
            
            private global::System.Data.DataColumn columnTemperature;
            
            private global::System.Data.DataColumn columnNewTemperature;
            
            private global::System.Data.DataColumn columnSignalLevel;
            
            private global::System.Data.DataColumn columnIsDuplicate;
            
            private global::System.Data.DataColumn columnGPS_Longitude;
            
            private global::System.Data.DataColumn columnGPS_Latitude;
            
            private global::System.Data.DataColumn columnFileName;
            
            /// <summary>
            /// The table name is set before InitClass. Lookups such as
            /// base.Tables["DataTableDownload"] in DataSetTags.InitVars and the XML element names
            /// depend on this exact name.
            /// </summary>
            public DataTableDownloadDataTable() {
                this.TableName = "DataTableDownload";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }
            
            /// <summary>
            /// Builds an empty typed shell that copies only table-level settings from an existing
            /// table, not its columns. CaseSensitive, Locale and Namespace are copied only when
            /// they differ from the source's own DataSet. Otherwise they are inherited from
            /// whichever set this table joins. The source must belong to a DataSet, since
            /// table.DataSet is dereferenced.
            /// </summary>
            internal DataTableDownloadDataTable(global::System.Data.DataTable table) {
                this.TableName = table.TableName;
                if ((table.CaseSensitive != table.DataSet.CaseSensitive)) {
                    this.CaseSensitive = table.CaseSensitive;
                }
                if ((table.Locale.ToString() != table.DataSet.Locale.ToString())) {
                    this.Locale = table.Locale;
                }
                if ((table.Namespace != table.DataSet.Namespace)) {
                    this.Namespace = table.Namespace;
                }
                this.Prefix = table.Prefix;
                this.MinimumCapacity = table.MinimumCapacity;
            }
            
            /// <summary>
            /// The base constructor restores the columns and rows from the serialization info.
            /// InitVars then finds the restored columns by name.
            /// </summary>
            protected DataTableDownloadDataTable(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : 
                    base(info, context) {
                this.InitVars();
            }
            
            /// <summary>
            /// Column accessors expose the bound DataColumn objects, for example for Rows.Find,
            /// grid bindings or DataRow indexing. Each returns null if InitVars found no column of
            /// that name.
            /// </summary>
            public global::System.Data.DataColumn Index_TagColumn {
                get {
                    return this.columnIndex_Tag;
                }
            }
            
            public global::System.Data.DataColumn ScanDateTimeColumn {
                get {
                    return this.columnScanDateTime;
                }
            }
            
            public global::System.Data.DataColumn DownloadDateTimeColumn {
                get {
                    return this.columnDownloadDateTime;
                }
            }
            
            public global::System.Data.DataColumn SerialNumColumn {
                get {
                    return this.columnSerialNum;
                }
            }
            
            public global::System.Data.DataColumn ReaderIDColumn {
                get {
                    return this.columnReaderID;
                }
            }
            
            public global::System.Data.DataColumn AntennaIDColumn {
                get {
                    return this.columnAntennaID;
                }
            }
            
            public global::System.Data.DataColumn TagIDColumn {
                get {
                    return this.columnTagID;
                }
            }
            
            public global::System.Data.DataColumn TemperatureColumn {
                get {
                    return this.columnTemperature;
                }
            }
            
            public global::System.Data.DataColumn NewTemperatureColumn {
                get {
                    return this.columnNewTemperature;
                }
            }
            
            public global::System.Data.DataColumn SignalLevelColumn {
                get {
                    return this.columnSignalLevel;
                }
            }
            
            public global::System.Data.DataColumn IsDuplicateColumn {
                get {
                    return this.columnIsDuplicate;
                }
            }
            
            public global::System.Data.DataColumn GPS_LongitudeColumn {
                get {
                    return this.columnGPS_Longitude;
                }
            }
            
            public global::System.Data.DataColumn GPS_LatitudeColumn {
                get {
                    return this.columnGPS_Latitude;
                }
            }
            
            public global::System.Data.DataColumn FileNameColumn {
                get {
                    return this.columnFileName;
                }
            }
            
            /// <summary>
            /// Hidden from the property grid. The value is the live Rows.Count, so it includes rows
            /// marked Deleted but not yet accepted.
            /// </summary>
            [global::System.ComponentModel.Browsable(false)]
            public int Count {
                get {
                    return this.Rows.Count;
                }
            }
            
            /// <summary>
            /// Returns the row at a position in Rows, not by Index_Tag. The cast holds because
            /// NewRowFromBuilder makes every row of this table a DataTableDownloadRow. An index
            /// outside the row count makes Rows throw.
            /// </summary>
            public DataTableDownloadRow this[int index] {
                get {
                    return ((DataTableDownloadRow)(this.Rows[index]));
                }
            }
            
            /// <summary>
            /// The row should come from NewDataTableDownloadRow on this table. Adding it runs the
            /// Index_Tag key constraint, so a duplicate Index_Tag makes Rows.Add throw a
            /// ConstraintException.
            /// </summary>
            public void AddDataTableDownloadRow(DataTableDownloadRow row) {
                this.Rows.Add(row);
            }
            
            /// <summary>
            /// Rows.Find searches by the primary key, which is the Index_Tag unique constraint
            /// created as primary key in InitClass. It returns null when no row has that key. For
            /// example, FindByIndex_Tag(3) returns the row whose Index_Tag is 3, or null.
            /// </summary>
            public DataTableDownloadRow FindByIndex_Tag(int Index_Tag) {
                return ((DataTableDownloadRow)(this.Rows.Find(new object[] {
                            Index_Tag})));
            }
            
            /// <summary>
            /// Typed enumeration over Rows, in row order, with each row cast to
            /// DataTableDownloadRow. This is what lets foreach and LINQ run over the table
            /// directly.
            /// </summary>
            public global::System.Collections.Generic.IEnumerator<DataTableDownloadRow> GetEnumerator() {
                foreach (global::System.Data.DataRow row in this.Rows) {
                    yield return ((DataTableDownloadRow)(row));
                }
            }
            
            /// <summary>
            /// The non-generic path hands back Rows' own enumerator, so it yields untyped DataRow
            /// objects in the same order.
            /// </summary>
            global::System.Collections.IEnumerator global::System.Collections.IEnumerable.GetEnumerator() {
                return this.Rows.GetEnumerator();
            }
            
            /// <summary>
            /// base.Clone builds the copy through CreateInstance and copies the columns. InitVars
            /// then binds the copy's column fields to its own columns, not this table's.
            /// </summary>
            public override global::System.Data.DataTable Clone() {
                DataTableDownloadDataTable cln = ((DataTableDownloadDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }
            
            /// <summary>
            /// The base class calls this when it needs a new table of the same kind, as in Clone.
            /// Returning the typed class keeps copies typed.
            /// </summary>
            protected override global::System.Data.DataTable CreateInstance() {
                return new DataTableDownloadDataTable();
            }
            
            /// <summary>
            /// Looks each column up by name. A column missing from a loaded schema leaves its field
            /// null, and the typed row property for that column then fails when it is used.
            /// </summary>
            internal void InitVars() {
                this.columnIndex_Tag = base.Columns["Index_Tag"];
                this.columnScanDateTime = base.Columns["ScanDateTime"];
                this.columnDownloadDateTime = base.Columns["DownloadDateTime"];
                this.columnSerialNum = base.Columns["SerialNum"];
                this.columnReaderID = base.Columns["ReaderID"];
                this.columnAntennaID = base.Columns["AntennaID"];
                this.columnTagID = base.Columns["TagID"];
                this.columnTemperature = base.Columns["Temperature"];
                this.columnNewTemperature = base.Columns["NewTemperature"];
                this.columnSignalLevel = base.Columns["SignalLevel"];
                this.columnIsDuplicate = base.Columns["IsDuplicate"];
                this.columnGPS_Longitude = base.Columns["GPS_Longitude"];
                this.columnGPS_Latitude = base.Columns["GPS_Latitude"];
                this.columnFileName = base.Columns["FileName"];
            }
            
            /// <summary>
            /// Defines the column names and CLR types. Every column is mapped as an XML element.
            /// Index_Tag is the only column that rejects nulls. All other columns accept DBNull,
            /// which is why the typed getters throw StrongTypingException.
            /// </summary>
            private void InitClass() {
                this.columnIndex_Tag = new global::System.Data.DataColumn("Index_Tag", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnIndex_Tag);
                this.columnScanDateTime = new global::System.Data.DataColumn("ScanDateTime", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnScanDateTime);
                this.columnDownloadDateTime = new global::System.Data.DataColumn("DownloadDateTime", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnDownloadDateTime);
                this.columnSerialNum = new global::System.Data.DataColumn("SerialNum", typeof(uint), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnSerialNum);
                this.columnReaderID = new global::System.Data.DataColumn("ReaderID", typeof(byte), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnReaderID);
                this.columnAntennaID = new global::System.Data.DataColumn("AntennaID", typeof(byte), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnAntennaID);
                this.columnTagID = new global::System.Data.DataColumn("TagID", typeof(ulong), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnTagID);
                this.columnTemperature = new global::System.Data.DataColumn("Temperature", typeof(byte), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnTemperature);
                this.columnNewTemperature = new global::System.Data.DataColumn("NewTemperature", typeof(double), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnNewTemperature);
                this.columnSignalLevel = new global::System.Data.DataColumn("SignalLevel", typeof(ushort), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnSignalLevel);
                this.columnIsDuplicate = new global::System.Data.DataColumn("IsDuplicate", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnIsDuplicate);
                this.columnGPS_Longitude = new global::System.Data.DataColumn("GPS_Longitude", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnGPS_Longitude);
                this.columnGPS_Latitude = new global::System.Data.DataColumn("GPS_Latitude", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnGPS_Latitude);
                this.columnFileName = new global::System.Data.DataColumn("FileName", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnFileName);
                // The final true makes this unique constraint the table's primary key.
                // FindByIndex_Tag and Rows.Find depend on that key.
                this.Constraints.Add(new global::System.Data.UniqueConstraint("DataSetTagsKey1", new global::System.Data.DataColumn[] {
                                this.columnIndex_Tag}, true));
                // With seed 1 and the default step of 1, rows added to an empty, never-filled
                // table get Index_Tag values 1, 2, 3 and so on, without the caller setting them.
                this.columnIndex_Tag.AutoIncrement = true;
                this.columnIndex_Tag.AutoIncrementSeed = 1;
                this.columnIndex_Tag.AllowDBNull = false;
                this.columnIndex_Tag.Unique = true;
            }
            
            /// <summary>
            /// Creates a detached row with this table's schema. It does not become part of Rows
            /// until AddDataTableDownloadRow, or Rows.Add, is called.
            /// </summary>
            public DataTableDownloadRow NewDataTableDownloadRow() {
                return ((DataTableDownloadRow)(this.NewRow()));
            }
            
            /// <summary>
            /// Every row the table creates, whether through NewRow or while loading, is built here
            /// as a DataTableDownloadRow. This is what makes the casts in the indexer, enumerator
            /// and FindByIndex_Tag valid.
            /// </summary>
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new DataTableDownloadRow(builder);
            }
            
            /// <summary>
            /// Reports the typed row class to the DataTable infrastructure, so it agrees with
            /// NewRowFromBuilder about the row type.
            /// </summary>
            protected override global::System.Type GetRowType() {
                return typeof(DataTableDownloadRow);
            }
            
            /// <summary>
            /// Schema provider for serializing the table alone. Its content is any number of XML
            /// Schema elements followed by one diffgram element. Its fixed attributes carry the
            /// dataset namespace and the typed table name. Unlike GetTypedDataSetSchema, it adds
            /// the dataset schema to xs without checking for an identical one already present.
            /// </summary>
            public static global::System.Xml.Schema.XmlSchemaComplexType GetTypedTableSchema(global::System.Xml.Schema.XmlSchemaSet xs) {
                global::System.Xml.Schema.XmlSchemaComplexType type = new global::System.Xml.Schema.XmlSchemaComplexType();
                global::System.Xml.Schema.XmlSchemaSequence sequence = new global::System.Xml.Schema.XmlSchemaSequence();
                DataSetTags ds = new DataSetTags();
                global::System.Xml.Schema.XmlSchemaAny any1 = new global::System.Xml.Schema.XmlSchemaAny();
                any1.Namespace = "http://www.w3.org/2001/XMLSchema";
                any1.MinOccurs = new decimal(0);
                any1.MaxOccurs = decimal.MaxValue;
                any1.ProcessContents = global::System.Xml.Schema.XmlSchemaContentProcessing.Lax;
                sequence.Items.Add(any1);
                global::System.Xml.Schema.XmlSchemaAny any2 = new global::System.Xml.Schema.XmlSchemaAny();
                any2.Namespace = "urn:schemas-microsoft-com:xml-diffgram-v1";
                any2.MinOccurs = new decimal(1);
                any2.ProcessContents = global::System.Xml.Schema.XmlSchemaContentProcessing.Lax;
                sequence.Items.Add(any2);
                global::System.Xml.Schema.XmlSchemaAttribute attribute1 = new global::System.Xml.Schema.XmlSchemaAttribute();
                attribute1.Name = "namespace";
                attribute1.FixedValue = ds.Namespace;
                type.Attributes.Add(attribute1);
                global::System.Xml.Schema.XmlSchemaAttribute attribute2 = new global::System.Xml.Schema.XmlSchemaAttribute();
                attribute2.Name = "tableTypeName";
                attribute2.FixedValue = "DataTableDownloadDataTable";
                type.Attributes.Add(attribute2);
                type.Particle = sequence;
                xs.Add(ds.GetSchemaSerializable());
                return type;
            }
        }
        
        public partial class DataTableDownloadRow : global::System.Data.DataRow {
            
            /// <summary>
            /// Owning table, cached at construction. Each property looks up its typed column
            /// through it rather than by name.
            /// </summary>
            private DataTableDownloadDataTable tableDataTableDownload;
            
            internal DataTableDownloadRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableDataTableDownload = ((DataTableDownloadDataTable)(this.Table));
            }
            
            /// <summary>
            /// There is no DBNull handling here, because the Index_Tag column disallows null.
            /// Reading the value unboxes the stored int directly.
            /// </summary>
            public int Index_Tag {
                get {
                    return ((int)(this[this.tableDataTableDownload.Index_TagColumn]));
                }
                set {
                    this[this.tableDataTableDownload.Index_TagColumn] = value;
                }
            }
            
            /// <summary>
            /// Reading a DBNull value makes the cast throw InvalidCastException, which is rethrown
            /// as StrongTypingException with the column name. Callers should test
            /// IsScanDateTimeNull first. The same pattern holds for every nullable column below.
            /// </summary>
            public global::System.DateTime ScanDateTime {
                get {
                    try {
                        return ((global::System.DateTime)(this[this.tableDataTableDownload.ScanDateTimeColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'ScanDateTime\' in table \'DataTableDownload\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableDataTableDownload.ScanDateTimeColumn] = value;
                }
            }
            
            public global::System.DateTime DownloadDateTime {
                get {
                    try {
                        return ((global::System.DateTime)(this[this.tableDataTableDownload.DownloadDateTimeColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'DownloadDateTime\' in table \'DataTableDownload\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableDataTableDownload.DownloadDateTimeColumn] = value;
                }
            }
            
            /// <summary>
            /// No IsSerialNumNull helper is defined. To test the column before reading, use
            /// IsNull(table.SerialNumColumn). The unbox requires the stored value to be exactly a
            /// uint, which the column type guarantees.
            /// </summary>
            public uint SerialNum {
                get {
                    try {
                        return ((uint)(this[this.tableDataTableDownload.SerialNumColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'SerialNum\' in table \'DataTableDownload\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableDataTableDownload.SerialNumColumn] = value;
                }
            }
            
            public byte ReaderID {
                get {
                    try {
                        return ((byte)(this[this.tableDataTableDownload.ReaderIDColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'ReaderID\' in table \'DataTableDownload\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableDataTableDownload.ReaderIDColumn] = value;
                }
            }
            
            public byte AntennaID {
                get {
                    try {
                        return ((byte)(this[this.tableDataTableDownload.AntennaIDColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'AntennaID\' in table \'DataTableDownload\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableDataTableDownload.AntennaIDColumn] = value;
                }
            }
            
            public ulong TagID {
                get {
                    try {
                        return ((ulong)(this[this.tableDataTableDownload.TagIDColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'TagID\' in table \'DataTableDownload\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableDataTableDownload.TagIDColumn] = value;
                }
            }
            
            /// <summary>
            /// Byte column. Its state can be set to null with SetTemperatureNull, and it can be
            /// tested with IsTemperatureNull before reading.
            /// </summary>
            public byte Temperature {
                get {
                    try {
                        return ((byte)(this[this.tableDataTableDownload.TemperatureColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'Temperature\' in table \'DataTableDownload\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableDataTableDownload.TemperatureColumn] = value;
                }
            }
            
            /// <summary>
            /// Double-typed temperature column. It is read and written independently of the byte
            /// Temperature column, with no conversion in this class.
            /// </summary>
            public double NewTemperature {
                get {
                    try {
                        return ((double)(this[this.tableDataTableDownload.NewTemperatureColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'NewTemperature\' in table \'DataTableDownload\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableDataTableDownload.NewTemperatureColumn] = value;
                }
            }
            
            public ushort SignalLevel {
                get {
                    try {
                        return ((ushort)(this[this.tableDataTableDownload.SignalLevelColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'SignalLevel\' in table \'DataTableDownload\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableDataTableDownload.SignalLevelColumn] = value;
                }
            }
            
            /// <summary>
            /// A null IsDuplicate throws rather than reading as false. Use IsIsDuplicateNull to
            /// tell "not set" apart from false.
            /// </summary>
            public bool IsDuplicate {
                get {
                    try {
                        return ((bool)(this[this.tableDataTableDownload.IsDuplicateColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'IsDuplicate\' in table \'DataTableDownload\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableDataTableDownload.IsDuplicateColumn] = value;
                }
            }
            
            /// <summary>
            /// Decimal longitude. A row with no position stored throws on read, so check
            /// IsGPS_LongitudeNull first.
            /// </summary>
            public decimal GPS_Longitude {
                get {
                    try {
                        return ((decimal)(this[this.tableDataTableDownload.GPS_LongitudeColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'GPS_Longitude\' in table \'DataTableDownload\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableDataTableDownload.GPS_LongitudeColumn] = value;
                }
            }
            
            public decimal GPS_Latitude {
                get {
                    try {
                        return ((decimal)(this[this.tableDataTableDownload.GPS_LatitudeColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'GPS_Latitude\' in table \'DataTableDownload\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableDataTableDownload.GPS_LatitudeColumn] = value;
                }
            }
            
            /// <summary>
            /// A DBNull file name throws StrongTypingException rather than returning null. Test
            /// with IsFileNameNull before reading.
            /// </summary>
            public string FileName {
                get {
                    try {
                        return ((string)(this[this.tableDataTableDownload.FileNameColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'FileName\' in table \'DataTableDownload\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableDataTableDownload.FileNameColumn] = value;
                }
            }
            
            /// <summary>
            /// Each Is...Null helper asks DataRow.IsNull for the bound column. A row whose value
            /// was never set reads as null here.
            /// </summary>
            public bool IsScanDateTimeNull() {
                return this.IsNull(this.tableDataTableDownload.ScanDateTimeColumn);
            }
            
            public bool IsDownloadDateTimeNull() {
                return this.IsNull(this.tableDataTableDownload.DownloadDateTimeColumn);
            }
            
            public bool IsReaderIDNull() {
                return this.IsNull(this.tableDataTableDownload.ReaderIDColumn);
            }
            
            public bool IsAntennaIDNull() {
                return this.IsNull(this.tableDataTableDownload.AntennaIDColumn);
            }
            
            public bool IsTagIDNull() {
                return this.IsNull(this.tableDataTableDownload.TagIDColumn);
            }
            
            public bool IsTemperatureNull() {
                return this.IsNull(this.tableDataTableDownload.TemperatureColumn);
            }
            
            /// <summary>
            /// Stores DBNull.Value in Temperature. Afterwards IsTemperatureNull returns true and
            /// the Temperature getter throws StrongTypingException.
            /// </summary>
            public void SetTemperatureNull() {
                this[this.tableDataTableDownload.TemperatureColumn] = global::System.Convert.DBNull;
            }
            
            /// <summary>
            /// True when NewTemperature holds DBNull, for example when a row was added without this
            /// value.
            /// </summary>
            public bool IsNewTemperatureNull() {
                return this.IsNull(this.tableDataTableDownload.NewTemperatureColumn);
            }
            
            public bool IsSignalLevelNull() {
                return this.IsNull(this.tableDataTableDownload.SignalLevelColumn);
            }
            
            public bool IsIsDuplicateNull() {
                return this.IsNull(this.tableDataTableDownload.IsDuplicateColumn);
            }
            
            /// <summary>
            /// Longitude and latitude are tested separately, so a row can have one coordinate
            /// stored and the other null.
            /// </summary>
            public bool IsGPS_LongitudeNull() {
                return this.IsNull(this.tableDataTableDownload.GPS_LongitudeColumn);
            }
            
            public bool IsGPS_LatitudeNull() {
                return this.IsNull(this.tableDataTableDownload.GPS_LatitudeColumn);
            }
            
            public bool IsFileNameNull() {
                return this.IsNull(this.tableDataTableDownload.FileNameColumn);
            }
        }
    }
}

#pragma warning restore 1591
