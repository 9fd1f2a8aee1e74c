/*
 * Shows a dialog that the user cannot cancel. It inflates the menstrual_colors_dialog layout on a
 * transparent window, which is centered and sized to 85% of the display width. Its single button
 * dismisses it. NewInstance keeps the new fragment and the passed context in static fields, so
 * each call replaces the previous ones.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using DraroVo.Models;

namespace DraroVo.classes
{
    public class MenstrualColorsDialogFragment : DialogFragment
    {
        private static MenstrualColorsDialogFragment fragment;
        private static Context CX;
        private Models.Database db = new Models.Database();
        private GeneralMethods GM = new GeneralMethods();
        private EditText etText;
        private Button button;


        /// <summary>
        /// Sets Cancelable to false, so the back key and outside touches do not close the dialog.
        /// The bundle argument is not read.
        /// </summary>
        public static MenstrualColorsDialogFragment NewInstance(Context cx, Bundle bundle)
        {
            fragment = new MenstrualColorsDialogFragment();
            fragment.Cancelable = false;
            CX = cx;
            return fragment;
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            Dialog dialog = base.OnCreateDialog(savedInstanceState);
            // A transparent window background lets only the inflated layout's own background show
            // instead of the default dialog frame.
            dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));
            return dialog;
        }

        public override void OnResume()
        {
            base.OnResume();
            var window = Dialog.Window;
            var display = Resources.DisplayMetrics;
            var displayWidth = display.WidthPixels;
            // The size is applied in OnResume, when the dialog window exists. For example, a 1080
            // px wide display gives a 918 px wide dialog whose height wraps its content.
            window.SetLayout((int)(displayWidth * 0.85), WindowManagerLayoutParams.WrapContent);
            window.SetGravity(GravityFlags.CenterVertical);
            window.SetGravity(GravityFlags.Center);
        }

        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Bundle savedInstanceState)
        {
            Cancelable = false;

            // The btnDialogClolor button's Click handler is the only path to Dismiss, because the
            // dialog is not cancelable.
            var v = inflater.Inflate(Resource.Layout.menstrual_colors_dialog, container, false);
            (v.FindViewById<Button>(Resource.Id.btnDialogClolor)).Click += delegate { Dismiss(); } ;

            return v;
        }
    }
}
