// Stands in for the host application's engine services (configuration, administration, media
// database, e-mail): plain stand-ins driven by Host.exe.config. The licence check always refuses.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Solrovan;
using Solrovan.AirSchedule;
using Solrovan.Email;
using Solrovan.Sys;

namespace SolrovanHost
{
    public class HostConfiguration : IConfiguration, ISpfConfiguration
    {
        private readonly HostEnvironment _env;
        private readonly int _culture;
        private SettingsFile _shared;

        public HostConfiguration(HostEnvironment env, int culture)
        {
            _env = env;
            _culture = culture;
        }

        public int GetCurrentCulture() { return _culture; }

        /// <summary>
        /// The stand-in holds no licences: every check refuses.
        /// </summary>
        public int CheckLicense(string license) { return 0; }

        public string GetCurrentRootPath() { return _env.DataFolder; }
        public string GetExeName() { return typeof(HostConfiguration).Assembly.Location; }
        public string GetDumpsPath() { return SubFolder("dumps"); }
        public string GetLogsPath() { return SubFolder("logs"); }
        public string GetSystemPath() { return SubFolder("system"); }
        /// <summary>
        /// The version line, then the licence line (this stand-in holds no licence).
        /// </summary>
        public string GetAppInfo() { return "Solrovan host stand-in " + typeof(HostConfiguration).Assembly.GetName().Version + "\nLicence: none"; }

        private string SubFolder(string name)
        {
            return Directory.CreateDirectory(Path.Combine(_env.DataFolder, name)).FullName;
        }

        public void SavePrivateParameters()
        {
            _env.SaveSettings();
        }

        public IValueContainer GetSettingsNode(Type type, string instance_id)
        {
            return _env.OpenSettingsFile(Path.Combine(_env.SettingsFolder, "instances", type.FullName + "." + instance_id + ".xml"));
        }

        public ISpfConfiguration GetSharedSettings() { return this; }

        /// <summary>
        /// The suite's shared settings; the SMTP node is filled from the host's settings.
        /// </summary>
        IValueContainer ISpfConfiguration.GetSharedSettings()
        {
            lock (this)
            {
                if (_shared == null)
                {
                    _shared = _env.OpenSettingsFile(Path.Combine(_env.SettingsFolder, "shared.xml"));
                    SmtpParams p = _env.EmailSender.ServerParams;
                    IValueContainer n = _shared.CreateNode("SMTP_SERVER_PARAMS");
                    n.SetValue("SmtpServerAddress", p.Host);
                    n.SetValue("SmtpServerPort", (int)p.Port);
                    n.SetValue("EnableSSL", p.EnableSSL);
                    n.SetValue("MailFrom", p.MailAddressFrom);
                    n.SetValue("MailAuthLogin", p.MailAuthLogin);
                    n.SetValue("MailAuthPassword", p.MailAuthPassword);
                }
                return _shared;
            }
        }

        /// <summary>
        /// Ids count the schedule folders from 1.
        /// </summary>
        public IScheduleInfo GetScheduleInfoById(uint id)
        {
            IScheduleFolder[] folders = _env.ScheduleManager.GetScheduleFolders(false);
            return id >= 1 && id <= folders.Length ? folders[id - 1] : null;
        }

        public IValueContainerXmlSerialize CreateValueContainer(string root_name)
        {
            return new SettingsNode(root_name);
        }
    }

    public class HostUser : IUser
    {
        public string Login { get; set; }
        public string FullName { get; set; }
        public string Description { get; set; }
        public int DbId { get; set; }
        public bool Disabled { get; set; }
    }

    public class HostAdministration : IAdministration
    {
        private readonly HashSet<RIGHTS> _rights = new HashSet<RIGHTS>();
        private readonly string _password;

        /// <summary>
        /// rights: names of RIGHTS members, separated by commas.
        /// </summary>
        public HostAdministration(HostUser user, string password, string rights)
        {
            CurrentUser = user;
            _password = password ?? "";
            foreach (string r in rights.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (Enum.TryParse(r.Trim(), out RIGHTS right)) _rights.Add(right);
                else DebugLog.DoDbgLog("ADMIN", "Unknown right in settings", r, EVT_LOG_TYPE.EVT_WRN);
            }
        }

        public bool TurnedOn { get { return true; } }
        public IUser CurrentUser { get; }
        public bool WindowsAuthentication { get { return false; } }

        public bool Logon(string user_nname, string password)
        {
            return user_nname == CurrentUser.Login && (password ?? "") == _password;
        }

        public bool CheckPermission(RIGHTS operationCode, string resource_id, string resource_type)
        {
            return _rights.Contains(operationCode);
        }

        public bool CheckDbPermission(RIGHTS operationCode, IMediaElem target_elem)
        {
            return _rights.Contains(operationCode);
        }
    }

    /// <summary>
    /// A plain media element.
    /// </summary>
    public class MediaElem : IMediaElem
    {
        public MediaType Type { get; set; }
        public uint DbId { get; set; }
        public string Name { get; set; }
        public string Comment { get; set; }
        public string FileName { get; set; }
        public string IdNumber { get; set; }
        public uint SamplingFrequency { get; set; }
        public PhonoTypes PhonoType { get; set; }
        public int PlanSize { get; set; }
        public List<AttributeValue> Category { get; set; } = new List<AttributeValue>();
        public List<AttributeValue> Artist { get; set; } = new List<AttributeValue>();
        public List<AttributeValue> Author { get; set; } = new List<AttributeValue>();

        public void CopyFrom(IMediaElem src)
        {
            Type = src.Type; DbId = src.DbId; Name = src.Name; Comment = src.Comment; FileName = src.FileName;
            IdNumber = src.IdNumber; SamplingFrequency = src.SamplingFrequency; PhonoType = src.PhonoType; PlanSize = src.PlanSize;
            Category = src.Category?.ToList() ?? new List<AttributeValue>();
            Artist = src.Artist?.ToList() ?? new List<AttributeValue>();
            Author = src.Author?.ToList() ?? new List<AttributeValue>();
        }
    }

    /// <summary>
    /// The media database stand-in: connection strings from the settings and the elements inserted
    /// in this run. There is no media device, so play and edit calls say so.
    /// </summary>
    public class HostMdbEngine : IMdbEngine
    {
        private readonly string _mdbConnection, _odbcConnection;
        private readonly Dictionary<uint, IMediaElem> _elems = new Dictionary<uint, IMediaElem>();

        public HostMdbEngine(string mdb_connection, string odbc_connection)
        {
            _mdbConnection = mdb_connection;
            _odbcConnection = odbc_connection;
        }

        public bool TurnedOn { get { return true; } }
        public bool IsConnected { get { return false; } }

        private static bool NoDevice(string what)
        {
            MessageBox.Show("No media device is present in the host stand-in: " + what, "Media database");
            return false;
        }

        public bool PlayDbItem(int gui_owner_hwnd, int db_id) { return NoDevice("cannot play item " + db_id); }
        public bool EditDbItem(int gui_owner_hwnd, int db_id) { return NoDevice("cannot edit item " + db_id); }

        /// <summary>
        /// Lists the items of the media database (its ph table, read through the MDB connection
        /// string) and gives back the ids of those chosen.
        /// </summary>
        public bool BrowseForDbItems(int gui_owner_hwnd, MediaType type, ref int[] dst_array)
        {
            var items = new List<KeyValuePair<int, string>>();
            using (var connection = new System.Data.SqlClient.SqlConnection(_mdbConnection))
            using (var command = new System.Data.SqlClient.SqlCommand("SELECT id, Name FROM ph WHERE Deleted = 0 ORDER BY Name", connection))
            {
                connection.Open();
                using (var reader = command.ExecuteReader())
                    while (reader.Read()) items.Add(new KeyValuePair<int, string>(reader.GetInt32(0), reader.GetString(1)));
            }
            using (var form = new Form { Text = "Media database: " + type, Width = 360, Height = 320, FormBorderStyle = FormBorderStyle.FixedDialog })
            {
                var list = new ListBox { Left = 10, Top = 10, Width = 320, Height = 220, SelectionMode = SelectionMode.MultiExtended, DisplayMember = "Value" };
                list.Items.AddRange(items.Cast<object>().ToArray());
                var ok = new Button { Text = "OK", Left = 170, Top = 240, DialogResult = DialogResult.OK };
                var cancel = new Button { Text = "Cancel", Left = 255, Top = 240, DialogResult = DialogResult.Cancel };
                form.Controls.AddRange(new Control[] { list, ok, cancel });
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                if (form.ShowDialog() != DialogResult.OK) return false;
                dst_array = list.SelectedItems.Cast<KeyValuePair<int, string>>().Select(i => i.Key).ToArray();
            }
            return true;
        }

        public bool BrowseForDbCategories(int gui_owner_hwnd, MediaType default_type, ref MediaType selected_type, ref string[] dst_array)
        {
            return BrowseForDbCategories(gui_owner_hwnd, BrowseDbFlags.None, default_type, ref selected_type, null, ref dst_array);
        }

        /// <summary>
        /// Asks for category names, separated by commas.
        /// </summary>
        public bool BrowseForDbCategories(int gui_owner_hwnd, BrowseDbFlags flags, MediaType default_type, ref MediaType selected_type, string[] default_array, ref string[] dst_array)
        {
            string text = Prompt("Media database: " + default_type, "Categories (comma separated):", String.Join(", ", default_array ?? new string[0]));
            if (text == null) return false;
            selected_type = default_type;
            dst_array = text.Split(',').Select(s => s.Trim()).Where(s => s.Length > 0).ToArray();
            return true;
        }

        public string GetDbConnectionString(DB_STR_TYPE db_str_type)
        {
            return db_str_type == DB_STR_TYPE.DB_STR_TYPE_ODBC ? _odbcConnection : _mdbConnection;
        }

        public IMediaElem CreateNewMediaElem() { return new MediaElem(); }

        /// <summary>
        /// Shows the element's properties in a property grid.
        /// </summary>
        public bool EditMediaElemProp(int gui_owner_hwnd, IMediaElem elem)
        {
            using (var form = new Form { Text = "Media element", Width = 420, Height = 480 })
            {
                form.Controls.Add(new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = elem });
                form.ShowDialog();
            }
            return true;
        }

        public IMediaElem CreateMediaElemFromFile(string file_name)
        {
            return new MediaElem { FileName = file_name, Name = Path.GetFileNameWithoutExtension(file_name), PhonoType = PhonoTypes.PHONO_FILE };
        }

        public IMediaElem MdbGetById(uint id) { return FindElemByDbId(id); }

        public IMediaElem MdbInsert(IMediaElem source)
        {
            lock (_elems)
            {
                var e = new MediaElem();
                e.CopyFrom(source);
                e.DbId = _elems.Keys.DefaultIfEmpty(0u).Max() + 1;
                _elems[e.DbId] = e;
                return e;
            }
        }

        public IMediaElem FindElemByDbId(uint db_id)
        {
            lock (_elems) return _elems.TryGetValue(db_id, out IMediaElem e) ? e : null;
        }

        public uint FindElemIdByIdNumber(string ib_number, uint? version, MediaType type)
        {
            lock (_elems) return _elems.Values.FirstOrDefault(e => e.IdNumber == ib_number && e.Type == type)?.DbId ?? 0;
        }

        /// <summary>
        /// The stand-in has no query engine: requests find nothing.
        /// </summary>
        public List<uint> GetIdsByRequest(string req) { return new List<uint>(); }
        public List<IMediaElem> GetMediaElemsByRequest(string req) { return new List<IMediaElem>(); }
        public IList<DbAttributeInfo> GetAttributes() { return new List<DbAttributeInfo>(); }
        public IDataTreeTable GetDataTreeTable() { return null; }
        public IEnumerable<MdbComponentInfo> GetMdbComponents() { return new MdbComponentInfo[0]; }
        public void DoCategoryAutodelete() { }

        private static string Prompt(string title, string label, string text)
        {
            using (var form = new Form { Text = title, Width = 360, Height = 140, FormBorderStyle = FormBorderStyle.FixedDialog })
            {
                var box = new TextBox { Left = 10, Top = 30, Width = 320, Text = text };
                var ok = new Button { Text = "OK", Left = 170, Top = 60, DialogResult = DialogResult.OK };
                var cancel = new Button { Text = "Cancel", Left = 255, Top = 60, DialogResult = DialogResult.Cancel };
                form.Controls.AddRange(new Control[] { new Label { Left = 10, Top = 8, Width = 320, Text = label }, box, ok, cancel });
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                return form.ShowDialog() == DialogResult.OK ? box.Text : null;
            }
        }
    }

    /// <summary>
    /// Sends mail through System.Net.Mail to the SMTP server of the settings.
    /// </summary>
    public class HostEmailSender : IEmailSender
    {
        public HostEmailSender(SmtpParams server_params)
        {
            ServerParams = server_params;
        }

        public SmtpParams ServerParams { get; set; }
        public bool Enabled { get { return ServerParams != null && ServerParams.ValidToUse; } }

        /// <summary>
        /// Queue sends in the background and logs a failure; Block waits and throws it.
        /// </summary>
        public void SendMail(MailMessage msg, SendType send_type, CancellationToken ct)
        {
            SmtpParams p = ServerParams;
            if (msg.From == null && !String.IsNullOrEmpty(p.MailAddressFrom))
                msg.From = new MailAddress(p.MailAddressFrom);
            Task send = Task.Run(async () =>
            {
                using (var client = new SmtpClient(p.Host, p.Port) { EnableSsl = p.EnableSSL })
                using (ct.Register(client.SendAsyncCancel))
                {
                    if (!String.IsNullOrEmpty(p.MailAuthLogin))
                        client.Credentials = new NetworkCredential(p.MailAuthLogin, p.MailAuthPassword);
                    await client.SendMailAsync(msg);
                }
            });
            if (send_type == SendType.Block)
            {
                send.GetAwaiter().GetResult();
                return;
            }
            send.ContinueWith(t => DebugLog.DoDbgLog("EMAIL", "Cannot send mail: " + msg.Subject, t.Exception.ToString(), EVT_LOG_TYPE.EVT_ERR),
                TaskContinuationOptions.OnlyOnFaulted);
        }
    }
}
