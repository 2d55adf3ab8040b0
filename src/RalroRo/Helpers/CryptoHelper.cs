/*
 * Encrypts and decrypts strings and byte arrays by adding to each element the key value at its
 * position modulo the key length. The matching Decrypt subtracts the same values to restore the
 * input. The key and its length come from ComponentSettings.Instance.CryptoBaseKey and are cached
 * on first use in separate static fields. Data must therefore be decrypted with the same key it
 * was encrypted with.
 */
using RalroRo.Settings.Component;

namespace RalroRo.Helpers
{
    public static class CryptoHelper
    {
        private static int[] internalEncryptionKey;
        /// <summary>
        /// -1 means the length has not yet been read from the settings.
        /// </summary>
        private static int encryptionLength = -1;

        public static int EncryptionLength
        {
            get
            {
                if (encryptionLength == -1)
                {
                    encryptionLength = ComponentSettings.Instance.CryptoBaseKey.Length;
                }

                return encryptionLength;
            }
        }

        public static int[] EncryptionKey
        {
            get
            {
                if (internalEncryptionKey == null)
                {
                    internalEncryptionKey = ComponentSettings.Instance.CryptoBaseKey;
                }

                return internalEncryptionKey;
            }
        }

        public static string Encrypt(this string encryptionText)
        {
            var txt = encryptionText.ToCharArray();
            var encrypted = new char[txt.Length];

            for (int i = 0, len = txt.Length; i < len; ++i)
            {
                // Example with the key {1, 2}: "abc" becomes 'b', 'd', 'd', and Decrypt subtracts
                // 1, 2, 1 to get back "abc". Output length always equals input length.
                encrypted[i] = (char)(txt[i] + EncryptionKey[i % EncryptionLength]);
            }

            return new string(encrypted);
        }

        public static byte[] Encrypt(this byte[] encryptionData)
        {
            int encryptionLength = encryptionData.Length;

            var encrypted = new byte[encryptionLength];

            for (int i = 0; i < encryptionLength; ++i)
            {
                // The byte cast wraps the sum modulo 256. For example, 250 + 10 gives 4, and
                // Decrypt's 4 - 10 wraps back to 250.
                encrypted[i] = (byte)(encryptionData[i] + EncryptionKey[i % EncryptionLength]);
            }

            return encrypted;
        }

        public static string Decrypt(this string encryptedText)
        {
            string str = encryptedText;
            char[] txt = str.ToCharArray();
            var decrypted = new char[txt.Length];

            for (int i = 0, len = txt.Length; i < len; ++i)
            {
                decrypted[i] = (char)(txt[i] - EncryptionKey[i % EncryptionLength]);
            }

            return new string(decrypted);
        }

        public static byte[] Decrypt(this byte[] decryptionData)
        {
            var decrypted = new byte[decryptionData.Length];

            for (int i = 0, len = decryptionData.Length; i < len; ++i)
            {
                decrypted[i] = (byte)(decryptionData[i] - EncryptionKey[i % EncryptionLength]);
            }

            return decrypted;
        }
    }
}
