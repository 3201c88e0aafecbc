// Stand-in for FluxJpeg (FJ.Core)'s JPEG encoder: hands the raster on to the served managed encoder
// BitMiracle.LibJpeg.NET and writes the JPEG file to the output stream.
using System.IO;
using BitMiracle.LibJpeg;

namespace FluxJpeg.Core.Encoder
{
    public class JpegEncoder
    {
        private readonly Image image;
        private readonly int quality;
        private readonly Stream outStream;

        public JpegEncoder(Image image, int quality, Stream outStream)
        {
            this.image = image;
            this.quality = quality;
            this.outStream = outStream;
        }

        /// <summary>
        /// Writes the whole image to the output stream, leaving the stream open at its end.
        /// </summary>
        public void Encode()
        {
            int width = image.Width;
            int height = image.Height;
            int components = image.ComponentCount;
            byte[][,] raster = image.Raster;
            SampleRow[] rows = new SampleRow[height];
            for (int y = 0; y < height; y++)
            {
                byte[] row = new byte[width * components];
                for (int x = 0; x < width; x++)
                {
                    for (int c = 0; c < components; c++)
                    {
                        row[x * components + c] = raster[c][x, y];
                    }
                }
                rows[y] = new SampleRow(row, width, 8, (byte)components);
            }
            using (JpegImage jpeg = new JpegImage(rows, components == 1 ? Colorspace.Grayscale : Colorspace.RGB))
            {
                jpeg.WriteJpeg(outStream, new CompressionParameters { Quality = quality });
            }
        }
    }
}
