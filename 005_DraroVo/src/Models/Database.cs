/*
 * Keeps the app's local data in two SQLite files in the app's private files folder: a main store
 * for user content and an initial store for bundled reference content such as weekly info and
 * checklists. Every read or write first goes through createDatabaseZenvariaData or
 * createDatabaseZenvariaDataInitial, which open one cached connection per file on first use and
 * make sure the needed table exists. Most other methods are typed upserts and queries over that
 * shared connection: posts, questions, answers, stickers, children, growth tables and per-day body
 * measurements. A few helpers handle schema versioning, integrity checking with backup and
 * restart, and wiping or reseeding the files; some delete methods open their own fresh connection
 * instead of using the cache.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Preferences;
using Android.Util;
using FFImageLoading;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using SQLite;
using SQLitePCL;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

namespace DraroVo.Models
{
	/// <summary>
	/// Instance methods keep no state of their own; all connection state lives in the static
	/// fields, so any instance shares the same two open databases.
	/// </summary>
	internal class Database
	{
		/// <summary>
		/// Public file name of the main store; the connection code below builds its path from its
		/// own literal rather than from this field.
		/// </summary>
		public static string dbName = "ZenvariaData.db";
		/// <summary>
		/// Lazily opened, process-wide connection to the main store; stays null until the first
		/// createDatabaseZenvariaData call and goes back to null after CloseAllConnections.
		/// </summary>
		private static SQLiteConnection connectionZenvariaData = null;

		/// <summary>
		/// Same lazy, process-wide caching as the main connection, but for the bundled initial
		/// store.
		/// </summary>
		private static SQLiteConnection connectionZenvariaDataInitial = null;

		// ── Connections ────────────────────────────────────────────────

		public static SQLiteConnection createDatabaseZenvariaData<T>(T TableClass) where T : new()
		{
			// Opens the file only once; the true argument makes sqlite-net store DateTime values
			// as ticks, so date parameters in the queries below are compared as tick counts.
			if (connectionZenvariaData == null)
				connectionZenvariaData = new SQLiteConnection(Path.Combine(Android.App.Application.Context.FilesDir.AbsolutePath, "ZenvariaData.db"), true);

			// Runs on every call, not only on first open, so any entity type can be used without a
			// separate setup step; the argument value is never read and only fixes T.
			connectionZenvariaData.CreateTable<T>();

			// Additive column check ONLY for Question table.
			if (typeof(T) == typeof(Question))
				EnsureQuestionSilentNotificationColumn(connectionZenvariaData);

			// The returned connection is the shared cached one, so callers must not close or
			// dispose it themselves.
			return connectionZenvariaData;
		}

		/// <summary>
		/// Mirrors the main-store method for the initial file, including the Question column check,
		/// so both files get the same treatment.
		/// </summary>
		public static SQLiteConnection createDatabaseZenvariaDataInitial<T>(T TableClass) where T : new()
		{
			if (connectionZenvariaDataInitial == null)
				connectionZenvariaDataInitial = new SQLiteConnection(Path.Combine(Android.App.Application.Context.FilesDir.AbsolutePath, "ZenvariaDataInitial.db"), true);

			// Creates the requested table in the initial file if missing; reference tables such as
			// WeekByWeekInfo and CheckLists are read through here.
			connectionZenvariaDataInitial.CreateTable<T>();

			// Additive column check ONLY for Question table.
			if (typeof(T) == typeof(Question))
				EnsureQuestionSilentNotificationColumn(connectionZenvariaDataInitial);

			return connectionZenvariaDataInitial;
		}

		/// <summary>
		/// Looks the name up in sqlite_master; any query failure is reported as "table missing", so
		/// callers skip their work instead of throwing.
		/// </summary>
		static bool TableExists(SQLiteConnection db, string table)
		{
			try { return db.ExecuteScalar<int>("SELECT COUNT(*) FROM sqlite_master WHERE type='table' AND name=?", table) > 0; } catch { return false; }
		}
		/// <summary>
		/// Writes a timestamped line with the exception text both to the Android log and to
		/// db_migration.log in the files folder; logging failures are swallowed so it can be called
		/// from catch blocks.
		/// </summary>
		static void LogDb(string msg, Exception ex = null)
		{
			try { var p = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} [DB] {msg}\n{ex}\n"; Android.Util.Log.Error("ZenvariaDB", p); System.IO.File.AppendAllText(System.IO.Path.Combine(DbFolder, "db_migration.log"), p); } catch { }
		}

		static void EnsureQuestionSilentNotificationColumn(SQLiteConnection db)
		{
			// Errors are logged and not rethrown, so a failed check never stops the table creation
			// that called it.
			try
			{
				if (!TableExists(db, "Question")) return;
				var exists = db.ExecuteScalar<int>("SELECT COUNT(*) FROM pragma_table_info('Question') WHERE name='SilentNotification'") > 0;
				if (!exists) db.Execute("ALTER TABLE Question ADD COLUMN SilentNotification INTEGER NOT NULL DEFAULT 0");
			}
			catch (System.Exception e) { LogDb("Question SilentNotification migration skipped", e); }
		}

		static void EnsureSchema_Main(SQLiteConnection db)
		{
			// A failed read of user_version leaves v at 0, so every step is attempted; each step
			// checks the table and column first, so rerunning does no harm.
			int v = 0; try { v = db.ExecuteScalar<int>("PRAGMA user_version"); } catch { }
			// Adds three Answer columns one at a time, each only if absent; SeekBarMax defaults to
			// 100 while the other two default to 0. A failure is logged and rethrown before
			// user_version is written, so the step is retried next time.
			if (v < 1) { try { if (TableExists(db, "Answer")) { if (db.ExecuteScalar<int>("SELECT COUNT(*) FROM pragma_table_info('Answer') WHERE name='VoiceStatus'") <= 0) db.Execute("ALTER TABLE Answer ADD COLUMN VoiceStatus INTEGER DEFAULT 0"); if (db.ExecuteScalar<int>("SELECT COUNT(*) FROM pragma_table_info('Answer') WHERE name='SeekBarValue'") <= 0) db.Execute("ALTER TABLE Answer ADD COLUMN SeekBarValue INTEGER DEFAULT 0"); if (db.ExecuteScalar<int>("SELECT COUNT(*) FROM pragma_table_info('Answer') WHERE name='SeekBarMax'") <= 0) db.Execute("ALTER TABLE Answer ADD COLUMN SeekBarMax INTEGER DEFAULT 100"); } } catch (Exception e) { LogDb("v0->v1 migration failed", e); throw; } db.Execute("PRAGMA user_version=1"); v = 1; }
			// Pinned is added as NOT NULL DEFAULT 0, which lets CheckPostState read it as a bool
			// for older rows.
			if (v < 2) { try { if (TableExists(db, "Post") && db.ExecuteScalar<int>("SELECT COUNT(*) FROM pragma_table_info('Post') WHERE name='Pinned'") <= 0) db.Execute("ALTER TABLE Post ADD COLUMN Pinned INTEGER NOT NULL DEFAULT 0"); } catch (Exception e) { LogDb("v1->v2 migration failed", e); throw; } db.Execute("PRAGMA user_version=2"); v = 2; }
			// LastUsed is added without a default, so existing stickers hold NULL until
			// SetUseSticker stamps them.
			if (v < 3) { try { if (TableExists(db, "Sticker") && db.ExecuteScalar<int>("SELECT COUNT(*) FROM pragma_table_info('Sticker') WHERE name='LastUsed'") <= 0) db.Execute("ALTER TABLE Sticker ADD COLUMN LastUsed DATETIME"); } catch (Exception e) { LogDb("v2->v3 migration failed", e); throw; } db.Execute("PRAGMA user_version=3"); v = 3; }
		}

		static SQLiteConnection SafeOpenWithCheck(string path)
		{
			try
			{
				var cn = new SQLiteConnection(path, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.FullMutex, true);
				var q = cn.ExecuteScalar<string>("PRAGMA quick_check");
				// quick_check returns the single row "ok" on a healthy file; the comparison
				// ignores case.
				if (!string.Equals(q, "ok", StringComparison.OrdinalIgnoreCase))
					throw new Exception("Database check failed");
				return cn;
			}
			catch
			{
				// Recovery order matters: the damaged file is moved aside first, and its -wal and
				// -shm files are removed so they are not replayed into the new empty database.
				BackupDatabase(path); DeleteSidecars(path);
				// Opens a fresh empty database at the original path and then asks for an app
				// restart; if the restart happens the process exits before the return.
				var fresh = new SQLiteConnection(path, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.FullMutex, true); RestartApp(Android.App.Application.Context); return fresh;
			}
		}

		/// <summary>
		/// Renames the file rather than copying it, so after a successful call nothing is left at
		/// the original path; errors are swallowed and the file may stay where it was.
		/// </summary>
		static void BackupDatabase(string path)
		{
			try {
				if (System.IO.File.Exists(path))
				{
					// The UTC timestamp suffix, such as path.20240101120000.bak, keeps repeated
					// backups from overwriting each other.
					var bak = path + "." + DateTime.UtcNow.ToString("yyyyMMddHHmmss") + ".bak";
					System.IO.File.Move(path, bak);
				}
			} catch {
			}
		}

		/// <summary>
		/// Deletes the write-ahead log and shared-memory files next to the database; each delete
		/// has its own try so one failure does not skip the other.
		/// </summary>
		static void DeleteSidecars(string path) { try { var wal=path+"-wal"; if (System.IO.File.Exists(wal)) System.IO.File.Delete(wal);} catch{} try{var shm=path+"-shm"; if (System.IO.File.Exists(shm)) System.IO.File.Delete(shm);} catch{} }
		/// <summary>
		/// Restarts at most once: the db_restarted_once preference is committed before scheduling,
		/// so later calls do nothing. It sets an exact RTC alarm 300 ms ahead that fires the launch
		/// intent, then kills the process; on API 23 and up the PendingIntent is also marked
		/// immutable.
		/// </summary>
		static void RestartApp(Context ctx) { var prefs=PreferenceManager.GetDefaultSharedPreferences(ctx); if (!prefs.GetBoolean("db_restarted_once",false)) { prefs.Edit().PutBoolean("db_restarted_once",true).Commit(); var pkg=ctx.PackageName; var i=ctx.PackageManager.GetLaunchIntentForPackage(pkg); i.AddFlags(ActivityFlags.ClearTop|ActivityFlags.NewTask); var pi=PendingIntent.GetActivity(ctx,0,i,Build.VERSION.SdkInt>=BuildVersionCodes.M?PendingIntentFlags.CancelCurrent|PendingIntentFlags.Immutable:PendingIntentFlags.CancelCurrent); var am=(AlarmManager)ctx.GetSystemService(Context.AlarmService); am.SetExact(AlarmType.Rtc,Java.Lang.JavaSystem.CurrentTimeMillis()+300,pi); Java.Lang.JavaSystem.Exit(0);} }
		/// <summary>
		/// Guards CloseAllConnections only; the open paths in the create methods do not take this
		/// lock.
		/// </summary>
		static readonly object _locker = new();
		/// <summary>
		/// Closes and disposes both cached connections and resets the fields to null, so the next
		/// create call reopens the files; each step has its own try so one failure does not block
		/// the rest.
		/// </summary>
		public static void CloseAllConnections()
		{
			lock (_locker) {
				try {connectionZenvariaData?.Close();} catch {}
				try {connectionZenvariaData?.Dispose();} catch {}
				connectionZenvariaData = null;
				try {connectionZenvariaDataInitial?.Close();} catch {}
				try {connectionZenvariaDataInitial?.Dispose();} catch {}
				connectionZenvariaDataInitial = null;
			}
		}

		/// <summary>
		/// Root folder for both database files and the migration log; it is read from the
		/// application context on every access.
		/// </summary>
		public static string DbFolder => Android.App.Application.Context.FilesDir.AbsolutePath;
		public static string GetDbPath(string name) => Path.Combine(DbFolder, name);

		/// <summary>
		/// Removes both database files and their -wal, -shm and -journal companions. The cached
		/// connections are not closed here; CloseAllConnections is the method that releases them.
		/// </summary>
		public static void DeleteAllDbFiles()
		{
			foreach (var n in new[] { "ZenvariaData.db", "ZenvariaDataInitial.db" })
			{
				var p = GetDbPath(n);
				TryDelete(p); TryDelete(p + "-wal"); TryDelete(p + "-shm"); TryDelete(p + "-journal");
			}
		}
		/// <summary>
		/// Missing files and delete errors are both ignored.
		/// </summary>
		static void TryDelete(string path) { try { if (System.IO.File.Exists(path)) System.IO.File.Delete(path); } catch { } }

		/// <summary>
		/// Upsert for single-row tables: if the table holds no rows the object is inserted,
		/// otherwise it is updated by its primary key, so the stored row must share that key.
		/// Returns false only when an exception is thrown; an unknown file name does nothing and
		/// still returns true.
		/// </summary>
		public bool InsertOrUpdateTable<T>(T tbl, string DatabaseName) where T : new()
		{
			bool flag = true;

			try
			{
				// The file name picks the connection; only these two literal names are recognised.
				if (DatabaseName == "ZenvariaData.db")
				{
					var data = createDatabaseZenvariaData(tbl);
					if (data.Table<T>().Count() == 0)
						data.Insert(tbl);
					else
						data.Update(tbl);
				}
				else if (DatabaseName == "ZenvariaDataInitial.db")
				{
					var initial = createDatabaseZenvariaDataInitial(tbl);
					if (initial.Table<T>().Count() == 0)
						initial.Insert(tbl);
					else
						initial.Update(tbl);
				}
			}
			catch (Exception)
			{
				flag = false;
			}

			return flag;
		}

		/// <summary>
		/// Type-switched upsert into the main store. For each known entity it looks the row up by
		/// id and inserts or updates, with extra rules for Question, StickersCategory, Child and
		/// ChildMeasurement. The return value is true whenever the method returns; errors outside
		/// the Answer branch propagate to the caller. The DatabaseName argument is not read.
		/// </summary>
		public bool InserToTable<T>(T tbl, string DatabaseName) where T : new()
		{
			bool flag = true;
			if (tbl is Post)
			{
				// The new Post only fixes the table type for the create call; the object being
				// saved is tbl.
				SQLiteConnection db = createDatabaseZenvariaData(new Post());
				if (db.Query<Post>("select id from Post where id = ?", (tbl as Post).Id).FirstOrDefault() == null)
				{
					db.Insert(tbl);
				}
				else
				{
					db.Update(tbl);
				}
			}
			else if (tbl is Question)
			{
				SQLiteConnection db = createDatabaseZenvariaData(new Question());
				// Only id and SilentNotification are read, which is enough to carry the stored
				// flag forward below.
				Question question = db.Query<Question>("select id,SilentNotification from Question where id = ?", (tbl as Question).id).FirstOrDefault();
				if (question == null)
				{
					db.Insert(tbl);
				}
				else
				{
					(tbl as Question).SilentNotification = question.SilentNotification;
					db.Update(tbl);
				}
			}
			else if (tbl is Answer)
			{
				SQLiteConnection db = createDatabaseZenvariaData(new Answer());
				Answer answer = db.Query<Answer>("select id from Answer where id = ?", (tbl as Answer).id).FirstOrDefault();
				// Insert or update errors for answers are swallowed, so a failed answer write is
				// silent and still returns true.
				try
				{
					if (answer == null)
					{
						db.Insert(tbl);
					}
					else
					{
						db.Update(tbl);
					}
				}
				catch (Exception)
				{
				}
			}
			else if (tbl is Period)
			{
				SQLiteConnection db = createDatabaseZenvariaData(new Period());
				if (db.Query<Period>("select id from period where id = ?", (tbl as Period).id).FirstOrDefault() == null)
				{
					db.Insert(tbl);
				}
				else
				{
					db.Update(tbl);
				}
			}
			else if (tbl is MenstrualProperty)
			{
				SQLiteConnection db = createDatabaseZenvariaData(new MenstrualProperty());
				if (db.Query<MenstrualProperty>("select Id from MenstrualProperty where Id = ?", (tbl as MenstrualProperty).Id).FirstOrDefault() == null)
				{
					db.Insert(tbl);
				}
				else
				{
					db.Update(tbl);
				}
			}
			else if (tbl is Kick)
			{
				SQLiteConnection db = createDatabaseZenvariaData(new Kick());
				if (db.Query<Kick>("select Id from Kick where Id = ?", (tbl as Kick).Id).FirstOrDefault() == null)
				{
					db.Insert(tbl);
				}
				else
				{
					db.Update(tbl);
				}
			}
			else if (tbl is StickersCategory)
			{
				StickersCategory cat = tbl as StickersCategory;
				SQLiteConnection db = createDatabaseZenvariaData(new StickersCategory());
				StickersCategory stickersCategory = db.Query<StickersCategory>("select * from StickersCategory where id = ?", cat.id).FirstOrDefault();
				GeneralMethods generalMethods = new GeneralMethods();
				// Category images live under stickers/main in the files folder, with update and
				// locked subfolders holding the alternate images named by category id.
				string text = Android.App.Application.Context.FilesDir.AbsolutePath + "/stickers/main";
				// A new category starts as NotDownloaded and gets all three images fetched before
				// the row is inserted; the alternate image URLs come from replacing every "main"
				// in the image URL with "main/update" or "main/locked".
				if (stickersCategory == null)
				{
					cat.Status = "NotDownloaded";
					generalMethods.DownloadFile((tbl as StickersCategory).ImageUrl.Replace("main", "main/update"), text + "/update", (tbl as StickersCategory).id + ".png", false);
					generalMethods.DownloadFile((tbl as StickersCategory).ImageUrl.Replace("main", "main/locked"), text + "/locked", (tbl as StickersCategory).id + ".png", false);
					generalMethods.DownloadFile((tbl as StickersCategory).ImageUrl, text, (tbl as StickersCategory).id + ".png", false);
					db.Insert(tbl);
				}
				else if (stickersCategory.VersionCode < cat.VersionCode || cat.Status == "Downloaded")
				{
					// A higher version marks the category as Update unless the caller is recording
					// a finished download.
					if (cat.Status != "Downloaded")
					{
						cat.Status = "Update";
					}

					// Only images that are missing on disk are fetched again, so an update does
					// not re-download files already present.
					if (!File.Exists(text + "/update/" + (tbl as StickersCategory).id + ".png"))
					{
						generalMethods.DownloadFile((tbl as StickersCategory).ImageUrl.Replace("main", "main/update"), text + "/update", (tbl as StickersCategory).id + ".png", false);
					}

					if (!File.Exists(text + "/locked/" + (tbl as StickersCategory).id + ".png"))
					{
						generalMethods.DownloadFile((tbl as StickersCategory).ImageUrl.Replace("main", "main/locked"), text + "/locked", (tbl as StickersCategory).id + ".png", false);
					}

					if (!File.Exists(text + "/" + (tbl as StickersCategory).id + ".png"))
					{
						generalMethods.DownloadFile((tbl as StickersCategory).ImageUrl, text, (tbl as StickersCategory).id + ".png", false);
					}

					db.Update(tbl);
				}
			}
			else if (tbl is Sticker)
			{
				Sticker sticker = tbl as Sticker;
				SQLiteConnection db = createDatabaseZenvariaData(new Sticker());
				if (db.Query<Sticker>("select Id from Sticker where id = ?", sticker.id).FirstOrDefault() == null)
				{
					db.Insert(tbl);
				}
				else
				{
					db.Update(tbl);
				}
			}
			else if (tbl is Child)
			{
				Child child = tbl as Child;
				SQLiteConnection db = createDatabaseZenvariaData(new Child());
				if (db.Query<Child>("select * from Child where id = ?", child.id).FirstOrDefault() == null)
				{
					db.Insert(tbl);
				}
				else
				{
					db.Update(tbl);
				}

				// Keeps a single active child: saving an active child marks every other child
				// inactive and then reloads the shared ActiveChild from the database.
				if (child.Active)
				{
					foreach (Child item in db.Query<Child>("select * from Child where id <> ?", child.id).ToList())
					{
						item.Active = false;
						db.Update(item);
					}

					MainActivity.ActiveChild = GetActiveChild();
				}
			}
			else if (tbl is ChildMonth)
			{
				ChildMonth childMonth = tbl as ChildMonth;
				SQLiteConnection db = createDatabaseZenvariaData(new ChildMonth());
				if (db.Query<Child>("select * from ChildMonth where id = ?", childMonth.id).FirstOrDefault() == null)
				{
					db.Insert(tbl);
				}
				else
				{
					db.Update(tbl);
				}
			}
			else if (tbl is WHOChildGrowth)
			{
				WHOChildGrowth childMonth = tbl as WHOChildGrowth;
				SQLiteConnection db = createDatabaseZenvariaData(new WHOChildGrowth());
				if (db.Query<Child>("select * from WHOChildGrowth where id = ?", childMonth.id).FirstOrDefault() == null)
				{
					db.Insert(tbl);
				}
				else
				{
					db.Update(tbl);
				}
			}
			else if (tbl is WHOChildWeightToHeight)
			{
				WHOChildWeightToHeight childMonth = tbl as WHOChildWeightToHeight;
				SQLiteConnection db = createDatabaseZenvariaData(new WHOChildWeightToHeight());
				if (db.Query<Child>("select * from WHOChildWeightToHeight where id = ?", childMonth.id).FirstOrDefault() == null)
				{
					db.Insert(tbl);
				}
				else
				{
					db.Update(tbl);
				}
			}
			else if (tbl is ChildMeasurement)
			{
				ChildMeasurement childMeasurement = tbl as ChildMeasurement;
				SQLiteConnection db = createDatabaseZenvariaData(new ChildMeasurement());
				List<ChildMeasurement> list = null;
				// Duplicate detection by date and child only happens when some child is active;
				// with no active child the list stays null and the record is always inserted.
				if (MainActivity.ActiveChild != null)
				{
					list = db.Query<ChildMeasurement>("select * from ChildMeasurement where InputDate = ? and ChildId = ?", childMeasurement.InputDate, childMeasurement.ChildId);
				}

				if (list == null)
				{
					db.Insert(tbl);
				}
				else if (list.Count == 0)
				{
					db.Insert(tbl);
				}
				else
				{
					// Merges into the first existing row for that date and child, and deletes any
					// further rows, so at most one row remains per date and child.
					for (int i = 0; i < list.Count; i++)
					{
						if (i == 0)
						{
							bool flag2 = true;
							// Only the first present value is copied, checked in the order Height,
							// Weight, Head. For example, an incoming Height 80 and Weight 10
							// updates only Height on the stored row.
							if (childMeasurement.Height.HasValue)
							{
								list[0].Height = childMeasurement.Height;
								flag2 = false;
							}
							else if (childMeasurement.Weight.HasValue)
							{
								list[0].Weight = childMeasurement.Weight;
								flag2 = false;
							}
							else if (childMeasurement.Head.HasValue)
							{
								list[0].Head = childMeasurement.Head;
								flag2 = false;
							}

							// If the incoming record has no height, weight or head, the matching
							// stored row is deleted instead of updated.
							if (flag2)
							{
								db.Delete(list[0]);
							}
							else
							{
								db.Update(list[0]);
							}
						}
						else
						{
							db.Delete(list[i]);
						}
					}
				}
			}

			return flag;
		}

		/// <summary>
		/// Copies only Title, Category and Body onto the stored question, so counters, read
		/// position and the silence flag stay as stored; an unknown id does nothing.
		/// </summary>
		public void EditQuestion(Question question)
		{
			SQLiteConnection sQLiteConnection = createDatabaseZenvariaData(new Question());
			Question question2 = sQLiteConnection.Query<Question>("select * from Question where id = ?", question.id).FirstOrDefault();
			if (question2 != null)
			{
				question2.Title = question.Title;
				question2.Category = question.Category;
				question2.Body = question.Body;
				sQLiteConnection.Update(question2);
			}
		}

		/// <summary>
		/// Marks whichever row LIMIT 1 returns as active; other children are not cleared here.
		/// </summary>
		public void SetFirstChildActive()
		{
			SQLiteConnection sQLiteConnection = createDatabaseZenvariaData(new Child());
			Child child = sQLiteConnection.Query<Child>("select * from Child  LIMIT 1").FirstOrDefault();
			if (child != null)
			{
				child.Active = true;
				sQLiteConnection.Update(child);
				// The active child's image and the shared active child are updated in memory, then
				// PInfo is saved through the single-row upsert.
				MainActivity.PInfo.ChildUrl = child.Image;
				MainActivity.ActiveChild = child;
				InsertOrUpdateTable(MainActivity.PInfo, "ZenvariaData.db");
			}
		}

		/// <summary>
		/// Stamps the sticker's LastUsed with local time so GetStickersUsed can list it; an unknown
		/// id does nothing.
		/// </summary>
		public void SetUseSticker(int id)
		{
			SQLiteConnection sQLiteConnection = createDatabaseZenvariaData(new Sticker());
			Sticker sticker = sQLiteConnection.Query<Sticker>("select * from Sticker where id=?", id).FirstOrDefault();
			if (sticker != null)
			{
				try
				{
					sticker.LastUsed = DateTime.Now;
					sQLiteConnection.Update(sticker);
				} catch
				{
					// Fallback for a table without the LastUsed column: it adds the column,
					// reloads the sticker and retries the stamp; any failure here is ignored.
					try {sQLiteConnection.Query<Sticker>("ALTER TABLE Sticker ADD COLUMN LastUsed DATETIME"); var tmp=sQLiteConnection.Query<Sticker>("select * from Sticker where id=?",id).FirstOrDefault(); tmp.LastUsed=DateTime.Now; sQLiteConnection.Update(tmp);}catch{}
				}
			}
		}

		/// <summary>
		/// For a new Id the whole object is inserted; for an existing row only the field named by
		/// property is copied and the rest stay as stored. An unrecognised name matches no case, so
		/// the row is updated unchanged. Always returns true unless the database throws.
		/// </summary>
		public bool insertPropertyToAnthropometry(MenstrualProperty tbl, string property)
		{
			SQLiteConnection sQLiteConnection = createDatabaseZenvariaData(new MenstrualProperty());
			MenstrualProperty menstrualProperty = sQLiteConnection.Query<MenstrualProperty>("select * from MenstrualProperty where Id = ?", tbl.Id).FirstOrDefault();
			if (menstrualProperty == null)
			{
				sQLiteConnection.Insert(tbl);
			}
			else
			{
				switch (property)
				{
				case "height":
					menstrualProperty.Height = tbl.Height;
					break;
				case "weight":
					menstrualProperty.Weight = tbl.Weight;
					break;
				case "neck":
					menstrualProperty.neck = tbl.neck;
					break;
				case "shoulder":
					menstrualProperty.shoulder = tbl.shoulder;
					break;
				case "head":
					menstrualProperty.head = tbl.head;
					break;
				case "breast":
					menstrualProperty.breast = tbl.breast;
					break;
				case "waist":
					menstrualProperty.waist = tbl.waist;
					break;
				case "arm":
					menstrualProperty.arm = tbl.arm;
					break;
				case "foreArm":
					menstrualProperty.foreArm = tbl.foreArm;
					break;
				case "wrist":
					menstrualProperty.wrist = tbl.wrist;
					break;
				case "heap":
					menstrualProperty.heap = tbl.heap;
					break;
				case "thigh":
					menstrualProperty.thigh = tbl.thigh;
					break;
				case "calf":
					menstrualProperty.calf = tbl.calf;
					break;
				case "ankle":
					menstrualProperty.ankle = tbl.ankle;
					break;
				}

				sQLiteConnection.Update(menstrualProperty);
			}

			return true;
		}


		public bool UpdateAnswerLike(int AnswerId, int LikeCount)
		{
			var cn = createDatabaseZenvariaData(new Answer());
			Answer ans = cn.Query<Answer>("select * from Answer where Id = ?", AnswerId).FirstOrDefault();
			if (ans != null)
			{
				ans.LikeCount = LikeCount;
				cn.Update(ans);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Stores one measurement for today: the key is today's date as a yyyyMMdd integer, so each
		/// calendar day has one row that collects all its measurement types. The largest such key,
		/// 99991231, fits in an int.
		/// </summary>
		public bool insertPropertyToAnthropometry(double PropertyValue, string PropertyType)
		{
			SQLiteConnection sQLiteConnection = createDatabaseZenvariaData(new MenstrualProperty());
			int num = int.Parse(DateTime.Today.ToString("yyyyMMdd"));
			MenstrualProperty menstrualProperty = sQLiteConnection.Query<MenstrualProperty>("select * from MenstrualProperty where Id = ?", num).FirstOrDefault();
			if (menstrualProperty == null)
			{
				MenstrualProperty record = new MenstrualProperty
				{
					Id = num,
					DateMenstrual = DateTime.Today
				};
				// On a new row only the named field is set beside Id and date; an unknown type
				// name still inserts a row holding just those two values.
				switch (PropertyType)
				{
				case "height":
					record.Height = PropertyValue;
					break;
				case "weight":
					record.Weight = PropertyValue;
					break;
				case "neck":
					record.neck = PropertyValue;
					break;
				case "shoulder":
					record.shoulder = PropertyValue;
					break;
				case "head":
					record.head = PropertyValue;
					break;
				case "breast":
					record.breast = PropertyValue;
					break;
				case "waist":
					record.waist = PropertyValue;
					break;
				case "arm":
					record.arm = PropertyValue;
					break;
				case "foreArm":
					record.foreArm = PropertyValue;
					break;
				case "wrist":
					record.wrist = PropertyValue;
					break;
				case "heap":
					record.heap = PropertyValue;
					break;
				case "thigh":
					record.thigh = PropertyValue;
					break;
				case "calf":
					record.calf = PropertyValue;
					break;
				case "ankle":
					record.ankle = PropertyValue;
					break;
				}

				sQLiteConnection.Insert(record);
			}
			else
			{
				// On an existing row the named field is overwritten in place and the other
				// measurements for that day are kept.
				switch (PropertyType)
				{
				case "height":
					menstrualProperty.Height = PropertyValue;
					break;
				case "weight":
					menstrualProperty.Weight = PropertyValue;
					break;
				case "neck":
					menstrualProperty.neck = PropertyValue;
					break;
				case "shoulder":
					menstrualProperty.shoulder = PropertyValue;
					break;
				case "head":
					menstrualProperty.head = PropertyValue;
					break;
				case "breast":
					menstrualProperty.breast = PropertyValue;
					break;
				case "waist":
					menstrualProperty.waist = PropertyValue;
					break;
				case "arm":
					menstrualProperty.arm = PropertyValue;
					break;
				case "foreArm":
					menstrualProperty.foreArm = PropertyValue;
					break;
				case "wrist":
					menstrualProperty.wrist = PropertyValue;
					break;
				case "heap":
					menstrualProperty.heap = PropertyValue;
					break;
				case "thigh":
					menstrualProperty.thigh = PropertyValue;
					break;
				case "calf":
					menstrualProperty.calf = PropertyValue;
					break;
				case "ankle":
					menstrualProperty.ankle = PropertyValue;
					break;
				}

				sQLiteConnection.Update(menstrualProperty);
			}

			return true;
		}

		/// <summary>
		/// Same as the today overload, but keyed on the given day; DateMenstrual is stored as
		/// date.Date so the time of day is dropped and matches the Id.
		/// </summary>
		public bool insertPropertyToAnthropometry(double PropertyValue, string PropertyType, DateTime date)
		{
			SQLiteConnection sQLiteConnection = createDatabaseZenvariaData(new MenstrualProperty());
			int num = int.Parse(date.ToString("yyyyMMdd"));
			MenstrualProperty menstrualProperty = sQLiteConnection.Query<MenstrualProperty>("select * from MenstrualProperty where Id = ?", num).FirstOrDefault();
			if (menstrualProperty == null)
			{
				MenstrualProperty record = new MenstrualProperty
				{
					Id = num,
					DateMenstrual = date.Date
				};
				switch (PropertyType)
				{
				case "height":
					record.Height = PropertyValue;
					break;
				case "weight":
					record.Weight = PropertyValue;
					break;
				case "neck":
					record.neck = PropertyValue;
					break;
				case "shoulder":
					record.shoulder = PropertyValue;
					break;
				case "head":
					record.head = PropertyValue;
					break;
				case "breast":
					record.breast = PropertyValue;
					break;
				case "waist":
					record.waist = PropertyValue;
					break;
				case "arm":
					record.arm = PropertyValue;
					break;
				case "foreArm":
					record.foreArm = PropertyValue;
					break;
				case "wrist":
					record.wrist = PropertyValue;
					break;
				case "heap":
					record.heap = PropertyValue;
					break;
				case "thigh":
					record.thigh = PropertyValue;
					break;
				case "calf":
					record.calf = PropertyValue;
					break;
				case "ankle":
					record.ankle = PropertyValue;
					break;
				}

				sQLiteConnection.Insert(record);
			}
			else
			{
				switch (PropertyType)
				{
				case "height":
					menstrualProperty.Height = PropertyValue;
					break;
				case "weight":
					menstrualProperty.Weight = PropertyValue;
					break;
				case "neck":
					menstrualProperty.neck = PropertyValue;
					break;
				case "shoulder":
					menstrualProperty.shoulder = PropertyValue;
					break;
				case "head":
					menstrualProperty.head = PropertyValue;
					break;
				case "breast":
					menstrualProperty.breast = PropertyValue;
					break;
				case "waist":
					menstrualProperty.waist = PropertyValue;
					break;
				case "arm":
					menstrualProperty.arm = PropertyValue;
					break;
				case "foreArm":
					menstrualProperty.foreArm = PropertyValue;
					break;
				case "wrist":
					menstrualProperty.wrist = PropertyValue;
					break;
				case "heap":
					menstrualProperty.heap = PropertyValue;
					break;
				case "thigh":
					menstrualProperty.thigh = PropertyValue;
					break;
				case "calf":
					menstrualProperty.calf = PropertyValue;
					break;
				case "ankle":
					menstrualProperty.ankle = PropertyValue;
					break;
				}

				sQLiteConnection.Update(menstrualProperty);
			}

			return true;
		}

		/// <summary>
		/// Clears only the weight of the row with this key and keeps the row, so other measurements
		/// for that day survive.
		/// </summary>
		public void DeleteWeightFronAnthropometry(int id)
		{
			SQLiteConnection sQLiteConnection = createDatabaseZenvariaData(new MenstrualProperty());
			MenstrualProperty menstrualProperty = sQLiteConnection.Query<MenstrualProperty>("select * from MenstrualProperty where Id = ?", id).FirstOrDefault();
			if (menstrualProperty != null)
			{
				menstrualProperty.Weight = null;
				sQLiteConnection.Update(menstrualProperty);
			}
		}

		/// <summary>
		/// Clears one of Weight, Height or Head on the measurement; when that leaves all three
		/// empty the row is deleted instead of stored empty. An unknown type name clears nothing,
		/// and the row is saved unchanged unless it was already empty.
		/// </summary>
		public void DeleteChildGrowthPropertyValue(int id, string TypeValue)
		{
			SQLiteConnection sQLiteConnection = createDatabaseZenvariaData(new ChildMeasurement());
			ChildMeasurement childMeasurement = sQLiteConnection.Query<ChildMeasurement>("select * from ChildMeasurement where Id = ?", id).FirstOrDefault();
			if (childMeasurement == null)
			{
				return;
			}

			double? weight = childMeasurement.Weight;
			double? height = childMeasurement.Height;
			double? head = childMeasurement.Head;
			switch (TypeValue)
			{
			case "Weight":
				weight = null;
				break;
			case "Height":
				height = null;
				break;
			case "Head":
				head = null;
				break;
			}

			// Example: a row with only Weight set and TypeValue "Weight" ends with all three null,
			// so it is deleted.
			if (!height.HasValue && !weight.HasValue && !head.HasValue)
			{
				sQLiteConnection.Delete<ChildMeasurement>(childMeasurement.id);
				return;
			}

			childMeasurement.Weight = weight;
			childMeasurement.Height = height;
			childMeasurement.Head = head;
			sQLiteConnection.Update(childMeasurement);
		}

		/// <summary>
		/// Maps category ids 1 to 12 to folder names and returns the CDN folder for that category's
		/// PNG stickers; any other id gives an empty name segment in the path.
		/// </summary>
		public string GetStickerCategoryPath(int CategoryId)
		{
			string text = "";
			switch (CategoryId)
			{
			case 1:
				text = "animal";
				break;
			case 2:
				text = "emoji";
				break;
			case 3:
				text = "toy";
				break;
			case 4:
				text = "monster";
				break;
			case 5:
				text = "face";
				break;
			case 6:
				text = "food";
				break;
			case 7:
				text = "mask";
				break;
			case 8:
				text = "xmas";
				break;
			case 9:
				text = "zenvaria";
				break;
			case 10:
				text = "first";
				break;
			case 11:
				text = "heart";
				break;
			case 12:
				text = "floral";
				break;
			default:
				text = "";
				break;
			}

			return GeneralMethods.ZenvariaCDN + "/stickers/" + text + "-png/";
		}

		/// <summary>
		/// Uses the same id-to-name mapping as GetStickerCategoryPath but returns only the name
		/// with a "-png" suffix, with no CDN prefix.
		/// </summary>
		public string GetStickerCategoryName(int CategoryId)
		{
			string text = "";
			switch (CategoryId)
			{
			case 1:
				text = "animal";
				break;
			case 2:
				text = "emoji";
				break;
			case 3:
				text = "toy";
				break;
			case 4:
				text = "monster";
				break;
			case 5:
				text = "face";
				break;
			case 6:
				text = "food";
				break;
			case 7:
				text = "mask";
				break;
			case 8:
				text = "xmas";
				break;
			case 9:
				text = "zenvaria";
				break;
			case 10:
				text = "first";
				break;
			case 11:
				text = "heart";
				break;
			case 12:
				text = "floral";
				break;
			default:
				text = "";
				break;
			}

			return text + "-png";
		}

		/// <summary>
		/// A missing question makes FirstOrDefault return null, and the resulting exception is
		/// caught, so an unknown id returns an empty title.
		/// </summary>
		public string GetQuestionTitle(int QuestionId)
		{
			try
			{
				return createDatabaseZenvariaData(new Question()).Query<Question>("select Title from Question where id = ?", QuestionId).FirstOrDefault().Title;
			}
			catch (Exception)
			{
				return "";
			}
		}

		private int fromanswerid = -1;
		/// <summary>
		/// Static pass-through to UpdateUntilAnswerId on the profile held by MainActivity, or on
		/// the one held by ZenvariaService when the activity has none. The setter also writes that
		/// profile back to the main store at once.
		/// </summary>
		public static int FromAnswerId
		{
			get
			{
				if (MainActivity.PInfo != null)
				{
					return MainActivity.PInfo.UpdateUntilAnswerId;
				}
				else
				{
					return ZenvariaService.PInfo.UpdateUntilAnswerId;
				}
			}
			set
			{
				if (MainActivity.PInfo != null)
				{
					MainActivity.PInfo.UpdateUntilAnswerId = value;
					createDatabaseZenvariaData(MainActivity.PInfo).Update(MainActivity.PInfo);
				}
				else
				{
					ZenvariaService.PInfo.UpdateUntilAnswerId = value;
					createDatabaseZenvariaData(ZenvariaService.PInfo).Update(ZenvariaService.PInfo);
				}
			}
		}

		/// <summary>
		/// Returns a lazy, unexecuted sqlite-net query over the whole table, so callers can add
		/// filters that run in SQL; an unrecognised file name returns null.
		/// </summary>
		public TableQuery<T> GetTableData<T>(string DatabaseName) where T : new()
		{
			if (DatabaseName == "ZenvariaData.db")
			{
				return createDatabaseZenvariaData(new T()).Table<T>();
			}

			if (DatabaseName == "ZenvariaDataInitial.db")
			{
				return createDatabaseZenvariaDataInitial(new T()).Table<T>();
			}

			return null;
		}

		/// <summary>
		/// Returns every measurement of one child, oldest InputDate first.
		/// </summary>
		public List<ChildMeasurement> GetChildMeasurement(int ChildId)
		{
			return createDatabaseZenvariaData(new ChildMeasurement()).Query<ChildMeasurement>("select * from ChildMeasurement where ChildId = ? order by InputDate", ChildId).ToList();
		}

		/// <summary>
		/// Exact match on InputDate, so the stored value and the argument must agree down to the
		/// tick.
		/// </summary>
		public ChildMeasurement GetChildMeasurementInDate(int ChildId, DateTime date)
		{
			return createDatabaseZenvariaData(new ChildMeasurement()).Query<ChildMeasurement>("select * from ChildMeasurement where ChildId = ? and InputDate = ? order by InputDate", ChildId, date).FirstOrDefault();
		}

		/// <summary>
		/// Measurements of all children, ordered by InputDate.
		/// </summary>
		public List<ChildMeasurement> GetChildMeasurement()
		{
			return createDatabaseZenvariaData(new ChildMeasurement()).Query<ChildMeasurement>("select * from ChildMeasurement order by InputDate").ToList();
		}

		/// <summary>
		/// Pages answers in blocks of 500 counted back from the newest, each page returned
		/// oldest-first. Offset 0 gives the newest 500; Offset 500 skips those and gives the next
		/// older 500. count is the number of rows returned, and on any error it is 0 and the result
		/// is null.
		/// </summary>
		public List<Answer> GetAnswersOfQuestion(int QuestionId, int Offset, out int count)
		{
			try
			{
				if (Offset == 0)
				{
					// The inner query takes the newest rows by id descending and the outer query
					// flips them to ascending for display.
					var r = createDatabaseZenvariaData(new Answer()).Query<Answer>("SELECT * FROM (select * from Answer where Question_id = ? order by id DESC Limit 500) order by id asc", QuestionId);
					count = r.Count;
					return r;
				}

				var r2 = createDatabaseZenvariaData(new Answer()).Query<Answer>("SELECT * FROM (select * from Answer where Question_id = ? order by id DESC Limit ?,500) order by id asc", QuestionId, Offset);
				count = r2.Count;
				return r2;
			}
			catch
			{
				count = 0; return null;
			}
		}

		/// <summary>
		/// In a chat room the category with id 10 is left out; both lists are sorted by Priority in
		/// memory. Returns null on any error.
		/// </summary>
		public List<StickersCategory> GetStickerCategory(bool InChatRoom)
		{
			try
			{
				SQLiteConnection sQLiteConnection = createDatabaseZenvariaData(new StickersCategory());
				if (InChatRoom)
				{
					return (from c in sQLiteConnection.Query<StickersCategory>("select * from StickersCategory where id <> ?", 10)
						orderby c.Priority
						select c).ToList();
				}

				return (from c in sQLiteConnection.Query<StickersCategory>("select * from StickersCategory ")
					orderby c.Priority
					select c).ToList();
			}
			catch
			{
				return null;
			}
		}

		public List<Sticker> GetStickers(int CategoryId)
		{
			try
			{
				return createDatabaseZenvariaData(new Sticker()).Query<Sticker>("select * from Sticker where CategoryId = ?", CategoryId);
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Lists stickers used after the fixed cutoff in the query, most recent first; stickers
		/// never stamped, with NULL LastUsed, are not returned.
		/// </summary>
		public List<Sticker> GetStickersUsed()
		{
			try
			{
				return createDatabaseZenvariaData(new Sticker()).Query<Sticker>("select * from Sticker where LastUsed >? order by LastUsed desc", new DateTime(2020, 1, 1));
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// SingleOrDefault throws if more than one row matches, and that is caught and returned as
		/// null like any other error.
		/// </summary>
		public Sticker GetStickerById(int id)
		{
			try
			{
				return createDatabaseZenvariaData(new StickersCategory()).Query<Sticker>("select * from Sticker where id = ?", id).SingleOrDefault();
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Returns answers of the question with ids strictly greater than FromAnswerId, in no
		/// particular order; null on error.
		/// </summary>
		public List<Answer> GetAnswersOfQuestion(int QuestionId, int FromAnswerId)
		{
			try
			{
				return createDatabaseZenvariaData(new Answer()).Query<Answer>("select * from Answer where Question_id = ? and id > ?", QuestionId, FromAnswerId);
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// The id is bound as a string here, and SQLite compares it to the stored value using its
		/// normal type rules.
		/// </summary>
		public ChildMonth GetChildMonth(int id)
		{
			try
			{
				return createDatabaseZenvariaData(new ChildMonth()).Query<ChildMonth>("select * from ChildMonth where id = ?", id.ToString()).FirstOrDefault();
			}
			catch (Exception ex)
			{
				_ = ex.Message;
				return null;
			}
		}

		public List<WHOChildGrowth> GetWHOChildGrowth()
		{
			try
			{
				return createDatabaseZenvariaData(new WHOChildGrowth()).Query<WHOChildGrowth>("select * from WHOChildGrowth").ToList();
			}
			catch (Exception ex)
			{
				_ = ex.Message;
				return null;
			}
		}

		public List<WHOChildWeightToHeight> GetWHOChildWeightToHeight()
		{
			try
			{
				return createDatabaseZenvariaData(new WHOChildWeightToHeight()).Query<WHOChildWeightToHeight>("select * from WHOChildWeightToHeight").ToList();
			}
			catch (Exception ex)
			{
				_ = ex.Message;
				return null;
			}
		}

		/// <summary>
		/// Reads weekly content from the initial store; the week number is passed as text, and an
		/// unknown week returns null.
		/// </summary>
		public WeekByWeekInfo GetWeekBYNum(int WeekNum)
		{
			try
			{
				return createDatabaseZenvariaDataInitial(new WeekByWeekInfo()).Query<WeekByWeekInfo>("select * from WeekByWeekInfo where WeekNum = ?", WeekNum.ToString()).FirstOrDefault();
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Reads only GeneralInfo; an unknown week throws on the null row and the catch turns it
		/// into null.
		/// </summary>
		public string GetGeneralInfoOfWeek(int WeekNum)
		{
			try
			{
				return createDatabaseZenvariaDataInitial(new WeekByWeekInfo()).Query<WeekByWeekInfo>("select GeneralInfo from WeekByWeekInfo where WeekNum = ?", WeekNum.ToString()).FirstOrDefault().GeneralInfo;
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Returns checklist entries whose week range includes the given week, so WeekDown &lt;=
		/// week &lt;= WeekUp.
		/// </summary>
		public List<CheckLists> GetCheckListBYNum(int WeekNum)
		{
			try
			{
				return createDatabaseZenvariaDataInitial(new CheckLists()).Query<CheckLists>("select distinct * from CheckLists where WeekDown <= ? and WeekUp >= ?", WeekNum.ToString(), WeekNum.ToString()).ToList();
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Returns the stored LikeState and sets pinned from the stored Pinned flag. An unknown
		/// post gives 0 and pinned false; an error returns -1 and leaves pinned as the caller
		/// passed it.
		/// </summary>
		public int CheckPostState(int PostId, ref bool pinned)
		{
			try
			{
				Post post = createDatabaseZenvariaData(new Post()).Query<Post>("select id, LikeState,Pinned from Post where id = ?", PostId).FirstOrDefault();
				if (post == null)
				{
					pinned = false;
					return 0;
				}

				if (post.Pinned)
				{
					pinned = true;
				}
				else
				{
					pinned = false;
				}

				return post.LikeState;
			}
			catch (Exception)
			{
				return -1;
			}
		}

		/// <summary>
		/// Reports whether the question is stored locally and returns its SeenUntilId. A missing
		/// question gives -1 and an error gives 0, and both return false.
		/// </summary>
		public bool CheckQuestionState(int QuestionId, out int UntilId)
		{
			try
			{
				Question question = createDatabaseZenvariaData(new Question()).Query<Question>("select id,SeenUntilId From Question where id = ?", QuestionId).FirstOrDefault();
				if (question == null)
				{
					UntilId = -1;
					return false;
				}

				UntilId = question.SeenUntilId;
				return true;
			}
			catch (Exception)
			{
				UntilId = 0;
				return false;
			}
		}

		/// <summary>
		/// Loads only the questioner's name, username and avatar columns plus id; other fields of
		/// the returned object keep their defaults.
		/// </summary>
		public Question GetQuestioner(int QuestionId)
		{
			Question question = createDatabaseZenvariaData(new Question()).Query<Question>("select id,QuestionerFirstName,QuestionerLastName,QuestionerUserName,QuestionerAvatar From Question where id = ?", QuestionId).FirstOrDefault();
			if (question == null)
			{
				return null;
			}

			return question;
		}

		/// <summary>
		/// Adds one to AnswerCount and moves ModifiedDate forward to AnswerTime only if the stored
		/// date is older, so late-arriving answers never move it back. Errors are ignored.
		/// </summary>
		public void IncreaseAnswerCount(int QuestionId, DateTime AnswerTime)
		{
			try
			{
				SQLiteConnection sQLiteConnection = createDatabaseZenvariaData(new Question());
				// The UPDATE is run through Query, which returns an empty list that is ignored.
				sQLiteConnection.Query<Question>("Update Question set AnswerCount=AnswerCount+1 Where id = ?", QuestionId);
				sQLiteConnection.Query<Question>("Update Question set ModifiedDate=? Where id = ? and ModifiedDate < ?", AnswerTime, QuestionId, AnswerTime);
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Takes one off AnswerCount and, like the increase, only moves ModifiedDate forward; the
		/// count is not clamped at zero.
		/// </summary>
		public void DecreaseAnswerCount(int QuestionId, DateTime AnswerTime)
		{
			try
			{
				SQLiteConnection sQLiteConnection = createDatabaseZenvariaData(new Question());
				sQLiteConnection.Query<Question>("Update Question set AnswerCount=AnswerCount-1 Where id = ?", QuestionId);
				sQLiteConnection.Query<Question>("Update Question set ModifiedDate=? Where id = ? and ModifiedDate < ?", AnswerTime, QuestionId, AnswerTime);
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Existence check only; both a missing row and a query error return false.
		/// </summary>
		public bool CheckQuestionState(int QuestionId)
		{
			try
			{
				if (createDatabaseZenvariaData(new Question()).Query<Question>("select id From Question where id = ?", QuestionId).FirstOrDefault() == null)
				{
					return false;
				}

				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// True only when the stored flag is exactly 1; a missing question or any error counts as
		/// not silent.
		/// </summary>
		public bool IsQuestionSilentNotification(int QuestionId)
		{
			try
			{
				var q = createDatabaseZenvariaData(new Question()).Query<Question>("select id,SilentNotification From Question where id = ?", QuestionId).FirstOrDefault();
				return q != null && q.SilentNotification == 1;
			} catch { return false; }
		}

		/// <summary>
		/// Stores the flag as 1 or 0; updating an unknown id changes nothing, and errors are logged
		/// rather than thrown.
		/// </summary>
		public void SetQuestionSilentNotification(int QuestionId, bool silent)
		{
			try
			{
				createDatabaseZenvariaData(new Question()).Execute("UPDATE Question SET SilentNotification = ? WHERE id = ?", silent ? 1 : 0, QuestionId);
			}
			catch (Exception ex) { LogDb("SetQuestionSilentNotification failed", ex); }
		}

		/// <summary>
		/// Silences a question only when it is stored, its SeenUntilId is not negative and its flag
		/// is 1; errors return false.
		/// </summary>
		public bool ShouldSilenceQuestionNotification(int QuestionId)
		{
			try
			{
				var q = createDatabaseZenvariaData(new Question()).Query<Question>("select id,SilentNotification,SeenUntilId From Question where id = ?", QuestionId).FirstOrDefault();
				return q != null && q.SeenUntilId >= 0 && q.SilentNotification == 1;
			} catch { return false; }
		}

		/// <summary>
		/// Opens a new connection on every call instead of using the cached one, and does not
		/// create tables, so the target table must already exist.
		/// </summary>
		private SQLiteConnection ConnectToZenvariaData(string DatabaseName)
		{
			return new SQLiteConnection(Path.Combine(Android.App.Application.Context.FilesDir.AbsolutePath, DatabaseName), true);
		}

		/// <summary>
		/// Returns true whenever it returns; a delete error propagates to the caller.
		/// </summary>
		public bool DeleteRowByPrimaryKey<T>(object id, string DatabaeName)
		{
			ConnectToZenvariaData(DatabaeName).Delete<T>(id);
			return true;
		}

		/// <summary>
		/// Empties the whole table in the named file and returns false if that throws.
		/// </summary>
		public bool DeleteAllRows<T>(string DatabaeName)
		{
			try
			{
				SQLiteConnection sQLiteConnection = ConnectToZenvariaData(DatabaeName);
				sQLiteConnection.DeleteAll<T>();
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Answers whose Liked column holds '1' are kept, so liked answers outlive their question;
		/// the question row is then deleted by primary key.
		/// </summary>
		public bool DeleteQuestionWithTheirAnswers(int QuestionId)
		{
			try
			{
				SQLiteConnection sQLiteConnection = ConnectToZenvariaData("ZenvariaData.db");
				sQLiteConnection.Query<Answer>("Delete from Answer where Question_id = ? and Liked !='1'", QuestionId);
				sQLiteConnection.Delete<Question>(QuestionId);
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Replaces the named file in the files folder with the copy bundled in the app assets; any
		/// existing file is deleted first, so local changes to it are lost.
		/// </summary>
		public static void CopyDatabaseFromAsset(Context context, string dbName)
		{
			string text = Path.Combine(Android.App.Application.Context.FilesDir.AbsolutePath, dbName);
			if (File.Exists(text))
			{
				File.Delete(text);
			}

			ContextWrapper contextWrapper = new ContextWrapper(context);
			string directoryName = Path.GetDirectoryName(text);
			if (!Directory.Exists(directoryName))
			{
				Directory.CreateDirectory(directoryName);
			}

			// Copies the asset stream in 2048-byte chunks until Read returns 0; the using blocks
			// close both streams even if the copy fails.
			using (BinaryReader binaryReader = new BinaryReader(contextWrapper.Assets.Open(dbName)))
			{
				using (BinaryWriter binaryWriter = new BinaryWriter(new FileStream(text, FileMode.Create)))
				{
					byte[] buffer = new byte[2048];
					int count;
					while ((count = binaryReader.Read(buffer, 0, buffer.Length)) > 0)
					{
						binaryWriter.Write(buffer, 0, count);
					}
				}
			}
		}

		/// <summary>
		/// For each question id, recomputes UnreadCount as the number of its answers with id above
		/// the stored SeenUntilId, and AnswerCount as all its answers. It saves through
		/// InserToTable, so the silence flag stays as stored.
		/// </summary>
		public void UpdateUnreadMessages(List<int> QuestionsId)
		{
			SQLiteConnection db = createDatabaseZenvariaData(new Answer());
			foreach (int item in QuestionsId)
			{
				Question Q = GetQuestion(item);
				// Example: SeenUntilId 40 with answers 38, 41 and 45 gives 2 unread and 3 in
				// total.
				int unread = db.Table<Answer>().Where((Answer c) => c.Question_id == item && c.id > Q.SeenUntilId)
					.Count();
				int total = db.Table<Answer>().Where((Answer c) => c.Question_id == item)
					.Count();
				Q.UnreadCount = unread;
				Q.AnswerCount = total;
				InserToTable(Q, "ZenvariaData.db");
			}
		}

		public Question GetQuestion(int QuestionId)
		{
			try
			{
				return createDatabaseZenvariaData(new Question()).Query<Question>("select * From Question where id = ?", QuestionId).FirstOrDefault();
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Returns the first child whose Active flag is true, or null when none is active or the
		/// query fails.
		/// </summary>
		public Child GetActiveChild()
		{
			try
			{
				return createDatabaseZenvariaData(new Question()).Query<Child>("select * From Child where Active = ?", true).FirstOrDefault();
			}
			catch (Exception ex)
			{
				_ = ex.Message;
				return null;
			}
		}

		/// <summary>
		/// Returns true when the child already exists, without changing it; otherwise inserts
		/// through InserToTable, which also applies the single-active-child rule.
		/// </summary>
		public bool AddChildIfNotExist(Child OneChild)
		{
			try
			{
				if (createDatabaseZenvariaData(new Child()).Query<Child>("select * From Child where id = ?", OneChild.id).FirstOrDefault() == null)
				{
					return InserToTable(OneChild, "ZenvariaData.db");
				}

				return true;
			}
			catch (Exception ex)
			{
				_ = ex.Message;
				return false;
			}
		}

		/// <summary>
		/// Both bounds are inclusive, and dates are compared as stored ticks, so the time part of
		/// endDate matters.
		/// </summary>
		public List<MenstrualProperty> GetMenstrualProperties(DateTime startDate, DateTime endDate)
		{
			return createDatabaseZenvariaData(new MenstrualProperty()).Query<MenstrualProperty>("select * from MenstrualProperty where DateMenstrual >= ? and DateMenstrual <= ?", startDate, endDate).ToList();
		}

		public List<MenstrualProperty> GetMenstrualProperties()
		{
			return createDatabaseZenvariaData(new MenstrualProperty()).Query<MenstrualProperty>("select * from MenstrualProperty").ToList();
		}

		/// <summary>
		/// Exact DateMenstrual match, which finds rows written with date.Date only when date is
		/// also a midnight value.
		/// </summary>
		public MenstrualProperty GetMenstrualProperties(DateTime date)
		{
			return createDatabaseZenvariaData(new MenstrualProperty()).Query<MenstrualProperty>("select * from MenstrualProperty where DateMenstrual = ?", date).FirstOrDefault();
		}

		/// <summary>
		/// Selects only the measurement columns and sorts by date in memory, oldest first.
		/// </summary>
		public List<MenstrualProperty> GetAnthropometryProperties()
		{
			return createDatabaseZenvariaData(new MenstrualProperty()).Query<MenstrualProperty>("select Id,DateMenstrual,Weight,Height,neck,shoulder,head,breast,waist,arm,foreArm,wrist,heap,thigh,calf,ankle from MenstrualProperty").OrderBy((MenstrualProperty c) => c.DateMenstrual)
				.ToList();
		}

		/// <summary>
		/// Returns weight entries for the current pregnancy, newest first: from PregnancyStartDay
		/// on, and up to ChildBirth inclusive when a birth date is set. With no pregnancy start it
		/// returns an empty list.
		/// </summary>
		public List<MenstrualProperty> GetLastWeight()
		{
			if (!MainActivity.PInfo.PregnancyStartDay.HasValue)
			{
				return new List<MenstrualProperty>();
			}

			SQLiteConnection sQLiteConnection = createDatabaseZenvariaData(new MenstrualProperty());
			sQLiteConnection.Query<MenstrualProperty>("select Id,DateMenstrual,Weight from MenstrualProperty").ToList();
			if (!MainActivity.PInfo.ChildBirth.HasValue)
			{
				return (from c in sQLiteConnection.Query<MenstrualProperty>("select Id,DateMenstrual,Weight from MenstrualProperty").Where(delegate(MenstrualProperty c)
					{
						DateTime dateMenstrual2 = c.DateMenstrual;
						DateTime? pregnancyStartDay2 = MainActivity.PInfo.PregnancyStartDay;
						return c.Weight.HasValue && dateMenstrual2 >= pregnancyStartDay2;
					})
					orderby c.DateMenstrual descending
					select c).ToList();
			}

			return (from c in sQLiteConnection.Query<MenstrualProperty>("select Id,DateMenstrual,Weight from MenstrualProperty").Where(delegate(MenstrualProperty c)
				{
					DateTime dateMenstrual = c.DateMenstrual;
					DateTime? pregnancyStartDay = MainActivity.PInfo.PregnancyStartDay;
					if (dateMenstrual >= pregnancyStartDay)
					{
						if (c.Weight.HasValue)
						{
							DateTime dateMenstrual2 = c.DateMenstrual;
							pregnancyStartDay = MainActivity.PInfo.ChildBirth;
							return dateMenstrual2 <= pregnancyStartDay;
						}
					}

					return false;
				})
				orderby c.DateMenstrual descending
				select c).ToList();
		}

		/// <summary>
		/// Newest recorded height across all rows, or null if no row has one.
		/// </summary>
		public double? GetLastHeight()
		{
			MenstrualProperty menstrualProperty = (from c in createDatabaseZenvariaData(new MenstrualProperty()).Query<MenstrualProperty>("select Id,DateMenstrual,Height from MenstrualProperty").Where((MenstrualProperty c) => c.Height.HasValue)
				orderby c.DateMenstrual descending
				select c).FirstOrDefault();
			if (menstrualProperty != null)
			{
				return menstrualProperty.Height;
			}

			return null;
		}

		/// <summary>
		/// Newest weight recorded on or before PregnancyStartDay; null when no start date is set or
		/// no such weight exists.
		/// </summary>
		public double? GetLastWeightPrePregnancy()
		{
			MenstrualProperty menstrualProperty = (from c in createDatabaseZenvariaData(new MenstrualProperty()).Query<MenstrualProperty>("select Id,DateMenstrual,Weight from MenstrualProperty").Where(delegate(MenstrualProperty c)
				{
					if (c.Weight.HasValue)
					{
						DateTime dateMenstrual = c.DateMenstrual;
						DateTime? pregnancyStartDay = MainActivity.PInfo.PregnancyStartDay;
						if (pregnancyStartDay.HasValue)
						{
							return dateMenstrual <= pregnancyStartDay.GetValueOrDefault();
						}
					}

					return false;
				})
				orderby c.DateMenstrual descending
				select c).FirstOrDefault();
			if (menstrualProperty != null)
			{
				return menstrualProperty.Weight;
			}

			return null;
		}

		/// <summary>
		/// Merges a form of measurements into the row for the same day, or builds a new row keyed
		/// by yyyyMMdd; Height is not copied in either branch. The result is saved with the
		/// Id-based upsert.
		/// </summary>
		public void UpdateAnthropometryProperty(MenstrualProperty anthropometry)
		{
			MenstrualProperty menstrualProperty = GetMenstrualProperties(anthropometry.DateMenstrual);
			if (menstrualProperty != null)
			{
				menstrualProperty.Weight = anthropometry.Weight;
				menstrualProperty.neck = anthropometry.neck;
				menstrualProperty.shoulder = anthropometry.shoulder;
				menstrualProperty.head = anthropometry.head;
				menstrualProperty.breast = anthropometry.breast;
				menstrualProperty.waist = anthropometry.waist;
				menstrualProperty.arm = anthropometry.arm;
				menstrualProperty.foreArm = anthropometry.foreArm;
				menstrualProperty.wrist = anthropometry.wrist;
				menstrualProperty.heap = anthropometry.heap;
				menstrualProperty.thigh = anthropometry.thigh;
				menstrualProperty.calf = anthropometry.calf;
				menstrualProperty.ankle = anthropometry.ankle;
			}
			else
			{
				menstrualProperty = new MenstrualProperty
				{
					Id = int.Parse(anthropometry.DateMenstrual.ToString("yyyyMMdd")),
					DateMenstrual = anthropometry.DateMenstrual,
					Weight = anthropometry.Weight,
					neck = anthropometry.neck,
					shoulder = anthropometry.shoulder,
					head = anthropometry.head,
					breast = anthropometry.breast,
					waist = anthropometry.waist,
					arm = anthropometry.arm,
					foreArm = anthropometry.foreArm,
					wrist = anthropometry.wrist,
					heap = anthropometry.heap,
					thigh = anthropometry.thigh,
					calf = anthropometry.calf,
					ankle = anthropometry.ankle
				};
			}

			InserToTable(menstrualProperty, "ZenvariaData.db");
		}

		/// <summary>
		/// Deletes every period whose EndDate is later than seven days before dt. For example, with
		/// dt on day 10 the cutoff is day 3: a period ending on day 4 is removed and one ending on
		/// day 3 is kept. Always returns true.
		/// </summary>
		public bool DeletePeriodsAfteraWeekBeforeDate(DateTime dt)
		{
			GetTableData<Period>("ZenvariaData.db").ToList();
			SQLiteConnection sQLiteConnection = ConnectToZenvariaData("ZenvariaData.db");
			sQLiteConnection.Query<Period>("Select * from Period where EndDate > ?", dt.AddDays(-7.0));
			sQLiteConnection.Query<Period>("Delete from Period where EndDate > ?", dt.AddDays(-7.0));
			GetTableData<Period>("ZenvariaData.db").ToList();
			return true;
		}

		/// <summary>
		/// Counts checklist entries for the week that are still unchecked, using the same inclusive
		/// week range as GetCheckListBYNum.
		/// </summary>
		public int GetCountUnCheckedCheclKistPregnancy(int WeekNum)
		{
			return createDatabaseZenvariaDataInitial(new CheckLists()).Query<CheckLists>("select distinct id from CheckLists where WeekUp>= ? and WeekDown<= ? and Checked=?", WeekNum, WeekNum, false).Count();
		}

		/// <summary>
		/// Sums UnreadCount across questions that have unread answers and builds the notification
		/// title and text. The singular wording is used for one question and the plural wording for
		/// more; the return value is the total unread count.
		/// </summary>
		public int GetAnswerNotificationsCount(out string Title, out string Definition)
		{
			List<Question> list = (from c in GetTableData<Question>("ZenvariaData.db").Where((Question c) => c.UnreadCount > 0)
				select c).ToList();
			int unreadCount = 0;
			int questionCount = 0;
			string text = "";
			foreach (Question item in list)
			{
				questionCount++;
				unreadCount += item.UnreadCount;
				// Titles are joined with a three-character separator, and the Substring calls
				// below drop the trailing one. Two questions with 2 and 3 unread give 5 and the
				// plural text.
				text = text + item.Title + " و ";
			}

			// With no unread questions, fixed texts are used and 0 is returned.
			if (questionCount == 0)
			{
				Title = "شما پیغام خوانده نشده ندارید";
				Definition = "پاسخی به پرسشهای مورد نظر شما داده نشده است";
			}
			else if (questionCount == 1)
			{
				Title = "شما " + unreadCount.ToString().toPersianNumber() + " پیغام خوانده نشده دارید";
				Definition = " در پرسش " + text.Substring(0, text.Length - 3);
			}
			else
			{
				Title = "شما " + unreadCount.ToString().toPersianNumber() + " پیغام خوانده نشده دارید";
				Definition = " در پرسش های " + text.Substring(0, text.Length - 3);
			}

			return unreadCount;
		}

		/// <summary>
		/// Returns the message with this Id, or null if there is none or the query fails.
		/// </summary>
		public PublicMessage GetPublicMessageById(int id)
		{
			try
			{
				return (from c in createDatabaseZenvariaData(new PublicMessage()).Table<PublicMessage>()
					where c.Id == id
					orderby c.Id
					select c).ToList().FirstOrDefault();
			}
			catch
			{
				return null;
			}
		}
	}
}
