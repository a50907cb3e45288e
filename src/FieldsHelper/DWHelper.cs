using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Xml.Serialization;
using Oracle.DataAccess.Client;

namespace FieldsHelper
{
    /// <summary>
    /// Reads data windows from table DATA_WINDOW.
    /// </summary>
    public class DWHelper
    {
        private DBManager mDB;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="mDB">Connection holder</param>
        public DWHelper(DBManager mDB)
        {
            this.mDB = mDB;
        }

        /// <summary>
        /// Get the data windows of a category.
        /// </summary>
        /// <param name="strCategory">Category</param>
        /// <returns>Data window key by data window name</returns>
        public Dictionary<string, string> GetDWC(string strCategory)
        {
            DataTable dtDW = new DataTable();
            using (OracleCommand mCommand = new OracleCommand() { BindByName = true })
            {
                mCommand.Connection = mDB.getDBConnection();
                mCommand.CommandText = @"SELECT NAME, DATA_WINDOW_KEY
                                           FROM DATA_WINDOW
                                           WHERE CATEGORY = :Category";
                mCommand.Parameters.Add("Category", strCategory);
                using (OracleDataAdapter da = new OracleDataAdapter(mCommand))
                {
                    da.Fill(dtDW);
                }
            }

            Dictionary<string, string> dctDWKeys = new Dictionary<string, string>();
            foreach (DataRow dr in dtDW.Rows)
            {
                dctDWKeys[dr["NAME"].ToString()] = dr["DATA_WINDOW_KEY"].ToString();
            }
            return dctDWKeys;
        }

        /// <summary>
        /// Get a data window with its controls.
        /// </summary>
        /// <param name="strDWKey">Data window key</param>
        /// <returns>The data window, with no controls when it has no definition</returns>
        public DataWindow GetDW(string strDWKey)
        {
            using (OracleCommand mCommand = new OracleCommand() { BindByName = true })
            {
                mCommand.Connection = mDB.getDBConnection();
                mCommand.CommandText = @"SELECT DEFINITION
                                           FROM DATA_WINDOW
                                           WHERE DATA_WINDOW_KEY = :DWKey";
                mCommand.Parameters.Add("DWKey", strDWKey);
                using (OracleDataReader dr = mCommand.ExecuteReader())
                {
                    if (dr.Read() && !dr.IsDBNull(0))
                    {
                        XmlSerializer xSerializer = new XmlSerializer(typeof(DataWindow));
                        return (DataWindow)xSerializer.Deserialize(new StringReader(dr.GetString(0)));
                    }
                }
            }
            return new DataWindow();
        }
    }

    /// <summary>
    /// Data window: its definition, &lt;DataWindow&gt;&lt;Controls&gt;&lt;Control Name="" .../&gt;...
    /// </summary>
    public class DataWindow
    {
        /// <summary>
        /// Controls of the data window.
        /// </summary>
        [XmlArray("Controls"), XmlArrayItem("Control")]
        public List<Control> Controls = new List<Control>();

        /// <summary>
        /// Get a control by its name.
        /// </summary>
        /// <param name="strName">Control name</param>
        /// <returns>The control, or null when none has that name</returns>
        public Control GetControlByName(string strName)
        {
            return Controls.Find(c => c.Name == strName);
        }
    }

    /// <summary>
    /// Control of a data window and the data it is bound to; empty where unset.
    /// </summary>
    public class Control
    {
        /// <summary>
        /// Control name.
        /// </summary>
        [XmlAttribute]
        public string Name = string.Empty;

        /// <summary>
        /// Type name of the control.
        /// </summary>
        [XmlAttribute]
        public string ControlType = string.Empty;

        /// <summary>
        /// Data set it is bound to.
        /// </summary>
        [XmlAttribute]
        public string DataSet = string.Empty;

        /// <summary>
        /// Data table it is bound to.
        /// </summary>
        [XmlAttribute]
        public string DataTable = string.Empty;

        /// <summary>
        /// Data field it is bound to.
        /// </summary>
        [XmlAttribute]
        public string DataField = string.Empty;
    }
}
