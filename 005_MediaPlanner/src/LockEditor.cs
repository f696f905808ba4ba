/*
 * Each LockEditor holds one row in locked_objects, keyed by object name and owned by
 * "login@machine". Lock inserts or renews the row and starts the refresh timer; Unlock stops the
 * timer and deletes the row. Errors are kept in Error and ErrorText and announced through OnError
 * until ResetError is called. MultiLockEditor keeps one LockEditor per name and forwards their
 * errors.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MediaPlanner.DataAccess;

namespace MediaPlanner
{
    /// <summary>
    /// Locks one object (a media plan, "name_id") for editing through the table locked_objects
    /// (obj_name, last_update, owner_name). A held lock is refreshed every 20 s; one not refreshed
    /// for 60 s is stale and is removed by the next look-up, as GetLockedMediaplans does.
    /// </summary>
    public class LockEditor : IDisposable
    {
        public enum ErrorType { None, UserLocked, DatabaseError }

        private const string StaleFilter = "(GETDATE() - last_update) > '00:01:00'";
        private readonly MediaPlannerControl component;
        private readonly string objName;
        private System.Threading.Timer refreshTimer;
        private bool locked;

        public event EventHandler OnError;

        public LockEditor(MediaPlannerControl component, string objName)
        {
            this.component = component;
            this.objName = objName;
        }

        public bool ContainsError { get { return Error != ErrorType.None; } }
        public ErrorType Error { get; private set; }
        public string ErrorText { get; private set; }

        /// <summary>Doubles the quotes so the name can stand inside an SQL literal.</summary>
        public static string PrepareObject(string name)
        {
            // A null name gives an empty string.
            return (name ?? string.Empty).Replace("'", "''");
        }

        private static string Owner(MediaPlannerControl component)
        {
            var user = component.GetCurrentUser();
            // The same login on another machine is a different owner, so it finds the object
            // locked; with no current user the owner is "@" plus the machine name.
            return string.Format("{0}@{1}", user != null ? user.Login : string.Empty, Environment.MachineName);
        }

        private static string GetOwner(MediaPlanDBAccessor db, string objName)
        {
            var prms = new Dictionary<string, object> { { "@obj", objName } };
            // This object's stale rows are deleted first, so the name returned is either a live
            // holder or null.
            db.SelectScalar("DELETE FROM locked_objects WHERE obj_name = @obj AND " + StaleFilter, prms);
            DataTable table = db.Select("SELECT owner_name FROM locked_objects WHERE obj_name = @obj", prms);
            return table.Rows.Count > 0 ? Convert.ToString(table.Rows[0]["owner_name"]) : null;
        }

        public static bool IsObjectLocked(MediaPlanDBAccessor db, string objName)
        {
            // This is true for any live holder, including the current user.
            return GetOwner(db, objName) != null;
        }

        public bool Lock()
        {
            string me = Owner(component);
            string owner = GetOwner(component.DataAccessor, objName);
            // A lock already held by this owner is renewed rather than refused, so calling Lock
            // twice succeeds.
            if (owner != null && owner != me)
            {
                SetError(ErrorType.UserLocked, string.Format("Объект редактируется пользователем {0}", owner));
                return false;
            }
            var prms = new Dictionary<string, object> { { "@obj", objName }, { "@owner", me } };
            // A free object gets a new row; an object this owner already holds only has its time
            // renewed.
            component.DataAccessor.SelectScalar(owner == null
                ? "INSERT INTO locked_objects (obj_name, last_update, owner_name) VALUES (@obj, GETDATE(), @owner)"
                : "UPDATE locked_objects SET last_update = GETDATE() WHERE obj_name = @obj AND owner_name = @owner", prms);
            locked = true;
            // There is only one timer per editor, however often Lock is called.
            if (refreshTimer == null)
                refreshTimer = new System.Threading.Timer(Refresh, null, 20000, 20000);
            return true;
        }

        private void Refresh(object state)
        {
            // This runs on a thread-pool thread of System.Threading.Timer, so OnError handlers
            // raised from a failed refresh run on that thread as well.
            if (!locked) return;
            try
            {
                component.DataAccessor.SelectScalar("UPDATE locked_objects SET last_update = GETDATE() WHERE obj_name = @obj AND owner_name = @owner",
                    new Dictionary<string, object> { { "@obj", objName }, { "@owner", Owner(component) } });
            }
            catch (Exception ex)
            {
                SetError(ErrorType.DatabaseError, ex.Message);
            }
        }

        public void Unlock()
        {
            // The timer is stopped before the delete, so no refresh follows it; this happens even
            // when no lock is held.
            if (refreshTimer != null)
            {
                refreshTimer.Dispose();
                refreshTimer = null;
            }
            if (!locked) return;
            locked = false;
            // Only this owner's row is removed; a lock held by someone else is left alone.
            component.DataAccessor.SelectScalar("DELETE FROM locked_objects WHERE obj_name = @obj AND owner_name = @owner",
                new Dictionary<string, object> { { "@obj", objName }, { "@owner", Owner(component) } });
        }

        public void ResetError()
        {
            Error = ErrorType.None;
            ErrorText = null;
        }

        private void SetError(ErrorType type, string text)
        {
            Error = type;
            ErrorText = text;
            if (OnError != null) OnError(this, EventArgs.Empty);
        }

        public void Dispose()
        {
            Unlock();
        }
    }

    /// <summary>
    /// A set of LockEditors, one per object name; the advertising schedule locks every plan it lists.
    /// OnError gets the LockEditor that failed as sender.
    /// </summary>
    public class MultiLockEditor : IDisposable
    {
        private readonly MediaPlannerControl component;
        private readonly Dictionary<string, LockEditor> editors = new Dictionary<string, LockEditor>();

        public event EventHandler OnError;

        public MultiLockEditor(MediaPlannerControl component)
        {
            this.component = component;
        }

        public IEnumerable<string> LockedObjects { get { return editors.Keys; } }

        public bool AddToLock(string objName)
        {
            // Adding a name that is already held succeeds without touching the database.
            if (editors.ContainsKey(objName)) return true;
            var editor = new LockEditor(component, objName);
            // The handler is attached before Lock so that a refusal is reported through OnError
            // too; on failure the editor is dropped and the name is not added.
            editor.OnError += (s, e) => { if (OnError != null) OnError(s, e); };
            if (!editor.Lock()) return false;
            editors.Add(objName, editor);
            return true;
        }

        public bool Unlock(string objName)
        {
            LockEditor editor;
            if (!editors.TryGetValue(objName, out editor)) return true;
            editor.Unlock();
            editors.Remove(objName);
            // Returns false when this editor had recorded an error, for example a failed refresh;
            // an unknown name counts as success.
            return !editor.ContainsError;
        }

        public void UnlockAll()
        {
            // The keys are copied because Unlock removes entries from the dictionary while this
            // runs.
            foreach (var name in new List<string>(editors.Keys)) Unlock(name);
        }

        public void Dispose()
        {
            UnlockAll();
        }
    }
}
