/*
 * Describes one page: its buttons, text and counter fonts, identity, grid size, default button
 * colours, background colour, 3D look, corner rounding and margins. Background settings come from
 * AdvancedPageFields, and it is serialized under the contract name IPage. The KnownType list lets
 * the serializer resolve the interface-typed buttons and the font objects. After loading,
 * OnDeserialize turns Buttons into a fresh List whatever collection the serializer produced.
 */
using CommonAttributes.PropertyEditor;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NJM
{
    [DataContract( Namespace = "solrovan.example/factorylib", Name = "IPage" )]
    [KnownType( typeof( CommonJmButton ) )]
    [KnownType( typeof( Model.FontInfo ) )]
    [KnownType( typeof( AdvancedPageFields ) )]
    public class CommonJmPage : AdvancedPageFields, Model.IPage
    {
        /// <summary>
        /// Declared as IEnumerable, but the constructor and OnDeserialize always store a List here.
        /// </summary>
        [DataMember]
        public IEnumerable<Model.IButton> Buttons
        {
            get; set;
        }

        [DataMember]
        public Model.FontInfo ButtonTextFont
        {
            get; set;
        }

        [DataMember]
        public Model.FontInfo ButtonCounterFont
        {
            get; set;
        }

        [DataMember]
        private string _id;

        public string Id
        {
            get { return _id; }
            set { _id = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Only the field carries DataMember; the Title property is not serialized separately.
        /// </summary>
        [DataMember]
        private string _title;

        [GroupForItem("GroupCommon")]
        [PropertyItem( "Name", typeof( Properties.Resources ) )]
        public string Title
        {
            get { return _title; }
            set { _title = value; OnPropertyChanged(); }
        }

        [DataMember]
        private bool _readyForAir;

        public bool ReadyForAir
        {
            get { return _readyForAir; }
            set { _readyForAir = value; OnPropertyChanged(); }
        }

        [DataMember]
        private uint _gridWidth;

        public uint GridWidth
        {
            get { return _gridWidth; }
            set { _gridWidth = value; OnPropertyChanged(); }
        }

        [DataMember]
        private uint _gridHeight;

        public uint GridHeight
        {
            get { return _gridHeight; }
            set { _gridHeight = value; OnPropertyChanged(); }
        }

        [DataMember]
        private bool _timeStretch;

        public bool TimeStretch
        {
            get { return _timeStretch; }
            set { _timeStretch = value; OnPropertyChanged(); }
        }

        [DataMember]
        private uint _buttonBackColor;

        public uint ButtonBackColor
        {
            get { return _buttonBackColor; }
            set { _buttonBackColor = value; OnPropertyChanged(); }
        }

        [DataMember]
        private uint _buttonTextColor;

        public uint ButtonTextColor
        {
            get { return _buttonTextColor; }
            set { _buttonTextColor = value; OnPropertyChanged(); }
        }

        [DataMember]
        private uint _backgroundColor;

        public uint BackgroundColor
        {
            get { return _backgroundColor; }
            set { _backgroundColor = value; OnPropertyChanged(); }
        }

        [DataMember]
        public bool Buttons3d
        {
            get; set;
        }

        [DataMember]
        public int Buttons3dDepth
        {
            get; set;
        }

        /// <summary>
        /// Stored as double while the public property is int. Both carry DataMember, so the value
        /// is saved under both names.
        /// </summary>
        [DataMember]
        private double _buttonsCornerRound;

        [DataMember]
        public int ButtonsCornerRound
        {
            // The cast truncates toward zero, so 4.9 reads as 4 and -2.7 as -2. The setter only
            // ever stores whole values, so fractions can come only from loaded data.
            get { return (int)_buttonsCornerRound; }
            set { _buttonsCornerRound = value; OnPropertyChanged(); }
        }

        [DataMember]
        public int MarginTop
        {
            get; set;
        }

        [DataMember]
        public int MarginLeft
        {
            get; set;
        }

        [DataMember]
        public int MarginBottom
        {
            get;set;
        }

        [DataMember]
        public int MarginRight
        {
            get; set;
        }

        public CommonJmPage()
        {
            Buttons = new List<Model.IButton>();
        }

        /// <summary>
        /// Copies the loaded sequence into a new List so later code gets a growable list rather
        /// than whatever type the serializer built. If no Buttons were loaded, the List constructor
        /// throws ArgumentNullException.
        /// </summary>
        [OnDeserialized]
        internal void OnDeserialize( StreamingContext context )
        {
            Buttons = new List<Model.IButton>( Buttons );
        }
    }
}
