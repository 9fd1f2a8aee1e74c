/*
 * Shows a category's stickers as rows of up to six cells, downloading each PNG on a background
 * thread from a path built on FolderPath. GetView inflates or reuses a row, keeps its cells in a
 * view holder in the row's Tag, and BindSticker fills each cell and writes the sticker id into
 * that cell's Tag. The download callback and the click handler both read that cell Tag: the
 * callback uses it to drop images for recycled cells, and the handler uses it to know which
 * sticker was tapped. A first tap highlights a sticker, and a second tap on the same sticker
 * confirms it.
 */
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using FFImageLoading;
using DraroVo.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace DraroVo.classes
{
    internal class StickerLoaderAdapterFreeDownload : BaseAdapter
    {
        /// <summary>
        /// Each element is one display row. A row array may be shorter than six or may hold nulls,
        /// and the matching cells are hidden.
        /// </summary>
        List<Sticker[]> StickerList;
        Context context;
        /// <summary>
        /// URL base for every sticker image, extended by BindSticker with "-png/", the sticker name
        /// and ".png".
        /// </summary>
        string FolderPath;
        StickersCategory Category;
        Database db = new Database();
        GeneralMethods GM = new GeneralMethods();
        /// <summary>
        /// Dismissed when a sticker is confirmed. It may be null, and that step is then skipped.
        /// </summary>
        private DialogStickers dialogstickers;
        /// <summary>
        /// Last tapped cell and its sticker id. An id of -1 means no selection, so BindSticker dims
        /// nothing.
        /// </summary>
        private ImageView imgPreClicked = null;
        private int preclickedid = -1;
        public delegate void AddSticker(int id, string CategoryId, string StickerName);
        /// <summary>
        /// Raised only on a confirmed second tap while the context is an AnswerVoiceActivity. It
        /// passes the sticker's id, category id and name.
        /// </summary>
        public event AddSticker SelectSticker;
        public StickerLoaderAdapterFreeDownload(Context context, DialogStickers dialogstickers, string FolderPath, StickersCategory category, List<Sticker[]> StickerList)
        {
            this.StickerList = StickerList;
            this.context = context;
            this.FolderPath = FolderPath;
            this.Category = category;
            this.dialogstickers = dialogstickers;
        }

        public override Java.Lang.Object GetItem(int position)
        {
            // Returns the row index boxed as a Java object, not sticker data. Stickers are
            // identified through the cell Tags instead.
            return position;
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
            StickerListAdapterFreeDownloadViewHolder holder = null;
            if (view != null)
            {
                // A recycled row carries its holder in Tag. If Tag holds anything else, the cast
                // yields null and a fresh row is inflated below.
                holder = view.Tag as StickerListAdapterFreeDownloadViewHolder;
            }

            if (holder == null)
            {
                holder = new StickerListAdapterFreeDownloadViewHolder();
                LayoutInflater inflater = context.GetSystemService(Context.LayoutInflaterService).JavaCast<LayoutInflater>();
                // attachToRoot is false because the list adds the returned view itself. The parent
                // is passed only so the layout params resolve.
                view = inflater.Inflate(Resource.Layout.Sticker_Row, parent, false);
                holder.imageview1 = view.FindViewById<ImageView>(Resource.Id.imageView1);
                holder.imageview2 = view.FindViewById<ImageView>(Resource.Id.imageView2);
                holder.imageview3 = view.FindViewById<ImageView>(Resource.Id.imageView3);
                holder.imageview4 = view.FindViewById<ImageView>(Resource.Id.imageView4);
                holder.imageview5 = view.FindViewById<ImageView>(Resource.Id.imageView5);
                holder.imageview6 = view.FindViewById<ImageView>(Resource.Id.imageView6);
                // Handlers are attached only when a row is created. Rebinding just rewrites each
                // cell's Tag, which the shared handler reads at click time.
                AttachClick(holder.imageview1);
                AttachClick(holder.imageview2);
                AttachClick(holder.imageview3);
                AttachClick(holder.imageview4);
                AttachClick(holder.imageview5);
                AttachClick(holder.imageview6);
                view.Tag = holder;
            }

            // Cells map to indexes 0 to 5 of the row array. Every bind also resets the visibility
            // and selection styling left from the row's previous position.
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

            // Removing before adding leaves exactly one subscription, even if the same view passes
            // through here again.
            imageView.Click -= Imageview_Click;
            imageView.Click += Imageview_Click;
        }

        private void BindSticker(ImageView imageView, int position, int stickerIndex)
        {
            if (imageView == null)
                return;

            // Out-of-range positions and null rows leave the cell untouched, including its old Tag
            // and image.
            if (StickerList == null || position < 0 || position >= StickerList.Count)
                return;

            Sticker[] stickerRow = StickerList[position];
            if (stickerRow == null)
                return;

            // A cell is shown only if the row has a non-null sticker at this index. Otherwise
            // control falls to the hidden branch, so a recycled cell cannot keep an old sticker.
            if (stickerRow.Length > stickerIndex && stickerRow[stickerIndex] != null)
            {
                Sticker sticker = stickerRow[stickerIndex];
                // For FolderPath "a/b" and Name "c", this gives "a/b-png/c.png".
                string imageUrl = FolderPath + "-png/" + sticker.Name + ".png";
                imageView.Visibility = ViewStates.Visible;
                // Tag must be set before the load starts, because the callback compares it with
                // sticker.id to spot a cell that was rebound meanwhile.
                imageView.Tag = sticker.id;
                // Clears the previous image so a recycled cell does not show it while the download
                // is pending.
                imageView.SetImageDrawable(null);
                LoadOnlineStickerImage(imageView, imageUrl, sticker.id);
                var item = imageView.Parent as LinearLayout;
                if (item != null)
                {
                    // Width 0 with weight 1 gives every cell an equal share of the row.
                    var p = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 1f);
                    p.SetMargins(4, 4, 4, 4);
                    item.LayoutParameters = p;
                    // With preclickedid 5, sticker 5 stays opaque at 1.18 scale and every other
                    // bound sticker is dimmed to 0.2. With -1, all cells are opaque at normal
                    // scale.
                    if (preclickedid >= 0 && sticker.id == preclickedid)
                    {
                        item.Alpha = 1.0f;
                        imageView.ScaleX = 1.18f;
                        imageView.ScaleY = 1.18f;
                    }
                    else if (preclickedid >= 0)
                    {
                        item.Alpha = 0.2f;
                        imageView.ScaleX = 1.0f;
                        imageView.ScaleY = 1.0f;
                    }
                    else
                    {
                        item.Alpha = 1.0f;
                        imageView.ScaleX = 1.0f;
                        imageView.ScaleY = 1.0f;
                    }
                }
                return;
            }

            // Invisible, unlike Gone, keeps the cell's space, so the remaining stickers stay in
            // their columns.
            imageView.Visibility = ViewStates.Invisible;
            imageView.Tag = null;
            imageView.SetImageDrawable(null);
            var emptyItem = imageView.Parent as LinearLayout;
            if (emptyItem != null)
            {
                var p = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 1f);
                p.SetMargins(4, 4, 4, 4);
                emptyItem.LayoutParameters = p;
                // Resets alpha so an empty cell in a reused row is not left dimmed.
                emptyItem.Alpha = 1.0f;
            }
        }

        private void LoadOnlineStickerImage(ImageView imageView, string imageUrl, int stickerId)
        {
            if (imageView == null || string.IsNullOrWhiteSpace(imageUrl))
                return;

            // The download runs off the UI thread. Its result may be null, and no exception
            // handling is done here.
            ThreadPool.QueueUserWorkItem(_ =>
            {
                var bitmap = GM.GetImageBitmapFromUrl(imageUrl);
                // Only an Activity context can post back to the UI thread. For any other context
                // the bitmap is disposed unused.
                var activity = context as Activity;
                if (activity == null)
                {
                    bitmap?.Dispose();
                    return;
                }

                activity.RunOnUiThread(() =>
                {
                    // After the activity closes, or once the view's Java peer is gone, the bitmap
                    // is disposed instead of being set.
                    if (activity.IsFinishing || activity.IsDestroyed || imageView.Handle == IntPtr.Zero)
                    {
                        bitmap?.Dispose();
                        return;
                    }

                    // Stale check: a cell bound to sticker 7 and then scrolled and rebound to 12
                    // has Tag 12, so the late bitmap for 7 is disposed.
                    if (imageView.Tag == null || !int.TryParse(imageView.Tag.ToString(), out int currentId) || currentId != stickerId)
                    {
                        bitmap?.Dispose();
                        return;
                    }

                    // A null bitmap leaves the cell blank, because the image was cleared at bind
                    // time.
                    if (bitmap != null)
                        imageView.SetImageBitmap(bitmap);
                });
            });
        }

        /// <summary>
        /// NotifyDataSetChanged makes visible rows rebind, which removes the dimming and scaling
        /// now that the id is -1.
        /// </summary>
        public void ClearSelection()
        {
            preclickedid = -1;
            imgPreClicked = null;
            NotifyDataSetChanged();
        }

        /// <summary>
        /// On the first tap on a sticker, only the cell's styling is updated. A second tap on the
        /// same id confirms the selection.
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
                // Matching ids mean this is the confirming tap. The selection state is left as it
                // is.
                if (preclickedid == id)
                {
                    // Searches the loaded rows first, treating null rows as empty, and falls back
                    // to the database by id.
                    var selectedSticker = StickerList?.SelectMany(x => x ?? Array.Empty<Sticker>()).FirstOrDefault(s => s != null && s.id == preclickedid)
                        ?? db.GetStickerById(preclickedid);
                    if (selectedSticker == null)
                    {
                        // Shows an error toast and returns without dismissing the dialog.
                        GM.CustomToast(context, "خطا در یافتن اطلاعات استیکر");
                        return;
                    }

                    if (context is ImageEditorActivity)
                    {
                        // Only shows a toast. There is no return here, so the dialog is still
                        // dismissed below and no event is raised.
                        GM.CustomToast(context, "ارسال مستقیم برای این بخش فعال نیست.");
                    }

                    if (dialogstickers != null)
                        dialogstickers.Dismiss();

                    if (context is AnswerVoiceActivity)
                    {
                        // Non-free categories are refused for questions of type "medical". By this
                        // point the dialog has already been dismissed.
                        if (!Category.IsFree && QuestionsActivity.SelectedQuestion.Type == "medical")
                        {
                            GM.CustomToast(context, "از این گروه استیکر تنها در پرسش های عمومی میتوانید استفاده نمایید.");
                            return;
                        }

                        SelectSticker?.Invoke(selectedSticker.id, selectedSticker.CategoryId, selectedSticker.Name);
                    }

                    return;
                }

                // The previous cell is dimmed and unscaled. Other visible cells keep their styling
                // until GetView rebinds them.
                var preItem = imgPreClicked.Parent as LinearLayout;
                if (preItem != null)
                    preItem.Alpha = 0.2f;
                imgPreClicked.ScaleX = 1.0f;
                imgPreClicked.ScaleY = 1.0f;
            }

            // Records the new selection so later binds and the next tap compare against this id.
            imgPreClicked = imgView;
            preclickedid = id;
            var newItem = imgPreClicked.Parent as LinearLayout;
            if (newItem != null)
            {
                // Resets the cell's params to equal weight and full opacity, in case it was dimmed
                // earlier.
                var p = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 1f);
                p.SetMargins(4, 4, 4, 4);
                newItem.LayoutParameters = p;
                newItem.Alpha = 1.0f;
            }
            imgPreClicked.ScaleX = 1.18f;
            imgPreClicked.ScaleY = 1.18f;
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
}
