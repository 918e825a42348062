namespace BookStore.Processors
{
    /// <summary>
    /// The front item's opacity, rotation and scale factors, as ShowImgsPage.xaml sets them; the
    /// carousel takes them but shows its items unchanged.
    /// </summary>
    public class BaseCarouselFrontViewProcessor
    {
        public double OpacityFactor { get; set; }
        public double RotationFactor { get; set; }
        public double ScaleFactor { get; set; }
    }

    /// <summary>
    /// The same factors for the items behind the front one.
    /// </summary>
    public class BaseCarouselBackViewProcessor
    {
        public double OpacityFactor { get; set; }
        public double RotationFactor { get; set; }
        public double ScaleFactor { get; set; }
    }
}
