/*
 * Stores image bytes under a file name, resolves file paths and resizes image bytes.
 */
namespace Finetuner.Abstractions
{
    public interface ISaveImage
    {
        string GetFilePath(string filename);
        string SavePicture(string filename, byte[] img);
        byte[] ResizeImage(byte[] img);
    }
}
