// Stand-in for the maker's licensing library (Obtanix.LicenseAuthorization), which can't be had.
// It refuses every licence: Find finds none, and the authorization dialog accepts no code.
using System;
using System.IO;
using System.Windows.Forms;
using Obtanix.Encryption;

namespace Obtanix.LicenseAuthorization
{
    public class LicenseKey
    {
        LicenseKey() { }

        //================================================================================
        //
        // Find the licence in a file. This stand-in knows no licence format, so finds none.
        //
        //================================================================================
        public static LicenseKey Find(FileInfo file, IEncryptionAlgorithm encr, byte[] id)
        {
            return null;
        }
    }

    public class LicenseKeyException : Exception
    {
        public LicenseKeyException(string message) : base(message) { }
    }

    public static class DriveInformationForm
    {
        //================================================================================
        //
        // Show the drive information; OK returns the drive's id, Cancel returns null.
        //
        //================================================================================
        public static string Show(IWin32Window owner, string root)
        {
            var drive = new DriveInfo(root);
            var id = drive.DriveFormat + "-" + drive.TotalSize.ToString("X");
            var result = MessageBox.Show(owner, "Drive: " + root + "\nId: " + id, "Drive information", MessageBoxButtons.OKCancel);
            return result == DialogResult.OK ? id : null;
        }
    }

    public static class AuthorizationForm
    {
        //================================================================================
        //
        // Ask for the authorization code; Cancel returns null. This stand-in accepts no code.
        //
        //================================================================================
        public static LicenseKey Show(IWin32Window owner, string id, byte[] productId, string licenseFilename, IEncryptionAlgorithm encr)
        {
            var result = MessageBox.Show(owner, "Authorize drive " + id, "Authorization", MessageBoxButtons.OKCancel);
            if (result != DialogResult.OK)
            {
                return null;
            }
            throw new LicenseKeyException("this stand-in accepts no authorization code");
        }
    }
}
