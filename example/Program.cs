/*
 * Encrypts the first argument, decrypts the token back, and prints the second argument's hash with
 * the case flag set.
 */
using System;
using NTierEncryptor;

if (args.Length < 2)
{
    Console.WriteLine("usage: dotnet run --project example -- <text> <password>");
    return;
}
string token = Encryptor.Encrypt(args[0]);
Console.WriteLine("Token: " + token);
Console.WriteLine("Decrypted: " + Encryptor.Decrypt(token));
Console.WriteLine("Hash: " + Encryptor.HashPassword(args[1], true));
