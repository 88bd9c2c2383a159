// Stand-in for the 7-Zip LZMA SDK's decoder: hands the stream on to SharpCompress's LzmaStream.
using System;
using System.IO;
using SharpCompress.Compressors.LZMA;

namespace SevenZip
{
    /// <summary>
    /// Told how far a coder has got (input and output bytes).
    /// </summary>
    public interface ICodeProgress
    {
        void SetProgress(Int64 inSize, Int64 outSize);
    }
}

namespace SevenZip.Compression.LZMA
{
    /// <summary>
    /// Decodes a raw LZMA stream. The 5 property bytes are given first; Code then reads the
    /// compressed data that follows them (no size header) and writes the plain bytes. An outSize
    /// of -1 decodes up to the stream's end marker.
    /// </summary>
    public class Decoder
    {
        private byte[] m_Properties;

        public void SetDecoderProperties(byte[] properties)
        {
            if (properties == null || properties.Length < 5)
            {
                throw new ArgumentException("LZMA properties need 5 bytes");
            }
            m_Properties = (byte[])properties.Clone();
        }

        public void Code(Stream inStream, Stream outStream, Int64 inSize, Int64 outSize, SevenZip.ICodeProgress progress)
        {
            if (m_Properties == null)
            {
                throw new InvalidOperationException("SetDecoderProperties was not called");
            }
            long inStart = inStream.CanSeek ? inStream.Position : 0;
            long written = 0;
            using (LzmaStream lzma = LzmaStream.Create(m_Properties, inStream, inSize, outSize, true))
            {
                byte[] buffer = new byte[1 << 16];
                int n;
                while ((n = lzma.Read(buffer, 0, buffer.Length)) > 0)
                {
                    outStream.Write(buffer, 0, n);
                    written += n;
                }
            }
            if (progress != null)
            {
                progress.SetProgress(inStream.CanSeek ? inStream.Position - inStart : inSize, written);
            }
        }
    }
}
