using System.Security.Cryptography;
using System.Text;

public static class Md5
{
    /// <summary>
    /// The MD5 of the text's UTF-8 bytes, in lowercase hex, as PHP's md5() gives it.
    /// </summary>
    public static string Md5Sum(string text)
    {
        byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(text));
        var hex = new StringBuilder(hash.Length * 2);
        foreach (byte b in hash)
        {
            hex.Append(b.ToString("x2"));
        }
        return hex.ToString();
    }
}
