/*
 * The chat of a question: AnswerActivity's screen (answers, stickers,
 * replies, likes, text send) with voice messages. QuestionsActivity opens it; AnswerListAdapter, the
 * sticker adapters and RecordListener talk to it under this name.
 * A voice is recorded while the RecordView records (RecordListener's calls): the recorder is a device,
 * so the file is a plain stand-in of that length. It shows as a "sending" bubble, goes up with
 * APIMethodes.SendVoice and leaves the list when sent (the chat's poll brings the sent row, which takes
 * the file); a failed one shows "not sent" and its retry sends it again.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Com.Devlomi.RecordViewLib;
using DraroVo.classes;
using DraroVo.Models;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;

namespace DraroVo
{
    [Activity(Label = "سلامت اوما", Theme = "@style/ChatRoomTheme", LaunchMode = LaunchMode.SingleTask, ScreenOrientation = ScreenOrientation.Portrait)]
    public class AnswerVoiceActivity : AnswerActivity
    {
        const string Sending = "در حال ارسال", NotSent = "ارسال نشد";
        public EditText etText;
        public ImageButton imgSticker;
        public RecordView recordView;
        public TextView tvTimer;
        public Stopwatch stopwatch = new Stopwatch();
        /// <summary>The list is moving: the voice progress does not redraw it then.</summary>
        public bool isScrolling;
        RecordButton recordButton;
        AlertDialog loading;
        Timer ticker;
        bool recording;
        int questionId;
        static int localId;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            etText = FindViewById<EditText>(Resource.Id.etText);
            imgSticker = FindViewById<ImageButton>(Resource.Id.imgsticker);
            recordView = FindViewById<RecordView>(Resource.Id.recordView);
            recordButton = FindViewById<RecordButton>(Resource.Id.recordButton);
            tvTimer = FindViewById<TextView>(Resource.Id.tvTimer);
            questionId = Intent.GetIntExtra("QuestionId", -1);
            recordButton.SetRecordView(recordView);
            recordView.SetOnRecordListener(new VoiceListener(this));
            recordView.SetOnBasketAnimationEndListener(new BasketAnimationEnd());
            // Medical questions take text only (their guide in QuestionsActivity); a question closed to users has no input.
            if (!etText.Enabled || QuestionsActivity.SelectedQuestion?.Type == "medical")
                recordButton.Visibility = ViewStates.Gone;
            listviewAnswers.ScrollStateChanged += (s, e) => isScrolling = e.ScrollState != ScrollState.Idle;
        }

        public void ShowLoading()
        {
            loading ??= new AlertDialog.Builder(this).SetView(Resource.Layout.alert_single_question).SetCancelable(false).Create();
            loading.Show();
        }

        public void HideLoading() => loading?.Dismiss();

        void StartRecording()
        {
            recording = MainActivity.ZenvariaChat;
            if (!recording)
            {
                var intent = new Intent(this, typeof(BlockAccesActivity));
                intent.PutExtra("ZenvariaChat", true);
                StartActivity(intent);
                return;
            }
            etText.Visibility = imgSticker.Visibility = ViewStates.Gone;
            recordView.Visibility = tvTimer.Visibility = ViewStates.Visible;
            tvTimer.Text = Clock(0);
            stopwatch.Restart();
            ticker?.Dispose();
            ticker = new Timer(_ => RunOnUiThread(() => { if (stopwatch.IsRunning) tvTimer.Text = Clock(stopwatch.ElapsedMilliseconds); }), null, 1000, 1000);
        }

        void StopRecording(bool send, long recordTime)
        {
            ticker?.Dispose();
            ticker = null;
            stopwatch.Stop();
            etText.Visibility = imgSticker.Visibility = ViewStates.Visible;
            recordView.Visibility = tvTimer.Visibility = ViewStates.Gone;
            long length = recordTime > 0 ? recordTime : stopwatch.ElapsedMilliseconds;
            stopwatch.Reset();
            if (!recording || !send || adapter == null)
            {
                recording = false;
                return;
            }
            recording = false;
            string name = MainActivity.PInfo.ID + "_" + DateTime.Now.Ticks;
            WriteVoice(VoicePath(name), length);
            var replyBar = FindViewById<LinearLayout>(Resource.Id.linearReplyBottom);
            var answer = new Answer
            {
                id = --localId,
                Question_id = questionId,
                User_id = MainActivity.PInfo.ID,
                Body = "voice:|~|" + name + "|~|" + DateTime.Now.Year + "-" + DateTime.Now.Month + "|~|" + Clock(length),
                CreatedDate = DateTime.Now,
                Firstname = MainActivity.PInfo.FirstName,
                Lastname = MainActivity.PInfo.LastName,
                ParentId = replyBar.Visibility == ViewStates.Visible && ReplyTo != null ? ReplyTo.id : null,
            };
            replyBar.Visibility = ViewStates.Gone;
            resultAnswers.Add(answer);
            adapter.RetrySendVoice -= SendVoice;
            adapter.RetrySendVoice += SendVoice;
            SendVoice(answer);
            listviewAnswers.SetSelection(listviewAnswers.Count - 1);
        }

        void SendVoice(Answer answer)
        {
            answer.Status = Sending;
            adapter.NotifyDataSetChanged();
            string[] body = answer.Body.Split("|~|");
            string type = QuestionsActivity.SelectedQuestion?.Type;
            ThreadPool.QueueUserWorkItem(_ =>
            {
                string reply = APIMethodes.shared.SendVoice(this, VoicePath(body[1]), questionId, body[1], body[3], answer.ParentId, type);
                bool sent = int.TryParse(reply?.Trim(), out int id) && id > 0;
                RunOnUiThread(() =>
                {
                    if (sent)
                        resultAnswers?.Remove(answer);
                    else
                        answer.Status = NotSent;
                    adapter?.NotifyDataSetChanged();
                });
            });
        }

        string VoicePath(string name) => Path.Combine(FilesDir.AbsolutePath, name + ".m4a");

        static string Clock(long ms) => ms / 60000 + ":" + (ms / 1000 % 60).ToString("00");

        /// <summary>The recorder's file: an M4A header and a silent body of the recorded length.</summary>
        static void WriteVoice(string path, long ms)
        {
            var head = new byte[] { 0, 0, 0, 24, (byte)'f', (byte)'t', (byte)'y', (byte)'p', (byte)'M', (byte)'4', (byte)'A', (byte)' ', 0, 0, 0, 0, (byte)'M', (byte)'4', (byte)'A', (byte)' ', (byte)'i', (byte)'s', (byte)'o', (byte)'m' };
            int size = 8 + (int)Math.Min(ms, 600000) / 10;
            using var f = File.Create(path);
            f.Write(head);
            f.Write(new byte[] { (byte)(size >> 24), (byte)(size >> 16), (byte)(size >> 8), (byte)size, (byte)'m', (byte)'d', (byte)'a', (byte)'t' });
            f.Write(new byte[size - 8]);
        }

        protected override void OnDestroy()
        {
            ticker?.Dispose();
            base.OnDestroy();
        }

        /// <summary>RecordListener with the recording's start and end joined to the screen (its short-press reset stays as it is).</summary>
        class VoiceListener : RecordListener, IOnRecordListener
        {
            readonly AnswerVoiceActivity chat;
            public VoiceListener(AnswerVoiceActivity chat) : base(chat) { this.chat = chat; }
            public new void OnStart() { base.OnStart(); chat.StartRecording(); }
            public new void OnCancel() { base.OnCancel(); chat.StopRecording(false, 0); }
            public new void OnFinish(long recordTime, bool limitReached) { base.OnFinish(recordTime, limitReached); chat.StopRecording(true, recordTime); }
            public new void OnFinish(long recordTime) { base.OnFinish(recordTime); chat.StopRecording(true, recordTime); }
        }
    }
}
