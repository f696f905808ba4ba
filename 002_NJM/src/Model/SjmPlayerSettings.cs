/*
 * Player settings as a data contract: fader position, fade lengths, a balance rate, a restart flag
 * and one flag per icon shown on a player button.
 */
using System.Runtime.Serialization;

namespace NJM.Model {
	[DataContract(Namespace = "solrovan.ru/factorylib")]
	public class SjmPlayerSettings {
		[DataMember]
		public SjmFaderPos FaderPos {
			get;
			set;
		}

		/// <summary>
		/// Milliseconds, as the same-named Resources label says; the setter accepts any int.
		/// </summary>
		[DataMember]
		public int FadeOutMs {
			get;
			set;
		}

		[DataMember]
		public int FadeOutNextMs {
			get;
			set;
		}

		/// <summary>
		/// Decibels per second, per its Resources label.
		/// </summary>
		[DataMember]
		public int BalanceDbSec {
			get;
			set;
		}

		[DataMember]
		public bool RestartBtn {
			get;
			set;
		}

		[DataMember]
		public bool ShowIconFader {
			get;
			set;
		}

		[DataMember]
		public bool ShowIconTs {
			get;
			set;
		}

		[DataMember]
		public bool ShowIconLoop {
			get;
			set;
		}

		[DataMember]
		public bool ShowIconDrop {
			get;
			set;
		}

		[DataMember]
		public bool ShowIconOver {
			get;
			set;
		}

		[DataMember]
		public bool ShowIconNoaudio {
			get;
			set;
		}

		[DataMember]
		public bool ShowIconHavePrev {
			get;
			set;
		}

		[DataMember]
		public bool ShowIconHaveNext {
			get;
			set;
		}
	}
}
