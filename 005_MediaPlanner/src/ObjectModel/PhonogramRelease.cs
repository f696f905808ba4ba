using System;

namespace MediaPlanner.ObjectModel
{
	/// <summary>
	/// A spot as it stands in one block: its placement, bonus and release state there.
	/// </summary>
	public class PhonogramRelease
	{
		private readonly Phonogram phonogram;
		private readonly bool bonus;
		private readonly bool alphaIdentifier;
		private short? planNumber;
		private string planIdentifier;

		public PhonogramRelease(Phonogram phonogram, bool bonus, bool alphaIdentifier)
		{
			this.phonogram = phonogram;
			this.bonus = bonus;
			this.alphaIdentifier = alphaIdentifier;
		}

		public Phonogram Phonogram
		{
			get { return phonogram; }
		}

		public MediaPlan MediaPlan
		{
			get { return phonogram.MediaPlan; }
		}

		public bool Bonus
		{
			get { return bonus; }
		}

		public ReferenceSet<IPhonogramItem> InnerPhonograms
		{
			get { return phonogram.InnerPhonograms; }
		}

		public bool? Released { get; set; }
		public DateTime? ReleasedDate { get; set; }
		public TrailerPlacementMethod PlacementMethod { get; set; }
		public int Version { get; set; }
		public int ReferenceItemNumber { get; set; }
		public int OrdinalNumber { get; set; }
		public string Vocal { get; set; }
		public string Activity { get; set; }

		/// <summary>
		/// The spot's number in its plan unless set here.
		/// </summary>
		public short PlanNumber
		{
			get { return planNumber ?? phonogram.PlanNumber; }
			set { planNumber = value; }
		}

		/// <summary>
		/// The number, or its letter when the settings ask for letters, unless set here.
		/// </summary>
		public string PlanIdentifier
		{
			get
			{
				if (planIdentifier != null)
					return planIdentifier;
				return alphaIdentifier ? storm.controls.planningGrid.Alphabet.GetAlpha(PlanNumber - 1) : PlanNumber.ToString();
			}
			set { planIdentifier = value; }
		}

		public override string ToString()
		{
			return PlanIdentifier;
		}
	}
}
