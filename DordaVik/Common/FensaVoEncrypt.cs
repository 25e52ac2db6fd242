/*
 * Wraps a native library that exports SM2 signing, SM4 encryption and decryption, and SM3 hashing.
 * Each wrapper UTF-8 encodes its string inputs and the built-in constant keys, calls the export,
 * and reads the returned pointer back as an ANSI string. Failures inside the try blocks come back
 * as an error string with a Chinese prefix instead of an exception, so callers must tell results
 * from errors by their content. The keys are constants, and the methods share no mutable state.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace DordaVik.Common
{
    class FensaVoEncrypt
    {
        /// <summary>
        /// Only Signature uses the SM2 key. Signature, Encrypt and Decrypt all use the SM4 key,
        /// each re-encoding it as UTF-8 bytes on every call.
        /// </summary>
        const string sm2key = "<SM2_KEY>";
        const string sm4key = "<SM4_KEY>";

        /// <summary>
        /// The export returns a status code, and the wrappers read a status of 0 as success. It
        /// writes two string pointers back through the ref parameters.
        /// </summary>
        [DllImport(@"FensaVoEncrypt.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        private static extern int Signature(byte[] userid, byte[] sm2key, byte[] sm4key, byte[] plain, byte[] type, ref IntPtr pSignature, ref IntPtr pCipher);

        [DllImport(@"FensaVoEncrypt.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        private static extern IntPtr EncryptBySM4(byte[] sm4key, byte[] plain);

        [DllImport(@"FensaVoEncrypt.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        private static extern IntPtr DecryptBySM4_ECB(byte[] sm4key, byte[] pCipher);

        [DllImport(@"FensaVoEncrypt.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        private static extern IntPtr EncryptBySM3HASH(byte[] plain);


        /// <summary>
        /// On success this returns the signature text and sets cipher to the encrypted text. On a
        /// nonzero status or an exception it returns error text, and cipher keeps whatever value
        /// the caller passed in.
        /// </summary>
        public string Signature(string plain, ref string cipher)
        {
            byte[] userid = Encoding.UTF8.GetBytes("");
            byte[] sm2key = Encoding.UTF8.GetBytes(FensaVoEncrypt.sm2key);
            byte[] sm4key = Encoding.UTF8.GetBytes(FensaVoEncrypt.sm4key);
            byte[] plain2 = Encoding.UTF8.GetBytes(plain);
            byte[] type = Encoding.UTF8.GetBytes("asn1");
            try
            {
                IntPtr pSignature = IntPtr.Zero;
                IntPtr pCipher = IntPtr.Zero;
                // Both pointers start at zero and are filled in only by the native call through
                // ref.
                int status = Signature(userid, sm2key, sm4key, plain2, type, ref pSignature, ref pCipher);
                if (status != 0)
                {
                    // For example, a status of 3 returns "签名异常：3" with no signature.
                    return "签名异常：" + status;
                }
                // PtrToStringAnsi reads bytes up to the first null byte and returns null for a
                // zero pointer.
                cipher = Marshal.PtrToStringAnsi(pCipher);
                return Marshal.PtrToStringAnsi(pSignature);
            }
            catch (Exception ep)
            {
                return "签名异常：" + ep.Message;
            }
        }

        /// <summary>
        /// 医院需要对报文加密传输
        /// </summary>
        /// <param name="plain"></param>
        /// <returns></returns>
        public string Encrypt(string plain)
        {                        
            byte[] sm4key = Encoding.UTF8.GetBytes(FensaVoEncrypt.sm4key);            
            byte[] plain2 = Encoding.UTF8.GetBytes(plain);
            IntPtr EncryptCipher = IntPtr.Zero;
            try
            {
                // The native call returns the ciphertext as a pointer to text. If that pointer is
                // zero, the method returns null.
                EncryptCipher = EncryptBySM4(sm4key, plain2);                
                return Marshal.PtrToStringAnsi(EncryptCipher);
            }
            catch (Exception ep)
            {
                return "解密异常：" + ep.Message;
            }
        }

        /// <summary>
        /// 医院需要对报文解密接收
        /// </summary>
        /// <param name="cipher"></param>
        /// <returns></returns>
        public string Decrypt(string cipher)
        {            
            byte[] sm4key = Encoding.UTF8.GetBytes(FensaVoEncrypt.sm4key);
            // The ciphertext string is UTF-8 encoded as it is, so it must already be in the text
            // form that the native decryptor reads.
            byte[] plain2 = Encoding.UTF8.GetBytes(cipher);
            IntPtr EncryptCipher = IntPtr.Zero;
            try
            {
                EncryptCipher = DecryptBySM4_ECB(sm4key, plain2);
                return Marshal.PtrToStringAnsi(EncryptCipher);
            }
            catch (Exception ep)
            {
                return "解密异常：" + ep.Message;
            }
        }

        /// <summary>
        /// 计算摘要
        /// </summary>
        /// <param name="plain"></param>
        /// <returns></returns>
        public static string EncryptBySM3HASH(string plain)
        {
            byte[] plain2 = Encoding.UTF8.GetBytes(plain);
            IntPtr EncryptCipher = IntPtr.Zero;
            try
            {
                // The byte[] argument makes this call resolve to the extern overload and not
                // recurse into this string method.
                EncryptCipher = EncryptBySM3HASH(plain2);
                return Marshal.PtrToStringAnsi(EncryptCipher);
            }
            catch (Exception ep)
            {
                return "解密异常：" + ep.Message;
            }
        }
    }
}
