/*
 * When a broadcast arrives, shows a MenstrualColorsDialogFragment under the tag "dialog". It first
 * removes any fragment already using that tag and adds the transaction to the back stack. It does
 * nothing unless the Context passed to OnReceive is an AppCompatActivity.
 */
using Android.App;
using Android.Content;
using AndroidX.AppCompat.App;

namespace DraroVo.classes
{
    [BroadcastReceiver(Exported = true)]
    public class NewClothReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            AppCompatActivity activity = context as AppCompatActivity;
            if (activity == null)
            {
                return;
            }
            FragmentTransaction ft = activity.FragmentManager.BeginTransaction();
            Fragment prev = activity.FragmentManager.FindFragmentByTag("dialog");

            if (prev != null)
            {
                ft.Remove(prev);
            }

            ft.AddToBackStack(null);
            MenstrualColorsDialogFragment newFragment = MenstrualColorsDialogFragment.NewInstance(activity, null);
            newFragment.Show(ft, "dialog");
        }
    }
}
