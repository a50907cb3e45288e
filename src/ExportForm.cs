/*
 * Exports templates, bodies and auto texts from the ExportManager singleton into three subfolders
 * of a folder the user picks, and logs each step in a list box. Browse sets strPath. Export then
 * fetches three DataTables. For each row it saves the stored content and a metadata file, and then
 * writes mapped and unmapped field metadata once per folder. The form opens collapsed to its top
 * panel and expands to show the log when an export starts. Finish closes the form, and the closing
 * handler closes the ExportManager connection.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.IO;

namespace TemplateExportTool
{
    /// <summary>
    /// Export form
    /// </summary>
    public partial class ExportForm : Form
    {
        #region Private Variables and properties
        /// <summary>
        /// Row sources filled from ExportManager when Export is clicked. Every row needs NAME, plus
        /// REPORT_TEMPLATE_KEY for templates or AUTO_TEXT_KEY for bodies and auto texts.
        /// </summary>
        private DataTable dtTemplates;
        private DataTable dtAutoTexts;
        private DataTable dtBodies;
        /// <summary>
        /// Target folder set by Browse. An empty string means no folder has been chosen, and
        /// btnExport_Click compares against string.Empty to decide whether to run at all.
        /// </summary>
        private string strPath = string.Empty;

        #endregion

        #region Constructor and event handlers

        /// <summary>
        /// Constructor.
        /// </summary>
        public ExportForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Export all the templates, auto text and bodies including field mapping meta data.
        /// </summary>
        private void btnExport_Click(object sender, EventArgs e)
        {
            // With no folder chosen, only a message box is shown, and nothing is fetched or
            // written.
            if (strPath != string.Empty)
            {
                // Disabling both buttons stops a second run or a folder change during this one.
                // Neither button is enabled again, so each form instance exports at most once.
                btnExport.Enabled = false;
                btnBrowse.Enabled = false;
                // Shows the log panel that ExportForm_Load hid and enlarges the window so the
                // panel is visible.
                this.splitContainer1.Panel2Collapsed = false;
                this.Height = 571;                
                // All the work runs on the UI thread inside this handler. The wait cursor and the
                // explicit Refresh calls are what let the log repaint between the blocking
                // ExportManager calls.
                Cursor.Current = Cursors.WaitCursor;                
                lsbTemplates.Items.Add("Getting Data...");
                this.Refresh();
                // All three tables are read before any directory is created or any file is
                // written.
                dtTemplates = ExportManager.getInstance().TemplatesTable;
                dtBodies = ExportManager.getInstance().BodiesTable;
                dtAutoTexts = ExportManager.getInstance().AutoTextsTable;
                this.Refresh();

                lsbTemplates.Items.Add("Exporting templates...");
                this.Refresh();
                // Paths are built by joining strings with a backslash. For example, strPath
                // "C:\Out" gives "C:\Out\Templates". The directory is created only if it is
                // missing.
                if (!Directory.Exists(this.strPath + "\\" + "Templates"))
                {
                    Directory.CreateDirectory(this.strPath + "\\" + "Templates");
                }

                // For each template, the content is saved first and then the metadata. A failure
                // in one is logged and does not stop the other or the rows after it. The key is
                // converted with decimal.Parse on its text, which throws if that text is not a
                // number.
                foreach (DataRow dr in dtTemplates.Rows)
                {
                    //Templates
                    if (ExportManager.getInstance().SaveTemplateLOBs(decimal.Parse(dr["REPORT_TEMPLATE_KEY"].ToString()), this.strPath + "\\" + "Templates"))
                    {
                        lsbTemplates.Items.Add(dr["NAME"] + " Exported successfully");
                        lsbTemplates.Refresh();
                    }
                    else
                    {
                        lsbTemplates.Items.Add(dr["NAME"] + " Failed to export");
                        lsbTemplates.Refresh();
                    }

                    //Template meta data
                    if (ExportManager.getInstance().SaveTemplateMetaData(decimal.Parse(dr["REPORT_TEMPLATE_KEY"].ToString()), dr["NAME"].ToString(), this.strPath + "\\" + "Templates"))
                    {
                        lsbTemplates.Items.Add(dr["NAME"] + " Metadata created successfully");
                        lsbTemplates.Refresh();
                    }
                    else
                    {
                        lsbTemplates.Items.Add(dr["NAME"] + " Metadata failed to create");
                        lsbTemplates.Refresh();
                    }
                    // Selecting the last item scrolls the list box so the newest status line stays
                    // in view. The same pattern follows every step below.
                    this.lsbTemplates.SelectedIndex = lsbTemplates.Items.Count - 1;
                    this.Refresh();
                }
                //Mapped fields meta data
                if (ExportManager.getInstance().SaveMappedFieldsMetaData(this.strPath + "\\" + "Templates"))
                {
                    lsbTemplates.Items.Add("Templates' mapped fields data exported successfully");
                    lsbTemplates.Refresh();
                }
                else
                {
                    lsbTemplates.Items.Add("Templates' mapped fields data failed to export");
                    lsbTemplates.Refresh();
                }
                this.lsbTemplates.SelectedIndex = lsbTemplates.Items.Count - 1;
                this.Refresh();

                //Un-mapped fields meta data
                if (ExportManager.getInstance().SaveUnmappedFieldsMetaData(this.strPath + "\\" + "Templates"))
                {
                    lsbTemplates.Items.Add("Templates' un-mapped fields data exported successfully");
                    lsbTemplates.Refresh();
                }
                else
                {
                    lsbTemplates.Items.Add("Templates' un-mapped fields data failed to export");
                    lsbTemplates.Refresh();
                }
                this.lsbTemplates.SelectedIndex = lsbTemplates.Items.Count - 1;
                this.Refresh();

                lsbTemplates.Items.Add("Exporting bodies...");
                lsbTemplates.Refresh();
                if (!Directory.Exists(this.strPath + "\\" + "Bodies"))
                {
                    Directory.CreateDirectory(this.strPath + "\\" + "Bodies");
                }

                // Bodies use AUTO_TEXT_KEY and the same SaveATLOBs call as auto texts. They differ
                // only in the target folder and in passing true, rather than false, as the last
                // argument to SaveAutoTextMetaData.
                foreach (DataRow dr in dtBodies.Rows)
                {
                    //Bodies
                    if (ExportManager.getInstance().SaveATLOBs(decimal.Parse(dr["AUTO_TEXT_KEY"].ToString()), this.strPath + "\\" + "Bodies"))
                    {
                        lsbTemplates.Items.Add(dr["NAME"] + " Exported successfully");
                        lsbTemplates.Refresh();
                    }
                    else
                    {
                        lsbTemplates.Items.Add(dr["NAME"] + " Failed to export");
                        lsbTemplates.Refresh();
                    }

                    //Body meta data
                    if (ExportManager.getInstance().SaveAutoTextMetaData(decimal.Parse(dr["AUTO_TEXT_KEY"].ToString()), dr["NAME"].ToString(), this.strPath + "\\" + "Bodies", true))
                    {
                        lsbTemplates.Items.Add(dr["NAME"] + " Metadata created successfully");
                        lsbTemplates.Refresh();
                    }
                    else
                    {
                        lsbTemplates.Items.Add(dr["NAME"] + " Metadata failed to create");
                        lsbTemplates.Refresh();
                    }
                    this.lsbTemplates.SelectedIndex = lsbTemplates.Items.Count - 1;
                    this.Refresh();
                }
                //Mapped fields meta data
                if (ExportManager.getInstance().SaveMappedFieldsMetaData(this.strPath + "\\" + "Bodies"))
                {
                    lsbTemplates.Items.Add("Bodies' mapped fields data exported successfully");
                    lsbTemplates.Refresh();
                }
                else
                {
                    lsbTemplates.Items.Add("Bodies' mapped fields data failed to export");
                    lsbTemplates.Refresh();
                }
                this.lsbTemplates.SelectedIndex = lsbTemplates.Items.Count - 1;
                this.Refresh();

                //Un-mapped fields meta data
                if (ExportManager.getInstance().SaveUnmappedFieldsMetaData(this.strPath + "\\" + "Bodies"))
                {
                    lsbTemplates.Items.Add("Bodies' un-mapped fields data exported successfully");
                    lsbTemplates.Refresh();
                }
                else
                {
                    lsbTemplates.Items.Add("Bodies' un-mapped fields data failed to export");
                    lsbTemplates.Refresh();
                }
                this.lsbTemplates.SelectedIndex = lsbTemplates.Items.Count - 1;
                this.Refresh();

                lsbTemplates.Items.Add("Exporting auto texts...");
                lsbTemplates.Refresh();
                if (!Directory.Exists(this.strPath + "\\" + "Auto Texts"))
                {
                    Directory.CreateDirectory(this.strPath + "\\" + "Auto Texts");
                }

                // Same per-row sequence as for bodies, but the files go to the "Auto Texts" folder
                // and the metadata call passes false.
                foreach (DataRow dr in dtAutoTexts.Rows)
                {
                    //Auto texts
                    if (ExportManager.getInstance().SaveATLOBs(decimal.Parse(dr["AUTO_TEXT_KEY"].ToString()), this.strPath + "\\" + "Auto Texts"))
                    {
                        lsbTemplates.Items.Add(dr["NAME"] + " Exported successfully");
                        lsbTemplates.Refresh();
                    }
                    else
                    {
                        lsbTemplates.Items.Add(dr["NAME"] + " Failed to export");
                        lsbTemplates.Refresh();
                    }

                    //Auto text meta data
                    if (ExportManager.getInstance().SaveAutoTextMetaData(decimal.Parse(dr["AUTO_TEXT_KEY"].ToString()), dr["NAME"].ToString(), this.strPath + "\\" + "Auto Texts", false))
                    {
                        lsbTemplates.Items.Add(dr["NAME"] + " Metadata created successfully");
                        lsbTemplates.Refresh();
                    }
                    else
                    {
                        lsbTemplates.Items.Add(dr["NAME"] + " Metadata failed to create");
                        lsbTemplates.Refresh();
                    }
                    this.lsbTemplates.SelectedIndex = lsbTemplates.Items.Count - 1;
                    this.Refresh();
                }
                //Mapped fields meta data
                if (ExportManager.getInstance().SaveMappedFieldsMetaData(this.strPath + "\\" + "Auto Texts"))
                {
                    lsbTemplates.Items.Add("Auto Texts' mapped fields data exported successfully");
                    lsbTemplates.Refresh();
                }
                else
                {
                    lsbTemplates.Items.Add("Auto Texts' mapped fields data failed to export");
                    lsbTemplates.Refresh();
                }
                this.lsbTemplates.SelectedIndex = lsbTemplates.Items.Count - 1;
                this.Refresh();

                //Un-mapped fields meta data
                if (ExportManager.getInstance().SaveUnmappedFieldsMetaData(this.strPath + "\\" + "Auto Texts"))
                {
                    lsbTemplates.Items.Add("Auto Texts' un-mapped fields data exported successfully");
                    lsbTemplates.Refresh();
                }
                else
                {
                    lsbTemplates.Items.Add("Auto Texts' un-mapped fields data failed to export");
                    lsbTemplates.Refresh();
                }
                this.lsbTemplates.SelectedIndex = lsbTemplates.Items.Count - 1;
                this.Refresh();
                
                // This point is reached whether or not individual items failed, so the log lines
                // are the only record of what failed. Finish becomes clickable only here.
                lsbTemplates.Items.Add("Done exporting!");
                this.lsbTemplates.SelectedIndex = lsbTemplates.Items.Count - 1;                
                Cursor.Current = Cursors.Default;
                btnFinish.Enabled = true;
                this.Refresh();
            }
            else
            {
                MessageBox.Show("Please select a folder to save in");
            }
        }

        /// <summary>
        /// Collapse the data panel and resize the form to its original size.
        /// </summary>
        private void ExportForm_Load(object sender, EventArgs e)
        {
            // Hides the log panel at startup. The height is derived from the splitter position:
            // with the designer's SplitterDistance of 149, the form becomes 149 + 50 = 199 pixels
            // tall.
            this.splitContainer1.Panel2Collapsed = true;
            this.Height = this.splitContainer1.SplitterDistance + 50;
        }

        /// <summary>
        /// Browse for path.
        /// </summary>
        private void btnBrowse_Click(object sender, EventArgs e)
        {
            // The dialog result is not checked. strPath takes whatever SelectedPath holds once the
            // dialog closes, and the disabled txtPath only displays it.
            this.dlgFolderBrowser.ShowDialog();
            this.strPath = this.dlgFolderBrowser.SelectedPath;
            txtPath.Text = this.strPath;
        }

        /// <summary>
        /// Close the form.
        /// </summary>
        private void btnFinish_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// Close the connection
        /// </summary>
        private void ExportForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Runs on every close, whether through Finish or the window's close button, and
            // whether or not an export ran.
            ExportManager.getInstance().CloseConnection();
        }

        private void ExportForm_Activated(object sender, EventArgs e)
        {
            // Repaints the form each time it regains activation.
            this.Refresh();
        }
        #endregion
    }
}
