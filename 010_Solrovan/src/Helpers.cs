/*
 * Gathers shared types for the media database, plugin, email, file and localization layers. The
 * Sys classes are static facades that forward every call to an internal Implementation field, and
 * SolrovanEnvironment.Init copies the public Impl fields into those facades once. TextTranslator
 * resolves bilingual keys of the form "first-=-second" by asking Sys.Configuration for the current
 * culture. The email helpers build MailMessage objects and hand them to an IEmailSender, while
 * SmtpHelper caches SMTP settings read from the configuration's shared settings. The localized
 * attributes store a resource key and repeat the ResourceManager lookup on each read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Resources;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Solrovan.Helpers;

using D23Actions = Solrovan.Actions;

namespace Solrovan
{
    /// <summary>
    /// Identifies a media attribute either by numeric database id or by name; the constructor not
    /// used leaves the other member at its default, 0 or null. The three constants are fixed ids
    /// for the category, artist and author attributes.
    /// </summary>
    public class Attribute
    {
        public const uint CategoryDbId = 1;
        public const uint ArtistDbId = 2;
        public const uint AuthorDbId = 3;

        public uint DbId;
        public string Name;

        public Attribute(uint id) { DbId = id; }
        public Attribute(string name) { Name = name; }
    }

    /// <summary>
    /// One value of a multi-valued attribute; ValListToStr joins the Name of several such values
    /// with semicolons.
    /// </summary>
    public class AttributeValue
    {
        public string   Name;
        public uint     DbId;
        public int      JMPosition = -1; // undefined 

        public AttributeValue() { }
        public AttributeValue(string name) { Name = name; }
    }

    /// <summary>
    /// Stores sample positions for each label, together with the sampling frequency and total
    /// sample count; Playtime and Runtime derive lengths by subtracting label marks from the total.
    /// </summary>
    public class Markup
    {
        // labels 
        public enum LabelId
        {
            /// <summary>
            /// Each value is used directly as an index into Labels, so the values must stay
            /// consecutive from 0.
            /// </summary>
            ID_ROLL_IN = 0,
            ID_ROLL_OUT,
            ID_FADE_IN,
            ID_FADE_OUT,
            ID_INTRO_1,
            ID_INTRO_2,
            ID_INTRO_3,
            ID_OUTRO,
            ID_START_THIS,
            ID_START_NEXT,
            /// <summary>
            /// ID_COUNT sizes the Labels array, so a label placed after it would index past the end
            /// of the array.
            /// </summary>
            ID_COUNT, // must be last
        }

        int _SamplingFreqency;
        int _SmplTotalSize;

        //--- prop accessors ---
        public int SamplingFrequency
        {
            get { return _SamplingFreqency; }
            set { _SamplingFreqency = value; }
        }

        public int SmplTotalSize
        {
            get { return _SmplTotalSize; }
            set { _SmplTotalSize = value; }
        }

        public int Playtime
        {
            get
            {
                // Example: a total of 10000 samples with roll-in 500 and roll-out 300 gives 9200;
                // if the marks add up to more than the total, the result is clamped to 0.
                int playtime = _SmplTotalSize;
                playtime -= GetMark(LabelId.ID_ROLL_IN) + GetMark(LabelId.ID_ROLL_OUT);
                if (playtime < 0) playtime = 0;
                return playtime;
            }
        }
        public int Runtime
        {
            get
            {
                // Starts from the already clamped Playtime, subtracts the start-this and
                // start-next marks, and clamps again; e.g. a Playtime of 9200 with marks 200 and
                // 1000 gives 8000.
                int runtime = Playtime;
                runtime -= GetMark(LabelId.ID_START_THIS) + GetMark(LabelId.ID_START_NEXT);
                if (runtime < 0) runtime = 0;
                return runtime;
            }
        }

        /// <summary>
        /// The enum is cast to an array index, so a value outside 0 to ID_COUNT-1 throws
        /// IndexOutOfRangeException. A mark that was never set reads as 0.
        /// </summary>
        public int GetMark(LabelId index)
        {
            return Labels[(int)index];
        }
        public void SetMark(LabelId index, int value)
        {
            Labels[(int)index] = value;
        }

        //---- internal/impl ---
        int[]   Labels = new int[(int)LabelId.ID_COUNT];

        public Markup() { }
        /// <summary>
        /// Sets only the frequency; SmplTotalSize and every mark stay 0.
        /// </summary>
        public Markup(int freq) { this._SamplingFreqency = freq; }

    };

    /// <summary>
    /// Turns the artist, author and category value lists of the wrapped element into
    /// semicolon-joined strings.
    /// </summary>
    public class MedaElemHelper
    {
        private IMediaElem Elem;

        public MedaElemHelper(IMediaElem el) { Elem = el; }

        /// <summary>
        /// A null list gives an empty string. The separator is added only once the builder holds
        /// text, so ["A","B"] becomes "A;B". Leading null or empty names leave no stray semicolon,
        /// while an empty name after the first gives "A;;B".
        /// </summary>
        public static string ValListToStr(List<AttributeValue> list)
        {
            if (list == null) return "";
            StringBuilder sb = new StringBuilder();
            foreach (AttributeValue av in list)
            {
                if (sb.Length > 0) sb.Append(';');
                sb.Append( av.Name);
            }
            return sb.ToString();
        }
        /// <summary>
        /// Elem must be non-null; each getter passes one list of the element through ValListToStr.
        /// </summary>
        public string GetArtist() { return ValListToStr(Elem.Artist); }
        public string GetAuthor() { return ValListToStr(Elem.Author); }
        public string GetCategory() { return ValListToStr(Elem.Category); }

    }
}  // end of namespace Solrovan

namespace Solrovan.Plugins
{
    /// <summary>
    /// A plugin site with no backing store: reading any property gives null, writing one throws
    /// DigiException, and GetSettingsNode returns null. The lifecycle hooks do nothing and are
    /// virtual so subclasses can override them.
    /// </summary>
    internal class OrphanPluginSite : IPluginSite, IPluginSitePersist
    {
        private string _UniqueId;
        public OrphanPluginSite(string uid) 
        {
            _UniqueId = uid;
        }

        public Object this[string index] 
        {
            get { return null;  }
            set
            {
                throw new DigiException("Attempt to set unknown property:" + index);
            }
        }

        public string UniqueId { get { return _UniqueId; } }

        public virtual void OnCreatePlugin(IBasePlugin plug) { }
        public virtual void OnShutdownPlugin() { }

        public virtual IValueContainer GetSettingsNode(SettingsScope scope) { return null; }        
    }

    /// <summary>
    /// Marks a plugin class as extending the named extension point; AllowMultiple lets one class
    /// target several points.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class Extender: System.Attribute
    {
        private string _ExtensionPointName;

        public Extender(string extention_point_name)
        {
            _ExtensionPointName = extention_point_name;
        }

        public string ExtensionPointName { get { return _ExtensionPointName; } }
    }

} // end of Solrovan.Plugins namespace


namespace Solrovan.Sys
{ 
    /// <summary>
    /// Each method forwards to Implementation, which SolrovanEnvironment.Init assigns; until then
    /// Implementation is null and calls throw NullReferenceException.
    /// </summary>
    public sealed class Configuration
    {
        internal static IConfiguration Implementation;

        /// <summary>
        /// The number returned here is what TranslateKey compares with 1049 to choose the first
        /// half of a bilingual key.
        /// </summary>
        public static int GetCurrentCulture()
        {
            return Implementation.GetCurrentCulture();
        }

        public static int CheckLicense(string license)
        {
            return Implementation.CheckLicense(license);
        }

        public static string GetCurrentRootPath()
        {
            return Implementation.GetCurrentRootPath();
        }        
    }

    /// <summary>
    /// Static facade; like the other Sys facades it needs SolrovanEnvironment.Init first.
    /// </summary>
    public sealed class Administration
    {
        internal static IAdministration Implementation;

        public static bool TurnedOn { get { return Implementation.TurnedOn; } }

        public static IUser CurrentUser { get { return Implementation.CurrentUser; } }        

        public static bool WindowsAuthentication { get { return Implementation.WindowsAuthentication; } }

        public static bool Logon(string user_nname, string password)
        {
            return Implementation.Logon(user_nname, password);
        }

        public static bool CheckPermission(RIGHTS operationCode, string resource_id, string resource_type)
        {
            return Implementation.CheckPermission(operationCode, resource_id, resource_type);
        }

        public static bool CheckDbPermission(RIGHTS operationCode, IMediaElem target_elem)
        {
            return Implementation.CheckDbPermission(operationCode, target_elem);
        }
    }

    /// <summary>
    /// Adds database metadata to Attribute. The constructor sets DbId through the base class and
    /// Name from the optional argument, so Name stays null when that argument is omitted.
    /// </summary>
    public class DbAttributeInfo : Attribute
    {
        public MediaType Type;
        public string DdbOwner;
        public uint DdbId;
        public ulong Timestamp;

        public DbAttributeInfo(uint id, string name = null) : base(id) { Name = name; }

        /// <summary>
        /// A null Name prints as "&lt;no name&gt;". Type goes through GetDescription, so a
        /// Description attribute on the MediaType member replaces the member's identifier.
        /// </summary>
        public override string ToString()
        {
            return (Name ?? "<no name>") + ", id = " + DbId + ", type = " + Type.GetDescription();
        }        
    }

    public class MdbComponentInfo
    {
        public String Name;
        public Int32 VerI;
    }

    /// <summary>
    /// Static facade over the media database engine; every member forwards to Implementation, which
    /// is assigned by SolrovanEnvironment.Init. The gui_owner_hwnd arguments carry a window handle
    /// as an int.
    /// </summary>
    public static class MdbEngine
    {
        internal static IMdbEngine Implementation;

        public static bool PlayDbItem(int gui_owner_hwnd, int db_id)
        {
            return Implementation.PlayDbItem(gui_owner_hwnd, db_id);
        }

        public static bool EditDbItem(int gui_owner_hwnd, int db_id)
        {
            return Implementation.EditDbItem(gui_owner_hwnd, db_id);
        }

        /// <summary>
        /// dst_array is passed by ref, so the implementation can replace the caller's array with a
        /// new one; the bool result comes straight from the implementation.
        /// </summary>
        public static bool BrowseForDbItems(int gui_owner_hwnd, MediaType type, ref int[] dst_array)
        {
            return Implementation.BrowseForDbItems(gui_owner_hwnd, type, ref dst_array);
        }

        public static bool BrowseForDbCategories(int gui_owner_hwnd, MediaType type, ref MediaType selected_type, ref string[] dst_array)
        {
            return Implementation.BrowseForDbCategories(gui_owner_hwnd, type,ref selected_type, ref dst_array);
        }

        public static string GetDbConnectionString(DB_STR_TYPE db_str_type)
        {
            return Implementation.GetDbConnectionString(db_str_type);
        }

        /// <summary>
        /// These two properties are private, so only this class can query connection state through
        /// them.
        /// </summary>
        static bool TurnedOn { get { return Implementation.TurnedOn; } }
        static bool IsConnected { get { return Implementation.IsConnected; } }

        public static IMediaElem CreateNewMediaElem()
        {
            return Implementation.CreateNewMediaElem();
        }

        public static bool EditMediaElemProp(int gui_owner_hwnd, IMediaElem elem)
        {
            return Implementation.EditMediaElemProp(gui_owner_hwnd, elem);
        }

        public static IMediaElem CreateMediaElemFromFile(string file_name)
        {
            return Implementation.CreateMediaElemFromFile(file_name);
        }

        public static IMediaElem MdbGetById(uint id)
        {
            return Implementation.MdbGetById(id);
        }
        public static IMediaElem MdbInsert(IMediaElem source)
        {
             return Implementation.MdbInsert(source);
        }

        public static IMediaElem FindElemByDbId(uint db_id)
        {
            return Implementation.FindElemByDbId(db_id);
        }
        public static uint FindElemIdByIdNumber(string ib_number,uint? version, MediaType type) {
            return Implementation.FindElemIdByIdNumber(ib_number, version, type);
        }

        public static List<uint> GetIdsByRequest(string req)
        {
            return Implementation.GetIdsByRequest(req);
        }

        public static List<IMediaElem> GetMediaElemsByRequest(string req)
        {
            return Implementation.GetMediaElemsByRequest(req);
        }
        public static IDataTreeTable GetDataTreeTable(){
            return Implementation.GetDataTreeTable();
        }
        
    }

    public static class MediaProcessor
    {
        internal static IMediaProcessor Implementation;

        /// <summary>
        /// error is a ref parameter, so the implementation can hand back an exception together with
        /// the bool result.
        /// </summary>
        public static bool DownmixToPcm(IMediaElem elem, string dst_file, CopyDelegate prog_delegate, IntPtr delegate_data, ref Exception error)
        {
            return Implementation.DownmixToPcm(elem, dst_file, prog_delegate, delegate_data, ref error);
        }
    }
   
    /// <summary>
    /// Schedulers are added as objects but removed and refreshed by string id, so the id must match
    /// the one the added scheduler carries in the implementation.
    /// </summary>
    public static class DigiChronos
    {
        internal static IDigiChronos Implementation;

        public static void AddScheduler(ImScheduler scheduler)
        {
            Implementation.AddScheduler(scheduler);
        }

        public static void RemoveScheduler(string id)
        {
            Implementation.RemoveScheduler(id);
        }

        public static void RefreshScheduler(string id)
        {
            Implementation.RefreshScheduler(id);
        }
    }

    public static class TextTranslator
    {
        /// <summary>
        /// Walks the control tree depth first. A child's Text is replaced through TranslateKey when
        /// "-=-" appears after the first character, and each child is recursed into. The Text of
        /// the control passed in is never changed.
        /// </summary>
        public static void TranslateGui(Control control)
        {
            foreach (Control cn in control.Controls)
            {
                // If one child throws, for example because its Text is null, the exception is
                // swallowed and that child's descendants are skipped, but its siblings are still
                // processed.
                try
                {
                    string text = cn.Text;
                    if (text.IndexOf("-=-") > 0) cn.Text = TranslateKey(text);

                    TranslateGui(cn);
                }
                catch (Exception ) { }
            }
        }

        /// <summary>
        /// Null or empty keys come back unchanged. Otherwise the key is cut at "{{", a "Z_" prefix
        /// returns the rest as it stands, and a key without "-=-" is returned as is. Any other key
        /// is split by culture. Example: "A-=-B{{x" becomes "A-=-B", then "A" under culture 1049
        /// and "B" under any other.
        /// </summary>
        public static String TranslateKey(String key)
        {
            if (String.IsNullOrEmpty(key)) return key;
            int text_offset = key.IndexOf("{{");
            string native_key = key;
            if (text_offset >= 0)
                native_key = key.Substring(0, text_offset);
            // This check comes before the separator check, so "Z_A-=-B" returns "A-=-B" without
            // translating it.
            if (native_key.StartsWith("Z_"))
            {
                return native_key.Substring(2);
            }
            int indx = native_key.IndexOf("-=-");
            if ( indx < 0) return native_key;
            // Only this step reads the configuration, so keys without a separator also work before
            // SolrovanEnvironment.Init.
            int culture = Sys.Configuration.GetCurrentCulture();
            switch (culture)
            {
                case 1049: // Russia
                    return native_key.Substring(0, indx);
            }
            // default: Enlish/American
            return native_key.Substring(indx + 3);
        }

        /// <summary>
        /// Joins the two halves into a bilingual key, so RET("A","B") yields "A" under culture 1049
        /// and "B" otherwise. If the first argument starts with "Z_", everything after the prefix
        /// is returned, separator included.
        /// </summary>
        public static String RET(String russian,String english)
        {
            return TranslateKey(russian +"-=-"+ english );
        }
    }
} // emd of sys namespace

namespace Solrovan
{
    /// <summary>
    /// Host code fills the public Impl fields and then calls Init, which wires them into the static
    /// Sys and AirSchedule facades.
    /// </summary>
    public static class SolrovanEnvironment
    {
        private static bool Initialized = false;
        public static Sys.IConfiguration ConfigurationImpl;
        public static Sys.IAdministration AdministrationImpl;

        public static Sys.IMdbEngine MdbEngineImpl;
        public static Sys.IMediaProcessor MediaProcessorImpl;
        public static Sys.IDigiChronos DigiChronosImpl;
        public static Solrovan.AirSchedule.IScheduleManager ScheduleManagerImpl;
        public static Solrovan.SolrovanMedia.IDmManager DmManagerImpl;
        public static Solrovan.FileIO.IFileSys FsImpl;        
        public static Solrovan.Plugins.IPluginManager PluginManagerImpl;
        public static Solrovan.Email.IEmailSender EmailSenderImpl;

        public static void Init()
        {
            // Later calls return at once, so Impl fields changed after the first Init never reach
            // the facades.
            if (Initialized) return;
            D23Environment.Init();
            // DmManagerImpl, FsImpl, PluginManagerImpl and EmailSenderImpl are not assigned into
            // any facade here; they are reachable only as these public fields.
            Sys.Configuration.Implementation = ConfigurationImpl;
            Sys.Administration.Implementation = AdministrationImpl;
            Sys.MdbEngine.Implementation = MdbEngineImpl;
            Sys.MediaProcessor.Implementation = MediaProcessorImpl;
            Sys.DigiChronos.Implementation = DigiChronosImpl;
            AirSchedule.ScheduleManager.Implementation = ScheduleManagerImpl;
            Initialized = true;
        }
    }
}
namespace Solrovan.Email
{
    /// <summary>
    /// As a struct it is copied on assignment, and LoadFrom relies on that to leave the caller's
    /// defaults untouched.
    /// </summary>
    public struct EmailParams
    {
        public string From;
        public string To;
        public string Subject;
        public string Body;

        public EmailParams(string from, string to, string subject, string body)
        {
            From = from;
            To = to;
            Subject = subject;
            Body = body;
        }
    }

    public static class EmailHelper
    {
        /// <summary>
        /// Writes under the keys from, to, subject and body, the same keys LoadFrom reads.
        /// </summary>
        public static void SaveTo(IValueContainer dst, EmailParams email_params)
        {
            dst.SetValue("from", email_params.From);
            dst.SetValue("to", email_params.To);
            dst.SetValue("subject",email_params.Subject);
            dst.SetValue("body", email_params.Body);
        }

        /// <summary>
        /// A key that src lacks, so GetValue returns null, keeps its default; a present value is
        /// converted with ToString. If the key is absent and the matching default is also null, the
        /// ToString call throws NullReferenceException.
        /// </summary>
        public static EmailParams LoadFrom(IValueContainer src, EmailParams default_params)
        {
            EmailParams result = default_params;

            result.From = (src.GetValue("from") ?? result.From).ToString();
            result.To = (src.GetValue("to") ?? result.To).ToString();
            result.Subject = (src.GetValue("subject") ?? result.Subject).ToString();
            result.Body = (src.GetValue("body") ?? result.Body).ToString();
            return result;
        }
    }

    public static class EmailSenderExtender
    {
        public static void SetRecepientsInMsg(this string to, MailMessage msg)
        {
            foreach (string address in to.Split(';'))
            {
                string addr = address.Trim();
                if (String.IsNullOrEmpty(addr)) continue;
                msg.To.Add(address);
            }
        }

        /// <summary>
        /// Line breaks become spaces. A subject over 256 characters is cut to its first 256 and
        /// then trimmed, so a 300-character subject ends with at most 256.
        /// </summary>
        private static String PrepareSubject(string subject)
        {
            String result = subject.Replace('\n', ' ').Replace('\r', ' ');
            if (result.Length > 256)
                result = result.Substring(0, 256).Trim();
            return result;
        }

        /// <summary>
        /// Builds the message the same way as SendBlocking but passes SendType.Queue and
        /// CancellationToken.None, so a queued send cannot be cancelled from here.
        /// </summary>
        public static void Queue(this IEmailSender sender, string to, string subject, string body)
        {
            MailMessage msg = new MailMessage();
            msg.Subject = PrepareSubject(subject);
            msg.Body = body;
            SetRecepientsInMsg(to, msg);
            sender.SendMail(msg, SendType.Queue, CancellationToken.None);
        }

        /// <summary>
        /// Differs from Queue only in using SendType.Block and passing the caller's token to
        /// SendMail.
        /// </summary>
        public static void SendBlocking(this IEmailSender sender, string to, string subject, string body, CancellationToken ct)
        {
            MailMessage msg = new MailMessage();
            msg.Subject = PrepareSubject(subject);
            msg.Body = body;
            SetRecepientsInMsg(to, msg);
            sender.SendMail(msg, SendType.Block, ct);
        }
    }

    /// <summary>
    /// LoadParams fills the server and credential fields from shared settings; ValidToUse only
    /// checks for a non-empty host and a non-zero port.
    /// </summary>
    public class SmtpParams : IEquatable<SmtpParams>
    {
        public String Host;
        public UInt16 Port;
        public bool EnableSSL;

        public String MailAddressFrom;
        public String MailAuthLogin;
        public String MailAuthPassword;

        public SmtpParams() { }

        public void LoadParams()
        {
            // Reads ConfigurationImpl directly instead of going through the Sys.Configuration
            // facade, so it needs that field set but does not need SolrovanEnvironment.Init. The
            // settings tree comes from a second GetSharedSettings call on the first result.
            var spf_conf = SolrovanEnvironment.ConfigurationImpl.GetSharedSettings();
            var spf_settings = spf_conf.GetSharedSettings();
            if (spf_settings == null)
                throw new Exception("Can`t get shared settings");
            var n_params = spf_settings.FindNode("SMTP_SERVER_PARAMS");
            // Without an SMTP_SERVER_PARAMS node every field keeps its previous value, so a fresh
            // instance keeps a null host and port 0 and ValidToUse is false.
            if (n_params == null) return;
            Host = (String)n_params.GetValue("SmtpServerAddress");
            // Convert maps a null value to 0 and false, but text that does not parse, or a port
            // above 65535, throws FormatException or OverflowException.
            Port = Convert.ToUInt16(n_params.GetValue("SmtpServerPort"));
            EnableSSL = Convert.ToBoolean(n_params.GetValue("EnableSSL"));
            MailAddressFrom = (String)n_params.GetValue("MailFrom");
            MailAuthLogin = (String)n_params.GetValue("MailAuthLogin");
            MailAuthPassword = (String)n_params.GetValue("MailAuthPassword");
        }


        /// <summary>
        /// Compares every field with ordinal string equality; a null other gives false.
        /// </summary>
        public bool Equals(SmtpParams other)
        {
            if (other == null)
                return false;
            if (Host != other.Host)
                return false;
            if (Port != other.Port)
                return false;
            if (EnableSSL != other.EnableSSL)
                return false;
            if (MailAddressFrom != other.MailAddressFrom)
                return false;
            if (MailAuthPassword != other.MailAuthPassword)
                return false;
            if(MailAuthLogin != other.MailAuthLogin)
                return false;
            
            return true;
        }

        public bool ValidToUse { get { return !String.IsNullOrEmpty(Host) && (Port != 0); } }
    }

    public static class SmtpHelper
    {
        private static SmtpParams _defaultParams = null;
        /// <summary>
        /// Loaded on first read and cached from then on, so later edits to the shared settings are
        /// not picked up. If LoadParams throws, the new instance has already been stored, and later
        /// reads return it without loading again.
        /// </summary>
        public static SmtpParams DefaultParams
        {
            get
            {
                if (_defaultParams == null)
                {
                    _defaultParams = new SmtpParams();
                    _defaultParams.LoadParams();
                }
                return _defaultParams;
            }
        }

        public static Solrovan.Events.IEvent CreateSetupEvent(SmtpParams smtp_params)
        {
            var evt = Events.EventManager.CreateDigiEvent();
            evt.Type = "smtp_setup";
            return evt;
        }
    }
}

namespace Solrovan.FileIO
{
    /// <summary>
    /// The message puts the code in uppercase hex, so code 255 with file "a.wav" reads "Error:FF,
    /// file:a.wav". The code-only constructor leaves FileObject as the empty string.
    /// </summary>
    public class DigiFileException : DigiException
    {
        //----- constructors
        public DigiFileException(uint code, string file, string description)
            : base("Error:" + code.ToString("X") + ", file:" + file + ", " + description)
        {
            this.ErrorCode = code;
            this.FileObject = file;
        }

        public DigiFileException(uint code, string file)
            : base("Error:" + code.ToString("X") + ", file:" + file)
        {
            this.ErrorCode = code;
            this.FileObject = file;
        }

        public DigiFileException(uint code)
            : base("Error:" + code.ToString("X"))
        {
            this.ErrorCode = code;
        }

        public uint ErrorCode;
        public string FileObject = "";
    }

    public class FindData
    {
        public FileAttributes dwFileAttributes;
        public long ftCreationTime;
        public long ftLastAccessTime;
        public long ftLastWriteTime;
        public long FileSize;
        public string FileName;
        public string AlternateFileName;
    }

    public class TcpFsCreateData
    {
        public string RootPath;
        public string IP;
        public Int32 PortNo;
        public UInt32 Timeout;
        public string UserId;
        public string Password;
    }
}

namespace Solrovan.Helpers
{
    public static class EnumDescription
    {
        /// <summary>
        /// Looks up the enum member's field by its name. A value with no such field, such as an
        /// undefined number, returns plain ToString, and so does a member whose Description is
        /// missing or empty. LocalizedDescriptionAttribute derives from DescriptionAttribute, so it
        /// is found here too.
        /// </summary>
        public static string GetDescription(this Enum enm)
        {
            var field = enm.GetType().GetField(enm.ToString());
            if (field == null) return enm.ToString();
            DescriptionAttribute attr = field.GetCustomAttributes(typeof(DescriptionAttribute), false).SingleOrDefault() as DescriptionAttribute;
            if (attr != null && !String.IsNullOrEmpty(attr.Description))
                return attr.Description;
            return enm.ToString();
        }
    }

    /// <summary>
    /// Stores only the key and a ResourceManager, so Value and Image query the manager on every
    /// read and follow the current UI culture of that moment.
    /// </summary>
    public class LocalizedResourceString
    {
        private string _resourceKey;
        private ResourceManager _resourceManager;

        public LocalizedResourceString(string resourceKey, Type resourceType, string resource_file_name = null)
        {
            _resourceKey = resourceKey;
            // A null or empty key throws here, before any ResourceManager is built.
            if (String.IsNullOrEmpty(_resourceKey))
                throw new ArgumentNullException("Resource key can not be empty or null");
            // Without a file name the manager uses resourceType to find its resources; with one,
            // that base name is looked up in resourceType's assembly.
            if (String.IsNullOrEmpty(resource_file_name))
                _resourceManager = new ResourceManager(resourceType);
            else
                _resourceManager = new ResourceManager(resource_file_name, resourceType.Assembly);
        }

        /// <summary>
        /// GetString returns null when the key is absent from the resources.
        /// </summary>
        public string Value { get { return _resourceManager.GetString(_resourceKey); } }

        public Image Image { get { return _resourceManager.GetObject(_resourceKey) as Image; } }
    }

    public class LocalizedDescriptionAttribute : DescriptionAttribute
    {
        private LocalizedResourceString resource;

        public LocalizedDescriptionAttribute(string resourceKey, Type resourceType)
        {
            resource = new LocalizedResourceString(resourceKey, resourceType, null);
        }

        public LocalizedDescriptionAttribute(string resourceKey, Type resourceType, string resource_file_name)
        {
            resource = new LocalizedResourceString(resourceKey, resourceType, resource_file_name);
        }

        /// <summary>
        /// Read on each access, so GetDescription returns the resource text for the current
        /// culture, falling back to the member name when that text is empty.
        /// </summary>
        public override string Description { get { return resource.Value; } }
    }

    public class LocalizedCategoryAttribute : CategoryAttribute
    {
        private LocalizedResourceString resource;

        public LocalizedCategoryAttribute(string resourceKey, Type resourceType)
        {
            resource = new LocalizedResourceString(resourceKey, resourceType, null);
        }

        public LocalizedCategoryAttribute(string resourceKey, Type resourceType, string resource_file_name)
        {
            resource = new LocalizedResourceString(resourceKey, resourceType, resource_file_name);
        }

        /// <summary>
        /// Returns the resource text for the stored key, whatever value CategoryAttribute passes
        /// in.
        /// </summary>
        protected override string GetLocalizedString(string value)
        {
            return resource.Value;
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public class ResourceImageAttribute : System.Attribute
    {
        private LocalizedResourceString resource;

        public ResourceImageAttribute(string resourceKey, Type resourceType)
        {
            resource = new LocalizedResourceString(resourceKey, resourceType, null);
        }

        public ResourceImageAttribute(string resourceKey, Type resourceType, string resource_file_name)
        {
            resource = new LocalizedResourceString(resourceKey, resourceType, resource_file_name);
        }

        public Image Image { get { return resource.Image; } }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public class LocalizedHelpURI : System.Attribute
    {
        private LocalizedResourceString resource;

        public LocalizedHelpURI(string resourceKey, Type resourceType)
        {
            resource = new LocalizedResourceString(resourceKey, resourceType, null);
        }

        public LocalizedHelpURI(string resourceKey, Type resourceType, string resource_file_name)
        {
            resource = new LocalizedResourceString(resourceKey, resourceType, resource_file_name);
        }

        /// <summary>
        /// Returns null for missing or empty resource text; otherwise new Uri throws
        /// UriFormatException when the text is not an absolute URI.
        /// </summary>
        public Uri HelpLocation
        {
            get
            {
                if (String.IsNullOrEmpty(resource.Value)) return null;
                return new Uri(resource.Value);
            }
        }
    }
}

namespace Solrovan.Plugins
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class Importing : System.Attribute
    {

    }

    public static class IExtenderSetExtension        
    {
        /// <summary>
        /// Checks only the members of the set that are IActionExtender, in enumeration order, and
        /// returns the first action whose Info.UID equals action_id ordinally, or null.
        /// target_object is passed to each extender so it can list its actions for that object.
        /// </summary>
        public static D23Actions.IAction GetActionById(this IExtenderSet ext_set, String action_id, Object target_object = null)
        { 
            foreach (D23Actions.IActionExtender act_ext in ext_set.OfType<D23Actions.IActionExtender>())
            {                
                foreach (D23Actions.IAction action in act_ext.GetActionsFor(target_object))
                {
                    if (action.Info.UID == action_id)
                        return action;
                }

            }
            return null;
        }
    }

    public class ExternalPlugin
    {
    }
}  // end of Solrovan
