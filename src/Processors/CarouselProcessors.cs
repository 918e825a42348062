namespace BookStore.Processors
{
    /// <summary>
    /// How the carousel draws the item in front: its opacity, rotation and scale factors.
    /// </summary>
    public class BaseCarouselFrontViewProcessor
    {
        public double OpacityFactor { get; set; }
        public double RotationFactor { get; set; }
        public double ScaleFactor { get; set; }
    }

    /// <summary>
    /// How the carousel draws the items behind the front one.
    /// </summary>
    public class BaseCarouselBackViewProcessor
    {
        public double OpacityFactor { get; set; }
        public double RotationFactor { get; set; }
        public double ScaleFactor { get; set; }
    }
}
