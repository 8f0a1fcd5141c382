/*
 * Encrypts a string with Triple DES into a Base64 token and decrypts it back, and hashes passwords
 * with SHA-1. Encrypt draws a fresh random key, IV and filler on each call, encrypts the UTF-8
 * bytes, and appends key, IV and filler after the ciphertext. Decrypt reads key and IV back at
 * fixed offsets from the end of that layout, so both methods must agree on the 56-byte trailer. No
 * state is kept between calls.
 */
using System;
using System.Security.Cryptography;
using System.IO;
using System.Text;

namespace NTierEncryptor
{
    public class Encryptor
    {
        public static string Encrypt(string stringToEncrypt)
        {
            // A 16-byte key selects two-key Triple DES, and 8 bytes matches the 64-bit DES block
            // size needed for the IV.
            byte[] btKey = new byte[16];
            byte[] btInitVector = new byte[8];
            // The filler only pads the trailer to 56 bytes; Decrypt never reads it.
            byte[] btFiller = new byte[32];
            byte[] btClear;

            string sReturn = "";

            // declare an instance of UTF encoding
            UTF8Encoding myUtf8Encoding = new UTF8Encoding();

            // encode the string to encrypt
            btClear = myUtf8Encoding.GetBytes(stringToEncrypt);

            // get some mumbo jumbo key data
            RandomNumberGenerator myRnd = RandomNumberGenerator.Create();
            myRnd.GetBytes(btKey);
            // get some mumbo jumbo initialization vector data
            myRnd.GetBytes(btInitVector);
            // get some mumbo jumbo filler data
            myRnd.GetBytes(btFiller);

            // create an instance of triple DES
            using TripleDESCryptoServiceProvider myTripleDES = new TripleDESCryptoServiceProvider();
            using ICryptoTransform myICryptoTransform = myTripleDES.CreateEncryptor(btKey, btInitVector);

            // create memory streams that will hold crypted data
            MemoryStream myMemoryStream = new MemoryStream();
            using CryptoStream myCryptoStream = new CryptoStream(myMemoryStream,
            myICryptoTransform, CryptoStreamMode.Write);

            // encrypt the data by writing them to memory
            myCryptoStream.Write(btClear, 0, btClear.Length);
            // Writes the padded final block, so the ciphertext length is a multiple of 8; for
            // example, 5 clear bytes become 8 cipher bytes.
            myCryptoStream.FlushFinalBlock();


            byte[] btCrypt;
            if (myMemoryStream.Length == 0)
            {
                sReturn = "";
            }
            else
            {
                btCrypt = new byte[myMemoryStream.Length];
                myMemoryStream.Position = 0;
                myMemoryStream.Read(btCrypt, 0, (int)myMemoryStream.Length);

                int iCryptLength = btCrypt.Length;

                // The layout is ciphertext at 0, key at n, IV at n+16 and filler at n+24 up to
                // n+56. For 8 cipher bytes this gives 64 bytes, which is 88 Base64 characters.
                byte[] FinalEncryptedData = new byte[iCryptLength + 56];

                Array.Copy(btCrypt, 0, FinalEncryptedData, 0, iCryptLength);
                Array.Copy(btKey, 0, FinalEncryptedData, iCryptLength, 16);
                Array.Copy(btInitVector, 0, FinalEncryptedData, iCryptLength + 16, 8);
                Array.Copy(btFiller, 0, FinalEncryptedData, iCryptLength + 24, 32);

                // show encrypted data in base 64 format
                sReturn = Convert.ToBase64String(FinalEncryptedData);
            }

            return sReturn;
        }

        public static string Decrypt(string stringToDecrypt)
        {
            byte[] btKey = new byte[16];
            byte[] btInitVector = new byte[8];
            // Input that is not valid Base64 throws a FormatException here.
            byte[] btData = Convert.FromBase64String(stringToDecrypt);
            byte[] btClear;

            string sReturn = "";

            // The key starts 56 bytes before the end and the IV 40 before it (56-16); for a
            // 64-byte token these are offsets 8 and 24. Input shorter than 56 bytes gives a
            // negative offset, and Array.Copy throws.
            Array.Copy(btData, btData.Length - 56, btKey, 0, 16);
            Array.Copy(btData, btData.Length - 40, btInitVector, 0, 8);

            using TripleDESCryptoServiceProvider mycheckTripleDES = new TripleDESCryptoServiceProvider();
            using ICryptoTransform myCheckICryptoTransform = mycheckTripleDES.CreateDecryptor(btKey, btInitVector);

            // The ciphertext is everything before the 56-byte trailer.
            byte[] processedData = new byte[btData.Length - 56];
            Array.Copy(btData, 0, processedData, 0, (btData.Length - 56));

            MemoryStream myMemStream = new MemoryStream();
            using CryptoStream myCryptStream = new CryptoStream(myMemStream, myCheckICryptoTransform, CryptoStreamMode.Write);

            myCryptStream.Write(processedData, 0, processedData.Length);
            // Removes the padding; a wrong key or altered ciphertext can make this throw a
            // CryptographicException.
            myCryptStream.FlushFinalBlock();

            if (myMemStream.Length == 0)
            {
                sReturn = "";
            }
            else
            {
                btClear = new byte[myMemStream.Length];
                myMemStream.Position = 0;
                myMemStream.Read(btClear, 0, (int)myMemStream.Length);

                // Mirrors the UTF-8 encoding used in Encrypt.
                sReturn = System.Text.Encoding.UTF8.GetString(btClear);

            }
            return sReturn;
        }

        public static string HashPassword(string sUserPassword, bool eCaseSensitive)
        {
            SHA1Managed SHACrypt = new SHA1Managed();
            ASCIIEncoding ObjASCIIEncode = new ASCIIEncoding();
            string sPassword = sUserPassword;
            // Upper-casing makes "abc" and "ABC" hash the same.
            if (!eCaseSensitive)
                sPassword = sPassword.ToUpper();
            // ASCII encoding turns any non-ASCII character into '?' before hashing.
            byte[] btHashPassword = ObjASCIIEncode.GetBytes(sPassword);
            MemoryStream ObjMemoryStream = new MemoryStream();
            ObjMemoryStream.Read(btHashPassword, 0, btHashPassword.Length);
            SHACrypt.Initialize();
            SHACrypt.ComputeHash(btHashPassword);
            // The 20-byte digest from Hash is returned as ASCII-decoded text, one character per
            // byte.
            return ObjASCIIEncode.GetString(SHACrypt.Hash);
        }
    }
}
