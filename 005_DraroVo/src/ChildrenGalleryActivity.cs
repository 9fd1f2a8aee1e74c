/*
 * The active child's album: a picture for each milestone (its name is the file name)
 * and the titled daily pictures, three to a row (GalleryChildrenAdapter, AddImageGalleryCell). A cell opens
 * SelectGalleryImageActivity, which stores the picture and its "-min" thumbnail under Folder and comes back
 * here; "new daily picture" asks for a title first (SetImageTitleDialogFragment).
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using AndroidX.AppCompat.App;
using DraroVo.classes;
using DraroVo.Models;
using Path = System.IO.Path;

namespace DraroVo
{
    [Activity(Label = "آلبوم فرزند", Theme = "@style/MyTheme", ScreenOrientation = ScreenOrientation.Portrait, LaunchMode = LaunchMode.SingleTask)]
    public class ChildrenGalleryActivity : AppCompatActivity
    {
        /// <summary>The milestones: file name and caption.</summary>
        static readonly string[,] Events =
        {
            { "birth", "روز تولد" }, { "firstbath", "اولین حمام" }, { "firstsmile", "اولین لبخند" }, { "firsttooth", "اولین دندان" },
            { "firstfood", "اولین غذا" }, { "firstcrawl", "اولین چهار دست و پا" }, { "firststep", "اولین قدم" }, { "firstword", "اولین کلمه" },
            { "firstbirthday", "اولین تولد" }
        };

        /// <summary>The album folder of the active child: FilesDir/GalleryChildren/{id} (daily pictures in its "daily" folder).</summary>
        public static string Folder => Path.Combine(Application.Context.FilesDir.AbsolutePath, "GalleryChildren", (new Database().GetActiveChild()?.id ?? -1).ToString());

        ListView listview;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.ChildrenGalleryLayout);
            listview = FindViewById<ListView>(Resource.Id.listview1);
            Child child = new Database().GetActiveChild();
            FindViewById<TextView>(Resource.Id.tvTitle).Text = "آلبوم عکس " + child?.Name;
            FindViewById<ImageButton>(Resource.Id.btBack).Click += (s, e) => Finish();
            FindViewById<Button>(Resource.Id.btAddDaily).Click += (s, e) =>
                SetImageTitleDialogFragment.NewInstance(this, null).Show(FragmentManager, "SetImageTitle");
        }

        protected override void OnResume()
        {
            base.OnResume();
            var images = new List<ChildEventImage>();
            for (int i = 0; i < Events.GetLength(0); i++)
                images.Add(new ChildEventImage { Type = Events[i, 0], Text = Events[i, 1] });
            string daily = Path.Combine(Folder, "daily");
            if (Directory.Exists(daily))
                foreach (var file in new DirectoryInfo(daily).GetFiles("*.png").Where(f => !f.Name.EndsWith("-min.png")).OrderBy(f => f.LastWriteTimeUtc))
                    images.Add(new ChildEventImage { Type = "daily", Text = Path.GetFileNameWithoutExtension(file.Name) });
            listview.Adapter = new GalleryChildrenAdapter(this, images.Chunk(3).ToList());
        }
    }
}
