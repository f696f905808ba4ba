/*
 * A serializable link from a button to another button id, with a flag for starting it
 * automatically.
 */
using System.Runtime.Serialization;

namespace NJM.Model {
	[DataContract(Namespace = "solrovan.ru/factorylib")]
	public class ButtonLink {
		[DataMember]
		public string BtnId {
			get;
			set;
		}

		[DataMember]
		public bool AutoStart {
			get;
			set;
		}

		public ButtonLink(string id, bool auto_start) {
			this.BtnId = id;
			this.AutoStart = auto_start;
		}
	}
}
