using System.Drawing;
using System.Windows.Forms;
using C1.C1Report;

namespace SetPrintFormat
{
    /// <summary>
    /// Renders the report and shows its pages one under another in a scrollable window.
    /// </summary>
    public class frmPrintPreview : BrironexControls.BrironexForm
    {
        public frmPrintPreview(C1Report rptReport)
        {
            Text = "Print Preview";
            AutoScroll = true;
            ClientSize = new Size(860, 700);
            StartPosition = FormStartPosition.CenterParent;

            rptReport.Render();
            int Top = 10;
            foreach (Image Page in rptReport.PageImages)
            {
                Controls.Add(new PictureBox { Image = Page, Location = new Point(10, Top), Size = Page.Size, BorderStyle = BorderStyle.FixedSingle });
                Top += Page.Height + 10;
            }
        }
    }
}
