/*
 * A serializable playing entry with id, title, main flag, gain levels and label text.
 */
using System.Runtime.Serialization;

namespace NJM.Model {
	[DataContract(Namespace = "solrovan.ru/factorylib")]
	public class PlayingItem: INamedUnique {
		public PlayingItem()
        {
            Constructor();
        }

        /// <summary>
        /// The serializer skips the constructor, so this hook applies the same defaults after
        /// reading.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext c)
        {
            Constructor();
        }

        /// <summary>
        /// Fills only what is null: Levels becomes a new GainLevels array of length 3 and
        /// LabelsInfo an empty string; values read from the stream stay.
        /// </summary>
        private void Constructor()
        {
            if (Levels == null)
            {
                Levels = new GainLevels[3];
            }
            if (LabelsInfo == null)
            {
                LabelsInfo = string.Empty;
            }
        }
		[DataMember]
		public bool Main {
			get;
			set;
		}

		[DataMember]
		public GainLevels[] Levels {
			get;
			set;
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
        public string LabelsInfo
        {
            get;
            set;
        }
    }
}
