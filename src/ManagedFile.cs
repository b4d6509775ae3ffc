using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

/// <summary>
/// Open streams are kept in a static table keyed by handle, so a stream stays alive until Close
/// removes it. Handles are only valid within this process, and the table has no locking, so calls
/// must come from one thread.
/// </summary>
class ManagedFile
{
    //================================================================================
    //
    // Collection of streams in use.
    //
    //================================================================================
    static readonly Dictionary<int, Stream> _streams = new Dictionary<int, Stream>(3);

    //================================================================================
    //
    // Open a file.
    //
    //================================================================================
    public static int Open(string filename, FILE_MODE filemode)
    {
        // Stays null for any mode not handled by the switch, so the hash-code call below throws
        // and Open returns 0.
        Stream stream = null;

        try
        {
            switch (filemode)
            {
                //
                // File is to be read.  If it's a compressed file, open it; otherwise,
                // assume it is a plain-text file.
                //
                case FILE_MODE.FILE_READ_MODE:
                    try
                    {
                        // The first GZipStream is a probe: reading one byte throws if the file is
                        // not gzip data. It is then closed and the file reopened, so reading
                        // starts from the first byte again.
                        stream = new GZipStream(new FileStream(filename, FileMode.Open, FileAccess.Read), CompressionMode.Decompress);
                        stream.ReadByte();
                        stream.Close();
                        stream = new GZipStream(new FileStream(filename, FileMode.Open, FileAccess.Read), CompressionMode.Decompress);
                    }
                    catch (Exception)
                    {
                        try
                        {
                            // If the probe failed, the stream may be null or half built; any error
                            // while closing it is ignored before falling back to a plain read-only
                            // FileStream.
                            stream.Close();
                        }
                        catch (Exception) { }
                        stream = new FileStream(filename, FileMode.Open, FileAccess.Read);
                    }
                    break;

                //
                // File is to be written as a plain-text file.
                //
                case FILE_MODE.FILE_WRITE_MODE:
                    stream = new FileStream(filename, FileMode.Create);
                    break;

                //
                // File is to be written as a compressed file.
                //
                case FILE_MODE.FILE_WRITE_ZIPPED_MODE:
                    stream = new GZipStream(new FileStream(filename, FileMode.Create), CompressionMode.Compress);
                    break;
            }

            //
            // Add the file to our list.
            //
            int hFile = stream.GetHashCode();
            // The handle is the stream's hash code. Add throws if another open stream already has
            // that code, and the caller then gets 0 as well.
            _streams.Add(hFile, stream);

            return hFile;
        }
        catch (Exception) { }

        // Zero means failure to the caller; a stream created before the failure is not kept in the
        // table.
        return 0;
    }

    //================================================================================
    //
    // Close a file.
    //
    //================================================================================
    public static void Close(int hFile)
    {
        try
        {
            // An unknown handle throws KeyNotFoundException, which is swallowed, so Close on a bad
            // or already closed handle does nothing.
            _streams[hFile].Close();
            _streams.Remove(hFile);
        }
        catch (Exception) { }
    }

    //================================================================================
    //
    // Read a file.
    //
    //================================================================================
    // ReSharper disable once UnusedMember.Global
    public static unsafe uint Read(int hFile, sbyte* pBuf, uint bufSize)
    {
        int numBytesRead;

        var count = 0;
        Stream stream = null;
        byte[] data = null;

        try
        {
            stream = _streams[hFile];
            var p = pBuf;

            //
            // Read the bytes into a buffer, one buffer at a time.  This is more
            // efficient than reading them a byte at a time.
            //
            data = new byte[256];
            // A bufSize above int.MaxValue becomes negative here, so the loop never runs and 0 is
            // returned.
            var numBytes = (int)bufSize;
            while (numBytes > 0)
            {
                //
                // Read all the bytes for this buffer.
                //
                numBytesRead = stream.Read(data, 0, (256 < numBytes) ? 256 : numBytes);
                // Zero from Stream.Read means end of stream, so fewer than bufSize bytes may be
                // returned. For example, with 600 requested and 300 left in the file, the loop
                // makes reads of 256 and 44, then gets 0 and returns 300.
                if (numBytesRead == 0)
                {
                    break;
                }


                //
                // Copy those bytes to the incoming buffer.
                //
                for (var i = 0; i < numBytesRead; i++)
                {
                    *p = (sbyte)data[i];
                    p++;
                }
                count += numBytesRead;
                numBytes -= numBytesRead;
            }

            return (uint)count;
        }
        catch (Exception) { }

        // An unknown handle or a read error also returns 0, so the caller cannot tell a failure
        // from end of file.
        return 0;
    }

    //================================================================================
    //
    // Write bytes to file.
    //
    //================================================================================
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    // ReSharper disable once UnusedMember.Global
    public static unsafe bool Write(int hFile, sbyte* pBuf, uint bufSize)
    {
        Stream stream = null;
        byte[] data = null;

        try
        {
            stream = _streams[hFile];
            var p = pBuf;

            //
            // Write the bytes from a buffer, one buffer at a time.  This is more
            // efficient than writing them a byte at a time.
            //
            data = new byte[256];
            // Data goes out in chunks of at most 256 bytes; 600 bytes make writes of 256, 256 and
            // 88.
            var numBytes = (int)bufSize;
            while (numBytes > 0)
            {
                //
                // Determine how many bytes go into this buffer.
                //
                var numBytesToWrite = (256 < numBytes) ? 256 : numBytes;

                //
                // Copy those bytes from the incoming buffer.
                //
                for (var i = 0; i < numBytesToWrite; i++)
                {
                    data[i] = (byte)*p;
                    p++;
                }

                //
                // Write this buffer to file.
                //
                stream.Write(data, 0, numBytesToWrite);

                numBytes -= numBytesToWrite;
            }
            return true;
        }
        catch (Exception) { }

        // False also covers a partial write: chunks written before the error stay in the stream.
        return false;
    }
}
