// Stand-in for ComponentOne's C1FlexGrid (C1.Win.C1FlexGrid), which no registry serves. It keeps
// only what the dialog reads of the report screen's grid: its columns, filled from a DataTable
// through DataSource, one column per DataColumn.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

namespace C1.Win.C1FlexGrid
{
    public class C1FlexGrid : Control, ISupportInitialize
    {
        object Source;

        public string ColumnInfo { get; set; }
        public RowCollection Rows { get; } = new RowCollection();
        public ColumnCollection Cols { get; } = new ColumnCollection();

        public object DataSource
        {
            get { return Source; }
            set
            {
                Source = value;
                Cols.Clear();
                foreach (DataColumn DataCol in ((DataTable)value).Columns)
                {
                    Cols.Add(new Column { Name = DataCol.ColumnName, Caption = DataCol.Caption, DataType = DataCol.DataType });
                }
            }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public class RowCollection
    {
        public int DefaultSize { get; set; }
    }

    public class ColumnCollection : List<Column>
    {
        /// <summary>
        /// The column of that name, or null where there is none.
        /// </summary>
        public Column this[string Name]
        {
            get { return Find(Col => Col.Name == Name); }
        }

        public bool Contains(string Name)
        {
            return this[Name] != null;
        }
    }

    public class Column
    {
        public string Name { get; set; }
        public string Caption { get; set; }
        public Type DataType { get; set; }
    }
}
