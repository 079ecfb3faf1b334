/*
 * Encrypts and decrypts strings with Rijndael in CBC mode and carries ciphertext as Base64. Key
 * and IV are both derived from the password alone, so equal text and password give equal
 * ciphertext, which lets callers compare encrypted values directly. Start round-trips a sample
 * string and prints both results.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Security.Cryptography;
using System.Text;
using System.IO;

public class TestChiffrage : MonoBehaviour
{

    void Start()
    {
        string crypted = EncryptString("Toujours7", "<encryption-key>");
        print(crypted);
        string decrypted = DecryptString(crypted, "<encryption-key>");
        print(decrypted);
    }

    public static string EncryptString(string clearText, string password)
    {
        List<byte[]> inputsAlgotihm = GenerateAlgotihmInputs(password);

        byte[] clearBytes = UTF8Encoding.UTF8.GetBytes(clearText);

        byte[] passBytes = inputsAlgotihm[0];
        byte[] initBytes = inputsAlgotihm[1];

        RijndaelManaged crypto = new RijndaelManaged();
        crypto.Mode = CipherMode.CBC;

        ICryptoTransform encryptor = crypto.CreateEncryptor(passBytes, initBytes);

        // Encode an input string with 'encryptor'   
        MemoryStream memoryStream = new MemoryStream();
        CryptoStream csEncrypt = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write);
        csEncrypt.Write(clearBytes, 0, clearBytes.Length);
        // Writes the last block with its padding; without this the final block never reaches the
        // stream.
        csEncrypt.FlushFinalBlock();

        byte[] cipherBytes = memoryStream.ToArray();
        memoryStream.Close();
        csEncrypt.Close();

        // Default PKCS7 padding rounds up to 16-byte blocks: a 9-byte input gives 16 bytes of
        // ciphertext and 24 Base64 characters, and an empty input still gives one full block.
        return Convert.ToBase64String(cipherBytes);
    }

    public static string DecryptString(string cipherText, string password)
    {
        List<byte[]> inputsAlgotihm = GenerateAlgotihmInputs(password);

        // Throws FormatException when the text is not Base64; a wrong password normally fails with
        // a CryptographicException on the padding.
        byte[] cipherBytes = Convert.FromBase64String(cipherText);

        byte[] passBytes = inputsAlgotihm[0];
        byte[] initBytes = inputsAlgotihm[1];

        RijndaelManaged crypto = new RijndaelManaged();
        crypto.Mode = CipherMode.CBC;

        ICryptoTransform decryptor = crypto.CreateDecryptor(passBytes, initBytes);

        MemoryStream memoryStream = new MemoryStream(cipherBytes);
        CryptoStream csDecrypt = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read);

        // Padded plaintext never exceeds the ciphertext length, so this buffer is large enough;
        // the returned count leaves out the removed padding.
        byte[] plainTextBytes = new byte[cipherBytes.Length];
        int decryptedByteCount = csDecrypt.ReadAtLeast(plainTextBytes, plainTextBytes.Length, false);
        memoryStream.Close();
        csDecrypt.Close();
        return UTF8Encoding.UTF8.GetString(plainTextBytes, 0, decryptedByteCount);
    }

    /**Algorythm to generate crypt keys based on password*/
    private static List<byte[]> GenerateAlgotihmInputs(string password)
    {
        List<byte[]> keys = new List<byte[]>();
        // PBKDF2 with the password's UTF-8 bytes as salt; a password under 8 bytes makes the salt
        // too short and the constructor throws. The first 16 bytes become the AES-128 key and the
        // next 16 the IV.
        Rfc2898DeriveBytes k1 = new Rfc2898DeriveBytes(password, UTF8Encoding.UTF8.GetBytes(password)); 

        byte[] key1;
        byte[] key2;

        /**Generate many byte to record the key value*/
        key1 = k1.GetBytes(16);
        key2 = k1.GetBytes(16);

        keys.Add(key1);
        keys.Add(key2);

        return keys;
    }
}
