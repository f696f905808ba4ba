// Stands in for the host application's air-schedule service: schedule folders from the settings,
// one XML file per date (yyyy-MM-dd.xml) holding the day's blocks and their elements.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Solrovan;
using Solrovan.AirSchedule;
using Solrovan.Sys;

namespace SolrovanHost
{
    public class HostScheduleManager : IScheduleManager
    {
        private readonly List<ScheduleFolder> _folders = new List<ScheduleFolder>();
        private readonly string _default;

        /// <summary>
        /// folders: "Name=path;Name=path", paths relative to the data folder.
        /// </summary>
        public HostScheduleManager(string folders, string default_folder, string data_folder)
        {
            foreach (string item in folders.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] kv = item.Split(new[] { '=' }, 2);
                string name = kv[0].Trim();
                string path = HostSettings.FullPath(data_folder, kv.Length > 1 ? kv[1].Trim() : name);
                Directory.CreateDirectory(path);
                _folders.Add(new ScheduleFolder(name, path));
            }
            _default = default_folder;
        }

        public IScheduleFolder[] GetScheduleFolders(bool only_user_available)
        {
            return _folders.ToArray();
        }

        public IScheduleFolder GetDefaultSchedule()
        {
            return _folders.FirstOrDefault(f => f.Name == _default) ?? _folders.FirstOrDefault();
        }

        /// <summary>
        /// Found by name or by path.
        /// </summary>
        public IScheduleFolder GetScheduleFolder(string schedule_folder)
        {
            return _folders.FirstOrDefault(f => f.Name == schedule_folder)
                ?? _folders.FirstOrDefault(f => String.Equals(f.Path, Path.GetFullPath(schedule_folder), StringComparison.OrdinalIgnoreCase));
        }
    }

    public class ScheduleFolder : IScheduleFolder
    {
        private readonly HashSet<string> _exclusive = new HashSet<string>();

        public ScheduleFolder(string name, string path)
        {
            Name = name;
            Path = path;
        }

        public string Name { get; }
        public string Path { get; }

        public string FileFor(DateTime date)
        {
            return System.IO.Path.Combine(Path, date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + ".xml");
        }

        public ISchedule OpenSchedule(DateTime date)
        {
            return new Schedule(FileFor(date), date.Date, true, null);
        }

        /// <summary>
        /// Null while another exclusive copy of that day is open.
        /// </summary>
        public ISchedule OpenScheduleExclusive(DateTime date)
        {
            string file = FileFor(date);
            lock (_exclusive)
            {
                if (!_exclusive.Add(file)) return null;
            }
            try
            {
                return new Schedule(file, date.Date, false, () => { lock (_exclusive) _exclusive.Remove(file); });
            }
            catch
            {
                lock (_exclusive) _exclusive.Remove(file);
                throw;
            }
        }
    }

    public class Schedule : ISchedule
    {
        private readonly string _file;
        private Action _onDispose;
        internal readonly List<ScheduleBlock> BlockList = new List<ScheduleBlock>();

        public Schedule(string file, DateTime date, bool read_only, Action on_dispose)
        {
            _file = file;
            Date = date;
            ReadOnly = read_only;
            _onDispose = on_dispose;
            if (File.Exists(file))
                foreach (XElement b in XDocument.Load(file).Root.Elements("block"))
                    BlockList.Add(ScheduleBlock.FromXml(this, b));
        }

        public DateTime Date { get; }
        public bool ReadOnly { get; }
        public IEnumerable Blocks { get { return BlockList.OrderBy(b => b.Time).ToList(); } }

        internal uint NextElementId()
        {
            return BlockList.SelectMany(b => b.ElementList).Select(e => e.Id).DefaultIfEmpty(0u).Max() + 1;
        }

        public void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_file));
            new XDocument(new XElement("schedule", new XAttribute("date", Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)),
                BlockList.OrderBy(b => b.Time).Select(b => b.ToXml()))).Save(_file);
        }

        public void SaveTo(IValueContainer dst, ISerializeOptions options)
        {
            var opt = options as ScheduleSerializeOptions ?? new ScheduleSerializeOptions();
            int i = 0;
            foreach (ScheduleBlock b in Blocks)
            {
                IValueContainer n = dst.CreateNode("Block" + i++);
                n.SetValue("Type", b.Type);
                n.SetValue("Time", b.Time);
                n.SetValue("Size", b.Size);
                n.SetValue("RealSize", b.RealSize);
                n.SetValue("Name", b.Name);
                if (opt.BlkSaveFileName) n.SetValue("FileName", b.FileName);
                if (!opt.SaveChildren) continue;
                int j = 0;
                foreach (ScheduleElement e in b.ElementList)
                {
                    IValueContainer en = n.CreateNode("Element" + j++);
                    if (opt.PElemSaveID) en.SetValue("Id", e.Id);
                    en.SetValue("Name", e.Name);
                    en.SetValue("PlanSize", e.PlanSize);
                    en.SetValue("PhonoType", (int)e.PhonoType);
                    en.SetValue("DbId", e.DbId);
                }
            }
        }

        /// <summary>
        /// Puts the blocks back in time order after their times were changed.
        /// </summary>
        public void UpdateTimeValues(bool ignore_wrong_state)
        {
            BlockList.Sort((a, b) => a.Time.CompareTo(b.Time));
        }

        public void Dispose()
        {
            _onDispose?.Invoke();
            _onDispose = null;
        }
    }

    /// <summary>
    /// An element of a schedule block: a media element with its id in the schedule.
    /// </summary>
    public class ScheduleElement : MediaElem
    {
        public uint Id { get; set; }
    }

    public class ScheduleBlock : IScheduleBlock, IScheduleBlockEditable
    {
        private readonly Schedule _schedule;
        private int _realSize;
        private XElement _beforeEdit;
        internal List<ScheduleElement> ElementList = new List<ScheduleElement>();

        public ScheduleBlock(Schedule schedule)
        {
            _schedule = schedule;
        }

        public int Type { get; set; }
        public int Time { get; set; }
        public int Size { get; set; }
        public string Name { get; set; }
        public string FileName { get; set; }

        /// <summary>
        /// The sum of the element sizes; a block stored without elements keeps its stored real size.
        /// </summary>
        public int RealSize
        {
            get { return ElementList.Count > 0 ? ElementList.Sum(e => e.PlanSize) : _realSize; }
        }

        public IEnumerable Elements { get { return ElementList.ToList(); } }

        public bool BeginEdit(FileEditInfo edit_info)
        {
            if (_schedule.ReadOnly || IsEdit()) return false;
            _beforeEdit = ToXml();
            if (edit_info != null)
                DebugLog.DoDbgLog("SCHEDULE", "Edit " + Name + ": " + edit_info.Operation, edit_info.Reason + ": " + edit_info.Comment, EVT_LOG_TYPE.DBG_LOG);
            return true;
        }

        /// <summary>
        /// Ends the edit and writes the schedule file back.
        /// </summary>
        public void EndEdit()
        {
            if (!IsEdit()) return;
            _beforeEdit = null;
            _schedule.Save();
        }

        public void CancelEdit()
        {
            if (!IsEdit()) return;
            Load(_beforeEdit);
            _beforeEdit = null;
        }

        public bool IsEdit()
        {
            return _beforeEdit != null;
        }

        public void InsertElement(IMediaElem elem, uint before_elem_id, uint in_block_id)
        {
            var e = new ScheduleElement { Id = _schedule.NextElementId() };
            e.CopyFrom(elem);
            int at = before_elem_id == 0 ? 0 : ElementList.FindIndex(x => x.Id == before_elem_id);
            ElementList.Insert(at < 0 ? ElementList.Count : at, e);
        }

        public void RemoveElement(uint mediaElemId)
        {
            ElementList.RemoveAll(e => e.Id == mediaElemId);
        }

        internal static ScheduleBlock FromXml(Schedule schedule, XElement x)
        {
            var b = new ScheduleBlock(schedule);
            b.Load(x);
            return b;
        }

        private void Load(XElement x)
        {
            Type = (int?)x.Attribute("type") ?? 0;
            Time = (int?)x.Attribute("time") ?? 0;
            Size = (int?)x.Attribute("size") ?? 0;
            _realSize = (int?)x.Attribute("realsize") ?? 0;
            Name = (string)x.Attribute("name") ?? "";
            FileName = (string)x.Attribute("file") ?? "";
            ElementList = x.Elements("element").Select(e => new ScheduleElement
            {
                Id = (uint?)e.Attribute("id") ?? 0,
                DbId = (uint?)e.Attribute("dbid") ?? 0,
                Type = (MediaType)Enum.Parse(typeof(MediaType), (string)e.Attribute("type") ?? "mtUnknown"),
                PhonoType = (PhonoTypes)Enum.Parse(typeof(PhonoTypes), (string)e.Attribute("phono") ?? "PHONO_FILE"),
                Name = (string)e.Attribute("name") ?? "",
                FileName = (string)e.Attribute("file") ?? "",
                IdNumber = (string)e.Attribute("idnumber") ?? "",
                Comment = (string)e.Attribute("comment") ?? "",
                PlanSize = (int?)e.Attribute("plansize") ?? 0,
            }).ToList();
        }

        internal XElement ToXml()
        {
            return new XElement("block",
                new XAttribute("type", Type), new XAttribute("time", Time), new XAttribute("size", Size),
                new XAttribute("realsize", RealSize), new XAttribute("name", Name ?? ""), new XAttribute("file", FileName ?? ""),
                ElementList.Select(e => new XElement("element",
                    new XAttribute("id", e.Id), new XAttribute("dbid", e.DbId), new XAttribute("type", e.Type),
                    new XAttribute("phono", e.PhonoType), new XAttribute("name", e.Name ?? ""), new XAttribute("file", e.FileName ?? ""),
                    new XAttribute("idnumber", e.IdNumber ?? ""), new XAttribute("comment", e.Comment ?? ""),
                    new XAttribute("plansize", e.PlanSize))));
        }
    }
}
