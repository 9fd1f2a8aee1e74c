// Stand-in of android.R (Android.Resource in Xamarin) and android.Manifest's permissions: the framework's ids, layouts, drawables,
// colours and attributes that the app and the host's own views (alert dialogs, list rows) use, with
// the framework's values; and android.content.res.ColorStateList.
using System.Linq;

namespace Android
{
	public static class Manifest
	{
		public static class Permission
		{
			public const string Internet = "android.permission.INTERNET", Camera = "android.permission.CAMERA", RecordAudio = "android.permission.RECORD_AUDIO",
				ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE", WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE",
				PostNotifications = "android.permission.POST_NOTIFICATIONS", ReadMediaImages = "android.permission.READ_MEDIA_IMAGES", Vibrate = "android.permission.VIBRATE";
		}
	}

	public sealed class Resource
	{
		public sealed class Id
		{
			public const int Background = 16908288, Checkbox = 16908289, Content = 16908290, Edit = 16908291, Empty = 16908292, Hint = 16908293,
				Icon = 16908294, Input = 16908297, List = 16908298, Message = 16908299, Progress = 16908301, Summary = 16908304, Tabcontent = 16908305,
				Text1 = 16908308, Text2 = 16908309, Title = 16908310, Toggle = 16908311, Button1 = 16908313, Button2 = 16908314, Button3 = 16908315,
				Custom = 16908331, Home = 16908332;
		}

		public sealed class Layout
		{
			public const int SimpleListItem1 = 17367043, SimpleListItem2 = 17367044, SimpleListItemChecked = 17367045, SimpleListItemSingleChoice = 17367055,
				SimpleSpinnerItem = 17367048, SimpleSpinnerDropDownItem = 17367049, SimpleDropDownItem1Line = 17367050, SelectDialogItem = 17367057;
		}

		public sealed class Drawable
		{
			public const int IcDialogAlert = 17301543, IcDialogInfo = 17301659, IcMenuDelete = 17301564, IcMenuShare = 17301586, IcMenuCamera = 17301559,
				IcMenuGallery = 17301567, StatNotifyChat = 17301647, ButtonDefault = 17301508, IcDialogEmail = 17301546, IcMenuCloseClearCancel = 17301560,
				IcMenuInfoDetails = 17301569, IcLockIdleAlarm = 17301550, IcMenuAdd = 17301555, IcMenuEdit = 17301566, IcMenuSave = 17301582, IcMenuSearch = 17301583,
				IcNotificationOverlay = 17301624, Checkbox = 17301520, BtnStar = 17301515, Divider = 17301522, IcMediaPlay = 17301540, IcMediaPause = 17301539;
		}

		public sealed class Color
		{
			public const int Black = 17170444, White = 17170443, Transparent = 17170445, HoloBlueLight = 17170450, HoloRedLight = 17170454,
				HoloGreenLight = 17170452, DarkerGray = 17170432, BackgroundDark = 17170446;
		}

		public sealed class Attribute
		{
			public const int SelectableItemBackground = 16843534, TextColorPrimary = 16842806, ColorAccent = 16843829, ColorPrimary = 16843827, ActionBarSize = 16843499;
		}

		public sealed class Style
		{
			public const int ThemeTranslucentNoTitleBar = 16973840, ThemeNoTitleBar = 16973830, ThemeDialog = 16973835, ThemeHoloLightDialog = 16973939,
				ThemeDeviceDefaultLightDialog = 16974130, ThemeMaterialLightDialogAlert = 16974394, TextAppearanceLarge = 16973890, TextAppearanceMedium = 16973892;
		}

		public sealed class Animation
		{
			public const int FadeIn = 17432576, FadeOut = 17432577, SlideInLeft = 17432578, SlideOutRight = 17432579;
		}

		public sealed class String
		{
			public const int Ok = 17039370, Cancel = 17039360, Yes = 17039379, No = 17039369;
		}

		/// <summary>Whether an id is one of the framework's (0x01…).</summary>
		public static bool IsFramework (int id) => (id >> 24) == 0x01;

		/// <summary>The framework's id of a kind ("id", "layout", …) and name as XML writes it (@android:id/button1).</summary>
		public static int IdOf (string kind, string name)
		{
			var k = typeof (Resource).GetNestedTypes ().FirstOrDefault (t => t.Name.ToLowerInvariant () == (kind == "attr" ? "attribute" : kind == "anim" ? "animation" : kind));
			// Underscores are removed before a case-insensitive match, so ("layout",
			// "select_dialog_item") finds SelectDialogItem, 17367057; an unknown kind or name
			// gives 0.
			var f = k?.GetFields ().FirstOrDefault (f => f.Name.ToLowerInvariant () == name.Replace ("_", ""));
			return f == null ? 0 : (int) f.GetValue (null);
		}
	}
}

namespace Android.Content.Res
{
	[Android.Runtime.Register ("android/content/res/ColorStateList", DoNotGenerateAcw = true)]
	public class ColorStateList : Java.Lang.Object
	{
		/// <summary>
		/// The state sets are ignored and DefaultColor is always the first colour (0 when there is
		/// none); Android uses the colour of the first empty state set when one exists.
		/// </summary>
		public ColorStateList (int[][] states, int[] colors) { DefaultColor = colors.Length > 0 ? colors [0] : 0; }
		public int DefaultColor { get; private set; }
		public static ColorStateList ValueOf (Android.Graphics.Color color) => new ColorStateList (new int [0][], new [] { color.ToArgb () });
	}
}
