/*
 * Starts the export tool: picks the Oracle client from an OracleClient folder in the parent of the
 * executable's folder, then runs ExportForm as the main window.
 */
using System;
using System.Windows.Forms;
using System.IO;

namespace TemplateExportTool
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            string processDirectory = Path.GetDirectoryName(Application.ExecutablePath);
            //get directory for OracleClient
            string oraDirectory = Path.Combine(Directory.GetParent(processDirectory).FullName, "OracleClient");
            // The client is chosen before the form is created, ahead of any Oracle work the form
            // starts.
            OracleClientSelector.OracleClientAutomaticSelector s = new OracleClientSelector.OracleClientAutomaticSelector();
            s.SelectOracleClientFromXCopyVersion(oraDirectory);

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new ExportForm());
        }
    }
}
