using System;
using System.Collections.Generic;
using System.Linq;
using D3API.Common.Generic;
using MediaPlanner.ObjectModel;
using System.IO;
using storm.controls;

namespace MediaPlanner
{
	/// <summary>
	/// Описание нарушений связанных с конкретным блоком (блоками).
	/// </summary>
	public class GridBlockConflicts
	{
		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="block">Блок, с которым связаны нарушения.</param>
		public GridBlockConflicts(MediaPlanner.ObjectModel.GridBlock block)
		{
			gridBlock = block;
		}

		/// <summary>
		/// Блок, с которым связаны нарушения.
		/// </summary>
		public MediaPlanner.ObjectModel.GridBlock GridBlock
		{
			get { return gridBlock; }
		}

		private MediaPlanner.ObjectModel.GridBlock gridBlock;
		private ThreadSafeList<ConflictBlock> conflicts = new ThreadSafeList<ConflictBlock>();

		/// <summary>
		/// Добавляет нарушение.
		/// </summary>
		/// <param name="conflict">Нарушение, которое необходимо добавить.</param>
		public void AttachConflict(ConflictBlock conflict)
		{
			AddConflict(conflict);
		}

		private void AddConflict(ConflictBlock conflict)
		{
			// Only a conflict with the same key and the same type counts as a duplicate, so one
			// spot can carry several conflict types and one type can be raised for several spots.
			if(conflicts.Exists(delegate(ConflictBlock item) {return item.Key == conflict.Key && item.ConflictType == conflict.ConflictType;}))
				return;

			conflicts.Add(conflict);
		}

		/// <summary>
		/// Метод проверяет наличие нарушений у блока (блоков).
		/// </summary>
		/// <returns>Существуют ли хоть какие-то нарушения у блока (блоков).</returns>
		public bool ConflictExists()
		{
			return (conflicts.Count > 0);
		}

		/// <summary>
		/// Метод проверяет наличие конкретных нарушений у блока (блоков).
		/// </summary>
		/// <param name="conflictKey">Идентификатор нарушения.</param>
		/// <returns>Существует ли данное нарушение для выбранного блока (блоков).</returns>
		public bool ConflictExists(int conflictKey)
		{
			// A grouped conflict matches when the key is in its group, so a spot hash finds the
			// shared conflicts it belongs to as well as the ones keyed by it.
			return conflicts.Exists(delegate(ConflictBlock item) { return item.Key == conflictKey || item.ContainsInGroup(conflictKey); });
		}

		/// <summary>
		/// Метод проверяет наличие конкретных нарушений у блока (блоков).
		/// </summary>
		/// <param name="type">Тип нарушения</param>
		/// <returns>Существует ли данное нарушение для выбранного блока (блоков).</returns>
		public bool ConflictExists(Conflicts type)
		{
			return conflicts.Exists(delegate(ConflictBlock item) { return item.ConflictType == type; });
		}

		/// <summary>
		/// Метод проверяет наличие конкретных нарушений у блока (блоков).
		/// </summary>
		/// <param name="conflictKey">Идентификатор нарушения.</param>
		/// <param name="type">Тип нарушения</param>
		/// <returns>Существует ли данное нарушение для выбранного блока (блоков).</returns>
		public bool ConflictExists(Int32 conflictKey, Conflicts type)
		{
			return conflicts.Exists(delegate(ConflictBlock item) { return (item.Key == conflictKey || item.ContainsInGroup(conflictKey)) && item.ConflictType == type; });
		}

		/// <summary>
		/// Метод возвращает список всех нарушений для данного блока (блоков).
		/// </summary>
		/// <returns>Список всех нарушений для данного блока (блоков).</returns>
		public List<ConflictBlock> GetConflictsList()
		{
			// A copy is returned so callers can iterate or change it without touching the
			// thread-safe list.
			List<ConflictBlock> tempList = new List<ConflictBlock>();

			foreach (ConflictBlock conflictBlock in conflicts)
			{
				tempList.Add(conflictBlock);
			}

			return tempList;
		}

		/// <summary>
		/// Метод возвращает количество всех нарушений для данного блока (блоков).
		/// </summary>
		/// <returns>Количество всех нарушений для данного блока (блоков).</returns>
		public Int32 GetConflictsCount()
		{
			return conflicts.Count;
		}

		/// <summary>
		/// Метод возвращает список нарушений для данного блока (блоков), относящихся к конкретному ключу(id спота).
		/// </summary>
		/// <param name="conflictKey">Идентификатор нарушения (фонограммы).</param>
		/// <returns>Список нарушений для данного блока (блоков), относящихся к конкретному ключу.</returns>
		public List<ConflictBlock> GetConflictsListByKey(Int32 conflictKey)
		{
			return conflicts.FindAll(delegate(ConflictBlock conflictBlock) { return conflictBlock.Key == conflictKey || conflictBlock.ContainsInGroup(conflictKey); });
		}

		/// <summary>
		/// Метод возвращает список общих нарушений для данного блока (блоков).
		/// </summary>
		/// <returns>Список общих нарушений для данного блока (блоков).</returns>
		public List<ConflictBlock> GetCommonConflictsList()
		{
			// Common conflicts are block-wide ones with a negative key whose group holds only that
			// key; grouped conflicts that also list spot hashes are left out.
			return conflicts.FindAll(delegate(ConflictBlock conflictBlock) { return (conflictBlock.Key < 0 && conflictBlock.GroupConflictsCount == 1 && conflictBlock.ContainsInGroup(conflictBlock.Key)); });
		}

		#region Методы нахождения нарушений (находит и устанавливает в блоки(или блок))

		public void CheckConflicts(IAdvertisingScheduleEditor scheduleEditor, bool doClosedDay)
		{
			// Earlier results are dropped first, so a check that returns early below leaves the
			// block with no conflicts instead of stale ones.
			conflicts.Clear();

			AdvertisingGridView scheduleEditorView = scheduleEditor.GetAdvertisingGridView();

			if (scheduleEditorView == null)
				return;

			if (GridBlock == null)
				return;

			MediaPlannerComponentSettings settings = scheduleEditor.GetMediaPlannerControl().Settings;

			// A default frequency of zero turns the frequency check off.
			int defaultFrequency = (int)scheduleEditor.GetMediaPlannerControl().CallbackTable.GetDefaultFrequency();

			// A closed day is checked against its own set of possible conflicts instead of the
			// visible set.
			ImmutableList<ConflictValue> visibleConflicts = null;
			if (doClosedDay)
			{
				visibleConflicts = settings.ClosedDayPossibleConflicts;
			}
			else
			{
				visibleConflicts = settings.VisibleConflicts;
			}

			BlockDuration duration = scheduleEditorView.GetPhonogramsDuration(GridBlock);

			// Spots are copied so that the later pairwise passes work on a fixed snapshot of the
			// block.
			List<Phonogram> checkedSpots = new List<Phonogram>(GridBlock.Phonograms.Items);
			foreach (Phonogram ph in checkedSpots)
			{
				if (ph.RemovedFlag && IsConflictVisible(visibleConflicts, Conflicts.RemoveSpot))
				{
					AddConflict(new ConflictBlock(ph.GetHashCode(), Conflicts.RemoveSpot));
					// A removed spot is marked and its insert checks are skipped; the scan goes on
					// with the remaining spots.
					continue;
				}
				foreach (IPhonogramItem innerPh in ph.InnerPhonograms.Items)
				{
					if (innerPh is ExternalPhonogram)
					{
						ExternalPhonogram externalPhItem = ((ExternalPhonogram)((object)innerPh));

						if (externalPhItem == null)
							continue;

						// Items that carry text are not audio inserts and are skipped for the file
						// checks.
						if (!String.IsNullOrEmpty(externalPhItem.Text))
							continue;

						if (externalPhItem is TextPhonogram)
							continue;

						// All four offsets at zero means the file has no cue points, which is
						// reported as a code insertion problem.
						bool epDoesntContainOffsets = externalPhItem.PhStart == 0 && externalPhItem.PhStartThis == 0 && externalPhItem.PhStartNext == 0 && externalPhItem.PhStop == 0;
						string fileName = externalPhItem.FileName == null ? string.Empty : externalPhItem.FileName.Trim();

						// On an open day only the name is checked; on a closed day the file must
						// really exist on disk, so a named but missing file counts as having no
						// insert.
						if (!doClosedDay)
						{
							if (IsConflictVisible(visibleConflicts, Conflicts.CodeInsertion))
								if (!String.IsNullOrEmpty(fileName))
									if (epDoesntContainOffsets)
										AddConflict(new ConflictBlock(ph.GetHashCode(), Conflicts.CodeInsertion));

							if (!String.IsNullOrEmpty(fileName) && externalPhItem.Duration == 0 && IsConflictVisible(visibleConflicts, Conflicts.NullDuration))
								AddConflict(new ConflictBlock(ph.GetHashCode(), Conflicts.NullDuration));

							if (String.IsNullOrEmpty(fileName) && IsConflictVisible(visibleConflicts, Conflicts.NullInsertName))
							{
								AddConflict(new ConflictBlock(ph.GetHashCode(), Conflicts.NullInsertName));
								// A spot with no insert name stops the scan of its inner items, so
								// the frequency check is not run for it.
								break;
							}
						}
						else
						{
							bool fileExists = File.Exists(fileName);

							if (fileExists)
								if (epDoesntContainOffsets)
									if (IsConflictVisible(visibleConflicts, Conflicts.CodeInsertion))
										AddConflict(new ConflictBlock(ph.GetHashCode(), Conflicts.CodeInsertion));

							if (fileExists && externalPhItem.Duration == 0 && IsConflictVisible(visibleConflicts, Conflicts.NullDuration))
								AddConflict(new ConflictBlock(ph.GetHashCode(), Conflicts.NullDuration));

							if (!fileExists && IsConflictVisible(visibleConflicts, Conflicts.NullInsertName))
							{
								AddConflict(new ConflictBlock(ph.GetHashCode(), Conflicts.NullInsertName));
								break;
							}
						}

						if (defaultFrequency != 0 && defaultFrequency != externalPhItem.Frequency)
						{
							AddConflict(new ConflictBlock(ph.GetHashCode(), Conflicts.CheckFrequency));
						}
					}
				}
			}

			//Проверка на заполненность блока
			if (duration.free < 0 && IsConflictVisible(visibleConflicts, Conflicts.BlockNotMatchBegin))
				if(duration.free + settings.LengthOverflowCheck.Value < 0)
					AddConflict(new ConflictBlock(-2, Conflicts.BlockNotMatchBegin));

			//Проверка отображения в блоке двух спотов одного типа проекта
			if (settings.SeveralSpotsInBlock == SeveralSpotsInBlockState.Forbid || settings.SeveralSpotsInBlock == SeveralSpotsInBlockState.AllowWithConflict)
			{
				if (IsConflictVisible(visibleConflicts, Conflicts.TwoSpots))
				{
					List<Phonogram> doubles = new List<Phonogram>();
					// Every ordered pair is compared, and the list check keeps each duplicated
					// spot in the group once.
					for (int i = 0; i != checkedSpots.Count; i++)
					{
						Phonogram ph1 = checkedSpots[i];
						if (ph1 == null)
							continue;

						for (int j = 0; j != checkedSpots.Count; j++)
						{
							if (i == j)
								continue;

							Phonogram ph2 = checkedSpots[j];
							if (ph2 == null)
								continue;

							if (ph1.PlanNumber == ph2.PlanNumber && ph1.MediaPlan == ph2.MediaPlan && !doubles.Contains(ph1))
								doubles.Add(ph1);
						}
					}
					if (doubles.Count > 0)
					{
						// The fixed negative keys mark block-wide conflicts, one per type, so that
						// AddConflict drops a repeated one.
						ConflictBlock conflictBlock = new ConflictBlock(-10, Conflicts.TwoSpots);
						foreach (Phonogram ph in doubles)
							conflictBlock.AddToGroup(ph.GetHashCode());

						AddConflict(conflictBlock);
					}
				}
			}

			//Проверяется расположение фонограмм 
			Dictionary<TrailerPlacementMethod, int> positionDict = this.GetPositionDict(scheduleEditor.GetCurrentSchedule(), GridBlock);
			
			//Первый ролик
			if (positionDict.ContainsKey(TrailerPlacementMethod.FirstInBlock) && positionDict[TrailerPlacementMethod.FirstInBlock] > 1 && IsConflictVisible(visibleConflicts, Conflicts.First))
			{
				AddConflict(new ConflictBlock(-3, Conflicts.First));
			}
			//Второй ролик
			if (positionDict.ContainsKey(TrailerPlacementMethod.SecondInBlock) && positionDict[TrailerPlacementMethod.SecondInBlock] > 1 && IsConflictVisible(visibleConflicts, Conflicts.Second))
			{
				AddConflict(new ConflictBlock(-4, Conflicts.Second));
			}
			//Третий ролик
			if (positionDict.ContainsKey(TrailerPlacementMethod.ThirdInBlock) && positionDict[TrailerPlacementMethod.ThirdInBlock] > 1 && IsConflictVisible(visibleConflicts, Conflicts.Third))
			{
				AddConflict(new ConflictBlock(-5, Conflicts.Third));
			}
			//Последний ролик
			if (positionDict.ContainsKey(TrailerPlacementMethod.LastInBlock) && positionDict[TrailerPlacementMethod.LastInBlock] > 1 && IsConflictVisible(visibleConflicts, Conflicts.Last))
			{
				AddConflict(new ConflictBlock(-6, Conflicts.Last));
			}

			//Проверка на атрибуты ролика
			if (IsConflictVisible(visibleConflicts, Conflicts.AttributeConflict))
			{
				//Список тип_атрибута-ролик
				Dictionary<Int32, KeyValuePair<PhonogramAttributeValue, List<Phonogram>>> listTypeRollers = new Dictionary<int, KeyValuePair<PhonogramAttributeValue, List<Phonogram>>>();

				// A spot enters a value's list only when another spot in the block carries the
				// same checked attribute and value.
				for (int i = 0; i < checkedSpots.Count; i++)
				{
					Phonogram ph = checkedSpots[i];

					if (ph == null)
						continue;

					for (int j = 0; j < checkedSpots.Count; j++)
					{
						if (i == j)
							continue;

						Phonogram phItem = checkedSpots[j];

						if (phItem == null)
							continue;

						foreach (PhonogramAttribute attrItem in ph.Attributes.Keys)
						{
							if (!scheduleEditorView.CheckedAttributesIds.Contains(attrItem.Id))
								continue;

							if (!phItem.Attributes.ContainsKey(attrItem))
								continue;

							foreach (PhonogramAttributeValue attribItem in attrItem.Values)
							{
								if (!phItem.Attributes.ContainsValue(attribItem))
									continue;

								//Если такой тип атрибута еще не создан, то добавляем его
								if (!listTypeRollers.ContainsKey(attribItem.Id))
								{
									listTypeRollers.Add(attribItem.Id, new KeyValuePair<PhonogramAttributeValue, List<Phonogram>>(attribItem, new List<Phonogram>()));
								}

								//Создаем список фонограмм для данного типа атрибутов
								KeyValuePair<PhonogramAttributeValue, List<Phonogram>> listCorrectRollers = listTypeRollers[attribItem.Id];
								List<Phonogram> attributesRollerList = listCorrectRollers.Value;

								//Если не существует в списке фонограммы с таким типом атрибута
								if (!attributesRollerList.Exists(delegate(Phonogram conflictPh) { return conflictPh.GetHashCode() == phItem.GetHashCode(); }))
								{
									listTypeRollers[attribItem.Id].Value.Add(phItem);
								}
							}

						}
					}
				}

				foreach (KeyValuePair<Int32, KeyValuePair<PhonogramAttributeValue, List<Phonogram>>> item in listTypeRollers)
				{
					KeyValuePair<PhonogramAttributeValue, List<Phonogram>> attributesList = item.Value;

					//Если количество фонограмм в нарушениях не 0
					if (attributesList.Value.Count != 0)
					{
						List<String> rollerNames = new List<string>();

						foreach (Phonogram ph in item.Value.Value)
						{
							rollerNames.Add(ph.Text);
						}

						ConflictBlock conflictBlock = new ConflictBlock(-7, Conflicts.AttributeConflict, string.Format(Properties.Resources.Str_AttributeConflict, String.Join(", ", rollerNames.ToArray()), item.Value.Key.Attribute.Name, item.Value.Key.Text));

						foreach (Phonogram ph in item.Value.Value)
						{
							conflictBlock.AddToGroup(ph.GetHashCode());
						}
						// Each shared value gets its own conflict with key -7; these are added
						// directly because AddConflict would keep only the first one.
						conflicts.Add(conflictBlock);
					}
				}
			}

			//Проверка на совпадение заказчиков
			if (IsConflictVisible(visibleConflicts, Conflicts.CovenanteeEquals))
			{
				List<Phonogram> correctSpots = new List<Phonogram>();

				// Unlike the duplicate check, a spot is added once for every matching partner, so
				// the group can hold the same hash more than once.
				for (int i = 0; i < checkedSpots.Count; i++)
				{
					Phonogram ph = checkedSpots[i];
					if (ph == null)
						continue;

					for (int j = 0; j < checkedSpots.Count; j++)
					{
						if (i == j)
							continue;

						Phonogram phItem = checkedSpots[j];
						if (phItem == null)
							continue;

						//Совпали заказчики
						if (ph.Covenantee == phItem.Covenantee)
							correctSpots.Add(phItem);
					}
				}

				if (correctSpots.Count > 0)
				{
					ConflictBlock conflictBlock = new ConflictBlock(-8, Conflicts.CovenanteeEquals);
					foreach (Phonogram ph in correctSpots)
						conflictBlock.AddToGroup(ph.GetHashCode());

					AddConflict(conflictBlock);
				}
			}

			//Проверка на повторяемость исполнителей ролика
			if (IsConflictVisible(visibleConflicts, Conflicts.CastRepeat))
			{
				// A conflict needs a spot whose cast matches at least two other spots, that is
				// three spots with the same cast.
				if (ContainsVoiceRepeatConflict(checkedSpots))
					AddConflict(new ConflictBlock(-9, Conflicts.CastRepeat));
			}
		}

		/// <summary>
		/// Возвращает список позиций для фонограмм в блоке.
		/// </summary>
		/// <param name="schedule">Расписание.</param>
		/// <param name="block">Блок для проверки.</param>
		/// <returns>Список позиций для фонограмм в блоке.</returns>
		Dictionary<TrailerPlacementMethod, Int32> GetPositionDict(Schedule schedule, GridBlock block)
		{
			var tempDict = new Dictionary<TrailerPlacementMethod, Int32>();

			//Если нет расписания - выходим
			if (schedule == null)
				return tempDict;

			foreach (ReferenceSet<Phonogram>.ReferenceItem item in block.Phonograms)
			{
				// Placement is read per schedule; spots with no position for it are not counted.
				PositionAttribute tempIntrat = item[schedule.Id];

				if (tempIntrat == null)
					continue;

				if (!tempDict.ContainsKey(tempIntrat.Placement))
					tempDict.Add(tempIntrat.Placement, 0);

				tempDict[tempIntrat.Placement]++; 
			}

			return tempDict;
		}

		bool ContainsVoiceRepeatConflict(List<Phonogram> checkedSpots)
		{
			foreach (Phonogram ph in checkedSpots)
			{
				List<Phonogram> spotsWithCoincidentCast = checkedSpots.FindAll(delegate(Phonogram spot)
				{
					return !object.ReferenceEquals(ph, spot) && (ph.Cast == spot.Cast);
				});

				if (spotsWithCoincidentCast != null)
					if (spotsWithCoincidentCast.Count > 1)
						return true;
			}

			return false;
		}
		
		#endregion

		#region Методы поиска определенных нарушений

		/// <summary>
		/// Метод проверяет выводить ли нарушение на панель.
		/// </summary>
		/// <param name="visibleConflicts">Список видимых нарушений.</param>
		/// <param name="compareConflict">Нарушение для проверки.</param>
		/// <returns>Видимо проверяемое нарушение или нет.</returns>
		public static bool IsConflictVisible(ImmutableList<ConflictValue> visibleConflicts, Conflicts compareConflict)
		{
			// A conflict missing from the list is treated as hidden; the first entry for a type
			// decides.
			foreach (ConflictValue item in visibleConflicts)
			{
				if (item.Conflict == compareConflict)
					return item.Checked;
			}
			return false;
		}
		#endregion
	}
}
