/*
 * Holds runtime playback state. CommonPlayingButton tracks one button's id, play position,
 * duration and state. CommonJmPlayingState is an observable list of those entries, serialized
 * under the collection contract IPlayingState. Unlike the layout classes, these setters raise
 * PropertyChanged only when the value actually differs.
 */
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using System.Runtime.CompilerServices;

namespace NJM
{
    [DataContract(Name = "IPlayingButton", Namespace = "solrovan.example/factorylib")]
    public class CommonPlayingButton : Model.IPlayingButton
    {
        /// <summary>
        /// The explicit Name stores the member as ButtonId rather than the field name, so the field
        /// can be renamed without changing saved data.
        /// </summary>
        [DataMember(Name = "ButtonId")]
        private string _ButtonId;

        public string ButtonId
        {
            get
            {
                return _ButtonId;
            }

            set
            {
                if(_ButtonId != value)
                {
                    _ButtonId = value;
                    OnPropertyChanged();
                }
            }
        }

        [DataMember(Name = "PlayPosition")]
        private float _PlayPosition;

        public float PlayPosition
        {
            get
            {
                return _PlayPosition;
            }

            set
            {
                // Exact float comparison: 1.0 followed by 1.0000001 counts as a change. Because
                // NaN never equals itself, assigning NaN notifies every time.
                if(_PlayPosition != value)
                {
                    _PlayPosition = value;
                    OnPropertyChanged();
                }
            }
        }

        [DataMember(Name = "PlayDuration")]
        private float _PlayDuration;

        public float PlayDuration
        {
            get
            {
                return _PlayDuration;
            }

            set
            {
                if(_PlayDuration != value)
                {
                    _PlayDuration = value;
                    OnPropertyChanged();
                }
            }
        }

        [DataMember(Name = "State")]
        private Model.ButtonStates _State;

        public Model.ButtonStates State
        {
            get
            {
                return _State;
            }

            set
            {
                if(_State != value)
                {
                    _State = value;
                    OnPropertyChanged();
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string property_name = null)
        {
            if(PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property_name));
            }
        }
    }

    /// <summary>
    /// ObservableCollection raises CollectionChanged when entries are added or removed, but a
    /// change inside an entry is reported only by that entry's own PropertyChanged.
    /// </summary>
    [CollectionDataContract(Name = "IPlayingState", Namespace = "solrovan.example/factorylib")]
    public class CommonJmPlayingState : ObservableCollection<Model.IPlayingButton>, Model.IPlayingState
    {
    }
}
