/*
 * Tests file extensions on path strings. ReadAllBytes returns the whole of a 20000-byte file, but
 * null for a two-byte file, a deleted file and an empty path. OpenAppend adds its bytes after
 * those that OpenCreate wrote.
 */
using System.IO;
using System.Linq;
using Xunit;

public class FileExtensionsTests
{
    [Fact]
    public void ReadAllBytesReturnsWholeFileOrNull()
    {
        string path = Path.GetTempFileName();
        // The cast keeps only the low byte, so the values wrap every 256.
        byte[] content = Enumerable.Range(0, 20000).Select(i => (byte)i).ToArray();
        File.WriteAllBytes(path, content);
        Assert.Equal(content, path.ReadAllBytes());
        File.WriteAllBytes(path, new byte[] { 1, 2 });
        Assert.Null(path.ReadAllBytes());
        File.Delete(path);
        Assert.Null(path.ReadAllBytes());
        Assert.Null("".ReadAllBytes());
    }

    [Fact]
    public void OpenAppendAddsToWhatOpenCreateWrote()
    {
        string path = Path.GetTempFileName();
        using (FileStream stream = path.OpenCreate())
        {
            stream.Write(new byte[] { 1, 2, 3 }, 0, 3);
        }
        using (FileStream stream = path.OpenAppend())
        {
            stream.Write(new byte[] { 4, 5 }, 0, 2);
        }
        Assert.Equal(new byte[] { 1, 2, 3, 4, 5 }, path.ReadAllBytes());
        File.Delete(path);
    }
}
