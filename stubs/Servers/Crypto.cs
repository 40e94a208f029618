// Stands in for the game's servers: the server half of the RSA pair that the client's SecurityUtils encrypts with
// (a key pair made for this project), and the MD5 sign check.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Servers
{
    internal static class Crypto
    {
        const string PrivateKey = "<RSAKeyValue><Modulus>nDfOX96xBTYPAmeXiZhmUFKkTTTuZqM9Tn0TYRpZC5sG2XiL1OBAiw8kfGI+HsrnbgkvLFcbBvLMkE+KE36T+xE7fymtiB3rgKjtTvojwe313FFnkaxMSWJjjqKQibsD8iUts9L2gjVNZODZVfbhs0hAGLPrmP1VU48itlOCoSE=</Modulus><Exponent>AQAB</Exponent><P>zC0KzeYVp0q5Kt6LPAAJr1osIxaVgFuXENtZNC/nW9iYTqJ0h0FIs0FRwq0GnUzcs2jbs9ZUoeIwQzQ9JQfyUQ==</P><Q>w96MiLSaNMlT+WAC4MaWk7oKqPBn/3P858ZZoZ07FXfXTUovomnp0RPpkJIPHq3fevt+PTp6c2DFspMq8CC90Q==</Q><DP>FpY9Bb4YUyNvDJEF8iNG7wEYtOEAtOxs7850NdO+0mhJoRlTrsrIEhx9wP2HJ8ui9q348BIb1rTBBg43XWtdoQ==</DP><DQ>dQ4FMpWsKqu+8aN9VNOZnYNrZ3b0z+eDVwhk/H64lqXeF6SkPw3I3FhoFywSuST0D81IrlLKZzWIMKZe3M7UYQ==</DQ><InverseQ>Tt5cYTdTmAOcIBEb+EGsGhGmrZPVpdYQWKxCISHCUpF8VseiBVaMQmT8FZUm3vfxoBH6Aa+VYYK/4BMthu2lPA==</InverseQ><D>K6vKLLDjidJn9cMh8NxC1feUaOUANH8z90ot7bpg5EatboQtixA52uYbzA3m0dLlSbSVlG6xZorftwQVVIfRNDHyQ3uVTBFz+p5AADih/XR46j3UFvgs0MZE5H5kre5DmZ1nK8qm/Bs79NnaIlSVFsUK0lREt6cB41qo1MHHgQE=</D></RSAKeyValue>";

        static readonly RSA s_rsa = CreateRsa();

        static RSA CreateRsa()
        {
            RSA rsa = RSA.Create();
            rsa.FromXmlString(PrivateKey);
            return rsa;
        }

        /// <summary>Base64 of RSA PKCS#1 v1.5 blocks (one per 117 bytes of UTF-8 plaintext) back to the text.</summary>
        public static string Decrypt(string base64)
        {
            byte[] cipher = Convert.FromBase64String(base64);
            int block = s_rsa.KeySize / 8;
            using (MemoryStream plain = new MemoryStream())
            {
                lock (s_rsa)
                {
                    for (int i = 0; i < cipher.Length; i += block)
                    {
                        byte[] part = s_rsa.Decrypt(cipher.AsSpan(i, Math.Min(block, cipher.Length - i)).ToArray(), RSAEncryptionPadding.Pkcs1);
                        plain.Write(part, 0, part.Length);
                    }
                }
                return Encoding.UTF8.GetString(plain.ToArray());
            }
        }

        public static string Md5(string text)
        {
            return Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(text)));
        }

        /// <summary>Opens a signed packet {time, sign, data}: null when the sign is not MD5(time+data) or data does not decrypt.</summary>
        public static string Open(string time, string sign, string data)
        {
            return string.Equals(Md5(time + data), sign, StringComparison.OrdinalIgnoreCase) ? Open(data) : null;
        }

        /// <summary>Opens an encrypted field: null when it is empty or does not decrypt.</summary>
        public static string Open(string data)
        {
            if (string.IsNullOrEmpty(data))
            {
                return null;
            }
            try
            {
                return Decrypt(data);
            }
            catch (FormatException)
            {
                return null;
            }
            catch (CryptographicException)
            {
                return null;
            }
        }
    }
}
