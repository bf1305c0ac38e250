using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using SetPrintFormat;

namespace Example
{
    /// <summary>
    /// The report screen's part: its data, its grid and its print options, handed to the dialog.
    /// No arguments: a new layout. Arguments FILE ID: the layout that Save As wrote to FILE, saved
    /// in the store under FormatID ID.
    /// </summary>
    public static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            string Format = args.Length > 0 ? File.ReadAllText(args[0]) : "";
            long FormatID = args.Length > 1 ? long.Parse(args[1]) : 0;
            Application.Run(CreateDialog(Format, FormatID));
        }

        public static frmSetPrintFormat CreateDialog(string Format, long FormatID)
        {
            DataSet dsReport = new DataSet();
            DataTable dtStock = dsReport.Tables.Add("Stock");
            dtStock.Columns.Add("ItemCode").Caption = "Item Code";
            dtStock.Columns.Add("ItemName").Caption = "Item Name";
            dtStock.Columns.Add("Qty", typeof(int)).Caption = "Quantity";
            dtStock.Columns.Add("Rate", typeof(decimal));
            dtStock.Columns.Add("Amount", typeof(decimal));
            string[] Names = { "Bolt", "Nut", "Washer", "Hinge", "Bracket" };
            for (int i = 1; i <= 60; i++)
            {
                int Qty = i * 7 % 23 + 1;
                decimal Rate = 2.5m * (i % 5 + 1);
                dtStock.Rows.Add("IT" + i.ToString("000"), Names[i % 5] + " " + i, Qty, Rate, Qty * Rate);
            }

            C1FlexGrid fdgReport = new C1FlexGrid();
            fdgReport.DataSource = dtStock;

            // Remarks names no grid column, so the dialog leaves it out.
            DataTable dtPrintOption = new DataTable();
            dtPrintOption.Columns.Add("FieldName");
            dtPrintOption.Columns.Add("Print", typeof(bool));
            dtPrintOption.Rows.Add("ItemCode", true);
            dtPrintOption.Rows.Add("ItemName", true);
            dtPrintOption.Rows.Add("Qty", true);
            dtPrintOption.Rows.Add("Rate", false);
            dtPrintOption.Rows.Add("Amount", true);
            dtPrintOption.Rows.Add("Remarks", true);

            return new frmSetPrintFormat(Format, "WIN Stock Report", "Stock Report", fdgReport, dsReport, true, true, false, dtPrintOption, FormatID);
        }
    }
}
