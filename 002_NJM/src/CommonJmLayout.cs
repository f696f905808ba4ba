/*
 * Describes a layout: id, title, on-air readiness, group names, ordered pages and a timestamp byte
 * array. It is serialized under the contract name ILayout. Pages are held as the IPage interface,
 * and the KnownType entry lets the serializer restore them as CommonJmPage. The constructor gives
 * empty Pages and LayoutGroups, but deserialization skips constructors, so loaded layouts get
 * whatever the data holds. PropertyChanged is declared, but none of the auto-properties raise it.
 */
using System.ComponentModel;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.CompilerServices;

namespace NJM
{
    [DataContract(Name = "ILayout", Namespace = "solrovan.example/factorylib")]
    [KnownType( typeof( CommonJmPage ) )]
    public class CommonJmLayout : Model.ILayout
    {
        [DataMember]
        public string Id
        {
            get; set;
        }

        [DataMember]
        public string Title
        {
            get; set;
        }

        [DataMember]
        public bool ReadyForAir
        {
            get; set;
        }

        [DataMember]
        public IEnumerable<string> LayoutGroups
        {
            get; set;
        }

        [DataMember]
        public List<Model.IPage> Pages
        {
            get; set;
        }

        [DataMember]
        public byte[] TmStamp
        {
            get; set;
        }

        public CommonJmLayout()
        {
            Pages = new List<Model.IPage>();
            LayoutGroups = new List<string>();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            if(PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
