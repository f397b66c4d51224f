/*
 * Reads a file's contents as text, given a file name and a root directory; it also supplies the
 * platform's root directory path.
 */
namespace Finetuner.Abstractions
{
	public interface IFileSystem
	{
		string GetPathToPlatformSpecificRootDirectory();
		string ReadDataFromFileOnPath(string fileName, string pathToRootDirectoryOfFile);
	}
}
