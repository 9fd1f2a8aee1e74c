/*
 * Compound view that inflates a text-and-close-button layout into itself and exposes the label
 * through Text. When built with CloseVisibility true, tapping the close button or the ll3
 * container removes the control from its parent; otherwise the close button is hidden.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace DraroVo.classes
{
    public class TextviewWithCloseButton : FrameLayout
    {
        ImageView btClose;
        TextView tvText;
        View V;
        bool Visibility;
        public TextviewWithCloseButton(Context context, bool CloseVisibility)
            : base(context)
        {
            Visibility = CloseVisibility;
            Initialize();
        }

        /// <summary>
        /// Inflation from XML goes through here and leaves Visibility false, so a control declared
        /// in a layout never shows its close button.
        /// </summary>
        public TextviewWithCloseButton(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Initialize();

        }

        private void Initialize()
        {
            // With this control as root, Inflate returns the control itself, so V is the whole
            // control and removing V takes it out of its parent.
            V = Inflate(Context, Resource.Layout.TextviewWithCloseButton, this);
            var parent = V.FindViewById<LinearLayout>(Resource.Id.ll3);
            btClose = V.FindViewById<ImageView>(Resource.Id.btDeleteAttachment);
            tvText = (TextView)FindViewById(Resource.Id.tvAttachmentName);

            if (Visibility)
            {
                btClose.Click += btClose_Click;
                parent.Click += btClose_Click;
            }
            else
            {
                btClose.Visibility = ViewStates.Gone;
            }
        }

        public TextviewWithCloseButton(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void btClose_Click(object sender, EventArgs e)
        {
            var parent = V.Parent as ViewGroup;
            parent.RemoveView(V);
        }
        public string Text
        {
            get
            {
                return tvText.Text;
            }
            set
            {
                tvText.Text = value;
            }
        }

    }
}
