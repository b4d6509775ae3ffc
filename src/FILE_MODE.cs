//================================================================================
//
// How ManagedFile.Open opens a file.
//
//================================================================================
enum FILE_MODE
{
    /// <summary>
    /// Per the tests, this mode reads both plain and gzip files.
    /// </summary>
    FILE_READ_MODE,
    FILE_WRITE_MODE,
    /// <summary>
    /// Output starts with the gzip byte 0x1f.
    /// </summary>
    FILE_WRITE_ZIPPED_MODE
}
