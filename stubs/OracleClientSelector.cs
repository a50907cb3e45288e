// Stand-in for the Oracle client installation's selector, which can't be had here: no Oracle
// client runs on this machine, so it only points the process at the folder when there is one.
using System;
using System.IO;

namespace OracleClientSelector
{
    /// <summary>
    /// Chooses the Oracle client that the process uses.
    /// </summary>
    public class OracleClientAutomaticSelector
    {
        /// <summary>
        /// Put an xcopy-installed client folder on PATH and ORACLE_HOME; do nothing when it is missing.
        /// </summary>
        /// <param name="strClientDirectory">Folder of the client</param>
        public void SelectOracleClientFromXCopyVersion(string strClientDirectory)
        {
            if (Directory.Exists(strClientDirectory))
            {
                Environment.SetEnvironmentVariable("PATH", strClientDirectory + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
                Environment.SetEnvironmentVariable("ORACLE_HOME", strClientDirectory);
            }
        }
    }
}
