/*
 * Checks that the subpicture encoder reads a tiny 24-bit bitmap and writes its size, the image
 * mask colors and the raw pixels to the output, and that a file that is not an image fails with a
 * read error. The bitmap is built in memory so its exact pixel bytes can be compared with the tail
 * of the output.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace SolteLin.DVDBuilder.Tests
{
    public class SubpictureEncoderTests
    {
        // a 24-bit BMP, 4 x 2 pixels
        static byte[] Bmp(byte[] pixels)
        {
            MemoryStream bmp = new MemoryStream();
            BinaryWriter w = new BinaryWriter(bmp);
            // File header: signature, total size (54 + 24 = 78 here), a reserved zero and the
            // pixel offset 54, the 14-byte file header plus the 40-byte info header.
            w.Write(Encoding.ASCII.GetBytes("BM")); w.Write(54 + pixels.Length); w.Write(0); w.Write(54);
            // Info header: its size 40, width 4, height 2, one plane and 24 bits per pixel; the 24
            // zero bytes after it set the six remaining fields to zero, meaning no compression.
            w.Write(40); w.Write(4); w.Write(2); w.Write((short)1); w.Write((short)24);
            w.Write(new byte[24]);
            // 4 x 2 pixels at 3 bytes each are 24 bytes, and a 12-byte row needs no padding to a
            // multiple of four.
            w.Write(pixels);
            return bmp.ToArray();
        }

        [Fact]
        public void Encode_WritesImageAndMaskColors()
        {
            using (TempFolder t = new TempFolder())
            using (SubpictureEncoder encoder = new SubpictureEncoder())
            {
                // Pixel bytes 1 to 24 all differ, so any reordering would show in the final
                // comparison.
                byte[] pixels = Enumerable.Range(1, 24).Select(i => (byte)i).ToArray();
                string input = t.File("in.bmp");
                File.WriteAllBytes(input, Bmp(pixels));
                encoder.SetImageMaskColor(SubpictureEncoderImageMaskColor.Pattern, Color.FromArgb(255, 0x12, 0x34, 0x56));
                encoder.SetImageMaskColor(SubpictureEncoderImageMaskColor.Emphasis2, Color.FromArgb(128, 1, 2, 3));

                Assert.True(encoder.Encode(input, t.File("out.sub")));
                Assert.Equal(Color.FromArgb(255, 0x12, 0x34, 0x56).ToArgb(), encoder.GetImageMaskColor(SubpictureEncoderImageMaskColor.Pattern).ToArgb());
                Assert.Equal(Color.FromArgb(128, 1, 2, 3).ToArgb(), encoder.GetImageMaskColor(SubpictureEncoderImageMaskColor.Emphasis2).ToArgb());
                byte[] output = File.ReadAllBytes(t.File("out.sub"));
                string text = Encoding.ASCII.GetString(output);
                Assert.Contains("width 4\nheight 2\n", text);
                // Colors are written as eight hex digits, alpha first: 255, 0x12, 0x34, 0x56
                // becomes FF123456, and alpha 128 with 1, 2, 3 becomes 80010203.
                Assert.Contains("FF123456", text);
                Assert.Contains("80010203", text);
                Assert.Equal(pixels, output.Skip(output.Length - 24));

                File.WriteAllText(input, "not an image");
                // Overwriting the same input with plain text makes the next Encode fail, with the
                // error left on the encoder.
                Assert.False(encoder.Encode(input, t.File("out2.sub")));
                Assert.Equal(ErrorFacility.SubpictureEncoder, encoder.Error.Facility);
                Assert.Equal((int)SubpictureEncoderError.ReadImageError, encoder.Error.Code);
            }
        }
    }
}
