/*
 * Checks that VerifyLicense leaves IsLicensed false when Init gets a random, nonexistent path. It
 * also checks that CommonAppDataPath is the parent of Application.CommonAppDataPath.
 */
using System.IO;
using System.Text;
using System.Windows.Forms;
using Xunit;

public class ManagedLicenseTests
{
    [Fact]
    public void NoLicenseFileLeavesUnlicensed()
    {
        ManagedLicense.Init(Encoding.ASCII.GetBytes("tests-key-000016"), Encoding.ASCII.GetBytes("Tests"), Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
        ManagedLicense.VerifyLicense();
        Assert.False(ManagedLicense.IsLicensed);
    }

    [Fact]
    public void CommonAppDataPathDropsTheEmptyVersionFolder()
    {
        var versionPath = Application.CommonAppDataPath;
        Assert.Equal(Directory.GetParent(versionPath).FullName, ManagedLicense.CommonAppDataPath);
        // Reading Application.CommonAppDataPath creates the version folder, so this passes only if
        // ManagedLicense.CommonAppDataPath removed it.
        Assert.False(Directory.Exists(versionPath));
    }
}
