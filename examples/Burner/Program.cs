/*
 * Drives the Burner engine in a fixed order. Initialize the engine, then open the device
 * enumerator and recorder 0, print every recorder, then build a layout from the folder and save it
 * as an image. The same layout is written to recorder 0 only if the image succeeded, and one
 * shared error report covers any failed step.
 */
using System;
using SolteLin.Burner;

namespace BurnerExample
{
    // Lists the simulated recorders and their media, then writes a folder to an image file and to
    // the disc in recorder 0.
    // usage: Burner <folder> <image file>
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.WriteLine("usage: Burner <folder> <image file>");
                return 2;
            }

            using (Engine engine = new Engine())
            {
                engine.Initialize();
                // Recorder 0 is opened alongside the enumerator and stays open through the listing
                // loop and the disc write.
                using (DeviceEnumerator devices = engine.CreateDeviceEnumerator())
                using (Device recorder = devices.CreateDevice(0))
                {
                    for (int i = 0; i < devices.Count; i++)
                    {
                        // Each listed device is its own object, disposed at the end of each pass,
                        // so CreateDevice(0) is called again here separately from recorder.
                        using (Device device = devices.CreateDevice(i))
                            Console.WriteLine("Recorder {0}: {1} at {2}, media {3}, {4} blocks free",
                                i, device.Description, device.SystemPath, device.MediaProfile, device.MediaFreeSpace);
                    }

                    using (DataDisc disc = new DataDisc())
                    {
                        disc.IsoVolumeProps.VolumeLabel = "SOLTELIN";
                        disc.OnStatus += (sender, e) => Console.WriteLine("Status: {0}", e.Status);
                        disc.OnFileStatus += (sender, e) => Console.WriteLine("File {0}: {1}", e.FileNumber, e.FileName);

                        // && skips CreateImageFile when the layout cannot be built, and a false
                        // value carries through to the error path below.
                        bool written = disc.SetImageLayoutFromFolder(args[0]) && disc.CreateImageFile(args[1]);
                        if (written)
                            Console.WriteLine("Image {0}: {1} bytes", args[1], disc.ImageSizeInBytes);

                        disc.Device = recorder;
                        // WriteToDisc runs only when both image steps succeeded, and any failure
                        // is then read from disc.Error.
                        written = written && disc.WriteToDisc();
                        if (!written)
                        {
                            ErrorInfo error = disc.Error;
                            // The error code is printed as 8 hexadecimal digits.
                            Console.WriteLine("Failed: {0} {1:X8} {2}", error.Facility, error.Code, error.Message);
                            return 1;
                        }

                        Console.WriteLine("Written to recorder 0: {0} blocks free", recorder.MediaFreeSpace);
                    }
                }

                engine.Shutdown();
            }

            return 0;
        }
    }
}
