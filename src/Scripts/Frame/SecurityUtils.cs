/*
 * Crypto helpers built on System.Security.Cryptography that share no state. Encry_RSA encrypts
 * UTF-8 text with a fixed RSA public key in chunks and returns Base64. Encry_MD5 returns a
 * lowercase hex MD5 digest. Decrypto reverses Base64 plus AES in ECB mode with PKCS7 padding under
 * a fixed key.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// 加密工具：登录数据 RSA 公钥加密，签名 MD5，热更配置文件解密
/// </summary>
public class SecurityUtils : Singleton<SecurityUtils>
{
    /// <summary>
    /// RSA 公钥（1024 位）
    /// </summary>
    private const string PUBLIC_KEY = "<RSAKeyValue><Modulus>nDfOX96xBTYPAmeXiZhmUFKkTTTuZqM9Tn0TYRpZC5sG2XiL1OBAiw8kfGI+HsrnbgkvLFcbBvLMkE+KE36T+xE7fymtiB3rgKjtTvojwe313FFnkaxMSWJjjqKQibsD8iUts9L2gjVNZODZVfbhs0hAGLPrmP1VU48itlOCoSE=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

    /// <summary>
    /// 每块明文最多 117 字节（1024 位密钥，PKCS#1 v1.5 填充）
    /// </summary>
    private const int RSA_BLOCK = 117;

    /// <summary>
    /// 热更配置文件（TYDBYEN*）的 AES 密钥
    /// </summary>
    private const string CONFIG_KEY = "TYDBYEN_Config16";

    /// <summary>
    /// UTF-8 明文分块 RSA 加密，拼接后 Base64
    /// </summary>
    public string Encry_RSA(string data)
    {
        using (RSA rsa = RSA.Create())
        {
            rsa.FromXmlString(PUBLIC_KEY);
            byte[] bytes = Encoding.UTF8.GetBytes(data);
            using (MemoryStream ms = new MemoryStream())
            {
                // Each chunk becomes one 128-byte ciphertext block for a 1024-bit key. For
                // example, 200 bytes of text give chunks of 117 and 83 bytes and 256 bytes before
                // Base64. An empty string gives no chunks and an empty result.
                for (int i = 0; i < bytes.Length; i += RSA_BLOCK)
                {
                    byte[] block = new byte[Math.Min(RSA_BLOCK, bytes.Length - i)];
                    Array.Copy(bytes, i, block, 0, block.Length);
                    byte[] enc = rsa.Encrypt(block, RSAEncryptionPadding.Pkcs1);
                    ms.Write(enc, 0, enc.Length);
                }
                return Convert.ToBase64String(ms.ToArray());
            }
        }
    }

    /// <summary>
    /// MD5，小写十六进制
    /// </summary>
    public string Encry_MD5(string data)
    {
        using (MD5 md5 = MD5.Create())
        {
            byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(data));
            StringBuilder sb = new StringBuilder();
            foreach (byte b in hash)
            {
                // x2 writes each byte as two lowercase hex digits, so the 16-byte hash gives 32
                // characters.
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// 解密热更配置文件：Base64 文本，AES-128 ECB，PKCS7 填充，UTF-8 明文
    /// </summary>
    public string Decrypto(string data)
    {
        using (Aes aes = Aes.Create())
        {
            aes.Key = Encoding.UTF8.GetBytes(CONFIG_KEY);
            aes.Mode = CipherMode.ECB;
            aes.Padding = PaddingMode.PKCS7;
            // Trim drops surrounding whitespace or line breaks before decoding; invalid Base64
            // throws a FormatException.
            byte[] bytes = Convert.FromBase64String(data.Trim());
            using (ICryptoTransform decryptor = aes.CreateDecryptor())
            {
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(bytes, 0, bytes.Length));
            }
        }
    }
}
