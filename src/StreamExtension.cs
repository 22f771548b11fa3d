/*
 * Copies the remaining bytes of one stream into another in 2000-byte chunks, then flushes the
 * output.
 */
namespace MelraZo.AutoCAD
{
    using System.IO;

    internal static class StreamExtension
    {
        public static void CopyTo(this Stream input, Stream output)
        {
            byte[] buffer = new byte[2000];
            int len;
            // Read returns 0 only at end of stream, and a short read writes just len bytes.
            while ((len = input.Read(buffer, 0, buffer.Length)) > 0)
            {
                output.Write(buffer, 0, len);
            }
            // The flush pushes buffered data out before returning; neither stream is closed or
            // rewound.
            output.Flush();
        }
    }
}
