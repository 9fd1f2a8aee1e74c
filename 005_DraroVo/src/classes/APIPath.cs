using System.Globalization;

namespace DraroVo.classes.APIPath
{
    /// <summary>A reply of the server's form endpoint: its integer code when the text is one (e.g. "-2"), and the text.</summary>
    public class ZenvariaJsonResult
    {
        public int? Code { get; private set; }
        public string Text { get; private set; }

        public static ZenvariaJsonResult Parse(string reply) => new ZenvariaJsonResult
        {
            Text = reply,
            Code = int.TryParse(reply?.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out int code) ? code : (int?)null,
        };
    }
}
