// Stand-in for Oracle's Oracle.DataAccess.Types, which can't be had here: a LOB is a stream over
// the bytes that SQLite returned for the column.
using System.IO;

namespace Oracle.DataAccess.Types
{
    /// <summary>
    /// Binary LOB: Length in bytes, Read from the start.
    /// </summary>
    public class OracleBlob : MemoryStream
    {
        internal OracleBlob(byte[] bytData) : base(bytData, false)
        {
        }
    }

    /// <summary>
    /// Character LOB, held as UTF-8 bytes: Length in bytes, Read from the start.
    /// </summary>
    public class OracleClob : MemoryStream
    {
        internal OracleClob(byte[] bytData) : base(bytData, false)
        {
        }
    }
}
