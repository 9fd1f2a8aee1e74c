// In-memory shapes of the child screens: the rows of the growth list and the album,
// and the chart points of the growth charts (in DraroVo, so that DraroVo.classes sees them without a using).
namespace DraroVo.Models
{
    /// <summary>A row of the growth list: the ChildMeasurement id, the age text and one value.</summary>
    public class ChildGrowthtProp
    {
        public int Id { get; set; }
        public string ChildAge { get; set; }
        public double Value { get; set; }
    }

    /// <summary>A picture of the album: Type is "daily" (Text is then its title and file name) or an event name used as file name.</summary>
    public class ChildEventImage
    {
        public string Text { get; set; }
        public string Type { get; set; }
    }
}

namespace DraroVo
{
    /// <summary>A point of a growth chart: Day is the age in days (0 birth) or -1/-2 for the lower/upper normal limit; X is where it is drawn.</summary>
    public class thisChildGrowth
    {
        public int Day { get; set; }
        public double Value { get; set; }
        public double X { get; set; }
    }

    /// <summary>A point of the weight-for-height chart: Height in cm (X), Value the weight in kg.</summary>
    public class WeightToHeight
    {
        public double Height { get; set; }
        public double Value { get; set; }
    }
}
