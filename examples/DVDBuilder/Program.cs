/*
 * Builds a DVD project into a folder through a single Build call, with status and progress printed
 * by event handlers. Library.Shutdown runs inside the using block, before the builder is disposed.
 * The exit code is 2 for bad arguments, 1 for a failed build and 0 for success.
 */
using System;
using SolteLin.DVDBuilder;

namespace DVDBuilderExample
{
    // Builds a DVDBuilder project file into an output folder, printing status and progress.
    // usage: DVDBuilder <project file> <output folder>
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.WriteLine("usage: DVDBuilder <project file> <output folder>");
                return 2;
            }

            Library.Initialize();
            Console.WriteLine("License status: {0}", Library.LicenseStatus);

            using (DVDBuilder builder = new DVDBuilder())
            {
                builder.ProjectFile = args[0];
                builder.OutputFolder = args[1];
                // The handlers are attached before Build so that its events are printed.
                builder.OnStatus += (sender, e) => Console.WriteLine("Status: {0}", e.Status);
                builder.OnProgress += (sender, e) => Console.WriteLine("Progress: {0}%", e.Percent);

                // Build returns false on failure, and the details are then read from
                // builder.Error.
                bool built = builder.Build();
                if (!built)
                {
                    ErrorInfo error = builder.Error;
                    Console.WriteLine("Build failed: {0} {1} {2}", error.Facility, error.Code, error.Message);
                }
                else
                {
                    Console.WriteLine("Built {0} into {1}", args[0], args[1]);
                }

                Library.Shutdown();
                return built ? 0 : 1;
            }
        }
    }
}
