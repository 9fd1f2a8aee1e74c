/*
 * Holds three double ratios for a ring's top margin, left margin and width.
 */
namespace DraroVo
{
    internal struct RingScale
    {
        public double MarginTopRatio;
        public double MarginLeftRatio;
        public double WidthRatio;
    }
}
