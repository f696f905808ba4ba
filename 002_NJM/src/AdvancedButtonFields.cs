/*
 * Holds a button's appearance settings: shape, icon, text alignment, two zone rectangles,
 * back-timer values, icon colour and preroll mode. The private fields, not the properties, make up
 * the serialized contract. Every setter stores the value and raises PropertyChanged under its own
 * property name. It does not compare with the old value, so even an unchanged assignment notifies.
 * The constructor sets only the figure. Zones stay null until InitZones runs, which happens after
 * deserialization or through a derived class. CopyFrom writes fields directly and so raises no
 * change events.
 */
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Runtime.CompilerServices;

namespace NJM
{
    [DataContract( Namespace = "solrovan.example/factorylib")]
    [KnownType( typeof( CommonZoneSettings ) )]
    public class AdvancedButtonFields : INotifyPropertyChanged
    {
        /// <summary>
        /// Because DataMember sits on the private field, the stored member name is the field name;
        /// renaming the field breaks reading previously saved data.
        /// </summary>
        [DataMember]
        private Model.Figures _figureType;

        public Model.Figures FigureType
        {
            get { return _figureType; }
            set { _figureType = value; OnPropertyChanged(); }
        }

        [DataMember]
        private double _figureParameter;

        public double FigureParameter
        {
            get { return _figureParameter; }
            set { _figureParameter = value; OnPropertyChanged(); }
        }

        [DataMember]
        private string _iconPath;

        public string IconPath
        {
            get { return _iconPath; }
            set { _iconPath = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Text and icon zones are reference objects; their defaults are created lazily in
        /// InitZones rather than here.
        /// </summary>
        [DataMember]
        private CommonZoneSettings _zoneText;

        [DataMember]
        private CommonZoneSettings _zoneIcon;

        [DataMember]
        private Model.HorizontalAlignmentEnum _horizontalTextAlignment;

        public Model.HorizontalAlignmentEnum HorizontalTextAlignment
        {
            get { return _horizontalTextAlignment; }
            set { _horizontalTextAlignment = value; OnPropertyChanged(); }
        }

        [DataMember]
        private Model.VerticalAlignmentEnum _verticalTextAlignment;

        public Model.VerticalAlignmentEnum VerticalTextAlignment
        {
            get { return _verticalTextAlignment; }
            set { _verticalTextAlignment = value; OnPropertyChanged(); }
        }

        [DataMember]
        private Model.PictStretch _iconStretch;

        public Model.PictStretch IconStretch
        {
            get { return _iconStretch; }
            set { _iconStretch = value; OnPropertyChanged(); }
        }

        public CommonZoneSettings ZoneIcon
        {
            get { return _zoneIcon; }
            set { _zoneIcon = value; OnPropertyChanged(); }
        }

        public CommonZoneSettings ZoneText
        {
            get { return _zoneText; }
            set { _zoneText = value; OnPropertyChanged(); }
        }


        [DataMember]
        private bool _BackTimerEnabled;

        public bool BackTimerEnabled
        {
            get { return _BackTimerEnabled; }
            set { _BackTimerEnabled = value; OnPropertyChanged(); }
        }

        [DataMember]
        private float _BackTimerFontSize;

        public float BackTimerFontSize
        {
            get { return _BackTimerFontSize; }
            set { _BackTimerFontSize = value; OnPropertyChanged(); }
        }

        [DataMember]
        private float _BackTimerLastSeconds;

        public float BackTimerLastSeconds
        {
            get { return _BackTimerLastSeconds; }
            set { _BackTimerLastSeconds = value; OnPropertyChanged(); }
        }

        [DataMember]
        private float _BackTimerMaxValue;

        public float BackTimerMaxValue
        {
            get { return _BackTimerMaxValue; }
            set { _BackTimerMaxValue = value; OnPropertyChanged(); }
        }

        [DataMember]
        private uint _iconColor;

        public uint IconColor
        {
            get { return _iconColor; }
            set { _iconColor = value; OnPropertyChanged(); }
        }

        [DataMember]
        private Model.PrerollModes _prerollMode;

        public Model.PrerollModes PrerollMode
        {
            get { return _prerollMode; }
            set { _prerollMode = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Copies every serialized field of this class by plain assignment, bypassing the setters,
        /// so listeners are not told. The zones are CommonZoneSettings objects, so afterwards both
        /// instances share the same zone objects and editing one zone affects both. A null src
        /// throws NullReferenceException.
        /// </summary>
        public void CopyFrom( AdvancedButtonFields src )
        {
            _figureType = src._figureType;
            _figureParameter = src._figureParameter;
            _iconPath = src._iconPath;

            _zoneText = src._zoneText;
            _zoneIcon = src._zoneIcon;

            _horizontalTextAlignment = src._horizontalTextAlignment;
            _verticalTextAlignment = src._verticalTextAlignment;

            _iconStretch = src._iconStretch;

            _BackTimerEnabled = src._BackTimerEnabled;
            _BackTimerFontSize = src._BackTimerFontSize;
            _BackTimerLastSeconds = src._BackTimerLastSeconds;
            _BackTimerMaxValue = src._BackTimerMaxValue;

            _iconColor = src._iconColor;

            _prerollMode = src._prerollMode;
        }

        /// <summary>
        /// Deserialization does not run this constructor, so Rectangle is the default only for
        /// instances created in code; loaded instances keep their stored figure.
        /// </summary>
        public AdvancedButtonFields()
        {
            FigureType = Model.Figures.Rectangle;
        }

        /// <summary>
        /// Runs after all members are read, so data saved without zones still ends up with usable
        /// zone objects.
        /// </summary>
        [System.Runtime.Serialization.OnDeserialized]
        private void OnDeserialized( System.Runtime.Serialization.StreamingContext c )
        {
            InitZones();
        }

        /// <summary>
        /// Fills only zones that are null, so calling it repeatedly is harmless and never
        /// overwrites loaded or user-set zones. The icon default is 0.5 by 0.5 at 0.25, 0.25. In
        /// the same relative units this spans 0.25 to 0.75 on each axis, the centred middle half.
        /// The text default is full width and 0.3 high, left at location 0, 0.
        /// </summary>
        protected void InitZones()
        {
            if( _zoneIcon == null )
            {
                _zoneIcon = new CommonZoneSettings()
                {
                    WidthRelative = 0.5f,
                    HeightRelative = 0.5f,
                    LocationX = 0.25f,
                    LocationY = 0.25f
                };
            }
            if( _zoneText == null )
            {
                _zoneText = new CommonZoneSettings()
                {
                    WidthRelative = 1f,
                    HeightRelative = 0.3f,
                };
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so the setters pass nothing. The
        /// null check skips raising when nobody has subscribed.
        /// </summary>
        protected virtual void OnPropertyChanged( [CallerMemberName] string propertyName = null )
        {
            if( PropertyChanged != null )
            {
                PropertyChanged( this, new PropertyChangedEventArgs( propertyName ) );
            }
        }
    }//class
}//namespace
