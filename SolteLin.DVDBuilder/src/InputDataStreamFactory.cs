using System.IO;

namespace SolteLin.DVDBuilder
{
    // Creates input streams for the given files.
    public interface InputDataStreamFactory
    {
        /// <summary>
        /// Returns a readable stream for the given file path.
        /// </summary>
        Stream Create(string file);
    }
}
