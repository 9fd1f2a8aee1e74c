/*
 * Implements the Android seek bar change listener with empty handlers, so progress changes and
 * touch start or stop events are received and ignored.
 */
using Android.Widget;

namespace DraroVo.classes
{
    public class SeekBarListener : Java.Lang.Object, SeekBar.IOnSeekBarChangeListener
    {

        public void OnProgressChanged(SeekBar seekBar, int progress, bool fromUser)
        {
        }

        public void OnStartTrackingTouch(SeekBar seekBar)
        {
        }

        public void OnStopTrackingTouch(SeekBar seekBar)
        {
        }
    }
}
