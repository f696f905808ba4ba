/*
 * Scheduling contracts. A scheduler returns timed items, each with an axis name, for a time range,
 * with an optional prehistory flag. It is later handed the items that happened, grouped by string
 * key. A chronos is passed to it through OnInclude and can refresh it. IDigiChronos adds
 * schedulers and removes or refreshes them by id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Solrovan.AirSchedule;
using Solrovan.Plugins;
namespace Solrovan.Sys
{
    public interface ImScheduled
    {
        DateTime Time { get; }
        string Axis { get; }
    }

    public interface ImScheduler
    {
        List<ImScheduled> GetItems(DateTime from, DateTime to, bool prehistory);
        void Happend(Dictionary<string, List<ImScheduled>> happend);
        string SchedulerId { get; }

        void OnInclude(ImChronos chronos);
        void OnExclude();
    }

    public interface ImChronos
    {
        void Refresh(ImScheduler scheduler);
    }

    public interface ImTextSource
    {
        string GetText(string filed_name);
    }

    public interface IDigiChronos
    {
        void AddScheduler(ImScheduler scheduler);
        void RemoveScheduler(string id);
        void RefreshScheduler(string id);
    }
}
