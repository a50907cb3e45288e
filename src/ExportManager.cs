/*
 * Exports report templates and auto texts from an Oracle database to files on disk, and tallies
 * the data fields their maps use. Callers take the singleton from getInstance and read the lazily
 * loaded template, auto text and body tables. For each row they call SaveTemplateLOBs or
 * SaveATLOBs to write the document and map through DataCompression.UnCompress, and the matching
 * metadata method to write an XML file. Each map also goes through SortFields, which adds its
 * fields to two static dictionaries shared by all calls. Once every item is done,
 * SaveMappedFieldsMetaData and SaveUnmappedFieldsMetaData write those tallies and empty each
 * dictionary only when its file was saved.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml;
using FieldsHelper;
using Oracle.DataAccess.Client;
using System.Configuration;

namespace TemplateExportTool
{
    /// <summary>
    /// ExportManager is a singleton Class, which manages all export Operations and data.
    /// </summary>
    internal class ExportManager
    {

        //Singleton class instance object
        private static volatile ExportManager mInstance = null;
        /// <summary>
        /// Guards creation in getInstance so that two threads racing on the first call build only
        /// one DBManager and one instance.
        /// </summary>
        private static object mObjGetInstanceLock = new object();
        /// <summary>
        /// Shared DBManager set once in getInstance; every query in this class takes its connection
        /// from it.
        /// </summary>
        private static DBManager mDB = null;

        
        private OracleConnection mConnection = null;

        // DataTable objects to store list of Templates, AutoTexts, Bodies
        private DataTable dtTemplates = null;
        /// <summary>
        /// Filled on first read of AutoTextsTable and BodiesTable respectively, then kept for the
        /// life of the singleton; nothing here reloads them.
        /// </summary>
        private DataTable dtAT = null;
        private DataTable dtBodies = null;

        //Dictionaries to keep track of DataFields
        private static Dictionary<string, FieldData> dctMappedDataFields = new Dictionary<string,FieldData>();
        /// <summary>
        /// Keyed by field name; the value is how many times SortFields has seen the field across
        /// all maps processed so far. The mapped dictionary above works the same way but stores a
        /// FieldData. Both are static, so counts build up over every template and auto text until
        /// the matching save method clears them after a successful write.
        /// </summary>
        private static Dictionary<string, decimal> dctUnMappedDataFields = new Dictionary<string, decimal>();

        /// <summary>
        /// Singleton Class Constructor
        /// </summary>
        private ExportManager()
        {

        }

        /// <summary>
        /// Singleton Class instantiator, Each process will create only once instance
        /// </summary>
        /// <returns>Instance of a ExportManager class</returns>
        public static ExportManager getInstance()
        {
            // Double-checked locking: the outer test skips the lock once the instance exists, and
            // the inner test stops a thread that waited on the lock from building a second one.
            // mInstance is volatile so its write is seen by other threads.
            if(mInstance == null)
            {
                lock (mObjGetInstanceLock)
                {
                    if(mInstance == null)
                    {
                        // The connection string comes from the dbConnectionString app setting; the
                        // DBManager is built before mInstance is assigned, so no caller can get an
                        // instance while mDB is still null.
                        mDB = new DBManager(ConfigurationManager.AppSettings["dbConnectionString"],null);
                        mInstance = new ExportManager();
                    }
                }
            }
            // Every call after the first returns the same object, so the cached tables and field
            // tallies are shared process-wide.
            return mInstance;
        }

        /// <summary>
        /// Close the DataProvider Connection object, so we can reuse same for next call
        /// </summary>
        public void CloseConnection()
        {
            // Delegates to the shared DBManager, so it affects the connection used by every later
            // query made through this singleton.
            mDB.CloseConnection();
        }


        /// <summary>
        /// Get the list of Templates to Export
        /// </summary>
        /// <returns>DataTable which has Template Name's </returns>
        private DataTable GetTemplates()
        {
            DataTable tmpDT = new DataTable();

            using (OracleCommand mCommand = new OracleCommand())
            {
                // Runs on the shared connection; the adapter fills the table with one row per
                // REPORT_TEMPLATE row holding its key, name, description and type key.
                mCommand.Connection = mDB.getDBConnection();
                mCommand.CommandText = @"SELECT REPORT_TEMPLATE_KEY, NAME, DESCRIPTION, REPORT_TEMPLATE_TYPE_KEY
                                           FROM REPORT_TEMPLATE";
                    using(OracleDataAdapter da = new OracleDataAdapter(mCommand))
                    {
                        da.Fill(tmpDT);
                    }
            }

            // Only TemplatesTable calls this, and it caches the result, so the query runs at most
            // once per process.
            return tmpDT;
        }

        /// <summary>
        /// GetAutoTexts will bring all data for AutoText/AutoTextBody
        /// </summary>
        /// <param name="bOnlyBodies">IF TRUE, will return only AutoTextBody details, IF FALSE, will return AutoText details</param>
        /// <returns>DataTable which has the details about AutoText/AutoTextBody</returns>
        private DataTable GetAutoTexts(bool bOnlyBodies)
        {
            DataTable tmpDT = new DataTable();

            using (OracleCommand mCommand = new OracleCommand())
            {
                // Bodies are auto texts whose type is the one named 'Standard Answer'; the "="
                // form selects those, the default "<>" selects every other auto text. Only these
                // two fixed strings are formatted into the SQL.
                string strOperator = "<>";
                if (bOnlyBodies == true)
                    strOperator = "=";

                mCommand.Connection = mDB.getDBConnection();
                // If no type has that name, the scalar subquery yields NULL and neither comparison
                // matches, so both lists come back empty.
                mCommand.CommandText = string.Format(@"SELECT AUTO_TEXT_KEY, NAME, DESCRIPTION, AUTO_TEXT_TYPE_KEY
                                                       FROM AUTO_TEXT
                                                       WHERE AUTO_TEXT_TYPE_KEY {0} (SELECT AUTO_TEXT_TYPE_KEY 
                                                                                   FROM AUTO_TEXT_TYPE
                                                                                   WHERE NAME = 'Standard Answer')", strOperator);
                using (OracleDataAdapter da = new OracleDataAdapter(mCommand))
                {
                    da.Fill(tmpDT);
                }
            }
            
            return tmpDT;
        }

        /// <summary>
        /// Read Template Document and Map fields, and save them to local machine
        /// </summary>
        /// <param name="decTemplateKey">TemplateKey </param>
        /// <param name="strPath">Path Name to save File</param>
        /// <returns>bool True if succeeded, False if Faliure</returns>
        public bool SaveTemplateLOBs(decimal decTemplateKey, string strPath)
        {
            bool bWriteSuccess = false;
            // BindByName makes the :TemplateKey placeholder bind to the parameter named
            // TemplateKey rather than by position.
            using (OracleCommand mCommand = new OracleCommand() { BindByName = true })
            {
                mCommand.Connection = mDB.getDBConnection();
                mCommand.CommandText = @"SELECT NAME, CONTENTS, MAP
                                           FROM REPORT_TEMPLATE
                                           WHERE REPORT_TEMPLATE_KEY = :TemplateKey";
                mCommand.Parameters.Add("TemplateKey", decTemplateKey);
                string strFileName = string.Empty;

                using (OracleDataReader dr = mCommand.ExecuteReader())
                {
                    // Only the first row is read; a key with no row leaves nothing written and
                    // returns false.
                    if (dr.Read())
                    {
                        // A NULL name leaves the file name empty, so the files are written as
                        // ".doc" and ".map" in the target folder.
                        if (!dr.IsDBNull(0))
                            strFileName = dr.GetString(0);

                        if (!dr.IsDBNull(1))
                            bWriteSuccess = SaveFile(dr.GetOracleBlob(1), strFileName, "doc", strPath);

                        // The map is written and its fields tallied only after the document file
                        // was written; if CONTENTS is NULL or its write fails, the method returns
                        // false without touching the map.
                        if (!dr.IsDBNull(2) && bWriteSuccess == true)
                        {
                            // The result turns false if the map write fails, but SortFields still
                            // runs on the map text read from the column.
                            bWriteSuccess = bWriteSuccess && SaveFile(dr.GetOracleClob(2), strFileName, "map", strPath);
                            SortFields(dr.GetString(2));
                        }
                    }
                }
            }
            // True means both files were written when a map exists, or just the document when MAP
            // is NULL.
            return bWriteSuccess;
        }

        /// <summary>
        /// Read Auto Text Body Document and Map fields, and save them to local machine
        /// </summary>
        /// <param name="decAutoTextKey">Auto Text Body Key</param>
        /// <param name="strPath">Path Name to save File</param>
        /// <returns>bool True if succeeded, False if Faliure</returns>
        public bool SaveATLOBs(decimal decAutoTextKey, string strPath)
        {
            // Follows the same steps as SaveTemplateLOBs against AUTO_TEXT, reading DOCUMENT
            // instead of CONTENTS, with the same rule that the map is handled only after the
            // document was written.
            bool bWriteSuccessdocs = false;
            using (OracleCommand mCommand = new OracleCommand() { BindByName = true })
            {

                mCommand.Connection = mDB.getDBConnection();
                mCommand.CommandText = @"SELECT NAME, DOCUMENT, MAP
                                           FROM AUTO_TEXT
                                           WHERE AUTO_TEXT_KEY = :ATKey";
                mCommand.Parameters.Add("ATKey", decAutoTextKey);
                string strFileName = string.Empty;

                using (OracleDataReader dr = mCommand.ExecuteReader())
                {
                    if (dr.Read())
                    {
                        if (!dr.IsDBNull(0))
                            strFileName = dr.GetString(0);

                        if (!dr.IsDBNull(1))
                            bWriteSuccessdocs = SaveFile(dr.GetOracleBlob(1), strFileName, "doc", strPath);

                        if (!dr.IsDBNull(2) && bWriteSuccessdocs == true)
                        {
                            bWriteSuccessdocs = bWriteSuccessdocs && SaveFile(dr.GetOracleClob(2), strFileName, "map", strPath);
                            // Auto text and body maps feed the same static dictionaries as
                            // template maps, so a field's count covers every kind of item
                            // exported.
                            SortFields(dr.GetString(2));
                        }
                    }
                }
            }

            // False when no row matches, the document is NULL, or either file write fails.
            return bWriteSuccessdocs;
        }

        /// <summary>
        /// For each LOB objects read from Datbase, this will save them on local machine
        /// </summary>
        /// <param name="objFile"> LOB object, either OracleBlob or OracleClob or XmlDocument</param>
        /// <param name="strFileName"> File Name to be used while writing to disk</param>
        /// <param name="strFileType">File Type, .doc, .map, .xml</param>
        /// <param name="strPath">Path where file needs to save</param>
        /// <returns></returns>
        private bool SaveFile(Object objFile, string strFileName, string strFileType, string strPath)
        {
            bool bWriteSuccess = false;
            // Placeholder; each LOB branch replaces it with an array sized to the LOB's Length.
            byte[] buffer = new byte[1];
            try
            {
                // Builds folder\name.type; for example folder C:\out, name Chest and type doc give
                // C:\out\Chest.doc.
                strPath = string.Format("{0}\\{1}.{2}", strPath, strFileName, strFileType);
                if (objFile is Oracle.DataAccess.Types.OracleBlob)
                {
                    Oracle.DataAccess.Types.OracleBlob blobFile = (Oracle.DataAccess.Types.OracleBlob)objFile;
                    buffer = new byte[blobFile.Length];

                    // Convert.ToInt32 throws for a Length beyond Int32.MaxValue; that exception,
                    // like any other in this method, ends in the empty catch and the method
                    // returns false.
                    blobFile.Read(buffer, 0, Convert.ToInt32(blobFile.Length));
                }
                else if (objFile is Oracle.DataAccess.Types.OracleClob)
                {
                    Oracle.DataAccess.Types.OracleClob clobFile = (Oracle.DataAccess.Types.OracleClob)objFile;
                    buffer = new byte[clobFile.Length];

                    clobFile.Read(buffer, 0, Convert.ToInt32(clobFile.Length));
                }
                else if(objFile is XmlDocument)
                {
                    XmlDocument xDoc = (XmlDocument)objFile;

                    // XML metadata is written as is, with no decompression, and returns true
                    // straight away; a save error still falls to the catch and yields false.
                    xDoc.Save(strPath);
                    return true;
                }
                else
                {
                    // Any other object type writes nothing.
                    return false;
                }
                
                // Both LOB kinds are treated as compressed data: the raw bytes go through
                // UnCompress before being written.
                buffer = FieldsHelper.DataCompression.UnCompress(buffer);
                // FileMode.Create replaces an existing file of the same name, so exporting an item
                // twice overwrites rather than appends.
                using (FileStream f = new FileStream(strPath, FileMode.Create, FileAccess.Write))
                {
                    f.Write(buffer, 0, buffer.Length);
                }
                bWriteSuccess = true;
            }
            catch { }
            // Stays false unless the bytes reached the file without an exception.
            return bWriteSuccess;
        }

        /// <summary>
        /// called to save template meta data, this will save template name, Modality
        /// </summary>
        /// <param name="decTemplateKey">Template Key</param>
        /// <param name="strTemplateName">Template Name</param>
        /// <param name="strPath">Path Name where we should save the file</param>
        /// <returns>bool ture if success / false otherwise</returns>
        public bool SaveTemplateMetaData(decimal decTemplateKey, string strTemplateName, string strPath)
        {
            // Builds a TemplateMetadata root with one MadalityType child per modality type
            // description reachable from the template, then saves it as name.xml through SaveFile.
            XmlDocument xdocMetadata = new XmlDocument();

            //Create root node
            XmlNode xMetadataRoot = xdocMetadata.CreateElement("TemplateMetadata");

            //Insert root node
            xdocMetadata.AppendChild(xMetadataRoot);

            using (OracleCommand mCommand = new OracleCommand() { BindByName = true })
            {
                mCommand.Connection = mDB.getDBConnection();
                // Walks from the template to its documents, their SPS codes, the schedules for
                // those codes, their modalities and finally the modality types; because each level
                // filters with IN, a type reached through several documents still yields one row
                // per MODALITY_TYPE row.
                mCommand.CommandText = @"SELECT DESCRIPTION
                                                 FROM MODALITY_TYPE
                                                 WHERE MODALITY_TYPE_KEY IN 
                                                        (SELECT MODALITY_TYPE_KEY
                                                         FROM MODALITY
                                                         WHERE MODALITY_KEY IN 
                                                               (SELECT MODALITY_KEY
                                                                FROM MODALITY_SCHEDULE
                                                                WHERE SPS_CODE_KEY IN 
                                                                      (SELECT SPS_CODE_KEY
                                                                       FROM DOCUMENT_X_SPS_CODE
                                                                       WHERE DOCUMENT_KEY IN 
                                                                             (SELECT DOCUMENT_KEY
                                                                              FROM DOCUMENT
                                                                              WHERE REPORT_TEMPLATE_KEY = :TemplateKey))))";
                mCommand.Parameters.Add("TemplateKey", decTemplateKey);
                using (OracleDataReader dr = mCommand.ExecuteReader())
                {
                    // With no matching rows the root is saved empty, which still counts as
                    // success.
                    while (dr.Read())
                    {
                        if (!dr.IsDBNull(0))
                        {
                            XmlNode xNode = xdocMetadata.CreateElement("MadalityType");
                            xNode.InnerText = dr.GetString(0);
                            xMetadataRoot.AppendChild(xNode);
                        }
                    }
                }
            }
            // The file name is the caller's template name, not the NAME column, so it sits beside
            // the .doc and .map only when the caller passes that same name.
            return SaveFile(xdocMetadata, strTemplateName, "xml", strPath);
        }

        /// <summary>
        /// called to save AutoText meta data, this will save AutoText name, Modality, BodyPart, Radiologist Name
        /// </summary>
        /// <param name="decAutoTextKey">AutoText Key</param>
        /// <param name="strAutoTextName">AutoText Name</param>
        /// <param name="strPath">Path Name where we should save the file</param>
        /// <returns>bool ture if success / false otherwise</returns>
        public bool SaveAutoTextMetaData(decimal decAutoTextKey, string strAutoTextName, string strPath, bool bIsBody)
        {
            // Output is one XML file with a root chosen by bIsBody and three child lists,
            // Modalities, Persons and BodyParts, each present even when empty.
            XmlDocument xdocMetadata = new XmlDocument();
            XmlNode xATMetadataRoot;

            
            //Create root node for AT/ATB
            if (bIsBody == true)
                xATMetadataRoot = xdocMetadata.CreateElement("BodyMetadata");
            else
                xATMetadataRoot = xdocMetadata.CreateElement("AutoTextMetadata");

            //Insert root node
            xdocMetadata.AppendChild(xATMetadataRoot);

            using (OracleCommand mCommand = new OracleCommand() { BindByName = true })
            {
                using (OracleCommand mCommand1 = new OracleCommand() { BindByName = true })
                {
                    using (OracleCommand mCommand2 = new OracleCommand() { BindByName = true })
                    {
                        // Get Modality DATA
                        // -------------------
                        mCommand.Connection = mDB.getDBConnection();
                        // All three commands run on the connection from the shared DBManager, one
                        // after another; each reader is disposed before the next command executes.
                        mCommand1.Connection = mDB.getDBConnection();
                        mCommand2.Connection = mDB.getDBConnection();

                        // Same modality chain as for templates, but it starts from the SPS codes
                        // linked to the auto text in AUTO_TEXT_X_SPS.
                        mCommand.CommandText = @"SELECT DESCRIPTION 
                                                FROM MODALITY_TYPE 
                                                WHERE MODALITY_TYPE_KEY IN
                                                      (SELECT MODALITY_TYPE_KEY
                                                       FROM MODALITY
                                                       WHERE MODALITY_KEY IN 
                                                             (SELECT MODALITY_KEY FROM 
                                                              MODALITY_SCHEDULE
                                                              WHERE SPS_CODE_KEY IN 
                                                                    (SELECT SPS_CODE_KEY
                                                                     FROM AUTO_TEXT_X_SPS
                                                                     WHERE AUTO_TEXT_KEY = :AutoTextKey)))";
                        mCommand.Parameters.Add("AutoTextKey", decAutoTextKey);
                        
                        XmlNode xmlModalities = xdocMetadata.CreateElement("Modalities");
                        xATMetadataRoot.AppendChild(xmlModalities);
                        XmlNode xmlNodeModalityType, xmlNodeBodyParts;

                        using (OracleDataReader dr = mCommand.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                if (!dr.IsDBNull(0))
                                {
                                    xmlNodeModalityType = xdocMetadata.CreateElement("MadalityType");
                                    xmlNodeModalityType.InnerText = dr.GetString(0);
                                    xmlModalities.AppendChild(xmlNodeModalityType);
                                }
                            }
                        }

                        // Get Radiologist DATA
                        // -------------------
                        mCommand1.CommandText = @"SELECT U.USERID, P.FIRST_NAME, P.MIDDLE_NAME, P.LAST_NAME
                                             FROM APPLICATION_USER U, PERSON P
                                             WHERE P.PERSON_KEY IN (SELECT RADIOLOGIST_PERSON_KEY
                                                                    FROM AUTO_TEXT_X_PERSON
                                                                    WHERE AUTO_TEXT_KEY = :AutoTextKey)
                                             AND U.PERSON_KEY = P.PERSON_KEY";
                        // The query joins users to the persons linked to this auto text, so a
                        // linked person with no APPLICATION_USER row is left out.
                        mCommand1.Parameters.Add("AutoTextKey", decAutoTextKey);
                        XmlNode xmlPersons = xdocMetadata.CreateElement("Persons");
                        xATMetadataRoot.AppendChild(xmlPersons);

                        using (OracleDataReader dr = mCommand1.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                // A fresh builder per row keeps names from running together across
                                // persons.
                                StringBuilder sbPersonName = new StringBuilder();
                                XmlNode xmlPersonDetails = xdocMetadata.CreateElement("PersonDetails");
                                if (!dr.IsDBNull(0))
                                {
                                    XmlAttribute xmlPersonAttr = xdocMetadata.CreateAttribute("UserID");
                                    xmlPersonAttr.Value = dr.GetString(0);
                                    xmlPersonDetails.Attributes.Append(xmlPersonAttr);
                                }
                                    
                                if (!dr.IsDBNull(1))
                                    sbPersonName.Append(dr.GetString(1));
                                // Middle and last names are each prefixed with a space; first Ann,
                                // no middle name and last Lee give "Ann Lee". A missing first name
                                // with a last name present leaves a leading space.
                                if(!dr.IsDBNull(2))
                                {
                                    sbPersonName.Append(" ");
                                    sbPersonName.Append(dr.GetString(2));
                                }
                                if (!dr.IsDBNull(3))
                                {
                                    sbPersonName.Append(" ");
                                    sbPersonName.Append(dr.GetString(3));
                                }

                                // FullName is always added, possibly empty, while UserID is added
                                // only when its column is not NULL.
                                XmlAttribute xmlFullNameAttr = xdocMetadata.CreateAttribute("FullName");
                                xmlFullNameAttr.Value = sbPersonName.ToString();
                                xmlPersonDetails.Attributes.Append(xmlFullNameAttr);
                                xmlPersons.AppendChild(xmlPersonDetails);
                            }
                        }

                        // Get BodyPart DATA
                        // -------------------
                        mCommand2.CommandText = @"SELECT DESCRIPTION
                                              FROM BODY_PART
                                              WHERE BODY_PART_KEY IN (SELECT BODY_PART_KEY
                                                                      FROM SPS_CODE
                                                                      WHERE SPS_CODE_KEY IN (SELECT SPS_CODE_KEY
                                                                                             FROM AUTO_TEXT_X_SPS
                                                                                             WHERE AUTO_TEXT_KEY = :AutoTextKey))";
                        // Body parts come through the SPS codes linked to the auto text, using
                        // each code's BODY_PART_KEY.
                        mCommand2.Parameters.Add("AutoTextKey", decAutoTextKey);
                        xmlNodeBodyParts = xdocMetadata.CreateElement("BodyParts");
                        xATMetadataRoot.AppendChild(xmlNodeBodyParts);

                        using (OracleDataReader dr = mCommand2.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                if (!dr.IsDBNull(0))
                                {
                                    XmlNode xNode = xdocMetadata.CreateElement("BodyPart");
                                    xNode.InnerText = dr.GetString(0);
                                    xmlNodeBodyParts.AppendChild(xNode);
                                }
                            }
                        }
                    }
                }
            }
            // Written through SaveFile's XmlDocument branch, so a save error returns false instead
            // of throwing.
            return SaveFile(xdocMetadata, strAutoTextName, "xml", strPath);
        }
        
        /// <summary>
        /// Iterates document map to identify fields used by document
        /// If it is from custom data window, this will take "count" and save it for further processing
        /// </summary>
        /// <param name="strMapXML">Passed XML string as string, we deseriliaze to get all used fields </param>
        public void SortFields(string strMapXML)
        {
            // Deserializes the map and loads the data window lookup for STND_REPORT_ITEMS once per
            // call; each field is then either counted again if already known or classified and
            // added the first time it is seen.
            DocumentMap oDocMap = DocumentMap.Deserialize(strMapXML);
            DWHelper dw = new DWHelper(mDB);
            // Keyed by a field's DataWindow value; the value is the key passed to GetDW for that
            // window.
            Dictionary<string, string> dctCustDWMap = dw.GetDWC("STND_REPORT_ITEMS");
            string strDWKey = string.Empty;
            foreach (DataField df in oDocMap.DataFields)
            {
                // Any exception while classifying a field, such as a failed data window or control
                // lookup, skips that field and moves on to the next.
                try
                {
                    // A field name seen before, in this map or an earlier one, skips
                    // classification and just has its count raised in one of the two branches
                    // below.
                    if (!dctMappedDataFields.ContainsKey(df.Name) && !dctUnMappedDataFields.ContainsKey(df.Name))
                    {
                        // Fields whose data window isn't in the lookup go straight to the unmapped
                        // dictionary with a count of 1.
                        if (dctCustDWMap.ContainsKey(df.DataWindow))
                        {
                            strDWKey = dctCustDWMap[df.DataWindow];

                            DataWindow oDW = dw.GetDW(strDWKey);
                            Control c = oDW.GetControlByName(df.Name);
                            FieldData fData;
                            fData = new FieldData();
                            fData.Count = 1;
                            // Fields bound to these two data sets are stored in neither
                            // dictionary; since nothing is recorded, a later occurrence is looked
                            // up and skipped again.
                            if (c.DataSet == "ReportDetail" || c.DataSet == "DictationDetail")
                            {
                                continue;
                            }
                            // Repeating view controls are recorded as mapped under the fixed data
                            // set PPSDetail, whatever their own bindings.
                            if (c.ControlType.Contains("Velneto.RISr2.DataWindow.DataWindowBase.CustomControls.RepeatingView"))
                            {
                                fData.DataSet = "PPSDetail";
                                dctMappedDataFields.Add(df.Name, fData);
                            }
                            else
                                if(c.DataSet != string.Empty && c.DataTable != string.Empty && c.DataField != string.Empty)
                                {
                                    // Mapped needs data set, table and field all set; only the
                                    // data set name is kept.
                                    fData.DataSet = c.DataSet;
                                    dctMappedDataFields.Add(df.Name, fData);
                                }
                                else if (c.DataSet == string.Empty && c.DataTable == string.Empty && c.DataField != string.Empty)
                                {
                                    // A control with only a data field and no data set or table
                                    // counts as unmapped; any other mix of blanks is recorded in
                                    // neither dictionary.
                                    dctUnMappedDataFields.Add(df.Name, 1);
                                }
                        }
                        else
                        {
                            dctUnMappedDataFields.Add(df.Name, 1);
                        }
                    }
                    else if(dctMappedDataFields.ContainsKey(df.Name))
                    {
                        // FieldData is a struct, so the indexer returns a copy; the count is
                        // raised by building a new value and storing it back. For a field met in
                        // three maps the stored Count goes 1, 2, 3.
                        FieldData fData;
                        fData = new FieldData();
                        fData.DataSet = dctMappedDataFields[df.Name].DataSet;
                        fData.Count = dctMappedDataFields[df.Name].Count + 1;
                        dctMappedDataFields[df.Name] = fData;
                    }
                    else if(dctUnMappedDataFields.ContainsKey(df.Name))
                    {
                        // Unmapped counts are plain decimals, so ++ on the indexer reads, adds one
                        // and stores the new value.
                        dctUnMappedDataFields[df.Name]++;
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Save UnMapped Fields meta data
        /// </summary>
        /// <param name="strPath">Path Name where we should save the file</param>
        /// <returns>bool ture if success / false otherwise</returns>
        public bool SaveUnmappedFieldsMetaData(string strPath)
        {
            // Writes UnMappedFields.xml with one Field element per unmapped name carrying
            // FieldName and UseCount.
            XmlDocument xdocMetadata = new XmlDocument();

            XmlNode xmlFieldsNode;

            XmlNode xmlUnMappedFieldsRootNode;
            xmlUnMappedFieldsRootNode = xdocMetadata.CreateElement("UnmappedFields");
            xdocMetadata.AppendChild(xmlUnMappedFieldsRootNode);

            xmlFieldsNode = xdocMetadata.CreateElement("Fields");
            xmlUnMappedFieldsRootNode.AppendChild(xmlFieldsNode);

            foreach (string strDF in dctUnMappedDataFields.Keys)
            {
                XmlNode xNode = xdocMetadata.CreateElement("Field");
                XmlAttribute xAttrFieldName = xdocMetadata.CreateAttribute("FieldName");
                xAttrFieldName.Value = strDF;
                xNode.Attributes.Append(xAttrFieldName);

                XmlAttribute xAttrUseCount = xdocMetadata.CreateAttribute("UseCount");
                // UseCount is the decimal total from SortFields, for example "3" for a field found
                // in three maps.
                xAttrUseCount.Value = dctUnMappedDataFields[strDF].ToString();
                xNode.Attributes.Append(xAttrUseCount);
                xmlFieldsNode.AppendChild(xNode);
            }

            if (SaveFile(xdocMetadata, "UnMappedFields", "xml", strPath) == true)
            {
                // Clearing only after a successful save keeps the counts for another attempt if
                // the write failed.
                dctUnMappedDataFields.Clear();
                return true;
            }
            else
                return false;

        }

        /// <summary>
        /// Save Mapped Fields meta data
        /// </summary>
        /// <param name="strPath"></param>
        /// <returns>bool ture if success / false otherwise</returns>
        public bool SaveMappedFieldsMetaData(string strPath)
        {
            // Same layout as the unmapped file, with an extra DataSet attribute taken from
            // FieldData, written to MappedFields.xml.
            XmlDocument xdocMetadata = new XmlDocument();

            XmlNode xmlFieldsNode;

            XmlNode xmlMappedFieldsRootNode;
            xmlMappedFieldsRootNode = xdocMetadata.CreateElement("MappedFields");
            xdocMetadata.AppendChild(xmlMappedFieldsRootNode);

            xmlFieldsNode = xdocMetadata.CreateElement("Fields");
            xmlMappedFieldsRootNode.AppendChild(xmlFieldsNode);

            foreach (string strDF in dctMappedDataFields.Keys)
            {
                XmlNode xNode = xdocMetadata.CreateElement("Field");
                XmlAttribute xAttrFieldName = xdocMetadata.CreateAttribute("FieldName");
                xAttrFieldName.Value = strDF;
                xNode.Attributes.Append(xAttrFieldName);

                XmlAttribute xAttrUseCount = xdocMetadata.CreateAttribute("UseCount");
                xAttrUseCount.Value = dctMappedDataFields[strDF].Count.ToString();
                xNode.Attributes.Append(xAttrUseCount);

                XmlAttribute xAttrDataSet = xdocMetadata.CreateAttribute("DataSet");
                xAttrDataSet.Value = dctMappedDataFields[strDF].DataSet;
                xNode.Attributes.Append(xAttrDataSet);
                xmlFieldsNode.AppendChild(xNode);
            }

            if (SaveFile(xdocMetadata, "MappedFields", "xml", strPath) == true)
            {
                // As with unmapped fields, the tally is reset only once the file was saved.
                dctMappedDataFields.Clear();
                return true;
            }
            else
                return false;

        }

        /// <summary>
        /// Structure to save dataset information
        /// </summary>
        public struct FieldData
        {
            /// <summary>
            /// Number of times SortFields has seen the field across all processed maps.
            /// </summary>
            public decimal Count;
            /// <summary>
            /// Data set of the field's control, or PPSDetail for repeating views.
            /// </summary>
            public string DataSet;
        };

        /// <summary>
        /// Get the list of Templates to Export
        /// </summary>
        /// <returns></returns>
        public DataTable TemplatesTable
        {
            get
            {
                // Loaded on first access and reused; later changes in the database are not seen by
                // this instance.
                if (dtTemplates == null)
                {
                    dtTemplates = GetTemplates();
                }
                return dtTemplates;
            }
        }

        /// <summary>
        /// Get the list of AutoText to Export
        /// </summary>
        /// <returns></returns>
        public DataTable AutoTextsTable
        {
            get
            {
                if (dtAT == null)
                {
                    // The false argument gives every auto text that is not a body.
                    dtAT = GetAutoTexts(false);
                }
                return dtAT;
            }
        }

        /// <summary>
        /// Get the list of AutoTextBodies to Export
        /// </summary>
        /// <returns></returns>
        public DataTable BodiesTable
        {
            get
            {
                if (dtBodies == null)
                {
                    // The true argument gives only bodies, the 'Standard Answer' auto texts.
                    dtBodies = GetAutoTexts(true);
                }
                return dtBodies;
            }
        }

    }
}
