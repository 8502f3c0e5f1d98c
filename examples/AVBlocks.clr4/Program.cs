/*
 * Reads stream details from an audio file and transcodes it with the audio CD WAV preset into a
 * file beside the input. With no argument, it first writes a generated tone into the temp folder
 * and uses that file as input. Initialize is paired with a Shutdown in the finally block, so every
 * exit after it shuts the library down, including the early Fail returns and any exceptions.
 */
using System;
using System.IO;
using SolteLin.AVBlocks;

// MediaInfo of a file, then a transcode of it with the "wav.audiocd" preset.
// Usage: AVBlocks.clr4 [input.wav]; without an argument a one-second tone is written to the temp folder first.
class Program
{
    static int Main(string[] args)
    {
        string input = args.Length > 0 ? args[0] : WriteTone(Path.Combine(Path.GetTempPath(), "avblocks-clr4-tone.wav"));
        // The output goes beside the input, for example C:\in\song.wav becomes
        // C:\in\song.audiocd.wav.
        string output = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(input)), Path.GetFileNameWithoutExtension(input) + ".audiocd.wav");

        Library.Initialize();
        try
        {
            using (var info = new MediaInfo())
            {
                info.Inputs[0].File = input;
                if (!info.Open())
                    return Fail("MediaInfo", info.Error);

                Console.WriteLine("{0}: {1}", input, info.Outputs[0].StreamType);
                foreach (MediaPin pin in info.Outputs[0].Pins)
                {
                    // Pins whose StreamInfo is not audio fall back to the generic media-type line.
                    var audio = pin.StreamInfo as AudioStreamInfo;
                    Console.WriteLine(audio != null
                        ? string.Format("  audio {0}, {1} Hz, {2} channels, {3} bits, {4:0.00} s", audio.StreamType, audio.SampleRate, audio.Channels, audio.BitsPerSample, audio.Duration)
                        : string.Format("  {0} {1}, {2:0.00} s", pin.StreamInfo.MediaType, pin.StreamInfo.StreamType, pin.StreamInfo.Duration));
                }
            }

            MediaSocket outputSocket = MediaSocket.FromPreset(Preset.Audio.AudioCD.WAV);
            outputSocket.File = output;

            using (var transcoder = new Transcoder { AllowDemoMode = true })
            {
                transcoder.Inputs.Add(new MediaSocket { File = input });
                transcoder.Outputs.Add(outputSocket);
                transcoder.OnProgress += (s, e) => Console.WriteLine("  {0:0.00} / {1:0.00} s", e.CurrentTime, e.TotalTime);

                if (!transcoder.Open())
                    return Fail("Transcoder.Open", transcoder.Error);
                if (!transcoder.Run())
                    return Fail("Transcoder.Run", transcoder.Error);
                transcoder.Close();
            }

            // FileInfo.Length reports the size of the file the transcoder just wrote.
            Console.WriteLine("written {0} ({1} bytes)", output, new FileInfo(output).Length);
            return 0;
        }
        finally
        {
            Library.Shutdown();
        }
    }

    /// <summary>
    /// Writes to standard error and returns exit code 1, so callers can end a step with "return
    /// Fail(...)".
    /// </summary>
    static int Fail(string step, ErrorInfo error)
    {
        Console.Error.WriteLine("{0} failed: {1} ({2}, {3}) {4}", step, error.Message, error.Facility, error.Code, error.Hint);
        return 1;
    }

    // 1 s of a 440 Hz tone: PCM WAV, 8000 Hz, mono, 16 bits
    static string WriteTone(string path)
    {
        // File.Create overwrites any existing file, and BinaryWriter writes little-endian values,
        // as WAV expects.
        using (var w = new BinaryWriter(File.Create(path)))
        {
            // The RIFF size counts everything after this field: 4 bytes of "WAVE", 24 of fmt chunk
            // and 8 of data header (36), plus 16000 data bytes (8000 samples × 2 bytes).
            w.Write("RIFF"u8); w.Write(36 + 16000); w.Write("WAVE"u8);
            // fmt chunk: 16 bytes long, format 1 (PCM), 1 channel, 8000 Hz, and a byte rate of
            // 8000 × 1 × 2 = 16000.
            w.Write("fmt "u8); w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(16000);
            // Block align is 2 bytes per frame (1 channel × 16 bits), followed by 16 bits per
            // sample.
            w.Write((short)2); w.Write((short)16);
            w.Write("data"u8); w.Write(16000);
            // An amplitude of 8000 fits in a short; sample i is 8000·sin(2π·440·i/8000), so i = 0
            // gives 0.
            for (int i = 0; i < 8000; i++)
                w.Write((short)(8000 * Math.Sin(2 * Math.PI * 440 * i / 8000)));
        }
        return path;
    }
}
