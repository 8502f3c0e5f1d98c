/*
 * Runs a fixed sequence against AVBlocks: initialize, print the input's stream details, build an
 * output socket from a named preset, transcode, then shut down. Every return after Initialize
 * calls Library.Shutdown first. Exit code 2 means bad arguments or an unknown preset, 1 a load or
 * transcode failure, and 0 success.
 */
using System;
using SolteLin.AVBlocks;

namespace AVBlocksExample
{
    // Prints the MediaInfo of a file, then transcodes it with a preset, printing progress and status.
    // usage: AVBlocks.clr2 <input file> <output file> [preset, default wav.audiocd]
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("usage: AVBlocks.clr2 <input file> <output file> [preset]");
                return 2;
            }

            Library.Initialize();
            Console.WriteLine("{0}, license status: {1}", Library.Description, Library.LicenseStatus);

            using (MediaInfo info = new MediaInfo())
            {
                info.InputFile = args[0];
                // Load reports failure by returning false, and the details are then read from
                // info.Error.
                if (!info.Load())
                {
                    Console.WriteLine("MediaInfo failed: {0} {1} {2}", info.Error.Facility, info.Error.Code, info.Error.Message);
                    Library.Shutdown();
                    return 1;
                }
                Console.WriteLine("{0}: {1}", args[0], info.StreamType);
                foreach (StreamInfo stream in info.Streams)
                {
                    AudioStreamInfo audio = stream as AudioStreamInfo;
                    // The audio fields are appended only when the stream is an AudioStreamInfo;
                    // other streams get an empty suffix.
                    Console.WriteLine("  {0} {1}, {2:0.###} s{3}", stream.MediaType, stream.StreamType, stream.Duration,
                        audio == null ? "" : string.Format(", {0} Hz, {1} channels, {2} bits", audio.SampleRate, audio.Channels, audio.BitsPerSample));
                }
            }

            // The optional third argument picks the preset, so "AVBlocks.clr2 a.mp3 b.wav" falls
            // back to the WAV audio CD preset.
            string preset = args.Length > 2 ? args[2] : Preset.Audio.AudioCD.WAV;
            // A null result from FromPreset is treated as an unknown preset name.
            MediaSocket output = MediaSocket.FromPreset(preset);
            if (output == null)
            {
                Console.WriteLine("Unknown preset: {0}", preset);
                Library.Shutdown();
                return 2;
            }
            output.File = args[1];

            using (Transcoder transcoder = new Transcoder())
            {
                // the stand-in, like an unlicensed AVBlocks, opens only in demo mode
                transcoder.AllowDemoMode = true;
                transcoder.Inputs.Add(new MediaSocket { File = args[0] });
                transcoder.Outputs.Add(output);
                transcoder.OnProgress += (sender, e) => Console.WriteLine("Progress: {0:0.###} / {1:0.###} s", e.CurrentTime, e.TotalTime);
                transcoder.OnStatus += (sender, e) => Console.WriteLine("Status: {0}", e.Status);

                // Because && short-circuits, Run is skipped when Open fails, and done is false
                // whichever step failed.
                bool done = transcoder.Open() && transcoder.Run();
                if (!done)
                    Console.WriteLine("Transcoding failed: {0} {1} {2}", transcoder.Error.Facility, transcoder.Error.Code, transcoder.Error.Message);
                else
                    Console.WriteLine("Transcoded {0} into {1} ({2})", args[0], args[1], preset);
                // Close is called on both the success and failure paths.
                transcoder.Close();

                // Shutdown happens here, before the transcoder is disposed at the end of the using
                // block.
                Library.Shutdown();
                return done ? 0 : 1;
            }
        }
    }
}
