/*
 * Shows a modal, non-cancelable square dialog where the user types a title before moving on to
 * pick a gallery image. NewInstance must be called first because it stores the context in a static
 * field that the click handlers read, and that field is shared by all instances. Pressing the
 * start button launches SelectGalleryImageActivity with the typed title, asks a hosting
 * SelectImageActivity to refresh, and closes the dialog whether or not those steps succeeded.
 */
using Android;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

using AndroidX.AppCompat.App;
using AndroidX.Core.Content;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;

using Java.Lang;

using DraroVo.Models;

using Syncfusion.Licensing;


namespace DraroVo.classes
{
    public class SetImageTitleDialogFragment : Android.App.DialogFragment
    {
        static int ParentId = 0;
        static int PostId = 0;

        static SetImageTitleDialogFragment fragment;
        static Context CX;

        // GUI Components
        EditText etText;

        Button button;
        Database db = new Database();


        public static SetImageTitleDialogFragment NewInstance(Context cx, Bundle bundle)
        {
            fragment = new SetImageTitleDialogFragment();
            fragment.Cancelable = false;
            CX = cx;

            return fragment;
        }
        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            Dialog dialog = base.OnCreateDialog(savedInstanceState);
            dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));
            return dialog;
        }

        public override void OnResume()
        {
            base.OnResume();
            Window window = Dialog.Window;
            var displayMetrics = Resources.DisplayMetrics;
            // Both dimensions come from the screen width, so the window is square: a 1080 pixel
            // wide display gives 918 by 918.
            window.SetLayout((int)(displayMetrics.WidthPixels * 0.85), (int)(displayMetrics.WidthPixels * 0.85));
            window.SetGravity(GravityFlags.CenterVertical);
            window.SetGravity(GravityFlags.Center);
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            this.Cancelable = false;
            View view = inflater.Inflate(Resource.Layout.full_screen_dialog_set_image_title, container, false);
             button = view.FindViewById<Button>(Resource.Id.btnStart);
            view.FindViewById<Button>(Resource.Id.btnDismiss).Click += (sender, e) =>
            {
                this.Dismiss();
            };
            etText = view.FindViewById<EditText>(Resource.Id.txtAnswer);
            var snackBar = view.FindViewById<LinearLayout>(Resource.Id.parentContainerDailyPostComment);
            snackBar.Clickable = true;
            // Tapping the container hides the soft keyboard for the text box.
            snackBar.Click += (s, e) =>
            {
                InputMethodManager inputMethodManager = (InputMethodManager)CX.GetSystemService(Context.InputMethodService);
                inputMethodManager.HideSoftInputFromWindow(etText.WindowToken, 0);
            };
            button.Click += (s, e) =>
            {
                try
                {
                    // The cast requires the stored context to be an Activity; if it is not, the
                    // exception is swallowed below and the dialog still closes.
                    var intent = new Intent((Activity)CX as Activity, typeof(SelectGalleryImageActivity));
                    // An empty title is passed through unchanged, since no check is made on the
                    // text.
                    intent.PutExtra("ImageType", "daily");
                    intent.PutExtra("Title", etText.Text);
                    CX.StartActivity(intent);
                    if (Activity is SelectImageActivity) (Activity as SelectImageActivity).refresh();
                    
                }
                catch
                {
                }
                // Runs after the try block, so the dialog closes even when launching failed.
                Dismiss();         
            };

            
            return view;

        }

    }
}
