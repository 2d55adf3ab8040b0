// Part of the stand-in of the game's server (a plain stand-in, not a rebuild of a game's server):
// the forms of the game's traffic. A post is what NetworkController.PackPostData made: the header
// flags as decimal digits (1 compressed, 2 encrypted), then the UTF-8 text, raw-deflated when
// compressed, then passed through the game's cipher when encrypted. Replies are plain text, text
// through the cipher's character form (what the game reads with CryptoHelper.Decrypt), or packed with
// a plain header (what it reads with UnPackPostData).
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using RalroRo.Helpers;

namespace ServerStandIn
{
    public static class Packing
    {
        const int Compressed = 1;
        const int Encrypted = 2;

        /// <summary>The text of a packed post.</summary>
        public static string Unpack(byte[] body)
        {
            if (body.Length == 0) return string.Empty;
            int headerLength = 0;
            while (headerLength < body.Length && body[headerLength] >= '0' && body[headerLength] <= '9') headerLength++;
            if (headerLength == 0) throw new InvalidDataException("The post has no header");
            int header = int.Parse(Encoding.ASCII.GetString(body, 0, headerLength));

            var content = new byte[body.Length - headerLength];
            Array.Copy(body, headerLength, content, 0, content.Length);
            if ((header & Encrypted) != 0) content = CryptoHelper.Decrypt(content);
            if ((header & Compressed) != 0) content = Inflate(content);
            return Encoding.UTF8.GetString(content);
        }

        /// <summary>The text in the cipher's character form.</summary>
        public static string Encrypt(string text)
        {
            return CryptoHelper.Encrypt(text);
        }

        /// <summary>The text packed with a plain header ("0").</summary>
        public static string PackPlain(string text)
        {
            return "0" + text;
        }

        static byte[] Inflate(byte[] data)
        {
            using (var input = new MemoryStream(data))
            using (var inflate = new DeflateStream(input, CompressionMode.Decompress))
            using (var output = new MemoryStream())
            {
                inflate.CopyTo(output);
                return output.ToArray();
            }
        }
    }
}
