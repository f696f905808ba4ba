/*
 * Scans the advertising schedule grid on a lowest-priority background thread and records the DDB
 * ids of phonograms whose sound files are missing. StartCheck aborts a running scan before
 * starting a new one. CheckGrid clears the shared conflictSpots list, walks the blocks of the
 * first column and checks each phonogram of the current schedule. When it finishes it raises
 * OnCheckConflictDone. ConflictExists and ResetConflicts read and clear the same thread-safe list
 * from other threads.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using D3API.Common.Generic;
using System.IO;

namespace MediaPlanner.ObjectModel.GridCells
{
	/// <summary>
	/// Поток проверяет все ячейки в расписании StartMediaPlanner'а на ошибки
	/// таких как "отстуствует звук для данной заглушки" и тому подобное
	/// </summary>
	public class AdvertisingGridContentChecker : IDisposable
	{
		public event CheckConflictDone OnCheckConflictDone;

		private Thread checkThread;

		private IAdvertisingScheduleEditor scheduleEditor;

		ThreadSafeList<int?>
			conflictSpots = new ThreadSafeList<int?>(); 

		public AdvertisingGridContentChecker(IAdvertisingScheduleEditor editor)
		{
			scheduleEditor = editor;
		}

		private void CreateThread( ThreadStart thread ) 
		{
			checkThread = new Thread( thread );
			checkThread.Priority = ThreadPriority.Lowest;
			checkThread.Name = "AdvertisingGridContentCheckerThread";
			checkThread.Start();
		}

		public void StartCheck()
		{
			Abort();
			CreateThread( new ThreadStart(CheckGrid) );
		}

		/// <summary>
		/// A null id never counts as a conflict.
		/// </summary>
		public bool ConflictExists( int? ddbId )
		{
			if( !ddbId.HasValue )
			{
				return false;
			}

			return conflictSpots.Contains( ddbId.Value );
		}

		public void ResetConflicts()
		{
			conflictSpots.Clear();
		}

		/// <summary>
		/// Returns true at the first external phonogram, other than a TextPhonogram, that has no
		/// text and whose trimmed file name names no existing file; a null name becomes empty, and
		/// File.Exists returns false for an empty path, so that counts as missing.
		/// </summary>
		bool ContainsSpotError(Phonogram phonogram)
		{
			MediaPlannerControl control = scheduleEditor.GetMediaPlannerControl();
			control.CallbackTable.GetDefaultFrequency();

			foreach(IPhonogramItem phonogramItem in phonogram.InnerPhonograms.Items)
			{
				if(phonogramItem is ExternalPhonogram)
				{
					ExternalPhonogram extPhonogram = (ExternalPhonogram)phonogramItem;

					if(extPhonogram != null)
					{
						if(string.IsNullOrEmpty(extPhonogram.Text) && !(extPhonogram is TextPhonogram))
						{
							string fileName = extPhonogram.FileName != null ? extPhonogram.FileName.Trim() : string.Empty;
					
							if (!File.Exists(fileName))
								return true;					
						}
					}
				}
			}

			return false;
		}

		private void CheckGrid()
		{
			try
			{
				// 1. Получить грид расписания
				AdvertisingGridView gridView = scheduleEditor.GetAdvertisingGridView();
				// Clearing first means callers see an empty or partly filled list until the scan
				// ends.
				conflictSpots.Clear();

				const int columnIndex = 0;

				// 2. Пройтись по всем строкам
				for (int i = 0; i < gridView.RowsCount; i++ )
				{
					GridBlock block = gridView.GetBlock( columnIndex, i );

					if (block == null)
						continue;
					// 3. В каждой строке пройтись по содержимому ячейки (зажигалкам)
					foreach (ReferenceSet<Phonogram>.ReferenceItem item in block.Phonograms)
					{
						if (item == null || item.Value == null)
							continue;
						Schedule currentSchedule = scheduleEditor.GetCurrentSchedule();

						// Phonograms from another schedule are still checked when their Parameters
						// include the current schedule's id.
						if (item.Value.CurrentSchedule != currentSchedule)
						{
							List<int> parameters = new List<int>(item.Parameters);

							if (!parameters.Contains(currentSchedule.Id))
								continue;
						}

						if (ContainsSpotError(item.Value))
						{
							// This keeps each DDB id in the list at most once.
							if (!conflictSpots.Contains(item.Value.DDB_ID))
								conflictSpots.Add(item.Value.DDB_ID);
						}
					}
				}

				// The event is raised on the checker thread, not on the UI thread.
				if (OnCheckConflictDone != null)
					OnCheckConflictDone();
			}
			catch (Exception ex)
			{
				// On any exception the message goes only to debug output, and the completion event
				// is not raised.
				System.Diagnostics.Debug.WriteLine( ex.Message );
			}
		}

		private void Abort()
		{
			// Only a thread whose state reads exactly Running is aborted; one in another state,
			// such as WaitSleepJoin, keeps running.
			if( checkThread != null && checkThread.ThreadState == ThreadState.Running )
				checkThread.Abort();
		}

		#region IDisposable Members

		public void Dispose()
		{
			Abort();
		}

		#endregion
	}
}
