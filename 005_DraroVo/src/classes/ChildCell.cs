/*
 * Compound view showing a child's avatar, name and age; FFImageLoading loads the avatar, and a
 * purple or grey border marks selection. Initialize inflates the ChildCell layout into this view
 * and caches the widgets that every property reads or writes. Taps on the image, name or age raise
 * ChildCellClick with this cell and its ChildId, but those taps are wired only if the event
 * already has subscribers when the view is attached. Disposal releases the image view and requests
 * a Java garbage collection.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using FFImageLoading;
using FFImageLoading.Work;
using ImageViews.Rounded;
using System;
using System.Text;

namespace DraroVo.classes
{
    public class ChildCell : LinearLayout
    {
        int childid;
        Android.Views.View V;
        TextView tvChildname;
        TextView tvAge;
        RoundedImageView imgChild;
        string imgurl;
        bool selected;
        public delegate void ChildCellEventHandler(ChildCell cell, int ChildId);
        /// <summary>
        /// Subscribe before the cell is attached to a window, because OnAttachedToWindow connects
        /// the taps only if handlers exist at that moment.
        /// </summary>
        public event ChildCellEventHandler ChildCellClick;

        public ChildCell(Context context) : base(context)
        {
            Initialize(context);
        }

        /// <summary>
        /// Only this constructor reads the ChildName and UrlSrc XML attributes; UrlSrc set here
        /// runs while Gender is still false, so a failed load shows the ChildGirlIcon placeholder.
        /// </summary>
        public ChildCell(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context);
            var styledAttributes = context.Theme.ObtainStyledAttributes(attrs, Resource.Styleable.ChildCell, 0, 0);
            ChildName = styledAttributes.GetString(Resource.Styleable.ChildCell_ChildName);
            UrlSrc = styledAttributes.GetString(Resource.Styleable.ChildCell_UrlSrc);
            styledAttributes.Recycle();
        }

        public ChildCell(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize(context);
        }

        public ChildCell(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Initialize(context);
        }
        public int ChildId
        {
            get { return childid; }
            set { childid = value; }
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
                // imgurl is stored first, so it keeps the new value even if starting the load
                // throws; any exception is swallowed.
                try
                {
                    imgurl = value;
                    // Skipped in the layout designer, so no image is fetched there.
                    if (!V.IsInEditMode)
                    {
                        if (!string.IsNullOrEmpty(imgurl))
                        {
                            // Values of 1 to 15 characters are stored but load nothing.
                            if (imgurl.Length > 15)
                            {
                               // Drops the first nine characters and requests a 300x300 image from
                               // the CDN; for example, a 20-character value sends its last 11
                               // characters as the path parameter.
                               var x= GeneralMethods.ZenvariaCDN + "/img/?w=300&h=300&path=" + imgurl.Substring(9, imgurl.Length - 9);
                                // Gender only chooses the bundled fallback shown when the download
                                // fails after three retries 200 ms apart, so set Gender before
                                // UrlSrc.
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
                            // With no URL, the default avatar is loaded from the CDN, with the
                            // bundled icon of the same name as the fallback.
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
            V = Android.Views.View.Inflate(context, Resource.Layout.ChildCell, this);
            tvChildname = V.FindViewById<TextView>(Resource.Id.tvChildname);
            imgChild = V.FindViewById<RoundedImageView>(Resource.Id.imgChild);
            tvAge = V.FindViewById<TextView>(Resource.Id.tvAge);


        }

        public Single BorderWidth
        {
            get => imgChild.BorderWidth;
            set => imgChild.BorderWidth = value;
        }
        private void ImgChild_Click(object sender, EventArgs e)
        {
            if (ChildCellClick != null)
            {
                ChildCellClick(this, this.ChildId);
            }

        }

        /// <summary>
        /// On reattach the handler is removed and re-added, so each tap fires once; a cell attached
        /// with no subscribers stays unclickable until it is attached again.
        /// </summary>
        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            if (ChildCellClick != null)
            {
                imgChild.Click -= ImgChild_Click;
                tvChildname.Click -= ImgChild_Click;
                tvAge.Click -= ImgChild_Click;

                imgChild.Click += new EventHandler(ImgChild_Click);
                tvChildname.Click += new EventHandler(ImgChild_Click);

                tvAge.Click += new EventHandler(ImgChild_Click);
            }
        }

        public float TextSize
        {
            get { return tvChildname.TextSize; }
            set
            {
                tvChildname.TextSize = value;
                // Age text is kept one unit smaller than the name: setting 14 gives 13.
                tvAge.TextSize = value - 1;

            }
        }
        public bool Selected
        {
            get { return selected; }
            set
            {
                selected = value;
                if (value)
                {
                    // The border colour follows the selection state, and the field keeps the flag
                    // for the getter.
                    imgChild.BorderColor = (int)Color.ParseColor("#9671b1");
                }
                else
                {
                    imgChild.BorderColor = (int)Color.ParseColor("#738182");
                }
            }
        }
        protected override void Dispose(bool disposing)
        {
            // Base disposal runs first; the image cleanup after it is best effort, and any
            // exception is ignored.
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
