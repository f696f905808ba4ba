/*
 * Attaches a schedule context, made of a block, a date-keyed schedule and a folder, to a
 * native-backed media element. MediaScheduleContextImpl keeps the block, date and folder it was
 * given. It opens the schedule from the folder on the first ContextSchedule read and caches it
 * until Dispose releases it. MediaElemWithContext extends MediaPElem and forwards the three
 * context properties to its own MediaScheduleContextImpl. Its Dispose releases that context first
 * and then the base element's native data. The base release runs in a finally block, so it still
 * happens if releasing the context throws.
 */
using System;

namespace Solrovan.AirSchedule
{
	interface IMediaScheduleContext : IDisposable
	{
		IScheduleBlock ContextBlock { get; }
		ISchedule ContextSchedule { get; }
		IScheduleFolder ContextScheduleFolder { get; }
	}
}

namespace Solrovan
{
	using Solrovan.AirSchedule;

	class MediaScheduleContextImpl : IMediaScheduleContext
	{
		IScheduleBlock _ContextBlock;
		DateTime _ScheduleDate;
		/// <summary>
		/// Stays null until the first ContextSchedule read, then holds the opened schedule until
		/// FreeNative clears it.
		/// </summary>
		ISchedule _Schedule;
		IScheduleFolder _ContextFolder;

		public MediaScheduleContextImpl(IScheduleBlock blk, DateTime sch_date, IScheduleFolder folder)
		{
			_ContextBlock = blk;
			_ScheduleDate = sch_date;
			_ContextFolder = folder;
		}

		#region IMediaSchedulingContext Members

		public IScheduleBlock ContextBlock
		{
			get { return _ContextBlock; }
		}

		public ISchedule ContextSchedule
		{
			get 
			{
				// Lazy open: later reads return the same cached instance. A null folder passed to
				// the constructor only fails here, with a NullReferenceException, not at
				// construction.
				if (_Schedule != null) return _Schedule;
				_Schedule = _ContextFolder.OpenSchedule(_ScheduleDate);
				return _Schedule;
			}
		}

		public IScheduleFolder ContextScheduleFolder
		{
			get { return _ContextFolder; }
		}

		#endregion

		#region IDisposable Members
		void FinalFree() { }

		void FreeNative() 
		{
			if (_Schedule != null)
			{
				IDisposable x = _Schedule;
				if (null != x)
					x.Dispose();
				
				// Clearing the field makes a second Dispose a no-op and lets a later
				// ContextSchedule read open a fresh schedule.
				_Schedule = null;
			}
		}

		protected virtual void Dispose(bool disposing)
		{
			#region [Workaround VS Performance impact about Finalizable Types in Generics]
			// Only the explicit Dispose path releases the cached schedule; FinalFree is empty.
			if (disposing) 
				FreeNative(); 
			else
			{
				FinalFree();
			}
			#endregion //[Workaround VS Performance impact about Finalizable Types in Generics]
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion
	}

	class MediaElemWithContext : MediaPElem, IMediaScheduleContext
	{
		MediaScheduleContextImpl _ContextImpl = null;

		unsafe public MediaElemWithContext(NATIVE_TYPES.NATIVE.tl__P_ELEM* el, IScheduleBlock blk, DateTime sch_date, IScheduleFolder folder, bool destroy)
			:base(el, destroy)
		{
			// If creating the context object throws, the finally block calls Dispose(true) so the
			// base native element is released before the exception leaves the constructor.
			bool success = false;
			try 
			{
				_ContextImpl = new MediaScheduleContextImpl(blk, sch_date, folder);
				success = true;
			}
			finally
			{ if (!success) Dispose(true); }
		}

		#region IMediaScheduleContext Members

		public IScheduleBlock ContextBlock
		{
			get { return _ContextImpl.ContextBlock; }
		}

		public ISchedule ContextSchedule
		{
			get { return _ContextImpl.ContextSchedule; }
		}

		public IScheduleFolder ContextScheduleFolder
		{
			get { return _ContextImpl.ContextScheduleFolder; }
		}

		#endregion

		#region IDisposable Members
		void FreeNative()
		{
			if (_ContextImpl != null)
			{
				IDisposable x = _ContextImpl;
				if (null != x)
					x.Dispose();

				_ContextImpl = null;
			}
		}

		protected override void Dispose(bool disposing)
		{
			#region [Workaround VS Performance impact about Finalizable Types in Generics]
			// The context is released first, and base.Dispose(true) sits in a finally block so the
			// native element is freed even if context disposal throws.
			if (disposing) 
			{
				try
				{
					FreeNative();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				// The finalizer path leaves the context object alone and lets only the base class
				// run its finalizer cleanup.
				base.Dispose(false);
			}
			#endregion //[Workaround VS Performance impact about Finalizable Types in Generics]
		}
		#endregion



	}

}
