/*
 * A serializable description of one layout: id, title, on-air readiness, group names and a time
 * stamp.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using NJM.Model;

namespace NJM {
	[DataContract(Namespace = "solrovan.ru/factorylib", Name = "ILayoutInfo")]
	public class LayoutInfo : ILayoutInfo, INamedUnique {
		public LayoutInfo() {
		}

		/// <summary>
		/// Only this constructor starts LayoutGroups as an empty list; the parameterless one leaves
		/// it null.
		/// </summary>
		public LayoutInfo(string id, string name, bool ready = true) {
			Id = id;
			Title = name;
			ReadyForAir = ready;
			LayoutGroups = new List<string>();
		}

		[DataMember]
		public string Id {
			get;
			set;
		}

		[DataMember]
		public string Title {
			get;
			set;
		}

		[DataMember]
		public bool ReadyForAir {
			get;
			set;
		}

		[DataMember]
		public IEnumerable<string> LayoutGroups {
			get;
			set;
		}

		[DataMember]
		public byte[] TmStamp {
			get;
			set;
		}

	}

}
