/*
 * Moves a web page's full-screen video into the content layout and back. Showing hides the title
 * row and each child of the content parent, then adds the video view to fill the parent. Hiding
 * reverses this and reports to the saved callback. customView marks that a video is up, so each
 * show must be followed by its hide.
 */
using Android.Views;
using Android.Webkit;
using Android.Widget;

namespace DraroVo
{
    /// <summary>
    /// LoadURLActivity's chrome client: a page's full-screen video takes the content area (title bar and page hidden)
    /// until the page leaves full screen.
    /// </summary>
    public class FullScreenClient : WebChromeClient
    {
        readonly LinearLayout llNoTitle, llContentParent;
        View customView;
        ICustomViewCallback customViewCallback;

        public FullScreenClient(LinearLayout llNoTitle, LinearLayout llContentParent)
        {
            this.llNoTitle = llNoTitle;
            this.llContentParent = llContentParent;
        }

        public override void OnShowCustomView(View view, ICustomViewCallback callback)
        {
            // A second show while one is up is declined by reporting its view as hidden at once.
            if (customView != null)
            {
                callback.OnCustomViewHidden();
                return;
            }
            customView = view;
            customViewCallback = callback;
            llNoTitle.Visibility = ViewStates.Gone;
            for (int i = 0; i < llContentParent.ChildCount; i++)
                llContentParent.GetChildAt(i).Visibility = ViewStates.Gone;
            llContentParent.AddView(view, new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
        }

        public override void OnHideCustomView()
        {
            if (customView == null)
                return;
            llContentParent.RemoveView(customView);
            customView = null;
            // This loop runs after the removal, so the video view is not counted; children hidden
            // before the show become visible too.
            for (int i = 0; i < llContentParent.ChildCount; i++)
                llContentParent.GetChildAt(i).Visibility = ViewStates.Visible;
            llNoTitle.Visibility = ViewStates.Visible;
            customViewCallback?.OnCustomViewHidden();
            customViewCallback = null;
        }
    }
}
