// Stand-in for FluxJpeg (FJ.Core): an image given as planes raster[channel][x, y], one byte per sample.
namespace FluxJpeg.Core
{
    public class Image
    {
        private readonly ColorModel colorModel;
        private readonly byte[][,] raster;

        public Image(ColorModel cm, byte[][,] raster)
        {
            this.colorModel = cm;
            this.raster = raster;
        }

        public ColorModel ColorModel
        {
            get { return colorModel; }
        }

        public byte[][,] Raster
        {
            get { return raster; }
        }

        public int Width
        {
            get { return raster[0].GetLength(0); }
        }

        public int Height
        {
            get { return raster[0].GetLength(1); }
        }

        public int ComponentCount
        {
            get { return raster.Length; }
        }
    }
}
