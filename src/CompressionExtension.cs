/*
 * Raw deflate compression and decompression of byte arrays through the Ionic zlib DeflateStream
 * shipped under Pathfinding. Data is read from an input MemoryStream in 4096-byte chunks and
 * written into the deflate stream, which writes its result into an output MemoryStream.
 */
using System.IO;
using UnityEngine;
using Pathfinding.Ionic.Zlib;

public static class CompressionExtension 
{
    public static byte[] Compress(this byte[] bytes)
    {
        using (var msi = new MemoryStream(bytes))
        using (var mso = new MemoryStream())
        {
            using (var gs = new DeflateStream(mso, CompressionMode.Compress))
            {
                var buffer = new byte[4096];
                int read;
                while ((read = msi.Read(buffer, 0, buffer.Length)) != 0)
                    gs.Write(buffer, 0, read);
            }

            // Read only after the deflate stream's using block ends, because disposing it flushes
            // the final compressed block into mso; MemoryStream.ToArray still works once the
            // stream is closed.
            return mso.ToArray();
        }
    }

    public static byte[] CompressFast(this byte[] bytes)
    {
        using (var msi = new MemoryStream(bytes))
        using (var mso = new MemoryStream())
        {
            // BestSpeed trades ratio for time; the output is the same raw deflate format, so
            // Decompress reads output from either method.
            using (var gs = new DeflateStream(mso, CompressionMode.Compress,CompressionLevel.BestSpeed))
            {
                var buffer = new byte[4096];
                int read;
                while ((read = msi.Read(buffer, 0, buffer.Length)) != 0)
                    gs.Write(buffer, 0, read);
            }

            return mso.ToArray();
        }
    }

    public static byte[] Decompress(this byte[] bytes)
    {
        using (var msi = new MemoryStream(bytes))
        using (var mso = new MemoryStream())
        {
            // In decompress mode, bytes written to this stream are inflated into mso, so the same
            // write loop serves both directions.
            using (var gs = new DeflateStream(mso, CompressionMode.Decompress))
            {
                var buffer = new byte[4096];
                int read;
                while ((read = msi.Read(buffer, 0, buffer.Length)) != 0)
                    gs.Write(buffer, 0, read);
            }

            return mso.ToArray();
        }
    }
}
