/*
 * Lets a user choose and order the grid columns that a printed report will show, then builds a
 * C1Report layout from that choice to preview, to save through a web service or to write to an XML
 * file. A constructor passes in the source grid, the data, the print options and any saved format.
 * Load then fills two tables, available fields and selected fields, either from the print options
 * when no format exists or by parsing the saved report definition. Buttons and double-clicks move
 * rows between the tables and reorder the selected one. SetReportFormat turns the selected rows,
 * in order, into header labels, detail fields, numeric sums and divider lines; for a saved format
 * it reuses the report that Load parsed, so Load must run first.
 */
using System;
using System.Windows.Forms;
using SystemClass;
using System.Data;
using System.Linq;
using System.Xml;
using System.Text;
using C1.C1Report;
using System.Drawing;
using GeneralClass;
using C1.Win.C1FlexGrid;

namespace SetPrintFormat
{
    public partial class frmSetPrintFormat : BrironexControls.BrironexForm
    {
        /// <summary>
        /// Web service proxy, used only by Save to add or update the stored format.
        /// </summary>
        wsTrekkerWinServices.wsExportImpFormat objWsExportImpFormat = new wsTrekkerWinServices.wsExportImpFormat();

        /// <summary>
        /// Data shown by the preview; only its first table is bound to the report.
        /// </summary>
        DataSet dsReport;
        /// <summary>
        /// dtList holds fields offered but not printed, and dtSelectedList holds the printed ones
        /// in print order. Both share the columns Caption, Datafield, DataType and Width, where
        /// Width is a count of characters. dtPrintOption supplies the FieldName and Print columns
        /// that Load reads.
        /// </summary>
        DataTable dtList, dtSelectedList, dtPrintOption = new DataTable();
        bool IsPrintPageNo, IsPrintDate, IsPrintDateTime;
        /// <summary>
        /// Format is the saved report definition XML; an empty value means a new format.
        /// </summary>
        string Format = "", ReportName = "", ReportHeader = "";
        /// <summary>
        /// Report units per character: a field's report width is Width times 95, so 20 characters
        /// give 1900, and Load divides by it to turn a saved width back into characters.
        /// </summary>
        int CharFactor = 95;
        /// <summary>
        /// Loaded from Format in Load for an existing format and edited in place by
        /// SetReportFormat; for a new format SetReportFormat creates it afresh on every call.
        /// </summary>
        C1Report ReportFormat;
        string PageFooter = "";
        /// <summary>
        /// Margin applied to all four sides of a new report: 1080 / 1.5 = 720.
        /// </summary>
        double TMargin = 1080 / 1.5;
        /// <summary>
        /// Key of the stored format, passed to the update call when Format was not empty.
        /// </summary>
        long FormatID;
        bool IsNew = true; 

        /// <summary>
        /// Builds only the controls, so Format stays empty and dtPrintOption stays an empty table,
        /// and Load lists no fields.
        /// </summary>
        public frmSetPrintFormat()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// Used when the footer shows a print date and/or page numbers; PageFooter stays empty, so
        /// SetReportFormat goes by these flags.
        /// </summary>
        public frmSetPrintFormat(string Format, string ReportName, string ReportHeader,
            C1FlexGrid fdgReport, DataSet dsReport, bool IsPrintPageNo,
            bool IsPrintDate, bool IsPrintDateTime, DataTable dtPrintOption,long FormatID)
        {
            InitializeComponent();
            this.IsPrintDate = IsPrintDate;
            this.IsPrintPageNo = IsPrintPageNo;
            this.IsPrintDateTime = IsPrintDateTime; 

            SetProperties(Format, ReportName, fdgReport, ReportHeader, dtPrintOption, dsReport, FormatID);
        }

        /// <summary>
        /// Used when the footer is a single expression; the date and page-number flags stay false,
        /// and a non-empty PageFooter takes precedence over them in SetReportFormat.
        /// </summary>
        public frmSetPrintFormat(string Format, string ReportName, string ReportHeader,
            C1FlexGrid fdgReport, DataSet dsReport, string PageFooter,
            DataTable dtPrintOption,long FormatID)
        {
            InitializeComponent();
            this.PageFooter = PageFooter;
            SetProperties(Format, ReportName, fdgReport, ReportHeader, dtPrintOption, dsReport, FormatID);
        }

        void SetProperties(string Format, string ReportName, C1FlexGrid fdgReport, string ReportHeader,
          DataTable dtPrintOption, DataSet dsReport,long FormatID)
        {
            this.ReportHeader = ReportHeader;
            this.ReportName = ReportName;
            this.Format = Format;
            // From here on the field refers to the caller's grid, whose columns supply captions,
            // names and types; the hidden grid created by InitializeComponent stays on the form.
            this.fdgReport = fdgReport;
            // A blank Format marks a new report, which decides both how Load fills the lists and
            // whether Save adds or updates.
            this.IsNew = BrironexConvert.ToString(Format).Length == 0;
            this.dtPrintOption = dtPrintOption;
            this.dsReport = dsReport;
            this.FormatID = FormatID;
        }
        
        private void frmSetPrintFormat_Load(object sender, EventArgs e)
        {
            dtList = new DataTable();
            dtSelectedList = new DataTable();

            dtList.Columns.Add("Caption");
            dtList.Columns.Add("Datafield");
            dtList.Columns.Add("DataType");
            dtList.Columns.Add("Width",typeof(int));

            // Clone copies the schema only, so both tables have the same columns and rows can move
            // between them as ItemArray copies.
            dtSelectedList = dtList.Clone();

            if (IsNew)
            {
                // Width is not reset per row, so a type that SetWidthOfField does not match keeps
                // the value from the row before it, or 0 for the first row.
                int Width=0;
                foreach (DataRow Drow in dtPrintOption.Rows)
                {
                    // Print options that name a column the grid lacks are skipped.
                    Column Col = fdgReport.Cols[BrironexConvert.ToString(Drow["FieldName"])];

                    if (Col != null)
                    {
                        DataRow NewRow = dtList.NewRow();
                        NewRow["Caption"] = Col.Caption;
                        NewRow["Datafield"] = BrironexConvert.ToString(Drow["FieldName"]);
                        NewRow["Datatype"] = Col.DataType.FullName;
                        SetWidthOfField(Col.DataType.FullName,ref Width);
                        NewRow["Width"] = Width;

                        if (BrironexConvert.ToBoolean(Drow["Print"]))
                        {
                            // Rows are added as value copies, so NewRow itself never joins either
                            // table, and selected rows keep the order of dtPrintOption.
                            dtSelectedList.Rows.Add(NewRow.ItemArray);
                        }
                        else
                        {
                            dtList.Rows.Add(NewRow.ItemArray);
                        }
                    }
                }
            }
            else
            {
                XmlDocument ReportDoc = new XmlDocument();
                ReportFormat = new C1Report();
                // The saved definition is parsed and the report named ReportName is loaded from
                // it; this report object is the one SetReportFormat later edits.
                ReportDoc.LoadXml(Format);
                ReportFormat.Load(ReportDoc, ReportName);

                FieldCollection Flds = ReportFormat.Sections[SectionTypeEnum.Detail].Fields;
                // The snapshot array lets fields be removed from Flds inside the loop, and its
                // indexes pair each detail field with the page header field at the same position.
                Field[] DetailFields = Flds.Cast<Field>().ToArray();

                foreach (Field Fld in DetailFields)
                {
                    // A detail field whose text names a grid column is mapped back to that column.
                    // Other fields but the divider lines take their caption from the page header
                    // field at the same index, and they are kept only if such a header field exists.
                    if (BrironexConvert.ToString(Fld.Text) != "" && fdgReport.Cols.Contains(BrironexConvert.ToString(Fld.Text)))
                    {
                        Column Col = fdgReport.Cols[BrironexConvert.ToString(Fld.Text)];
                        DataRow NewRow = dtList.NewRow();
                        NewRow["Caption"] = Col.Caption;
                        NewRow["Datafield"] = Col.Name;
                        NewRow["Datatype"] = Col.DataType.FullName;
                        // Converts the saved width in report units back to characters, for example
                        // 1900 / 95 = 20.
                        NewRow["Width"] = Fld.Width / CharFactor;

                        dtSelectedList.Rows.Add(NewRow.ItemArray);
                        
                        // Only this branch removes the field from the loaded detail section;
                        // SetReportFormat clears the remaining fields before it rebuilds the
                        // section.
                        Flds.Remove(Fld);
                    }
                    else if (BrironexConvert.ToString(Fld.Text) != "")
                    {
                        DataRow NewRow = dtList.NewRow();
                        FieldCollection HeaderFlds = ReportFormat.Sections[SectionTypeEnum.PageHeader].Fields;

                        if (HeaderFlds.Count > Array.IndexOf(DetailFields, Fld))
                        {
                            NewRow["Caption"] = HeaderFlds[Array.IndexOf(DetailFields, Fld)].Text;
                            NewRow["Datafield"] = Fld.Text;
                            // The column type is not stored, so right-aligned fields are read back
                            // as System.Int32 and all others as System.String; this type later
                            // decides the alignment and whether a Sum is added.
                            NewRow["Datatype"] = Fld.Align == FieldAlignEnum.RightTop ? "System.Int32" : "System.String";
                            NewRow["Width"] = Fld.Width / CharFactor;

                            dtSelectedList.Rows.Add(NewRow.ItemArray);
                        }
                    }
                }

                int Width = 0;
                foreach (Column Col in fdgReport.Cols)
                {
                    // Grid columns with blank captions, or already in the selected list, are never
                    // offered in the list.
                    if (Col.Caption.Trim().Length > 0 && !Array.Exists(dtSelectedList.Select(), Row => Col.Name.Equals(Row["Datafield"])))
                    {
                        DataRow NewRow = dtList.NewRow();
                        NewRow["Caption"] = Col.Caption;
                        NewRow["Datafield"] = Col.Name;
                        NewRow["Datatype"] = Col.DataType.FullName;
                        SetWidthOfField(Col.DataType.FullName, ref Width);
                        NewRow["Width"] = Width;
                        // Unlike the other branches, this adds the new row itself, since the row
                        // belongs to dtList.
                        dtList.Rows.Add(NewRow);
                    }
                }
            }

            // Both grids are bound to the tables themselves. Their filter bars filter the
            // DefaultView, which AddToList and RemoveFromList index by the grid's current row.
            dgList.SetDataBinding(dtList, dtList.TableName);
            dgSelectedList.SetDataBinding(dtSelectedList, dtSelectedList.TableName);

            dgList.Splits[0].DisplayColumns["Caption"].Locked = true;
            dgList.Splits[0].DisplayColumns["Datafield"].Visible = false;
            dgList.Splits[0].DisplayColumns["Datatype"].Visible = false;
            // The available list shows only captions; names, types and widths stay hidden.
            dgList.Splits[0].DisplayColumns["Width"].Visible = false;
            dgList.AllowSort = false;
            dgList.AllowAddNew = false;
            dgList.ExtendRightColumn = true;
            dgList.AllowFilter = false;
            dgList.FilterBar = true;
            dgList.IsFilter = true;

            dgSelectedList.RecordSelectors = true;
            dgSelectedList.AllowSort = false;
            dgSelectedList.AllowAddNew = false;
            dgSelectedList.Splits[0].DisplayColumns["Caption"].Locked = true;
            dgSelectedList.Splits[0].DisplayColumns["Datafield"].Visible = false;
            dgSelectedList.Splits[0].DisplayColumns["Datatype"].Visible = false;
            // Width stays visible and editable here, so the user sets the number of characters for
            // each printed column.
            dgSelectedList.Splits[0].DisplayColumns["Width"].Visible = true;
            dgSelectedList.Splits[0].ColumnCaptionHeight = 34;

            dgSelectedList.Columns["Width"].Caption = "No. Of \n Characters";
            // With the 279-wide grid from the designer, this leaves 169 for captions next to the
            // 85-wide Width column.
            dgSelectedList.Splits[0].DisplayColumns["Caption"].Width = dgList.Width - 110;
            dgSelectedList.Splits[0].DisplayColumns["Width"].Width = 85;
            dgSelectedList.AllowFilter = false;
            dgSelectedList.FilterBar = true;
            dgSelectedList.IsFilter = true;
            dgSelectedList.ExtendRightColumn = true;
        }

        /// <summary>
        /// Moves the current row of the available grid to the end of the selected list. The index
        /// comes from dgList.Row applied to DefaultView, so the row taken is the one seen under any
        /// filter; with an empty view nothing happens.
        /// </summary>
        void AddToList(DataTable dtList,DataTable dtSelectedList)
        {
            if (dtList.DefaultView.Count > 0)
            {
                dtSelectedList.Rows.Add(dtList.DefaultView[dgList.Row].Row.ItemArray);
                dtList.Rows.Remove(dtList.DefaultView[dgList.Row].Row);
                dgList.Update();
                dgSelectedList.Update();
            }
        }

        /// <summary>
        /// Mirror of AddToList: the selected list's current row goes to the end of the available
        /// list, so a returned field loses its earlier position.
        /// </summary>
        void RemoveFromList(DataTable dtList,DataTable dtSelectedList)
        {
            if (dtSelectedList.DefaultView.Count > 0)
            {
                dtList.Rows.Add(dtSelectedList.DefaultView[dgSelectedList.Row].Row.ItemArray);
                dtSelectedList.Rows.Remove(dtSelectedList.DefaultView[dgSelectedList.Row].Row);
                dgList.Update();
                dgSelectedList.Update();
            }
        }

        /// <summary>
        /// Moves the current selected row by Move places, -1 for up and +1 for down, only when the
        /// target index lies inside the table. The index is used on Rows, not on DefaultView.
        /// Example: with three rows and row 2 current, Move = +1 fails the upper bound and does
        /// nothing.
        /// </summary>
        void MoveUpDown(int Move)
        {
            if (dtSelectedList.Rows.Count > 0 && ((dgSelectedList.Row + Move) > -1) && ((dgSelectedList.Row + Move) < dtSelectedList.Rows.Count))
            {
                int CurrentRow = dgSelectedList.Row;
                DataRow dr = dtSelectedList.Rows[dgSelectedList.Row];
                DataRow drCopy = dtSelectedList.NewRow();
                drCopy.ItemArray = dr.ItemArray;
                dtSelectedList.Rows.Remove(dr);
                // The copy goes to CurrentRow + Move in the table shortened by the removal. For
                // rows A, B, C, moving B down removes it to leave A, C, then inserts it at 2,
                // giving A, C, B.
                dtSelectedList.Rows.InsertAt(drCopy, CurrentRow + Move);
                dgSelectedList.Row = CurrentRow + Move;
            }
        }

        private void btnAddToList_Click(object sender, EventArgs e)
        {
            AddToList(dtList, dtSelectedList);
        }

        private void btnRemoveFromList_Click(object sender, EventArgs e)
        {
            RemoveFromList(dtList, dtSelectedList);
        }

        private void btnMoveUp_Click(object sender, EventArgs e)
        {
            MoveUpDown(-1);
        }

        private void btnMovDown_Click(object sender, EventArgs e)
        {
            MoveUpDown(1);
        }

        private void btnPreview_Click(object sender, EventArgs e)
        {
            try
            {
                // The layout is rebuilt from the current selection on every preview, so unsaved
                // edits show up in it.
                C1Report rptReport = SetReportFormat();
                rptReport.DataSource.Recordset = dsReport.Tables[0];
                frmPrintPreview dlgPrint = new frmPrintPreview(rptReport);
                dlgPrint.ShowDialog();
            }
            catch (Exception ex)
            {
                // Any failure, including one while building the layout, is shown as the full
                // exception text and leaves the form open.
                MessageBox.Show(ex.ToString());
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                C1Report rptReport = SetReportFormat();
                // Wraps the definition in a Reports root, the same form Load expects when it
                // parses Format for an existing report.
                Format = "<Reports> " + rptReport.ReportDefinition + " </Reports>";

                if (IsNew)
                {
                    // Every occurrence of "WIN " is removed from ReportName to form the stored
                    // name; a new format is added with the literal REPT.
                    objWsExportImpFormat.wsAddFormat(Format, ReportName.Replace("WIN ", ""), "REPT", ReportName.Replace("WIN ", ""), false);
                    
                }
                else
                {
                    // An existing format is updated by FormatID.
                    objWsExportImpFormat.wsUpdateFormat(Format, ReportName.Replace("WIN ",""), FormatID, false);
                }

                MessageClass.Show("Format Is Saved.", Text);
                // The form closes only after the service call returns without an exception.
                Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Writes the current layout to a file the user picks; unlike Preview and Save, there is no
        /// exception handling here.
        /// </summary>
        private void btnSaveAs_Click(object sender, EventArgs e)
        {
            C1Report rptReport = SetReportFormat();
            SaveFileDialog dlgSave = new SaveFileDialog();

            if (dlgSave.ShowDialog() == DialogResult.OK)
            {
                // Encoding.Default writes in the system's default encoding. The definition is
                // written raw under a Reports element, matching the text that Save builds.
                XmlTextWriter Xmlw = new XmlTextWriter(dlgSave.FileName, Encoding.Default);
                Xmlw.Formatting = System.Xml.Formatting.Indented;
                Xmlw.Indentation = 2;
                Xmlw.WriteStartDocument();
                Xmlw.WriteStartElement("Reports");
                Xmlw.WriteRaw(rptReport.ReportDefinition);
                Xmlw.Close();
            }
        }

        private void dgList_DoubleClick(object sender, EventArgs e)
        {
            AddToList(dtList, dtSelectedList);
        }

        private void dgSelectedList_DoubleClick(object sender, EventArgs e)
        {
            RemoveFromList(dtList, dtSelectedList);
        }

        /// <summary>
        /// Builds the report layout from dtSelectedList and returns it. A new format gets a fresh
        /// report with fixed page settings, a title and a footer. An existing one keeps the report
        /// from Load, has its title and footer texts updated and its column sections emptied. Both
        /// cases then lay out the selected rows left to right in order, with Col holding the next
        /// left position.
        /// </summary>
        private C1Report SetReportFormat()
        {
            Field Fld;
            Section sHeader,sFooter;
            int Col = 0,Width=0;

            if (IsNew)
            {
                ReportFormat = new C1Report();
                if (ReportFormat.IsBusy)
                {
                    return ReportFormat;
                }

                ReportFormat.Clear();
                ReportFormat.Font.Name = "Times New Roman";
                ReportFormat.Font.Size = 12;
                ReportFormat.ReportName = ReportName;
                Layout ReportLayout = ReportFormat.Layout;
                ReportLayout.Orientation = OrientationEnum.Portrait;
                ReportLayout.MarginTop = TMargin;
                ReportLayout.MarginBottom = TMargin;
                ReportLayout.MarginLeft = TMargin;
                ReportLayout.MarginRight = TMargin;
                // This width of 10800 is used for the title and for the horizontal lines.
                ReportLayout.Width = 10800;

                #region Add Header 

                Section sTitle = ReportFormat.Sections[SectionTypeEnum.Header];
                sTitle.Visible = true;
                sTitle.Height = 0;
                sTitle.CanGrow = true;
                // Height 0 together with CanGrow lets the section and the title field grow to fit
                // their text.
                Fld = sTitle.Fields.Add("FldTitle", ReportHeader, 0, 0, ReportLayout.Width, 0);

                Fld.Font.Size = 9;
                Fld.Font.Bold = true;
                Fld.CanGrow = true;
                Fld.Align = FieldAlignEnum.CenterTop;
                #endregion

                #region Add Footer 

                sTitle = ReportFormat.Sections[SectionTypeEnum.Footer];
                sTitle.Height = 0;
                sTitle.Visible = true;
                sTitle.CanGrow = true;
                if (PageFooter.Trim().Length > 0)
                {
                    // A non-empty PageFooter is used as a calculated expression and replaces the
                    // date and page-number fields.
                    Fld = sTitle.Fields.Add("FldFtrLeft", PageFooter, 0, 0, ReportLayout.Width, 0);
                    Fld.Calculated = true;
                    Fld.CanGrow = true;
                }
                else
                {
                    if (IsPrintDate)
                    {
                        // The left footer field holds the print date and the right one, starting
                        // at 4720 where the left one ends, holds the page numbers; together they
                        // span 9440.
                        Fld = sTitle.Fields.Add("FldFtrLeft", "\"Products: Printed on \" & Now", 0, 0, 4720, 0);
                        Fld.Calculated = true;
                        Fld.Align = FieldAlignEnum.LeftTop;
                    }
                    if (IsPrintPageNo)
                    {
                        Fld = sTitle.Fields.Add("FldFtrRight", "\"Page \" & Page & \" of \" & Pages", 4720, 0, 4720, 0);
                        Fld.Calculated = true;
                        Fld.Align = FieldAlignEnum.RightTop;
                    }
                }

                #endregion
            }
            else
            {
                // Only fields that already exist are updated, so turning on the date or page
                // numbers for a saved format whose footer lacks those fields adds nothing.
                Section sHdr = ReportFormat.Sections[SectionTypeEnum.Header];
                if (sHdr.Fields.Contains("FldTitle"))
                {
                    sHdr.Fields["FldTitle"].Text = ReportHeader;
                }

                sHdr = ReportFormat.Sections[SectionTypeEnum.Footer];
                if (PageFooter.Trim().Length > 0)
                {
                    if (sHdr.Fields.Contains("FldFtrLeft"))
                    {
                        sHdr.Fields["FldFtrLeft"].Text = PageFooter;
                    }
                }
                else
                {
                    if (IsPrintDate)
                    {
                        if (sHdr.Fields.Contains("FldFtrLeft"))
                        {
                            sHdr.Fields["FldFtrLeft"].Text = "\"Products: Printed on \" & Now";
                        }
                    }

                    if (IsPrintPageNo)
                    {
                        if (sHdr.Fields.Contains("FldFtrRight"))
                        {
                            sHdr.Fields["FldFtrRight"].Text = "\"Page \" & Page & \" of \" & Pages";
                        }
                    }
                }


                // Existing page header, detail and page footer fields are cleared because the
                // column captions, fields, lines and totals are rebuilt below from the selected list.
                foreach (SectionTypeEnum SectionType in new[] { SectionTypeEnum.PageHeader, SectionTypeEnum.Detail, SectionTypeEnum.PageFooter })
                {
                    Section sRebuilt = ReportFormat.Sections[SectionType];
                    foreach (Field OldFld in sRebuilt.Fields.Cast<Field>().ToArray())
                    {
                        sRebuilt.Fields.Remove(OldFld);
                    }
                }
            }

            ReportFormat.Font.Bold = false;

            #region Add Details 

            Section sBody = ReportFormat.Sections[SectionTypeEnum.Detail];
            sBody.Height = 0;
            sBody.Visible = true;
            sBody.CanGrow = true;

            sHeader = ReportFormat.Sections[SectionTypeEnum.PageHeader];
            sHeader.Height = 0;
            sHeader.Visible = true;
            sHeader.CanGrow = true;

            Col = 0;
            Width = 0;

            #region Add Footer Total

            sFooter = ReportFormat.Sections[SectionTypeEnum.PageFooter];
            sFooter.Height = 0;
            sFooter.Visible = true;
            sFooter.CanGrow = true;
            #endregion
            
            // The leading divider goes at 0 in the page header and at 10 in the detail, so the
            // lines in the two sections are offset by 10.
            if (chkColumnDivider.Checked)
            {
                AddVerticalLine(sHeader, 0, Col);
                Col = Col + 10;
                AddVerticalLine(sBody, 0, Col);
                Col = Col + 10;
            } 

            foreach (DataRow Drow in dtSelectedList.Rows)
            {
                string FldName = BrironexConvert.ToString(Drow["Caption"]);
                string FldDataField = BrironexConvert.ToString(Drow["DataField"]);
                string FldDataType = BrironexConvert.ToString(Drow["DataType"]);
                
                // Converts characters to report units, for example 20 * 95 = 1900.
                Width = Convert.ToInt32(Drow["Width"]) * CharFactor;
                // Header labels are named Lbl plus the caption. Detail fields are named Fld plus
                // the data field and use the data field as a calculated expression, so each row
                // prints that column's value.
                Fld = sHeader.Fields.Add("Lbl" + FldName, FldName, Col, 0, Width, 300);
                SetAlignmentOfField(FldDataType, ref Fld);
                Fld.Font.Bold = true;

                Fld = sBody.Fields.Add("Fld" + FldDataField, FldDataField, Col, 0, Width, 300);
                Fld.Calculated = true;
                Fld.Font.Size = 9;
                SetAlignmentOfField(FldDataType, ref Fld);

                // Every numeric column gets a Sum total in the page footer.
                TypeCode FldTypeCode = Type.GetTypeCode(Type.GetType(FldDataType));
                // Type.GetType gives null for an unknown name, which makes the type code Empty, so
                // no total is added. The range SByte to Decimal covers every integral and
                // floating-point type plus Decimal.
                if (FldTypeCode >= TypeCode.SByte && FldTypeCode <= TypeCode.Decimal)
                {
                    Fld = sFooter.Fields.Add("Fld" + FldDataField, "Sum(" + FldDataField + ")", Col, 0, Width, 300);
                    Fld.Calculated = true;
                    Fld.Font.Size = 9;
                    SetAlignmentOfField(FldDataType, ref Fld);
                }

                // The next column starts after a 20-unit gap. With dividers on and two 1900-wide
                // columns, the first column starts at 20, the second at 1960, and the last lines
                // fall at 3900 and 3910.
                Col = Col + Width + 20;

                if (chkColumnDivider.Checked)
                {
                    AddVerticalLine(sHeader, dtSelectedList.Rows.IndexOf(Drow), Col);
                    Col = Col + 10;
                    AddVerticalLine(sBody, dtSelectedList.Rows.IndexOf(Drow), Col);
                    Col = Col + 10;
                }
            }

            if (chkColumnDivider.Checked)
            {
                AddVerticalLine(sHeader, dtSelectedList.Rows.Count + 1, Col);
                Col = Col + 10;
                AddVerticalLine(sBody, dtSelectedList.Rows.Count + 1, Col);
                Col = Col + 10;
            }
            // The header always gets a rule at top 310, just below its 300-tall labels; the detail
            // gets one only when Divide Rows is checked.
            AddHorizontalLine(sHeader, 1, 310);
            if (chkRowDivider.Checked)
                AddHorizontalLine(sBody, 1, 310);

            #endregion

            return ReportFormat;
        }        

        /// <summary>
        /// Types not listed leave the field's alignment as it was.
        /// </summary>
        void SetAlignmentOfField(string dataType, ref Field fld)
        {
            switch (dataType)
            {
                case "System.String":
                    fld.Align = FieldAlignEnum.LeftTop; 
                    break;
                case "System.Decimal":
                case "System.Int64":
                case "System.Int32":
                    fld.Align = FieldAlignEnum.RightTop; 
                    break;
            }
        }

        /// <summary>
        /// Sets a default width in characters: 25 for strings and 20 for Decimal, Int64 and Int32;
        /// any other type leaves Width unchanged.
        /// </summary>
        void SetWidthOfField(string dataType,ref int Width)
        {
            switch (dataType)
            {
                case "System.String":
                    Width = 25;
                    break;
                case "System.Decimal":
                case "System.Int64":
                case "System.Int32":
                    Width = 20;
                    break;
            }
        }

        /// <summary>
        /// Adds a full-layout-width, 10-high shape at Top, named Hline plus i and anchored to the
        /// bottom of the section.
        /// </summary>
        void AddHorizontalLine(Section s, int i, double Top)
        {
            Field Fld = s.Fields.Add("Hline" + BrironexConvert.ToString(i), "", 0, Top, s.ParentReport.Layout.Width, 10);
            Fld.Anchor = AnchorEnum.Bottom;
            Fld.ShapeType = ShapeType.RoundRect;
            Fld.BorderStyle = BorderStyleEnum.Solid;
            Fld.BorderColor = Color.Black;
        }

        /// <summary>
        /// Adds a 10-wide, 300-high shape at left, named Vline plus i and anchored top and bottom,
        /// so it spans a section that grows past 300.
        /// </summary>
        void AddVerticalLine(Section s, int i, double left)
        {
            Field Fld = s.Fields.Add("Vline" + BrironexConvert.ToString(i), "", left, 0, 10, 300);
            Fld.Anchor = AnchorEnum.TopAndBottom;
            Fld.ShapeType = ShapeType.RoundRect;
            Fld.BorderStyle = BorderStyleEnum.Solid;
            Fld.BorderColor = Color.Black;

        }
    }
}
