/*
 * Computes keyed HMAC-SHA1 signatures and SHA-256 digests of strings using static methods that
 * share no state. The three HMAC methods give the same output for the same inputs: key and text
 * are both UTF-8 encoded, and the 20-byte MAC is Base64 encoded into 28 characters.
 * SHA256EncryptStr instead returns the digest as 64 lowercase hex characters.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace DordaVik.Common
{
    /// <summary>
    /// HMAC-SHA1 签名
    /// </summary>
    /// <remarks>
    /// 1. Base64 实现
    /// 2. HMAC-SHA1 实现
    /// </remarks>
    internal class Encrypt
    {
        /// <summary>
        /// HMAC-SHA1 签名后进行 Base64 编码
        /// </summary>
        /// <param name="strText">需要处理的源字符串</param>
        /// <param name="strKey">key</param>
        /// <returns>Base64 编码后的签名字符串</returns>
        public static string ToBase64hmac(string strText, string strKey)
        {
            // The key is taken as UTF-8 bytes, so a Chinese character adds three bytes to the key.
            // Under the HMAC standard, keys longer than 64 bytes are hashed first.
            HMACSHA1 MyHMACSHA1 = new HMACSHA1(Encoding.UTF8.GetBytes(strKey));

            // ComputeHash yields 20 bytes, and Base64 turns them into 7 groups of 4 characters,
            // ending in one '='.
            byte[] byteHMAC3 = MyHMACSHA1.ComputeHash(Encoding.UTF8.GetBytes(strText));
            //*************base64编码************
            return Convert.ToBase64String(byteHMAC3);
        }

        /// <summary>
        /// 对字符串签名，带有密钥的哈希函数，使用Sha1算法
        /// </summary>
        /// <param name="EncryptText">需要处理的源字符串</param>
        /// <param name="EncryptKey">key</param>
        /// <returns>返回一个Base64处理后的签名字符串.</returns>
        public static string HMACSHA1Text(string EncryptText, string EncryptKey)
        {
            #region 对字符串签名

            // Copying into locals changes nothing, so the result matches ToBase64hmac for the same
            // text and key.
            string str1 = EncryptText;
            //Key可以使任意字符连续Ascii字符 如#¥%……&*中文即可，双方只要一致即可
            string str1Key = EncryptKey;

            //声明一个UTF-8编码的对象，中文等非ASCII字符不会变成'?'
            Encoding ae = Encoding.UTF8;
            //将接密钥转换为UTF-8编码
            byte[] byteStr1Key = ae.GetBytes(str1Key);            
            //用密钥创建HMACSHA1对象
            HMACSHA1 MyHMACSHA1 = new HMACSHA1(byteStr1Key);

            //按照UTF-8对传入字符串编码
            byte[] byteText = ae.GetBytes(str1);
            //对签名处理
            byte[] byteStr2 = MyHMACSHA1.ComputeHash(byteText);

            //返回一个Base64编码的字符串
            return Convert.ToBase64String(byteStr2);

            #endregion 对接字符串签名
        }

        public static string HMACSHA1Text2(string EncryptText, string EncryptKey)
        {
            HMACSHA1 myHMACSHA1 = new HMACSHA1();
            // The parameterless constructor starts with a random key; assigning Key here replaces
            // it, which makes the output match the other two HMAC methods.
            myHMACSHA1.Key = Encoding.UTF8.GetBytes(EncryptKey);
            byte[] myData = Encoding.UTF8.GetBytes((EncryptText));
            byte[] b = myHMACSHA1.ComputeHash(myData);
            return Convert.ToBase64String(b);
        }

        /// <summary>
        /// SHA256 摘要，小写十六进制
        /// </summary>
        public static string SHA256EncryptStr(string text)
        {
            // The using block disposes the hash object even when encoding or hashing throws.
            using (SHA256 sha256 = SHA256.Create())
            {
                byte[] hash = sha256.ComputeHash(Encoding.UTF8.GetBytes(text));
                // BitConverter gives uppercase pairs joined by dashes such as "AB-CD". Dropping
                // the dashes and lowering the case turns the 32-byte hash into 64 hex characters.
                return BitConverter.ToString(hash).Replace("-", "").ToLower();
            }
        }
    }
}
