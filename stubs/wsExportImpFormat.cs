// Stand-in for the maker's web service that stores report formats
// (wsTrekkerWinServices.wsExportImpFormat). It keeps them in Formats.xml in the working directory,
// read and written on each call.
using System;
using System.Data;
using System.IO;

namespace wsTrekkerWinServices
{
    public class wsExportImpFormat
    {
        const string StoreFile = "Formats.xml";

        static DataTable ReadStore()
        {
            DataTable dtFormat = new DataTable("Format");
            dtFormat.Columns.Add("FormatID", typeof(long));
            dtFormat.Columns.Add("Format");
            dtFormat.Columns.Add("FormatName");
            dtFormat.Columns.Add("FormatType");
            dtFormat.Columns.Add("Description");
            dtFormat.PrimaryKey = new[] { dtFormat.Columns["FormatID"] };
            if (File.Exists(StoreFile))
            {
                dtFormat.ReadXml(StoreFile);
            }
            return dtFormat;
        }

        /// <summary>
        /// Adds the format under the next FormatID and returns that FormatID.
        /// </summary>
        public long wsAddFormat(string Format, string FormatName, string FormatType, string Description, bool Flag)
        {
            DataTable dtFormat = ReadStore();
            long FormatID = dtFormat.Rows.Count == 0 ? 1 : Convert.ToInt64(dtFormat.Compute("Max(FormatID)", "")) + 1;
            dtFormat.Rows.Add(FormatID, Format, FormatName, FormatType, Description);
            dtFormat.WriteXml(StoreFile);
            return FormatID;
        }

        public void wsUpdateFormat(string Format, string FormatName, long FormatID, bool Flag)
        {
            DataTable dtFormat = ReadStore();
            DataRow Row = dtFormat.Rows.Find(FormatID);
            if (Row == null)
            {
                throw new ArgumentException("No format is stored under FormatID " + FormatID + ".");
            }
            Row["Format"] = Format;
            Row["FormatName"] = FormatName;
            dtFormat.WriteXml(StoreFile);
        }
    }
}
