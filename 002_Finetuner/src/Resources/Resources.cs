/*
 * Loads a resource embedded in the running assembly and returns its full contents as a byte array.
 */
using System.IO;
using System.Reflection;

namespace Finetuner.Resources
{
    public static class Resources
    {
        public static byte[] ReadResource(string resourceName)
        {
            // The name is looked up only in the assembly that contains this method, not in the
            // assembly of the caller.
            Assembly currentAssembly = Assembly.GetExecutingAssembly();
            using (var memoryStream = new MemoryStream())
            {
                using (var resourceStream = currentAssembly.GetManifestResourceStream(resourceName))
                {
                    resourceStream.CopyTo(memoryStream);
                    return memoryStream.ToArray();
                }
            }
        }
    }
}
