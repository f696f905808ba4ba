using System.Collections.Generic;

namespace storm.controls.planningGrid {
	/// <summary>
	/// What one cell of the planning grid shows: its fill, the conflict mark, the placement
	/// highlight, the occupation figures (seconds) and the spots placed in it.
	/// </summary>
	public class MediaBlockInfo {
		private readonly List<TrailerInfo> trailers;

		public MediaBlockInfo(MediaBlockFillType fillType, bool conflict, int highlightPosition,
				int occupiedSeconds, int reservedSeconds, int emptySeconds, int staticSeconds,
				BlockOccupationType occupationType, IEnumerable<TrailerInfo> trailers,
				int mediaPlanId, bool mediaPlanSpotExists, float horizontalScale) {
			FillType = fillType;
			Conflict = conflict;
			HighlightPosition = highlightPosition;
			OccupiedSeconds = occupiedSeconds;
			ReservedSeconds = reservedSeconds;
			EmptySeconds = emptySeconds;
			StaticSeconds = staticSeconds;
			OccupationType = occupationType;
			this.trailers = new List<TrailerInfo>(trailers ?? new TrailerInfo[0]);
			MediaPlanId = mediaPlanId;
			MediaPlanSpotExists = mediaPlanSpotExists;
			HorizontalScale = horizontalScale;
		}

		public MediaBlockFillType FillType { get; private set; }
		public bool Conflict { get; private set; }
		/// <summary>-1: none, 0: a fixed placement, 1..4: first, second, third, last in block.</summary>
		public int HighlightPosition { get; private set; }
		public int OccupiedSeconds { get; private set; }
		public int ReservedSeconds { get; private set; }
		public int EmptySeconds { get; private set; }
		public int StaticSeconds { get; private set; }
		public BlockOccupationType OccupationType { get; private set; }
		public int MediaPlanId { get; private set; }
		public bool MediaPlanSpotExists { get; private set; }
		public float HorizontalScale { get; private set; }

		public IList<TrailerInfo> Trailers {
			get { return trailers; }
		}

		/// <summary>
		/// The occupation figure by OccupationType: occupied seconds (with the reserved ones after
		/// a slash), free seconds, or the occupied share in percent; empty for a cell without a
		/// block.
		/// </summary>
		public string OccupationText {
			get {
				if ((FillType & ~MediaBlockFillType.Weekend) == MediaBlockFillType.EmptyCell) return "";
				int total = OccupiedSeconds + EmptySeconds;
				switch (OccupationType) {
					case BlockOccupationType.FreeTime:
					case BlockOccupationType.FreeSeconds:
						return EmptySeconds.ToString();
					case BlockOccupationType.OccupiedPercentTime:
						return total <= 0 ? "" : (OccupiedSeconds * 100 / total) + "%";
					default:
						return ReservedSeconds > 0 ? OccupiedSeconds + "/" + ReservedSeconds : OccupiedSeconds.ToString();
				}
			}
		}
	}

	/// <summary>
	/// A spot in a cell: its plan number (0-based), version, released state, bonus flag and
	/// placement method.
	/// </summary>
	public class TrailerInfo {
		public TrailerInfo(int index, int? version, bool? released, bool bonus, int placement,
				short referenceNumber, bool alphaIdentifier) {
			Index = index;
			Version = version;
			Released = released;
			Bonus = bonus;
			Placement = placement;
			ReferenceNumber = referenceNumber;
			AlphaIdentifier = alphaIdentifier;
		}

		public int Index { get; private set; }
		public int? Version { get; private set; }
		public bool? Released { get; private set; }
		public bool Bonus { get; private set; }
		public int Placement { get; private set; }
		public short ReferenceNumber { get; private set; }
		public bool AlphaIdentifier { get; private set; }

		/// <summary>
		/// The spot's mark: its plan number from 1, or a letter (A, B, ... AA) with
		/// AlphaIdentifier.
		/// </summary>
		public string Text {
			get {
				return AlphaIdentifier ? Alphabet.GetAlpha(Index) : (Index + 1).ToString();
			}
		}
	}
}
