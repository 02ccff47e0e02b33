// Small working replacement for the encrypted-prefs library: strings kept in PlayerPrefs, AES-encrypted with a key
// derived from a password and a salt; key names are hashed with the same key.
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class ZPlayerPrefs
{
    private static string keySource;
    private static byte[] key;

    /// <summary>Called often: the key is derived again only when the password or salt change.</summary>
    public static void Initialize(string password, string salt)
    {
        if (keySource == password + "\n" + salt)
        {
            return;
        }
        keySource = password + "\n" + salt;
        key = Rfc2898DeriveBytes.Pbkdf2(password, Encoding.UTF8.GetBytes(salt), 10000, HashAlgorithmName.SHA256, 32);
    }

    public static bool HasKey(string name)
    {
        return PlayerPrefs.HasKey(StoredName(name));
    }

    /// <summary>Stored as Base64 of IV + ciphertext.</summary>
    public static void SetString(string name, string value)
    {
        using (Aes aes = Aes.Create())
        {
            aes.Key = key;
            byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(value), aes.IV);
            PlayerPrefs.SetString(StoredName(name), Convert.ToBase64String(aes.IV.Concat(cipher).ToArray()));
        }
    }

    public static string GetString(string name, string defaultValue = "")
    {
        if (!HasKey(name))
        {
            return defaultValue;
        }
        byte[] stored = Convert.FromBase64String(PlayerPrefs.GetString(StoredName(name)));
        using (Aes aes = Aes.Create())
        {
            aes.Key = key;
            return Encoding.UTF8.GetString(aes.DecryptCbc(stored.AsSpan(16), stored.AsSpan(0, 16)));
        }
    }

    private static string StoredName(string name)
    {
        return Convert.ToHexString(HMACSHA256.HashData(key, Encoding.UTF8.GetBytes(name)));
    }
}
