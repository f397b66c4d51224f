/*
 * Fetches a zipped user manual for the current app version and language, unpacks it into a folder
 * under the platform root directory, and reports where the unpacked manual and its landing page
 * lie. DownloadAndSetupTheUserManual downloads only when no archive is on disk. It then clears the
 * extraction folder, extracts, and deletes the archive. The extraction folder is the root, the
 * base folder name and the app version with its dots removed; the manual folder inside it adds the
 * version with hyphens and the language code with region. A manual counts as present once its
 * landing page file exists.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Threading.Tasks;
using Finetuner.Abstractions;
using Finetuner.Helpers;
using Finetuner.Repositories.UserManualRepository;
using Finetuner.Resource;
using Finetuner.Services.AssemblyService;
using Welsarex.Core;
using Xamarin.Forms;

namespace Finetuner.Services.UserManual
{
    public class UserManualManagementService : Service, IUserManualManagementService
    {
        private readonly IUserManualRepository userManualRepository;
        
        private readonly IAssemblyManagementService assemblyManagementService;

        public UserManualManagementService(IUserManualRepository userManualRepository,
            IAssemblyManagementService assemblyManagementService)
        {
            this.userManualRepository = userManualRepository;
            this.assemblyManagementService = assemblyManagementService;
        }

        public async Task DownloadAndSetupTheUserManual()
        {
            var fullPathToStoreZip = GetPathToUserManualArchive();
            var pathToExtractTheZip = GetUserManualsBaseDirectory();
            
            // An archive already on disk, such as one kept after a failed extraction, is reused
            // instead of being downloaded again.
            if (!File.Exists(fullPathToStoreZip))
            {
                await DownloadAndStoreTheZip(fullPathToStoreZip);
            }
           
            var userManualsFolderPath = new DirectoryInfo(pathToExtractTheZip);
            // When this version's folder does not exist yet but the base folder does, the base
            // folder is emptied, which removes manuals unpacked for other app versions. Example:
            // with version 2.1.0 the folder is named 210; if only 200 exists under the base
            // folder, 200 is deleted before 210 is created.
            if (userManualsFolderPath.Parent != null)
            {
                if (Directory.Exists(userManualsFolderPath.Parent.FullName) && !Directory.Exists(pathToExtractTheZip))
                {
                    ClearFolder(userManualsFolderPath.Parent);
                }
            }
                
            CheckCreateDirectoryOnPath(pathToExtractTheZip);
            // Files left by an earlier extraction that failed midway are cleared, so extracting
            // again does not fail on them.
            ClearFolder(new DirectoryInfo(pathToExtractTheZip));
            
            ExtractTheUserManualArchive(fullPathToStoreZip, pathToExtractTheZip);
            
            // The archive is deleted only after a successful extraction. If extraction fails, the
            // archive stays for the next try, unless the archive itself cannot be read.
            File.Delete(fullPathToStoreZip);
        }
        
        public string GetPathToUserManual()
        {
            var baseDirectoryForUserManual = Path.Combine(GetUserManualsBaseDirectory());
            // Example: version 2.1.0 becomes 2-1-0, giving a folder name that starts with
            // audiokey_2-1-0_usermanual_ and ends with the language code, inside the extraction
            // folder named 210.
            var appVersion = assemblyManagementService.GetAppVersion().Replace(".", "-");
            var usermanualBaseUrl = Path.Combine(baseDirectoryForUserManual, $"audiokey_{appVersion}_usermanual_{SettingsHelper.GetLanguageCodeWithSupportedRegion()}");
            return usermanualBaseUrl;
        }
        
        public string GetPathToUserManualLandingPage()
        {
            var baseDirectoryForUserManual = Path.Combine(GetPathToUserManual(),StringConstants.UserManualLandingPageName);
            return baseDirectoryForUserManual;
        }

        public bool IsUserManualForLanguagePresent()
        {
            return File.Exists(GetPathToUserManualLandingPage());
        }
        
        /// <summary>
        /// Deletes every file and, recursively, every subfolder, but keeps the folder itself; the
        /// first failure stops the clearing and reaches the caller.
        /// </summary>
        static void ClearFolder(DirectoryInfo folder)
        {
            try
            {
                foreach (FileInfo file in folder.EnumerateFiles())
                {
                    file.Delete();
                }
                foreach (DirectoryInfo subfolder in folder.EnumerateDirectories())
                {
                    subfolder.Delete(true);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// An InvalidDataException means the archive cannot be read, so it is deleted; the next
        /// setup then finds no archive and downloads a new one. Other failures keep the archive for
        /// a retry.
        /// </summary>
        static void ExtractTheUserManualArchive(string fullPathToStoreZip, string pathToExtractTheZip)
        {
            try
            {
                ZipFile.ExtractToDirectory(fullPathToStoreZip, pathToExtractTheZip);
            }
            catch (InvalidDataException)
            {
                File.Delete(fullPathToStoreZip);
                throw;
            }
            catch (Exception)
            {
                throw;
            }
        }

        static string GetPathToUserManualArchive()
        {
            var rootDirectory = DependencyService.Get<IFileSystem>().GetPathToPlatformSpecificRootDirectory();
            var userManuallZipFileName = StringConstants.UserManualZipFileName;
            // The archive name is URL-encoded before use as a file name. The archive lies directly
            // in the root directory, outside the base folder, so emptying the base folder leaves
            // it in place.
            var userManuallZipSafeFileName = WebUtility.UrlEncode(userManuallZipFileName);

            var fullPathToStoreZip = Path.Combine(rootDirectory,
                userManuallZipSafeFileName ?? throw new InvalidOperationException());
            return fullPathToStoreZip;
        }

        static void CheckCreateDirectoryOnPath(string pathToExtractTheZip)
        {
            try
            {
                if (!Directory.Exists(pathToExtractTheZip))
                    Directory.CreateDirectory(pathToExtractTheZip);
            }
            catch (Exception)
            {
                throw;
            }
        }

        async Task DownloadAndStoreTheZip(string fullPathToStoreZip)
        {
            var appVersion = assemblyManagementService.GetAppVersion().Replace(".", "-");
            var bytes = await userManualRepository.GetUserManual(SettingsHelper.GetLanguageCodeWithSupportedRegion(), appVersion, "");

            // A null download throws before any file is written, so the next setup tries to
            // download again.
            if (bytes == null)
                throw new ArgumentException("The download of the zip failed");

            try
            {
                File.WriteAllBytes(fullPathToStoreZip, bytes);
            }
            catch (Exception)
            {
                throw;
            }
        }

        string GetUserManualsBaseDirectory()
        {
            var rootDirectory = DependencyService.Get<IFileSystem>().GetPathToPlatformSpecificRootDirectory();
            var appVersion = assemblyManagementService.GetAppVersion().Replace(".", ""); //remove dots
            var usermanualsBaseDirectoryName = StringConstants.UserManualBaseFolderName ?? "";

            var extractionDirectoryPath = Path.Combine(rootDirectory, usermanualsBaseDirectoryName, appVersion);
            return extractionDirectoryPath;
        }
    }
}
