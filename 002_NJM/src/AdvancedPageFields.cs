/*
 * Holds a page's background settings: gradient, image, stretch mode and visual effect. Each
 * property is backed by a serialized field and raises PropertyChanged on every assignment.
 * CopyFrom takes the image, effect and stretch fields. BackgroundGradient is not among them.
 */
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Runtime.CompilerServices;

namespace NJM
{
    [DataContract( Namespace = "solrovan.example/factorylib")]
    public class AdvancedPageFields : INotifyPropertyChanged
    {
        /// <summary>
        /// Typed as object, so whatever runtime type is assigned must be resolvable by the data
        /// contract serializer when saving and loading.
        /// </summary>
        [DataMember]
        public object BackgroundGradient
        {
            get; set;
        }

        [DataMember]
        private string _backgroundImage;
        [DataMember]
        private Model.VisualEffects _currentEffect;
        [DataMember]
        private Model.PictStretch _backgroundStretch;

        public Model.PictStretch BackgroundStretch
        {
            get { return _backgroundStretch; }
            set { _backgroundStretch = value; OnPropertyChanged(); }
        }

        public string BackgroundImage
        {
            get { return _backgroundImage; }
            set { _backgroundImage = value; OnPropertyChanged(); }
        }

        public Model.VisualEffects CurrentEffect
        {
            get { return _currentEffect; }
            set { _currentEffect = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Deserialization skips constructors, so Off is the effect only for pages built in code.
        /// </summary>
        public AdvancedPageFields()
        {
            CurrentEffect = Model.VisualEffects.Off;
        }

        /// <summary>
        /// Direct field copies, so no PropertyChanged is raised for the copied values.
        /// </summary>
        public void CopyFrom(AdvancedPageFields src)
        {
            _backgroundImage = src._backgroundImage;
            _currentEffect = src._currentEffect;
            _backgroundStretch = src._backgroundStretch;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged( [CallerMemberName] string propertyName = null )
        {
            if( PropertyChanged != null )
            {
                PropertyChanged( this, new PropertyChangedEventArgs( propertyName ) );
            }
        }
    }//class
}//namespace
