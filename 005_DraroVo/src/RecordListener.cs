/*
 * Reacts to record view events: start, cancel and lock only log, both finish overloads do nothing,
 * and a recording under a second switches the activity back to text input.
 */
using System;

using Com.Devlomi.RecordViewLib;
using Android.Util;

namespace DraroVo
{
    public class RecordListener : Java.Lang.Object, IOnRecordListener
    {
        /// <summary>
        /// Must be an AnswerVoiceActivity, since OnLessThanSecond casts it to one to reach its
        /// views.
        /// </summary>
        Android.Content.Context context;
        public RecordListener(Android.Content.Context cx)
        {
            context = cx;
        }
        public void OnStart()
        {
            Log.Debug("RecordView", "onStart");
        }

        public void OnCancel()
        {
            Log.Debug("RecordView", "onCancel");
        }

        public void OnFinish(long recordTime, bool limitReached)
        {
        }

        /// <summary>
        /// Shows the text box and sticker, hides the record view and timer, then stops and zeroes
        /// the stopwatch.
        /// </summary>
        public void OnLessThanSecond()
        {
            (context as AnswerVoiceActivity).etText.Visibility = Android.Views.ViewStates.Visible;
            (context as AnswerVoiceActivity).imgSticker.Visibility = Android.Views.ViewStates.Visible;
            (context as AnswerVoiceActivity).recordView.Visibility = Android.Views.ViewStates.Gone;
            (context as AnswerVoiceActivity).tvTimer.Visibility = Android.Views.ViewStates.Gone;
            (context as AnswerVoiceActivity).stopwatch.Stop();
            (context as AnswerVoiceActivity).stopwatch.Reset();
        }

        public void OnLock()
        {
            Log.Debug("RecordView", "onLock");
        }

        public void OnFinish(long recordTime)
        {
        }
    }
}
