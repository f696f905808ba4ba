/*
 * Wraps native schedule structures behind managed interfaces. ScheduleBlockImpl exposes one native
 * block's fields, elements and edit operations, and ScheduleImplBase exposes a native schedule
 * list and its blocks. Enumeration walks the native linked lists in place and builds a new managed
 * wrapper each time Current is read, so every wrapper holds a raw pointer and depends on the
 * native data staying alive. ScheduleImpl and ScheduleImplExclusive add disposal that calls Close,
 * and ScheduleImpl also requires the main application thread. DigiScheduleFolder hands out either
 * kind through their static OpenSchedule factories.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Web;
using NetHelpers;
using Solrovan;
using Solrovan.Components;
using Solrovan.Config;
using Solrovan.Exchange;
using Solrovan.ExtProperty;
using Solrovan.PlayerStats;
using D3API.Common;
using D3API.AirSchedule;
using D3API.IntegrationMPX;
using D3API.MPX;
using D3API.Database;
using D3API.Events;
using D3API.Sys;
using Solrovan.GenSchedule;
using Solrovan.Sys;

namespace Solrovan.AirSchedule {
    unsafe partial class ScheduleBlockImpl : NcNodeVC, IScheduleBlock, IScheduleBlockEditable {
        /// <summary>
        /// Makes a block's elements usable in foreach; each GetEnumerator call starts a separate
        /// walk from the block's first element.
        /// </summary>
        public class EnumerableElements : System.Collections.IEnumerable {
            ScheduleBlockImpl ScheduleBlock;
            public EnumerableElements(ScheduleBlockImpl cont) {
                ScheduleBlock = cont;
            }
            #region IEnumerable Members

            public System.Collections.IEnumerator GetEnumerator() {
                return new ElementsEnumerator(ScheduleBlock);
            }

            #endregion
        }

        /// <summary>
        /// Walks a block's native element list without copying it; a null CurrentElement means the
        /// walk has not started yet.
        /// </summary>
        public class ElementsEnumerator : System.Collections.IEnumerator {
            ScheduleBlockImpl ScheduleBlock;
            P_ELEM* CurrentElement;
            public ElementsEnumerator(ScheduleBlockImpl sch_block) {
                ScheduleBlock = sch_block;
                CurrentElement = null;
            }
            #region IEnumerator Members

            /// <summary>
            /// Each read wraps the current native element in a new MediaPElem. Reading before the
            /// first successful MoveNext throws, and so does reading after MoveNext reported an
            /// empty block.
            /// </summary>
            public object Current {
                get {
                    if(CurrentElement != null) {
                        return new MediaPElem(CurrentElement, false);
                    }
                    else {
                        throw new DigiException("No current block. Can't return Current property.");
                    }
                }
            }

            /// <summary>
            /// The first call starts at the element that P_BLOCK.map returns for the native block,
            /// and returns false when the block pointer is null or no element comes back. Later
            /// calls step with P_ELEM.next. At the end the pointer stays on the last element, so
            /// Current still returns that element and further calls keep returning false.
            /// </summary>
            public bool MoveNext() {
                if(CurrentElement == null) {
                    CurrentElement = ScheduleBlock.GetNativeBlock() != null ? P_BLOCK.map(ScheduleBlock.GetNativeBlock()) : null;
                    return CurrentElement != null ? true : false;
                }
                else if(P_ELEM.next(CurrentElement) != null) {
                    CurrentElement = P_ELEM.next(CurrentElement); ;
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Returns to the not-started state, so the next MoveNext begins again at the first
            /// element.
            /// </summary>
            public void Reset() {
                CurrentElement = null;
            }

            #endregion
        }

        /// <summary>
        /// Raw pointer that every property below reads and writes directly with no null check, so
        /// all of them require it to be set.
        /// </summary>
        unsafe P_BLOCK* NativeBlock;
        bool Delete;

        internal P_BLOCK* GetNativeBlock() {
            return NativeBlock;
        }

        /// <summary>
        /// Write-only: the behaviour can be set on the native block but cannot be read back through
        /// this property.
        /// </summary>
        public virtual EBlockBehaviour BlockBehaviour {
            set {
                NativeBlock->eBehaviour = value;
            }
        }

        public virtual System.Int32 Type {
            get {
                return NativeBlock->b.Type;
            }
            set {
                NativeBlock->b.Type = value;
            }
        }

        public virtual UInt32 Flags {
            get {
                return NativeBlock->eFlags;
            }
            set {
                NativeBlock->eFlags = value;
            }
        }

        public virtual UInt32 RetrFlags {
            get {
                return NativeBlock->eRetrFlags;
            }
            set {
                NativeBlock->eRetrFlags = value;
            }
        }

        public virtual Int32 Time {
            get {
                return NativeBlock->PTime;
            }
            set {
                NativeBlock->PTime = value;
            }
        }

        public virtual Int32 DeltaTimeMin {
            get {
                return NativeBlock->DeltaMin;
            }
            set {
                NativeBlock->DeltaMin = value;
            }
        }

        public virtual Int32 DeltaTimeMax {
            get {
                return NativeBlock->DeltaMax;
            }
            set {
                NativeBlock->DeltaMax = value;
            }
        }

        public virtual Int32 Size {
            get {
                return NativeBlock->MaxSize;
            }
            set {
                NativeBlock->MaxSize = value;
            }
        }

        public virtual Int32 RealSize {
            get {
                return NativeBlock->RealSize;
            }
            set {
                NativeBlock->RealSize = value;
            }
        }

        /// <summary>
        /// new String(char*) copies the native null-terminated UTF-16 text, so the returned string
        /// does not follow later native changes; Comment and Description work the same way.
        /// </summary>
        public virtual System.String Name {
            get {
                return new String(P_BLOCK.Name(NativeBlock));
            }
        }

        public virtual System.String Comment {
            get {
                return new String(NativeBlock->Comment);
            }
        }

        public virtual System.String Description {
            get {
                return new String(NativeBlock->Description);
            }
        }

        /// <summary>
        /// The block pointer is reinterpreted as a P_FILE, so FileName, ContentVersion and the edit
        /// methods below rely on a block being usable as a file object.
        /// </summary>
        public virtual System.String FileName {
            get {
                return new String(P_FILE.GetFileNamePtr((P_FILE*)NativeBlock));
            }
        }

        public virtual Int32 ContentVersion {
            get {
                return P_FILE.GetContentVersion((P_FILE*)NativeBlock);
            }
        }

        public virtual UInt32 GlobalId {
            get {
                return NativeBlock->GlobalId;
            }
            set {
                NativeBlock->GlobalId = value;
            }
        }

        /// <summary>
        /// Returns a lazy view; elements are read from native memory only while it is being
        /// enumerated.
        /// </summary>
        public virtual System.Collections.IEnumerable Elements {
            get {
                return new EnumerableElements(this);
            }
        }

        public virtual void SaveTo(IValueContainer dst, ISerializeOptions options) {
            P_BLOCK.SaveTo(NativeBlock, dst, options);
        }

        #region IScheduleBlockEditable

        public virtual void CancelEdit() {
            P_FILE.CancelModification((P_FILE*)NativeBlock);
        }

        public virtual void EndEdit() {
            P_FILE.EndModification((P_FILE*)NativeBlock, 0);
        }

        /// <summary>
        /// Editing means the native update counter is positive; zero or less counts as not editing.
        /// </summary>
        public virtual System.Boolean IsEdit() {
            return P_FILE.FUpdatingCount((P_FILE*)NativeBlock) > 0;
        }

        /// <summary>
        /// Scans every element first. Any element whose Id equals in_block_id aborts with an
        /// exception before anything changes. The insertion point is the element whose Id equals
        /// before_elem_id, and because the loop never breaks, the last such element wins. If
        /// nothing matches before_elem_id, null is passed as the position.
        /// </summary>
        public virtual void InsertElement(IMediaElem elem, UInt32 before_elem_id, UInt32 in_block_id) {
            P_ELEM* a, InsertNdx = null;

            MediaPElem pelem;
            for(a = NativeBlock->Elements.map(); a != null; a = a->list.next()) {
                if((UInt32)a->Id == in_block_id) {
                    throw new DigiException("Cannot insert new media elem into block using existing elem ID");
                }
                if((UInt32)a->Id == before_elem_id) {
                    InsertNdx = a;
                }
            }
            // The cast throws InvalidCastException for any IMediaElem that is not a MediaPElem;
            // this happens after the ID check but still before the native insert.
            pelem = (MediaPElem)elem;

            P_BLOCK.InsertMediaElem(NativeBlock, pelem.GetPElem(), InsertNdx);
        }

        /// <summary>
        /// Removes only the first element with the given ID; an unknown ID leaves the list
        /// unchanged and raises no error.
        /// </summary>
        public virtual void RemoveElement(UInt32 mediaElemId) {
            P_ELEM* a;
            for(a = NativeBlock->Elements.map(); a != null; a = a->list.next()) {
                if((UInt32)a->Id == mediaElemId) {
                    NativeBlock->Elements.remove(a);
                    break;
                }
            }
        }
        #endregion

        /// <summary>
        /// Reads the clone info at fixed byte offsets: Active through its field, then a UInt32 at
        /// offset 4, a UInt64 at offset 8 and a UInt32 at offset 16. ToNative writes the same
        /// offsets, so the two must change together if the native layout changes.
        /// </summary>
        public static unsafe IBlockCloneInfo ToManaged(BLK_CLONE_INFO* src) {
            return new BlockCloneInfo(src->Active, *(UInt32*)((byte*)src + 4), *(UInt64*)((byte*)src + 8), *(UInt32*)((byte*)src + 16));
        }
        public static unsafe void ToNative(IBlockCloneInfo src, BLK_CLONE_INFO* dst) {
            dst->Active = src.Active;
            *((uint*)((byte*)dst + 4)) = src.DbId;
            *((ulong*)((byte*)dst + 8)) = src.DbTimestamp;
            *((uint*)((byte*)dst + 16)) = src.RepeaterCrc;
        }

        /// <summary>
        /// The getter builds a new managed object from the native bytes on each read; the setter
        /// copies all four values back into the block.
        /// </summary>
        public virtual IBlockCloneInfo CloneInfo {
            get {
                return ToManaged(&NativeBlock->CloneInfo);
            }
            set {
                ToNative(value, &NativeBlock->CloneInfo);
            }
        }

        /// <summary>
        /// The attribute lets this method handle corrupted-state exceptions raised by native code
        /// under .NET Framework. Both branches call base.Dispose in finally, so base cleanup still
        /// runs when the instance cleanup throws.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing) {
            if(disposing) {
                try {
                    DestroyInstance();
                }
                finally {
                    base.Dispose(true);
                }
            }
            else {
                try {
                    FinalizeInstance();
                }
                finally {
                    base.Dispose(false);
                }
            }
        }
    }

    unsafe partial class ScheduleImplBase : ISchedule, IVCSerializable {
        /// <summary>
        /// Makes a schedule's blocks usable in foreach; each GetEnumerator call starts a separate
        /// walk.
        /// </summary>
        public class EnumerableBlocks : System.Collections.IEnumerable {
            ScheduleImplBase Schedule;
            public EnumerableBlocks(ScheduleImplBase cont) {
                Schedule = cont;
            }
            #region IEnumerable Members

            public System.Collections.IEnumerator GetEnumerator() {
                return new BlocksEnumerator(Schedule);
            }

            #endregion
        }

        /// <summary>
        /// Walks the schedule's native block list in place; a null CurrentBlock means the walk has
        /// not started yet.
        /// </summary>
        public class BlocksEnumerator : System.Collections.IEnumerator {
            ScheduleImplBase Schedule;
            P_BLOCK* CurrentBlock;
            public BlocksEnumerator(ScheduleImplBase sch) {
                Schedule = sch;
                CurrentBlock = null;
            }
            #region IEnumerator Members

            /// <summary>
            /// Each read returns a new ScheduleBlockImpl around the same native block, so two reads
            /// give two distinct wrappers.
            /// </summary>
            public object Current {
                get {
                    if(CurrentBlock != null) {
                        return new ScheduleBlockImpl(CurrentBlock);
                    }
                    else {
                        throw new DigiException("No current block. Can't return Current property.");
                    }
                }
            }

            /// <summary>
            /// The first call starts from P_LIST.GetFirstItem, and later calls follow
            /// P_BLOCK.GetNext. As in ElementsEnumerator, the pointer stays on the last block once
            /// the end is reached.
            /// </summary>
            public bool MoveNext() {
                if(CurrentBlock == null) {
                    CurrentBlock = Schedule.GetNativeSchedule() != null ? P_LIST.GetFirstItem(Schedule.GetNativeSchedule()) : null;
                    return CurrentBlock != null ? true : false;
                }
                else if(P_BLOCK.GetNext(CurrentBlock) != null) {
                    CurrentBlock = P_BLOCK.GetNext(CurrentBlock); ;
                    return true;
                }
                return false;
            }

            public void Reset() {
                CurrentBlock = null;
            }

            #endregion
        }

        /// <summary>
        /// Set in the constructor, which rejects null; the derived finalizer checks read it to
        /// detect an undisposed schedule.
        /// </summary>
        protected unsafe P_LIST* NativeSchedule;

        protected unsafe ScheduleImplBase(P_LIST* nsch) {
            if(nsch == null) {
                throw new DigiException("ScheduleImpl: Zero schedule pointer!");
            }
            NativeSchedule = nsch;
        }

        internal P_LIST* GetNativeSchedule() {
            return NativeSchedule;
        }

        /// <summary>
        /// These base versions do nothing; each derived class runs its own DestroyInstance or
        /// FinalizeInstance before it calls base.Dispose.
        /// </summary>
        private void DestroyInstance() {
        }

        private void FinalizeInstance() {
        }

        /// <summary>
        /// Uses only year, month and day, so the result is midnight with DateTimeKind.Unspecified.
        /// An invalid native date makes the DateTime constructor throw ArgumentOutOfRangeException.
        /// </summary>
        public virtual DateTime Date {
            get {
                DateTime dt = new DateTime(NativeSchedule->Date.GetYear(), NativeSchedule->Date.GetMonth(), NativeSchedule->Date.GetDay());
                return dt;
            }
        }

        /// <summary>
        /// Any nonzero native result counts as read-only.
        /// </summary>
        public virtual Boolean ReadOnly {
            get {
                return P_LIST.IsReadOnlyMode(NativeSchedule) != 0;
            }
        }

        /// <summary>
        /// A non-null options object must be a ScheduleSerializeOptions, or the cast throws
        /// InvalidCastException. With null, the five flags below are all switched on.
        /// </summary>
        public virtual void SaveTo(IValueContainer dst, ISerializeOptions options) {
            ScheduleSerializeOptions opt = null;
            /* Set default flags */
            opt = null;
            if(options != null) {
                opt = (ScheduleSerializeOptions)options;
            }
            else {
                opt = new ScheduleSerializeOptions();
                opt.PElemSaveID = true;
                opt.PElemSaveSubjectText = true;
                opt.BlkSaveFileName = true;
                opt.SaveForEditLog = true;
                opt.SaveChildren = true;
            }
            P_LIST.SaveTo(NativeSchedule, dst, opt);
        }

        /// <summary>
        /// The flag reaches native code as 1 for true and 0 for false.
        /// </summary>
        public virtual void UpdateTimeValues(Boolean ignore_wrong_state) {
            P_LIST.UpdateTime(NativeSchedule, ignore_wrong_state ? 1 : 0);
        }

        public virtual System.Collections.IEnumerable Blocks {
            get {
                return new EnumerableBlocks(this);
            }
        }

#region Membership management

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing) {
            if(disposing) {
                DestroyInstance();
            }
            else {
                FinalizeInstance();
            }
        }

        /// <summary>
        /// Dispose runs the managed cleanup path and suppresses the finalizer, so Dispose(false)
        /// runs only when an undisposed object is collected.
        /// </summary>
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~ScheduleImplBase() {
            Dispose(false);
        }
#endregion
    }

    unsafe partial class ScheduleImpl : ScheduleImplBase {
        /// <summary>
        /// Native user pointer that must be present at construction; FinalizeInstance checks it
        /// alongside NativeSchedule.
        /// </summary>
        private unsafe I_USER* NotificationTarget;

        /// <summary>
        /// init_error becomes true only after the user pointer is stored. For example, with user ==
        /// null the exception is thrown, the flag stays false, and the finally block calls
        /// base.Dispose(true) before the exception leaves the constructor.
        /// </summary>
        unsafe ScheduleImpl(P_LIST* nsch, I_USER* user)
        : base(nsch) {
            bool init_error = false;
            try {
                if(user == null) {
                    throw new DigiException("ScheduleImpl: Zero schedule user pointer!");
                }
                NotificationTarget = user;
                init_error = true;
            }
            finally {
                if(!init_error) {
                    base.Dispose(true);
                }
            }
        }

#region Membership management

        /// <summary>
        /// Throws on any thread other than the main application thread before Close is reached; the
        /// Dispose override still calls base.Dispose(true) in its finally block in that case.
        /// </summary>
        private void DestroyInstance() {
            if(NativeApp.GetCurrentThreadId() != NativeApp._MainThreadId) {
                throw new DigiException("OpenSchedule should be called in main application thread only!");
            }
            Close();
        }

        /// <summary>
        /// Runs from the finalizer and frees nothing; it only logs a self-test error when either
        /// native pointer is still set.
        /// </summary>
        private void FinalizeInstance() {
            if(NativeSchedule != null || NotificationTarget != null) {
                DebugLog.DoDbgLog("ERR_MSG", "Self test", "Developer bug! Schedule was not disposed. Please, tell developers about it.", EVT_LOG_TYPE.LOG_SELF_TEST_ERROR);
            }
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing) {
            if(disposing) {
                try {
                    DestroyInstance();
                }
                finally {
                    base.Dispose(true);
                }
            }
            else {
                try {
                    FinalizeInstance();
                }
                finally {
                    base.Dispose(false);
                }
            }
        }
#endregion


        /// <summary>
        /// Each XML method throws unless called on the main application thread, and otherwise
        /// delegates to the base implementation.
        /// </summary>
        public override string GetAsXML() {
            if(NativeApp.GetCurrentThreadId() != NativeApp._MainThreadId) {
                throw new DigiException("OpenSchedule should be called in main application thread only!");
            }
            return base.GetAsXML();
        }

        public override string GetAsXMLSimple() {
            if(NativeApp.GetCurrentThreadId() != NativeApp._MainThreadId) {
                throw new DigiException("OpenSchedule should be called in main application thread only!");
            }
            return base.GetAsXMLSimple();
        }

        public override bool SetByXML(string xml_xdr) {
            if(NativeApp.GetCurrentThreadId() != NativeApp._MainThreadId) {
                throw new DigiException("OpenSchedule should be called in main application thread only!");
            }
            return base.SetByXML(xml_xdr);
        }
    }

    unsafe partial class ScheduleImplExclusive : ScheduleImplBase {
        unsafe ScheduleImplExclusive(P_LIST* nsch)
        : base(nsch) {
        }

#region Membership management

        /// <summary>
        /// Unlike ScheduleImpl, closing here has no thread check, and the finalizer check looks
        /// only at NativeSchedule because this type has no user pointer.
        /// </summary>
        private void DestroyInstance() {
            Close();
        }

        private void FinalizeInstance() {
            if(NativeSchedule != null) {
                DebugLog.DoDbgLog("ERR_MSG", "Self test", "Developer bug! Schedule was not disposed. Please, tell developers about it.", EVT_LOG_TYPE.LOG_SELF_TEST_ERROR);
            }
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing) {
            if(disposing) {
                try {
                    DestroyInstance();
                }
                finally {
                    base.Dispose(true);
                }
            }
            else {
                try {
                    FinalizeInstance();
                }
                finally {
                    base.Dispose(false);
                }
            }
        }
#endregion
    }

    /// <summary>
    /// Opens schedules for a date under this folder's Path, either shared through ScheduleImpl or
    /// exclusive through ScheduleImplExclusive.
    /// </summary>
    unsafe class DigiScheduleFolder : DigiScheduleInfo, D3API.Common.IScheduleFolder {
        public DigiScheduleFolder(SCHEDULE* src)
        : base(src) {
        }

        public virtual D3API.Common.ISchedule OpenSchedule(System.DateTime date) {
            ISchedule schedule = ScheduleImpl.OpenSchedule(Path, date);
            return schedule;
        }

        public virtual D3API.Common.ISchedule OpenScheduleExclusive(System.DateTime date) {
            D3API.Common.ISchedule schedule = ScheduleImplExclusive.OpenSchedule(Path, date);
            return schedule;
        }
    }
}
