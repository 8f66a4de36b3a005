/*
 * Turns Base64 ciphertext back into UTF-8 text with AES, using the UTF-8 bytes of two fixed
 * strings as key and IV.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace FenveLin.Business.Class
{
    public class AESHelper
    {
        private static readonly string strKey = "FenveLin.QuestionLibrary.AES.Key";
        private static readonly string strIV = "FenveLin.AES.IV.";

        /// <summary>
        /// 解密: Base64 密文 (AES-256 CBC, PKCS7) 转为 UTF-8 文本
        /// </summary>
        public static string DecryptString(string strEncrypted)
        {
            // Trim drops surrounding whitespace, such as a trailing newline, before decoding; text
            // that is not valid Base64 throws FormatException.
            byte[] bytCipher = Convert.FromBase64String(strEncrypted.Trim());
            using (Aes aes = Aes.Create())
            {
                // The key string is 32 UTF-8 bytes, which gives a 256-bit key, and the IV string
                // is 16 bytes, one block. Changing either string's length makes these assignments
                // throw.
                aes.Key = Encoding.UTF8.GetBytes(strKey);
                aes.IV = Encoding.UTF8.GetBytes(strIV);
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                {
                    byte[] bytPlain = decryptor.TransformFinalBlock(bytCipher, 0, bytCipher.Length);
                    return Encoding.UTF8.GetString(bytPlain);
                }
            }
        }
    }
}
