/*
 * Checks that Encrypt, given null-terminated strings, leaves Username and Password reading back as
 * the original text.
 */
using System.Text;
using Xunit;

public class ManagedCredentialsTests
{
    [Fact]
    public unsafe void EncryptedCredentialsReadBack()
    {
        fixed (byte* u = Encoding.Default.GetBytes("alice\0"), p = Encoding.Default.GetBytes("s3cret\0"))
        {
            ManagedCredentials.Encrypt((sbyte*)u, (sbyte*)p);
        }
        // The terminator is not part of the value read back.
        Assert.Equal("alice", ManagedCredentials.Username);
        Assert.Equal("s3cret", ManagedCredentials.Password);
    }
}
