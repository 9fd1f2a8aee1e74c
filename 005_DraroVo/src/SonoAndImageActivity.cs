/*
 * Shows a 40-page swipeable image pager that is kept in step with a seek bar. Three toggles, one
 * on at a time, choose which of three drawable sets the pages display. The seek bar handler and
 * the pager's page callback each move the other control, and the shared progressbarChanged flag
 * stops the two from triggering each other in a loop. The chosen set lives in the static
 * ToogleChecked string, which the nested MainAdapter reads through GetSonoImage when it binds a
 * page. Because of that, each toggle change builds a new adapter and then returns the pager to the
 * seek bar's position. The starting page comes from the "Progress" intent extra.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using System;
using AndroidX.AppCompat.App;
using Android.Graphics;
using AndroidX.RecyclerView.Widget;
using AndroidX.ViewPager2.Widget;
using Android.Content;

namespace DraroVo
{
    /// <summary>
    /// Activity with the MyTheme style; its views come from the ActivitySonoAndImage layout and are
    /// looked up once in OnCreate.
    /// </summary>
    [Activity(Label = "SonoAndImageActivity", Theme = "@style/MyTheme")]
    public class SonoAndImageActivity : AndroidX.AppCompat.App.AppCompatActivity
    {
        /// <summary>
        /// The pager's page index is used directly as the seek bar progress, and the seek bar
        /// progress is used directly as the page index.
        /// </summary>
        ViewPager2 viewPager;
        SeekBar seekbarSono;
        /// <summary>
        /// Label showing the current position plus one, always written together with the page or
        /// progress change.
        /// </summary>
        TextView tvSonoWeekNum;
        /// <summary>
        /// Re-entrancy flag. It is true while one sync path (the seek bar handler or
        /// OnPageSelected) pushes its value into the other control, so the callback that push
        /// triggers returns without doing anything.
        /// </summary>
        bool progressbarChanged = false;
        /// <summary>
        /// The three toggles act as a single choice: their CheckedChange handlers turn the other
        /// two off.
        /// </summary>
        ToggleButton toggleButtonSchematic;
        ToggleButton toggleButton2D;
        ToggleButton toggleButton3D;
        ImageButton imgBackSono;

        /// <summary>
        /// Static, so its value outlives any one activity instance and MainAdapter can read it
        /// without a reference to the activity. It holds "Schematic", "2D" or "3D"; any other value
        /// makes GetSonoImage return -1.
        /// </summary>
        static string ToogleChecked = "Schematic"; // required to set images
        /// <summary>
        /// Name of the toggle that was last clicked. CheckIfTogglesOff uses it to decide which
        /// toggle to turn back on when all three end up unchecked.
        /// </summary>
        string WhichToggleClicked = "Schematic";

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Reset on every creation because the static field keeps whatever set an earlier
            // instance left selected. The first adapter, built below, reads this value.
            ToogleChecked = "Schematic";
            SetContentView(Resource.Layout.ActivitySonoAndImage);

            seekbarSono = FindViewById<SeekBar>(Resource.Id.seekbarSono);
            // Subscribed before Progress is assigned at the end of OnCreate, so the initial value
            // runs through this handler, which updates the label and the page.
            seekbarSono.ProgressChanged += seekbarSono_ProgressChanged;

            tvSonoWeekNum = FindViewById<TextView>(Resource.Id.tvSonoWeekNum);

            viewPager = FindViewById<ViewPager2>(Resource.Id.view_pager);
            // The first adapter binds pages from the "Schematic" set chosen above.
            viewPager.Adapter = new MainAdapter(this);
            // The callback gets the activity so it can write back into the seek bar and label when
            // the user swipes.
            viewPager.RegisterOnPageChangeCallback(new MyPageChangeCallback(this));

            toggleButton2D = FindViewById<ToggleButton>(Resource.Id.toggleButton2D);
            toggleButton3D = FindViewById<ToggleButton>(Resource.Id.toggleButton3D);
            toggleButtonSchematic = FindViewById<ToggleButton>(Resource.Id.toggleButtonSchematic);
            

            // The CheckedChange handlers hold the one-at-a-time logic and rebuild the adapter; the
            // Click handlers only record which toggle was tapped.
            toggleButton2D.CheckedChange += toggleButton2D_CheckedChange;
            toggleButton3D.CheckedChange += toggleButton3D_CheckedChange;
            toggleButtonSchematic.CheckedChange += toggleButtonSchematic_CheckedChange;

            toggleButton2D.Click += toggleButton2D_Click;
            toggleButton3D.Click += toggleButton3D_Click;
            toggleButtonSchematic.Click += toggleButtonSchematic_Click;

            // Back arrow in the layout; its click ends the activity with a custom exit animation.
            imgBackSono = FindViewById<ImageButton>(Resource.Id.imgBackSono);
            imgBackSono.Click += imgBackSono_Click;

            // A missing extra gives 0, meaning the first page and a label of 1.
            seekbarSono.Progress = Intent.GetIntExtra("Progress", 0);
            
        }

        private void imgBackSono_Click(object sender, EventArgs e)
        {
            // Calls the base implementation directly, so the OnBackPressed override below, with
            // its GC.Collect, Finish and fallback, does not run on this path. The animation pair
            // then replaces the default exit transition.
            base.OnBackPressed();
            OverridePendingTransition(Resource.Animation.hold, Resource.Animation.zoom_exit);
        }
        /// <summary>
        /// Click handlers only set WhichToggleClicked; what is shown is changed in the
        /// CheckedChange handlers.
        /// </summary>
        private void toggleButtonSchematic_Click(object sender, EventArgs e)
        {
           WhichToggleClicked = "Schematic";
        }
        private void toggleButton3D_Click(object sender, EventArgs e)
        {
           WhichToggleClicked = "3D";
        }
        private void toggleButton2D_Click(object sender, EventArgs e)
        {
            WhichToggleClicked = "2D";
        }
        private void toggleButtonSchematic_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            // Turning one toggle on unchecks the other two. Whichever of them was on then fires
            // CheckedChange with IsChecked false and calls CheckIfTogglesOff, which does nothing
            // because this toggle is already checked.
            if (e.IsChecked)
            {
                // Set before the adapter is rebuilt, because the new adapter's binding reads this
                // static value.
                ToogleChecked = "Schematic";
                toggleButton3D.Checked = false;
                toggleButton2D.Checked = false;

                // A new adapter makes every page rebind with images from the new set.
                // SetCurrentItem then moves the pager to the seek bar's position; for example,
                // progress 12 shows page 12 of the new set.
                viewPager.Adapter = new MainAdapter(this);
                viewPager.SetCurrentItem(seekbarSono.Progress, true);

            }
            else
                CheckIfTogglesOff();
        }
        private void toggleButton3D_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (e.IsChecked)
            {
                // Same steps as the Schematic handler, selecting the "3D" drawable set.
                ToogleChecked = "3D";
                toggleButton2D.Checked = false;
                toggleButtonSchematic.Checked = false;

                viewPager.Adapter = new MainAdapter(this);
                viewPager.SetCurrentItem(seekbarSono.Progress, true);
            }
            else
                CheckIfTogglesOff();
        }
        private void toggleButton2D_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (e.IsChecked)
            {
                // Same steps as the Schematic handler, selecting the "2D" drawable set.
                ToogleChecked = "2D";
                toggleButton3D.Checked = false;
                toggleButtonSchematic.Checked = false;

                viewPager.Adapter = new MainAdapter(this);
                viewPager.SetCurrentItem(seekbarSono.Progress, true);
            }
            else
                CheckIfTogglesOff();

        }
        /// <summary>
        /// Runs whenever a toggle is turned off. Only when all three are off does it re-check the
        /// one named in WhichToggleClicked. That re-check fires its CheckedChange with IsChecked
        /// true, which sets ToogleChecked and rebuilds the adapter. If WhichToggleClicked holds
        /// none of the three names, all three stay off.
        /// </summary>
        private void CheckIfTogglesOff()
        {
            if (toggleButton2D.Checked == false && toggleButton3D.Checked == false && toggleButtonSchematic.Checked == false)
            {
                if (WhichToggleClicked == "2D")
                    toggleButton2D.Checked = true;
                else if (WhichToggleClicked == "3D")
                    toggleButton3D.Checked = true;
                else if (WhichToggleClicked == "Schematic")
                    toggleButtonSchematic.Checked = true;
            }
        }
        private void seekbarSono_ProgressChanged(object sender, SeekBar.ProgressChangedEventArgs e)
        {
            // Skipped when OnPageSelected caused this change, since that callback has already set
            // the label.
            if (!progressbarChanged)
            {
                // The label is progress plus one: progress 0 shows 1 and progress 39 shows 40,
                // after passing through FormatHelper.toPersianNumber.
                tvSonoWeekNum.Text = FormatHelper.toPersianNumber((e.Progress + 1).ToString());
                // The flag is raised around SetCurrentItem so that the OnPageSelected this
                // triggers does not write the position back into the seek bar; it is lowered right
                // after.
                progressbarChanged = true;
                viewPager.SetCurrentItem(e.Progress, true);
                progressbarChanged = false;
            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Adds the items of option_menu_sono and returns whatever the base implementation
            // returns.
            MenuInflater.Inflate(Resource.Menu.option_menu_sono, menu);
            return base.OnCreateOptionsMenu(menu);
        }

        public override void OnBackPressed()
        {
            // If the base back handling throws, MainActivity is started instead. Exceptions from
            // GC.Collect or Finish after a successful base call are caught and ignored.
            try
            {
                base.OnBackPressed();
                try
                {
                    GC.Collect();
                    Finish();
                }
                catch
                {
                }
            }
            catch
            {
                StartActivity(typeof(MainActivity));
            }
        }

        /// <summary>
        /// A nested class, so it can reach the activity's private fields through the stored
        /// reference.
        /// </summary>
        private class MyPageChangeCallback : ViewPager2.OnPageChangeCallback
        {
            private readonly SonoAndImageActivity activity;

            public MyPageChangeCallback(SonoAndImageActivity activity)
            {
                this.activity = activity;
            }

            /// <summary>
            /// Ignored while the seek bar handler is moving the pager. Otherwise the flag is raised
            /// while Progress is set, so ProgressChanged returns at once and the label is updated
            /// here instead. For example, swiping to page 7 sets progress 7 and label 8.
            /// </summary>
            public override void OnPageSelected(int position)
            {
                base.OnPageSelected(position);
                if (!activity.progressbarChanged)
                {
                    activity.progressbarChanged = true;
                    activity.seekbarSono.Progress = position;
                    activity.tvSonoWeekNum.Text = FormatHelper.toPersianNumber((position + 1).ToString());

                    activity.progressbarChanged = false;
                }
            }
        }

        // Helper classes
        public class MainAdapter : RecyclerView.Adapter
        {
            /// <summary>
            /// Provides Resources for decoding and is the context for each new ImageView; the
            /// activity passes itself.
            /// </summary>
            private readonly Android.Content.Context context;

            public MainAdapter(Android.Content.Context context)
            {
                this.context = context;
            }

            /// <summary>
            /// Fixed at 40 pages, matching the 40 cases in each GetSonoImage branch; positions run
            /// from 0 to 39.
            /// </summary>
            public override int ItemCount => 40;

            public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
            {
                // Always true for holders made by OnCreateViewHolder below, since it always wraps
                // an ImageView.
                if (holder is ImageViewHolder imageHolder)
                {
                    // GetSonoImage picks the drawable id for the current ToogleChecked. The
                    // decoded bitmap is set on the view, and the managed Bitmap wrapper is
                    // disposed when the using block ends.
                    using (var bitmap = BitmapFactory.DecodeResource(context.Resources, GetSonoImage(position)))
                    {
                        imageHolder.Image.SetImageBitmap(bitmap);
                    }
                }
            }

            public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
            {
                // Each page is a single ImageView that fills the pager; no layout file is
                // inflated.
                var imageView = new ImageView(context)
                {
                    LayoutParameters = new ViewGroup.LayoutParams(
                        ViewGroup.LayoutParams.MatchParent,
                        ViewGroup.LayoutParams.MatchParent)
                };
                return new ImageViewHolder(imageView);
            }

            /// <summary>
            /// Returns a drawable id for a page. The branch is chosen by the static ToogleChecked
            /// and the case by position + 1. It returns -1 when ToogleChecked matches none of the
            /// three names or when the position is outside 0 to 39.
            /// </summary>
            public int GetSonoImage(int position)
            {
                // this method is to set images according to position and button is clicked

                int img = -1;

                if (SonoAndImageActivity.ToogleChecked == "2D")
                {
                    // Cases are 1-based: page 0 is case 1 and page 39 is case 40. For example,
                    // page 9 gives hoomaSchematic2D_10.
                    switch (position + 1)
                    {

                        case 1:
                            img = Resource.Drawable.hoomaSchematic2D_1;
                            break;
                        case 2:
                            img = Resource.Drawable.hoomaSchematic2D_2;
                            break;
                        case 3:
                            img = Resource.Drawable.hoomaSchematic2D_3;
                            break;
                        case 4:
                            img = Resource.Drawable.hoomaSchematic2D_4;
                            break;
                        case 5:
                            img = Resource.Drawable.hoomaSchematic2D_5;
                            break;
                        case 6:
                            img = Resource.Drawable.hoomaSchematic2D_6;
                            break;
                        case 7:
                            img = Resource.Drawable.hoomaSchematic2D_7;
                            break;
                        case 8:
                            img = Resource.Drawable.hoomaSchematic2D_8;
                            break;
                        case 9:
                            img = Resource.Drawable.hoomaSchematic2D_9;
                            break;
                        case 10:
                            img = Resource.Drawable.hoomaSchematic2D_10;
                            break;
                        case 11:
                            img = Resource.Drawable.hoomaSchematic2D_11;
                            break;
                        case 12:
                            img = Resource.Drawable.hoomaSchematic2D_12;
                            break;
                        case 13:
                            img = Resource.Drawable.hoomaSchematic2D_13;
                            break;
                        case 14:
                            img = Resource.Drawable.hoomaSchematic2D_14;
                            break;
                        case 15:
                            img = Resource.Drawable.hoomaSchematic2D_15;
                            break;
                        case 16:
                            img = Resource.Drawable.hoomaSchematic2D_16;
                            break;
                        case 17:
                            img = Resource.Drawable.hoomaSchematic2D_17;
                            break;
                        case 18:
                            img = Resource.Drawable.hoomaSchematic2D_18;
                            break;
                        case 19:
                            img = Resource.Drawable.hoomaSchematic2D_19;
                            break;
                        case 20:
                            img = Resource.Drawable.hoomaSchematic2D_20;
                            break;
                        case 21:
                            img = Resource.Drawable.hoomaSchematic2D_21;
                            break;
                        case 22:
                            img = Resource.Drawable.hoomaSchematic2D_22;
                            break;
                        case 23:
                            img = Resource.Drawable.hoomaSchematic2D_23;
                            break;
                        case 24:
                            img = Resource.Drawable.hoomaSchematic2D_24;
                            break;
                        case 25:
                            img = Resource.Drawable.hoomaSchematic2D_25;
                            break;
                        case 26:
                            img = Resource.Drawable.hoomaSchematic2D_26;
                            break;
                        case 27:
                            img = Resource.Drawable.hoomaSchematic2D_27;
                            break;
                        case 28:
                            img = Resource.Drawable.hoomaSchematic2D_28;
                            break;
                        case 29:
                            img = Resource.Drawable.hoomaSchematic2D_29;
                            break;
                        case 30:
                            img = Resource.Drawable.hoomaSchematic2D_30;
                            break;
                        case 31:
                            img = Resource.Drawable.hoomaSchematic2D_31;
                            break;
                        case 32:
                            img = Resource.Drawable.hoomaSchematic2D_32;
                            break;
                        case 33:
                            img = Resource.Drawable.hoomaSchematic2D_33;
                            break;
                        case 34:
                            img = Resource.Drawable.hoomaSchematic2D_34;
                            break;
                        case 35:
                            img = Resource.Drawable.hoomaSchematic2D_35;
                            break;
                        case 36:
                            img = Resource.Drawable.hoomaSchematic2D_36;
                            break;
                        case 37:
                            img = Resource.Drawable.hoomaSchematic2D_37;
                            break;
                        case 38:
                            img = Resource.Drawable.hoomaSchematic2D_38;
                            break;
                        case 39:
                            img = Resource.Drawable.hoomaSchematic2D_39;
                            break;
                        // Last case; any position past 39 matches nothing and leaves img at -1.
                        case 40:
                            img = Resource.Drawable.hoomaSchematic2D_40;
                            break;
                    }
                    // Each branch returns its own result, so a later branch is never checked once
                    // one name has matched.
                    return img;
                }
                else if (SonoAndImageActivity.ToogleChecked == "3D")
                {
                    // Same 1-based mapping as the "2D" branch, onto the hooma3d_ drawables; page 0
                    // gives hooma3d_1.
                    switch ((position + 1))
                    {

                        case 1:
                            img = Resource.Drawable.hooma3d_1;
                            break;
                        case 2:
                            img = Resource.Drawable.hooma3d_2;
                            break;
                        case 3:
                            img = Resource.Drawable.hooma3d_3;
                            break;
                        case 4:
                            img = Resource.Drawable.hooma3d_4;
                            break;
                        case 5:
                            img = Resource.Drawable.hooma3d_5;
                            break;
                        case 6:
                            img = Resource.Drawable.hooma3d_6;
                            break;
                        case 7:
                            img = Resource.Drawable.hooma3d_7;
                            break;
                        case 8:
                            img = Resource.Drawable.hooma3d_8;
                            break;
                        case 9:
                            img = Resource.Drawable.hooma3d_9;
                            break;
                        case 10:
                            img = Resource.Drawable.hooma3d_10;
                            break;
                        case 11:
                            img = Resource.Drawable.hooma3d_11;
                            break;
                        case 12:
                            img = Resource.Drawable.hooma3d_12;
                            break;
                        case 13:
                            img = Resource.Drawable.hooma3d_13;
                            break;
                        case 14:
                            img = Resource.Drawable.hooma3d_14;
                            break;
                        case 15:
                            img = Resource.Drawable.hooma3d_15;
                            break;
                        case 16:
                            img = Resource.Drawable.hooma3d_16;
                            break;
                        case 17:
                            img = Resource.Drawable.hooma3d_17;
                            break;
                        case 18:
                            img = Resource.Drawable.hooma3d_18;
                            break;
                        case 19:
                            img = Resource.Drawable.hooma3d_19;
                            break;
                        case 20:
                            img = Resource.Drawable.hooma3d_20;
                            break;
                        case 21:
                            img = Resource.Drawable.hooma3d_21;
                            break;
                        case 22:
                            img = Resource.Drawable.hooma3d_22;
                            break;
                        case 23:
                            img = Resource.Drawable.hooma3d_23;
                            break;
                        case 24:
                            img = Resource.Drawable.hooma3d_24;
                            break;
                        case 25:
                            img = Resource.Drawable.hooma3d_25;
                            break;
                        case 26:
                            img = Resource.Drawable.hooma3d_26;
                            break;
                        case 27:
                            img = Resource.Drawable.hooma3d_27;
                            break;
                        case 28:
                            img = Resource.Drawable.hooma3d_28;
                            break;
                        case 29:
                            img = Resource.Drawable.hooma3d_29;
                            break;
                        case 30:
                            img = Resource.Drawable.hooma3d_30;
                            break;
                        case 31:
                            img = Resource.Drawable.hooma3d_31;
                            break;
                        case 32:
                            img = Resource.Drawable.hooma3d_32;
                            break;
                        case 33:
                            img = Resource.Drawable.hooma3d_33;
                            break;
                        case 34:
                            img = Resource.Drawable.hooma3d_34;
                            break;
                        case 35:
                            img = Resource.Drawable.hooma3d_35;
                            break;
                        case 36:
                            img = Resource.Drawable.hooma3d_36;
                            break;
                        case 37:
                            img = Resource.Drawable.hooma3d_37;
                            break;
                        case 38:
                            img = Resource.Drawable.hooma3d_38;
                            break;
                        case 39:
                            img = Resource.Drawable.hooma3d_39;
                            break;
                        case 40:
                            img = Resource.Drawable.hooma3d_40;
                            break;
                    }
                    return img;
                }
                else if (SonoAndImageActivity.ToogleChecked == "Schematic")
                {
                    // Same 1-based mapping onto the SchematicImages_ drawables; this set is used
                    // after OnCreate and whenever the Schematic toggle is on.
                    switch (position + 1)
                    {

                        case 1:
                            img = Resource.Drawable.SchematicImages_1;
                            break;
                        case 2:
                            img = Resource.Drawable.SchematicImages_2;
                            break;
                        case 3:
                            img = Resource.Drawable.SchematicImages_3;
                            break;
                        case 4:
                            img = Resource.Drawable.SchematicImages_4;
                            break;
                        case 5:
                            img = Resource.Drawable.SchematicImages_5;
                            break;
                        case 6:
                            img = Resource.Drawable.SchematicImages_6;
                            break;
                        case 7:
                            img = Resource.Drawable.SchematicImages_7;
                            break;
                        case 8:
                            img = Resource.Drawable.SchematicImages_8;
                            break;
                        case 9:
                            img = Resource.Drawable.SchematicImages_9;
                            break;
                        case 10:
                            img = Resource.Drawable.SchematicImages_10;
                            break;
                        case 11:
                            img = Resource.Drawable.SchematicImages_11;
                            break;
                        case 12:
                            img = Resource.Drawable.SchematicImages_12;
                            break;
                        case 13:
                            img = Resource.Drawable.SchematicImages_13;
                            break;
                        case 14:
                            img = Resource.Drawable.SchematicImages_14;
                            break;
                        case 15:
                            img = Resource.Drawable.SchematicImages_15;
                            break;
                        case 16:
                            img = Resource.Drawable.SchematicImages_16;
                            break;
                        case 17:
                            img = Resource.Drawable.SchematicImages_17;
                            break;
                        case 18:
                            img = Resource.Drawable.SchematicImages_18;
                            break;
                        case 19:
                            img = Resource.Drawable.SchematicImages_19;
                            break;
                        case 20:
                            img = Resource.Drawable.SchematicImages_20;
                            break;
                        case 21:
                            img = Resource.Drawable.SchematicImages_21;
                            break;
                        case 22:
                            img = Resource.Drawable.SchematicImages_22;
                            break;
                        case 23:
                            img = Resource.Drawable.SchematicImages_23;
                            break;
                        case 24:
                            img = Resource.Drawable.SchematicImages_24;
                            break;
                        case 25:
                            img = Resource.Drawable.SchematicImages_25;
                            break;
                        case 26:
                            img = Resource.Drawable.SchematicImages_26;
                            break;
                        case 27:
                            img = Resource.Drawable.SchematicImages_27;
                            break;
                        case 28:
                            img = Resource.Drawable.SchematicImages_28;
                            break;
                        case 29:
                            img = Resource.Drawable.SchematicImages_29;
                            break;
                        case 30:
                            img = Resource.Drawable.SchematicImages_30;
                            break;
                        case 31:
                            img = Resource.Drawable.SchematicImages_31;
                            break;
                        case 32:
                            img = Resource.Drawable.SchematicImages_32;
                            break;
                        case 33:
                            img = Resource.Drawable.SchematicImages_33;
                            break;
                        case 34:
                            img = Resource.Drawable.SchematicImages_34;
                            break;
                        case 35:
                            img = Resource.Drawable.SchematicImages_35;
                            break;
                        case 36:
                            img = Resource.Drawable.SchematicImages_36;
                            break;
                        case 37:
                            img = Resource.Drawable.SchematicImages_37;
                            break;
                        case 38:
                            img = Resource.Drawable.SchematicImages_38;
                            break;
                        case 39:
                            img = Resource.Drawable.SchematicImages_39;
                            break;
                        case 40:
                            img = Resource.Drawable.SchematicImages_40;
                            break;

                    }
                    return img;
                }
                // Reached only when ToogleChecked is none of "2D", "3D" or "Schematic"; img is
                // still -1 here.
                return img;
            }

            /// <summary>
            /// Holder that keeps the page's ImageView so OnBindViewHolder can set its bitmap
            /// without casting.
            /// </summary>
            public class ImageViewHolder : RecyclerView.ViewHolder
            {
                public ImageView Image { get; }

                public ImageViewHolder(View itemView) : base(itemView)
                {
                    // The `as` cast gives null if the view is not an ImageView; OnCreateViewHolder
                    // always passes one.
                    Image = itemView as ImageView;
                }
            }
        }
    }
}
