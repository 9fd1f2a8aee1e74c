/*
 * Holds the six sticker image views of one adapter row; deriving from Java.Lang.Object lets it be
 * stored in a view's Tag for reuse.
 */
using System;

using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;

using Java.IO;
using Java.Lang;

using DraroVo.Models;

namespace DraroVo.classes
{
    class StickerListAdapterViewHolder : Java.Lang.Object
    {
        public ImageView imageview1 { get; set; }
        public ImageView imageview2 { get; set; }
        public ImageView imageview3 { get; set; }
        public ImageView imageview4 { get; set; }
        public ImageView imageview5 { get; set; }
        public ImageView imageview6 { get; set; }
    }
}
