/*
 * A LinearLayout that is always measured as a square whose side equals the width it is offered.
 */
using Android.Views;
using Android.Content;
using Android.Widget;
using Android.Util;
using Android.Runtime;
using System;

namespace DraroVo.classes
{
    class SquareLayout : LinearLayout
    {

        public SquareLayout(Context context) : base(context)
        {

        }

        public SquareLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {

        }

        public SquareLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {

        }

        public SquareLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {

        }

        /// <summary>
        /// Constructor the Xamarin.Android runtime uses when it wraps an existing Java instance.
        /// </summary>
        protected SquareLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {

        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            // Both dimensions get the width's size in Exactly mode, so a width spec of 400 pixels
            // yields a 400 by 400 layout whatever height the parent asked for.
            int measure = MeasureSpec.GetSize(widthMeasureSpec);
            base.OnMeasure(MeasureSpec.MakeMeasureSpec(measure, MeasureSpecMode.Exactly), MeasureSpec.MakeMeasureSpec(measure, MeasureSpecMode.Exactly));
        }
    }
}
