/*
 * A complete button: identity, title, playback timing, type, loop and start mode, colour, grid
 * position and size, links to following buttons and playing items. Appearance comes from
 * AdvancedButtonFields, and it is serialized under the contract name IButton. Both constructors
 * and the deserialization callback go through Constructor. That step guarantees a non-null
 * PlayingItems list and default zones. Sliderable is computed from the playing items and is not
 * stored.
 */
using CommonAttributes.PropertyEditor;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NJM
{
    [DataContract( Namespace = "solrovan.example/factorylib", Name = "IButton" )]
    [KnownType( typeof( AdvancedButtonFields ) )]
    public class CommonJmButton : AdvancedButtonFields, Model.IButton
    {
        [DataMember]
        public string Id
        {
            get;
            set;
        }

        /// <summary>
        /// The title is serialized twice: through this field and through the DataMember on Title
        /// below, each under its own member name.
        /// </summary>
        [DataMember]
        private string _title;

        [GroupForItem("GroupCommon")]
        [PropertyItem( "Name", typeof( Properties.Resources ), Order = -1 )]
        [DataMember]
        public string Title
        {
            get { return _title; }
            set { _title = value; OnPropertyChanged(); }
        }

        [DataMember]
        private float _duration;

        public float Duration
        {
            get { return _duration; }
            set { _duration = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Nullable, so null is kept as a third value through serialization, distinct from true and
        /// false.
        /// </summary>
        [DataMember]
        private bool? _timeStretch;

        public bool? TimeStretch
        {
            get { return _timeStretch; }
            set { _timeStretch = value; OnPropertyChanged(); }
        }

        [DataMember]
        private Model.ButtonTypes _buttonType;

        public Model.ButtonTypes ButtonType
        {
            get { return _buttonType; }
            set { _buttonType = value; OnPropertyChanged(); }
        }

        [DataMember]
        private bool _loop;

        public bool Loop
        {
            get { return _loop; }
            set { _loop = value; OnPropertyChanged(); }
        }

        [DataMember]
        private Model.StartTypeEnum _startType;

        public Model.StartTypeEnum StartType
        {
            get { return _startType; }
            set { _startType = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// True as soon as any playing item has its first three Levels not all equal. Levels 1, 1,
        /// 1 give false, while 1, 1, 0.5 give true. Each item must have at least three levels, or
        /// indexing throws. It relies on PlayingItems being non-null, which Constructor ensures
        /// unless a caller later assigns null.
        /// </summary>
        public bool Sliderable
        {
            get
            {
                foreach( var item in PlayingItems )
                    if( item.Levels[0] != item.Levels[1] || item.Levels[1] != item.Levels[2] )
                    {
                        return true;
                    }
                return false;
            }
        }

        [DataMember]
        private uint _backColor;
        public uint BackColor
        {
            get { return _backColor; }
            set { _backColor = value; OnPropertyChanged(); }
        }

        [DataMember]
        private uint _locationX;

        public uint LocationX
        {
            get { return _locationX; }
            set { _locationX = value; OnPropertyChanged(); }
        }

        [DataMember]
        private uint _locationY;

        public uint LocationY
        {
            get { return _locationY; }
            set { _locationY = value; OnPropertyChanged(); }
        }

        [DataMember]
        private double _width;

        public double Width
        {
            get { return _width; }
            set { _width = value; OnPropertyChanged(); }
        }

        [DataMember]
        private double _height;

        public double Height
        {
            get { return _height; }
            set { _height = value; OnPropertyChanged(); }
        }


        /// <summary>
        /// The initializer runs only for instances built by a constructor; on deserialization the
        /// list comes from the stored data. The field is readonly and NextButtons has no setter, so
        /// callers change links by editing this same list in place.
        /// </summary>
        [DataMember]
        private readonly List<Model.ButtonLink> _nextButtons = new List<Model.ButtonLink>();

        public IList<Model.ButtonLink> NextButtons
        {
            get
            {
                return _nextButtons;
            }
        }

        [DataMember]
        public List<Model.PlayingItem> PlayingItems
        {
            get;
            set;
        }

        public CommonJmButton()
        {
            Constructor();
        }

        /// <summary>
        /// Constructor runs first so zones and the item list exist. Each following assignment goes
        /// through a setter and raises PropertyChanged.
        /// </summary>
        public CommonJmButton( uint x, uint y, double width, double height, Model.Figures f_type,
                                string text, string icon_path, double figure_param, uint back_color )
        {
            Constructor();
            LocationX = x;
            LocationY = y;
            Width = width;
            Height = height;
            FigureType = f_type;
            FigureParameter = figure_param;
            IconPath = icon_path;
            Title = text;
            BackColor = back_color;
        }

        /// <summary>
        /// The base class's deserialization callback also calls InitZones. Repeating it here is
        /// harmless because it only fills nulls.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized( StreamingContext c )
        {
            Constructor();
        }

        /// <summary>
        /// Creates PlayingItems only when missing, so a list loaded from data or assigned before
        /// the call is kept.
        /// </summary>
        private void Constructor()
        {
            if( PlayingItems == null )
            {
                PlayingItems = new List<Model.PlayingItem>();
            }

            InitZones();
        }
    }//class
}//namespace
