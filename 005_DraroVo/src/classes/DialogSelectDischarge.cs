/*
 * Shows seven discharge images, of which at most one can be selected, and on closing reports the
 * selection's number to the CalendarActivity given to the constructor, or null when nothing is
 * selected. Each image's Tag holds a number and a label separated by '-'. The number becomes Index
 * and is what gets reported, and the label is shown as a chip in LinearKeywords. The constructor's
 * index preselects an image when the view is built, imgClick switches or clears the selection, and
 * the overridden Dismiss turns the selected view back into its number through the tag.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using FFImageLoading;
using FFImageLoading.Transformations;
using ImageViews.Rounded;
using DraroVo;
using String = System.String;

namespace DraroVo.classes
{
    class DialogSelectDischarge : AppCompatDialogFragment
    {
        RoundedImageView imgDischargeNo;
        RoundedImageView imgDischargeSpotting;
        RoundedImageView imgDischargeSticky;
        RoundedImageView imgDischargeCreamy;
        RoundedImageView imgDischargeEggwhite;
        RoundedImageView imgDischargeWatery;
        RoundedImageView imgDischargeUnusual;
        int IdClicked;
        /// <summary>
        /// View id of the selected image, or null; Dismiss reads the reported number from this
        /// view's tag.
        /// </summary>
        int? Id;
        /// <summary>
        /// Number of the selected image, either from the constructor or parsed from a tag; imgClick
        /// uses it to find which border to reset.
        /// </summary>
        int? Index;

        CalendarActivity CX;
        LinearLayout LinearKeywords;
        GeneralMethods GM = new GeneralMethods();
        View V;
        /// <summary>
        /// Only stores the activity and the preselected number; views don't exist yet and are
        /// looked up in OnCreateView.
        /// </summary>
        public DialogSelectDischarge(CalendarActivity cx, int? index)

        {
            Id = null;
            CX = cx;
            Index = index;

        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            this.Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            V = inflater.Inflate(DraroVo.Resource.Layout.dialogselectdischarge, container, false);

            imgDischargeNo = V.FindViewById<RoundedImageView>(Resource.Id.imgDischargeNo);

            imgDischargeSpotting = V.FindViewById<RoundedImageView>(Resource.Id.imgDischargeSpotting);
            imgDischargeSticky = V.FindViewById<RoundedImageView>(Resource.Id.imgDischargeSticky);
            imgDischargeCreamy= V.FindViewById<RoundedImageView>(Resource.Id.imgDischargeCreamy);
            imgDischargeEggwhite = V.FindViewById<RoundedImageView>(Resource.Id.imgDischargeEggwhite);
            imgDischargeWatery= V.FindViewById<RoundedImageView>(Resource.Id.imgDischargeWatery);
            imgDischargeUnusual= V.FindViewById<RoundedImageView>(Resource.Id.imgDischargeUnusual);

            Button bt = V.FindViewById<Button>(Resource.Id.button1);
            bt.Click += Bt_Click;

            LinearKeywords = V.FindViewById<LinearLayout>(Resource.Id.linearKeywords);


            // Every image shares imgClick, which tells them apart by the sender.
            imgDischargeNo.Click += imgClick;
            imgDischargeSpotting.Click += imgClick;
            imgDischargeSticky.Click += imgClick;
            imgDischargeEggwhite.Click += imgClick;
            imgDischargeCreamy.Click += imgClick;
            imgDischargeWatery.Click += imgClick;
            imgDischargeUnusual.Click += imgClick;

            // Runs last because it needs the image views and LinearKeywords looked up above.
            InitializeSelectedIcons();

            return V;
        }

        public void InitializeSelectedIcons()
        {
            // Cases 1 to 7 map numbers to images; any other value selects nothing, and the chip
            // created here is never added.
            if (Index != null)
            {
                TextviewWithCloseButton tv = new TextviewWithCloseButton(CX, false);

                switch (Index)
                {
                    // Each case gives its image the selected border colour, shows the label after
                    // the '-' in its tag as a chip, and records the image's view id so Dismiss can
                    // report it.
                    case 7: imgDischargeUnusual.BorderColor = (int)Color.ParseColor("#90a97cca");
                        tv.Text = imgDischargeUnusual.Tag.ToString().Split(new[] { '-' })[1];
                        LinearKeywords.AddView(tv);
                        Id = imgDischargeUnusual.Id;
                        
                        break;
                    case 3: imgDischargeSticky.BorderColor = (int)Color.ParseColor("#90a97cca");
                        tv.Text = imgDischargeSticky.Tag.ToString().Split(new[] { '-' })[1];
                        LinearKeywords.AddView(tv);
                        Id = imgDischargeSticky.Id;
                        
                        break;
                    case 4: imgDischargeCreamy.BorderColor = (int)Color.ParseColor("#90a97cca");
                        tv.Text = imgDischargeCreamy.Tag.ToString().Split(new[] { '-' })[1];
                        LinearKeywords.AddView(tv);
                        Id = imgDischargeCreamy.Id;
                        
                        break;
                    case 6: imgDischargeWatery.BorderColor = (int)Color.ParseColor("#90a97cca");
                        tv.Text = imgDischargeWatery.Tag.ToString().Split(new[] { '-' })[1];
                        LinearKeywords.AddView(tv);
                        Id = imgDischargeWatery.Id;
                        
                        break;
                    case 1: imgDischargeNo.BorderColor = (int)Color.ParseColor("#90a97cca");
                        tv.Text = imgDischargeNo.Tag.ToString().Split(new[] { '-' })[1];
                        LinearKeywords.AddView(tv);
                        Id = imgDischargeNo.Id;
                        
                        break;
                    case 5: imgDischargeEggwhite.BorderColor = (int)Color.ParseColor("#90a97cca");
                        tv.Text = imgDischargeEggwhite.Tag.ToString().Split(new[] { '-' })[1];
                        LinearKeywords.AddView(tv);
                        Id = imgDischargeEggwhite.Id;
                        
                        break;
                    case 2: imgDischargeSpotting.BorderColor = (int)Color.ParseColor("#90a97cca");
                        tv.Text = imgDischargeSpotting.Tag.ToString().Split(new[] { '-' })[1];
                        LinearKeywords.AddView(tv);
                        Id = imgDischargeSpotting.Id;
                        
                        break;

                }
            }
         
        }
        /// <summary>
        /// Closes through the overridden Dismiss, so the selection is reported.
        /// </summary>
        void Bt_Click(object sender, EventArgs e)
        {
            this.Dismiss();
        }

        /// <summary>
        /// Every call to Dismiss reports the selection first: a tag such as "5-label" gives 5, and
        /// no selection passes null to SetimgDischarges.
        /// </summary>
        public override void Dismiss()
         {
            int? index = null;

            if (Id != null)
            {
                RoundedImageView iv = V.FindViewById<RoundedImageView>((int)Id);
                // int.Parse throws if the part before the first '-' is not a whole number.
                index = int.Parse(iv.Tag.ToString().Split(new[] { '-' })[0]);
                

            }
            CX.SetimgDischarges(index);
            base.Dismiss();
        }

        void imgClick(object sender, EventArgs e)
        {
            RoundedImageView imgSelected = sender as RoundedImageView;

            // Chips are cleared before anything else, so both deselecting and switching leave at
            // most one chip.
            LinearKeywords.RemoveAllViews();

            // Clicking the selected image again deselects it: Id and Index both become null, and
            // it gets the unselected border colour.
            if (Id == imgSelected.Id)
            {
                Id = null;
                Index = null;
                imgSelected.BorderColor = (int)Color.ParseColor("#90a1cb39");
                return;
            }

            // Resets the border of the previous selection. This relies on the numbers in the tags
            // matching the case numbers here, since Index comes from a tag prefix.
            if (Index != null)
            {
                switch (Index)
                {
                    case 7:
                        imgDischargeUnusual.BorderColor = (int)Color.ParseColor("#90a1cb39");
                        break;
                    case 3:
                        imgDischargeSticky.BorderColor = (int)Color.ParseColor("#90a1cb39");
                        break;
                    case 4:
                        imgDischargeCreamy.BorderColor = (int)Color.ParseColor("#90a1cb39");
                        break;
                    case 6:
                        imgDischargeWatery.BorderColor = (int)Color.ParseColor("#90a1cb39");
                        break;
                    case 1:
                        imgDischargeNo.BorderColor = (int)Color.ParseColor("#90a1cb39");
                        break;
                    case 5:
                        imgDischargeEggwhite.BorderColor = (int)Color.ParseColor("#90a1cb39");
                        break;
                    case 2:
                        imgDischargeSpotting.BorderColor = (int)Color.ParseColor("#90a1cb39");
                        break;

                }

            }

            // The clicked image becomes the selection, and Index is parsed from its tag prefix;
            // for example, tag "3-label" gives Index 3 and chip text "label".
            Id = imgSelected.Id;
            imgSelected.BorderColor = (int)Color.ParseColor("#90a97cca");


            TextviewWithCloseButton tv = new TextviewWithCloseButton(CX, false);
            string[] vector = imgSelected.Tag.ToString().Split(new[] { '-' });
            tv.Text = vector[1];
            Index = int.Parse(vector[0]);
            LinearKeywords.AddView(tv);

        }
    }
}
