/*
 * Shows stickers in rows of up to six cells, loading each PNG through FFImageLoading from a path
 * that the database gives for the sticker's category. GetView inflates or reuses a row, keeps its
 * cells in a view holder stored in the row's Tag, and BindSticker writes each sticker id into its
 * cell's Tag. The click handler reads that Tag to know which sticker was tapped. The first tap
 * marks a sticker as selected: it widens that cell and dims the others. A second tap on the same
 * sticker raises SelectSticker.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using FFImageLoading;
using DraroVo.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DraroVo.classes
{
    internal class StickerLoaderUsedAdapter : BaseAdapter
    {
        /// <summary>
        /// Each element is one display row. Rows shorter than six, or holding nulls, leave the
        /// extra cells hidden.
        /// </summary>
        List<Sticker[]> StickerList;
        Context context;
        Database db = new Database();
        private ImageView imgPreClicked = null;
        /// <summary>
        /// Selected cell and its sticker id. An id of -1 means no selection, so BindSticker neither
        /// dims nor widens any cell.
        /// </summary>
        private int preclickedid = -1;
        public delegate void AddSticker(int id, string CategoryId, string StickerName);
        /// <summary>
        /// Raised on a confirmed second tap with the sticker's id, category id and name.
        /// </summary>
        public event AddSticker SelectSticker;
        public StickerLoaderUsedAdapter(Context context, List<Sticker[]> StickerList)
        {
            this.StickerList = StickerList;
            this.context = context;
        }

        public override Java.Lang.Object GetItem(int position)
        {
            // Returns the row index boxed as a Java object. Stickers are identified through the
            // cell Tags instead.
            return position;
        }

        public void ClearSelection()
        {
            // Resetting to -1 and then notifying makes visible rows rebind at equal width and full
            // opacity.
            preclickedid = -1;
            imgPreClicked = null;
            NotifyDataSetChanged();
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// Counts rows, not stickers. A null list gives zero rows.
        /// </summary>
        public override int Count => StickerList?.Count ?? 0;

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView;
            StickerUsedListAdapterViewHolderOnline holder = null;
            if (view != null)
            {
                // A reused row carries its holder in Tag. Anything else there causes a fresh
                // inflate.
                holder = view.Tag as StickerUsedListAdapterViewHolderOnline;
            }

            if (holder == null)
            {
                holder = new StickerUsedListAdapterViewHolderOnline();
                LayoutInflater inflater = context.GetSystemService(Context.LayoutInflaterService).JavaCast<LayoutInflater>();
                view = inflater.Inflate(Resource.Layout.Sticker_Row, parent, false);
                holder.imageview1 = view.FindViewById<ImageView>(Resource.Id.imageView1);
                holder.imageview2 = view.FindViewById<ImageView>(Resource.Id.imageView2);
                holder.imageview3 = view.FindViewById<ImageView>(Resource.Id.imageView3);
                holder.imageview4 = view.FindViewById<ImageView>(Resource.Id.imageView4);
                holder.imageview5 = view.FindViewById<ImageView>(Resource.Id.imageView5);
                holder.imageview6 = view.FindViewById<ImageView>(Resource.Id.imageView6);
                // Handlers are attached once per created row. They read the cell Tag at click
                // time, so rebinding needs no new subscription.
                AttachClick(holder.imageview1);
                AttachClick(holder.imageview2);
                AttachClick(holder.imageview3);
                AttachClick(holder.imageview4);
                AttachClick(holder.imageview5);
                AttachClick(holder.imageview6);
                view.Tag = holder;
            }

            // Cells map to indexes 0 to 5 of the row array. Each bind resets the cell's image,
            // visibility and selection styling.
            BindSticker(holder.imageview1, position, 0);
            BindSticker(holder.imageview2, position, 1);
            BindSticker(holder.imageview3, position, 2);
            BindSticker(holder.imageview4, position, 3);
            BindSticker(holder.imageview5, position, 4);
            BindSticker(holder.imageview6, position, 5);

            return view;
        }

        private void AttachClick(ImageView imageView)
        {
            if (imageView == null)
                return;

            // Removing first keeps exactly one subscription per view.
            imageView.Click -= Imageview_Click;
            imageView.Click += Imageview_Click;
        }

        private void BindSticker(ImageView imageView, int position, int stickerIndex)
        {
            if (imageView == null)
                return;

            // Out-of-range positions and null rows leave the cell as it was.
            if (StickerList == null || position < 0 || position >= StickerList.Count)
                return;

            Sticker[] stickerRow = StickerList[position];
            if (stickerRow == null)
                return;

            // Only a non-null sticker at this index is shown. Any other case hides the cell so a
            // recycled row cannot show an old sticker.
            if (stickerRow.Length > stickerIndex && stickerRow[stickerIndex] != null)
            {
                Sticker sticker = stickerRow[stickerIndex];
                imageView.Visibility = ViewStates.Visible;
                // The click handler parses this Tag back into the sticker id.
                imageView.Tag = sticker.id;
                imageView.SetImageDrawable(null);
                // Clears every image source and the background so the recycled cell is blank until
                // the new load finishes.
                imageView.SetImageBitmap(null);
                imageView.SetImageURI(null);
                imageView.Background = null;

                // A null URL skips loading and leaves the cell blank but still visible and
                // clickable.
                string imageUrl = BuildStickerUrl(sticker);
                if (!string.IsNullOrEmpty(imageUrl))
                {
                    // Retries a failed load once after a 150 ms delay before giving up.
                    ImageService.Instance
                        .LoadUrl(imageUrl)
                        .Retry(1, 150)
                        .IntoAsync(imageView);
                }

                var item = imageView.Parent as LinearLayout;
                if (item != null)
                {
                    // The selected cell gets weight 2 and the others weight 1. In a full row the
                    // selected cell takes 2 of 7 weight units of width, and the other cells are
                    // dimmed to 0.2.
                    if (preclickedid >= 0 && sticker.id == preclickedid)
                    {
                        var p = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 2f);
                        p.SetMargins(4, 4, 4, 4);
                        item.LayoutParameters = p;
                        item.Alpha = 1.0f;
                    }
                    else if (preclickedid >= 0)
                    {
                        var p = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 1f);
                        p.SetMargins(4, 4, 4, 4);
                        item.LayoutParameters = p;
                        item.Alpha = 0.2f;
                    }
                    else
                    {
                        var p = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 1f);
                        p.SetMargins(4, 4, 4, 4);
                        item.LayoutParameters = p;
                        item.Alpha = 1.0f;
                    }
                }
                return;
            }

            // Invisible keeps the cell's space, so the remaining stickers stay in their columns.
            imageView.Visibility = ViewStates.Invisible;
            imageView.Tag = null;
            imageView.SetImageDrawable(null);
            imageView.SetImageBitmap(null);
            imageView.SetImageURI(null);
            imageView.Background = null;
            var emptyItem = imageView.Parent as LinearLayout;
            if (emptyItem != null)
            {
                // Resets weight and alpha so an empty cell in a reused row is not left widened or
                // dimmed.
                var p = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 1f);
                p.SetMargins(4, 4, 4, 4);
                emptyItem.LayoutParameters = p;
                emptyItem.Alpha = 1f;
            }
        }

        private string BuildStickerUrl(Sticker sticker)
        {
            // Returns null whenever the URL cannot be built, and the caller then skips the load.
            if (sticker == null || string.IsNullOrEmpty(sticker.Name))
                return null;

            // CategoryId is a string and must parse as an int to be used for the database lookup.
            // For example, "12" works but "x" returns null.
            if (!int.TryParse(sticker.CategoryId, out int categoryId))
                return null;

            var categoryPath = db.GetStickerCategoryPath(categoryId);
            if (string.IsNullOrEmpty(categoryPath))
                return null;

            // The stored path is joined straight to the name with no separator added. Path "p/"
            // and name "s" give "p/s.png".
            return categoryPath + sticker.Name + ".png";
        }

        /// <summary>
        /// On the first tap, a sticker is selected and widened. A second tap on the same id raises
        /// SelectSticker.
        /// </summary>
        private void Imageview_Click(object sender, EventArgs e)
        {
            var imgView = sender as ImageView;
            if (imgView?.Tag == null)
                return;

            if (!int.TryParse(imgView.Tag.ToString(), out int id))
                return;

            if (imgPreClicked != null)
            {
                // Matching ids mean a confirming tap. Selection state stays as it is.
                if (preclickedid == id)
                {
                    // Searches the loaded rows first, treating null rows as empty, and falls back
                    // to the database by id. If nothing is found, the tap does nothing.
                    var selectedSticker = StickerList?.SelectMany(x => x ?? Array.Empty<Sticker>()).FirstOrDefault(s => s != null && s.id == preclickedid)
                        ?? db.GetStickerById(preclickedid);
                    if (selectedSticker != null)
                    {
                        SelectSticker?.Invoke(selectedSticker.id, selectedSticker.CategoryId, selectedSticker.Name);
                    }
                    return;
                }
                // Only the previously selected cell is narrowed and dimmed. Other cells already
                // got their styling when the selection first appeared.
                var preItem = imgPreClicked.Parent as LinearLayout;
                if (preItem != null)
                {
                    var p = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 1f);
                    p.SetMargins(4, 4, 4, 4);
                    preItem.LayoutParameters = p;
                    preItem.Alpha = 0.2f;
                }
            }
            else
            {
                // With no earlier selection, a rebind is needed so that every visible cell picks
                // up the dimmed styling.
                NotifyDataSetChanged();
            }

            // Records the new selection. The rebind above runs later on the UI thread, so it
            // already sees this id and keeps this cell widened.
            imgPreClicked = imgView;
            preclickedid = id;
            var newItem = imgPreClicked.Parent as LinearLayout;
            if (newItem != null)
            {
                // Weight 2 widens the chosen cell relative to its weight-1 siblings.
                var p = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 2f);
                p.SetMargins(4, 4, 4, 4);
                newItem.LayoutParameters = p;
                newItem.Alpha = 1.0f;
            }
        }

        /// <summary>
        /// Drops the selected view and all event subscribers. Any exception from the base dispose
        /// is swallowed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    imgPreClicked = null;
                    SelectSticker = null;
                }
                base.Dispose(disposing);
            }
            catch
            {
            }
        }
    }
    /// <summary>
    /// Cell cache for one row, stored in the row view's Tag. It derives from Java.Lang.Object so it
    /// can be held there.
    /// </summary>
    class StickerUsedListAdapterViewHolderOnline : Java.Lang.Object
    {
        public ImageView imageview1 { get; set; }
        public ImageView imageview2 { get; set; }
        public ImageView imageview3 { get; set; }
        public ImageView imageview4 { get; set; }
        public ImageView imageview5 { get; set; }
        public ImageView imageview6 { get; set; }
    }
}
