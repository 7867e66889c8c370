using System;
using System.Text;

namespace ZalteMex.ObvoTra
{
    /// <summary>
    /// Keyed reversible cipher for the Dementor header and for the values the client keeps in
    /// memory: each UTF-8 byte is XORed with a stream drawn from the key, then Base64 encoded.
    /// </summary>
    public static class Dementor
    {
        public static string Encrypt(string text, int key)
        {
            return Convert.ToBase64String(Apply(Encoding.UTF8.GetBytes(text), key));
        }

        public static string Decrypt(string text, int key)
        {
            return Encoding.UTF8.GetString(Apply(Convert.FromBase64String(text), key));
        }

        static byte[] Apply(byte[] data, int key)
        {
            var random = new Random(key);
            var result = new byte[data.Length];
            for (int i = 0; i < data.Length; i++)
                result[i] = (byte)(data[i] ^ random.Next(256));
            return result;
        }
    }
}
