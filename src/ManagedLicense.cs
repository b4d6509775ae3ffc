using System;
using System.IO;
using System.Windows.Forms;
using Obtanix.Encryption;
using Obtanix.LicenseAuthorization;

class ManagedLicense
{
    /// <summary>
    /// Set only by VerifyLicense, so IsLicensed stays false until a check has run.
    /// </summary>
    static bool _isLicensed = false;
    static IEncryptionAlgorithm _encr;
    static byte[] _id;
    static string _licenseFilename;

    //================================================================================
    //
    // Dummy window for simulating owner window messaging.
    //
    //================================================================================
    class WindowWrapper : IWin32Window
    {
        readonly IntPtr _hwnd;

        public WindowWrapper(IntPtr handle)
        {
            _hwnd = handle;
        }

        // ReSharper disable once ConvertToAutoProperty
        // ReSharper disable SuspiciousTypeConversion.Global
        public IntPtr Handle { get { return _hwnd; } }
        // ReSharper restore SuspiciousTypeConversion.Global
    }

    //================================================================================
    //
    // Setup character encryption.
    //
    //================================================================================
    public static void Init(byte[] key, byte[] id, string filename)
    {
        // Init must run before VerifyLicense or CreateLicense, which both use these fields.
        _encr = new RijndaelEncryption(key);
        _id = id;
        _licenseFilename = filename;
    }

    //================================================================================
    //
    // Check if this app is licensed.
    //
    //================================================================================
    // ReSharper disable once UnusedMember.Global
    public static bool IsLicensed { [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] get { return _isLicensed; } }

    //================================================================================
    //
    // Verify that this app is licensed.
    //
    //================================================================================
    public static void VerifyLicense()
    {
        // Cleared first so that any exception from the lookup leaves the product unlicensed.
        _isLicensed = false;
        try
        {
            LicenseKey license;
            _isLicensed = ((license = LicenseKey.Find(new FileInfo(_licenseFilename), _encr, _id)) != null);
        }
        catch(Exception) {}
    }

    //================================================================================
    //
    // Create the license.
    //
    //================================================================================
    public static void CreateLicense(IntPtr hOwner)
    {
        Obtanix.LicenseAuthorization.LicenseKeyException licenseException = null;
        IOException fileException = null;
        Exception generalException = null;
        LicenseKey license = null;

        try
        {
            var owner = new WindowWrapper(hOwner);

            //
            // Show the drive information.  If no auth code is manually installed (which is the
            // default when we leave the factory), go through the form that allows the user
            // to request, e-mail, and copy the auth code.  If an auth code is manually installed,
            // it skips to the parsing stage directly.
            //
            var id = DriveInformationForm.Show(owner, Path.GetPathRoot(CommonAppDataPath));
            if (id != null)
            {
                // A null id means the drive form produced no result, and the authorization step is
                // skipped.
                license = AuthorizationForm.Show(owner, id, _id, _licenseFilename, _encr);
            }
        }
        catch (Obtanix.LicenseAuthorization.LicenseKeyException exc)
        {
            licenseException = exc;
            MessageBox.Show("Invalid license key: " + licenseException.Message);
        }
        catch (IOException exc)
        {
            fileException = exc;
            MessageBox.Show("Error writing the license file: " + fileException.Message);
        }
        catch (Exception exc)
        {
            generalException = exc;
            MessageBox.Show("Error authorizing the license: " + generalException.Message);
        }

        // After an authorization, the license is looked up again, so _isLicensed reflects what is
        // found on file rather than the returned object.
        if (license != null)
        {
            VerifyLicense();
        }
    }

    //==========================================================================
    //
    //  Get the path to the common application data directory.
    //
    //==========================================================================
    public static string CommonAppDataPath
    {
        get
        {
            //
            // Program data path is e.g. C:\ProgramData\<company>\<product>\<version>.
            // Remove the version directory if it is empty.
            //
            var dataPath = Application.CommonAppDataPath;
            try
            {
                // Directory.Delete removes only an empty directory; if it holds files or cannot be
                // deleted, the exception is ignored and the directory stays.
                Directory.Delete(dataPath);
            }
            catch (Exception) { }

            //
            // Return only the parent of the version directory.
            //
            return Directory.GetParent(dataPath).FullName;
        }
    }
}
