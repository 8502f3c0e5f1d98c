// Shared fixture of the Burner tests: the two simulated recorders' disc folders.
// - $SOLTELIN_BURNER_ROOT is set once, when the assembly loads, to a fresh temp folder (deleted on exit);
//   libc setenv is used because Environment.SetEnvironmentVariable does not reach native code on Linux.
// - The drive folders are process-wide, so test parallelization is disabled for the whole assembly
//   (below): no [Collection] attribute is needed.
// - Start a test with Drives.Reset() (both drives: a blank DVD+RW), then Drives.SetMedia(0, "CdR")
//   to load another MediaProfile (or "NoCurrentProfile" for no disc), or Drives.WriteDisc(...) to
//   load a disc that already holds tracks. Drives.Dir(n) is drive n's folder (its SystemPath).
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace SolteLin.Burner.Tests
{
    public static class Drives
    {
        public static readonly string Root = Path.Combine(Path.GetTempPath(), "soltelin-burner-tests-" + Guid.NewGuid().ToString("N"));

        [DllImport("libc")]
        static extern int setenv(string name, string value, int overwrite);

        [ModuleInitializer]
        internal static void Init()
        {
            setenv("SOLTELIN_BURNER_ROOT", Root, 1);
            AppDomain.CurrentDomain.ProcessExit += (s, e) => { try { Directory.Delete(Root, true); } catch (IOException) { } };
        }

        public static string Dir(int drive) => Path.Combine(Root, "drive" + drive);

        public static void Reset()
        {
            for (int i = 0; i < 2; i++)
                if (Directory.Exists(Dir(i))) Directory.Delete(Dir(i), true);
        }

        public static void SetMedia(int drive, string profile)
        {
            Directory.CreateDirectory(Dir(drive));
            File.WriteAllText(Path.Combine(Dir(drive), "media"), profile + "\n");
        }

        // Loads a disc holding the given tracks (numbered from 1, one after another; audio in 2352-byte
        // blocks, data in 2048), its last session left open unless closed.
        public static void WriteDisc(int drive, string profile, bool closed, params (int Session, bool Audio, byte[] Data)[] tracks)
        {
            SetMedia(drive, profile);
            var toc = new StringBuilder($"state {(closed ? 1 : 0)} 0 {(closed ? 0 : 1)}\n");
            int start = 0;
            for (int n = 1; n <= tracks.Length; n++)
            {
                var t = tracks[n - 1];
                int size = t.Audio ? 2352 : 2048, blocks = (t.Data.Length + size - 1) / size;
                toc.Append($"track {t.Session} {n} {(t.Audio ? "audio" : "data")} {start} {blocks} {size} 1\n");
                var data = new byte[blocks * size];
                t.Data.CopyTo(data, 0);
                File.WriteAllBytes(Path.Combine(Dir(drive), $"track{n:00}.bin"), data);
                start += blocks;
            }
            File.WriteAllText(Path.Combine(Dir(drive), "toc"), toc.ToString());
        }
    }
}
