/*
 * Adapter for a gallery whose rows each hold up to three image cells, one per entry in a
 * ChildEventImage array. GetView reuses a holder kept in the row's Tag and copies each entry's
 * Text and Type into its cell. It then builds a thumbnail path under
 * ChildrenGalleryActivity.Folder and loads the bitmap only when that file exists. Cells beyond the
 * array length are hidden, so a short last row keeps its layout.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using DraroVo.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ImageDownloaderLib;
using Newtonsoft.Json;
using AndroidX.AppCompat.App;
using ImageViews.Rounded;
using Android.Text;
using Path = System.IO.Path;

namespace DraroVo.classes
{
    class GalleryChildrenAdapter : BaseAdapter
    {
        /// <summary>
        /// Each element is one row. GetView reads index 0 unchecked and reads indexes 1 and 2 only
        /// when the array is long enough, so each array needs at least one entry.
        /// </summary>
        List<ChildEventImage[]> ChildEventImageList;
        Context context;
        ImageView imgPreClicked;
        int preclickedid = -1;
        Database db = new Database();
        GeneralMethods GM = new GeneralMethods();

        public GalleryChildrenAdapter(Context context, List<ChildEventImage[]> ChildEventImageList)
        {
            this.ChildEventImageList = ChildEventImageList;
            this.context = context;
        }

        public override Java.Lang.Object GetItem(int position)
        {
            // Returns the position itself, wrapped as a Java object, not the row's array.
            return position;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView;
            GalleryListAdapterViewHolder holder = null;

            // The holder is taken from a recycled view's Tag. When it is missing, a fresh row is
            // inflated and its three cells are found once.
            if (view != null)
                holder = view.Tag as GalleryListAdapterViewHolder;

            if (holder == null)
            {
                holder = new GalleryListAdapterViewHolder();
                var inflater = context.GetSystemService(Context.LayoutInflaterService).JavaCast<LayoutInflater>();
                view = inflater.Inflate(Resource.Layout.ChildrenGalleryRow, parent, false);
                holder.ImageGalleryCell1 = view.FindViewById<AddImageGalleryCell>(Resource.Id.imgItem1);
                holder.ImageGalleryCell2 = view.FindViewById<AddImageGalleryCell>(Resource.Id.imgItem2);
                holder.ImageGalleryCell3 = view.FindViewById<AddImageGalleryCell>(Resource.Id.imgItem3);
                view.Tag = holder;
            }
            holder.ImageGalleryCell1.ImageText = ChildEventImageList[position][0].Text;
            holder.ImageGalleryCell1.ImageType = ChildEventImageList[position][0].Type;
            string LocalPath = "";
            // Images of type "daily" are named after their Text under a daily subfolder, and every
            // other type is named after the type itself. For example, Type "daily" with Text "12"
            // gives Folder/daily/12-min.png, and Type "birth" gives Folder/birth-min.png.
            if (holder.ImageGalleryCell1.ImageType == "daily")
            {
                LocalPath = Path.Combine(ChildrenGalleryActivity.Folder + "/daily", holder.ImageGalleryCell1.ImageText + "-min.png");
            }
            else
            {
                LocalPath = Path.Combine(ChildrenGalleryActivity.Folder, holder.ImageGalleryCell1.ImageType + "-min.png");
            }

            // A missing thumbnail skips the load rather than failing.
            if (File.Exists(LocalPath))
                holder.ImageGalleryCell1.bitmapsrc = GM.GetImageBitmapFromPath(LocalPath);


            // The second cell follows the same path rules and is used only when the row has at
            // least two entries.
            if (ChildEventImageList[position].Count() > 1)
            {
                holder.ImageGalleryCell2.ImageText = ChildEventImageList[position][1].Text;
                holder.ImageGalleryCell2.ImageType = ChildEventImageList[position][1].Type;
                holder.ImageGalleryCell2.Visibility = ViewStates.Visible;
                string LocalPath2 = "";
                if (holder.ImageGalleryCell2.ImageType == "daily")
                {
                    LocalPath2 = Path.Combine(ChildrenGalleryActivity.Folder + "/daily", holder.ImageGalleryCell2.ImageText + "-min.png");
                }
                else
                {
                    LocalPath2 = Path.Combine(ChildrenGalleryActivity.Folder, holder.ImageGalleryCell2.ImageType + "-min.png");
                }

                if (File.Exists(LocalPath2))
                    holder.ImageGalleryCell2.bitmapsrc = GM.GetImageBitmapFromPath(LocalPath2);

            }
            else
            {
                // Invisible rather than Gone keeps the empty slot's space in the row.
                holder.ImageGalleryCell2.Visibility = ViewStates.Invisible;
            }


            // Same for the third cell, which needs three entries.
            if (ChildEventImageList[position].Count() > 2)
            {
                holder.ImageGalleryCell3.ImageText = ChildEventImageList[position][2].Text;
                holder.ImageGalleryCell3.ImageType = ChildEventImageList[position][2].Type;
                holder.ImageGalleryCell3.Visibility = ViewStates.Visible;
                string LocalPath3 = "";
                if (holder.ImageGalleryCell3.ImageType == "daily")
                {
                    LocalPath3 = Path.Combine(ChildrenGalleryActivity.Folder + "/daily", holder.ImageGalleryCell3.ImageText + "-min.png");
                }
                else
                {
                    LocalPath3 = Path.Combine(ChildrenGalleryActivity.Folder, holder.ImageGalleryCell3.ImageType + "-min.png");
                }

                if (File.Exists(LocalPath3))
                    holder.ImageGalleryCell3.bitmapsrc = GM.GetImageBitmapFromPath(LocalPath3);

            }
            else
            {
                holder.ImageGalleryCell3.Visibility = ViewStates.Invisible;
            }


            return view;
        }

        public override int Count
        {
            get
            {
                // One row per array, counted with LINQ over the list.
                return ChildEventImageList.Count();
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // After the base dispose, a full garbage collection is requested; any exception from
            // it is ignored.
            try
            {
                System.GC.Collect();
            }
            catch { }
        }

    }


    /// <summary>
    /// Holder stored in each row view's Tag; it derives from Java.Lang.Object because View.Tag
    /// takes a Java object.
    /// </summary>
    internal class GalleryListAdapterViewHolder : Java.Lang.Object
    {
        //Your adapter views to re-use
        public AddImageGalleryCell ImageGalleryCell1 { get; set; }
        public AddImageGalleryCell ImageGalleryCell2 { get; set; }
        public AddImageGalleryCell ImageGalleryCell3 { get; set; }
    }

}
