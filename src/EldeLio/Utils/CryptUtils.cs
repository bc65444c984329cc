using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using EldeLio.GarveTo;

namespace EldeLio.Utils
{
    /// <summary>
    /// EncryptString/DecryptString protect strings kept or handed on as tokens (the remembered
    /// password, object keys): AES-256-CBC with a random IV put in front of the cipher text, as
    /// Base64. FlipEncrypt and DecryptAdvDataPayload are the encodings of the Wi-Fi configuration
    /// adverts and of the sensors' advertised data.
    /// </summary>
    public static class CryptUtils
    {
        private const string KeySeed = "EldeLio.Utils.CryptUtils/ColdChain";
        private const int IvLen = 16;

        private static byte[] GetKey()
        {
            using (var sha = SHA256.Create())
            {
                return sha.ComputeHash(Encoding.UTF8.GetBytes(KeySeed));
            }
        }

        /// <summary>
        /// A null or empty text gives an empty string. Each call uses a new IV, so the same text
        /// gives a different string every time; DecryptString gives the text back.
        /// </summary>
        public static string EncryptString(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }

            using (var aes = Aes.Create())
            {
                aes.Key = GetKey();
                aes.GenerateIV();
                using (var ms = new MemoryStream())
                {
                    ms.Write(aes.IV, 0, IvLen);
                    using (var cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        byte[] plain = Encoding.UTF8.GetBytes(text);
                        cs.Write(plain, 0, plain.Length);
                    }
                    return Convert.ToBase64String(ms.ToArray());
                }
            }
        }

        /// <summary>
        /// A null or empty text gives an empty string. Text that EncryptString did not make throws
        /// (FormatException or CryptographicException).
        /// </summary>
        public static string DecryptString(string encrypted)
        {
            if (string.IsNullOrEmpty(encrypted))
            {
                return string.Empty;
            }

            byte[] data = Convert.FromBase64String(encrypted);
            if (data.Length < IvLen)
            {
                throw new CryptographicException("Encrypted text too short");
            }

            using (var aes = Aes.Create())
            {
                aes.Key = GetKey();
                byte[] iv = new byte[IvLen];
                Array.Copy(data, iv, IvLen);
                aes.IV = iv;
                using (var decryptor = aes.CreateDecryptor())
                {
                    byte[] plain = decryptor.TransformFinalBlock(data, IvLen, data.Length - IvLen);
                    return Encoding.UTF8.GetString(plain);
                }
            }
        }

        /// <summary>
        /// Encodes a chunk of an SSID or password for the advertised Wi-Fi configuration packets:
        /// the characters are taken in reverse order and each printable one ('!' to '~') is mirrored
        /// within that range ('!' becomes '~', 'A' becomes '^'); others stay as they are. The length
        /// does not change and applying it twice gives the text back.
        /// </summary>
        public static string FlipEncrypt(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }

            var sb = new StringBuilder(text.Length);
            for (int i = text.Length - 1; i >= 0; i--)
            {
                char ch = text[i];
                if (ch >= '!' && ch <= '~')
                {
                    ch = (char)('!' + '~' - ch);
                }
                sb.Append(ch);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Decodes in place the advertised data payload of a sensor record, framed as the gateway
        /// upload carries it: byte 0 download age, byte 1 the data type (low 7 bits; bit 7 selects
        /// the partner scheme), the data from byte 2 and the key in byte 8, left as it is. This is
        /// the decoding of the whole advertisement (type at 9, data from 10, key at 16) shifted by 8.
        /// Payloads under 9 bytes and the unencoded RDT data type are left as they are.
        /// </summary>
        public static void DecryptAdvDataPayload(byte[] payload)
        {
            const int TypeOfs = 1;
            const int DataOfs = 2;
            const int KeyOfs = 8;

            if (payload == null || payload.Length < KeyOfs + 1)
            {
                return;
            }

            byte rawDataType = (byte)(payload[TypeOfs] & 0x7F);
            bool partnerEncryption = (payload[TypeOfs] > 127);
            if (rawDataType == BNTagDefines.ADVERT_DATA_TYPE_RANDY_TEST)
            {
                return;
            }

            byte key = payload[KeyOfs];
            for (int i = 0; i < payload.Length - DataOfs; i++)
            {
                byte value = payload[DataOfs + i];
                if (partnerEncryption)
                {
                    byte term2 = (byte)((i + 7) ^ key);
                    value = (byte)((value + i) - term2);
                }
                else
                {
                    value = (byte)(value ^ key);
                    value = (byte)(value - 5 * (17 + i));
                }
                payload[DataOfs + i] = value;
            }
            payload[KeyOfs] = key;
        }
    }
}
