/*
 * Hosts a full-screen image editor that loads the image from "ImagePath", shrinks it to at most
 * 1500 px on its longer side, and adds a sticker toolbar built from locally stored sticker
 * categories. A background worker downloads categories newer than the stored sticker version,
 * saves them to the database, records the new highest version and rebuilds that toolbar. Choosing
 * a category loads its stickers from the database or the API off the UI thread, groups them in
 * fours and shows them in a DialogStickers fragment; InsertStickerImage adds a sticker to the
 * image as a custom view. Saving either hands the image back to the caller (EditMode) or writes it
 * to the device gallery. A small popup with front/back buttons is shown only while a custom view
 * is selected.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using DraroVo.classes;
using DraroVo.Models;
using Syncfusion.SfImageEditor.Android;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
namespace DraroVo
{
    [Activity(Label = "ImageEditorActivity")]
    public class ImageEditorActivity : AppCompatActivity
    {
        /// <summary>
        /// Toolbar item that carries a sticker category id in CustomName, because its Text is just
        /// a blank space; OnToolbarItemSelected parses the id back out.
        /// </summary>
        public class CustomToolbarItem : ToolbarItem
        {
            public string CustomName { get; set; }
        }

        SfImageEditor editor;
        GeneralMethods GM = new GeneralMethods();
        Database db = new Database();
        /// <summary>
        /// Read from the "EditMode" extra; it decides whether a save returns the image to the
        /// caller or stores it in the gallery.
        /// </summary>
        public bool EditMode { get; private set; }
        /// <summary>
        /// Set by the "Replace" item and cleared by "back" or "Add"; while it is set, picking one
        /// of the ITypogy items first deletes the selected element.
        /// </summary>
        private bool isReplaced;
        /// <summary>
        /// True while the selected editor element is a custom view (sticker), and false for any
        /// other selection.
        /// </summary>
        private bool StickerSelected;
        /// <summary>
        /// Holds the most recent transaction used to show the sticker dialog.
        /// </summary>
        FragmentTransaction ft;
        private List<StickersCategory> liststickCat;
        private List<ToolbarItem> CustomViewItems;
        /// <summary>
        /// True only while InsertStickerImage is adding a view.
        /// </summary>
        bool RunNewSticker = false;
        /// <summary>
        /// The input image path; in EditMode it is replaced with the path of the saved output
        /// before the activity finishes.
        /// </summary>
        string ImagePath;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            AppCompatDelegate.CompatVectorFromResourcesEnabled = true;
            // The editor is created in code rather than from a layout and becomes the entire
            // content view below.
            editor = new SfImageEditor(this);
            editor.LayoutDirection = LayoutDirection.Ltr;
            View v = this.LayoutInflater.Inflate(Resource.Layout.ImageEditorTools, null);
            ImageView imgBack = v.FindViewById<ImageView>(Resource.Id.imgEditorMock);
            ImageView imgFront = v.FindViewById<ImageView>(Resource.Id.imgEditorMock2);
            imgBack.Click += ImgBack_Click;
            imgFront.Click += ImgFront_Click;
            // The front/back popup is one ninth of MainActivity.dpWidth wide and is shown and
            // hidden by ShowFrontBack.
            Popupbackfront = new PopupWindow(v, (MainActivity.dpWidth / 9), ViewGroup.LayoutParams.WrapContent);
            EditMode = Intent.GetBooleanExtra("EditMode", false);
            ImagePath = Intent.GetStringExtra("ImagePath");
            SetContentView(editor);
            // Stays 0 when there are no local categories or no stored sticker version, so the
            // background fetch then asks for categories from version 0.
            int versioncode = 0;
            // Only text can be rotated until a sticker is selected; Editor_ItemSelected switches
            // this back and forth.
            editor.RotatableElements = ImageEditorElements.Text;
            liststickCat = db.GetStickerCategory(false);
            if (liststickCat != null)
            {
                if (liststickCat.Count != 0)
                {
                    CustomViewItems = new List<ToolbarItem>();
                    // Icon files live under stickers/main. A downloaded category uses
                    // main/{id}.png, a free category or any category when BanooAccess is set uses
                    // main/update/{id}.png, and all others use main/locked/{id}.png. For example,
                    // a locked category 7 uses .../stickers/main/locked/7.png.
                    string pathCategory = Application.Context.FilesDir.AbsolutePath + "/stickers/main";
                    foreach (StickersCategory st in liststickCat)
                    {
                        if (st.Status == "Downloaded")
                        {
                            CustomViewItems.Add(new CustomToolbarItem()
                            {
                                Icon = GM.GetImageBitmapFromPath(pathCategory + "/" + st.id.ToString() + ".png"),
                                CustomName = st.id.ToString(),
                                IconHeight = 70,
                                TextHeight = 3,
                                Text = " ",
                            });
                        }
                        else
                        {
                            if (st.IsFree)
                                CustomViewItems.Add(new CustomToolbarItem()
                                {
                                    Icon = GM.GetImageBitmapFromPath(pathCategory + "/update/" + st.id.ToString() + ".png"),
                                    CustomName = st.id.ToString(),
                                    IconHeight = 70,
                                    TextHeight = 3,
                                    Text = " ",
                                });
                            else
                            {
                                if (MainActivity.BanooAccess)
                                    CustomViewItems.Add(new CustomToolbarItem()
                                    {
                                        Icon = GM.GetImageBitmapFromPath(pathCategory + "/update/" + st.id.ToString() + ".png"),
                                        CustomName = st.id.ToString(),
                                        IconHeight = 70,
                                        TextHeight = 3,
                                        Text = " ",
                                    });
                                else
                                    CustomViewItems.Add(new CustomToolbarItem()
                                    {
                                        Icon = GM.GetImageBitmapFromPath(pathCategory + "/locked/" + st.id.ToString() + ".png"),
                                        CustomName = st.id.ToString(),
                                        IconHeight = 70,
                                        TextHeight = 3,
                                        Text = " ",
                                    });
                            }
                        }
                    }
                    // StickerVersionCode is nullable; when it has a value it becomes the version
                    // sent to the server.
                    if (MainActivity.PInfo.StickerVersionCode != null)
                    {
                        versioncode = (int)MainActivity.PInfo.StickerVersionCode;
                    }
                    var stickersItem = new FooterToolbarItem()
                    {
                        Icon = BitmapFactory.DecodeResource(Resources, Resource.Drawable.ic_emot),
                        Name = "sticker",
                        SubItems = CustomViewItems,
                        TextHeight = 70
                    };
                    // The sticker item goes first and a "Close" header item is added last;
                    // OnToolbarItemSelected finishes the activity when Close is chosen.
                    editor.ToolbarSettings.ToolbarItems.Insert(0, stickersItem);
                    HeaderToolbarItem headerToolbarItem = new HeaderToolbarItem() { Icon = BitmapFactory.DecodeResource(Resources, Resource.Drawable.ic_close), Name = "Close" };
                    editor.ToolbarSettings.ToolbarItems.Insert(editor.ToolbarSettings.ToolbarItems.Count, headerToolbarItem);
                }
                // Unselect is only subscribed when the category query returned a list, even an
                // empty one.
                editor.ItemUnselected += Editor_ItemUnselected;
            }

            // Runs off the UI thread. It fetches categories newer than versioncode, inserts each
            // one, reloads the full list, and stores its highest VersionCode back into PInfo. For
            // example, if the new rows bring the highest version to 12, the next launch asks from
            // 12. Toasts are sent to the UI thread.
            ThreadPool.QueueUserWorkItem(o =>
            {
                List<StickersCategory> listStickersCat = APIMethodes.shared.GetNewStickersCategory(versioncode);
                if (listStickersCat != null && listStickersCat.Count != 0)
                {
                    foreach (StickersCategory st in listStickersCat)
                        db.InserToTable(st, "ZenvariaData.db");
                    liststickCat = db.GetStickerCategory(false);
                    MainActivity.PInfo.StickerVersionCode = liststickCat.Max(c => c.VersionCode);
                    bool done = db.InsertOrUpdateTable(MainActivity.PInfo, "ZenvariaData.db");
                    if (!done)
                        RunOnUiThread(() =>
                        {
                            Toast.MakeText(this, "مشکل در ذخیره سازی اطلاعات", ToastLength.Long).Show();
                        });
                    else
                    {
                        RunOnUiThread(() =>
                        {
                            GM.CustomToast(this, "" + GM.KindlyName + " استیکر های belnetra به ویرایشگر اضافه شد");
                        });
                    }
                    // Called from this worker thread; UpdateToolbarSticker itself marshals only
                    // the toolbar change to the UI thread.
                    UpdateToolbarSticker();
                }
            });

            if (editor.Bitmap != null)
            {
                editor.Bitmap.Dispose();
            }

            editor.ToolbarSettings.ToolbarItemSelected += OnToolbarItemSelected;

            if (!string.IsNullOrEmpty(ImagePath))
            {
                Bitmap imgEditor = GM.GetImageBitmapFromPath(ImagePath);
                // Images whose longer side is over 1500 px are scaled to keep their aspect ratio.
                // For example, 3000×2000 gives a factor of 1500/3000 = 0.5 and becomes 1500×1000;
                // 1200×800 is left as it is.
                var maxSize = Math.Max(imgEditor.Height, imgEditor.Width);
                if (maxSize > 1500)
                {
                    imgEditor = GM.BITMAP_RESIZER(imgEditor, (int)((1500 / (double)maxSize) * imgEditor.Width), (int)((1500 / (double)maxSize) * imgEditor.Height));
                }
                editor.Bitmap = imgEditor;
                imgEditor = null;
            }

            editor.ItemSelected += Editor_ItemSelected;
            editor.ImageSaving += Editor_ImageSaving;
        }

        /// <summary>
        /// Each branch sets e.Cancel and decodes the editor's output stream itself, so the editor's
        /// own save step is replaced by the handling below.
        /// </summary>
        private void Editor_ImageSaving(object sender, ImageSavingEventArgs e)
        {
            if (EditMode)
            {
                e.Cancel = true;
                Bitmap img = BitmapFactory.DecodeStream(e.Stream);
                string path = Application.Context.FilesDir.AbsolutePath;
                // The result is written as imgedittemp.png in the app's files directory, and
                // ImagePath now points to it before Ok is returned to the caller.
                ImagePath = System.IO.Path.Combine(path, "imgedittemp.png");
                GM.SaveImageInPath(img, ImagePath, Bitmap.CompressFormat.Png);
                SetResult(Result.Ok);
                Finish();
            }
            else
            {
                // From API 29 the image goes to the gallery through MediaStore without a storage
                // permission, and the activity closes right away with no confirmation.
                if ((int)Build.VERSION.SdkInt >= (int)BuildVersionCodes.Q)
                {
                    e.Cancel = true;
                    Bitmap img = BitmapFactory.DecodeStream(e.Stream);
                    SaveImageToGallery(img);
                    GM.CustomToast(this, "عکس با موفقیت در گالری ذخیره شد.");
                    Finish();
                }
                else
                {
                    bool isPermitted = false;
                    // Below API 29, writing to public Pictures needs the write permission. If it
                    // is missing, it is requested with code 72 and this save is cancelled, so the
                    // user has to save again after granting it.
                    if ((ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.WriteExternalStorage) == Permission.Granted))
                    {
                        isPermitted = true;
                    }
                    else
                    {
                        isPermitted = false;
                        RequestPermissions(new string[] { Android.Manifest.Permission.WriteExternalStorage }, 72);
                    }
                    if (isPermitted)
                    {
                        e.Cancel = true;
                        Bitmap img = BitmapFactory.DecodeStream(e.Stream);
                        // Asks for confirmation before writing. The decoded bitmap is captured by
                        // the positive handler, which saves it and closes the activity.
                        // SetCancelable(false) means the dialog can only be dismissed through one
                        // of its buttons.
                        var alertCloseConfirm = new AndroidX.AppCompat.App.AlertDialog.Builder(this, Resource.Style.MyDialogTheme);
                        alertCloseConfirm.SetMessage("آیا تغییرات ویرایشی تمام شده و می خواهید در گالری عکس های شما ذخیره شود؟");
                        alertCloseConfirm.SetTitle("ذخیره عکس");
                        alertCloseConfirm.SetPositiveButton("بلی!", (IntentSender, EventArgs) =>
                        {
                            SaveImageToGalleryLegacy(img);
                            GM.CustomToast(this, "عکس در گالری ذخیره شد.");
                            Finish();
                        });
                        alertCloseConfirm.SetNegativeButton("خیر!", (IntentSender, EventArgs) =>
                        {
                            e.Cancel = true;
                        });
                        alertCloseConfirm.SetCancelable(false);
                        alertCloseConfirm.SetIcon(Resource.Drawable.Tabtab2);
                        alertCloseConfirm.Show();
                    }
                    else
                    {
                        e.Cancel = true;
                    }
                }
            }
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            // Answers the code-72 request from the legacy save path; it only reports the outcome
            // in a toast and does not start the save.
            if (requestCode == 72 && grantResults.Length == 1)
            {
                if (grantResults[0] == Permission.Granted)
                {
                    GM.CustomToast(this, "اجازه دسترسی داده شد، بار دیگر ذخیره نمایید!");
                }
                else
                {
                    GM.CustomToast(this, "اجازه دسترسی به گالری داده نشد!");
                }
            }
        }

        /// <summary>
        /// Popup button that moves the selected element above the others.
        /// </summary>
        private void ImgFront_Click(object sender, EventArgs e)
        {
            editor.BringToFront();
        }

        /// <summary>
        /// Popup button that moves the selected element below the others.
        /// </summary>
        private void ImgBack_Click(object sender, EventArgs e)
        {
            editor.SendToBack();
        }

        /// <summary>
        /// Hides the front/back popup whenever nothing is selected.
        /// </summary>
        private void Editor_ItemUnselected(object sender, ItemUnselectedEventArgs e)
        {
            ShowFrontBack(false);
        }

        /// <summary>
        /// Rebuilds the sticker submenu from the database, using the same icon path rules as
        /// OnCreate. Loading and decoding happen on the calling thread, and only the toolbar change
        /// runs on the UI thread.
        /// </summary>
        public void UpdateToolbarSticker()
        {
            liststickCat = db.GetStickerCategory(false);
            CustomViewItems = new List<ToolbarItem>();
            string pathCategory = Application.Context.FilesDir.AbsolutePath + "/stickers/main";
            CustomViewItems.Clear();
            foreach (StickersCategory st in liststickCat)
            {
                if (st.Status == "Downloaded")
                {
                    CustomViewItems.Add(new CustomToolbarItem()
                    {
                        Icon = GM.GetImageBitmapFromPath(pathCategory + "/" + st.id.ToString() + ".png"),
                        CustomName = st.id.ToString(),
                        IconHeight = 70,
                        TextHeight = 3,
                        Text = " ",
                    });
                }
                else
                {
                    if (st.IsFree)
                        CustomViewItems.Add(new CustomToolbarItem()
                        {
                            Icon = GM.GetImageBitmapFromPath(pathCategory + "/update/" + st.id.ToString() + ".png"),
                            CustomName = st.id.ToString(),
                            IconHeight = 70,
                            TextHeight = 3,
                            Text = " ",
                        });
                    else
                    {
                        if (MainActivity.BanooAccess)
                            CustomViewItems.Add(new CustomToolbarItem()
                            {
                                Icon = GM.GetImageBitmapFromPath(pathCategory + "/update/" + st.id.ToString() + ".png"),
                                CustomName = st.id.ToString(),
                                IconHeight = 70,
                                TextHeight = 3,
                                Text = " ",
                            });
                        else
                            CustomViewItems.Add(new CustomToolbarItem()
                            {
                                Icon = GM.GetImageBitmapFromPath(pathCategory + "/locked/" + st.id.ToString() + ".png"),
                                CustomName = st.id.ToString(),
                                IconHeight = 70,
                                TextHeight = 3,
                                Text = " ",
                            });
                    }
                }
            }
            RunOnUiThread(() =>
            {
                var stickersItem = new FooterToolbarItem()
                {
                    Icon = BitmapFactory.DecodeResource(Resources, Resource.Drawable.ic_emot),
                    Name = "sticker",
                    SubItems = CustomViewItems,
                    TextHeight = 70
                };
                // Replaces an existing sticker entry at index 0 instead of adding a second one; it
                // inserts when OnCreate added none because the local category list was empty.
                if (editor.ToolbarSettings.ToolbarItems[0].Name == "sticker")
                    editor.ToolbarSettings.ToolbarItems[0] = stickersItem;
                else
                    editor.ToolbarSettings.ToolbarItems.Insert(0, stickersItem);
            });
        }

        /// <summary>
        /// A selection with CustomViewSettings is a sticker: rotation switches to custom views, an
        /// ImageView sender is capped at screen size, and the popup opens. Any other selection
        /// restores text rotation and hides the popup.
        /// </summary>
        private void Editor_ItemSelected(object sender, ItemSelectedEventArgs e)
        {
            if (e.Settings is CustomViewSettings customViewSettings)
            {
                editor.RotatableElements = ImageEditorElements.Custom;
                if (sender is ImageView ig)
                {
                    ig.SetMaxHeight(MainActivity.dpHeight);
                    ig.SetMaxWidth(MainActivity.dpWidth);
                }
                StickerSelected = true;
                ShowFrontBack(true);
            }
            else
            {
                StickerSelected = false;
                editor.RotatableElements = ImageEditorElements.Text;
                ShowFrontBack(false);
            }
        }
        PopupWindow Popupbackfront;
        /// <summary>
        /// Checks IsShowing first, so repeated show or hide calls have no further effect; the popup
        /// is anchored at the right centre of the editor.
        /// </summary>
        private void ShowFrontBack(bool Show)
        {
            if (!Show)
            {
                if (Popupbackfront.IsShowing)
                    Popupbackfront.Dismiss();
            }
            else
            {
                if (!Popupbackfront.IsShowing)
                    Popupbackfront.ShowAtLocation(editor, GravityFlags.Right | GravityFlags.Center, 0, 0);
            }
        }



        /// <summary>
        /// Dispatches on the item name. Close finishes the activity at once, and "StickerSelected"
        /// moves its sub-items to the footer. A CustomToolbarItem is treated as a sticker category
        /// and maps to its id; every other item maps to its Text before the replace-mode and
        /// ordering checks below.
        /// </summary>
        private void OnToolbarItemSelected(object sender, ToolbarItemSelectedEventArgs e)
        {
            string toolbarItemName = e.ToolbarItem.Name;
            if (toolbarItemName == "Close")
            {
                Finish();
                OverridePendingTransition(Resource.Animation.abc_fade_in, Resource.Animation.abc_slide_out_bottom);
                return;
            }
            else if (toolbarItemName == "back")
            {
                isReplaced = false;
            }
            else if (toolbarItemName == "StickerSelected")
            {

                e.MoveSubItemsToFooterToolbar = true;
            }
            else
            {
                if (e.ToolbarItem is CustomToolbarItem customItem)
                {
                    toolbarItemName = customItem.CustomName;
                    int CategoryId = -1;
                    int.TryParse(toolbarItemName, out CategoryId);
                    List<Sticker[]> Stickers = new List<Sticker[]>();
                    if (CategoryId > -1)
                    {
                        // If no category matches, cat is null and reading its Status throws inside
                        // the try, which leads to the error toast.
                        StickersCategory cat = liststickCat.Find(c => c.id == CategoryId);
                        ThreadPool.QueueUserWorkItem(o =>
                        {
                            List<Sticker> ListStickers = new List<Sticker>();
                            try
                            {
                                // Downloaded categories come from the local database, and all
                                // others are requested from the API by category id.
                                if (cat.Status == "Downloaded")
                                {
                                    ListStickers = db.GetStickers(cat.id);
                                }
                                else
                                {
                                    ListStickers = APIMethodes.shared.SelectStickersByCategory(CategoryId);
                                }
                            }
                            catch
                            {
                                ListStickers = new List<Sticker>();
                            }
                            RunOnUiThread(() =>
                            {
                                if (ListStickers == null || ListStickers.Count == 0)
                                {
                                    GM.CustomToast(this, "خطا در دریافت استیکرها");
                                    return;
                                }
                                // Splits the stickers into rows of at most four. For example, 10
                                // stickers give i = 0, 4, 8 and rows of 4, 4 and 2.
                                for (int i = 0; i < ListStickers.Count; i += 4)
                                {
                                    int RemainSticker = ListStickers.Count - i;
                                    Stickers.Add(ListStickers.Skip(i).Take(Math.Min(4, RemainSticker)).ToArray());
                                }
                                // Any dialog already shown under the "dialog" tag is removed in
                                // the same transaction, and the transaction is added to the back
                                // stack before the new dialog is shown.
                                ft = FragmentManager.BeginTransaction();
                                Fragment prev = FragmentManager.FindFragmentByTag("dialog");
                                if (prev != null)
                                {
                                    ft.Remove(prev);
                                }
                                ft.AddToBackStack(null);
                                DialogStickers stickersDialog = new DialogStickers(this, cat, Stickers);
                                stickersDialog.Show(ft, "dialog");
                            });
                        });
                    }

                }
                else if (e.ToolbarItem is FooterToolbarItem)
                {
                    // Footer items and all other non-sticker items are handled the same way: the
                    // name comes from Text, and their sub-items stay where they are.
                    toolbarItemName = e.ToolbarItem.Text;
                    e.MoveSubItemsToFooterToolbar = false;
                }
                else
                {
                    toolbarItemName = e.ToolbarItem.Text;
                    e.MoveSubItemsToFooterToolbar = false;
                }
                if (toolbarItemName == "Replace")
                {
                    isReplaced = true;
                }
                else if (toolbarItemName == "back")
                {
                    isReplaced = false;
                }
                else if (toolbarItemName == "Add")
                {
                    isReplaced = false;
                }

                if (isReplaced)
                {
                    // In replace mode, choosing one of the six typography items first deletes the
                    // selected element, so the new typography takes its place.
                    if (toolbarItemName == "ITypogy1" || toolbarItemName == "ITypogy2" || toolbarItemName == "ITypogy3" || toolbarItemName == "ITypogy4" || toolbarItemName == "ITypogy5" || toolbarItemName == "ITypogy6")
                    {
                        if (editor.IsSelected)
                            editor.Delete();
                    }
                }
            }

            // Checked for every item except Close, after the name has been remapped from Text.
            if (toolbarItemName == "Bring Front")
            {
                editor.BringToFront();
            }
            else if (toolbarItemName == "Send Back")
            {
                editor.SendToBack();
            }
        }

        /// <summary>
        /// Turns the SVG at the given path into a bitmap (1500 passed as size) and wraps it in a
        /// 200×200 view capped at half the screen. It is added as a custom view, and rotation is
        /// switched to custom elements.
        /// </summary>
        public void InsertStickerImage(string StickerLocalPath)
        {
            RunNewSticker = true;
            editor.RotatableElements = ImageEditorElements.Custom;
            AppCompatImageView img = new AppCompatImageView(this);
            img.SetImageBitmap(GM.ConvertSvgToBitmap(StickerLocalPath, 1500));
            img.LayoutParameters = new ViewGroup.LayoutParams(200, 200);
            img.SetMaxHeight(MainActivity.dpHeight / 2);
            img.SetMaxWidth(MainActivity.dpWidth / 2);
            img.LayoutChange += CustomView_LayoutChange;
            img.FocusChange += CustomView_FocusChange;
            img.SystemUiVisibilityChange += CustomView_SystemUiVisibilityChange;
            editor.AddCustomView(img, new CustomViewSettings());
            RunNewSticker = false;
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
    
        }
        private void CustomView_SystemUiVisibilityChange(object sender, View.SystemUiVisibilityChangeEventArgs e)
        {
           
        }

        private void CustomView_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
          
        }

        private void CustomView_LayoutChange(object sender, View.LayoutChangeEventArgs e)
        {
           
        }
      
        public override void OnBackPressed()
        {
            base.OnBackPressed();
            Finish();
        }

        /// <summary>
        /// Below API 29: writes a full-quality PNG into a subfolder of the public Pictures
        /// directory, creating the folder if needed. The file name includes the current tick count,
        /// so each save gets a new file. A media-scan broadcast then makes the file visible in the
        /// gallery.
        /// </summary>
        private void SaveImageToGalleryLegacy(Bitmap bitmap)
        {
            var directory = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures).AbsolutePath + "/Zenvaria";

            if (!Directory.Exists(directory))
                Directory.CreateDirectory(directory);

            string path = System.IO.Path.Combine(directory, "zenvaria_" + DateTime.Now.Ticks.ToString() + ".png");

            using (var outStream = new FileStream(path, FileMode.Create))
            {
                bitmap.Compress(Bitmap.CompressFormat.Png, 100, outStream);
            }

            Intent intent = new Intent(Intent.ActionMediaScannerScanFile);
            Android.Net.Uri contentUri = Android.Net.Uri.FromFile(new Java.IO.File(path));
            intent.SetData(contentUri);
            SendBroadcast(intent);
        }

        /// <summary>
        /// From API 29: inserts a MediaStore row with the file name, the PNG type and a relative
        /// path under Pictures, then writes the PNG through the returned URI.
        /// </summary>
        private void SaveImageToGallery(Bitmap bitmap)
        {
            var values = new ContentValues();
            values.Put(MediaStore.IMediaColumns.DisplayName, "zenvaria_" + DateTime.Now.Ticks.ToString() + ".png");
            values.Put(MediaStore.IMediaColumns.MimeType, "image/png");
            values.Put(MediaStore.IMediaColumns.RelativePath, Android.OS.Environment.DirectoryPictures + "/Zenvaria");

            Android.Net.Uri imageUri = ContentResolver.Insert(MediaStore.Images.Media.ExternalContentUri, values);
            using (var stream = ContentResolver.OpenOutputStream(imageUri))
            {
                bitmap.Compress(Bitmap.CompressFormat.Png, 100, stream);
            }
        }
    }
}
