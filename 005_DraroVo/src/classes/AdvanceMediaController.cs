/*
 * Subclasses Android's MediaController with just a constructor passing the context to the base.
 */
using Android.Content;
using Android.Widget;

namespace DraroVo.classes
{
    public class AdvanceMediaController : MediaController
    {
        public AdvanceMediaController(Context context) : base(context) { }
    }
}
