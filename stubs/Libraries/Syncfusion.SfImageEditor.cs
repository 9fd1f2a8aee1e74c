// Stand-in of Syncfusion.Xamarin.SfImageEditor.Android: an image editor view that keeps a bitmap and the
// elements laid on it (custom views such as stickers, kept as its child views): adding one selects it
// (ItemSelected), Delete/BringToFront/SendToBack act on the selected one; ToggleCropping sets a centred crop
// region of a ratio and Crop cuts the bitmap to it (or to a given rectangle, optionally as an ellipse);
// Save composes the elements onto the bitmap, hands a PNG stream to ImageSaving and, unless cancelled, writes
// it to the Pictures folder (ImageSaved). The toolbar is a list of items; SelectToolbarItem stands for a tap
// on one (ToolbarItemSelected, then the built-in Save, Undo, Reset, Delete).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Android.Widget;
using Path = Android.Graphics.Path;

namespace Syncfusion.SfImageEditor.Android
{
	[Flags] public enum ImageEditorElements { None = 0, Text = 1, Shape = 2, Path = 4, Custom = 8 }

	public class SfImageEditor : FrameLayout
	{
		Bitmap bitmap, original;
		RectF cropRect;
		View selected;
		readonly Dictionary<View, object> settings = new Dictionary<View, object> ();

		public SfImageEditor (Context context) : base (context) { }
		public SfImageEditor (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public SfImageEditor (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		public SfImageEditor (Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base (context, attrs, defStyleAttr) { }

		public event EventHandler<ItemSelectedEventArgs> ItemSelected;
		public event EventHandler<ItemUnselectedEventArgs> ItemUnselected;
		public event EventHandler<ImageSavingEventArgs> ImageSaving;
		public event EventHandler<ImageSavedEventArgs> ImageSaved;

		public ToolbarSettings ToolbarSettings { get; } = new ToolbarSettings ();
		public ImageEditorElements RotatableElements { get; set; }
		public bool IsSelected => selected != null;
		public bool IsImageEdited { get; private set; }
		/// <summary>The elements on the image, bottom first.</summary>
		public IReadOnlyList<View> Elements => Enumerable.Range (0, ChildCount).Select (GetChildAt).ToList ();

		/// <summary>The image being edited; a new one starts afresh (no elements, no crop).</summary>
		public Bitmap Bitmap {
			get => bitmap;
			set { bitmap = original = value; cropRect = null; Unselect (); RemoveAllViews (); settings.Clear (); IsImageEdited = false; }
		}

		public void AddCustomView (View view, CustomViewSettings customViewSettings)
		{
			AddView (view);
			settings [view] = customViewSettings;
			IsImageEdited = true;
			Select (view);
		}

		/// <summary>Selects an element (as a tap on it does).</summary>
		public void Select (View view)
		{
			if (view == selected) return;
			Unselect ();
			selected = view;
			ItemSelected?.Invoke (view, new ItemSelectedEventArgs (settings.TryGetValue (view, out var s) ? s : null, s is CustomViewSettings ? "CustomView" : view.GetType ().Name));
		}

		public void Unselect ()
		{
			if (selected == null) return;
			var v = selected;
			selected = null;
			ItemUnselected?.Invoke (v, new ItemUnselectedEventArgs ());
		}

		public void Delete () { var v = selected; if (v == null) return; Unselect (); RemoveView (v); settings.Remove (v); }
		public new void BringToFront () { if (selected is View v) { RemoveView (v); AddView (v); } }
		public void SendToBack () { if (selected is View v) { RemoveView (v); AddView (v, 0); } }
		public void Undo () { if (ChildCount > 0) { var v = GetChildAt (ChildCount - 1); if (v == selected) Unselect (); RemoveView (v); settings.Remove (v); } else Reset (); }
		public void Reset () => Bitmap = original;

		/// <summary>A centred crop region of that width:height ratio (0, 0: the whole image).</summary>
		public void ToggleCropping (float widthRatio, float heightRatio)
		{
			if (bitmap == null) return;
			float w = bitmap.Width, h = bitmap.Height;
			if (widthRatio > 0 && heightRatio > 0) {
				float r = widthRatio / heightRatio;
				if (w / h > r) w = h * r; else h = w / r;
			}
			cropRect = new RectF ((bitmap.Width - w) / 2, (bitmap.Height - h) / 2, (bitmap.Width + w) / 2, (bitmap.Height + h) / 2);
		}
		public void ToggleCropping () => ToggleCropping (0, 0);

		/// <summary>Cuts the bitmap to the rectangle (pixels), or, if it is empty, to the crop region.</summary>
		public void Crop (System.Drawing.Rectangle rect, bool isEllipse = false)
		{
			if (bitmap == null) return;
			var r = rect.IsEmpty ? cropRect ?? new RectF (0, 0, bitmap.Width, bitmap.Height) : new RectF (rect.Left, rect.Top, rect.Right, rect.Bottom);
			int x = Math.Clamp ((int) r.Left, 0, bitmap.Width - 1), y = Math.Clamp ((int) r.Top, 0, bitmap.Height - 1);
			int w = Math.Clamp ((int) Math.Round (r.Width ()), 1, bitmap.Width - x), h = Math.Clamp ((int) Math.Round (r.Height ()), 1, bitmap.Height - y);
			var cut = Bitmap.CreateBitmap (bitmap, x, y, w, h);
			if (isEllipse) {
				var round = Bitmap.CreateBitmap (w, h, Bitmap.Config.Argb8888);
				var canvas = new Canvas (round);
				var path = new Path ();
				path.AddRoundRect (new RectF (0, 0, w, h), w / 2f, h / 2f, Path.Direction.Cw);
				canvas.ClipPath (path);
				canvas.DrawBitmap (cut, 0, 0, null);
				cut = round;
			}
			bitmap = cut;
			cropRect = null;
			IsImageEdited = true;
		}

		/// <summary>The bitmap with its image elements drawn on it (each centred, a third of the shorter side).</summary>
		public Bitmap Compose ()
		{
			var result = Bitmap.CreateBitmap (bitmap.Width, bitmap.Height, Bitmap.Config.Argb8888);
			var canvas = new Canvas (result);
			canvas.DrawBitmap (bitmap, 0, 0, null);
			foreach (var e in Elements)
				if (e is ImageView iv && iv.Drawable is BitmapDrawable d && d.Bitmap is Bitmap b && b.Width > 0 && b.Height > 0) {
					float f = Math.Min (bitmap.Width, bitmap.Height) / 3f / Math.Max (b.Width, b.Height), w = b.Width * f, h = b.Height * f;
					canvas.DrawBitmap (b, null, new RectF ((bitmap.Width - w) / 2, (bitmap.Height - h) / 2, (bitmap.Width + w) / 2, (bitmap.Height + h) / 2), null);
				}
			return result;
		}

		public void Save () => Save (".png");

		public void Save (string format)
		{
			if (bitmap == null) return;
			Unselect ();
			var jpeg = format?.Contains ("jp", StringComparison.OrdinalIgnoreCase) == true;
			var stream = new MemoryStream ();
			Compose ().Compress (jpeg ? Bitmap.CompressFormat.Jpeg : Bitmap.CompressFormat.Png, 100, stream);
			stream.Position = 0;
			var args = new ImageSavingEventArgs (stream);
			ImageSaving?.Invoke (this, args);
			if (args.Cancel) return;
			var dir = global::Android.OS.Environment.GetExternalStoragePublicDirectory (global::Android.OS.Environment.DirectoryPictures).AbsolutePath;
			Directory.CreateDirectory (dir);
			var file = System.IO.Path.Combine (dir, $"ImageEditor_{DateTime.Now:yyyyMMdd_HHmmssfff}" + (jpeg ? ".jpg" : ".png"));
			File.WriteAllBytes (file, stream.ToArray ());
			ImageSaved?.Invoke (this, new ImageSavedEventArgs (file));
		}

		/// <summary>A tap on a toolbar item (by Name, else Text, sub-items included): ToolbarItemSelected, then the
		/// built-in action of Save, Undo, Reset or Delete.</summary>
		public ToolbarItem SelectToolbarItem (string name)
		{
			IEnumerable<ToolbarItem> All (IEnumerable<ToolbarItem> items) => items.SelectMany (i => new [] { i }.Concat (All (i.SubItems ?? new List<ToolbarItem> ())));
			var all = All (ToolbarSettings.ToolbarItems).ToList ();
			var item = all.FirstOrDefault (i => i.Name == name) ?? all.FirstOrDefault (i => i.Text == name);
			if (item != null) SelectToolbarItem (item);
			return item;
		}

		public void SelectToolbarItem (ToolbarItem item)
		{
			ToolbarSettings.Raise (this, new ToolbarItemSelectedEventArgs (item));
			switch (item.Name) {
			case "Save": Save (); break;
			case "Undo": Undo (); break;
			case "Reset": Reset (); break;
			case "Delete": Delete (); break;
			}
		}
	}

	public class ToolbarItem : Java.Lang.Object
	{
		public string Name { get; set; }
		public string Text { get; set; }
		public Bitmap Icon { get; set; }
		public float IconHeight { get; set; }
		public float TextHeight { get; set; }
		public bool Enabled { get; set; } = true;
		public List<ToolbarItem> SubItems { get; set; }
	}
	public class HeaderToolbarItem : ToolbarItem { }
	public class FooterToolbarItem : ToolbarItem { }

	public class ToolbarSettings : Java.Lang.Object
	{
		/// <summary>The editor's own items, then what the app adds.</summary>
		public List<ToolbarItem> ToolbarItems { get; } = new [] { "Text", "Shape", "Path", "Transform", "Undo", "Reset", "Save" }
			.Select (n => (ToolbarItem) new FooterToolbarItem { Name = n, Text = n }).ToList ();
		public bool IsVisible { get; set; } = true;
		public Color BackgroundColor { get; set; }
		public Color TextColor { get; set; }
		public event EventHandler<ToolbarItemSelectedEventArgs> ToolbarItemSelected;
		internal void Raise (object sender, ToolbarItemSelectedEventArgs e) => ToolbarItemSelected?.Invoke (sender, e);
	}

	public class CustomViewSettings : Java.Lang.Object
	{
		public bool CanMaintainAspectRatio { get; set; } = true;
		public RectF Bounds { get; set; }
	}

	public class ToolbarItemSelectedEventArgs : EventArgs
	{
		public ToolbarItemSelectedEventArgs (ToolbarItem item) { ToolbarItem = item; }
		public ToolbarItem ToolbarItem { get; }
		public bool Cancel { get; set; }
		public bool MoveSubItemsToFooterToolbar { get; set; }
	}
	public class ItemSelectedEventArgs : EventArgs
	{
		public ItemSelectedEventArgs (object settings, string name) { Settings = settings; SelectedItemName = name; }
		public object Settings { get; }
		public string SelectedItemName { get; }
	}
	public class ItemUnselectedEventArgs : EventArgs { }
	public class ImageSavingEventArgs : EventArgs
	{
		public ImageSavingEventArgs (Stream stream) { Stream = stream; }
		public Stream Stream { get; }
		public bool Cancel { get; set; }
	}
	public class ImageSavedEventArgs : EventArgs
	{
		public ImageSavedEventArgs (string location) { Location = location; }
		public string Location { get; }
	}
}
