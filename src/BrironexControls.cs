using System.Data;
using System.Text;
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
        public bool IsFilter { get; set; }
    }
}
