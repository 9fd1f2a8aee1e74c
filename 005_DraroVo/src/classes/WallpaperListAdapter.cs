/*
 * Adapts a list of wallpaper arrays for a list view in which each row shows up to three fixed-size
 * thumbnails. GetView reuses a row's cached holder, sizes the three image views from the screen
 * width and binds one array slot to each view. Each bind cancels the view's previous
 * FFImageLoading job and stores the full-size image URL in the view's Tag. A click reads that Tag,
 * downloads the image on a worker thread, writes it to a temp file and opens the
 * background-setting activity with the file path.
 */
using Android.Widget;
using AndroidX.AppCompat.App;
using FFImageLoading;
using FFImageLoading.Work;
using Java.Lang;
using DraroVo.Models;
using System.Collections.Generic;
using System.Linq;

namespace DraroVo.classes
{
    internal class WallpaperListAdapter : BaseAdapter<Wallpaper[]>
    {

        /// <summary>
        /// The activity is used for inflating rows, building the loading dialog, running work on
        /// the UI thread and starting the next activity.
        /// </summary>
        Android.App.Activity context;
        List<Wallpaper[]> WallpaperList;
        GeneralMethods GM = new GeneralMethods();
        public WallpaperListAdapter(Android.App.Activity context, List<Wallpaper[]> wallpaperlist) : base()
        {
            this.context = context;
            this.WallpaperList = wallpaperlist;
        }

        public override Wallpaper[] this[int index]
        {
            get
            {
                return WallpaperList[index];
            }
        }

        /// <summary>
        /// Returns the index boxed as a Java object rather than the wallpaper array; the array is
        /// available through the indexer.
        /// </summary>
        public override Object GetItem(int position)
        {
            return position;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override Android.Views.View GetView(int position, Android.Views.View convertView, Android.Views.ViewGroup parent)
        {
            var row = convertView;

            // Lấy holder
            WallpaperListAdapterViewHolder holder = row?.Tag as WallpaperListAdapterViewHolder;
            // A new row is inflated only when convertView is null or carries no holder. Scale
            // types are set only then, since recycled rows keep them.
            if (holder == null)
            {
                row = ((Android.Views.LayoutInflater)context.GetSystemService(Android.Content.Context.LayoutInflaterService)).Inflate(Resource.Layout.dailyOohimage_list_item, parent, false);
                holder = new WallpaperListAdapterViewHolder
                {
                    imageview1 = row.FindViewById<ImageView>(Resource.Id.imageview1),
                    imageview2 = row.FindViewById<ImageView>(Resource.Id.imageview2),
                    imageview3 = row.FindViewById<ImageView>(Resource.Id.imageview3),
                };
                row.Tag = holder;

                // Một lần duy nhất cấu hình scaleType đúng ý bạn
                holder.imageview1.SetScaleType(ImageView.ScaleType.CenterCrop);
                holder.imageview2.SetScaleType(ImageView.ScaleType.CenterCrop);
                holder.imageview3.SetScaleType(ImageView.ScaleType.CenterCrop);
            }

            // Dữ liệu item
            var data = new JobData();
            data.items = this[position];
            data.len = data.items?.Length ?? 0;

            // Kích thước (ratio giữ nguyên)
            data.h = (int)(MainActivity.dpWidth * 0.6);
            data.w = (int)(MainActivity.dpWidth * 0.33);

            // Set kích thước cứng
            EnsureFixedSize(holder.imageview1, data.w, data.h);
            EnsureFixedSize(holder.imageview2, data.w, data.h);
            EnsureFixedSize(holder.imageview3, data.w, data.h);

            // Load/hủy job & hiển thị/ẩn item
            BindItem(holder.imageview1, ref holder.job1, 0, ref data);
            BindItem(holder.imageview2, ref holder.job2, 1, ref data);
            BindItem(holder.imageview3, ref holder.job3, 2, ref data);

            // Click events
            holder.imageview1.Click -= Imgeview_Click;
            holder.imageview2.Click -= Imgeview_Click;
            holder.imageview3.Click -= Imgeview_Click;
            holder.imageview1.Click += Imgeview_Click;
            holder.imageview2.Click += Imgeview_Click;
            holder.imageview3.Click += Imgeview_Click;

            return row;
        }

        private void Imgeview_Click(object sender, System.EventArgs e)
        {
            // The Tag is the uploads URL set by BindItem, not the resized thumbnail URL.
            var name = ((sender as ImageView).Tag).ToString();
            var dialogbuilder = new AlertDialog.Builder(context);
            dialogbuilder.SetView(Resource.Layout.layout_loading);

            var dialog = dialogbuilder.Create();
            dialog.Show();

            // The download and file write run on a pool thread to keep the UI thread free.
            // Starting the activity and dismissing the dialog must go back to the UI thread.
            System.Threading.ThreadPool.QueueUserWorkItem(state =>
            {
                var dr = Android.App.Application.Context.FilesDir.AbsolutePath;
                // Every click writes the same temp.jpg, so each new download replaces the previous
                // file.
                var tempAddress = System.IO.Path.Combine(dr, "temp.jpg");
                Android.Graphics.Bitmap myBitmap = GM.GetImageBitmapFromUrl(name);
                GM.SaveImageInPath(myBitmap, tempAddress, Android.Graphics.Bitmap.CompressFormat.Jpeg, true);

                context.RunOnUiThread(() =>
                {
                    Android.Content.Intent i = new Android.Content.Intent(context, typeof(SetBackgroundActivity));
                    i.PutExtra("ImagePath", tempAddress);
                    context.StartActivity(i);
                    dialog.Dismiss();
                });
            });
        }
        public override int Count
        {
            get
            {
                return WallpaperList.Count();
            }
        }
        // ===== Helpers (giữ nguyên scaleType đã khởi tạo trước đó) =====
        private static void EnsureFixedSize(ImageView iv, int w, int h)
        {
            var lp = iv.LayoutParameters ?? new LinearLayout.LayoutParams(w, h);
            lp.Width = w; lp.Height = h;
            iv.LayoutParameters = lp;
        }

        /// <summary>
        /// Any exception from Cancel is swallowed, and the job reference is cleared either way. The
        /// view is then reset to empty, with a transparent background and no Tag.
        /// </summary>
        internal static void CancelJobSafely(ImageView iv, ref IScheduledWork job)
        {
            try { job?.Cancel(); } catch { }
            finally { job = null; }

            iv.SetImageDrawable(null);
            iv.SetBackgroundColor(Android.Graphics.Color.Transparent);
            iv.Tag = null;
        }


        private static void BindItem(ImageView iv, ref IScheduledWork job, int idx, ref JobData data)
        {
            // A slot is shown only if it exists, is non-null and has a non-empty name.
            if (data.len > idx && data.items[idx] != null && !string.IsNullOrEmpty(data.items[idx].name))
            {
                iv.Visibility = Android.Views.ViewStates.Visible;

                var p = data.items[idx].name;
                // The thumbnail is requested at the cell's pixel size. For example, path a.jpg at
                // 118×216 gives img/?w=118&h=216&path=a.jpg under the CDN base.
                var url = $"{GeneralMethods.ZenvariaCDN}/img/?w={data.w}&h={data.h}&path={p}";
                var tag = $"{GeneralMethods.ZenvariaCDN}/uploads/{p}";

                // Hủy job cũ
                CancelJobSafely(iv, ref job);

                // Tạo job mới với placeholder/error
                iv.SetBackgroundColor(Android.Graphics.Color.Argb(24, 0, 0, 0));
                job = ImageService.Instance
                    .LoadUrl(url)
                    .Retry(3, 200)
                    .LoadingPlaceholder("ImagePlacement", ImageSource.ApplicationBundle) 
                    .ErrorPlaceholder("ImagePlacement", ImageSource.ApplicationBundle)
                    .Into(iv);

                iv.Tag = tag;
            }
            else
            {
                // Invisible rather than Gone, so empty cells still take up space and the filled
                // cells keep their column positions.
                iv.Visibility = Android.Views.ViewStates.Invisible;
                CancelJobSafely(iv, ref job);
            }
        }

        /// <summary>
        /// Passed by ref to BindItem to carry the row's items, count and cell size without copying
        /// the struct on each call.
        /// </summary>
        private struct JobData
        {
            public int w;
            public int h;
            public int len;
            public Wallpaper[] items;
        }
    }

    /// <summary>
    /// Object resolves to Java.Lang.Object here, which lets the holder be stored in a view's Tag.
    /// job1 to job3 track the pending load for the matching image view.
    /// </summary>
    internal class WallpaperListAdapterViewHolder : Object
    {
        public ImageView imageview1 { get; set; }
        public ImageView imageview2 { get; set; }
        public ImageView imageview3 { get; set; }
        public IScheduledWork job1;
        public IScheduledWork job2;
        public IScheduledWork job3;
    }
}
