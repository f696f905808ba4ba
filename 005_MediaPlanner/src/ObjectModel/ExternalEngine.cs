/*
 * Wraps calls into the host's media database engine and log: it browses, plays and edits database
 * items, logs under a MEDIA_PLANNER source registered in the constructor, reads a default sampling
 * frequency and checks rights.
 */
using Solrovan.Sys;

namespace MediaPlanner.ObjectModel
{
	public class ExternalEngine
	{
		private Solrovan.IMediaElem mediaElem;

		public ExternalEngine()
		{
			DebugLog.Register( "MEDIA_PLANNER", Properties.Resources.Str_PluginName, true );
		}

		public int[] GetTrailers( int parentWnd )
		{
			// The browse call fills this through ref; if it assigns nothing, null is returned.
			int[] resultIDs = null;
			MdbEngine.BrowseForDbItems( parentWnd, Solrovan.MediaType.mtDbJingle, ref resultIDs ); 
			return resultIDs;
		}

		public void PlayTrailer( int parentWnd, int dbItemId )
		{
			MdbEngine.PlayDbItem( parentWnd, dbItemId );
		}

		public void SendMessage( MediaPlanner.Utilities.ReportType importance, string msg )
		{
			SendMessage( (int)importance, msg );
		}

		public void SendMessage( int importance, string msg )
		{
			DebugLog.DoDbgLog( "MEDIA_PLANNER", "MSG", msg, Solrovan.Sys.EVT_LOG_TYPE.EVT_LOG_1 );
		}

		public bool EditTrailer( int parentWnd, int dbItemId )
		{
			return MdbEngine.EditDbItem( parentWnd, dbItemId );
		}

		public uint GetDefaultFrequency( )
		{
			// The media element is created on the first call and reused, so later calls read the
			// same element's frequency.
			if (mediaElem == null) 
			{
				mediaElem = MdbEngine.CreateNewMediaElem();
			}

			return mediaElem.SamplingFrequency;
		}

		public bool GetPermission( int permission ) 
		{
			// The integer is cast straight to RIGHTS, so callers must pass a value of that enum.
			return Solrovan.Sys.Administration.CheckPermission( (Solrovan.Sys.RIGHTS) permission, null, null );
		}
	}
}
