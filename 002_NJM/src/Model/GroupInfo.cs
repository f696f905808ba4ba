/*
 * A serializable id and title pair naming one group.
 */
using System.Runtime.Serialization;

namespace NJM.Model {
	[DataContract(Namespace = "solrovan.ru/factorylib")]
	public class GroupInfo: INamedUnique{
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
	}
}
