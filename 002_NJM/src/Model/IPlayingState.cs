using System.Collections.Generic;
using System.Collections.Specialized;

namespace NJM.Model
{
	/// <summary>
	/// The buttons that are playing or waiting now; adding or removing one raises CollectionChanged.
	/// </summary>
	public interface IPlayingState : IList<IPlayingButton>, INotifyCollectionChanged
	{
	}
}
