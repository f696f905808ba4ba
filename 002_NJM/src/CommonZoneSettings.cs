/*
 * Describes a rectangle zone with a location and a relative width and height, all stored as
 * floats. Each value is serialized through its private field under the contract name
 * IZoneSettings. The properties are tagged with property-editor group and label resources. Setters
 * raise PropertyChanged on every assignment. They do not limit the values to any range.
 */
using CommonAttributes.PropertyEditor;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace NJM
{
    [DataContract( Namespace = "solrovan.example/factorylib", Name = "IZoneSettings")]
    [TabAttribute( "TabCommon", typeof( Properties.Resources ) )]
    [GroupForTab( "ZoneSettings", typeof( Properties.Resources ), "TabCommon" )]
    public class CommonZoneSettings: INotifyPropertyChanged
    {
        /// <summary>
        /// DataMember on the field fixes the stored name as _locationX; the attributes below belong
        /// to the property.
        /// </summary>
        [DataMember] private float _locationX;
         [GroupForItem( "ZoneSettings" )]
         [PropertyItem( "ZoneLocationX", typeof( Properties.Resources ) )]
        public float LocationX
        {
            get { return _locationX; }
            set { _locationX = value; OnPropertyChanged(); }
        }
        
        [DataMember] private float _locationY;
        [GroupForItem( "ZoneSettings" )]
        [PropertyItem( "ZoneLocationY", typeof( Properties.Resources ) )]
        public float LocationY
        {
            get { return _locationY; }
            set { _locationY = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Attribute order differs from its neighbours, but each property carries the same group
        /// and label attributes.
        /// </summary>
        [DataMember] private float _widthRelative;
        [PropertyItem( "ZoneWidthRelative", typeof( Properties.Resources ) )]
        [GroupForItem( "ZoneSettings" )]
        public float WidthRelative
        {
            get { return _widthRelative; }
            set { _widthRelative = value; OnPropertyChanged(); }
        }
        
        [DataMember] private float _heightRelative;
        [GroupForItem( "ZoneSettings" )]
        [PropertyItem( "ZoneHeightRelative", typeof( Properties.Resources ) )]
        public float HeightRelative
        {
            get { return _heightRelative; }
            set { _heightRelative = value; OnPropertyChanged(); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName supplies the property name, so listeners learn which of the four values
        /// changed.
        /// </summary>
        protected virtual void OnPropertyChanged( [CallerMemberName] string propertyName = null )
        {
            if( PropertyChanged != null )
            {
                PropertyChanged( this, new PropertyChangedEventArgs( propertyName ) );
            }
        }

    }
}
