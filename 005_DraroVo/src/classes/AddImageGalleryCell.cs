// A picture of the child's album (GalleryChildrenAdapter): the thumbnail (a placeholder until one is set)
// over its caption. A tap opens SelectGalleryImageActivity for it (ImageType, and the caption as Title).
using System;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace DraroVo.classes
{
    public class AddImageGalleryCell : LinearLayout
    {
        ImageView image;
        TextView caption;

        public AddImageGalleryCell(Context context) : base(context) => Initialize();

        public AddImageGalleryCell(Context context, IAttributeSet attrs) : base(context, attrs) => Initialize();

        void Initialize()
        {
            Orientation = Orientation.Vertical;
            image = new ImageView(Context);
            image.SetScaleType(ImageView.ScaleType.CenterCrop);
            image.SetImageResource(Resource.Drawable.ImagePlacement);
            caption = new TextView(Context) { Gravity = GravityFlags.Center };
            caption.SetTextSize(ComplexUnitType.Sp, 11);
            AddView(image, new LayoutParams(ViewGroup.LayoutParams.MatchParent, (int)(110 * Resources.DisplayMetrics.Density)));
            AddView(caption, new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent));
            Click += Cell_Click;
        }

        /// <summary>The caption (the title of a daily picture); setting it shows the placeholder until bitmapsrc is set.</summary>
        public string ImageText
        {
            get => caption.Text;
            set
            {
                caption.Text = value;
                image.SetImageResource(Resource.Drawable.ImagePlacement);
            }
        }

        /// <summary>"daily" or the milestone's file name.</summary>
        public string ImageType { get; set; }

        public Bitmap bitmapsrc
        {
            set => image.SetImageBitmap(value);
        }

        private void Cell_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(Context, typeof(SelectGalleryImageActivity));
            intent.PutExtra("ImageType", ImageType);
            intent.PutExtra("Title", ImageText);
            Context.StartActivity(intent);
        }
    }
}
