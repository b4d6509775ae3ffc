using System;
using System.Security.Cryptography;
using System.Text;

class ManagedCredentials
{
    /// <summary>
    /// The key and IV are made once per process and never stored, so data encrypted here can be
    /// decrypted only while this process runs.
    /// </summary>
    private static readonly SymmetricAlgorithm sa = Rijndael.Create();
    private static byte[] _username;
    private static byte[] _password;

    //================================================================================
    //
    // Encrypt the username and password.
    //
    //================================================================================
    public static unsafe void Encrypt(sbyte* username, sbyte* password)
    {
        //
        // Get a string from the username byte array.
        //
        var suserAcct = new string(username);

        //
        // Convert string to bytes.
        //
        var bytes = Encoding.Unicode.GetBytes(suserAcct);

        //
        // Encrypt the byte array.
        //
        _username = sa.CreateEncryptor().TransformFinalBlock(bytes, 0, bytes.Length);

        //
        // Get a string from the password byte array.
        //
        var spassword = new string(password);

        //
        // Convert string to bytes.
        //
        bytes = Encoding.Unicode.GetBytes(spassword);

        //
        // Encrypt the byte array.
        //
        _password = sa.CreateEncryptor().TransformFinalBlock(bytes, 0, bytes.Length);
    }

    //================================================================================
    //
    // Get the username.
    //
    //================================================================================
    public static string Username { get { return Decrypt(_username); } }

    //================================================================================
    //
    // Get the password.
    //
    //================================================================================
    public static string Password { get { return Decrypt(_password); } }

    //================================================================================
    //
    // Encrypt a single credential.
    //
    //================================================================================
    static byte[] Encrypt(string s)
    {
        var bytes = Encoding.Unicode.GetBytes(s);
        // A new encryptor is made for each call because TransformFinalBlock completes the
        // transform.
        return sa.CreateEncryptor().TransformFinalBlock(bytes, 0, bytes.Length);
    }

    //================================================================================
    //
    // Decrypt the login credentials.
    //
    //================================================================================
    static string Decrypt(Byte[] bytes)
    {
        // Throws CryptographicException if the bytes were not produced with this process's key.
        return Encoding.Unicode.GetString(sa.CreateDecryptor().TransformFinalBlock(bytes, 0, bytes.Length));
    }
}
