/*
 * The holder of a chat row of AnswerListAdapter, kept in the row's Tag: the row's
 * four pictures and the image loads running into them, which the adapter cancels (by ref) when it
 * binds the row again.
 */
using Android.Widget;
using FFImageLoading.Work;

namespace DraroVo.classes
{
    public class AnswerRowHolder : Java.Lang.Object
    {
        public ImageView ImgMyPhoto, ImgTheirPhoto, ImgReply, ImgInside;
        public IScheduledWork jobMyPhoto, jobTheirPhoto, jobReply, jobInside;
    }
}
