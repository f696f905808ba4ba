/*
 * Encrypts strings and streams with RijndaelManaged set to 256-bit block, feedback and key sizes,
 * and adds helpers that make keys and IVs. EncryptString turns UTF-8 text into Base64 ciphertext
 * and DecryptString reverses it; both take the key and IV as Base64, the form ClientKey and
 * ClientIv are in. The stream methods do the same on raw bytes. GetUniqueKey derives a key bound
 * to the machine name and base directory by XOR with MD5 hashes.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Solrovan.Plugins.IssueCreator.Extenders
{
   internal static class SecurityLogic
   {
      public const string ClientKey = "w0Dy6YELPmMRMmBC6CYYCoA5+3yBkM64WIqo+z9XiyU=";
      public const string ClientIv  = "om5HjnrBkvQMfBZgW1Ck2DvvvNwtLA6Hv0O3S7K8mGo=";

      /// <summary>
      /// Each output byte is input[i] XOR key[i % key.Length], so the key repeats: with a 16-byte
      /// key, input byte 20 uses key byte 4. The output has the input's length, and an empty key
      /// with non-empty input throws DivideByZeroException.
      /// </summary>
      public static byte[] XorIt(byte[] key, byte[] input)
      {
         var output = new byte[input.Length];
         for (var i = 0; i < input.Length; i++)
            output[i] = (byte) (input[i] ^ key[i % key.Length]);

         return output;
      }

      public static string EncryptString(string text, string key, string iv)
      {
         // For example, a 5-byte text gives 32 cipher bytes, which encode to 44 Base64 characters.
         return Convert.ToBase64String(EncryptStream(new MemoryStream(Encoding.UTF8.GetBytes(text)), Convert.FromBase64String(key), Convert.FromBase64String(iv)));
      }

      /// <summary>
      /// The stream is read from its current position to its end. A null or empty key or IV throws
      /// ArgumentNullException, and with 256-bit blocks the IV must be 32 bytes.
      /// </summary>
      public static byte[] EncryptStream(Stream stream, byte[] key, byte[] iv)
      {
         if (key == null || key.Length <= 0)
            throw new ArgumentNullException("key");
         if (iv == null || iv.Length <= 0)
            throw new ArgumentNullException("iv");

         byte[] encrypted;
         // Create a RijndaelManaged object
         // with the specified key and IV.
         using (var rijAlg = new RijndaelManaged())
         {
            rijAlg.BlockSize = 256;
            rijAlg.FeedbackSize = 256;
            rijAlg.KeySize = 256;
            rijAlg.Key = key;
            rijAlg.IV = iv;

            var ciphertor = rijAlg.CreateEncryptor(rijAlg.Key, rijAlg.IV);
            // Create the streams used for encryption.
            using (var memory_stream = new MemoryStream())
            {
               using (var stream_writer = new CryptoStream(memory_stream, ciphertor, CryptoStreamMode.Write))
               {
                  stream.CopyTo(stream_writer);
                  // This writes the final padded block before the buffer is read; without it the
                  // last block would be missing from ToArray. Output is padded to a multiple of 32
                  // bytes, so 5 bytes become 32 and 32 bytes become 64.
                  stream_writer.FlushFinalBlock();
                  encrypted = memory_stream.ToArray();
               }
            }
         }
         // Return the encrypted bytes from the memory stream.
         return encrypted;
      }

      /// <summary>
      /// Unlike encryption, a null or zero-length stream returns null instead of throwing, and the
      /// stream must support Length.
      /// </summary>
      public static byte[] DecryptStream(Stream cipher_stream, byte[] key, byte[] iv)
      {
         // Check arguments.
         if (cipher_stream == null || cipher_stream.Length <= 0)
            return null;
         if (key == null || key.Length <= 0)
            throw new ArgumentNullException("key");
         if (iv == null || iv.Length <= 0)
            throw new ArgumentNullException("iv");
         using (var rijAlg = new RijndaelManaged())
         {
            rijAlg.BlockSize = 256;
            rijAlg.FeedbackSize = 256;
            rijAlg.KeySize = 256;
            rijAlg.Key = key;
            rijAlg.IV = iv;

            var ciphertor = rijAlg.CreateDecryptor(rijAlg.Key, rijAlg.IV);
            using (var stream_reader = new CryptoStream(cipher_stream, ciphertor, CryptoStreamMode.Read))
            {
               using (var memory_stream = new MemoryStream())
               {
                  stream_reader.CopyTo(memory_stream);
                  return memory_stream.ToArray();
               }
            }
         }
      }

      public static string DecryptString(string cipher_text, string key, string iv)
      {
         return DecryptString(cipher_text, Convert.FromBase64String(key), Convert.FromBase64String(iv));
      }

      /// <summary>
      /// Null or empty text returns null, so a missing stored value passes through. Text that is
      /// not Base64 throws FormatException, and the StreamReader decodes as UTF-8, matching
      /// EncryptString.
      /// </summary>
      public static string DecryptString(string cipher_text, byte[] key, byte[] iv)
      {
         // Check arguments.
         if (cipher_text == null || cipher_text.Length <= 0)
            return null;
         if (key == null || key.Length <= 0)
            throw new ArgumentNullException("key");
         if (iv == null || iv.Length <= 0)
            throw new ArgumentNullException("iv");

         string plaintext;

         using (var rijAlg = new RijndaelManaged())
         {
            rijAlg.BlockSize = 256;
            rijAlg.FeedbackSize = 256;
            rijAlg.KeySize = 256;
            rijAlg.Key = key;
            rijAlg.IV = iv;

            var ciphertor = rijAlg.CreateDecryptor(rijAlg.Key, rijAlg.IV);

            var cipher_array = Convert.FromBase64String(cipher_text);
            using (var stream = new MemoryStream(cipher_array))
            {
               using (var stream_reader = new CryptoStream(stream, ciphertor, CryptoStreamMode.Read))
               {
                  using (var reader = new StreamReader(stream_reader))
                  {
                     plaintext = reader.ReadToEnd();
                  }
               }
            }
         }
         return plaintext;
      }
      /// <summary>
      /// Returns the random key of a new RijndaelManaged at its default key size.
      /// </summary>
      public static byte[] GenerateKey()
      {
         using (var rijAlg = new RijndaelManaged())
         {
            rijAlg.GenerateKey();
            var key = rijAlg.Key;
            return key;
         }         
      }
      /// <summary>
      /// MD5 gives 16 bytes, which XorIt repeats across the key, so for a 32-byte key bytes 0 and
      /// 16 are XORed with the same hash byte. A different machine name or base directory gives a
      /// different result, and applying the method twice on the same machine restores the input
      /// key.
      /// </summary>
      public static byte[] GetUniqueKey(byte[] key)
      {
         var di = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
         byte[] hash;
         using (var md5 = MD5.Create())
         {
            using (var memory_stream = new MemoryStream(Encoding.UTF8.GetBytes(Environment.MachineName)))
            {
               hash = md5.ComputeHash(memory_stream);
               key = XorIt(hash, key);
            }
            using (var memory_stream = new MemoryStream(Encoding.UTF8.GetBytes(di.FullName)))
            {
               hash = md5.ComputeHash(memory_stream);
               key = XorIt(hash, key);
            }
            return key;
         }
      }

      public static byte[] GenerateIv()
      {
         using (var rijAlg = new RijndaelManaged())
         {
            rijAlg.GenerateIV();
            var key = rijAlg.IV;
            return key;
         }
      }
   }
}
