/*
 * Turns strings into Base64 ciphertext and back with symmetric ciphers whose keys are hashed from
 * fixed strings held in the class. Crypt and Decrypt are a matched pair: both hash strKey with MD5
 * into a TripleDES key, use ECB mode and UTF-8 text, so Decrypt recovers only what Crypt produced
 * with the same strKey. EncryptString stands apart, hashing its own local string with SHA-256 into
 * an AES key and running CBC with an all-zero IV over ASCII bytes. Crypt and Decrypt turn empty
 * input and any caught exception into an empty string, logging the error first.
 */
using log4net;
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace LORVIMEX.Crypto.Hamradio
{
     public static class PasswordCrypt
    {
        /// <summary>
        /// The logger is named after the declaring class, so entries from both catch blocks appear
        /// under that class name.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Shared key source for Crypt and Decrypt; changing it means text encrypted before the
        /// change no longer decrypts to its original value.
        /// </summary>
        private static string strKey = "<password-key>";
        public static string Crypt(string strToEncrypt)
        {
            byte[] myEncryptedData;
            byte[] Results;
            String myKey;
            String strEncrypted;

            if (strToEncrypt.Length != 0) //Check if there are data available
            {
                try
                {
                    //TripleDES-Provider start
                    using TripleDESCryptoServiceProvider des = new TripleDESCryptoServiceProvider();
                    using MD5CryptoServiceProvider hashMD5 = new MD5CryptoServiceProvider();


                    myKey = strKey;           
                    
                    //generate Key
                    Results = hashMD5.ComputeHash(ASCIIEncoding.ASCII.GetBytes(myKey));
                    // MD5 yields 16 bytes, which TripleDES accepts as a two-part key with the
                    // first 8 bytes reused as the third part, so the hash fits without trimming.
                    des.Key = Results;

                    //set mode and values to be encrypted
                    des.Mode = CipherMode.ECB;
                    myEncryptedData = Encoding.UTF8.GetBytes(strToEncrypt);

                    //encrypt data, save to string
                    using ICryptoTransform encryptor = des.CreateEncryptor();
                    // TransformFinalBlock pads to whole 8-byte blocks, so "hello" (5 UTF-8 bytes)
                    // becomes 8 cipher bytes, which Base64 turns into 12 characters.
                    byte[] encryptedBytes = encryptor.TransformFinalBlock(myEncryptedData, 0, myEncryptedData.Length);

                    strEncrypted = Convert.ToBase64String(encryptedBytes);
                    
                }
                catch(Exception ex)
                {
                    // Only the message and stack trace reach the log; the caller sees just the
                    // empty string, the same result as for empty input.
                    log.Error(ex.Message);
                    log.Error(ex.StackTrace);
                    //Any error -> Return empty string
                    strEncrypted = "";
                }
            }
            else
            {
                // nothing can be encrypted
                return "";
            }

            return strEncrypted;
        }
        public static string Decrypt(string strEncrypted)
        {
            byte[] Results;
            String myKey;
            byte[] myEncryptedData;
 
            if (strEncrypted.Length != 0)//Check if there are data available
            {
                try
                {
                    //TripleDES-Provider start
                    using TripleDESCryptoServiceProvider des = new TripleDESCryptoServiceProvider();
                    using MD5CryptoServiceProvider hashMD5 = new MD5CryptoServiceProvider();

                    myKey = strKey;
                    
                    //genereate Key
                    Results = hashMD5.ComputeHash(ASCIIEncoding.ASCII.GetBytes(myKey));
                    des.Key = Results;

                    //set mode and values to be decrypted
                    des.Mode = CipherMode.ECB;
                    // Invalid Base64 throws here and lands in the catch, so malformed input yields
                    // "" rather than an exception.
                    myEncryptedData = Convert.FromBase64String(strEncrypted);

                    //decrypt data, save to string; the providers and the transform are released on return
                    using ICryptoTransform decryptor = des.CreateDecryptor();
                    // A different key or altered ciphertext normally fails the padding check here
                    // and also ends in the catch.
                    byte[] decryptedBytes = decryptor.TransformFinalBlock(myEncryptedData, 0, myEncryptedData.Length); //Returns the decrypted data
                    string decryptedString = Encoding.UTF8.GetString(decryptedBytes);

                    return decryptedString;
                }
                catch(Exception ex)
                {
                    log.Error(ex.Message);
                    log.Error(ex.StackTrace);
                    //Any error -> Empty string
                    return "";
                }
                
            }
            else 
            {
                // nothing can be decrypted
                return "";
            }

           

        }

        public static string EncryptString(string plainText)
        {
            string key = "<encryption-key>";
            // Create a SHA256 hash of the code so we know the key is 32 bytes.
            var sha256 = SHA256.Create();
            // SHA-256 gives 32 bytes whatever the string's length, so Aes gets a 256-bit key.
            byte[] bytes = sha256.ComputeHash(Encoding.ASCII.GetBytes(key));
            // With both key and IV fixed, the same plaintext yields the same Base64 output on
            // every call.
            byte[] iv = new byte[16]; // all zeros

            var aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Key = bytes;
            aes.IV = iv;

            MemoryStream encryptStream = new MemoryStream();
            var encryptor = aes.CreateEncryptor();
            CryptoStream cs = new CryptoStream(encryptStream, encryptor, CryptoStreamMode.Write);
            // ASCII encoding replaces each non-ASCII character with '?', so such characters cannot
            // be recovered from the result.
            byte[] decryptedMessageBytes = Encoding.ASCII.GetBytes(plainText);
            cs.Write(decryptedMessageBytes, 0, decryptedMessageBytes.Length);
            // FlushFinalBlock writes the padded last block; without it ToArray would miss those
            // bytes, e.g. "hello" becomes one 16-byte block and 24 Base64 characters.
            cs.FlushFinalBlock();

            byte[] encryptedMessageBytes = encryptStream.ToArray();
            encryptStream.Close();
            cs.Close();

            return Convert.ToBase64String(encryptedMessageBytes, 0, encryptedMessageBytes.Length);
        }

    }
}
