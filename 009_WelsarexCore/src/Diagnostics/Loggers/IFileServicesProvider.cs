namespace Welsarex.Core.Diagnostics.Loggers
{
    using System.IO;

    /// <summary>
    /// An interface describing a service provider for services that can provide access to generalised 
    /// file services.
    /// </summary>
    public interface IFileServicesProvider
    {
        /// <summary>Gets the append file stream.</summary>
        /// <param name="filename">The file name.</param>
        /// <returns>Stream.</returns>
        Stream GetAppendFileStream(string filename);

        /// <summary>Gets the path.</summary>
        /// <param name="rootFolder">The root folder.</param>
        /// <param name="folder">The folder.</param>
        /// <param name="file">The file.</param>
        /// <returns>System.String.</returns>
        string GetPath(SpecialFolder rootFolder, string folder, string file);
    }
}
