/*
 * Shows stickers in a list whose rows each hold up to four stickers, reading each sticker's PNG
 * from the app's stickers folder and caching the bitmaps by row. GetView fills the bitmap cache in
 * row order before it binds a row, then shows, tags and sizes each image slot. Imageview_Click
 * shares the preclickedid and imgPreClicked fields with GetView: a tap enlarges the tapped sticker
 * and dims the rest, and a second tap on the selected sticker hands it to the host screen. Because
 * GetView reads preclickedid on every bind, the selection styling is reapplied when rows are
 * recycled.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using DraroVo.Models;
using System.Collections.Generic;
using System.Linq;
using Java.Lang;

namespace DraroVo.classes
{
    /// <summary>
    /// Adapter over rows of stickers: a position is an index into StickerList, and Count is the
    /// number of rows, not the number of stickers.
    /// </summary>
    internal class StickerLoaderUsedLocalAdapter : BaseAdapter
    {
        /// <summary>
        /// Bitmap cache indexed by row: entry i holds the decoded images of StickerList[i] in the
        /// same order. GetView only appends to it, in row order, so it only grows until Dispose
        /// clears it.
        /// </summary>
        public List<Bitmap[]> BitmapList { get; }
        List<Sticker[]> StickerList;
        Context context;
        GeneralMethods GM = new GeneralMethods();
        /// <summary>
        /// Id of the selected sticker, -1 until the first tap. While it stays negative, GetView
        /// leaves each slot's size and alpha as the layout or an earlier bind set them.
        /// </summary>
        int preclickedid = -1;
        string folder = "";
        /// <summary>
        /// The image view tapped last, kept so it can be shrunk and dimmed again when another
        /// sticker is chosen.
        /// </summary>
        ImageView imgPreClicked;
        DialogStickers dialogstickers;
        /// <summary>
        /// Raised on a second tap of the selected sticker when the host is an AnswerVoiceActivity,
        /// with the id, category and name read from the database.
        /// </summary>
        public delegate void AddSticker(int id, string CategoryId, string StickerName);
        public event AddSticker SelectSticker;

        Database db = new Database();
        /// <summary>
        /// Root of the on-disk sticker store; each PNG path is this root, then CategoryId, a slash,
        /// Name and ".png".
        /// </summary>
        string LocalFolderPath = Application.Context.FilesDir.AbsolutePath + "/stickers/";
        /// <summary>
        /// Keeps the caller's list reference and loads no bitmaps; GetView decodes each row the
        /// first time it is needed.
        /// </summary>
        public StickerLoaderUsedLocalAdapter(Context context, List<Sticker[]> StickerList)
        {
            this.StickerList = StickerList;
            this.context = context;
            this.dialogstickers = dialogstickers;
            BitmapList = new List<Bitmap[]>();
        }
        /// <summary>
        /// Returns the row index itself as the item, so callers get a position and not a sticker.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return position;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// Binds one row: reuses the holder from a recycled view or inflates a new row, makes sure
        /// the bitmap cache reaches this row, then fills the four slots.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView;
            StickerUsedListAdapterViewHolder holder = null;

            if (view != null)
                holder = view.Tag as StickerUsedListAdapterViewHolder;

            // A new row looks up its four image views once and keeps them in the holder stored in
            // view.Tag, so recycled rows skip FindViewById.
            if (holder == null)
            {
                holder = new StickerUsedListAdapterViewHolder();

                var inflater = context.GetSystemService(Context.LayoutInflaterService).JavaCast<LayoutInflater>();
                view = inflater.Inflate(Resource.Layout.StickerFolderList, parent, false);
                holder.imageview1 = view.FindViewById<ImageView>(Resource.Id.ivStickerLoader1);
                holder.imageview2 = view.FindViewById<ImageView>(Resource.Id.ivStickerLoader2);
                holder.imageview3 = view.FindViewById<ImageView>(Resource.Id.ivStickerLoader3);
                holder.imageview4 = view.FindViewById<ImageView>(Resource.Id.ivStickerLoader4);
                // Removing the handler before adding it keeps exactly one Imageview_Click
                // subscription per view.
                holder.imageview1.Click -= Imageview_Click;
                holder.imageview1.Click += Imageview_Click;
                holder.imageview2.Click -= Imageview_Click;
                holder.imageview2.Click += Imageview_Click;
                holder.imageview3.Click -= Imageview_Click;
                holder.imageview3.Click += Imageview_Click;
                holder.imageview4.Click -= Imageview_Click;
                holder.imageview4.Click += Imageview_Click;

                view.Tag = holder;
            }


            // Rows can be requested out of order, so any earlier rows missing from the cache are
            // decoded first and the BitmapList index always equals the row index. Example: the
            // cache holds 2 rows and row 5 is bound, so rows 2, 3 and 4 are loaded here and row 5
            // below.
            while (BitmapList.Count() < position)
            {
                BitmapList.Add(LoadRowBitmaps(BitmapList.Count()));
            }
            // Only a row that is the next one missing gets decoded; rows already cached are
            // reused, so each file is read once per adapter. Rows of one to four stickers take an
            // explicit branch.
            if (BitmapList.Count() == position)
            {
                if (StickerList[position].Count() == 4)
                {

                    BitmapList.Add(new Bitmap[] { GM.GetImageBitmapFromPathForSticker(LocalFolderPath + StickerList[position][0].CategoryId + "/" + StickerList[position][0].Name + ".png"), 
                        GM.GetImageBitmapFromPathForSticker(LocalFolderPath + StickerList[position][1].CategoryId + "/" + StickerList[position][1].Name + ".png"), 
                        GM.GetImageBitmapFromPathForSticker(LocalFolderPath + StickerList[position][2].CategoryId + "/" + StickerList[position][2].Name + ".png"), 
                        GM.GetImageBitmapFromPathForSticker(LocalFolderPath + StickerList[position][3].CategoryId + "/" + StickerList[position][3].Name + ".png")});
                }
                if (StickerList[position].Count() == 3)
                {
                    BitmapList.Add(new Bitmap[] { GM.GetImageBitmapFromPathForSticker(LocalFolderPath + StickerList[position][0].CategoryId + "/" + StickerList[position][0].Name + ".png"), 
                        GM.GetImageBitmapFromPathForSticker(LocalFolderPath + StickerList[position][1].CategoryId + "/" + StickerList[position][1].Name + ".png"), 
                        GM.GetImageBitmapFromPathForSticker(LocalFolderPath + StickerList[position][2].CategoryId + "/" + StickerList[position][2].Name + ".png")});
                }
                if (StickerList[position].Count() == 2)
                {
                    BitmapList.Add(new Bitmap[] { GM.GetImageBitmapFromPathForSticker(LocalFolderPath + StickerList[position][0].CategoryId + "/" + StickerList[position][0].Name + ".png"), 
                        GM.GetImageBitmapFromPathForSticker(LocalFolderPath + StickerList[position][1].CategoryId + "/" + StickerList[position][1].Name + ".png")});
                }
                if (StickerList[position].Count() == 1)
                {
                    BitmapList.Add(new Bitmap[] { GM.GetImageBitmapFromPathForSticker(LocalFolderPath + StickerList[position][0].CategoryId + "/" + StickerList[position][0].Name + ".png") });
                }
                // The row is still missing only if it has zero or more than four stickers;
                // LoadRowBitmaps decodes however many there are, and an empty row gives an empty
                // array.
                if (BitmapList.Count() == position)
                {
                    BitmapList.Add(LoadRowBitmaps(position));
                }
            }
            // A slot is shown only if the row has a sticker for it; the sticker id goes into Tag
            // so Imageview_Click can read it back.
            if (StickerList[position].Count() > 0)
            {
                holder.imageview1.Visibility = ViewStates.Visible;
                holder.imageview1.SetImageBitmap(BitmapList[position][0]);
                holder.imageview1.Tag = StickerList[position][0].id;
                // Once a selection exists, the selected sticker's container gets layout weight 2
                // and full opacity, and every other container gets weight 1 and alpha 0.2. With
                // four stickers and one selected, the selected one takes 2 of 5 weights, 40% of
                // the row width, against 20% for each of the others.
                if (preclickedid >= 0)
                {
                    if (StickerList[position][0].id == preclickedid)
                    {
                        LinearLayout.LayoutParams param = new LinearLayout.LayoutParams(0, LinearLayout.LayoutParams.WrapContent, 2f);
                        // Margins are in pixels, 10 on each side, the same as in Imageview_Click,
                        // so a bind and a tap give matching sizes.
                        param.SetMargins(10, 10, 10, 10);
                        ((LinearLayout)holder.imageview1.Parent).LayoutParameters = param;
                        ((LinearLayout)holder.imageview1.Parent).Alpha = 1f;
                    }
                    else
                    {
                        LinearLayout.LayoutParams param = new LinearLayout.LayoutParams(0, LinearLayout.LayoutParams.WrapContent, 1f);
                        param.SetMargins(10, 10, 10, 10);
                        ((LinearLayout)holder.imageview1.Parent).LayoutParameters = param;
                        ((LinearLayout)holder.imageview1.Parent).Alpha = 0.2f;
                    }
                }
            }
            else
            {
                // Invisible rather than gone, so a short row keeps the empty slot's space and a
                // recycled view hides its stale image.
                holder.imageview1.Visibility = ViewStates.Invisible;
            }

            if (StickerList[position].Count() > 1)
            {
                holder.imageview2.Visibility = ViewStates.Visible;
                holder.imageview2.SetImageBitmap(BitmapList[position][1]);
                holder.imageview2.Tag = StickerList[position][1].id;
                if (preclickedid >= 0)
                {
                    if (StickerList[position][1].id == preclickedid)
                    {
                        LinearLayout.LayoutParams param = new LinearLayout.LayoutParams(0, LinearLayout.LayoutParams.WrapContent, 2f);
                        param.SetMargins(10, 10, 10, 10);
                        ((LinearLayout)holder.imageview2.Parent).LayoutParameters = param;
                        ((LinearLayout)holder.imageview2.Parent).Alpha = 1f;
                    }
                    else
                    {
                        LinearLayout.LayoutParams param = new LinearLayout.LayoutParams(0, LinearLayout.LayoutParams.WrapContent, 1f);
                        param.SetMargins(10, 10, 10, 10);
                        ((LinearLayout)holder.imageview2.Parent).LayoutParameters = param;
                        ((LinearLayout)holder.imageview2.Parent).Alpha = 0.2f;
                    }
                }
            }
            else
            {
                holder.imageview2.Visibility = ViewStates.Invisible;
            }

            if (StickerList[position].Count() > 2)
            {
                holder.imageview3.Visibility = ViewStates.Visible;
                holder.imageview3.SetImageBitmap(BitmapList[position][2]);
                holder.imageview3.Tag = StickerList[position][2].id;
                if (preclickedid >= 0)
                {
                    if (StickerList[position][2].id == preclickedid)
                    {
                        LinearLayout.LayoutParams param = new LinearLayout.LayoutParams(0, LinearLayout.LayoutParams.WrapContent, 2f);
                        param.SetMargins(10, 10, 10, 10);
                        ((LinearLayout)holder.imageview3.Parent).LayoutParameters = param;
                        ((LinearLayout)holder.imageview3.Parent).Alpha = 1f;
                    }
                    else
                    {
                        LinearLayout.LayoutParams param = new LinearLayout.LayoutParams(0, LinearLayout.LayoutParams.WrapContent, 1f);
                        param.SetMargins(10, 10, 10, 10);
                        ((LinearLayout)holder.imageview3.Parent).LayoutParameters = param;
                        ((LinearLayout)holder.imageview3.Parent).Alpha = 0.2f;
                    }
                }
            }
            else
            {
                holder.imageview3.Visibility = ViewStates.Invisible;
            }
            if (StickerList[position].Count() > 3)
            {
                holder.imageview4.Visibility = ViewStates.Visible;
                holder.imageview4.SetImageBitmap(BitmapList[position][3]);
                holder.imageview4.Tag = StickerList[position][3].id;
                if (preclickedid >= 0)
                {
                    if (StickerList[position][3].id == preclickedid)
                    {
                        LinearLayout.LayoutParams param = new LinearLayout.LayoutParams(0, LinearLayout.LayoutParams.WrapContent, 2f);
                        param.SetMargins(10, 10, 10, 10);
                        ((LinearLayout)holder.imageview4.Parent).LayoutParameters = param;
                        ((LinearLayout)holder.imageview4.Parent).Alpha = 1f;
                    }
                    else
                    {
                        LinearLayout.LayoutParams param = new LinearLayout.LayoutParams(0, LinearLayout.LayoutParams.WrapContent, 1f);
                        param.SetMargins(10, 10, 10, 10);
                        ((LinearLayout)holder.imageview4.Parent).LayoutParameters = param;
                        ((LinearLayout)holder.imageview4.Parent).Alpha = 0.2f;
                    }
                }
            }
            else
            {
                holder.imageview4.Visibility = ViewStates.Invisible;
            }

            // The handlers are reattached on every bind, again removing first so a recycled view
            // never gathers duplicates.
            holder.imageview1.Click -= Imageview_Click;
            holder.imageview1.Click += Imageview_Click;
            holder.imageview2.Click -= Imageview_Click;
            holder.imageview2.Click += Imageview_Click;
            holder.imageview3.Click -= Imageview_Click;
            holder.imageview3.Click += Imageview_Click;
            holder.imageview4.Click -= Imageview_Click;
            holder.imageview4.Click += Imageview_Click;
            return view;
        }
        /// <summary>
        /// Handles a tap on any sticker slot. A tap on the sticker already selected acts as a
        /// confirmation, and any other tap moves the selection to the tapped sticker.
        /// </summary>
        private void Imageview_Click(object sender, EventArgs e)
        {
            if (imgPreClicked != null)
            {
                // The tapped view's Tag holds the sticker id set in GetView; if it matches
                // preclickedid, the same sticker was tapped twice.
                if (preclickedid == int.Parse((sender as ImageView).Tag.ToString()))
                {
                    // The image editor gets the sticker's SVG path, built from the root folder and
                    // the name read from the database.
                    if (context is ImageEditorActivity)
                    {
                        (context as ImageEditorActivity).InsertStickerImage(LocalFolderPath + db.GetStickerById(preclickedid).Name + ".svg");
                    }
                    if (dialogstickers != null)
                    {
                        dialogstickers.Dismiss();
                    }
                    // For an answer screen the sticker goes to the SelectSticker subscribers and
                    // the handler returns, so the highlight stays as it was.
                    if (context is AnswerVoiceActivity)
                    {
                        var sticker = db.GetStickerById(preclickedid);
                        SelectSticker.Invoke(sticker.id, sticker.CategoryId, sticker.Name);
                        return;
                    }
                }

                // Otherwise the previous selection is shrunk back to weight 1 and dimmed before
                // the new one is enlarged, so a repeated tap in any other host ends with the same
                // sticker enlarged again.
                LinearLayout.LayoutParams param2 = new LinearLayout.LayoutParams(0, LinearLayout.LayoutParams.WrapContent, 1f);
                param2.SetMargins(10, 10, 10, 10);
                ((LinearLayout)imgPreClicked.Parent).LayoutParameters = param2;
                ((LinearLayout)imgPreClicked.Parent).Alpha = 0.2f;
            }
            else
            {
                // On the first selection nothing is highlighted yet, so the list is asked to
                // rebind. The rows drawn again read the preclickedid set below and dim every other
                // sticker.
                NotifyDataSetChanged();
            }

            // The tapped view becomes the selection, with weight 2 and alpha 1 on its parent
            // LinearLayout, the same styling GetView gives the selected id.
            imgPreClicked = sender as ImageView;
            preclickedid = int.Parse((imgPreClicked).Tag.ToString());
            LinearLayout.LayoutParams param = new LinearLayout.LayoutParams(0, LinearLayout.LayoutParams.WrapContent, 2f);
            param.SetMargins(10, 10, 10, 10);
            ((LinearLayout)imgPreClicked.Parent).LayoutParameters = param;
            ((LinearLayout)imgPreClicked.Parent).Alpha = 1f;
        }

        /// <summary>
        /// Decodes every sticker of one row in order, using the same path rule as GetView; it
        /// serves the rows skipped over and the rows of unusual size.
        /// </summary>
        private Bitmap[] LoadRowBitmaps(int row)
        {
            return StickerList[row].Select(s => GM.GetImageBitmapFromPathForSticker(LocalFolderPath + s.CategoryId + "/" + s.Name + ".png")).ToArray();
        }

        public override int Count
        {
            get { return StickerList.Count(); }
        }

        /// <summary>
        /// Releases the base resources, drops the cached bitmap references and asks for a garbage
        /// collection; any exception raised along the way is caught and ignored.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                base.Dispose(disposing);

                for (int i = 0; i < BitmapList.Count; i++)
                {
                    BitmapList[i] = null;
                }
                BitmapList.Clear();
                System.GC.Collect();
            }
            catch
            {

            }
        }
    }

    /// <summary>
    /// Per-row holder stored in the row view's Tag, which is why it derives from Java.Lang.Object.
    /// Slots 1 to 4 show sticker indexes 0 to 3 of a row.
    /// </summary>
    internal class StickerUsedListAdapterViewHolder : Java.Lang.Object
    {
        public ImageView imageview1 { get; set; }
        public ImageView imageview2 { get; set; }
        public ImageView imageview3 { get; set; }
        public ImageView imageview4 { get; set; }
    }
}
