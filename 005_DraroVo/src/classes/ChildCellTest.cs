/*
 * Variant compound view that shows a child's picture, name and age from the ChildCell2 layout and
 * reports taps with the cell's ParentId rather than its ChildId. Unlike ChildCell, it hooks the
 * picture, name and age clicks once in Initialize, so every constructor produces a clickable cell.
 * ChildCellTestClick fires whenever it has subscribers. Images come from the CDN at 200x200 with
 * gender-based fallbacks, and Selected only stores the flag.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using FFImageLoading;
using FFImageLoading.Work;
using System;

namespace DraroVo.classes
{
    public class ChildCellTest : LinearLayout
    {
        int childid;
        Android.Views.View V;
        TextView tvChildname;
        TextView tvAge;
        ImageView imgChild;
        string imgurl;
        bool selected;
        int parentid;
        /// <summary>
        /// Handlers receive only the parent id; ChildId is never passed.
        /// </summary>
        public delegate void ChildCellTestEventHandler(int ParentId);
        public event ChildCellTestEventHandler ChildCellTestClick;

        public ChildCellTest(Context context) : base(context)
        {
            Initialize(context);
        }

        /// <summary>
        /// XML attributes are not read here, so ChildName and UrlSrc must be set in code.
        /// </summary>
        public ChildCellTest(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context);

        }

        public ChildCellTest(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize(context);
        }

        public ChildCellTest(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Initialize(context);
        }
        public int ChildId
        {
            get { return childid; }
            set { childid = value; }
        }
        public int ParentId
        {
            get { return parentid; }
            set { parentid = value; }
        }


        public string ChildName
        {
            get { return tvChildname.Text; }
            set { tvChildname.Text = value; }
        }

        public string Age
        {
            get { return tvAge.Text; }
            set { tvAge.Text = value; }
        }
        public string UrlSrc
        {
            get { return imgurl; }
            set
            {
                try
                {
                    imgurl = value;
                    if (!V.IsInEditMode)
                    {
                        if (!string.IsNullOrEmpty(imgurl))
                        {
                            // Values of 1 to 15 characters are stored but load nothing.
                            if (imgurl.Length > 15)
                            {
                                // Drops the first nine characters and requests a 200x200 image;
                                // for example, a 25-character value sends its last 16 characters
                                // as the path.
                                var x = GeneralMethods.ZenvariaCDN + "/img/?w=200&h=200&path=" + imgurl.Substring(9, imgurl.Length - 9);
                             
                                // Gender chooses the bundled fallback shown when the download
                                // fails, so it must be set before UrlSrc.
                                if (Gender)
                                {
                                    ImageService.Instance.LoadUrl(x).ErrorPlaceholder("ChildIcon", ImageSource.ApplicationBundle).Retry(3, 200).IntoAsync(imgChild);
                                }
                                else
                                {
                                    ImageService.Instance.LoadUrl(x).ErrorPlaceholder("ChildGirlIcon", ImageSource.ApplicationBundle).Retry(3, 200).IntoAsync(imgChild);
                                }
                            }
                        }
                        else
                        {
                            if (Gender)
                            {
                                ImageService.Instance.LoadUrl(GeneralMethods.ZenvariaCDN + "/images/ChildIcon.jpg").ErrorPlaceholder("ChildIcon", ImageSource.ApplicationBundle).Retry(3, 200).IntoAsync(imgChild);
                            }
                            else
                            {
                                ImageService.Instance.LoadUrl(GeneralMethods.ZenvariaCDN + "/images/ChildGirlIcon.jpg").ErrorPlaceholder("ChildGirlIcon", ImageSource.ApplicationBundle).Retry(3, 200).IntoAsync(imgChild);
                            }
                        }
                    }

                }
                catch
                {

                }

            }
        }
        public bool Gender { get; set; }

        private void Initialize(Context context)
        {
            V = Android.Views.View.Inflate(context, Resource.Layout.ChildCell2, this);
            tvChildname = V.FindViewById<TextView>(Resource.Id.tvChildname);
            imgChild = V.FindViewById<ImageView>(Resource.Id.imgChild);
            tvAge = V.FindViewById<TextView>(Resource.Id.tvAge);

            // Wired once per instance, because Initialize runs only from the constructors.
            imgChild.Click += new EventHandler(ImgChild_Click);
            tvChildname.Click += new EventHandler(ImgChild_Click);
            tvAge.Click += new EventHandler(ImgChild_Click);
        }



        private void ImgChild_Click(object sender, EventArgs e)
        {
            if (ChildCellTestClick != null)
            {
                // Passes whatever ParentId holds at the moment of the tap.
                ChildCellTestClick(this.ParentId);
            }

        }

        public float TextSize
        {
            get { return tvChildname.TextSize; }
            set
            {
                tvChildname.TextSize = value;
                // Age text size stays one below the name size: 12 gives 11.
                tvAge.TextSize = value - 1;

            }
        }
        public bool Selected
        {
            get { return selected; }
            set
            {
                // Only the flag is kept; unlike ChildCell, the image border does not change.
                selected = value;

            }
        }
        protected override void Dispose(bool disposing)
        {
            // After the base call, the image view is cleared and disposed and a Java GC is
            // requested; any failure is ignored.
            base.Dispose(disposing);
            try
            {
                imgChild.SetImageBitmap(null);
                imgChild.Dispose();
                imgChild = null;
                Java.Lang.JavaSystem.Gc();
            }
            catch (Exception)
            {
            }
        }
    }
}
