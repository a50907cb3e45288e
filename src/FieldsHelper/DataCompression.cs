using System.IO;
using System.IO.Compression;

namespace FieldsHelper
{
    /// <summary>
    /// Compression of the documents stored in the database.
    /// </summary>
    public static class DataCompression
    {
        /// <summary>
        /// GZip-decompress data; data without the GZip header comes back unchanged.
        /// </summary>
        /// <param name="bytData">Data as stored</param>
        /// <returns>Uncompressed data</returns>
        public static byte[] UnCompress(byte[] bytData)
        {
            if (bytData.Length < 2 || bytData[0] != 0x1f || bytData[1] != 0x8b)
            {
                return bytData;
            }
            using (GZipStream zipStream = new GZipStream(new MemoryStream(bytData), CompressionMode.Decompress))
            {
                using (MemoryStream msResult = new MemoryStream())
                {
                    zipStream.CopyTo(msResult);
                    return msResult.ToArray();
                }
            }
        }
    }
}
