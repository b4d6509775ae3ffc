/*
 * Runs one command chosen by the first argument and hands native-style pointers and byte arrays to
 * ManagedFile, ManagedLicense and ManagedCredentials. Write and zip encode the text as UTF-8, pin
 * it and write it through a handle from Open, then Close that handle. Read calls Read in 4096-byte
 * chunks until it returns 0. License calls Init before VerifyLicense, then CreateLicense with a
 * window handle. Credentials passes null-terminated strings to Encrypt, then prints the two
 * properties.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

/// <summary>
/// Does the native caller's part: passes raw buffers to the managed classes as the C++ program does.
/// </summary>
class Example
{
    //================================================================================
    //
    // Run one command: write FILE TEXT, zip FILE TEXT, read FILE, license FILE or
    // credentials USER PASSWORD.
    //
    //================================================================================
    static unsafe void Main(string[] args)
    {
        // With no arguments, args[0] throws IndexOutOfRangeException; an unknown command matches
        // no case, so nothing happens.
        switch (args[0])
        {
            case "write":
            case "zip":
                var text = Encoding.UTF8.GetBytes(args[2]);
                // Only "zip" selects the gzip write mode; "write" writes the bytes as they are.
                var hOut = ManagedFile.Open(args[1], args[0] == "zip" ? FILE_MODE.FILE_WRITE_ZIPPED_MODE : FILE_MODE.FILE_WRITE_MODE);
                // Pinning keeps the array at a fixed address while Write holds the raw pointer;
                // the bool it returns is printed.
                fixed (byte* p = text)
                {
                    Console.WriteLine("handle " + hOut + ", written: " + ManagedFile.Write(hOut, (sbyte*)p, (uint)text.Length));
                }
                ManagedFile.Close(hOut);
                break;

            case "read":
                var hIn = ManagedFile.Open(args[1], FILE_MODE.FILE_READ_MODE);
                var data = new MemoryStream();
                var buf = new byte[4096];
                uint n;
                fixed (byte* p = buf)
                {
                    // The loop stops when Read returns 0, so an empty file ends it on the first
                    // call.
                    while ((n = ManagedFile.Read(hIn, (sbyte*)p, (uint)buf.Length)) > 0)
                    {
                        // Only the first n bytes are copied, because the end of the buffer can
                        // still hold bytes from the previous, longer chunk.
                        data.Write(buf, 0, (int)n);
                    }
                }
                ManagedFile.Close(hIn);
                Console.WriteLine("handle " + hIn);
                // The collected bytes are decoded in one call, so a multi-byte UTF-8 character
                // split across two 4096-byte chunks still decodes correctly.
                Console.WriteLine(Encoding.UTF8.GetString(data.ToArray()));
                break;

            case "license":
                ManagedLicense.Init(Encoding.ASCII.GetBytes("example-key-0016"), Encoding.ASCII.GetBytes("Example"), args[1]);
                ManagedLicense.VerifyLicense();
                Console.WriteLine("IsLicensed: " + ManagedLicense.IsLicensed);
                Console.WriteLine("CommonAppDataPath: " + ManagedLicense.CommonAppDataPath);
                // The Form supplies an owner window handle for CreateLicense and is disposed once
                // that call returns.
                using (var owner = new Form())
                {
                    ManagedLicense.CreateLicense(owner.Handle);
                }
                // Printing IsLicensed again shows whether CreateLicense changed the result from
                // VerifyLicense.
                Console.WriteLine("IsLicensed: " + ManagedLicense.IsLicensed);
                break;

            case "credentials":
                // Encrypt gets bare pointers with no length, so each string carries a trailing
                // "\0" to mark its end.
                fixed (byte* u = Encoding.Default.GetBytes(args[1] + "\0"), p = Encoding.Default.GetBytes(args[2] + "\0"))
                {
                    ManagedCredentials.Encrypt((sbyte*)u, (sbyte*)p);
                }
                Console.WriteLine("Username: " + ManagedCredentials.Username);
                Console.WriteLine("Password: " + ManagedCredentials.Password);
                break;
        }
    }
}
