// Stand-in of Xamarin.GooglePlayServices.Tasks (com.google.android.gms.tasks): a Task holds a result or an
// exception; listeners added to a complete task are called on the main (UI) thread, as Play services does.
using Android.App;
using Android.Runtime;

namespace Android.Gms.Tasks
{
	public interface IOnCompleteListener : IJavaObject { void OnComplete (Task task); }
	public interface IOnSuccessListener : IJavaObject { void OnSuccess (Java.Lang.Object result); }
	public interface IOnFailureListener : IJavaObject { void OnFailure (Java.Lang.Exception e); }

	public class Task : Java.Lang.Object
	{
		public bool IsComplete { get; private set; }
		public bool IsCanceled { get; private set; }
		public bool IsSuccessful => IsComplete && !IsCanceled && Exception == null;
		/// <summary>
		/// Read on a failed or cancelled task, this gives null here, whereas Play services'
		/// getResult throws in those cases.
		/// </summary>
		public Java.Lang.Object Result { get; private set; }
		public Java.Lang.Exception Exception { get; private set; }

		public static Task FromResult (Java.Lang.Object result) => new Task { IsComplete = true, Result = result };
		public static Task FromException (Java.Lang.Exception e) => new Task { IsComplete = true, Exception = e };
		public static Task FromCanceled () => new Task { IsComplete = true, IsCanceled = true };

		public Task AddOnCompleteListener (IOnCompleteListener listener) => Later (() => listener.OnComplete (this));
		/// <summary>
		/// The activity is ignored here, so the listener always runs; Play services removes an
		/// activity-scoped listener once that activity stops.
		/// </summary>
		public Task AddOnCompleteListener (Activity activity, IOnCompleteListener listener) => AddOnCompleteListener (listener);
		public Task AddOnSuccessListener (IOnSuccessListener listener) => Later (() => { if (IsSuccessful) listener.OnSuccess (Result); });
		public Task AddOnSuccessListener (Activity activity, IOnSuccessListener listener) => AddOnSuccessListener (listener);
		public Task AddOnFailureListener (IOnFailureListener listener) => Later (() => { if (Exception != null) listener.OnFailure (Exception); });
		public Task AddOnFailureListener (Activity activity, IOnFailureListener listener) => AddOnFailureListener (listener);

		Task Later (System.Action call) { ActivityThread.Post (call); return this; }
	}
}
