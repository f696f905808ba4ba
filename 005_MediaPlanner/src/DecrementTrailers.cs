/*
 * Tracks the date span covered by a media plan's trailers and hands out that plan's grid blocks
 * day by day. On construction it subscribes to the view's trailer-added and changes-saved events
 * and reads the first and last plan dates from the grid. Adding a trailer widens the tracked span.
 * Saving writes back every block in the modified set. Block lists fetched by GetBlocks are kept
 * until Dispose releases them.
 */
using System;
using System.Collections.Generic;
using MediaPlanner.ObjectModel;
using storm.controls.planningGrid;
using MediaPlanner.Collections;
using Wintellect.PowerCollections;

namespace MediaPlanner
{
    /// <summary>
    /// Предоставляет возможноть сокращения трейлеров внутри плана
    /// </summary>
    public class DecrementTrailers : IDisposable
    {
        /// <summary>
        /// Date span of the plan. Either end may be null when the grid reports no date for the
        /// plan.
        /// </summary>
        MediaGridView mediaGridView;
        DateTime? beginDate;
        DateTime? endDate;

        MediaGrid MediaGrid { get { return mediaGridView.MediaGrid; } }

        /// <summary>
        /// Создает объект для сокращения трейлеров
        /// </summary>
        /// <param name="view">Экземпляр MediaGridView, с которым работает панель сокращения трейлеров</param>
        public DecrementTrailers(MediaGridView view)
        {
            if (view == null)
            {
                throw new ArgumentNullException();
            }

            mediaGridView = view;
            mediaGridView.TrailerAdded += new MediaBlockEventHandler(mediaGridView_TrailerAdded);
            mediaGridView.ChangesSaved += new EventHandler(mediaGridView_ChangesSaved);

            // Both ends are read once here and afterwards only widened by added trailers.
            beginDate = mediaGridView.MediaGrid.GetFirstDate(mediaGridView.MediaPlan.Id);
            endDate = mediaGridView.MediaGrid.GetLastDate(mediaGridView.MediaPlan.Id);
        }

        void mediaGridView_ChangesSaved(object sender, EventArgs e)
        {
            foreach (var block in modifiedBlocks)
                this.MediaGrid.SaveBlock(mediaGridView.MediaPlan.Id, block);
        }

        void mediaGridView_TrailerAdded(object sender, MediaBlockEventArgs e)
        {
            var block = mediaGridView.GetBlock(e.Column, e.Row);
            if (block == null)
                return;

            // If either end is still unknown, the span collapses to the new block's day alone.
            if (!beginDate.HasValue || !endDate.HasValue)
            {
                beginDate = endDate = block.Date.Date;
                return;
            }

            // Widens the span outward only. With a span of day 3 to day 10, a trailer on day 1
            // makes the begin day 1 and leaves the end at day 10.
            if (beginDate.Value.Date > block.Date.Date)
            {
                beginDate = block.Date.Date;
            }
            if (endDate.Value.Date < block.Date.Date)
            {
                endDate = block.Date.Date;
            }
        }

        /// <summary>
        /// Возвращает блоки за указанный промежуток времени
        /// </summary>
        /// <param name="fromDate">Дата начала временного промежутка</param>
        /// <param name="toDate">Дата окончания временного промежутка</param>
        /// <returns>Перечислитель блоков, отсортированных по дате</returns>
        public IEnumerable<GridBlock> GetBlocks(DateTime fromDate, DateTime toDate)
        {
            // The iterator is lazy, so a day's list is fetched and queued for disposal only when
            // enumeration reaches that day. Blocks come out grouped by day, in date order.
            foreach (var date in Utils.EachDay(fromDate, toDate))
            {
                GridBlockList list = MediaGrid[date];
                disposeList.AddLast(list);

                foreach (var block in list)
                {
                    yield return block;
                }
            }

        }

        /// <summary>
        /// Обновляет представление медиаплана
        /// </summary>
        public void DecrementTrailerNumber(int number)
        {
            mediaGridView.RefreshAll();
        }

        LinkedList<GridBlockList> disposeList = new LinkedList<GridBlockList>();
        /// <summary>
        /// Each block in this set is saved to the plan by the changes-saved handler.
        /// </summary>
        Wintellect.PowerCollections.Set<GridBlock> modifiedBlocks = new Set<GridBlock>();

        #region IDisposable Members

        /// <summary>
        /// Обеспечивает освоюождение ресурсов
        /// </summary>
        public void Dispose()
        {
            // Every list handed out by GetBlocks is cast to IDisposable and disposed here.
            foreach (var item in disposeList)
            {
                ((IDisposable)item).Dispose();
            }
        }

        #endregion
    }
}
