using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using FieldsHelper;
using Xunit;

namespace TemplateExportTool.Tests
{
    /// <summary>
    /// The rules that sort a map's fields into the mapped and unmapped field files.
    /// </summary>
    [Collection("Database")]
    public class ExportManagerTests
    {
        /// <summary>
        /// Bound fields are mapped with their data set, fields of other data windows and controls
        /// with only a DataField are unmapped, detail and missing controls are left out; each
        /// sighting counts, and a successful save clears the counts.
        /// </summary>
        [Fact]
        public void SortFieldsCountsMappedAndUnmappedFieldsAndSavingClearsThem()
        {
            string strPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(strPath);
            StringBuilder sbMap = new StringBuilder("<DocumentMap><DataFields>");
            foreach (string strField in new[] { "Bound", "Bound", "Report", "Dictation", "Loose", "Loose", "Missing" })
            {
                sbMap.AppendFormat("<DataField Name=\"{0}\" DataWindow=\"Items\" />", strField);
            }
            sbMap.Append("<DataField Name=\"Custom\" DataWindow=\"Other\" /></DataFields></DocumentMap>");
            ExportManager manager = ExportManager.getInstance();

            manager.SortFields(sbMap.ToString());
            Assert.True(manager.SaveMappedFieldsMetaData(strPath));
            Assert.True(manager.SaveUnmappedFieldsMetaData(strPath));
            Assert.Equal("<MappedFields><Fields><Field FieldName=\"Bound\" UseCount=\"2\" DataSet=\"PatientDetail\" /></Fields></MappedFields>", ExportFormTests.ReadXml(Path.Combine(strPath, "MappedFields.xml")));
            Assert.Equal("<UnmappedFields><Fields><Field FieldName=\"Loose\" UseCount=\"2\" /><Field FieldName=\"Custom\" UseCount=\"1\" /></Fields></UnmappedFields>", ExportFormTests.ReadXml(Path.Combine(strPath, "UnMappedFields.xml")));

            Assert.True(manager.SaveMappedFieldsMetaData(strPath));
            Assert.True(manager.SaveUnmappedFieldsMetaData(strPath));
            Assert.Equal("<MappedFields><Fields /></MappedFields>", ExportFormTests.ReadXml(Path.Combine(strPath, "MappedFields.xml")));
            Assert.Equal("<UnmappedFields><Fields /></UnmappedFields>", ExportFormTests.ReadXml(Path.Combine(strPath, "UnMappedFields.xml")));
        }

        /// <summary>
        /// GZip data is unzipped; plain data, such as a map, comes back unchanged.
        /// </summary>
        [Fact]
        public void UnCompressUnzipsGZipDataAndPassesPlainDataOn()
        {
            byte[] bytGZip = { 0x1f, 0x8b, 0x08, 0, 0, 0, 0, 0, 0x02, 0x03, 0x4b, 0x4c, 0x4a, 0x06, 0, 0xc2, 0x41, 0x24, 0x35, 0x03, 0, 0, 0 };
            byte[] bytPlain = Encoding.UTF8.GetBytes("<DocumentMap />");
            Assert.Equal("abc", Encoding.UTF8.GetString(DataCompression.UnCompress(bytGZip)));
            Assert.Equal(bytPlain, DataCompression.UnCompress(bytPlain));
        }

        /// <summary>
        /// A second thread that finds the manager made by a first one gets it with its database.
        /// </summary>
        [Fact]
        public void GetInstanceHandsOnTheDatabaseToASecondThread()
        {
            FieldInfo fiInstance = typeof(ExportManager).GetField("mInstance", BindingFlags.NonPublic | BindingFlags.Static);
            FieldInfo fiDB = typeof(ExportManager).GetField("mDB", BindingFlags.NonPublic | BindingFlags.Static);
            ExportManager.getInstance().CloseConnection();
            for (int i = 0; i < 1000; i++)
            {
                fiInstance.SetValue(null, null);
                fiDB.SetValue(null, null);
                Thread tFirst = new Thread(() => ExportManager.getInstance());
                tFirst.Start();
                // As a second thread at start: it gets the manager as soon as the first has set it.
                while (fiInstance.GetValue(null) == null)
                {
                }
                ExportManager.getInstance().CloseConnection();
                tFirst.Join();
            }
        }
    }
}
