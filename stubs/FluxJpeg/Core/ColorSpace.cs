// Stand-in for FluxJpeg (FJ.Core): the colour space of a raster. Only RGB is used by the callers.
namespace FluxJpeg.Core
{
    public enum ColorSpace
    {
        RGB
    }
}
