/*
 * Exercises ManagedFile's handle calls on files in a random temp directory. Write and Read pin
 * UTF-8 buffers, and ReadFile opens, reads once and closes, asserting a nonzero handle. The tests
 * cover reading plain and gzip input, reading a file another stream holds, round trips in both
 * write modes, and the 0 or false returns on failure.
 */
using System.IO;
using System.IO.Compression;
using System.Text;
using Xunit;

public class ManagedFileTests
{
    /// <summary>
    /// xUnit creates a new instance for each test, so each test gets its own directory.
    /// </summary>
    readonly string _dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

    static unsafe bool Write(int hFile, string text)
    {
        var bytes = Encoding.UTF8.GetBytes(text);
        fixed (byte* p = bytes)
        {
            return ManagedFile.Write(hFile, (sbyte*)p, (uint)bytes.Length);
        }
    }

    static unsafe string Read(int hFile)
    {
        var buf = new byte[1024];
        fixed (byte* p = buf)
        {
            // A single Read of at most 1024 bytes, so ReadFile can only return texts up to 1024
            // UTF-8 bytes; the tests use 303 and 603.
            return Encoding.UTF8.GetString(buf, 0, (int)ManagedFile.Read(hFile, (sbyte*)p, (uint)buf.Length));
        }
    }

    string ReadFile(string path)
    {
        var hFile = ManagedFile.Open(path, FILE_MODE.FILE_READ_MODE);
        Assert.NotEqual(0, hFile);
        var text = Read(hFile);
        ManagedFile.Close(hFile);
        return text;
    }

    [Fact]
    public void ReadModeReadsPlainAndGzipFiles()
    {
        // The trailing "end" makes a truncated or misaligned read fail the comparison.
        var text = new string('x', 300) + "end";
        var plain = Path.Combine(_dir, "plain.txt");
        File.WriteAllText(plain, text);
        var zipped = Path.Combine(_dir, "zipped.gz");
        using (var gz = new GZipStream(File.Create(zipped), CompressionMode.Compress))
        {
            var bytes = Encoding.UTF8.GetBytes(text);
            gz.Write(bytes, 0, bytes.Length);
        }

        Assert.Equal(text, ReadFile(plain));
        Assert.Equal(text, ReadFile(zipped));
    }

    [Fact]
    public void ReadModeReadsGzipFileThatOthersHoldForReadOnly()
    {
        var path = Path.Combine(_dir, "held.gz");
        var hFile = ManagedFile.Open(path, FILE_MODE.FILE_WRITE_ZIPPED_MODE);
        Write(hFile, "abc");
        ManagedFile.Close(hFile);

        // The holder lets others only read, so the read passes only if Open asks for read access
        // alone and allows other readers.
        using (new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
        {
            Assert.Equal("abc", ReadFile(path));
        }
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void WrittenFilesReadBack(bool zipped)
    {
        var text = new string('y', 600) + "end";
        var path = Path.Combine(_dir, "out");
        var hFile = ManagedFile.Open(path, zipped ? FILE_MODE.FILE_WRITE_ZIPPED_MODE : FILE_MODE.FILE_WRITE_MODE);
        Assert.True(Write(hFile, text));
        ManagedFile.Close(hFile);

        // Plain output starts with 'y' (0x79), so the first byte tells the two modes apart.
        Assert.Equal(zipped, File.ReadAllBytes(path)[0] == 0x1f);
        Assert.Equal(text, ReadFile(path));
    }

    [Fact]
    public void FailuresReturnZeroOrFalse()
    {
        Assert.Equal(0, ManagedFile.Open(Path.Combine(_dir, "missing"), FILE_MODE.FILE_READ_MODE));
        // 99 matches no FILE_MODE member.
        Assert.Equal(0, ManagedFile.Open(Path.Combine(_dir, "undefined"), (FILE_MODE)99));
        // 12345 is a handle Open never returned here, so Read yields 0 bytes and the text is "".
        Assert.Equal("", Read(12345));
        Assert.False(Write(12345, "text"));
    }
}
