/*
 * Provides AES encryption and decryption in CBC mode with PKCS7 padding, plus SHA-256 hashing of
 * strings. The singleton loads a text resource once, at construction. Key and IV each cut a fixed
 * byte range out of that resource, read it as UTF-8 Base64 text and decode it. The one-argument
 * encrypt and decrypt overloads use that material, while the three-argument overloads take a key
 * and IV from the caller.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using UnityEngine;

namespace GameKit {

  public class Cipher : SingletonInstance<Cipher> {

    TextAsset logo;

    readonly string logoFilePath = "GameKit/Prefabs/Services/logo";

    public Cipher() {
      logo = Resources.Load<TextAsset> (logoFilePath);
    }

    public byte[] Key() {

      var bytes = logo.bytes;

      // The range holds Base64 text that is decoded after reading, so the key returned is shorter
      // than the range read.
      var key = BinaryUtil.SubByte (bytes, 3212, 44);
      var keyBase64 = Encoding.UTF8.GetString (key);
      return Convert.FromBase64String(keyBase64);
    }

    public byte[] IV() {

      var bytes = logo.bytes;

      var iv = BinaryUtil.SubByte (bytes, 3300, 24);
      var ivBase64 = Encoding.UTF8.GetString (iv);
      return Convert.FromBase64String (ivBase64);
    }

    public byte[] EncryptAES256CBC(byte[] toEncrypt) {
      return EncryptAES256CBC(Key(), IV(), toEncrypt);
    }

    public byte[] EncryptAES256CBC(byte[] key, byte[] iv, byte[] toEncrypt) {

      var rijndaelManaged = RijndaelAES256CBC ();
      var encryptor = rijndaelManaged.CreateEncryptor (key, iv);

      byte[] encrypted;
      using (MemoryStream ms = new MemoryStream ()) {
        using (CryptoStream cs = new CryptoStream (ms, encryptor, CryptoStreamMode.Write)) {
          cs.Write (toEncrypt, 0, toEncrypt.Length);
          cs.FlushFinalBlock ();

          // ToArray is taken after FlushFinalBlock has written the padded last block, while the
          // stream is still open.
          encrypted = ms.ToArray ();
        }
      }
      return encrypted;
    }

    public byte[] DecryptAES256CBC(byte[] toDecrypt) {
      return DecryptAES256CBC(Key(), IV(), toDecrypt);
    }

    public byte[] DecryptAES256CBC(byte[] key, byte[] iv, byte[] toDecrypt) {
      var rijndaelManaged = RijndaelAES256CBC ();
      var decryptor = rijndaelManaged.CreateDecryptor(key, iv);

      // The output buffer has the ciphertext's length, and PKCS7 padding is removed on read, so
      // bytes past the plaintext stay zero.
      byte[] decrypted = new byte[toDecrypt.Length];
      using (MemoryStream ms = new MemoryStream (toDecrypt)) {
        using (CryptoStream cs = new CryptoStream (ms, decryptor, CryptoStreamMode.Read)) {
          cs.ReadAtLeast (decrypted, decrypted.Length, false);
        }
      }

      return decrypted;
    }

    public static byte[] CreateSHA256FromString(string seed) {

      // NUL characters are removed before hashing, so "ab" and "ab" followed by a NUL give the
      // same digest, which is always 32 bytes.
      var seed2 = seed.Replace ("\0", string.Empty);
      System.Security.Cryptography.SHA256 sha256 = System.Security.Cryptography.SHA256.Create ();
      var finalHashBinary = sha256.ComputeHash (Encoding.UTF8.GetBytes (seed2));

      return finalHashBinary;
    }
    
    /// <summary>
    /// Returns a new instance on each call, set for a 128-bit block and a 256-bit key.
    /// </summary>
    static RijndaelManaged RijndaelAES256CBC() {
      var rijndaelManaged = new RijndaelManaged ();
      rijndaelManaged.Padding = PaddingMode.PKCS7;
      rijndaelManaged.Mode = CipherMode.CBC;
      rijndaelManaged.BlockSize = 128;
      rijndaelManaged.KeySize = 256;
      return rijndaelManaged;
    }
  }
}
