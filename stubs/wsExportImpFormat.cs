// Stand-in for the maker's format web service (wsTrekkerWinServices.wsExportImpFormat). For now
// only what the dialog needs to compile.
namespace wsTrekkerWinServices
{
    public class wsExportImpFormat
    {
        public void wsAddFormat(string Format, string FormatName, string FormatType, string Description, bool Flag)
        {
        }

        public void wsUpdateFormat(string Format, string FormatName, long FormatID, bool Flag)
        {
        }
    }
}
