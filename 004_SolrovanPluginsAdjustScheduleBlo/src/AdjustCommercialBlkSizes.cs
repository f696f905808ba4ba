/*
 * Reads the commercial blocks of a batch of secondary schedules for one date and keeps the largest
 * real size found at each block start time. It then edits the main schedule so that its commercial
 * blocks at matching times reach that size. Execute checks the configuration and resolves the
 * schedule folders on the calling thread, then runs GatherStats and ProcessMainSchedule in that
 * order on a background task, because the second reads the _commercialBlocks map the first builds.
 * Progress is split into 0.25 for gathering and 0.75 for processing. Every block edit goes through
 * PerformBlockOperation, which wraps it in BeginEdit/EndEdit and cancels the edit on failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Solrovan.Actions;
using Solrovan.AirSchedule;
using Solrovan.Sys;

namespace Solrovan.Plugins.AdjustScheduleBlockSizes
{
    /// <summary>
    /// This class uses batch of schedule files and a configuration of the process
    /// that should be executed on them. It should be run in a babkground task.
    /// </summary>
    internal class AdjustCommercialBlkSizes
    {
        /// <summary>
        /// Event source passed with every DebugLog entry written by DbgLog.
        /// </summary>
        private const string _logID = "AdjustCommercialBlkSizes";
        #region Init Params
        private ScheduleBatch _batch;
        private DateTime _schDate;
        private ProgressCallbackProxy _prog;
        #endregion
        // Secondary schedule folders from batch
        private List<IScheduleFolder> _batchSchFolders;
        // Main schedule folder from processing setup in batch
        private IScheduleFolder _mainSchFolder;
        // Max commercial block sizes across batch schedules
        // Mapping: block time -> block size
        private Dictionary<int, int> _commercialBlocks;
        #region Public Member Variables
        public DateTime ScheduleDate
        {
            get { return _schDate; }
        }

        public ScheduleBatch Batch
        {
            get { return _batch; }
        }

        internal ProgressCallbackProxy TaskProgress
        {
            get { return _prog; }
        }
        #endregion
        #region CTORs
        public AdjustCommercialBlkSizes(ScheduleBatch batch, DateTime sch_date, IProgressCallback ipc)
        {
            _batch = batch;
            _schDate = sch_date;
            // The proxy carries the From/To/Position range and the cancel check used by every
            // processing step.
            _prog = new ProgressCallbackProxy(ipc);
            // For example, a batch named "Morning" gives the title "Morning [date]", with the date
            // in the short format of the current culture.
            _prog.Title = _batch.Name + String.Format(" [{0}]", sch_date.ToShortDateString());
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// Execute the batch processing on the schedule from the Batch for the SchedDate.
        /// </summary>
        /// <returns>Background task handling the algorithm. If some error occurs in the background, the exception is
        /// stored in the returned task.</returns>
        public Task Execute()
        {
            // Execute returns null instead of a Task here and on the two cancellation checks
            // below, so callers must handle a null result.
            if (!_batch.ProcSetup.IncreaseCommBlkWithPauses && !_batch.ProcSetup.ModifyBlockPlanSizes)
            {
                DbgLog("Processing issue", "Processing config does not allow either of the block adjusting methods, will not do anything", EVT_LOG_TYPE.EVTLOG_WARNING);
                return null;
            }
            DbgLog("Processing", "Begin execution", EVT_LOG_TYPE.EVTLOG_NONE);
            // The whole run maps onto 0..1: stats gathering adds 0.25 and main schedule processing
            // adds 0.75.
            _prog.From = 0;
            _prog.To = 1.0;
            _prog.Position = 0;
            if (_prog.IsCancelled())
            {
                return null;
            }
            // This runs before the task starts, so an exception for a missing schedule name is
            // thrown straight from Execute and is not stored in the task.
            GatherScheduleFolders();
            if (_prog.IsCancelled())
            {
                return null;
            }
            return Task.Factory.StartNew(() =>
            {
                // Must finish before ProcessMainSchedule, which looks up its target sizes in the
                // map built here.
                GatherStats();
                if (_prog.IsCancelled())
                {
                    return;
                }
                ProcessMainSchedule();
                // Forces the bar to the end even when the main schedule processing returned early
                // on cancellation.
                _prog.Position = _prog.To;
                DbgLog("Processing", "End execution", EVT_LOG_TYPE.EVTLOG_NONE);
            });
        }
        #endregion
        #region Private Methods

        #region Logger
        /// <summary>
        /// Adds event to Solrovan debug log with pre-set event source.
        /// </summary>
        private void DbgLog(string subject, string comment, EVT_LOG_TYPE type)
        {
            DebugLog.DoDbgLog(_logID, subject, comment, type);
        }
        #endregion

        #region Processing
        /// <summary>
        /// Collects schedule folders from Processing setup.
        /// </summary>
        private void GatherScheduleFolders()
        {
            _prog.Text = "Initializing";
            // we need to resolve names from settings into the folders
            _batchSchFolders = new List<IScheduleFolder>();
            // Each name is matched exactly against the first folder with that name. Any unresolved
            // name throws and stops the run before any schedule is opened.
            foreach (string sch_name in _batch.Schedules)
            {
                IScheduleFolder folder = ScheduleManager
                    .GetScheduleFolders(true)
                    .FirstOrDefault(x => x.Name == sch_name);
                if (folder == null)
                {
                    throw new DigiException(String.Format("Cannot find batch schedule with name='{0}'", sch_name));
                }
                _batchSchFolders.Add(folder);
            }
            _mainSchFolder = ScheduleManager
                .GetScheduleFolders(true)
                .FirstOrDefault(x => x.Name == _batch.ProcSetup.MainSchedule);
            if (_mainSchFolder == null)
            {
                throw new DigiException(String.Format("Cannot find main schedule with name='{0}''", _batch.ProcSetup.MainSchedule));
            }
        }
        /// <summary>
        /// Looks into the schedule and updates _commercialBlocks if it contains commercial block
        /// that have larger duration.
        /// </summary>
        private void GatherStatsFromSchedule(ISchedule sch)
        {
            // Only COMMERCIAL blocks count, and they are keyed by start time.
            List<IScheduleBlock> comm_blocks = sch.Blocks.Cast<IScheduleBlock>().Where(x => x.Type == ScheduleBlockTypes.COMMERCIAL).ToList();
            int block_size;
            foreach (IScheduleBlock comm_block in comm_blocks)
            {
                // Keeps the larger size per start time across all schedules. For example, blocks
                // at time 3600 with real sizes 120 and 180 leave 180 in the map.
                if (_commercialBlocks.TryGetValue(comm_block.Time, out block_size))
                {
                    _commercialBlocks[comm_block.Time] = Math.Max(block_size, comm_block.RealSize);
                }
                else
                {
                    _commercialBlocks.Add(comm_block.Time, comm_block.RealSize);
                }
            }
        }
        /// <summary>
        /// Opens exclusive copy of schedule and gathers data needed to do the processing.
        /// </summary>
        private void GatherStats()
        {
            _prog.Text = "Analysing batch schedules";
            // Rebuilt on each run, so stats from an earlier execution never carry over.
            _commercialBlocks = new Dictionary<int, int>();
            // With no batch schedules the map stays empty, but progress still moves by 0.25 so the
            // main schedule phase starts at the same offset.
            if (_batchSchFolders.Count == 0)
            {
                _prog.Position = _prog.Position + 0.25;
                return;
            }
            // For example, 4 batch schedules advance progress by 0.0625 each.
            double delta_pos = 0.25 / _batchSchFolders.Count;
            double start_pos = _prog.Position;
            foreach (IScheduleFolder folder in _batchSchFolders)
            {
                // The time-of-day part is dropped from the date. The exclusive copy is disposed as
                // soon as its blocks have been read.
                using (ISchedule sch = folder.OpenScheduleExclusive(_schDate.Date))
                {
                    if (sch == null)
                    {
                        throw new DigiException(String.Format("Cannot open exlusive schedule copy: name='{0}', path='{1}', date={2}",
                            folder.Name, folder.Path, _schDate.Date));
                    }
                    GatherStatsFromSchedule(sch);
                }
                _prog.Position = _prog.Position + delta_pos;
                if (_prog.IsCancelled())
                {
                    return;
                }
            }
            // Sets the end of this phase from the starting point, so repeated fractional additions
            // cannot drift.
            _prog.Position = start_pos + 0.25;
        }
        /// <summary>
        /// The meaning of the int argument depends on the operation: it is the target size for
        /// AdjustCommercialBlock and the start-time shift for AdjustFollowUpBlock.
        /// </summary>
        private delegate void BlockOperation(IScheduleBlock block, IScheduleBlockEditable block_ed, int block_size_param);
        /// <summary>
        /// Runs an operation inside an edit session on one block. Non-editable blocks and failed
        /// BeginEdit calls throw before the operation runs.
        /// </summary>
        private void PerformBlockOperation(IScheduleBlock block, FileEditInfo edit_info, int block_size_param, BlockOperation op)
        {
            IScheduleBlockEditable block_ed = block as IScheduleBlockEditable;
            if (block_ed == null)
            {
                throw new DigiException(String.Format("Block with name:{0} and type:{1} can`t be editable", block.FileName, block.Type));
            }
            if (!block_ed.BeginEdit(edit_info))
            {
                throw new DigiException(String.Format("Begin edit failed for block with name:{0} and type:{1}", block.FileName, block.Type));
            }
            try
            {
                op(block, block_ed, block_size_param);
                block_ed.EndEdit();
            }
            catch (Exception ex)
            {
                // CancelEdit is called only while the block is still in edit mode, for example
                // when the operation threw before EndEdit. The original exception is kept as the
                // inner exception.
                if (block_ed.IsEdit())
                {
                    block_ed.CancelEdit();
                }
                throw new DigiException(String.Format("Modify block failed for block with name:{0} and type:{1}", block.FileName, block.Type), ex);
            }
        }
        /// <summary>
        /// size_diff compares against the real size. For example, a target of 180 and a real size
        /// of 150 inserts a 30-unit pause as the first element. The planned Size is set to the
        /// target whenever plan-size modification is enabled, even if that makes it smaller.
        /// </summary>
        private void AdjustCommercialBlock(IScheduleBlock block, IScheduleBlockEditable block_ed, int target_size)
        {
            int size_diff = target_size - block.RealSize;
            if (_batch.ProcSetup.IncreaseCommBlkWithPauses && size_diff > 0)
            {
                IMediaElem pause_elem = SolrovanEnvironment.MdbEngineImpl.CreateNewMediaElem();
                pause_elem.Name = "PAUSE (Adjust commercial block size)";
                pause_elem.PhonoType = PhonoTypes.PHONO_PAUSE;
                pause_elem.PlanSize = size_diff;
                block_ed.InsertElement(pause_elem, 0, 0);
            }
            if (_batch.ProcSetup.ModifyBlockPlanSizes)
            {
                block.Size = target_size;
            }
        }
        /// <summary>
        /// Moves the start time and changes the size by the same amount, so Time+Size stays fixed.
        /// For example, a block at 3780 with size 600 and a shift of -20 becomes 3800 with size
        /// 580, still ending at 4380.
        /// </summary>
        private void AdjustFollowUpBlock(IScheduleBlock block, IScheduleBlockEditable block_ed, int size_diff)
        {
            block.Time = block.Time - size_diff;
            block.Size = block.Size + size_diff;
        }
        private void ProcessSingleBlock(IScheduleBlock block, IScheduleBlock next_block, int target_size)
        {
            // The end time is taken before editing, so the code can tell whether the next block
            // was attached to the old end.
            int orig_end_time = block.Time + block.Size;
            FileEditInfo ei = new FileEditInfo();
            ei.Operation = _batch.ProcSetup.Desc;
            ei.Reason = "System";
            ei.Comment = "Add pause item to increase block's real duration";
            PerformBlockOperation(block, ei, target_size, AdjustCommercialBlock);
            if (next_block != null
                && _batch.ProcSetup.ModifyBlockPlanSizes)
            {
                bool blocks_connected = orig_end_time == next_block.Time;
                orig_end_time = block.Time + block.Size;
                // Gap between the new commercial end and the next block's start. A negative value
                // means the commercial block now overlaps the next one.
                int size_diff = next_block.Time - orig_end_time;
                // A block that was attached follows the commercial end in both directions. A
                // detached block is moved only when it would be overlapped.
                if (blocks_connected || size_diff < 0)
                {
                    ei = new FileEditInfo();
                    ei.Operation = _batch.ProcSetup.Desc;
                    ei.Reason = "System";
                    ei.Comment = "Adjust block's start time and plan size, keeping end time the same";
                    PerformBlockOperation(next_block, ei, size_diff, AdjustFollowUpBlock);
                }
            }
        }
        private void ProcessMainSchedule()
        {
            using (ISchedule sch = _mainSchFolder.OpenScheduleExclusive(_schDate))
            {
                if (sch == null)
                {
                    throw new DigiException(String.Format("Cannot open exlusive schedule copy: name='{0}', path='{1}', date={2}",
                        _mainSchFolder.Name, _mainSchFolder.Path, _schDate.Date));
                }
                _prog.Text = "Processing main schedule";
                // A linked list gives each node access to its successor, which is the candidate
                // follow-up block.
                LinkedList<IScheduleBlock> blocks = new LinkedList<IScheduleBlock>(sch.Blocks.Cast<IScheduleBlock>());
                if (!blocks.Any())
                {
                    _prog.Position = _prog.Position + 0.75;
                    return;
                }
                // Each block, commercial or not, takes an equal share of the 0.75 range.
                double delta_pos = 0.75 / blocks.Count;
                double start_pos = _prog.Position;
                int csize;
                for (LinkedListNode<IScheduleBlock> node = blocks.First; node != null; node = node.Next)
                {
                    IScheduleBlock b = node.Value;
                    if (b.Type == ScheduleBlockTypes.COMMERCIAL)
                    {
                        // Only commercial blocks whose start time also appeared in the batch
                        // schedules are changed. Others keep their size.
                        if (_commercialBlocks.TryGetValue(b.Time, out csize))
                        {
                            // A following block is passed only when it is non-commercial, so
                            // back-to-back commercial blocks are sized independently without being
                            // shifted.
                            ProcessSingleBlock(b, (node.Next != null
                                && node.Next.Value.Type != ScheduleBlockTypes.COMMERCIAL) ? node.Next.Value : null, csize);
                        }
                        // Cancellation is checked only after commercial blocks. Edits already made
                        // before cancelling stay in place.
                        if (_prog.IsCancelled())
                        {
                            return;
                        }
                    }
                    _prog.Position = _prog.Position + delta_pos;
                }
                // Sets the end of this phase from the starting point, so rounding in the per-block
                // steps cannot drift.
                _prog.Position = start_pos + 0.75;
            }
        }
        #endregion

        #endregion

    }

}
