using System.Data;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using C1.Win.C1TrueDBGrid;

namespace BrironexControls
{
    public class BrironexForm : Form
    {
    }

    public class BrironexButton : Button
    {
    }

    public class BrironexLabel : Label
    {
    }

    public class BrironexCheckBox : CheckBox
    {
        public BrironexCheckBox(int Left, int Top, int Width, int Height, string Name, string Text, int TabIndex, bool Checked)
        {
            SetBounds(Left, Top, Width, Height);
            this.Name = Name;
            this.Text = Text;
            this.TabIndex = TabIndex;
            this.Checked = Checked;
        }
    }

    public class BrironexTrueDbGridNew : C1TrueDBGrid
    {
        bool Filter;

        /// <summary>
        /// When true, the text typed in the filter bar keeps only the rows whose visible string
        /// columns contain it, ignoring case.
        /// </summary>
        public bool IsFilter
        {
            get { return Filter; }
            set
            {
                FilterChange -= Grid_FilterChange;
                if (value)
                {
                    FilterChange += Grid_FilterChange;
                }
                Filter = value;
            }
        }

        void Grid_FilterChange(object sender, System.EventArgs e)
        {
            DataTable dtSource = (DataTable)DataSource;
            // The text is matched literally: quotes are doubled and LIKE's wildcards bracketed.
            string Text = Regex.Replace(FilterText.Replace("'", "''"), @"[\[\]*%]", "[$0]");
            StringBuilder RowFilter = new StringBuilder();
            foreach (DataColumn Col in dtSource.Columns)
            {
                if (Text.Length > 0 && Col.DataType == typeof(string) && Splits[0].DisplayColumns[Col.ColumnName].Visible)
                {
                    RowFilter.Append(RowFilter.Length > 0 ? " OR " : "").Append("[" + Col.ColumnName + "] LIKE '%" + Text + "%'");
                }
            }
            dtSource.DefaultView.RowFilter = RowFilter.ToString();
        }
    }
}
