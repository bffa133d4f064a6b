/*
 * Reads one line byte by byte up to LF or the end of the stream, then decodes it as UTF-8 and
 * drops CR.
 */
using System.IO;
using System.Text;

namespace EWatch.Utils
{
    public static class StreamUtil
    {
        public static string ReadLine(Stream stream)
        {
            using (var memoryStream = new MemoryStream())
            {
                while (true)
                {
                    int r = stream.ReadByte();
                    if (r == -1 || r == '\n')
                    {
                        break;
                    }
                    memoryStream.WriteByte((byte) r);
                }
                byte[] bytes = memoryStream.ToArray();
                // An empty line and the end of the stream both give null, while "\r\n" gives an
                // empty string.
                if (bytes.Length <= 0)
                {
                    return null;
                }
                return Encoding.UTF8.GetString(bytes).Replace("\r", "");
            }
        }
    }
}
