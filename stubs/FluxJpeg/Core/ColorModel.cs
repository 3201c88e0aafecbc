// Stand-in for FluxJpeg (FJ.Core): the colour model of an image, set with an object initializer.
namespace FluxJpeg.Core
{
    public class ColorModel
    {
        public ColorSpace colorspace;
    }
}
