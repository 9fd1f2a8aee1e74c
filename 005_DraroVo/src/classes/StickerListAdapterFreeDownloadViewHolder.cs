/*
 * Holds the six image cells of one inflated sticker row, and is stored in the row view's Tag so a
 * recycled row skips the FindViewById lookups.
 */
using Android.Widget;

namespace DraroVo.classes
{
    class StickerListAdapterFreeDownloadViewHolder : Java.Lang.Object
    {
        public ImageView imageview1 { get; set; }
        public ImageView imageview2 { get; set; }
        public ImageView imageview3 { get; set; }
        public ImageView imageview4 { get; set; }
        public ImageView imageview5 { get; set; }
        public ImageView imageview6 { get; set; }
    }
}
