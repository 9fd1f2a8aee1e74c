/*
 * Feeds a list of sticker rows, each an array of up to six stickers, into a list view and handles
 * picking one. For a category whose Status is "Downloaded", GetView reads each row's PNG files
 * from the app's local sticker folder and caches the bitmaps in BitmapList; otherwise BindSticker
 * streams each image from the remote folder. Selection takes two taps on the same sticker. The
 * first widens and highlights it while dimming the rest. The second, in a downloaded category,
 * hands the sticker to the hosting activity and closes the sticker dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using FFImageLoading;
using FFImageLoading.Extensions;

using Java.IO;
using Java.Lang;

using DraroVo.Models;

namespace DraroVo.classes
{
    class StickerLoaderAdapter : BaseAdapter
    {
        /// <summary>
        /// One bitmap array per row, filled in row order and indexed by position; it stays empty
        /// unless the category is downloaded.
        /// </summary>
        public List<Bitmap[]> BitmapList { get; }

        List<DraroVo.Models.Sticker[]> StickerList;
        Context context;
        string FolderPath;
        DraroVo.Models.StickersCategory Category;
        DialogStickers dialogstickers;

        Database db = new Database();
        GeneralMethods GM = new GeneralMethods();
        ImageView imgPreClicked;
        string LocalFolderPath = "";
        /// <summary>
        /// Id of the highlighted sticker, or -1 while nothing has been tapped; BindSticker reads it
        /// to restore the highlight on recycled rows.
        /// </summary>
        int preclickedid = -1;
        string folder = "";
        /// <summary>
        /// Raised with the chosen sticker's id, category and name, only when the host context is
        /// AnswerVoiceActivity.
        /// </summary>
        public event AddSticker SelectSticker;
        public delegate void AddSticker(int id, string CategoryId, string StickerName);

        public StickerLoaderAdapter(Context context, DialogStickers dialogstickers, string FolderPath, DraroVo.Models.StickersCategory category, List<DraroVo.Models.Sticker[]> StickerList)
        {
            this.StickerList = StickerList;
            this.context = context;
            this.FolderPath = FolderPath;
            Category = category;
            this.dialogstickers = dialogstickers;
            // Local folder for this category, e.g. category 7 gives the files directory plus
            // /stickers/7/; PNG files are read from it for display, and the SVG path for the
            // editor is built from it.
            LocalFolderPath = Android.App.Application.Context.FilesDir.AbsolutePath + "/stickers/" + Category.id + "/";

            BitmapList = new List<Bitmap[]>();
        }

        /// <summary>
        /// Returns the position itself rather than a sticker; GetView works from StickerList
        /// directly.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return position;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override int Count
        {
            get { return StickerList.Count(); }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View row = convertView;

            StickerListAdapterViewHolder holder = null;

            // A recycled row brings its holder in Tag, so its six image views are reused instead
            // of inflating the layout again.
            if (row != null)
                holder = row.Tag as StickerListAdapterViewHolder;

            if (holder == null)
            {
                holder = new StickerListAdapterViewHolder();
                var inflater = context.GetSystemService(Context.LayoutInflaterService).JavaCast<LayoutInflater>();

                row = inflater.Inflate(Resource.Layout.sticker_item2, parent, false);

                holder.imageview1 = row.FindViewById<ImageView>(Resource.Id.imv1);
                holder.imageview2 = row.FindViewById<ImageView>(Resource.Id.imv2);
                holder.imageview3 = row.FindViewById<ImageView>(Resource.Id.imv3);
                holder.imageview4 = row.FindViewById<ImageView>(Resource.Id.imv4);
                holder.imageview5 = row.FindViewById<ImageView>(Resource.Id.imv5);
                holder.imageview6 = row.FindViewById<ImageView>(Resource.Id.imv6);

                // Removing before adding keeps exactly one click handler per image view, however
                // often the view is bound.
                holder.imageview1.Click -= Imageview_Click;
                holder.imageview1.Click += Imageview_Click;
                holder.imageview2.Click -= Imageview_Click;
                holder.imageview2.Click += Imageview_Click;
                holder.imageview3.Click -= Imageview_Click;
                holder.imageview3.Click += Imageview_Click;
                holder.imageview4.Click -= Imageview_Click;
                holder.imageview4.Click += Imageview_Click;
                holder.imageview5.Click -= Imageview_Click;
                holder.imageview5.Click += Imageview_Click;
                holder.imageview6.Click -= Imageview_Click;
                holder.imageview6.Click += Imageview_Click;

                row.Tag = holder;
            }
            // Loads missing rows up to the requested position in order, so each BitmapList index
            // matches its row position: with 1 cached row, position 3 loads rows 1, 2 and 3.
            while (BitmapList.Count() <= position && Category.Status == "Downloaded")
            {
                int rowIndex = BitmapList.Count();
                Bitmap[] btm = new Bitmap[StickerList[rowIndex].Count()];
                for (int i = 0; i < StickerList[rowIndex].Count(); i++)
                {
                    btm[i] = GM.GetImageBitmapFromPathForSticker(LocalFolderPath + StickerList[rowIndex][i].Name + ".png");
                }
                BitmapList.Add(btm);
            }

            // Slot indexes 0 to 5 match the six views; slots beyond the row's length are hidden.
            BindSticker(holder.imageview1, position, 0);
            BindSticker(holder.imageview2, position, 1);
            BindSticker(holder.imageview3, position, 2);
            BindSticker(holder.imageview4, position, 3);
            BindSticker(holder.imageview5, position, 4);
            BindSticker(holder.imageview6, position, 5);

            holder.imageview1.Click -= Imageview_Click;
            holder.imageview1.Click += Imageview_Click;
            holder.imageview2.Click -= Imageview_Click;
            holder.imageview2.Click += Imageview_Click;
            holder.imageview3.Click -= Imageview_Click;
            holder.imageview3.Click += Imageview_Click;
            holder.imageview4.Click -= Imageview_Click;
            holder.imageview4.Click += Imageview_Click;
            holder.imageview5.Click -= Imageview_Click;
            holder.imageview5.Click += Imageview_Click;
            holder.imageview6.Click -= Imageview_Click;
            holder.imageview6.Click += Imageview_Click;

            return row;
        }

        void BindSticker(ImageView imageView, int position, int stickerIndex)
        {
            if (imageView == null) return;

            // A row shorter than six leaves the trailing slots Invisible, which keeps their space
            // so the visible stickers keep their columns.
            if (StickerList[position].Count() > stickerIndex)
            {
                imageView.Visibility = ViewStates.Visible;

                if (Category.Status == "Downloaded")
                {
                    imageView.SetImageBitmap(BitmapList[position][stickerIndex]);
                }
                else
                {
                    // Remote images are fetched from FolderPath plus "-png/" and the sticker name,
                    // retried up to 3 times 200 ms apart, and loaded asynchronously into the view.
                    ImageService.Instance.LoadUrl(FolderPath + "-png/" + StickerList[position][stickerIndex].Name + ".png")
                                .Retry(3, 200)
                              .IntoAsync(imageView);
                }

                // The sticker id stored here is what Imageview_Click parses to learn which sticker
                // was tapped.
                imageView.Tag = StickerList[position][stickerIndex].id;

                if (imageView.Parent is LinearLayout stickerParent)
                {
                    // The selected sticker gets layout weight 2 and full opacity. Once a selection
                    // exists, every other sticker gets weight 1 and alpha 0.2. With no selection,
                    // all are weight 1 and opaque.
                    if (preclickedid >= 0 && StickerList[position][stickerIndex].id == preclickedid)
                    {
                        var stickerLayoutParams = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 2f);
                        stickerLayoutParams.SetMargins(4, 4, 4, 4);
                        stickerParent.LayoutParameters = stickerLayoutParams;
                        stickerParent.Alpha = 1f;
                    }
                    else if (preclickedid >= 0)
                    {
                        var stickerLayoutParams = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 1f);
                        stickerLayoutParams.SetMargins(4, 4, 4, 4);
                        stickerParent.LayoutParameters = stickerLayoutParams;
                        stickerParent.Alpha = 0.2f;
                    }
                    else
                    {
                        var stickerLayoutParams = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 1f);
                        stickerLayoutParams.SetMargins(4, 4, 4, 4);
                        stickerParent.LayoutParameters = stickerLayoutParams;
                        stickerParent.Alpha = 1f;
                    }
                }
            }
            else
            {
                imageView.Visibility = ViewStates.Invisible;

                if (imageView.Parent is LinearLayout stickerParent2)
                {
                    var stickerLayoutParams = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 1f);
                    stickerLayoutParams.SetMargins(4, 4, 4, 4);
                    stickerParent2.LayoutParameters = stickerLayoutParams;
                    stickerParent2.Alpha = 1f;
                }
            }
        }

        void Imageview_Click(object sender, EventArgs e)
        {
            var img = sender as ImageView;

            // Ignores taps on slots that were never bound to a sticker.
            if (img?.Tag == null) return;

            if (imgPreClicked != null)
            {
                // A second tap on the already highlighted sticker confirms the choice.
                if (preclickedid == int.Parse(img.Tag.ToString()))
                {
                    if (Category.Status == "Downloaded")
                    {
                        // The editor receives the SVG file for this sticker from the local
                        // category folder, while the list shows its PNG.
                        if (context is ImageEditorActivity)
                            (context as ImageEditorActivity).InsertStickerImage(LocalFolderPath + db.GetStickerById(preclickedid).Name + ".svg");

                        if (dialogstickers != null)
                            dialogstickers.Dismiss();

                        if (context is AnswerVoiceActivity)
                        {
                            // Non-free categories cannot be used when the selected question's Type
                            // is "medical"; the toast is shown and no event is raised.
                            if (!Category.IsFree && QuestionsActivity.SelectedQuestion.Type == "medical")
                            {
                                GM.CustomToast(context, "از این گروه استیکر تنها در پرسش های عممومی میتوانید استفاده نمایید.");
                                return;
                            }
                            var sticker = db.GetStickerById(preclickedid);
                            SelectSticker?.Invoke(sticker.id, sticker.CategoryId, sticker.Name);
                        }
                        return;
                    }
                    else
                    {
                        // A sticker from a category that is not downloaded cannot be used; after
                        // the toast the code falls through and the sticker stays highlighted.
                        GM.CustomToast(context, "برای به کارگیری این استیکرها، ابتدا باید بارگذاری گردند");
                    }
                }

                // Shrinks and dims the previously highlighted sticker before the tapped one is
                // highlighted below.
                var stickerLayoutParams2 = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 1f);
                stickerLayoutParams2.SetMargins(4, 4, 4, 4);
                (imgPreClicked.Parent as LinearLayout).LayoutParameters = stickerLayoutParams2;
                (imgPreClicked.Parent as LinearLayout).Alpha = 0.2f;
            }
            else
            {
                // On the very first tap the whole list is rebound, so BindSticker can apply the
                // dimmed style to every other sticker.
                NotifyDataSetChanged();
            }

            imgPreClicked = sender as ImageView;
            preclickedid = int.Parse(imgPreClicked.Tag.ToString());
            var stickerLayoutParams = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 2f);
            stickerLayoutParams.SetMargins(4, 4, 4, 4);
            (imgPreClicked.Parent as LinearLayout).LayoutParameters = stickerLayoutParams;
            (imgPreClicked.Parent as LinearLayout).Alpha = 1f;
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                base.Dispose(disposing);

                // Drops the cached bitmap references and forces a collection; any exception during
                // disposal is swallowed.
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
}
