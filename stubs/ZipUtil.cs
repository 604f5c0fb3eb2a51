// Stand-in for the ZipUtil Unity plugin: extracts with System.IO.Compression, overwriting what is there.
using System.IO.Compression;

public static class ZipUtil
{
    public static void Unzip(string zipFilePath, string location) { ZipFile.ExtractToDirectory(zipFilePath, location, true); }
}
