/*
 * Builds a fresh SQLite database each time xUnit makes this fixture, once for the Database
 * collection before its tests run. The file named by dbConnectionString is deleted, ris.sql's
 * table definitions up to its first INSERT are kept, and the tests' rows are appended and run as
 * one command. Documents go in GZip-compressed and maps as plain text, so export must uncompress
 * one and pass the other on.
 */
using System.Configuration;
using System.IO;
using System.IO.Compression;
using System.Text;
using Mono.Data.Sqlite;
using Xunit;

namespace TemplateExportTool.Tests
{
    /// <summary>
    /// Makes the database of the tests' dbConnectionString: the tables of stubs/ris.sql and the
    /// tests' own rows.
    /// </summary>
    public class TestDatabase
    {
        /// <summary>
        /// What an exported document file must hold; the database keeps it only compressed.
        /// </summary>
        public const string strDocument = "Report text";
        /// <summary>
        /// One field, Bound, from data window Items; every template and auto text row uses this
        /// map.
        /// </summary>
        public const string strMap = "<DocumentMap><DataFields><DataField Name=\"Bound\" DataWindow=\"Items\" /></DataFields></DocumentMap>";

        /// <summary>
        /// Items has one control per sorting case: Bound fully bound, Report and Dictation bound to
        /// detail data sets, Loose with only a DataField. The NULL document makes the Broken row
        /// fail.
        /// </summary>
        private const string strRows = @"
            INSERT INTO DATA_WINDOW VALUES (1, 'Items', 'STND_REPORT_ITEMS', '<DataWindow><Controls>
                <Control Name=""Bound"" DataSet=""PatientDetail"" DataTable=""PATIENT"" DataField=""NAME"" />
                <Control Name=""Report"" DataSet=""ReportDetail"" DataTable=""REPORT"" DataField=""TEXT"" />
                <Control Name=""Dictation"" DataSet=""DictationDetail"" DataTable=""DICTATION"" DataField=""TEXT"" />
                <Control Name=""Loose"" DataField=""NOTE"" /></Controls></DataWindow>');
            INSERT INTO DATA_WINDOW VALUES (2, 'Other', 'CUSTOM', '<DataWindow><Controls /></DataWindow>');
            INSERT INTO REPORT_TEMPLATE VALUES (1, 'Chest', NULL, 1, @Document, @Map);
            INSERT INTO REPORT_TEMPLATE VALUES (2, 'Broken', NULL, 1, NULL, @Map);
            INSERT INTO AUTO_TEXT_TYPE VALUES (1, 'Standard Answer');
            INSERT INTO AUTO_TEXT_TYPE VALUES (2, 'Phrase');
            INSERT INTO AUTO_TEXT VALUES (1, 'Body', NULL, 1, @Document, @Map);
            INSERT INTO AUTO_TEXT VALUES (2, 'Phrase', NULL, 2, @Document, @Map);
            INSERT INTO MODALITY_TYPE VALUES (1, 'CT');
            INSERT INTO MODALITY VALUES (1, 1);
            INSERT INTO MODALITY_SCHEDULE VALUES (1, 1);
            INSERT INTO SPS_CODE VALUES (1, 1);
            INSERT INTO BODY_PART VALUES (1, 'Head');
            INSERT INTO DOCUMENT VALUES (1, 1);
            INSERT INTO DOCUMENT_X_SPS_CODE VALUES (1, 1);
            INSERT INTO AUTO_TEXT_X_SPS VALUES (1, 1);
            INSERT INTO AUTO_TEXT_X_SPS VALUES (2, 1);
            INSERT INTO PERSON VALUES (1, 'Ann', NULL, 'Lee');
            INSERT INTO APPLICATION_USER VALUES ('alee', 1);
            INSERT INTO AUTO_TEXT_X_PERSON VALUES (1, 1);
            INSERT INTO AUTO_TEXT_X_PERSON VALUES (2, 1);";

        /// <summary>
        /// Constructor: makes the database anew.
        /// </summary>
        public TestDatabase()
        {
            string strConnectionString = ConfigurationManager.AppSettings["dbConnectionString"];
            // File.Delete raises no error when the file is absent, so the first run works too.
            File.Delete(new SqliteConnectionStringBuilder(strConnectionString).DataSource);
            string strSchema = File.ReadAllText("ris.sql");
            using (SqliteConnection mConnection = new SqliteConnection(strConnectionString))
            {
                mConnection.Open();
                // Cutting at the first INSERT keeps ris.sql's tables but not its rows; the file
                // must contain INSERT, since IndexOf's -1 would make Substring throw.
                using (SqliteCommand mCommand = new SqliteCommand(strSchema.Substring(0, strSchema.IndexOf("INSERT")) + strRows, mConnection))
                {
                    // A byte array binds as a BLOB; each named parameter fills every row that uses
                    // it.
                    mCommand.Parameters.Add(new SqliteParameter("@Document", Compress(strDocument)));
                    mCommand.Parameters.Add(new SqliteParameter("@Map", strMap));
                    mCommand.ExecuteNonQuery();
                }
            }
        }

        private static byte[] Compress(string strText)
        {
            using (MemoryStream msResult = new MemoryStream())
            {
                using (GZipStream zipStream = new GZipStream(msResult, CompressionMode.Compress))
                {
                    byte[] bytText = Encoding.UTF8.GetBytes(strText);
                    zipStream.Write(bytText, 0, bytText.Length);
                }
                // Reached after the GZipStream is disposed, which writes the last block and
                // trailer; ToArray still works though that disposal closed msResult.
                return msResult.ToArray();
            }
        }
    }

    /// <summary>
    /// Tests that use the database run one at a time, after it is made.
    /// </summary>
    [CollectionDefinition("Database")]
    public class DatabaseCollection : ICollectionFixture<TestDatabase>
    {
    }
}
