/*
 * Exercises the DVD builder end to end against real files in a per-test temporary folder. Each
 * test writes small text inputs and an XML project naming them, given as a file on disk, as UTF-8
 * bytes in memory, or with inputs served by a stream factory. It then runs Build and reads back
 * the VOB and IFO files under the output's VIDEO_TS folder. Event handlers collect status,
 * progress and continue callbacks to check their order, and the error tests check the facility,
 * code and message the builder leaves after a failed Build. TempFolder is also used by the
 * subpicture and recorder tests for the same setup and cleanup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace SolteLin.DVDBuilder.Tests
{
    // A fresh folder under the temp folder, deleted afterwards.
    public sealed class TempFolder : IDisposable
    {
        /// <summary>
        /// Path hides System.IO.Path inside this class, which is why every call here names
        /// System.IO.Path in full; the random file name keeps folders of tests running in parallel
        /// apart.
        /// </summary>
        public readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "dvdb_" + System.IO.Path.GetRandomFileName());

        public TempFolder() { Directory.CreateDirectory(Path); }

        /// <summary>
        /// Returns the full path of name inside the folder and writes content only when it is not
        /// null, so a call without content just names a path, used for folders and outputs created
        /// later. Names may hold forward slashes, as in "sub/b.mpg".
        /// </summary>
        public string File(string name, string content = null)
        {
            string file = System.IO.Path.Combine(Path, name);
            if (content != null)
                System.IO.File.WriteAllText(file, content);
            return file;
        }

        /// <summary>
        /// Deletes recursively, removing everything the test and the code under test wrote there.
        /// </summary>
        public void Dispose() { Directory.Delete(Path, true); }
    }

    public class DVDBuilderTests
    {
        /// <summary>
        /// Builds a project with one titleset holding one title per file, in argument order; the
        /// names go into the File attribute as written and are resolved by the builder, not here.
        /// </summary>
        static string ProjectXml(params string[] files)
        {
            StringBuilder xml = new StringBuilder("<dvd><titleset>");
            foreach (string file in files)
                xml.AppendFormat("<title><videoObject File=\"{0}\" /></title>", file);
            return xml.Append("</titleset></dvd>").ToString();
        }

        /// <summary>
        /// Reads the VOB of title n as text; the two-digit format turns n = 2 into VTS_02_1.VOB,
        /// and the tests expect title n to carry the n-th input of the project.
        /// </summary>
        static string Vob(string output, int n)
        {
            return File.ReadAllText(Path.Combine(output, "VIDEO_TS", string.Format("VTS_{0:00}_1.VOB", n)));
        }

        [Fact]
        public void Licence_NeverLicensed()
        {
            // Any key is rejected: SetLicense returns the demo flag and LicenseStatus stays on it
            // afterwards.
            Assert.Equal(LicenseStatusFlags.DemoBuild, Library.SetLicense("any key"));
            Assert.Equal(LicenseStatusFlags.DemoBuild, Library.LicenseStatus);
            Assert.False(Library.IsLicensed("DVDBuilder", "any"));
        }

        [Fact]
        public void Build_FromProjectFile()
        {
            using (TempFolder t = new TempFolder())
            using (DVDBuilder builder = new DVDBuilder())
            {
                t.File("a.mpg", "first input");
                // t.File only supplies the path here; the folder has to exist before the file
                // inside it is written.
                Directory.CreateDirectory(t.File("sub"));
                t.File("sub/b.mpg", "second input");
                // The input names are relative and the inputs lie beside the project file, so the
                // builder is expected to resolve them against the project's folder.
                string project = t.File("project.xml", ProjectXml("a.mpg", "sub/b.mpg"));
                // The output folder is not created beforehand, so Build is expected to create it
                // along with its VIDEO_TS folder.
                string output = t.File("out");
                List<DVDBuilderStatus> status = new List<DVDBuilderStatus>();
                List<int> progress = new List<int>();
                int continues = 0;
                builder.OnStatus += (s, e) => status.Add(e.Status);
                builder.OnProgress += (s, e) => progress.Add(e.Percent);
                builder.OnContinue += (s, e) => continues++;

                builder.ProjectFile = project;
                builder.OutputFolder = output;
                Assert.Equal(project, builder.ProjectFile);
                Assert.Equal(output, builder.OutputFolder);
                Assert.True(builder.Build());

                // Exactly two status changes are expected, VOB writing before IFO writing.
                Assert.Equal(new[] { DVDBuilderStatus.WritingVOB, DVDBuilderStatus.WritingIFO }, status);
                Assert.Equal(100, progress[progress.Count - 1]);
                // OrderBy is stable, so this holds only when the percentages never go down.
                Assert.Equal(progress, progress.OrderBy(p => p));
                Assert.True(continues > 0);
                Assert.Equal("first input", Vob(output, 1));
                Assert.Equal("second input", Vob(output, 2));
                // The IFO is expected to name each input as it is spelled in the project.
                string listing = File.ReadAllText(Path.Combine(output, "VIDEO_TS", "VIDEO_TS.IFO"));
                Assert.Contains("a.mpg", listing);
                Assert.Contains("sub/b.mpg", listing);
            }
        }

        [Fact]
        public void Build_FromProjectInMemory()
        {
            using (TempFolder t = new TempFolder())
            using (DVDBuilder builder = new DVDBuilder())
            {
                // With the project passed as bytes there is no project folder, so the input is
                // given relative to the working directory, which the builder is then expected to
                // use.
                string input = Path.GetRelativePath(Directory.GetCurrentDirectory(), t.File("m.mpg", "in memory"));
                builder.Project = Encoding.UTF8.GetBytes(ProjectXml(input));
                builder.OutputFolder = t.Path;

                Assert.True(builder.Build());
                Assert.Equal("in memory", Vob(t.Path, 1));
            }
        }

        class Factory : InputDataStreamFactory
        {
            public readonly List<string> Names = new List<string>();
            public readonly List<MemoryStream> Streams = new List<MemoryStream>();

            public Stream Create(string file)
            {
                Names.Add(file);
                MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes("data of " + file));
                // The stream is handed over already advanced by three bytes, yet the VOB checks
                // expect the whole text, so the builder must not rely on the current position.
                stream.Position = 3;
                Streams.Add(stream);
                return stream;
            }
        }

        [Fact]
        public void Build_InputsFromStreamFactory()
        {
            using (TempFolder t = new TempFolder())
            using (DVDBuilder builder = new DVDBuilder())
            {
                Factory factory = new Factory();
                builder.InputDataStreamFactory = factory;
                builder.ProjectFile = t.File("p.xml", ProjectXml("not/on/disk.mpg", "x.mpg"));
                builder.OutputFolder = t.Path;

                Assert.True(builder.Build());
                // The factory is asked once per input, in project order, with the name as written,
                // and the file need not exist on disk.
                Assert.Equal(new[] { "not/on/disk.mpg", "x.mpg" }, factory.Names);
                Assert.Equal("data of not/on/disk.mpg", Vob(t.Path, 1));
                Assert.Equal("data of x.mpg", Vob(t.Path, 2));
                // The builder is expected to close every stream the factory returned once it is
                // done with it.
                Assert.All(factory.Streams, s => Assert.False(s.CanRead)); // disposed

                // Without a factory the builder reads from disk, where not/on/disk.mpg is absent,
                // so the same project now fails.
                builder.InputDataStreamFactory = null;
                Assert.False(builder.Build());
                Assert.Equal((int)DVDBuilderError.VobFileMissing, builder.Error.Code);
            }
        }

        [Fact]
        public void Build_ContinueFalse_Interrupts()
        {
            using (TempFolder t = new TempFolder())
            using (DVDBuilder builder = new DVDBuilder())
            {
                t.File("a.mpg", "input");
                builder.ProjectFile = t.File("p.xml", ProjectXml("a.mpg"));
                builder.OutputFolder = t.Path;
                // Refusing to continue at the first callback makes Build fail with the interrupted
                // code and a message saying so.
                builder.OnContinue += (s, e) => e.Continue = false;

                Assert.False(builder.Build());
                Assert.Equal(ErrorFacility.DVDBuilder, builder.Error.Facility);
                Assert.Equal((int)DVDBuilderError.Interrupted, builder.Error.Code);
                Assert.Contains("interrupted", builder.Error.Message);
            }
        }

        [Fact]
        public void Build_Errors()
        {
            using (TempFolder t = new TempFolder())
            using (DVDBuilder builder = new DVDBuilder())
            {
                builder.OutputFolder = t.Path;
                // Neither a project file nor project bytes are set.
                Assert.False(builder.Build());
                Assert.Equal((int)DVDBuilderError.NoProject, builder.Error.Code);
                Assert.Equal(ErrorFacility.DVDBuilder, builder.Error.Facility);

                builder.ProjectFile = t.File("p.xml", ProjectXml("missing.mpg"));
                Assert.False(builder.Build());
                Assert.Equal((int)DVDBuilderError.VobFileMissing, builder.Error.Code);
                // The message names the input that could not be found.
                Assert.Contains("missing.mpg", builder.Error.Message);

                // Creating the input first means the next failure can only come from the null
                // output folder, reported as an internal error.
                t.File("missing.mpg", "now here");
                builder.OutputFolder = null;
                Assert.False(builder.Build());
                Assert.Equal((int)DVDBuilderError.InternalError, builder.Error.Code);
                Assert.Contains("output folder", builder.Error.Message);
            }
        }
    }
}
