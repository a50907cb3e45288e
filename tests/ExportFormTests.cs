/*
 * Drives ExportForm as a user would: it shows the form, finds its controls by name, clicks its
 * buttons, then checks the list and the files written into a fresh temp folder. In the Database
 * collection, these tests run after TestDatabase has built the database and never alongside
 * ExportManagerTests, which share ExportManager's static state. Reflection sets the form's chosen
 * folder and reads ExportManager's connection holder.
 */
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using FieldsHelper;
using Xunit;

namespace TemplateExportTool.Tests
{
    /// <summary>
    /// The form's jobs: start, export, finish.
    /// </summary>
    [Collection("Database")]
    public class ExportFormTests
    {
        /// <summary>
        /// Searches nested containers too; indexing [0] throws when no control has the name, and
        /// the cast throws when it is of another type.
        /// </summary>
        private static T Find<T>(Form form, string strName) where T : System.Windows.Forms.Control
        {
            return (T)form.Controls.Find(strName, true)[0];
        }

        /// <summary>
        /// Loading through XmlDocument drops insignificant whitespace, so files compare as one
        /// string of markup whatever their indentation.
        /// </summary>
        internal static string ReadXml(string strPath)
        {
            XmlDocument xDoc = new XmlDocument();
            xDoc.Load(strPath);
            return xDoc.OuterXml;
        }

        /// <summary>
        /// The Load handler collapses the progress panel and shrinks the form to the top panel.
        /// </summary>
        [Fact]
        public void StartShowsOnlyTheFolderPicker()
        {
            using (ExportForm form = new ExportForm())
            {
                form.Show();
                SplitContainer splitContainer1 = Find<SplitContainer>(form, "splitContainer1");
                Assert.True(splitContainer1.Panel2Collapsed);
                Assert.Equal(splitContainer1.SplitterDistance + 50, form.Height);
            }
        }

        /// <summary>
        /// "Export All Templates" with a folder chosen writes every row of each kind; a row with
        /// no document fails alone.
        /// </summary>
        [Fact]
        public void ExportWritesEveryKindIntoItsFolder()
        {
            string strPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(strPath);
            using (ExportForm form = new ExportForm())
            {
                // Sets the private folder field before Show, as if strPath had already been
                // chosen.
                typeof(ExportForm).GetField("strPath", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, strPath);
                form.Show();
                Find<Button>(form, "btnExport").PerformClick();

                ListBox lsbTemplates = Find<ListBox>(form, "lsbTemplates");
                // Broken has a NULL document in TestDatabase; its failure is listed while the
                // export goes on, and the done line still comes last.
                Assert.Contains("Broken Failed to export", lsbTemplates.Items.Cast<string>());
                Assert.Contains("Phrase Metadata created successfully", lsbTemplates.Items.Cast<string>());
                Assert.Equal("Done exporting!", lsbTemplates.Items[lsbTemplates.Items.Count - 1]);
            }

            // The document is stored GZip-compressed and the map plain, so equal text shows the
            // document was uncompressed and the map written as stored.
            Assert.Equal(TestDatabase.strDocument, File.ReadAllText(Path.Combine(strPath, "Templates", "Chest.doc")));
            Assert.Equal(TestDatabase.strMap, File.ReadAllText(Path.Combine(strPath, "Templates", "Chest.map")));
            Assert.Equal("<TemplateMetadata><MadalityType>CT</MadalityType></TemplateMetadata>", ReadXml(Path.Combine(strPath, "Templates", "Chest.xml")));
            string strDetails = "<Modalities><MadalityType>CT</MadalityType></Modalities><Persons><PersonDetails UserID=\"alee\" FullName=\"Ann Lee\" /></Persons><BodyParts><BodyPart>Head</BodyPart></BodyParts>";
            // Body has auto text type 1 and Phrase type 2; they land in Bodies and Auto Texts with
            // the same modality, person and body part rows.
            Assert.Equal("<BodyMetadata>" + strDetails + "</BodyMetadata>", ReadXml(Path.Combine(strPath, "Bodies", "Body.xml")));
            Assert.Equal("<AutoTextMetadata>" + strDetails + "</AutoTextMetadata>", ReadXml(Path.Combine(strPath, "Auto Texts", "Phrase.xml")));
            Assert.Equal(TestDatabase.strDocument, File.ReadAllText(Path.Combine(strPath, "Auto Texts", "Phrase.doc")));
            foreach (string strFolder in new[] { "Templates", "Bodies", "Auto Texts" })
            {
                // Every row's map holds the single field Bound, so each folder gets its own mapped
                // field file naming it.
                Assert.Contains("<Field FieldName=\"Bound\" UseCount=", ReadXml(Path.Combine(strPath, strFolder, "MappedFields.xml")));
                Assert.True(File.Exists(Path.Combine(strPath, strFolder, "UnMappedFields.xml")));
            }
        }

        /// <summary>
        /// Finish closes the form, and its FormClosing the shared connection.
        /// </summary>
        [Fact]
        public void FinishClosesTheFormAndTheConnection()
        {
            ExportManager.getInstance();
            DBManager mDB = (DBManager)typeof(ExportManager).GetField("mDB", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            ExportForm form = new ExportForm();
            form.Show();
            // This opens the shared connection, so the Closed check below passes only if closing
            // the form closed it.
            Oracle.DataAccess.Client.OracleConnection mConnection = mDB.getDBConnection();
            // As an export leaves the form: the progress panel shown and Finish enabled.
            Find<SplitContainer>(form, "splitContainer1").Panel2Collapsed = false;
            Button btnFinish = Find<Button>(form, "btnFinish");
            btnFinish.Enabled = true;
            // PerformClick does nothing on a disabled button, hence the Enabled line; the form
            // sits outside a using because Finish itself must dispose it.
            btnFinish.PerformClick();
            Assert.True(form.IsDisposed);
            Assert.Equal(ConnectionState.Closed, mConnection.State);
        }
    }
}
