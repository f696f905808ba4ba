/*
 * Describes a font (face, size, italic, bold) as a data contract that also notifies listeners:
 * each setter stores its backing field, then raises PropertyChanged with the property's own name.
 * The editor attributes refer to Resources keys such as TabCommon, GroupCommon and FontFamily.
 */
using CommonAttributes.PropertyEditor;
using NJM.Properties;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
namespace NJM.Model
{
    /// <summary> Описывает информацию о шрифте </summary>
    [DataContract(Namespace = "solrovan.ru/factorylib")]
    [TabAttribute("TabCommon", typeof(Resources))]
    [GroupForTab("GroupCommon", typeof(Resources), "TabCommon")]
    public class FontInfo : INotifyPropertyChanged
    {
        [PropertyItem("FontFamily", typeof(Resources), EditorId = "FontFaceEditor")]
        [DataMember]
        [GroupForItem("GroupCommon")]
        public string FaceName
        {
            get
            {
                return _faceName;
            }
            set
            {
                _faceName = value;
                // Raised on every set, even when the value is unchanged; CallerMemberName supplies
                // "FaceName".
                OnPropertyChanged();
            }
        }

        [GroupForItem("GroupCommon")]
        [DataMember]
        [PropertyItem("FontSize", typeof(Resources))]
        public float FontSize
        {
            get
            {
                return _fontSize;
            }
            set
            {
                _fontSize = value;
                OnPropertyChanged();
            }
        }

        private bool _italic;
        [PropertyItem("FontItalic", typeof(Resources))]
        [DataMember]
        [GroupForItem("GroupCommon")]
        public bool Italic
        {
            get
            {
                return _italic;
            }
            set
            {
                _italic = value;
                OnPropertyChanged();
            }
        }

        private bool _bold;
        [PropertyItem("FontBold", typeof(Resources))]
        [GroupForItem("GroupCommon")]
        [DataMember]
        public bool Bold
        {
            get
            {
                return _bold;
            }
            set
            {
                _bold = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Initializers and constructor set the same defaults; a deserialized object skips both, so
        /// fields missing from the payload stay null, zero or false.
        /// </summary>
        private string _faceName = "Arial";
        private float _fontSize = 1.0f;

        /// <summary>
        /// Setting through the properties raises PropertyChanged four times, but no handler can be
        /// attached yet.
        /// </summary>
        public FontInfo()
        {
            FaceName = "Arial";
            FontSize = 1.0f;
            Italic = false;
            Bold = false;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Copies the event to a local first, so a handler removed on another thread between check
        /// and call cannot cause a null reference.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
