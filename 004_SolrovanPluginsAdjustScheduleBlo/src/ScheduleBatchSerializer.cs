/*
 * Converts a ScheduleBatch to and from a value-container tree: the name as a value, the schedule
 * names as values under a Schedules node, and the processing options under a Processing node. A
 * null member on save writes no node, and a missing node on load gives a null member, so null
 * Schedules or ProcSetup round-trip as null.
 */
using System.Collections.Generic;
using D3API.Common.ValueContainer;

namespace Solrovan.Plugins.AdjustScheduleBlockSizes
{
    /// <summary>
    /// Batch xml serializer
    /// </summary>
    public static class ScheduleBatchSerializer
    {
        public static ScheduleBatch LoadBatch(IValueContainer vc_batch)
        {
            ScheduleBatch bt = new ScheduleBatch();
            // A missing Name value leaves the name null.
            bt.Name = VCLoader.Load<string>(vc_batch, "Name", null);
            IValueContainer vc = vc_batch.FindNode("Schedules");
            if (vc != null)
            {
                bt.Schedules = new List<string>();
                // Keys are ignored; names are taken in the order the container yields its values.
                foreach (var val in vc.Values)
                {
                    bt.Schedules.Add(val.Value.ToString());
                }
            }
            IValueContainer vc_proc = vc_batch.FindNode("Processing");
            if (vc_proc != null)
            {
                bt.ProcSetup = new ProcessingSetup();
                // Absent options fall back to an empty main schedule and both methods off.
                bt.ProcSetup.MainSchedule = VCLoader.Load(vc_proc, "MainSchedule", "");
                bt.ProcSetup.IncreaseCommBlkWithPauses = VCLoader.Load(vc_proc, "IncreaseCommBlkWithPauses", false);
                bt.ProcSetup.ModifyBlockPlanSizes = VCLoader.Load(vc_proc, "ModifyBlockPlanSizes", false);
            }
            return bt;
        }

        public static void SaveBatch(ScheduleBatch batch, IValueContainer vc_batch)
        {
            vc_batch.SetValue("Name", batch.Name);

            // No Schedules node is written for a null list, which LoadBatch reads back as null.
            IValueContainer vc = batch.Schedules != null ? vc_batch.CreateNode("Schedules", null) : null;
            if (vc != null)
            {
                int count = 0;
                foreach (var val in batch.Schedules)
                {
                    // Keys are numbered from zero, e.g. ["A","B"] gives sch0=A and sch1=B.
                    vc.SetValue("sch" + count++, val);
                }
            }
            IValueContainer vc_proc = batch.ProcSetup != null ? vc_batch.CreateNode("Processing", null) : null;
            if (vc_proc != null)
            {
                // UID is written, but LoadBatch does not read it back.
                vc_proc.SetValue("UID", batch.ProcSetup.UID);
                vc_proc.SetValue("MainSchedule", batch.ProcSetup.MainSchedule);
                vc_proc.SetValue("IncreaseCommBlkWithPauses", batch.ProcSetup.IncreaseCommBlkWithPauses);
                vc_proc.SetValue("ModifyBlockPlanSizes", batch.ProcSetup.ModifyBlockPlanSizes);
            }
        }
    }
}
