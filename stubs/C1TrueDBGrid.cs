// Stand-in for ComponentOne's C1TrueDBGrid (C1.Win.C1TrueDBGrid), which no registry serves: a
// WinForms DataGridView under a filter box, with the members the dialog and its grids call.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;

namespace C1.Win.C1TrueDBGrid
{
    public class C1TrueDBGrid : Control, ISupportInitialize
    {
        readonly DataGridView Grid = new DataGridView { Dock = DockStyle.Fill, MultiSelect = false, AllowUserToDeleteRows = false };
        readonly TextBox FilterBox = new TextBox { Dock = DockStyle.Top, Visible = false };

        /// <summary>
        /// Raised when the text in the filter bar changes.
        /// </summary>
        public event EventHandler FilterChange;

        public C1TrueDBGrid()
        {
            Controls.Add(Grid);
            Controls.Add(FilterBox);
            Splits = new[] { new Split(Grid) };
            Columns = Splits[0].DisplayColumns;
            Grid.DoubleClick += (sender, e) => OnDoubleClick(e);
            FilterBox.TextChanged += (sender, e) => FilterChange?.Invoke(this, e);
        }

        public Split[] Splits { get; }
        public C1DataColumnCollection Columns { get; }
        public PrintPreviewInfo PreviewInfo { get; } = new PrintPreviewInfo();
        public PrintInfo PrintInfo { get; } = new PrintInfo();
        public string PropBag { get; set; }
        public object DataSource => Grid.DataSource;
        public string FilterText => FilterBox.Text;

        /// <summary>
        /// False: the grid leaves filtering to the FilterChange handler.
        /// </summary>
        public bool AllowFilter { get; set; }

        public bool FilterBar
        {
            get { return FilterBox.Visible; }
            set { FilterBox.Visible = value; }
        }

        public bool AllowAddNew
        {
            get { return Grid.AllowUserToAddRows; }
            set { Grid.AllowUserToAddRows = value; }
        }

        public bool RecordSelectors
        {
            get { return Grid.RowHeadersVisible; }
            set { Grid.RowHeadersVisible = value; }
        }

        public bool AllowSort
        {
            set
            {
                foreach (DataGridViewColumn Col in Grid.Columns)
                {
                    Col.SortMode = value ? DataGridViewColumnSortMode.Automatic : DataGridViewColumnSortMode.NotSortable;
                }
            }
        }

        /// <summary>
        /// The last visible column fills the rest of the grid's width.
        /// </summary>
        public bool ExtendRightColumn
        {
            set
            {
                foreach (DataGridViewColumn Col in Grid.Columns)
                {
                    Col.AutoSizeMode = value && Col == VisibleColumns[VisibleColumns.Count - 1] ? DataGridViewAutoSizeColumnMode.Fill : DataGridViewAutoSizeColumnMode.NotSet;
                }
            }
        }

        /// <summary>
        /// The current row, counted among the rows shown.
        /// </summary>
        public int Row
        {
            get { return Grid.CurrentCell == null ? 0 : Grid.CurrentCell.RowIndex; }
            set { Grid.CurrentCell = Grid[VisibleColumns[0].Index, value]; }
        }

        List<DataGridViewColumn> VisibleColumns
        {
            get { return Grid.Columns.Cast<DataGridViewColumn>().Where(Col => Col.Visible).ToList(); }
        }

        public void SetDataBinding(object DataSource, string DataMember)
        {
            Grid.DataSource = DataSource;
            Grid.DataMember = DataMember;
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public class Split
    {
        readonly DataGridView Grid;

        public Split(DataGridView Grid)
        {
            this.Grid = Grid;
            DisplayColumns = new C1DataColumnCollection(Grid);
        }

        public C1DataColumnCollection DisplayColumns { get; }

        public int ColumnCaptionHeight
        {
            get { return Grid.ColumnHeadersHeight; }
            set { Grid.ColumnHeadersHeight = value; }
        }
    }

    public class C1DataColumnCollection
    {
        readonly DataGridView Grid;

        public C1DataColumnCollection(DataGridView Grid)
        {
            this.Grid = Grid;
        }

        /// <summary>
        /// Names match ignoring case.
        /// </summary>
        public C1DataColumn this[string Name]
        {
            get
            {
                foreach (DataGridViewColumn Col in Grid.Columns)
                {
                    if (string.Equals(Col.DataPropertyName, Name, StringComparison.OrdinalIgnoreCase))
                    {
                        return new C1DataColumn(Col);
                    }
                }
                throw new ArgumentException("No column " + Name);
            }
        }
    }

    /// <summary>
    /// One class here for ComponentOne's data and display columns.
    /// </summary>
    public class C1DataColumn
    {
        readonly DataGridViewColumn Col;

        public C1DataColumn(DataGridViewColumn Col)
        {
            this.Col = Col;
        }

        public string Caption
        {
            get { return Col.HeaderText; }
            set { Col.HeaderText = value; }
        }

        public bool Locked
        {
            get { return Col.ReadOnly; }
            set { Col.ReadOnly = value; }
        }

        public bool Visible
        {
            get { return Col.Visible; }
            set { Col.Visible = value; }
        }

        public int Width
        {
            get { return Col.Width; }
            set { Col.Width = value; }
        }
    }

    public class PrintPreviewInfo
    {
        public Point Location { get; set; }
        public Size Size { get; set; }
        public double ZoomFactor { get; set; }
    }

    public class PrintInfo
    {
        public PageSettings PageSettings { get; set; }
    }
}
