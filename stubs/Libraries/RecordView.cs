// Stand-in of RecordView (com.devlomi.record_view, bound as Com.Devlomi.RecordViewLib): a RecordButton turns
// a press into a recording session of its RecordView: down → OnStart; moving left by more than half the
// RecordView's width (300 px when it has none) → OnCancel and the basket animation's end; up → OnFinish(ms,
// false), or OnLessThanSecond under a second (unless allowed); the time limit ends it with OnFinish(limit,
// true). Recording the voice is the app's own (its listener drives the recorder). Looks: kept, not drawn.
using System;
using System.Diagnostics;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Com.Devlomi.RecordViewLib
{
	public interface IOnRecordListener : IJavaObject
	{
		void OnStart ();
		void OnCancel ();
		void OnFinish (long recordTime, bool limitReached);
		void OnLessThanSecond ();
		void OnLock () { }
	}
	public interface IOnBasketAnimationEnd : IJavaObject { void OnAnimationEnd (); }
	public interface IOnRecordClickListener : IJavaObject { void OnClick (View v); }
	public interface IRecordPermissionHandler : IJavaObject { bool IsPermissionGranted (); }

	[Register ("com/devlomi/record_view/RecordView", DoNotGenerateAcw = true)]
	public class RecordView : RelativeLayout
	{
		IOnRecordListener listener;
		IOnBasketAnimationEnd basket;
		IRecordPermissionHandler permission;
		readonly Stopwatch clock = new Stopwatch ();
		int session;
		public RecordView (Context context) : base (context) { }
		public RecordView (Context context, IAttributeSet attrs) : base (context, attrs) { }

		public bool IsRecording { get; private set; }
		public bool LessThanSecondAllowed { get; set; }
		public long TimeLimit { get; set; } = -1;
		public float CancelBounds { get; set; } = 8;
		public bool SoundEnabled { get; set; } = true;
		public string SlideToCancelText { get; set; } = "Slide To Cancel";

		public void SetOnRecordListener (IOnRecordListener l) => listener = l;
		public void SetOnBasketAnimationEndListener (IOnBasketAnimationEnd l) => basket = l;
		public void SetRecordPermissionHandler (IRecordPermissionHandler h) => permission = h;
		public void SetLessThanSecondAllowed (bool allowed) => LessThanSecondAllowed = allowed;
		public void SetTimeLimit (long ms) => TimeLimit = ms;
		public void SetCancelBounds (float dp) => CancelBounds = dp;
		public void SetSoundEnabled (bool enabled) => SoundEnabled = enabled;
		public void SetSlideToCancelText (string text) => SlideToCancelText = text;
		/// <summary>
		/// The sound ids are dropped here, and no sound ever plays in this stub even with
		/// SoundEnabled true, unlike the library, which plays start, finish and error sounds.
		/// </summary>
		public void SetCustomSounds (int startSound, int finishedSound, int errorSound) { }
		public void SetSmallMicColor (int color) { }
		public void SetSmallMicIcon (int icon) { }
		public void SetSlideToCancelTextColor (int color) { }
		public void SetSlideToCancelArrowColor (int color) { }
		public void SetSlideMarginRight (int marginRight) { }
		public void SetCounterTimeColor (int color) { }
		public void SetTrashIconColor (int color) { }
		public void SetShimmerEffectEnabled (bool enabled) { }

		internal void Down ()
		{
			if (permission != null && !permission.IsPermissionGranted ()) return;
			IsRecording = true;
			clock.Restart ();
			int s = ++session;
			listener?.OnStart ();
			if (TimeLimit > 0) ActivityThread.Post (() => { if (IsRecording && s == session) End (TimeLimit, true); }, TimeLimit);
		}

		internal void Move (float dx)
		{
			// CancelBounds plays no part here; the cancel point is half the view's width, whereas
			// the library cancels when the button nears its slide-to-cancel text, minus those
			// bounds.
			if (!IsRecording || dx > -(Width > 0 ? Width / 2f : 300)) return;
			IsRecording = false;
			listener?.OnCancel ();
			// The library first runs its basket animation and reports its end afterwards; here
			// both calls come at once.
			basket?.OnAnimationEnd ();
		}

		internal void Up ()
		{
			if (!IsRecording) return;
			long t = clock.ElapsedMilliseconds;
			if (t < 1000 && !LessThanSecondAllowed) { IsRecording = false; listener?.OnLessThanSecond (); }
			else End (t, false);
		}

		void End (long t, bool limit) { IsRecording = false; clock.Stop (); listener?.OnFinish (t, limit); }
	}

	[Register ("com/devlomi/record_view/RecordButton", DoNotGenerateAcw = true)]
	public class RecordButton : ImageView
	{
		RecordView recordView;
		IOnRecordClickListener clickListener;
		float downX;
		public RecordButton (Context context) : base (context) { }
		public RecordButton (Context context, IAttributeSet attrs) : base (context, attrs) { }

		public bool ListenForRecord { get; set; } = true;
		public void SetListenForRecord (bool listen) => ListenForRecord = listen;
		public void SetRecordView (RecordView view) => recordView = view;
		public void SetOnRecordClickListener (IOnRecordClickListener l) => clickListener = l;

		/// <summary>A press (Down), slide (Move) and release (Up/Cancel) drive the RecordView's session.</summary>
		public override bool OnTouchEvent (MotionEvent e)
		{
			if (!ListenForRecord || recordView == null) return base.OnTouchEvent (e);
			switch (e.Action) {
			case MotionEventActions.Down: downX = e.RawX; recordView.Down (); break;
			case MotionEventActions.Move: recordView.Move (e.RawX - downX); break;
			case MotionEventActions.Up: case MotionEventActions.Cancel: recordView.Up (); break;
			}
			return true;
		}

		public override bool PerformClick ()
		{
			if (!ListenForRecord && clickListener != null) { clickListener.OnClick (this); return true; }
			return base.PerformClick ();
		}
	}
}
