using RalroRo.Helpers;
using RalroRo.Settings.Component;
using Xunit;

namespace Game.Tests
{
    public class CryptoTests : GameTest
    {
        [Fact]
        public void TextAndBytesRoundTripThroughTheCipherWithTheShippedKey()
        {
            int[] key = ComponentSettings.Instance.CryptoBaseKey;
            Assert.NotEmpty(key);
            Assert.Equal(key, CryptoHelper.EncryptionKey);

            const string text = "{\"TotalCoins\":120,\"Name\":\"Knight\"}";
            string encrypted = text.Encrypt();
            Assert.NotEqual(text, encrypted);
            Assert.Equal((char)(text[1] + key[1 % key.Length]), encrypted[1]);
            Assert.Equal(text, encrypted.Decrypt());

            byte[] data = { 0, 1, 250, 255, 128, 7, 42, 99, 13 };
            byte[] cipher = data.Encrypt();
            Assert.NotEqual(data, cipher);
            Assert.Equal(data, cipher.Decrypt());
        }
    }
}
