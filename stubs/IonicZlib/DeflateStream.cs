// Stand-in for the Ionic zlib port that the game's save code uses (Pathfinding.Ionic.Zlib:
// DeflateStream, CompressionMode, CompressionLevel), handing on to .NET's own raw deflate
// (System.IO.Compression). As in that library, both directions are written to: compressing writes
// deflated bytes to the stream it wraps, and decompressing takes deflated bytes and writes the
// inflated data to it (when the stream is disposed).
using System;
using System.IO;

namespace Pathfinding.Ionic.Zlib
{
    public enum CompressionMode
    {
        Compress,
        Decompress
    }

    public enum CompressionLevel
    {
        Default,
        BestSpeed
    }

    public class DeflateStream : IDisposable
    {
        readonly Stream target;
        readonly CompressionMode mode;
        readonly System.IO.Compression.DeflateStream compressor;
        readonly MemoryStream compressedInput;

        public DeflateStream(Stream stream, CompressionMode mode) : this(stream, mode, CompressionLevel.Default)
        {
        }

        public DeflateStream(Stream stream, CompressionMode mode, CompressionLevel level)
        {
            target = stream;
            this.mode = mode;
            if (mode == CompressionMode.Compress)
            {
                var netLevel = level == CompressionLevel.BestSpeed
                    ? System.IO.Compression.CompressionLevel.Fastest
                    : System.IO.Compression.CompressionLevel.Optimal;
                compressor = new System.IO.Compression.DeflateStream(stream, netLevel, true);
            }
            else
            {
                compressedInput = new MemoryStream();
            }
        }

        public void Write(byte[] buffer, int offset, int count)
        {
            if (mode == CompressionMode.Compress) compressor.Write(buffer, offset, count);
            else compressedInput.Write(buffer, offset, count);
        }

        public void Dispose()
        {
            if (mode == CompressionMode.Compress)
            {
                compressor.Dispose();
                return;
            }
            compressedInput.Position = 0;
            using (var inflater = new System.IO.Compression.DeflateStream(compressedInput, System.IO.Compression.CompressionMode.Decompress))
            {
                inflater.CopyTo(target);
            }
        }
    }
}
