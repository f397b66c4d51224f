namespace Welsarex.Core.Diagnostics.Loggers
{
    /// <summary>An enumeration representing the special folder locations in 
    /// operating systems that support this functionality.</summary>
    public enum SpecialFolder
    {
        /// <summary>The application documents folder</summary>
        MyDocuments,

        /// <summary>The application data folder</summary>
        LocalAppData
    }
}
