using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using BrironexControls;
using C1.C1Report;
using C1.Win.C1FlexGrid;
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

        /// <summary>
        /// Clicks the button, and lets User act on the modal window that it opens, as a user would;
        /// returns the window's caption.
        /// </summary>
        static string Answer(Form Dialog, string Button, Action<Form> User)
        {
            string Caption = null;
            Timer Watch = new Timer { Interval = 100 };
            Watch.Tick += (sender, e) =>
            {
                Form Window = Application.OpenForms.Cast<Form>().FirstOrDefault(Open => Open.Modal);
                if (Window != null && Caption == null)
                {
                    Caption = Window.Text;
                    User(Window);
                }
            };
            Watch.Start();
            Click(Dialog, Button);
            Watch.Dispose();
            return Caption;
        }

        static XmlElement[] Store()
        {
            XmlDocument StoreDoc = new XmlDocument();
            StoreDoc.Load("Formats.xml");
            return StoreDoc.DocumentElement.ChildNodes.Cast<XmlElement>().ToArray();
        }

        /// <summary>
        /// Saves through the dialog, closes the message box, and returns the stored definition.
        /// </summary>
        static string Save(Form Dialog)
        {
            Assert.Equal("Set Print Format", Answer(Dialog, "btnSave", Window => Window.Close()));
            Assert.True(Dialog.IsDisposed);
            return Store().Last()["Format"].InnerText;
        }

        static C1Report Report(string Format)
        {
            XmlDocument ReportDoc = new XmlDocument();
            ReportDoc.LoadXml(Format);
            C1Report ReportFormat = new C1Report();
            ReportFormat.Load(ReportDoc, "WIN Stock Report");
            return ReportFormat;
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

        [Fact]
        public void FilterNarrowsTheListAndArrowMovesTheRowShown()
        {
            using (frmSetPrintFormat Dialog = Open())
            {
                for (int i = 0; i < 3; i++)
                {
                    Click(Dialog, "btnRemoveFromList");
                }
                BrironexTrueDbGridNew dgList = Grid(Dialog, "dgList");
                TextBox FilterBar = dgList.Controls.OfType<TextBox>().Single();
                FilterBar.Text = "o'[b]*";
                Assert.Empty(((DataTable)dgList.DataSource).DefaultView);
                FilterBar.Text = "NAME";
                Assert.Equal(new object[] { "Item Name" }, ((DataTable)dgList.DataSource).DefaultView.Cast<DataRowView>().Select(Row => Row["Caption"]));

                Click(Dialog, "btnAddToList");
                FilterBar.Text = "";
                Assert.Equal(new object[] { "Rate", "Item Code", "Quantity" }, Column(Dialog, "dgList", "Caption"));
                Assert.Equal(new object[] { "Amount", "Item Name" }, Column(Dialog, "dgSelectedList", "Caption"));
            }
        }

        [Fact]
        public void PreviewShowsTheRecordsOnAsManyPagesAsTheyNeed()
        {
            using (frmSetPrintFormat Dialog = Open())
            {
                int Pages = 0;
                Assert.Equal("Print Preview", Answer(Dialog, "btnPreview", Window =>
                {
                    Pages = Window.Controls.OfType<PictureBox>().Count();
                    Window.Close();
                }));
                Assert.Equal(2, Pages);
            }
        }

        [Fact]
        public void SaveAddsANewLayoutAndUpdatesASavedOne()
        {
            File.Delete("Formats.xml");
            string Format = Save(Open());
            XmlElement Row = Store().Single();
            Assert.Equal("1 Stock Report REPT Stock Report", string.Join(" ", Row.ChildNodes.Cast<XmlElement>().Where(Child => Child.Name != "Format").Select(Child => Child.InnerText)));
            Assert.StartsWith("<Reports> <Report ", Format);
            Assert.EndsWith("</Report> </Reports>", Format);

            frmSetPrintFormat Dialog = Open(Format, 1);
            Grid(Dialog, "dgSelectedList").Row = 0;
            Click(Dialog, "btnRemoveFromList");
            Assert.Equal("Print Preview", Answer(Dialog, "btnPreview", Window => Window.Close()));
            Save(Dialog);
            Row = Store().Single();
            Assert.Equal("1", Row["FormatID"].InnerText);
            C1Report ReportFormat = Report(Row["Format"].InnerText);
            Assert.Equal("Vline0 FldItemName Vline0 FldQty Vline1 FldAmount Vline2 Vline4 Hline1 FldQty FldAmount", string.Join(" ",
                ReportFormat.Sections[SectionTypeEnum.Detail].Fields.Cast<Field>().Concat(ReportFormat.Sections[SectionTypeEnum.PageFooter].Fields.Cast<Field>()).Select(Fld => Fld.Name)));
        }

        [Fact]
        public void SavedLayoutReopensInItsOrderAndWidths()
        {
            frmSetPrintFormat Dialog = Open();
            Click(Dialog, "btnMovDown");
            ((DataTable)Grid(Dialog, "dgSelectedList").DataSource).Rows[3]["Width"] = 12;
            string Format = Save(Dialog);

            using (Dialog = Open(Format, 1))
            {
                Assert.Equal(new object[] { "Item Name", "Item Code", "Quantity", "Amount" }, Column(Dialog, "dgSelectedList", "Caption"));
                Assert.Equal(new object[] { 25, 25, 20, 12 }, Column(Dialog, "dgSelectedList", "Width"));
                Assert.Equal(new object[] { "Rate" }, Column(Dialog, "dgList", "Caption"));
            }

            // A saved field that names no grid column keeps its place and its page header caption.
            using (Dialog = Open(Format.Replace("Text=\"ItemCode\"", "Text=\"Remarks\""), 1))
            {
                Assert.Equal(new object[] { "Item Name", "Item Code", "Quantity", "Amount" }, Column(Dialog, "dgSelectedList", "Caption"));
                Assert.Equal(new object[] { "ItemName", "Remarks", "Qty", "Amount" }, Column(Dialog, "dgSelectedList", "Datafield"));
            }
        }

        [Fact]
        public void SaveAsWritesADefinitionThatReopens()
        {
            string FileName = Path.GetFullPath("layout.xml");
            File.Delete(FileName);
            using (frmSetPrintFormat Dialog = Open())
            {
                Click(Dialog, "btnAddToList");
                Answer(Dialog, "btnSaveAs", Window =>
                {
                    Window.ActiveControl.Text = FileName;
                    Window.Controls.OfType<Button>().First(Button => Button.Text == "Save").PerformClick();
                });
            }
            using (frmSetPrintFormat Dialog = Open(File.ReadAllText(FileName), 1))
            {
                Assert.Equal(new object[] { "Item Code", "Item Name", "Quantity", "Amount", "Rate" }, Column(Dialog, "dgSelectedList", "Caption"));
                Assert.Empty(Column(Dialog, "dgList", "Caption"));
            }
        }

        [Fact]
        public void LayoutPlacesColumnsTotalsAndFooter()
        {
            frmSetPrintFormat Dialog = Open();
            ((CheckBox)Dialog.Controls["chkColumnDivider"]).Checked = false;
            C1Report Plain = Report(Save(Dialog));
            Dialog = Open();
            C1Report Divided = Report(Save(Dialog));

            Func<C1Report, SectionTypeEnum, string> Fields = (ReportFormat, Type) => string.Join(" ",
                ReportFormat.Sections[Type].Fields.Cast<Field>().Where(Fld => !Fld.Name.Contains("line")).Select(Fld => Fld.Name + "@" + Fld.Left));
            Assert.Equal("FldItemCode@0 FldItemName@2395 FldQty@4790 FldAmount@6710", Fields(Plain, SectionTypeEnum.Detail));
            Assert.Equal("FldItemCode@20 FldItemName@2435 FldQty@4850 FldAmount@6790", Fields(Divided, SectionTypeEnum.Detail));
            Assert.Equal("FldQty@4790 FldAmount@6710", Fields(Plain, SectionTypeEnum.PageFooter));
            Assert.Equal("FldFtrLeft@0 FldFtrRight@4720", Fields(Plain, SectionTypeEnum.Footer));

            DataTable dtStock = new DataTable("Stock");
            dtStock.Columns.Add("ItemCode");
            dtStock.Columns.Add("Dated", typeof(DateTime));
            DataTable dtPrintOption = new DataTable();
            dtPrintOption.Columns.Add("FieldName");
            dtPrintOption.Columns.Add("Print", typeof(bool));
            dtPrintOption.Rows.Add("ItemCode", true);
            dtPrintOption.Rows.Add("Dated", true);
            C1FlexGrid fdgReport = new C1FlexGrid { DataSource = dtStock };
            Dialog = new frmSetPrintFormat("", "WIN Stock Report", "Stock Report", fdgReport, new DataSet(), "\"Checked by\"", dtPrintOption, 0);
            Dialog.Show();
            C1Report Custom = Report(Save(Dialog));
            Assert.Empty(Custom.Sections[SectionTypeEnum.PageFooter].Fields);
            Field Footer = Custom.Sections[SectionTypeEnum.Footer].Fields.Cast<Field>().Single();
            Assert.Equal("\"Checked by\"", Footer.Text);
            Assert.Equal(10800, Footer.Width);
        }
    }
}
