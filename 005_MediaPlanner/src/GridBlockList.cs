using System;
using System.Collections;
using System.Collections.Generic;
using D3API.Common.Generic;
using MediaPlanner.ObjectModel;
using storm.controls;
using Wintellect.PowerCollections;

namespace MediaPlanner
{
	/// <summary>
	/// IList содержащий блоки(рекламные блоки). 
	/// В конце обработки необходимо вызвать функцию Dispose.
	/// </summary>
	public class GridBlockList : IList<GridBlock>, IDisposable
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="list">Список блоков.</param>
		/// <param name="date">Дата.</param>
		public GridBlockList(IList<GridBlock> list, DateTime date)
		{
			this.list = list;
			for (int i = 0; i < list.Count; i++)
			{
				// Fills the lookup cache from the list's offsets; a repeated offset keeps the last
				// index.
				this.offsetCache[list[i].DayOffset] = i;
			}
			Date = date;
		}

		/// <summary>
		/// Текущее количество ссылок на список.
		/// </summary>
		public int RefCount
		{
			get { return refCount; }
		}

		/// <summary>
		/// Нарушения для данного списка блоков.
		/// </summary>
		/// <remarks>
		/// Как только сдвигается дата, очищается.
		/// </remarks>
		public OrderedBag<Pair<DateTime, ReferenceSet<Phonogram>.ReferenceItem>> InvalidPhonograms
		{
			get
			{
				if (invalidPhonograms == null)
					invalidPhonograms = new OrderedBag<Pair<DateTime, ReferenceSet<Phonogram>.ReferenceItem>>(delegate(Pair<DateTime, ReferenceSet<Phonogram>.ReferenceItem> a, Pair<DateTime, ReferenceSet<Phonogram>.ReferenceItem> b)
					{
						return a.First.CompareTo(b.First);
					});
				return invalidPhonograms;
			}
		}
		private OrderedBag<Pair<DateTime, ReferenceSet<Phonogram>.ReferenceItem>> invalidPhonograms;

		private IList<GridBlock> list;
		private Dictionary<TimeSpan, int> offsetCache = new Dictionary<TimeSpan, int>();
		/// <summary>
		/// Fixed at construction; the blocks are kept for this date.
		/// </summary>
		public readonly DateTime Date;

		#region IList<GridBlock> Members

		/// <summary>
		/// Добавляет в список блоков заданный блок.
		/// </summary>
		/// <param name="item">Блок, который необходимо добавить.</param>
		/// <remarks>
		/// Здесь вызывается метод SortInPlace для списка блоков. Так как, этот метод очень долго выполняется 
		/// для большого количества блоков, то лучше отсортировывать его в конце, когда все блоки добавятся в список.
		/// </remarks>
		public void Add(GridBlock item)
		{
			list.Add(item);
			// Lookup by offset uses binary search, so the list must stay sorted by DayOffset after
			// every add.
			Algorithms.SortInPlace(list, delegate(GridBlock a, GridBlock b) { return a.DayOffset.CompareTo(b.DayOffset); });
			//Здесь надо обновить словарь офсетов, иначе будут неправильно отображаться блоки.
			this.offsetCache.Clear();
		}

		public void Clear()
		{
			list.Clear();
			this.offsetCache.Clear();
		}

		public bool Contains(GridBlock item)
		{
			return list.Contains(item);
		}

		public void CopyTo(GridBlock[] array, int arrayIndex)
		{
			list.CopyTo(array, arrayIndex);
		}

		public int Count
		{
			get { return list.Count; }
		}

		public bool IsReadOnly
		{
			get { return false; }
		}

		public bool Remove(GridBlock item)
		{
			//Здесь надо обновить словарь офсетов, иначе будут неправильно отображаться блоки.
			this.offsetCache.Clear();
			return list.Remove(item);
		}

		public IEnumerator<GridBlock> GetEnumerator()
		{
			return list.GetEnumerator();
		}

		/// <summary>
		/// Reverse the order of the list.
		/// </summary>
		public IEnumerable<GridBlock> Reverse
		{
			get
			{
				for (int i = list.Count; --i >= 0; )
				{
					yield return list[i];
				}
			}
		}

		/// <summary>
		/// Возвращает блок, который соответствует заданному смещению до начала блоков. Метод использует кэш
		/// для быстрого поиска блока. Если такого блока не найдено, то возвращается null.
		/// </summary>
		/// <param name="ts">Смещение в список блоков, для которого нужно найти блок.</param>
		/// <returns>Искомый блок.</returns>
		public GridBlock this[TimeSpan ts]
		{
			get
			{
				//Создаем и заполняем блок, который нужно искать
				GridBlock block = new GridBlock(-1);
				block.Hour = ts.Hours;
				// The search key is built from hour and offset; only DayOffset is compared during
				// the search.
				block.Offset = (int)(ts - TimeSpan.FromHours(block.Hour)).TotalMilliseconds;

				int index;
				//Вынимаем индекс из кэша.
				if (!this.offsetCache.TryGetValue(ts, out index))
				{
					//Ищем по бинарному поиску нужный блок
					int c = Algorithms.BinarySearch<GridBlock>(list, block, delegate(GridBlock a, GridBlock b) { return a.DayOffset.CompareTo(b.DayOffset); }, out index);

					//Блок не найден
					if (c == 0)
					{
						//Если блок, который был найден по поиску - 0, то ставим флаг, что нужно добавить в цикле кэширования -1(оттуда вернется null).
						//Также существующий флаг подходит в случае, если мы получили отрицительный индекс в результат поиска.
						//NOTE: в методе BinarySearch в случае если вернет такое значение индекса, то это однозначно
						//говорит о то, что такого блока в списке не существует.
						if (index < 1)
						{
							index = -1;
						}
						else
						{
							index--;
							block = this.list[index];
							TimeSpan span = ts - block.DayOffset;

							if (span.Ticks < 0 || span >= TimeSpan.FromMilliseconds(block.Duration))
							{
								index = -1;
							}
						}
					}
					
					//Загоняем найденный блок в кэш.
					this.offsetCache[ts] = index;
				}

				if (index < 0)
					return null;

				return this.list[index];
			}
		}

		System.Collections.IEnumerator IEnumerable.GetEnumerator()
		{
			return list.GetEnumerator();
		}

		/// <summary>
		/// Находит блок в списке по объекту
		/// </summary>
		/// <param name="item">объект, который нужно найти</param>
		/// <returns>индекс в списке, либо -1, если не найден</returns>
		public int IndexOf(GridBlock item)
		{
			return list.IndexOf(item);
		}

		void IList<GridBlock>.Insert(int index, GridBlock item)
		{
			// Inserting at a chosen index would break the order by offset, so only Add is allowed.
			throw new NotSupportedException();
		}

		public void RemoveAt(int index)
		{
			list.RemoveAt(index);
			//Здесь надо обновить словарь офсетов, иначе будут неправильно отображаться блоки.
			this.offsetCache.Clear();
		}

		GridBlock IList<GridBlock>.this[int index]
		{
			get
			{
				return list[index];
			}
			set
			{
				// Replacing a block in place would leave the order and the cache unchecked, so it
				// is refused.
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Извлекает блок по индексу.
		/// </summary>
		/// <param name="index">Индекс необходимого блока.</param>
		public GridBlock this[int index]
		{
			get
			{
				return list[index];
			}
		}

		#endregion

		/// <summary>
		/// Увеличивает количество ссылок на список блоков.
		/// </summary>
		public void AddRef()
		{
			// A count that has fallen to zero is never raised again, so a disposed list cannot be
			// revived.
			if (refCount > 0)
			{
				refCount++;
			}
		}

		/// <summary>
		/// Уменьшает количество ссылок на список блоков.
		/// </summary>
		public void Dispose()
		{
			if (refCount > 0)
			{
				refCount--;
			}
		}

		/// <summary>
		/// The creator holds the first reference.
		/// </summary>
		private int refCount = 1;
	}
}
