using System.Data;
using System.Linq;
using System.Windows.Forms;
using BrironexControls;
using Example;
using SetPrintFormat;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Opens the dialog as the example does, under Xvfb, and works it through its controls.
    /// </summary>
    public class DialogTests
    {
        static frmSetPrintFormat Open(string Format = "", long FormatID = 0)
        {
            frmSetPrintFormat Dialog = Program.CreateDialog(Format, FormatID);
            Dialog.Show();
            return Dialog;
        }

        static BrironexTrueDbGridNew Grid(Form Dialog, string Name)
        {
            return (BrironexTrueDbGridNew)Dialog.Controls[Name];
        }

        static object[] Column(Form Dialog, string Name, string Column)
        {
            return ((DataTable)Grid(Dialog, Name).DataSource).Rows.Cast<DataRow>().Select(Row => Row[Column]).ToArray();
        }

        static void Click(Form Dialog, string Name)
        {
            ((Button)Dialog.Controls[Name]).PerformClick();
        }

        [Fact]
        public void NewLayoutListsPrintedOptionsOnTheRight()
        {
            using (frmSetPrintFormat Dialog = Open())
            {
                Assert.Equal(new object[] { "Rate" }, Column(Dialog, "dgList", "Caption"));
                Assert.Equal(new object[] { "Item Code", "Item Name", "Quantity", "Amount" }, Column(Dialog, "dgSelectedList", "Caption"));
                Assert.Equal(new object[] { 25, 25, 20, 20 }, Column(Dialog, "dgSelectedList", "Width"));
                Assert.Equal(new object[] { 20 }, Column(Dialog, "dgList", "Width"));
            }
        }

        [Fact]
        public void ArrowButtonsMoveTheCurrentRowBetweenLists()
        {
            using (frmSetPrintFormat Dialog = Open())
            {
                Click(Dialog, "btnAddToList");
                Assert.Empty(Column(Dialog, "dgList", "Caption"));
                Assert.Equal("Rate", Column(Dialog, "dgSelectedList", "Caption").Last());

                Grid(Dialog, "dgSelectedList").Row = 1;
                Click(Dialog, "btnRemoveFromList");
                Assert.Equal(new object[] { "Item Name" }, Column(Dialog, "dgList", "Caption"));
                Assert.Equal(new object[] { "Item Code", "Quantity", "Amount", "Rate" }, Column(Dialog, "dgSelectedList", "Caption"));
            }
        }

        [Fact]
        public void UpAndDownReorderTheRightListWithinItsEnds()
        {
            using (frmSetPrintFormat Dialog = Open())
            {
                BrironexTrueDbGridNew dgSelectedList = Grid(Dialog, "dgSelectedList");
                Click(Dialog, "btnMoveUp");
                Click(Dialog, "btnMovDown");
                Click(Dialog, "btnMovDown");
                Assert.Equal(new object[] { "Item Name", "Quantity", "Item Code", "Amount" }, Column(Dialog, "dgSelectedList", "Caption"));
                Assert.Equal(2, dgSelectedList.Row);

                dgSelectedList.Row = 3;
                Click(Dialog, "btnMovDown");
                dgSelectedList.Row = 0;
                Click(Dialog, "btnMoveUp");
                Assert.Equal(new object[] { "Item Name", "Quantity", "Item Code", "Amount" }, Column(Dialog, "dgSelectedList", "Caption"));
            }
        }
    }
}
