using System;
using System.Collections.Generic;
using System.Drawing;
using MediaPlanner.ObjectModel;

namespace MediaPlanner.ObjectModel
{
	/// <summary>
	/// Нарушения размещения. The files name the same rule in several ways (the checks of a block,
	/// the grid view, the advertising schedule cells); those names are aliases of one value.
	/// Values are stored in the settings (ConflictValue lists).
	/// </summary>
	public enum Conflicts
	{
		NoConflict = 0,
		/// <summary>Длина блока превышена</summary>
		BlockLengthOverflow = 1,
		BlockNotMatchBegin = BlockLengthOverflow,
		CreateRunOverflow = BlockLengthOverflow,
		BreakDurationExceeded = BlockLengthOverflow,
		ConflictsTimeOperdrive = BlockLengthOverflow,
		/// <summary>Нарушена целостность</summary>
		WholenessViolation = 2,
		/// <summary>Совпадение значений атрибутов</summary>
		AttributeConflictFull = 3,
		AttributeConflict = AttributeConflictFull,
		CreateAttributeValueConflict = AttributeConflictFull,
		/// <summary>Нет файла ролика</summary>
		SpotIsAbsent = 4,
		NullInsertName = SpotIsAbsent,
		CreateFileNonExist = SpotIsAbsent,
		/// <summary>Один ролик в блоке дважды</summary>
		BlockTrailerCountOverflow = 5,
		TwoSpots = BlockTrailerCountOverflow,
		CreateSeveralSpotInBlock = BlockTrailerCountOverflow,
		SpotRepeatedInBreak = BlockTrailerCountOverflow,
		/// <summary>Фонограмма помечена на удаление</summary>
		PhonogramMarkedDeleted = 6,
		RemoveSpot = PhonogramMarkedDeleted,
		CreatePhonogramConflict = PhonogramMarkedDeleted,
		MoreThenOneFirstTrailer = 7,
		First = MoreThenOneFirstTrailer,
		CreateFirstAndFirstConflict = MoreThenOneFirstTrailer,
		MoreThenOneSecondTrailer = 8,
		Second = MoreThenOneSecondTrailer,
		CreateSecondAndSecondConflict = MoreThenOneSecondTrailer,
		MoreThenOneThirdTrailer = 9,
		Third = MoreThenOneThirdTrailer,
		CreateThirdAndThirdConflict = MoreThenOneThirdTrailer,
		MoreThenOneLastTrailer = 10,
		Last = MoreThenOneLastTrailer,
		CreateLastAndLastConflict = MoreThenOneLastTrailer,
		/// <summary>Нет разметки (точек входа и выхода)</summary>
		SpotDoNotContainSectoring = 11,
		CodeInsertion = SpotDoNotContainSectoring,
		CreatePhLabelNotExist = SpotDoNotContainSectoring,
		/// <summary>Один заказчик в блоке</summary>
		MoreThenOneSpotInBlockForClient = 12,
		CovenanteeEquals = MoreThenOneSpotInBlockForClient,
		CreateCovenantSpots = MoreThenOneSpotInBlockForClient,
		/// <summary>Повтор исполнителя в блоке</summary>
		RepeatBlockCheck = 13,
		CastRepeat = RepeatBlockCheck,
		CreateVoiceRepeat = RepeatBlockCheck,
		MinNonRepeatableIntervalCheck = 14,
		/// <summary>Нулевая длительность</summary>
		SpotRuntimeIsEmpty = 15,
		NullDuration = SpotRuntimeIsEmpty,
		DurationNotExist = SpotRuntimeIsEmpty,
		/// <summary>Частота дискретизации не совпадает</summary>
		BadFrequency = 16,
		CheckFrequency = BadFrequency,
		TimeIntervalOutOfBlockBounds = 17,
		MixedMediaPlanNumbers = 18,
		WeeksNumberLessThanConfigured = 19,
		WeeksNumberMoreThanConfigured = 20,
		AdvertisingBreakIntervalType = 21,
		BreakDurationTooSmall = 22
	}

	/// <summary>
	/// A conflict in the settings: whether it is checked.
	/// </summary>
	[Serializable]
	public class ConflictValue
	{
		public ConflictValue()
		{
		}

		public ConflictValue(Conflicts conflict) : this(conflict, true)
		{
		}

		public ConflictValue(Conflicts conflict, bool check)
		{
			Conflict = conflict;
			Checked = check;
		}

		public Conflicts Conflict { get; set; }
		public bool Checked { get; set; }

		public virtual string Name
		{
			get { return Conflict.ToString(); }
		}

		public override string ToString()
		{
			return Name;
		}
	}

	/// <summary>
	/// 13x13 marks of the conflicts (magenta is transparent): red for a spot that cannot go on
	/// air, orange for a broken placement rule, blue for the others. None for NoConflict.
	/// </summary>
	public static class GridBlockConflictIcon
	{
		private static readonly Dictionary<Conflicts, Bitmap> icons = new Dictionary<Conflicts, Bitmap>();

		public static Bitmap GetIcon(Conflicts conflict)
		{
			if (conflict == Conflicts.NoConflict)
				return null;
			lock (icons)
			{
				Bitmap icon;
				if (!icons.TryGetValue(conflict, out icon))
				{
					icon = new Bitmap(13, 13);
					using (Graphics g = Graphics.FromImage(icon))
					using (Brush brush = new SolidBrush(GetColor(conflict)))
					{
						g.Clear(Color.Magenta);
						g.FillEllipse(brush, 1, 1, 10, 10);
					}
					icons[conflict] = icon;
				}
				return icon;
			}
		}

		private static Color GetColor(Conflicts conflict)
		{
			switch (conflict)
			{
				case Conflicts.SpotIsAbsent:
				case Conflicts.PhonogramMarkedDeleted:
				case Conflicts.SpotRuntimeIsEmpty:
				case Conflicts.SpotDoNotContainSectoring:
				case Conflicts.BadFrequency:
					return Color.Red;
				case Conflicts.BlockLengthOverflow:
				case Conflicts.BlockTrailerCountOverflow:
				case Conflicts.MoreThenOneFirstTrailer:
				case Conflicts.MoreThenOneSecondTrailer:
				case Conflicts.MoreThenOneThirdTrailer:
				case Conflicts.MoreThenOneLastTrailer:
					return Color.Orange;
				default:
					return Color.RoyalBlue;
			}
		}
	}
}

namespace MediaPlanner
{
	/// <summary>
	/// One conflict found in a block: its key (a spot's hash, or a negative number for a
	/// block-wide one) and the keys of the spots involved.
	/// </summary>
	public class ConflictBlock
	{
		private readonly List<int> group = new List<int>();

		public ConflictBlock(int key, Conflicts type) : this(key, type, null)
		{
		}

		public ConflictBlock(int key, Conflicts type, string description)
		{
			Key = key;
			ConflictType = type;
			Description = description;
			group.Add(key);
		}

		public int Key { get; private set; }
		public Conflicts ConflictType { get; private set; }
		public string Description { get; private set; }

		public int GroupConflictsCount
		{
			get { return group.Count; }
		}

		/// <summary>
		/// The description given, else the conflict's name.
		/// </summary>
		public string FullDescription
		{
			get { return string.IsNullOrEmpty(Description) ? Utils.ConflictToString(ConflictType) : Description; }
		}

		public void AddToGroup(int key)
		{
			group.Add(key);
		}

		public bool ContainsInGroup(int key)
		{
			return group.Contains(key);
		}
	}
}
