using System.Security.Cryptography;
using System.Text;

namespace Ixtetor.Common.Crypto;

/// <summary>
/// AES-GCM with a 32-character key: text in, base64 of nonce, tag and cipher text out. A wrong
/// key or damaged text throws on decryption.
/// </summary>
public static class AESProvider
{
    private const int NonceSize = 12;
    private const int TagSize = 16;

    public static string EncryptString(string Key, string PlainText)
    {
        byte[] plain = Encoding.UTF8.GetBytes(PlainText);
        byte[] result = new byte[NonceSize + TagSize + plain.Length];
        Span<byte> nonce = result.AsSpan(0, NonceSize);
        RandomNumberGenerator.Fill(nonce);

        using (var aes = new AesGcm(Encoding.UTF8.GetBytes(Key), TagSize))
        {
            aes.Encrypt(nonce, plain, result.AsSpan(NonceSize + TagSize), result.AsSpan(NonceSize, TagSize));
        }

        return Convert.ToBase64String(result);
    }

    public static string DecryptString(string Key, string CipherText)
    {
        byte[] data = Convert.FromBase64String(CipherText);
        byte[] plain = new byte[data.Length - NonceSize - TagSize];

        using (var aes = new AesGcm(Encoding.UTF8.GetBytes(Key), TagSize))
        {
            aes.Decrypt(data.AsSpan(0, NonceSize), data.AsSpan(NonceSize + TagSize), data.AsSpan(NonceSize, TagSize), plain);
        }

        return Encoding.UTF8.GetString(plain);
    }
}
