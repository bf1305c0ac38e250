using C1.C1Report;

namespace SetPrintFormat
{
    public class frmPrintPreview : BrironexControls.BrironexForm
    {
        public frmPrintPreview(C1Report rptReport)
        {
        }
    }
}
